/*
 * Integration tests drive the booking pages through a signed-in HttpClient from the shared
 * AppFactory, then check the rendered HTML, the JSON replies and the rows left in
 * ZenbeRioDbContext. Each test seeds its own customer, liner and in-stock containers with
 * SeedAsync under a random five-character tag, so tests that share one database only meet their
 * own bookings and boxes. CreateBookingAsync posts the booking form and reads the new id from the
 * redirect. AllotAsync posts the AddContainer handler of the Create or Edit page. InTranAsync
 * rereads a container row in a fresh scope to see what the handlers saved. ClientAsync runs the
 * database procedure rewrite once, before the first test talks to the pages.
 */
using System.Net;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Tests;

/// <summary>
/// Classes in the xUnit "app" collection run one after another rather than in parallel, so the
/// counts and maximums these tests read are not disturbed by other tests mid-test.
/// </summary>
[Collection("app")]
public class BookingsTests(AppFactory app)
{
    /// <summary>
    /// Static because xUnit builds a new class instance for every test; the flag makes the
    /// ReWriteAll post happen only once per test run.
    /// </summary>
    private static bool viewsWritten;

    [Fact]
    public async Task Create_saves_the_booking_and_shows_both_container_grids_with_pagers()
    {
        // Nine 20FT boxes are more than the available grid shows on its first page, so the ninth
        // is expected only on page 2 while the first appears on page 1.
        var s = await SeedAsync(n20: 9, n40: 0);
        var client = await ClientAsync();

        // The booking asks for two 20FT and no 40FT; CreateBookingAsync takes the new id from the
        // last segment of the redirect.
        var id = await CreateBookingAsync(client, s, "BK-" + s.Tag, 2, 0);
        var page = await client.GetStringAsync($"/Transactions/Bookings/Create/{id}");

        Assert.Contains($"Assign Containers to Booking #{id}", page);
        Assert.Contains(s.Boxes[0].No, page);
        Assert.DoesNotContain(s.Boxes[8].No, page);
        // The pager link is HTML-encoded in the page source, so & appears as &amp; here, while the
        // GET below uses the raw & in its query.
        Assert.Contains($"/Transactions/Bookings/Create/{id}?AvailablePage=2&amp;AllottedPage=1", page);
        Assert.Contains(s.Boxes[8].No, await client.GetStringAsync($"/Transactions/Bookings/Create/{id}?AvailablePage=2&AllottedPage=1"));
    }

    [Fact]
    public async Task Gate_out_reads_the_booking_and_its_allotment_through_V_Bookings()
    {
        // Positional arguments: one 20FT box, no 40FT.
        var s = await SeedAsync(1, 0);
        var client = await ClientAsync();
        // Totals of 2 x 20FT and 1 x 40FT make the two remaining counts in the JSON
        // distinguishable.
        var id = await CreateBookingAsync(client, s, "BK-" + s.Tag, 2, 1);
        // Allotting a box does not lower remaining20, which stays 2 below; the allotment shows up
        // only as hasBookingAllotments being true.
        await AllotAsync(client, "Create", id, s.Boxes[0].Id, "G1");

        // The number is sent with a lower-case "bk-" prefix while it was saved as "BK-", so the
        // lookup must ignore case.
        var check = System.Text.Json.JsonDocument.Parse(await client.GetStringAsync($"/Transactions/BoxOut/Create?handler=ValidateBookingNo&bookingNo=bk-{s.Tag}")).RootElement;

        // The whole raw JSON is compared, so property names, their order, their casing and the
        // empty message for an open booking are all part of the assertion.
        Assert.Equal("{\"isValid\":true,\"lineId\":" + s.LineId + ",\"custId\":" + s.CustId + ",\"remaining20\":2,\"remaining40\":1,\"isCompleted\":false,\"hasBookingAllotments\":true,\"message\":\"\"}", check.GetRawText());
    }

    [Fact]
    public async Task Create_refuses_a_duplicate_booking_number_or_no_containers()
    {
        var s = await SeedAsync(0, 0);
        var client = await ClientAsync();
        await CreateBookingAsync(client, s, "BK-" + s.Tag, 1, 0);

        // ToLower lowers the tag as well, so the number differs from the saved one only by case
        // and must still count as a duplicate.
        var duplicate = await PostBookingAsync(client, "/Transactions/Bookings/Create", s, ("bk-" + s.Tag).ToLower(), 1, 0);
        // Zero for both sizes is refused before anything is saved.
        var empty = await PostBookingAsync(client, "/Transactions/Bookings/Create", s, "BK2-" + s.Tag, 0, 0);

        Assert.Contains("already exists", await duplicate.Content.ReadAsStringAsync());
        Assert.Contains("Enter at least one 20FT or 40FT container.", await empty.Content.ReadAsStringAsync());
        using var scope = app.Services.CreateScope();
        // Each SeedAsync makes a new liner, so a count of 1 for that liner proves that neither
        // refused post saved a booking.
        Assert.Equal(1, await scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>().Bookings.CountAsync(b => b.LineId == s.LineId));
    }

    [Fact]
    public async Task Allot_a_container_with_a_seal_and_release_it()
    {
        var s = await SeedAsync(1, 0);
        var client = await ClientAsync();
        var id = await CreateBookingAsync(client, s, "BK-" + s.Tag, 1, 0);

        // The seal is sent with a leading and a trailing space; the success message and the grid
        // cell below expect it trimmed.
        var added = await AllotAsync(client, "Create", id, s.Boxes[0].Id, " SL" + s.Tag + " ");
        Assert.Equal(HttpStatusCode.OK, added.StatusCode);
        Assert.Contains($"Container added with seal SL{s.Tag}.", await added.Content.ReadAsStringAsync());
        var allotted = await client.GetStringAsync($"/Transactions/Bookings/Create/{id}");
        Assert.Contains($"<td>SL{s.Tag}</td>", allotted);
        // The allotted grid offers removeContainer for the box id, while the available grid offers
        // addContainer (see the last assertion).
        Assert.Contains($"removeContainer({s.Boxes[0].Id})", allotted);

        // The Create page's RemoveContainer takes both BookingId and InTranId and answers with a
        // redirect rather than JSON.
        var removed = await AppFactory.PostFormAsync(client, $"/Transactions/Bookings/Create/{id}?handler=RemoveContainer",
            new() { ["BookingId"] = $"{id}", ["InTranId"] = $"{s.Boxes[0].Id}" }, $"/Transactions/Bookings/Create/{id}");
        Assert.Equal(HttpStatusCode.Redirect, removed.StatusCode);
        var tran = await InTranAsync(s.Boxes[0].Id);
        // Removal clears both the booking link and the seal on the container row.
        Assert.Equal((null, null), (tran.BookingId, tran.SealNo));
        Assert.Contains($"addContainer({s.Boxes[0].Id})", await client.GetStringAsync($"/Transactions/Bookings/Create/{id}"));
    }

    [Fact]
    public async Task Allot_is_refused_when_the_size_total_is_reached_the_box_is_taken_or_of_another_line()
    {
        // The first liner gets two 20FT and one 40FT box; other is a second liner whose single box
        // must be refused for this liner's bookings.
        var s = await SeedAsync(2, 1);
        var other = await SeedAsync(1, 0);
        var client = await ClientAsync();
        var id = await CreateBookingAsync(client, s, "BK-" + s.Tag, 1, 0);
        // The first booking allows exactly one 20FT; the second allows two 20FT and no 40FT.
        var second = await CreateBookingAsync(client, s, "BK2-" + s.Tag, 2, 0);

        // This allotment fills the first booking's only 20FT slot, so every later try against it
        // hits a limit.
        Assert.Equal(HttpStatusCode.OK, (await AllotAsync(client, "Create", id, s.Boxes[0].Id, "S1")).StatusCode);
        // In order: a second 20FT past the 1/1 limit, a 40FT on a booking with 40FT total 0, a box
        // already on the first booking, a box of another liner, and a seal of only a space.
        var refusals = new[]
        {
            await AllotAsync(client, "Create", id, s.Boxes[1].Id, "S2"),
            await AllotAsync(client, "Create", id, s.Boxes[2].Id, "S3"),
            await AllotAsync(client, "Create", second, s.Boxes[0].Id, "S4"),
            await AllotAsync(client, "Create", second, other.Boxes[0].Id, "S5"),
            await AllotAsync(client, "Create", second, s.Boxes[1].Id, " "),
        };

        Assert.All(refusals, r => Assert.Equal(HttpStatusCode.BadRequest, r.StatusCode));
        var messages = await Task.WhenAll(refusals.Select(r => r.Content.ReadAsStringAsync()));
        // The limit messages read as allotted/total, e.g. "(1/1)" after one of one 20FT is
        // allotted, and "(0/0)" for a booking that never asked for 40FT.
        Assert.Equal(new[] { "20FT container limit reached (1/1).", "40FT container limit reached (0/0).", "Container already assigned.",
                             "The container line does not match the booking line.", "Seal number is required." },
                     messages.Select(m => System.Text.Json.JsonDocument.Parse(m).RootElement.GetProperty("message").GetString()));
        // Boxes[1] was refused twice (limit and blank seal), so it must still carry no booking.
        Assert.Null((await InTranAsync(s.Boxes[1].Id)).BookingId);
    }

    [Fact]
    public async Task Edit_updates_the_booking_and_allots_and_releases_its_containers()
    {
        var s = await SeedAsync(2, 0);
        var client = await ClientAsync();
        var id = await CreateBookingAsync(client, s, "BK-" + s.Tag, 1, 0);
        var page = $"/Transactions/Bookings/Edit/{id}";

        // Saving with the existing id changes the number and raises the 20FT total from 1 to 2,
        // which the two allotments below need.
        var saved = await PostBookingAsync(client, page, s, "BKE-" + s.Tag, 2, 0, id);
        // A successful save redirects back to the same Edit page, where the success message is
        // shown on the next GET.
        Assert.Equal(page, saved.Headers.Location?.OriginalString);
        var updated = await client.GetStringAsync(page);
        Assert.Contains("Booking updated successfully.", updated);
        // The booking save must not report validation for SearchContainer, which is not among the
        // posted booking fields.
        Assert.DoesNotContain("The SearchContainer field is required.", updated);

        Assert.Equal(HttpStatusCode.OK, (await AllotAsync(client, "Edit", id, s.Boxes[0].Id, "E1")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await AllotAsync(client, "Edit", id, s.Boxes[1].Id, "E" + s.Tag)).StatusCode);
        Assert.Contains($"<td>E{s.Tag}</td>", await client.GetStringAsync(page));
        // The Edit page's RemoveContainer needs only inTranId; the name is bound without regard to
        // case.
        var removed = await AppFactory.PostFormAsync(client, $"{page}?handler=RemoveContainer", new() { ["inTranId"] = $"{s.Boxes[1].Id}" }, page);
        Assert.Equal(page, removed.Headers.Location?.OriginalString);
        Assert.Null((await InTranAsync(s.Boxes[1].Id)).BookingId);
        // An unknown booking id on Edit redirects to the booking list instead of rendering a form.
        Assert.Equal("/Transactions/Bookings", (await client.GetAsync("/Transactions/Bookings/Edit/999999")).Headers.Location?.OriginalString);
    }

    [Fact]
    public async Task Edit_refuses_totals_below_the_allotted_containers()
    {
        var s = await SeedAsync(1, 1);
        var client = await ClientAsync();
        // Both slots of a 1 x 20FT and 1 x 40FT booking are allotted, so neither total can be
        // lowered below 1.
        var id = await CreateBookingAsync(client, s, "BK-" + s.Tag, 1, 1);
        await AllotAsync(client, "Edit", id, s.Boxes[0].Id, "T1");
        await AllotAsync(client, "Edit", id, s.Boxes[1].Id, "T2");

        // Lowering the 20FT total to 0 goes below the one 20FT already allotted and must be
        // refused.
        var response = await PostBookingAsync(client, $"/Transactions/Bookings/Edit/{id}", s, "BK-" + s.Tag, 0, 1, id);
        // Allotting the 40FT box again is refused; on the Edit page the reply carries the text
        // under "error".
        var more = await AllotAsync(client, "Edit", id, s.Boxes[1].Id, "T3");

        Assert.Contains("Total 20FT cannot be less than 1, because those containers are already assigned.", await response.Content.ReadAsStringAsync());
        Assert.Contains("\"error\":\"Container already assigned.\"", await more.Content.ReadAsStringAsync());
        using var scope = app.Services.CreateScope();
        // The refused edit leaves the stored 20FT total at 1.
        Assert.Equal(1, (await scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>().Bookings.FindAsync(id))!.Tot20);
    }

    [Fact]
    public async Task Index_lists_bookings_with_their_containers_and_deletes_one_with_nothing_dispatched()
    {
        var s = await SeedAsync(2, 0);
        var client = await ClientAsync();
        var kept = await CreateBookingAsync(client, s, "BK-" + s.Tag, 1, 0);
        var deleted = await CreateBookingAsync(client, s, "BKD-" + s.Tag, 1, 0);
        await AllotAsync(client, "Create", kept, s.Boxes[0].Id, "K1");
        await AllotAsync(client, "Create", deleted, s.Boxes[1].Id, "D1");
        // Giving the kept booking's box an OutPassId makes that booking count as having a
        // dispatched container, as the refusal below asserts.
        using (var scope = app.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
            (await db.InTrans.FindAsync(s.Boxes[0].Id))!.OutPassId = 5;
            await db.SaveChangesAsync();
        }

        var list = await client.GetStringAsync("/Transactions/Bookings/Index");
        Assert.Contains("BKD-" + s.Tag, list);
        // The list shows each allotted container as its number followed by its seal in
        // parentheses.
        Assert.Contains($"{s.Boxes[0].No} (K1)", list);
        var refused = await AppFactory.PostFormAsync(client, $"/Transactions/Bookings/Index?handler=Delete&id={kept}", new(), "/Transactions/Bookings/Index");
        // The refusal redirects to the list, and its message appears only on the page fetched from
        // that redirect.
        Assert.Contains("This booking has dispatched containers and cannot be deleted.", await client.GetStringAsync(refused.Headers.Location!.OriginalString));
        var done = await AppFactory.PostFormAsync(client, $"/Transactions/Bookings/Index?handler=Delete&id={deleted}", new(), "/Transactions/Bookings/Index");

        Assert.Equal(HttpStatusCode.Redirect, done.StatusCode);
        Assert.DoesNotContain("BKD-" + s.Tag, await client.GetStringAsync("/Transactions/Bookings/Index"));
        // Deleting a booking releases its allotted box, while the other booking keeps its own.
        Assert.Null((await InTranAsync(s.Boxes[1].Id)).BookingId);
        Assert.Equal(kept, (await InTranAsync(s.Boxes[0].Id)).BookingId);
    }

    /// <summary>
    /// Boxes are in the order SeedAsync created them: the n20 20FT boxes first, then the n40 40FT
    /// boxes.
    /// </summary>
    private record Seeded(string Tag, int LineId, int CustId, List<(int Id, string No)> Boxes);

    private async Task<HttpClient> ClientAsync()
    {
        // A new signed-in client is made for every call, so no cookies are carried between tests.
        var client = await app.SignInAsync();
        if (!viewsWritten)
            await AppFactory.PostFormAsync(client, "/DbProcedures/ZenbeRioProcedures?handler=ReWriteAll", new(), "/DbProcedures/ZenbeRioProcedures");
        viewsWritten = true;
        return client;
    }

    /// <summary>
    /// A fresh scope and AsNoTracking give the values as stored by the handlers, not an entity
    /// cached by an earlier context.
    /// </summary>
    private async Task<InTran> InTranAsync(int id)
    {
        using var scope = app.Services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>().InTrans.AsNoTracking().FirstAsync(t => t.InTranId == id);
    }

    // A liner with its customer and a gate-in pass holding n20 22G1 and n40 45G1 boxes in stock.
    private async Task<Seeded> SeedAsync(int n20, int n40)
    {
        using var scope = app.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
        // Five upper-case hex characters from a new Guid keep names and container numbers apart
        // between tests.
        var tag = Guid.NewGuid().ToString("N")[..5].ToUpper();
        var customer = new Customer { CustName = "Cust " + tag, Emailid = "c@x.in" };
        db.Customers.Add(customer);
        // The customer is saved first so its generated CustId exists for the liner.
        await db.SaveChangesAsync();
        var liner = new Liner { LineName = "Line " + tag, AuthorId = "A", CustId = customer.CustId };
        var s20 = await db.SizeAndTypes.FirstOrDefaultAsync(t => t.IsoName == "22G1") ?? new SizeAndType { InLength = "20", InHeight = "8.6", IsoName = "22G1", SizeType = "20GP", SizeTypeDesc = "20" };
        var s40 = await db.SizeAndTypes.FirstOrDefaultAsync(t => t.IsoName == "45G1") ?? new SizeAndType { InLength = "40", InHeight = "9.6", IsoName = "45G1", SizeType = "40HC", SizeTypeDesc = "40" };
        db.AttachRange(liner, s20, s40);   // the size types are added only when none exists yet
        await db.SaveChangesAsync();
        // The pass number is set here as one above the highest existing pass, or 1 when there are
        // none.
        int inPassId = (await db.Inwards.MaxAsync(i => (int?)i.InPassId) ?? 0) + 1;
        db.Inwards.Add(new Inward { InPassId = inPassId, InPassDate = DateTime.Now, MoveId = 1, CustId = customer.CustId, LineId = liner.LineId, VehicleNo = "TN01A1" });
        // For n20 = 2 and n40 = 1 this makes three rows: indexes 0 and 1 take the 20FT size and
        // index 2 the 40FT size, with numbers BK + tag + 0000..0002 and Serial 1..3.
        var trans = Enumerable.Range(0, n20 + n40).Select(i => new InTran
        {
            InPassId = inPassId, ContainerNo = $"BK{tag}{i:D4}", SizeTypeId = i < n20 ? s20.SizetypeId : s40.SizetypeId, Serial = i + 1
        }).ToList();
        db.InTrans.AddRange(trans);
        await db.SaveChangesAsync();
        // InTranId is read after SaveChangesAsync, which fills in the generated keys.
        return new Seeded(tag, liner.LineId, customer.CustId, trans.Select(t => (t.InTranId, t.ContainerNo!)).ToList());
    }

    /// <summary>
    /// id defaults to 0 for a new booking; the Edit tests pass the saved id. The date is sent as
    /// yyyy-MM-dd, the form's date format.
    /// </summary>
    private static Task<HttpResponseMessage> PostBookingAsync(HttpClient client, string page, Seeded s, string no, int tot20, int tot40, int id = 0) =>
        AppFactory.PostFormAsync(client, page, new()
        {
            ["Booking.BookingId"] = $"{id}", ["Booking.BookingNo"] = no, ["Booking.BookingDate"] = DateTime.Today.ToString("yyyy-MM-dd"),
            ["Booking.LineId"] = $"{s.LineId}", ["Booking.CustId"] = $"{s.CustId}", ["Booking.Tot20"] = $"{tot20}", ["Booking.Tot40"] = $"{tot40}"
        });

    private static async Task<int> CreateBookingAsync(HttpClient client, Seeded s, string no, int tot20, int tot40)
    {
        var response = await PostBookingAsync(client, "/Transactions/Bookings/Create", s, no, tot20, tot40);
        // The redirect Location ends with the new id, e.g. "/Transactions/Bookings/Create/42"
        // gives 42; a refused post has no Location and fails here.
        return int.Parse(response.Headers.Location!.OriginalString.Split('/').Last());
    }

    /// <summary>
    /// page is "Create" or "Edit"; the booking id is sent both in the route and as a form field.
    /// </summary>
    private static Task<HttpResponseMessage> AllotAsync(HttpClient client, string page, int id, int inTranId, string seal) =>
        AppFactory.PostFormAsync(client, $"/Transactions/Bookings/{page}/{id}?handler=AddContainer",
            new() { ["BookingId"] = $"{id}", ["InTranId"] = $"{inTranId}", ["SealNo"] = seal }, $"/Transactions/Bookings/{page}/{id}");
}
