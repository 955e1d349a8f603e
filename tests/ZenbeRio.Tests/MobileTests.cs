/*
 * Integration tests for the mobile JSON API, using bearer tokens issued by
 * `/api/mobile/auth/login`. Helpers seed a user, an in-stock container (an inward pass with no out
 * pass, optionally with a status row) and an estimate straight into the database, then call the
 * endpoints as the app would. Survey lines are posted through `AddItemAsync`, which starts from a
 * fixed valid damage line and overrides single fields per test. The database views are rewritten
 * once per test run through an admin form post before the first in-stock seeding, because stock
 * lookups read them.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Tests;

/// <summary>
/// Shares the "app" collection's server and database with the master tests, and runs one test at a
/// time with them.
/// </summary>
[Collection("app")]
public class MobileTests(AppFactory app)
{
    /// <summary>
    /// Static, so it lasts for the whole run across tests of this class. The collection's serial
    /// execution means no two tests set it at once.
    /// </summary>
    static bool viewsWritten;

    [Fact]
    public async Task Login_gives_a_token_that_me_accepts_until_logout()
    {
        var name = await SeedUserAsync();
        var client = app.NewClient();
        // A freshly seeded user with mobile access logs in with password "pw".
        var login = await Json(await client.PostAsJsonAsync("/api/mobile/auth/login", new { Username = name, Password = "pw" }));
        Assert.True(login.GetProperty("success").GetBoolean());
        Assert.Equal(name, login.GetProperty("user").GetProperty("username").GetString());
        // Every later call on this client sends the returned token as a Bearer header.
        client.DefaultRequestHeaders.Authorization = new("Bearer", login.GetProperty("token").GetString());

        var me = await Json(await client.GetAsync("/api/mobile/auth/me"));
        Assert.Equal(name, me.GetProperty("user").GetProperty("username").GetString());

        Assert.Equal(HttpStatusCode.OK, (await client.PostAsync("/api/mobile/auth/logout", null)).StatusCode);
        // After logout the same token is rejected, so logout clears it on the server and does not
        // merely expire it client-side.
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("/api/mobile/auth/me")).StatusCode);
    }

    [Fact]
    public async Task Login_is_refused_for_a_wrong_password_a_user_without_access_and_missing_fields()
    {
        var name = await SeedUserAsync();
        var noAccess = await SeedUserAsync(access: false);
        var client = app.NewClient();

        // A wrong password gives 401, a user without `MobileAppAccess` gives 403, and a body with
        // no password gives 400.
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.PostAsJsonAsync("/api/mobile/auth/login", new { Username = name, Password = "bad" })).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await client.PostAsJsonAsync("/api/mobile/auth/login", new { Username = noAccess, Password = "pw" })).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/mobile/auth/login", new { Username = name })).StatusCode);
    }

    [Fact]
    public async Task Every_endpoint_but_login_refuses_a_missing_or_expired_token()
    {
        var client = await MobileClientAsync();
        using (var scope = app.Services.CreateScope())
        {
            var token = client.DefaultRequestHeaders.Authorization!.Parameter;
            var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
            // Finds the user whose stored token matches the one this client sends.
            var user = await db.Users.SingleAsync(u => u.MobileToken == token);
            // Moving the expiry one minute into the past makes the token expired while it is
            // otherwise valid.
            user.MobileTokenExpiry = DateTime.UtcNow.AddMinutes(-1);
            await db.SaveChangesAsync();
        }
        var anonymous = app.NewClient();

        // Both the expired-token client and a client with no token must be refused on every GET
        // and POST endpoint.
        foreach (var c in new[] { client, anonymous })
        {
            foreach (var url in new[] { "/api/mobile/auth/me", "/api/mobile/stock?q=A", "/api/mobile/stock/ABCU1234567", "/api/mobile/jobs",
                         "/api/mobile/jobs/1", "/api/mobile/survey/headers", "/api/mobile/survey/masters", "/api/mobile/survey?containerNo=ABCU1234567" })
                Assert.Equal(HttpStatusCode.Unauthorized, (await c.GetAsync(url)).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await c.PostAsync("/api/mobile/auth/logout", null)).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await c.PostAsJsonAsync("/api/mobile/survey/headers", new { ContainerNo = "ABCU1234567" })).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await c.PostAsync("/api/mobile/survey/headers/1/complete", null)).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await c.PostAsJsonAsync("/api/mobile/survey", new { ContainerNo = "ABCU1234567" })).StatusCode);
            // The image upload is refused before its route id or file is looked at.
            Assert.Equal(HttpStatusCode.Unauthorized, (await c.PostAsync("/api/mobile/survey/1/image", ImageForm())).StatusCode);
        }
    }

    [Fact]
    public async Task Stock_search_and_detail_show_a_container_in_stock_with_its_survey_and_estimate()
    {
        var client = await MobileClientAsync();
        var cn = NewContainerNo();
        var inPassId = await SeedInStockAsync(cn);
        // The "Draft" estimate shows up later as the stock detail's estimate status.
        await SeedEstimateAsync(cn, inPassId, "Draft");
        // The item is posted without a header, against the container's stock entry, so it appears
        // among the stock detail's surveys.
        Assert.Equal(HttpStatusCode.OK, (await AddItemAsync(client, new { ContainerNo = cn })).StatusCode);

        // Searches by seven middle characters in lower case, for example "BU12345" from
        // "MOBU1234567", so the search is a case-insensitive substring match.
        var search = await Json(await client.GetAsync("/api/mobile/stock?q=" + cn[2..9].ToLower()));
        Assert.Contains(search.GetProperty("containers").EnumerateArray(), c => c.GetProperty("containerNo").GetString() == cn);
        var detail = (await Json(await client.GetAsync("/api/mobile/stock/" + cn))).GetProperty("data");
        Assert.Equal(inPassId, detail.GetProperty("container").GetProperty("inPassId").GetInt32());
        Assert.Equal("BRL", detail.GetProperty("surveys")[0].GetProperty("compId").GetString());
        Assert.Equal("Draft", detail.GetProperty("estimate").GetProperty("status").GetString());

        // A newly generated number not in stock gives 404.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/api/mobile/stock/" + NewContainerNo())).StatusCode);
        // No `q` parameter gives 400 with a message.
        var noTerm = await client.GetAsync("/api/mobile/stock");
        Assert.Equal(HttpStatusCode.BadRequest, noTerm.StatusCode);
        Assert.Equal("Container number is required.", (await Json(noTerm)).GetProperty("message").GetString());
    }

    [Fact]
    public async Task Jobs_list_by_status_and_one_job_with_its_lines()
    {
        var client = await MobileClientAsync();
        var cn = NewContainerNo();
        var inPassId = await SeedInStockAsync(cn, status: "AV");
        // The status is "S" plus the container's seven digits, so only this test's estimate
        // carries it and the job list holds exactly one entry.
        var status = "S" + cn[4..];
        var id = await SeedEstimateAsync(cn, inPassId, status);

        var list = await Json(await client.GetAsync("/api/mobile/jobs?status=" + status));
        var job = Assert.Single(list.GetProperty("jobs").EnumerateArray());
        Assert.Equal(id, job.GetProperty("estimateId").GetInt32());
        // `statusOn` comes from the `ContStatus` row `SeedInStockAsync` writes, not from the
        // estimate's own dates.
        Assert.Equal(new DateTime(2026, 1, 2, 10, 0, 0), job.GetProperty("statusOn").GetDateTime());

        var detail = (await Json(await client.GetAsync($"/api/mobile/jobs/{id}"))).GetProperty("data");
        Assert.Equal(cn, detail.GetProperty("job").GetProperty("containerNo").GetString());
        // The line's damage code BR is shown with its name from the damage code list.
        Assert.Equal("Broken/Split", detail.GetProperty("items")[0].GetProperty("damageName").GetString());
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/api/mobile/jobs/999999")).StatusCode);
    }

    [Fact]
    public async Task Survey_header_is_created_listed_refused_twice_and_completed_after_an_item()
    {
        var client = await MobileClientAsync();
        var cn = NewContainerNo();

        // The header is opened with a lower-case number. The later lookups use upper case, so the
        // number is normalised or compared without case.
        var id = (await Json(await client.PostAsJsonAsync("/api/mobile/survey/headers", new { ContainerNo = cn.ToLower(), Remarks = "gate" }))).GetProperty("surveyId").GetInt32();
        // A second header for the same container is refused with 409 while the first is open.
        Assert.Equal(HttpStatusCode.Conflict, (await client.PostAsJsonAsync("/api/mobile/survey/headers", new { ContainerNo = cn })).StatusCode);
        // A header with no lines cannot be completed.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsync($"/api/mobile/survey/headers/{id}/complete", null)).StatusCode);

        Assert.Equal(HttpStatusCode.OK, (await AddItemAsync(client, new { SurveyId = id, ContainerNo = cn })).StatusCode);
        // After one line is added, completion succeeds. Completing it again is refused.
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsync($"/api/mobile/survey/headers/{id}/complete", null)).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsync($"/api/mobile/survey/headers/{id}/complete", null)).StatusCode);

        var header = Assert.Single((await Json(await client.GetAsync("/api/mobile/survey/headers?containerNo=" + cn))).GetProperty("data").EnumerateArray());
        Assert.Equal("Completed", header.GetProperty("status").GetString());
        // Even a completed header still blocks a new one for the same container.
        Assert.Equal(HttpStatusCode.Conflict, (await client.PostAsJsonAsync("/api/mobile/survey/headers", new { ContainerNo = cn })).StatusCode);
    }

    [Fact]
    public async Task Survey_header_needs_an_11_character_container_number()
    {
        var client = await MobileClientAsync();

        // The cases are 10 characters inside surrounding spaces, 12 characters, and no number at
        // all. The first case fails even though it is 12 characters with the spaces, so the number
        // is trimmed before counting.
        foreach (var body in new object[] { new { ContainerNo = " ABCU123456 " }, new { ContainerNo = "ABCU12345678" }, new { Remarks = "no number" } })
        {
            var response = await client.PostAsJsonAsync("/api/mobile/survey/headers", body);
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Equal("Container number must contain 11 characters.", (await Json(response)).GetProperty("message").GetString());
        }
    }

    [Fact]
    public async Task Survey_masters_list_the_code_lists()
    {
        var client = await MobileClientAsync();

        var data = (await Json(await client.GetAsync("/api/mobile/survey/masters"))).GetProperty("data");

        Assert.Contains(data.GetProperty("components").EnumerateArray(), c => c.GetProperty("id").GetString() == "BRL");
        Assert.Contains(data.GetProperty("units").EnumerateArray(), c => c.GetProperty("name").GetString() == "Piece");
        // These counts show the expected sizes of the seeded side and area lists.
        Assert.Equal(10, data.GetProperty("sides").GetArrayLength());
        Assert.Equal(7, data.GetProperty("areas").GetArrayLength());
    }

    [Fact]
    public async Task Damage_line_on_a_container_in_stock_takes_a_photo_that_loads_from_its_files_url()
    {
        var client = await MobileClientAsync();
        var cn = NewContainerNo();
        var inPassId = await SeedInStockAsync(cn);

        // A line posted without `SurveyId` against an in-stock container returns its
        // `surveyItemId` for the upload.
        var itemId = (await Json(await AddItemAsync(client, new { ContainerNo = cn }))).GetProperty("surveyItemId").GetInt32();
        var url = (await Json(await client.PostAsync($"/api/mobile/survey/{itemId}/image", ImageForm()))).GetProperty("imagePath").GetString()!;
        var heic = (await Json(await client.PostAsync($"/api/mobile/survey/{itemId}/image", ImageForm("photo.HEIC")))).GetProperty("imagePath").GetString()!;

        // Uploaded images are stored as IMG_ plus a three-digit counter plus the uploaded file's
        // extension, under a `/files/` path for the item.
        Assert.Matches($"^/files/\\w+/SurveyItem/{itemId}/IMG_\\d{{3}}\\.jpg$", url);
        // Worked example: if `url` ends in "IMG_004.jpg", `url[^7..^4]` is "004", so the HEIC
        // upload must end in "IMG_005.HEIC". The counter goes up per item and the original
        // extension is kept.
        Assert.Equal(url[..^7] + (int.Parse(url[^7..^4]) + 1).ToString("D3") + ".HEIC", heic);
        // Both stored files are fetched by a client with no token and return the uploaded bytes
        // unchanged.
        Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, await app.NewClient().GetByteArrayAsync(url));
        Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, await app.NewClient().GetByteArrayAsync(heic));
        var list = await Json(await client.GetAsync("/api/mobile/survey?containerNo=" + cn));
        Assert.Equal(inPassId, list.GetProperty("inPassId").GetInt32());
        Assert.Contains(list.GetProperty("data")[0].GetProperty("images").EnumerateArray(), i => i.GetProperty("imagePath").GetString() == url);
        // A container that is not in stock cannot take a line without a header (404). A one-digit
        // panel number "3" is refused (400), while the default "03" passes.
        Assert.Equal(HttpStatusCode.NotFound, (await AddItemAsync(client, new { ContainerNo = NewContainerNo() })).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await AddItemAsync(client, new { ContainerNo = cn, PanelNo = "3" })).StatusCode);
        // The multipart body has no `ImageFile` part, only an unrelated field.
        var noFile = await client.PostAsync($"/api/mobile/survey/{itemId}/image", new MultipartFormDataContent { { new StringContent("x"), "Other" } });
        Assert.Equal("Image file is required.", (await Json(noFile)).GetProperty("message").GetString());
    }

    [Fact]
    public async Task Serial_numbers_count_up_within_a_header_and_within_an_inward_apart()
    {
        var client = await MobileClientAsync();
        var cn = NewContainerNo();
        await SeedInStockAsync(cn);
        var surveyId = (await Json(await client.PostAsJsonAsync("/api/mobile/survey/headers", new { ContainerNo = cn }))).GetProperty("surveyId").GetInt32();

        // In order, the posts are two lines against the inward, one against the header, and one
        // more against the inward.
        foreach (var body in new object[] { new { ContainerNo = cn }, new { ContainerNo = cn }, new { SurveyId = surveyId, ContainerNo = cn }, new { ContainerNo = cn } })
            Assert.Equal(HttpStatusCode.OK, (await AddItemAsync(client, body)).StatusCode);

        using var scope = app.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
        var serials = await db.SurveyItems.Where(s => s.ContainerNo == cn).OrderBy(s => s.SurveyItemId).Select(s => s.SerialNo).ToListAsync();
        // Inward lines number 1, 2, 3 and the header line starts its own count at 1, so each
        // header and each inward keep separate serial counters.
        Assert.Equal(new[] { 1, 2, 1, 3 }, serials);
    }

    // ── helpers ──

    static string NewContainerNo() => "MOBU" + Random.Shared.Next(1000000, 9999999);

    /// <summary>
    /// Parses the body whatever the status code, so error responses can be checked for their
    /// `message`.
    /// </summary>
    static async Task<JsonElement> Json(HttpResponseMessage response) =>
        JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;

    /// <summary>
    /// The form part name `ImageFile` is what the upload endpoint binds. The file name sets the
    /// stored extension.
    /// </summary>
    static MultipartFormDataContent ImageForm(string fileName = "photo.jpg") =>
        new() { { new ByteArrayContent(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }), "ImageFile", fileName } };

    // A damage line with the seeded code lists at Left side, Bottom half, panel 03, merged with the given fields.
    static Task<HttpResponseMessage> AddItemAsync(HttpClient client, object fields)
    {
        // Side L, area B and panel 03 match the seeded estimate item's location LB03. Each code
        // comes from the seeded lists.
        var body = new Dictionary<string, object?> { ["Side"] = "L", ["Area"] = "B", ["PanelNo"] = "03", ["CompId"] = "BRL",
            ["DamageId"] = "BR", ["RepairId"] = "AB", ["UnitId"] = 1, ["Qty"] = 1 };
        // Each property of the anonymous `fields` object replaces or adds a key, so `new {
        // ContainerNo = cn, PanelNo = "3" }` keeps every default but the panel.
        foreach (var p in fields.GetType().GetProperties()) body[p.Name] = p.GetValue(fields);
        return client.PostAsJsonAsync("/api/mobile/survey", body);
    }

    async Task<string> SeedUserAsync(bool access = true)
    {
        // "mob" plus eight hex digits gives each call a distinct user name.
        var name = "mob" + Guid.NewGuid().ToString("N")[..8];
        using var scope = app.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
        // Every seeded user has the password "pw". `access` controls `MobileAppAccess`.
        db.Users.Add(new User { UserName = name, Password = ZenbeRioDbContext.HashPassword("pw"), UserRole = "Operator", EmailId = name + "@x.in", MobileAppAccess = access });
        await db.SaveChangesAsync();
        return name;
    }

    async Task<HttpClient> MobileClientAsync()
    {
        // Logs in as a newly seeded user, so each test's token is its own and an expiry or logout
        // in one test does not affect another.
        var client = app.NewClient();
        var login = await Json(await client.PostAsJsonAsync("/api/mobile/auth/login", new { Username = await SeedUserAsync(), Password = "pw" }));
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login.GetProperty("token").GetString());
        return client;
    }

    // An inward pass with the container and no out pass, so V_Inwards lists it in stock; the views are written once.
    async Task<int> SeedInStockAsync(string cn, string? status = null)
    {
        // The view rewrite is done through the admin page only before the first in-stock seeding
        // in the run.
        if (!viewsWritten)
        {
            var admin = await app.SignInAsync();
            await AppFactory.PostFormAsync(admin, "/DbProcedures/ZenbeRioProcedures?handler=ReWriteAll", new(), "/DbProcedures/ZenbeRioProcedures");
            viewsWritten = true;
        }
        using var scope = app.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
        // `InPassId` is assigned by hand as one past the current maximum, or 1 on an empty table.
        // No out pass is created, so the container counts as in stock.
        var inward = new Inward { InPassId = (await db.Inwards.MaxAsync(i => (int?)i.InPassId) ?? 0) + 1, InPassDate = DateTime.Now, MoveId = 1, TokenNo = 1 };
        db.Inwards.Add(inward);
        // The inward is saved before the transaction so the `InTran` refers to an existing pass.
        // The second save fills `InTranId`, which the status row needs.
        await db.SaveChangesAsync();
        var tran = new InTran { InPassId = inward.InPassId, ContainerNo = cn, Serial = 1 };
        db.InTrans.Add(tran);
        await db.SaveChangesAsync();
        if (status != null)
        {
            // The status row is written only when a status is given. Its fixed status date is what
            // the jobs test expects back as `statusOn`.
            db.ContStatuses.Add(new ContStatus { BoxStatus = status, ContainerNo = cn, InPassId = inward.InPassId, InTranId = tran.InTranId, StatusDate = new DateTime(2026, 1, 2, 10, 0, 0) });
            await db.SaveChangesAsync();
        }
        return inward.InPassId;
    }

    async Task<int> SeedEstimateAsync(string cn, int inPassId, string status)
    {
        using var scope = app.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
        // The estimate number is "E" plus the container's digits. Status is taken from the caller,
        // so the jobs list can filter on a value unique to one test.
        var estimate = new Estimate { ContainerNo = cn, InPassId = inPassId, EstimateNo = "E" + cn[4..], EstimateDate = DateTime.Now, CreatedOn = DateTime.Now, Status = status, GrandTotal = 118 };
        // Adding the item through the estimate's collection lets one save insert both and link the
        // item to the new `EstimateId`.
        estimate.EstimateItems.Add(new EstimateItem { LocationId = "LB03", ComponentId = "BRL", DamageId = "BR", RepairId = "AB", UnitId = 1, Qty = 1, GrandTotal = 118 });
        db.Estimates.Add(estimate);
        await db.SaveChangesAsync();
        return estimate.EstimateId;
    }
}
