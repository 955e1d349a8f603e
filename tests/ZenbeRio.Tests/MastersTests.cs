/*
 * Integration tests for the master-data pages and the small JSON endpoints, driven through the
 * `AppFactory` test server with a signed-in HTTP client. Each test posts forms or JSON as a
 * browser would, then reads the database through a fresh DI scope to confirm what was stored. Form
 * posts carry an antiforgery token scraped from a page fetched first. Tests share one database, so
 * every record a test creates gets a random suffix, and assertions look only at that test's own
 * rows.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Tests;

/// <summary>
/// All test classes in the "app" collection share one `AppFactory`, and xUnit runs them one at a
/// time, so they share one database and see each other's rows.
/// </summary>
[Collection("app")]
public class MastersTests(AppFactory app)
{
    private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..6].ToUpperInvariant();

    /// <summary>
    /// Runs `work` on a `ZenbeRioDbContext` from its own scope, so each call sees committed data
    /// and not an earlier call's tracked entities.
    /// </summary>
    private T Db<T>(Func<ZenbeRioDbContext, T> work)
    {
        using var scope = app.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
        var result = work(db);
        // Saving after `work` persists anything the lambda added but did not save. The voyage and
        // container tests rely on this, since their lambdas only `Add` and return.
        db.SaveChanges();
        return result;
    }

    // Posts a multipart form (file uploads) with the antiforgery token of the page it comes from.
    private static async Task<string> PostMultipartAsync(HttpClient client, string url, Dictionary<string, string> fields, (string Name, string FileName, byte[] Bytes)? file = null, string? pageUrl = null)
    {
        // The token is read from `pageUrl` when given, because some posts go to a handler URL
        // whose GET does not render the form. It goes in as the form field the antiforgery check
        // reads.
        var content = new MultipartFormDataContent { { new StringContent(AppFactory.Token(await client.GetStringAsync(pageUrl ?? url))), "__RequestVerificationToken" } };
        foreach (var f in fields) content.Add(new StringContent(f.Value), f.Key);
        // The optional file is added under its form field name with a file name, which is what a
        // bound `IFormFile` property needs.
        if (file is { } x) content.Add(new ByteArrayContent(x.Bytes), x.Name, x.FileName);
        // Returns the response body whatever the status code, so callers can look for validation
        // messages on a re-rendered page.
        return await (await client.PostAsync(url, content)).Content.ReadAsStringAsync();
    }

    // JSON helpers as the gate forms call them: the antiforgery token goes in the RequestVerificationToken header.
    private static async Task<HttpResponseMessage> PostJsonWithTokenAsync(HttpClient client, string url, object body)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = JsonContent.Create(body) };
        // Any page's token is accepted because ASP.NET Core antiforgery tokens are tied to the
        // cookie and signed-in user, not to the URL, so the Liners edit page serves as the source
        // for every JSON call.
        request.Headers.Add("RequestVerificationToken", AppFactory.Token(await client.GetStringAsync("/Masters/Liners/Edit")));
        return await client.SendAsync(request);
    }

    /// <summary>
    /// Reads the whole body and returns its root element, so callers can chain `GetProperty` on the
    /// parsed JSON.
    /// </summary>
    private static async Task<JsonElement> GetJsonAsync(HttpClient client, string url) =>
        JsonDocument.Parse(await client.GetStringAsync(url)).RootElement;

    [Fact]
    public async Task Liner_is_created_found_by_search_and_edited()
    {
        var client = await app.SignInAsync();
        var name = Unique("LINE ");

        // `LineId` 0 asks the edit page to insert a new liner instead of updating one.
        var created = await AppFactory.PostFormAsync(client, "/Masters/Liners/Edit", new()
        {
            ["Liner.LineId"] = "0", ["Liner.LineName"] = name, ["Liner.AuthorId"] = "MSC", ["Liner.Rate20"] = "1500"
        });
        // A redirect means the save succeeded. A validation failure would re-render the page with
        // status 200.
        Assert.Equal(HttpStatusCode.Redirect, created.StatusCode);
        var list = await client.GetStringAsync("/Masters/Liners?SearchTerm=" + Uri.EscapeDataString(name));
        Assert.Contains(name, list);
        // The new id is looked up by the unique name, because the redirect does not carry it.
        var id = Db(db => db.Liners.Single(l => l.LineName == name).LineId);

        // The last argument is the page the token is taken from. `Rate20` is left out of this post
        // on purpose, to show that an omitted field is stored as null.
        await AppFactory.PostFormAsync(client, "/Masters/Liners/Edit", new()
        {
            ["Liner.LineId"] = id.ToString(), ["Liner.LineName"] = name, ["Liner.AuthorId"] = "ZIM", ["Liner.ContactPerson"] = "Ravi"
        }, "/Masters/Liners/Edit?id=" + id);

        var liner = Db(db => db.Liners.AsNoTracking().Single(l => l.LineId == id));
        // After the edit the author code and contact are replaced, `Rate20` is null because it was
        // not posted, and `UserModified` holds the signed-in user name "Admin".
        Assert.Equal(("ZIM", "Ravi", (decimal?)null, "Admin"), (liner.AuthorId, liner.ContactPerson, liner.Rate20, liner.UserModified));
        // `UserCreated` is not in the edit form, yet it still reads "Admin", so the update keeps
        // the creator instead of blanking it.
        Assert.Equal("Admin", liner.UserCreated);
    }

    [Fact]
    public async Task Liner_form_refuses_an_empty_name_and_still_offers_the_author_codes()
    {
        var client = await app.SignInAsync();

        // No `Liner.LineName` is posted, which must trip the required-field validation.
        var response = await AppFactory.PostFormAsync(client, "/Masters/Liners/Edit", new() { ["Liner.LineId"] = "0", ["Liner.AuthorId"] = "MSC" });

        var page = await response.Content.ReadAsStringAsync();
        Assert.Contains("The LineName field is required.", page);
        // The re-rendered page still contains the author code options, so the drop-down is filled
        // again on the failed-post path as well as on GET.
        Assert.Contains("<option value=\"ZIM\">ZIM</option>", page);
    }

    [Fact]
    public async Task Tariff_is_created_then_changed()
    {
        var client = await app.SignInAsync();
        // The liner is inserted straight into the database and saved inside the lambda, because
        // its generated `LineId` is needed for the tariff URL.
        var lineId = Db(db => { var l = new Liner { LineName = Unique("TARIFF "), AuthorId = "MSC" }; db.Liners.Add(l); db.SaveChanges(); return l.LineId; });
        var url = "/Masters/Liners/TariffSetup?lineId=" + lineId;
        // Builds the 14 rate fields (each name with a 20 and a 40 suffix, such as `Tariff.Sweep20`
        // and `Tariff.Sweep40`), all set to "10" except `Sweep20`. It then adds `LineId` and
        // `TariffId` 0, so the first post creates a tariff.
        Dictionary<string, string> Form(string sweep20) => new[] { "Sweep", "WaterWash", "ChemWash", "LiftOff", "LiftOn", "FreeDays", "Rental" }
            .SelectMany(n => new[] { n + "20", n + "40" }).ToDictionary(n => "Tariff." + n, n => n == "Sweep20" ? sweep20 : "10")
            .Append(new("Tariff.LineId", lineId.ToString())).Append(new("Tariff.TariffId", "0")).ToDictionary();

        await AppFactory.PostFormAsync(client, url, Form("250"));
        var tariffId = Db(db => db.Tariffs.Single(t => t.LineId == lineId).TariffId);
        var form = Form("300");
        // Posting the stored `TariffId` turns the second post into an update of the same row
        // instead of a second tariff, which `Single` below would reject.
        form["Tariff.TariffId"] = tariffId.ToString();
        var changed = await AppFactory.PostFormAsync(client, url, form);

        // After saving, the tariff page redirects back to itself with the same `lineId` query.
        Assert.Equal(url, changed.Headers.Location?.OriginalString);
        var tariff = Db(db => db.Tariffs.AsNoTracking().Single(t => t.LineId == lineId));
        // The id is unchanged, `Sweep20` carries the new 300, and the untouched `Rental40` keeps
        // 10.
        Assert.Equal((tariffId, 300m, 10m), (tariff.TariffId, tariff.Sweep20, tariff.Rental40));
        // The reloaded form shows the saved rate as an input value starting with 300. Only the
        // prefix is matched, so any decimal formatting after it is accepted.
        Assert.Contains("value=\"300", await client.GetStringAsync(url));
    }

    [Fact]
    public async Task SizeAndTypes_list_is_seeded_and_searchable()
    {
        var client = await app.SignInAsync();

        // Searching by ISO name 45G1 must match the 40HC row and leave out the 20GP row.
        var page = await client.GetStringAsync("/Masters/SizeAndTypes?SearchTerm=45G1");

        Assert.Contains("40HC", page);
        Assert.DoesNotContain("20GP", page);
        // Exactly one 22G1 row exists even though many tests load this page, so seeding does not
        // insert duplicates.
        Assert.Equal(1, Db(db => db.SizeAndTypes.Count(s => s.IsoName == "22G1")));
    }

    [Fact]
    public async Task User_edit_needs_a_signature_and_its_new_password_signs_in_on_web_and_mobile()
    {
        var client = await app.SignInAsync();
        var name = Unique("op");
        // The user is seeded with `HashPassword("old")` so the edit below can be checked against a
        // known old state.
        var id = Db(db => { var u = new User { UserName = name, UserRole = "Operator", EmailId = "old@x.example", Password = ZenbeRioDbContext.HashPassword("old") }; db.Users.Add(u); db.SaveChanges(); return u.UserId; });
        var url = "/Masters/Users/Edit?id=" + id;
        var fields = new Dictionary<string, string>
        {
            ["Users.UserId"] = id.ToString(), ["Users.UserName"] = name, ["Users.UserRole"] = "Supervisor",
            ["Users.EmailId"] = "new@x.example", ["Users.Password"] = "s3cret", ["Users.MobileAppAccess"] = "true"
        };

        // The first post has no signature file and is refused with a validation message, so
        // nothing from it is saved.
        Assert.Contains("Signature is required.", await PostMultipartAsync(client, url, fields));
        // The same fields with a three-byte file under `SignatureFile` pass validation. The stored
        // file name is the uploaded one.
        await PostMultipartAsync(client, url, fields, ("SignatureFile", "sign.png", [1, 2, 3]));

        var user = Db(db => db.Users.AsNoTracking().Single(u => u.UserId == id));
        Assert.Equal(("Supervisor", "new@x.example", true, "sign.png"), (user.UserRole, user.EmailId, user.MobileAppAccess, user.FileName));
        // Stored salted: not the plain SHA-256 of the password.
        Assert.NotEqual(Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData("s3cret"u8)), user.Password);
        // Signing in with the new password through the web form shows the edit's password was
        // saved in a usable form.
        await app.SignInAsync(name, "s3cret");
        // A fresh unauthenticated client logs in to the mobile API with the same credentials,
        // which works only because `MobileAppAccess` was set to true.
        var mobile = await app.NewClient().PostAsJsonAsync("/api/mobile/auth/login", new { Username = name, Password = "s3cret" });
        Assert.Equal(HttpStatusCode.OK, mobile.StatusCode);
    }

    [Fact]
    public async Task Voyage_is_listed_edited_shown_and_deleted()
    {
        var client = await app.SignInAsync();
        var voyage = Unique("V");
        // Vessel and voyage are added in one graph, so EF Core inserts the vessel first and fills
        // `VesselId`. `Db` saves after the lambda.
        Db(db => db.VesselVoys.Add(new VesselVoy { VoyageNo = voyage, Injobno = "J1", UserCreated = "seed", Vessel = new Vessel { VesselName = Unique("VESSEL ") } }));
        var vesselId = Db(db => db.VesselVoys.Single(v => v.VoyageNo == voyage).VesselId);

        Assert.Contains(voyage, await client.GetStringAsync("/Masters/Voyages?SearchTerm=" + voyage));
        // The voyage is keyed by its number, not a numeric id. `UserCreated` is posted back as
        // "seed" with the other fields.
        await AppFactory.PostFormAsync(client, "/Masters/Voyages/Edit?id=" + voyage, new()
        {
            ["VesselVoy.VoyageNo"] = voyage, ["VesselVoy.VesselId"] = vesselId.ToString(), ["VesselVoy.Injobno"] = "J2",
            ["VesselVoy.BerthedOn"] = "2026-01-05", ["VesselVoy.UserCreated"] = "seed"
        });
        var details = await client.GetStringAsync("/Masters/Voyages/Details?id=" + voyage);
        Assert.Contains("J2", details);
        // The berthed date posted in ISO form is shown day first on the details page.
        Assert.Contains("05/01/2026", details);
        // The creator stays "seed" after the edit.
        Assert.Equal("seed", Db(db => db.VesselVoys.AsNoTracking().Single(v => v.VoyageNo == voyage).UserCreated));

        // The delete post takes its antiforgery token from the delete URL's own page, since no
        // page URL is passed.
        var deleted = await AppFactory.PostFormAsync(client, "/Masters/Voyages/Delete?id=" + voyage, new());

        Assert.Equal(HttpStatusCode.Redirect, deleted.StatusCode);
        Assert.False(Db(db => db.VesselVoys.Any(v => v.VoyageNo == voyage)));
    }

    /// <summary>
    /// Seeds a customer with an opening debit and one transaction per tuple, each described as
    /// "Entry debit/credit", for example "Entry 75/0". Returns the generated `CustId`.
    /// </summary>
    private int SeedCustomer(string name, decimal opDr, params (DateTime Date, decimal Debit, decimal Credit)[] entries) => Db(db =>
    {
        var c = new Customer { CustName = name, Emailid = "c@x.example", OpDr = opDr };
        db.Customers.Add(c);
        foreach (var e in entries)
            db.AccTrans.Add(new AccTran { Customer = c, TransDate = e.Date, Description = "Entry " + e.Debit + "/" + e.Credit, Debit = e.Debit, Credit = e.Credit });
        db.SaveChanges();
        return c.CustId;
    });

    [Fact]
    public async Task Account_entry_is_listed_edited_and_deleted()
    {
        var client = await app.SignInAsync();
        var name = Unique("ACC CUST ");
        var custId = SeedCustomer(name, 0, (DateTime.Today, 75, 0));
        var transId = Db(db => db.AccTrans.Single(t => t.CustId == custId).TransId);

        // The account list is searched by customer name and shows the entry's description.
        Assert.Contains("Entry 75/0", await client.GetStringAsync("/Masters/AccTrans?SearchTerm=" + Uri.EscapeDataString(name)));
        // The edit form shows the debit of 75 as the amount.
        Assert.Contains("value=\"75", await client.GetStringAsync("/Masters/AccTrans/Edit?id=" + transId));
        // The amount is posted as -150 with type CR.
        await AppFactory.PostFormAsync(client, "/Masters/AccTrans/Edit?id=" + transId, new()
        {
            ["AccTran.TransId"] = transId.ToString(), ["AccTran.CustId"] = custId.ToString(), ["AccTran.TransDate"] = "2026-02-01",
            ["AccTran.Description"] = "Receipt", ["AccTran.Amount"] = "-150", ["AccTran.AmountType"] = "CR"
        });
        var entry = Db(db => db.AccTrans.AsNoTracking().Single(t => t.TransId == transId));
        // The edit stored it as a credit of 150 with a zero debit, so the sign is dropped and the
        // type picks the column.
        Assert.Equal(("Receipt", 150m, 0m), (entry.Description, entry.Credit, entry.Debit));

        // This delete takes its token from the list page, since that page is where the delete form
        // sits.
        await AppFactory.PostFormAsync(client, "/Masters/AccTrans/Delete?id=" + transId, new(), "/Masters/AccTrans");
        Assert.False(Db(db => db.AccTrans.Any(t => t.TransId == transId)));
    }

    [Fact]
    public async Task Statement_balances_and_ledger_running_balance()
    {
        var client = await app.SignInAsync();
        var name = Unique("STMT CUST ");
        // The opening balance is 100 DR, then debits of 30 (a year ago) and 50, and a credit of
        // 200. That nets to 100+30+50-200 = -20, shown as 20 CR.
        var custId = SeedCustomer(name, 100, (DateTime.Today.AddYears(-1), 30, 0), (DateTime.Today, 50, 0), (DateTime.Today, 0, 200));

        var statement = await client.GetStringAsync("/Masters/AccTrans/CustomerStatement?SearchTerm=" + Uri.EscapeDataString(name));
        // The customer statement lists the opening balance as 100.00 DR and the closing balance as
        // 20.00 CR.
        Assert.Contains("100.00 DR", statement);
        Assert.Contains("20.00 CR", statement);
        // The statement links to the per-customer ledger page by id.
        Assert.Contains("/Masters/AccTrans/Statement/" + custId, statement);

        var ledger = await client.GetStringAsync("/Masters/AccTrans/Statement/" + custId);
        // Picks every amount followed by DR or CR, such as "1,234.50 DR", in page order.
        var balances = System.Text.RegularExpressions.Regex.Matches(ledger, @"[\d,]+\.\d\d (DR|CR)").Select(m => m.Value).ToList();
        // Running balance after each entry: 100+30 = 130 DR, +50 = 180 DR, -200 = 20 CR. The
        // closing 20.00 CR then appears once more. The opening 100 is not matched in this form.
        Assert.Equal(["130.00 DR", "180.00 DR", "20.00 CR", "20.00 CR"], balances);
        // Id 0 matches no customer, so the ledger returns 404.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/Masters/AccTrans/Statement/0")).StatusCode);
    }

    [Fact]
    public async Task Excel_import_template_analysis_import_and_removal()
    {
        var client = await app.SignInAsync();
        // The template download is an `.xlsx` workbook whose first row holds the column headers
        // for the chosen master.
        var template = await client.GetAsync("/Masters/Import?handler=Template&selectedMaster=destinations");
        using var book = new XLWorkbook(new MemoryStream(await template.Content.ReadAsByteArrayAsync()));
        var sheet = book.Worksheet(1);
        Assert.Equal("Destination Name", sheet.Cell(1, 1).GetString());
        var (a, b) = (Unique("DEST "), Unique("DEST "));
        sheet.Cell(2, 1).Value = a; sheet.Cell(2, 2).Value = "First";
        sheet.Cell(3, 1).Value = b; sheet.Cell(3, 2).Value = "Second";
        // Row 4 repeats row 2's name, so the sheet holds an in-file duplicate.
        sheet.Cell(4, 1).Value = a; sheet.Cell(4, 2).Value = "Again";
        // Saves the workbook as it currently stands, so each analysis sees the latest edits.
        byte[] Bytes() { var stream = new MemoryStream(); book.SaveAs(stream); return stream.ToArray(); }
        var url = "/Masters/Import?selectedMaster=destinations";
        async Task<string> Analyze(byte[] bytes) =>
            await PostMultipartAsync(client, url + "&handler=Analyze", new() { ["SelectedMaster"] = "destinations" }, ("ExcelFile", "d.xlsx", bytes), url);

        // Analysis reports the repeated name before anything is imported.
        Assert.Contains("Duplicate row in Excel", await Analyze(Bytes()));
        // Deleting row 4 shifts nothing else up, leaving rows 2 and 3 with the two distinct names.
        sheet.Row(4).Delete();
        Assert.Contains("Analysis complete. 2 record(s) are ready to import.", await Analyze(Bytes()));
        // The import post carries no file. The test expects it to import the rows from the
        // analysis just before it.
        var imported = await AppFactory.PostFormAsync(client, url + "&handler=Import", new() { ["SelectedMaster"] = "destinations" }, url);
        Assert.Contains("Imported 2 Destinations record(s).", await imported.Content.ReadAsStringAsync());
        // The description column from the sheet lands on the imported row.
        Assert.Equal("Second", Db(db => db.Destinations.Single(d => d.DestName == b).Description));

        // Removing existing records without the confirmation box is refused.
        var unconfirmed = await AppFactory.PostFormAsync(client, url + "&handler=RemoveExisting", new() { ["SelectedMaster"] = "destinations" }, url);
        Assert.Contains("Tick the confirmation box", await unconfirmed.Content.ReadAsStringAsync());
        var removed = await (await AppFactory.PostFormAsync(client, url + "&handler=RemoveExisting",
            new() { ["SelectedMaster"] = "destinations", ["ConfirmRemoveExisting"] = "true" }, url)).Content.ReadAsStringAsync();
        // Both outcomes are valid because the shared database may hold destinations that other
        // tests' transactions refer to. In that case removal is refused with a "used by" message.
        // Otherwise every destination is deleted and the confirmation box is rendered unchecked.
        if (removed.Contains("Removed "))
        {
            Assert.False(Db(db => db.Destinations.Any()));
            Assert.DoesNotContain("checked=\"checked\"", removed);
        }
        else
            Assert.Contains("used by transaction records", removed);
    }

    [Fact]
    public async Task Quick_create_makes_each_master_and_the_duplicate_checks_find_it()
    {
        var client = await app.SignInAsync();
        // Each master kind is paired with the duplicate-check endpoint and query name that should
        // find a record made by quick-create.
        var masters = new (string Master, string Check)[]
        {
            ("customer", "CheckCustomer?custName="), ("destination", "CheckDestName?destName="), ("driver", "CheckDriverName?DriverName="),
            ("place", "CheckInlandPlace?PlaceName="), ("shipper", "CheckShipperName?ShipperName="),
            ("transporter", "CheckTransName?TransName="), ("vessel", "CheckVesselName?VesselName=")
        };
        foreach (var (master, check) in masters)
        {
            var name = Unique(master + " ");
            // Before creation the unique name is not found.
            Assert.False((await GetJsonAsync(client, "/Master/" + check + Uri.EscapeDataString(name))).GetProperty("exists").GetBoolean());
            // Driver-only fields are sent for every kind; the other masters receive them as well.
            var body = new { Master = master, Name = name, LicenseNo = "L1", AadhaarNo = "A1", ContactNo = "99" };

            // Quick-create answers with the new record's display text, which equals the name.
            var created = await PostJsonWithTokenAsync(client, "/api/quick-create", body);
            Assert.Equal(name, (await created.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("text").GetString());
            Assert.True((await GetJsonAsync(client, "/Master/" + check + Uri.EscapeDataString(name))).GetProperty("exists").GetBoolean());
            // Posting the same name again is refused as a duplicate.
            var again = await PostJsonWithTokenAsync(client, "/api/quick-create", body);
            Assert.Contains("already exists", await again.Content.ReadAsStringAsync());
        }

        // A driver without licence, Aadhaar and contact details is refused.
        var noDriverDetails = await PostJsonWithTokenAsync(client, "/api/quick-create", new { Master = "driver", Name = Unique("driver ") });
        Assert.Contains("required for a driver", await noDriverDetails.Content.ReadAsStringAsync());
        // Liner is not a quick-create master, so it gets 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await PostJsonWithTokenAsync(client, "/api/quick-create", new { Master = "liner", Name = "X" })).StatusCode);
        // The plain `PostAsJsonAsync` sends no `RequestVerificationToken` header, and the
        // antiforgery check rejects it with 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/quick-create", new { Master = "vessel", Name = Unique("V") })).StatusCode);
        // The size-and-type list is loaded before the checks below, because the 20GP check depends
        // on rows that page shows as seeded.
        await client.GetStringAsync("/Masters/SizeAndTypes");
        foreach (var seeded in new[] { "CheckUserName?userName=admin", "CheckVoyageNo?VoyageNo=NIL", "CheckIsoType?IsoType=20GP" })
            Assert.True((await GetJsonAsync(client, "/Master/" + seeded)).GetProperty("exists").GetBoolean());
    }

    [Fact]
    public async Task Master_dependency_check_names_the_table_that_uses_a_record()
    {
        // A client that never signed in is used, so the dependency endpoint answers without
        // authentication.
        var client = app.NewClient();
        var (used, unused) = Db(db =>
        {
            var tariffed = new Liner { LineName = Unique("DEP "), AuthorId = "MSC" };
            var free = new Liner { LineName = Unique("DEP "), AuthorId = "MSC" };
            // The tariff refers to `tariffed` through its navigation, so one save inserts both
            // liners and the tariff.
            db.Tariffs.Add(new Tariff { Liner = tariffed });
            db.Liners.Add(free);
            db.SaveChanges();
            return (tariffed.LineId, free.LineId);
        });

        var usedAnswer = await GetJsonAsync(client, $"/api/master-dependency/check?master=Liners&id={used}");
        // The message names the dependent table, Tariff, so the page can say why a delete is
        // blocked.
        Assert.Equal("This liner is already used in Tariff records and cannot be deleted.", usedAnswer.GetProperty("message").GetString());
        Assert.False((await GetJsonAsync(client, $"/api/master-dependency/check?master=Liners&id={unused}")).GetProperty("used").GetBoolean());
        // An unknown master name and a non-numeric id are both refused with 400 instead of
        // answering "not used".
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/api/master-dependency/check?master=Nothing&id=1")).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/api/master-dependency/check?master=Liners&id=abc")).StatusCode);
    }

    [Fact]
    public async Task Iso_checks_test_the_check_digit_and_the_length_code()
    {
        var client = await app.SignInAsync();
        async Task<bool> Valid(string no) =>
            (await (await client.PostAsJsonAsync("/api/container/validate", new { ContainerNo = no })).Content.ReadFromJsonAsync<JsonElement>()).GetProperty("valid").GetBoolean();

        // These cases cover a number that passes the check digit, the same number's lower-case
        // counterpart, a changed final digit, a fourth letter other than U, and a 10-character
        // number.
        Assert.True(await Valid("CSQU3054383"));
        Assert.True(await Valid("msku9070323"));
        Assert.False(await Valid("CSQU3054384"));
        Assert.False(await Valid("CSQA3054383"));
        Assert.False(await Valid("CSQU305438"));
        // An empty number is a bad request with its own message, not just `valid: false`.
        var empty = await client.PostAsJsonAsync("/api/container/validate", new { ContainerNo = "" });
        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        Assert.Contains("Container number required", await empty.Content.ReadAsStringAsync());
        // The ISO standard check is reached with the header token, like the gate forms, and
        // reports a valid number as existing.
        var std = await PostJsonWithTokenAsync(client, "/HouseKeep/CheckIsoStd", new { ContainerNo = "CSQU3054383" });
        Assert.True((await std.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("exists").GetBoolean());

        // The container length comes from the size code: 22G1 gives 20, 45G1 gives 40, and l5g1
        // gives 45 even in lower case.
        foreach (var (code, length) in new[] { ("22G1", 20), ("45G1", 40), ("l5g1", 45) })
            Assert.Equal(length, (await GetJsonAsync(client, "/length/" + code)).GetProperty("containerLength").GetInt32());
        // An unknown length character (92G1) and a three-character code (22G) are both refused
        // with 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/length/92G1")).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/length/22G")).StatusCode);
    }

    [Fact]
    public async Task Container_details_and_stock_check_answer_for_a_container_in_the_yard()
    {
        var client = await app.SignInAsync();
        // Rewrites the database procedures and views before seeding, so the container queries
        // below have them available.
        await AppFactory.PostFormAsync(client, "/DbProcedures/ZenbeRioProcedures?handler=ReWriteAll", new(), "/DbProcedures/ZenbeRioProcedures");
        await client.GetStringAsync("/Masters/SizeAndTypes");
        // "TSTU" plus seven random digits makes an 11-character number that no other test is
        // likely to use.
        var container = "TSTU" + Random.Shared.Next(1000000, 9999999);
        var booking = Unique("BK");
        Db(db =>
        {
            var liner = new Liner { LineName = Unique("STOCK "), AuthorId = "MSC" };
            var bk = new Booking { BookingNo = booking, BookingDate = DateTime.Today, UserCreatedOn = DateTime.Now, Liner = liner };
            // `InPassId` is set explicitly to one past the current maximum, or 1 when the table is
            // empty.
            var inward = new Inward { InPassId = (db.Inwards.Max(i => (int?)i.InPassId) ?? 0) + 1, InPassDate = DateTime.Now, MoveId = 1, Liner = liner };
            db.AddRange(bk, inward);
            db.SaveChanges();
            // The inward and booking are saved first so their ids exist. The size type is then
            // looked up by ISO name.
            var sizeTypeId = db.SizeAndTypes.Single(s => s.IsoName == "22G1").SizetypeId;
            // The returned entry is discarded. `Db`'s closing `SaveChanges` is what stores this
            // `InTran`.
            return db.Add(new InTran { InPassId = inward.InPassId, ContainerNo = container, Serial = 1, SizeTypeId = sizeTypeId, BookingId = bk.BookingId, GrossWt = 5000, TareWt = 2000 });
        });

        var details = await GetJsonAsync(client, "/Master/GetContainerDetails?containerNo=" + container);
        Assert.Equal("20GP", details.GetProperty("data").GetProperty("sizeType").GetString());
        // The payload is gross minus tare, so 5000 - 2000 = 3000.
        Assert.Equal(3000, details.GetProperty("data").GetProperty("payLoad").GetDouble());
        // An unknown container gives `success: false` instead of an error status.
        Assert.False((await GetJsonAsync(client, "/Master/GetContainerDetails?containerNo=NONE0000000")).GetProperty("success").GetBoolean());

        var booked = await GetJsonAsync(client, $"/Master/ContainerIsExist?ContainerNo={container}&BookingNo={booking}");
        Assert.True(booked.GetProperty("bookingExists").GetBoolean());
        var otherBooking = await GetJsonAsync(client, $"/Master/ContainerIsExist?ContainerNo={container}&BookingNo=OTHER");
        // With another booking number, the container still exists but is not tied to that booking.
        Assert.Equal((true, false), (otherBooking.GetProperty("exists").GetBoolean(), otherBooking.GetProperty("bookingExists").GetBoolean()));
        // Without a booking number, an unknown container simply does not exist.
        Assert.False((await GetJsonAsync(client, "/Master/ContainerIsExist?ContainerNo=NONE0000000")).GetProperty("exists").GetBoolean());
    }

    [Fact]
    public async Task Submit_accepts_only_numbers_and_commas()
    {
        var client = await app.SignInAsync();
        // This form post carries no antiforgery token.
        async Task<string> Submit(string input) => await (await client.PostAsync("/Master/Submit",
            new FormUrlEncodedContent(new Dictionary<string, string> { ["containerInput"] = input }))).Content.ReadAsStringAsync();

        // Digits separated by commas are accepted.
        Assert.Contains("The input was accepted.", await Submit("12,345"));
        var refused = await Submit("12;34");
        Assert.Contains("Only numbers and commas are allowed.", refused);
        // A refused value is echoed back into the input so the user can correct it.
        Assert.Contains("value=\"12;34\"", refused);
    }
}
