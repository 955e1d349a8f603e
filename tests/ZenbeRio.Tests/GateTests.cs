/*
 * Integration tests walk containers through the depot gate: gate-in passes, gate-out passes
 * against bookings, and the vehicle token queue, checking redirects, rendered messages and saved
 * rows such as statuses, receipts, ledger entries and queued EDI messages. Shared masters (size
 * types, shipper, place, transporter, destination, driver and the depot state) are created once
 * per run by M(), which caches the seeding task under a lock so every test awaits the same one.
 * Party makes a fresh customer and liner for each test, optionally with a tariff and EDI settings,
 * and Box and Vehicle draw random numbers so tests sharing one database rarely meet. InForm,
 * GateIn and GateOut build the form fields as a browser posts them. Tran and Db reread rows
 * through a new scope after each request.
 */
using System.Net;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Tests;

/// <summary>
/// Tests in the "app" collection run one at a time, which the pass-numbering test relies on.
/// </summary>
[Collection("app")]
public class GateTests(AppFactory app)
{
    // ---------- masters, seeded once through the DbContext ----------
    record Masters(int S20, int S40, int S45, int Shipper, int Place, int Trans, int Dest, int Driver, string State);
    /// <summary>
    /// Holds the task rather than its result, so a caller arriving during seeding awaits the
    /// running seed instead of starting another; static so it survives xUnit's per-test instances.
    /// </summary>
    static Task<Masters>? masters;
    static readonly object once = new();
    /// <summary>
    /// The lock only guards the first assignment; the task itself is awaited outside it.
    /// </summary>
    Task<Masters> M() { lock (once) return masters ??= SeedAsync(); }

    async Task<Masters> SeedAsync()
    {
        var admin = await app.SignInAsync();
        // The procedures are rewritten before any gate test posts.
        await AppFactory.PostFormAsync(admin, "/DbProcedures/ZenbeRioProcedures?handler=ReWriteAll", new(), "/DbProcedures/ZenbeRioProcedures");
        await admin.GetStringAsync("/Masters/SizeAndTypes");   // the page adds the standard ISO size types
        return await Db(async db =>
        {
            // Sign-in takes the first depot's state into the session; the GST rules need one.
            var depot = db.ContainerDepots.OrderBy(d => d.DisplayName ?? d.DepotName).FirstOrDefault();
            if (depot == null)
                db.ContainerDepots.Add(depot = new ContainerDepot { DepotName = "Main Depot", DisplayName = "Main Depot", Emailid = "depot@example.com", City = "Chennai" });
            if (string.IsNullOrEmpty(depot.State))
                depot.State = "Tamil Nadu";
            // Receipts are required for both gate-in and gate-out; the receipt assertions below
            // depend on these rows.
            foreach (var (group, module) in new[] { ("INWARD", "BoxIn"), ("OUTWARD", "BoxOut") })
                db.RemeConfigs.Add(new RemeConfig { ConfigGroup = group, ModuleName = module, ConfigKey = "ReceiptRequired", ConfigValue = "true", IsActive = true });
            // A 45-length type lets a test post a size that is neither 20 nor 40.
            var odd = new SizeAndType { InLength = "45", InHeight = "9.6", IsoName = "L5G1", SizeType = "45HC", SizeTypeDesc = "45' High Cube" };
            var shipper = new Shipper { ShipperName = "Gate Shipper" };
            var place = new Place { PlaceName = "Chennai Port", Description = "Port" };
            var trans = new Transporter { TransName = "Gate Transport" };
            var dest = new Destination { DestName = "ICD", Description = "ICD" };
            var driver = new Driver { DriverName = "Ravi", AadhaarNo = "1", ContactNo = "9", LicenseNo = "L1" };
            db.AddRange(odd, shipper, place, trans, dest, driver);
            await db.SaveChangesAsync();
            // The standard ISO types are looked up by name only here, after the SizeAndTypes page
            // has added them.
            int Size(string iso) => db.SizeAndTypes.First(s => s.IsoName == iso).SizetypeId;
            return new Masters(Size("22G1"), Size("45G1"), odd.SizetypeId, shipper.ShipperId, place.PlaceId, trans.TransId, dest.DestId, driver.DriverId, depot.State);
        });
    }

    /// <summary>
    /// Each call opens its own scope and DbContext, so reads see what the app saved and no tracked
    /// entity is reused.
    /// </summary>
    async Task<T> Db<T>(Func<ZenbeRioDbContext, Task<T>> work)
    {
        using var scope = app.Services.CreateScope();
        return await work(scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>());
    }

    // A customer (in the depot's state, or another) and a liner with a tariff (none when liftOff20 is null).
    async Task<(int Line, int Cust)> Party(bool sameState = true, decimal? liftOff20 = 1050, decimal liftOff40 = 1250.50m, decimal liftOn20 = 800, bool edi = false)
    {
        var m = await M();
        return await Db(async db =>
        {
            // A customer in the depot's state is charged CGST and SGST; "Far State" makes the
            // charge IGST.
            var cust = new Customer { CustName = "Cust " + Box(), Emailid = "c@example.com", State = sameState ? m.State : "Far State" };
            db.Customers.Add(cust);
            await db.SaveChangesAsync();
            var liner = new Liner { LineName = "Line " + Box(), AuthorId = edi ? "CMA" : "GEN", IsLinerEdi = edi, CustId = cust.CustId };
            db.Liners.Add(liner);
            await db.SaveChangesAsync();
            // With no tariff row the liner cannot be charged, which the "Tariff not defined" check
            // uses; LiftOn40 is always 900.
            if (liftOff20 != null)
                db.Tariffs.Add(new Tariff { LineId = liner.LineId, LiftOff20 = liftOff20.Value, LiftOff40 = liftOff40, LiftOn20 = liftOn20, LiftOn40 = 900 });
            if (edi)
                db.LinerEdis.Add(new LinerEdi { LineId = liner.LineId, OperatorId = "INMAADEP", ReceiverId = "CMACGM", PortId = "INMAA", LocationId = "INMAADEP" });
            await db.SaveChangesAsync();
            return (liner.LineId, cust.CustId);
        });
    }

    /// <summary>
    /// Eleven characters: "GATU" and seven random digits, e.g. GATU4821937.
    /// </summary>
    static string Box() => "GATU" + Random.Shared.Next(1000000, 9999999);
    static string Vehicle() => "TN" + Random.Shared.Next(10000000, 99999999);

    // The gate-in form as a browser posts it.
    async Task<Dictionary<string, string>> InForm((int Line, int Cust) p, string mode, params (string No, int Size)[] boxes)
    {
        var m = await M();
        // UpiReferenceNo is always "UPI42", which the UPI receipt later shows as its PayRef.
        var f = new Dictionary<string, string>
        {
            ["Entry.InPassDate"] = DateTime.Today.ToString("yyyy-MM-dd"), ["Entry.InPassTime"] = "10:00", ["Entry.VehicleNo"] = Vehicle(),
            ["Entry.LineId"] = $"{p.Line}", ["Entry.CustId"] = $"{p.Cust}", ["Entry.ShipperId"] = $"{m.Shipper}", ["Entry.MoveId"] = "1",
            ["Entry.PlaceId"] = $"{m.Place}", ["Entry.TransId"] = $"{m.Trans}", ["Entry.DriverId"] = $"{m.Driver}",
            ["Entry.Payment.PaymentMode"] = mode, ["Entry.Payment.UpiReferenceNo"] = "UPI42"
        };
        // Indexed names bind to the InTranItems list, one pair of fields per container.
        for (int i = 0; i < boxes.Length; i++)
        {
            f[$"Entry.InTranItems[{i}].ContainerNo"] = boxes[i].No;
            f[$"Entry.InTranItems[{i}].SizeTypeId"] = $"{boxes[i].Size}";
        }
        return f;
    }

    async Task<HttpResponseMessage> GateIn(HttpClient c, (int Line, int Cust) p, string mode, params (string No, int Size)[] boxes) =>
        await AppFactory.PostFormAsync(c, "/Transactions/BoxIn/Create", await InForm(p, mode, boxes));

    /// <summary>
    /// A null booking is sent as an empty BookingNo, i.e. a gate-out without a booking.
    /// </summary>
    async Task<HttpResponseMessage> GateOut(HttpClient c, (int Line, int Cust) p, string mode, string vehicle, string? booking, params (string No, int Size)[] boxes)
    {
        var m = await M();
        var f = new Dictionary<string, string>
        {
            ["Entry.OutPassDate"] = DateTime.Today.ToString("yyyy-MM-dd"), ["Entry.VehicleNo"] = vehicle, ["Entry.BookingNo"] = booking ?? "",
            ["Entry.LineId"] = $"{p.Line}", ["Entry.CustId"] = $"{p.Cust}", ["Entry.ShipperId"] = $"{m.Shipper}", ["Entry.MoveId"] = "10",
            ["Entry.PlaceId"] = $"{m.Place}", ["Entry.DestId"] = $"{m.Dest}", ["Entry.TransId"] = $"{m.Trans}", ["Entry.DriverId"] = $"{m.Driver}",
            ["Entry.Payment.PaymentMode"] = mode
        };
        for (int i = 0; i < boxes.Length; i++)
        {
            f[$"Entry.OutTranItems[{i}].ContainerNo"] = boxes[i].No;
            f[$"Entry.OutTranItems[{i}].SizeTypeId"] = $"{boxes[i].Size}";
            // PayLoad is posted as 0 for every row.
            f[$"Entry.OutTranItems[{i}].PayLoad"] = "0";
        }
        return await AppFactory.PostFormAsync(c, "/Transactions/BoxOut/Create", f);
    }

    /// <summary>
    /// Takes the newest row for a number, because a box that left can come in again and then has
    /// two rows.
    /// </summary>
    Task<InTran> Tran(string no) => Db(db => db.InTrans.AsNoTracking().Where(t => t.ContainerNo == no).OrderByDescending(t => t.InTranId).FirstAsync());

    /// <summary>
    /// Decodes HTML entities so messages can be matched as plain text.
    /// </summary>
    static async Task<string> Text(HttpResponseMessage r) => WebUtility.HtmlDecode(await r.Content.ReadAsStringAsync());

    // ---------- gate-in ----------

    [Fact]
    public async Task GateIn_saves_the_pass_with_GI_statuses_a_cash_receipt_and_CODECO_queued_for_an_EDI_liner()
    {
        var m = await M();
        var p = await Party(edi: true);
        var c = await app.SignInAsync();
        string a = Box(), b = Box();

        // Two 20FT boxes in one pass, paid in cash.
        var r = await GateIn(c, p, "CASH", (a, m.S20), (b, m.S20));

        Assert.Equal(HttpStatusCode.Redirect, r.StatusCode);
        var pass = (await Tran(a)).InPassId!.Value;
        await Db(async db =>
        {
            // Every container of the pass gets a GI status row.
            Assert.Equal(new[] { "GI", "GI" }, await db.ContStatuses.Where(s => s.InPassId == pass).Select(s => s.BoxStatus).ToListAsync());
            var receipt = await db.Receipts.SingleAsync(x => x.InPassId == pass);
            // AssValue is 2 x LiftOff20 = 2 x 1050 = 2100.
            Assert.Equal(("IN", "CASH", 2, 2100m), (receipt.MoveType, receipt.PayMode, receipt.Tot20, receipt.AssValue));
            // One INWARD message is queued per container, in the order the rows were posted.
            var edi = await db.EdiQueues.Where(q => q.InPassId == pass).OrderBy(q => q.Id).ToListAsync();
            Assert.Equal(new[] { a, b }, edi.Select(q => q.ContainerNo));
            Assert.All(edi, q => Assert.Equal("INWARD", q.MessageType));
            // The header names the LinerEdi operator and receiver; the message carries the pass id
            // and the container with its 22G1 type.
            Assert.Contains("UNB+UNOA:2+INMAADEP+CMACGM+", edi[0].MessageContent);
            Assert.Contains($"BGM+34+{pass}+9'", edi[0].MessageContent);
            Assert.Contains($"EQD+CN+{a}+22G1:102:5++3+4'", edi[0].MessageContent);
            // Db needs a result, so the assertion block returns a dummy 0.
            return 0;
        });
    }

    [Fact]
    public async Task GateIn_charges_LiftOff_with_CGST_and_SGST_in_the_depot_state_IGST_elsewhere_and_credit_to_the_ledger()
    {
        var m = await M();
        var near = await Party(sameState: true);
        var far = await Party(sameState: false);
        var c = await app.SignInAsync();
        string a = Box(), b = Box(), d = Box();

        // Three cases: a 20FT for an in-state customer in cash, a 40FT out of state by UPI, and a
        // 40FT out of state on credit.
        await GateIn(c, near, "CASH", (a, m.S20));
        await GateIn(c, far, "UPI", (b, m.S40));
        await GateIn(c, far, "CREDIT", (d, m.S40));

        int pa = (await Tran(a)).InPassId!.Value, pb = (await Tran(b)).InPassId!.Value, pd = (await Tran(d)).InPassId!.Value;
        await Db(async db =>
        {
            var ra = await db.Receipts.SingleAsync(x => x.InPassId == pa);
            // 9% of 1050 is 94.50 for each of CGST and SGST, so NettAmt = 1050 + 94.50 + 94.50 =
            // 1239, with no IGST.
            Assert.Equal((1050m, 94.50m, 94.50m, 0m, 1239m), (ra.AssValue, ra.CGstAmt, ra.SGstAmt, ra.IGstAmt, ra.NettAmt));
            var rb = await db.Receipts.SingleAsync(x => x.InPassId == pb);
            // 18% IGST on LiftOff40 1250.50 is 225.09; 1475.59 is rounded up by ROff 0.41 to
            // NettAmt 1476.
            Assert.Equal(("UPI42", 0m, 225.09m, 0.41m, 1476m), (rb.PayRef, rb.CGstAmt, rb.IGstAmt, rb.ROff, rb.NettAmt));
            // A credit gate-in makes no receipt; it posts a debit of the same 1476 to the
            // customer's ledger under "IN-" and the pass id.
            Assert.False(await db.Receipts.AnyAsync(x => x.InPassId == pd));
            var ledger = await db.AccTrans.SingleAsync(x => x.Reference == $"IN-{pd}");
            Assert.Equal((far.Cust, 1476m, 0m), (ledger.CustId, ledger.Debit, ledger.Credit));
            return 0;
        });
    }

    [Fact]
    public async Task GateIn_takes_two_20ft_or_one_40ft_per_pass_and_numbers_passes_from_the_highest()
    {
        var m = await M();
        var p = await Party();
        var c = await app.SignInAsync();
        const string limit = "One inward pass allows a maximum of either 2 x 20 Ft containers or 1 x 40 Ft container.";

        // Three 20FT, two 40FT, and a 20FT with a 40FT each break the per-pass limit.
        Assert.Contains(limit, await Text(await GateIn(c, p, "CASH", (Box(), m.S20), (Box(), m.S20), (Box(), m.S20))));
        Assert.Contains(limit, await Text(await GateIn(c, p, "CASH", (Box(), m.S40), (Box(), m.S40))));
        Assert.Contains(limit, await Text(await GateIn(c, p, "CASH", (Box(), m.S20), (Box(), m.S40))));

        // Taken after the refused posts, which must not have used up a pass number.
        var before = await Db(db => db.Inwards.MaxAsync(i => (int?)i.InPassId)) ?? 0;
        string a = Box(), b = Box();
        Assert.Equal(HttpStatusCode.Redirect, (await GateIn(c, p, "CASH", (a, m.S40))).StatusCode);
        Assert.Equal(HttpStatusCode.Redirect, (await GateIn(c, p, "CASH", (b, m.S20), (Box(), m.S20))).StatusCode);
        // Passes get the highest number plus one, then plus two, with nothing in between since the
        // collection runs tests one at a time.
        Assert.Equal(before + 1, (await Tran(a)).InPassId);
        Assert.Equal(before + 2, (await Tran(b)).InPassId);
    }

    [Fact]
    public async Task GateIn_refuses_a_box_in_stock_a_liner_without_tariff_missing_fields_and_shows_an_unknown_size()
    {
        var m = await M();
        var p = await Party();
        var c = await app.SignInAsync();
        var a = Box();
        await GateIn(c, p, "CASH", (a, m.S20));

        // Gating the same box in while it is still inside is refused.
        Assert.Contains("One or more containers are already inside depot.", await Text(await GateIn(c, p, "CASH", (a, m.S20))));
        Assert.Contains("Tariff not defined", await Text(await GateIn(c, await Party(liftOff20: null), "CASH", (Box(), m.S20))));
        // An almost empty UPI post reports the vehicle, the UPI reference and the missing
        // containers together.
        var noUpi = await AppFactory.PostFormAsync(c, "/Transactions/BoxIn/Create", new() { ["Entry.Payment.PaymentMode"] = "UPI" });
        var page = await Text(noUpi);
        Assert.Contains("Vehicle No is required", page);
        Assert.Contains("UPI Reference Number is required", page);
        Assert.Contains("At least one container is required", page);

        // GetSizeLength throws for a size that is neither 20 nor 40; the page filter shows it.
        var odd = await GateIn(c, p, "CASH", (Box(), m.S45));
        // The error does not render the form; the post redirects back to Create, and the message
        // appears on the following GET.
        Assert.Equal("/Transactions/BoxIn/Create", odd.Headers.Location?.OriginalString);
        Assert.Contains("Unknown container size : 45", await c.GetStringAsync("/Transactions/BoxIn/Create"));
    }

    [Fact]
    public async Task GateIn_asks_about_a_completed_pre_inward_survey_and_links_it_on_yes()
    {
        var m = await M();
        var p = await Party();
        var c = await app.SignInAsync();
        var a = Box();
        var surveyId = await Db(async db =>
        {
            var s = new SurveyHeader { ContainerNo = a, Status = "Completed", Surveyor = "Mani", CreatedBy = "Admin", SurveyDate = DateTime.Now, CreatedOn = DateTime.Now };
            db.SurveyHeaders.Add(s);
            await db.SaveChangesAsync();
            return s.SurveyId;
        });

        // A completed survey for the box stops the first post with a question naming the survey
        // id, and no container row is saved.
        var asked = await GateIn(c, p, "CASH", (a, m.S20));
        Assert.Contains($"survey #{surveyId}", await Text(asked));
        Assert.False(await Db(db => db.InTrans.AnyAsync(t => t.ContainerNo == a)));

        var f = await InForm(p, "CREDIT", (a, m.S20));
        // Answering Yes lets the gate-in go through and links the survey to the new pass.
        f["SurveyMatchDecision"] = "Yes";
        Assert.Equal(HttpStatusCode.Redirect, (await AppFactory.PostFormAsync(c, "/Transactions/BoxIn/Create", f)).StatusCode);
        var survey = await Db(db => db.SurveyHeaders.AsNoTracking().SingleAsync(s => s.SurveyId == surveyId));
        // The survey becomes "Linked" and records the new pass id.
        Assert.Equal(("Linked", (await Tran(a)).InPassId), (survey.Status, survey.InPassId));
    }

    [Fact]
    public async Task GateIn_list_searches_and_pages_a_day_a_pass_is_edited_and_the_admin_deletes_one()
    {
        var m = await M();
        var p = await Party();
        var c = await app.SignInAsync();
        // The first nine characters ("GATU" plus five digits) with "01" and "02" added give two
        // numbers that one search term matches.
        var stem = Box()[..9];
        string a = stem + "01", b = stem + "02";
        await GateIn(c, p, "CREDIT", (a, m.S20));
        await GateIn(c, p, "CREDIT", (b, m.S20));
        int pa = (await Tran(a)).InPassId!.Value, pb = (await Tran(b)).InPassId!.Value;

        // With one row per page, page 2 holds a, the older pass, so the list puts newer passes
        // first.
        var list = await c.GetStringAsync($"/Transactions/BoxIn/Index?SearchTerm={stem}&PageSize=1&PageNumber=2");
        Assert.Contains("2 rows, page 2 of 2", list);
        Assert.Contains(a, list);
        Assert.DoesNotContain(b, list);

        // The second, blank row of the edit form is not saved, so it is not charged either.
        var f = await InForm(p, "CREDIT", (a, m.S20), (Box(), m.S20));
        // The pass id and the row's InTranId make this an update of the existing pass and row.
        f["Entry.InPassId"] = $"{pa}";
        f["Entry.VehicleNo"] = "TN22ED0001";
        f["Entry.InTranItems[0].InTranId"] = $"{(await Tran(a)).InTranId}";
        f["Entry.InTranItems[0].Remarks"] = "Dented door";
        Assert.Equal(HttpStatusCode.Redirect, (await AppFactory.PostFormAsync(c, "/Transactions/BoxIn/Edit", f, $"/Transactions/BoxIn/Edit?id={pa}")).StatusCode);
        Assert.Equal(("TN22ED0001", "Dented door"), await Db(async db => ((await db.Inwards.FindAsync(pa))!.VehicleNo, (await Tran(a)).Remarks)));
        // The ledger keeps one 20FT charge, 1050 + 94.50 + 94.50 = 1239, not two.
        Assert.Equal(1239m, (await Db(db => db.AccTrans.SingleAsync(x => x.Reference == $"IN-{pa}"))).Debit);

        // The admin delete removes both the pass and its container rows.
        await AppFactory.PostFormAsync(c, $"/Transactions/BoxIn/Delete?id={pb}", new(), "/Transactions/BoxIn/Index");
        Assert.False(await Db(db => db.InTrans.AnyAsync(t => t.InPassId == pb)));
        Assert.Null(await Db(async db => await db.Inwards.FindAsync(pb)));
    }

    // ---------- gate-out ----------

    [Fact]
    public async Task GateOut_on_a_booking_closes_the_vehicle_token_charges_LiftOn_queues_CODECO_and_the_box_can_come_in_again()
    {
        var m = await M();
        var p = await Party(edi: true);
        var c = await app.SignInAsync();
        var a = Box();
        var vehicle = Vehicle();
        var bookingNo = "BK" + Random.Shared.Next(100000, 999999);
        // A booking for one 20FT is saved straight through the DbContext.
        await Db(db => { db.Bookings.Add(new Booking { BookingNo = bookingNo, BookingDate = DateTime.Today, LineId = p.Line, CustId = p.Cust, Tot20 = 1, UserCreatedOn = DateTime.Now }); return db.SaveChangesAsync(); });
        await GateIn(c, p, "CREDIT", (a, m.S20));
        // TokenNo "(new)" asks for a fresh number; the token waits PENDING until a gate-out for
        // the same vehicle.
        await AppFactory.PostFormAsync(c, "/Transactions/BoxOut/BoxTokens", new() { ["BoxToken.VehicleNo"] = vehicle, ["BoxToken.TokenNo"] = "(new)", ["BoxToken.Status"] = "PENDING" });

        var check = JsonDocument.Parse(await c.GetStringAsync($"/Transactions/BoxOut/Create?handler=ValidateBookingNo&bookingNo={bookingNo}")).RootElement;
        Assert.Equal((true, p.Line, 1, false), (check.GetProperty("isValid").GetBoolean(), check.GetProperty("lineId").GetInt32(), check.GetProperty("remaining20").GetInt32(), check.GetProperty("isCompleted").GetBoolean()));

        // The gate-out names both the token's vehicle and the booking.
        Assert.Equal(HttpStatusCode.Redirect, (await GateOut(c, p, "CASH", vehicle, bookingNo, (a, m.S20))).StatusCode);

        var outPass = (await Tran(a)).OutPassId!.Value;
        await Db(async db =>
        {
            Assert.Equal(a, (await db.OutTrans.SingleAsync(t => t.OutPassId == outPass)).ContainerNo);
            var token = await db.BoxTokens.SingleAsync(t => t.VehicleNo == vehicle);
            // The token is closed, and the out pass number is stored as text.
            Assert.Equal(("COMPLETED", $"{outPass}"), (token.Status, token.OutPassNo));
            var receipt = await db.Receipts.SingleAsync(r => r.OutPassId == outPass);
            // 18% on LiftOn20 800 is 144, so NettAmt is 944.
            Assert.Equal(("OUT", 800m, 944m), (receipt.MoveType, receipt.AssValue, receipt.NettAmt));
            var edi = await db.EdiQueues.SingleAsync(q => q.OutPassId == outPass);
            Assert.Equal("OUTWARD", edi.MessageType);
            Assert.Contains($"BGM+36+{outPass}+9'", edi.MessageContent);
            // The OUTWARD message carries both the out pass id and the booking number.
            Assert.Contains($"RFF+BN:{bookingNo}'", edi.MessageContent);
            return 0;
        });
        var done = JsonDocument.Parse(await c.GetStringAsync($"/Transactions/BoxOut/Create?handler=ValidateBookingNo&bookingNo={bookingNo}")).RootElement;
        // The booking's single 20FT has gone out, so the check now reports it completed.
        Assert.Equal("Booking completed.", done.GetProperty("message").GetString());

        Assert.Equal(HttpStatusCode.Redirect, (await GateIn(c, p, "CREDIT", (a, m.S20))).StatusCode);
        // After gate-out the box is accepted again and gets a second row.
        Assert.Equal(2, await Db(db => db.InTrans.CountAsync(t => t.ContainerNo == a)));
    }

    [Fact]
    public async Task GateOut_refuses_a_box_not_in_the_yard_for_the_liner_an_unknown_booking_and_one_over_its_balance()
    {
        var m = await M();
        var p = await Party();
        var other = await Party();
        var c = await app.SignInAsync();
        string a = Box(), b = Box();
        await GateIn(c, p, "CREDIT", (a, m.S20), (b, m.S20));
        var bookingNo = "BK" + Random.Shared.Next(100000, 999999);
        await Db(db => { db.Bookings.Add(new Booking { BookingNo = bookingNo, BookingDate = DateTime.Today, LineId = p.Line, CustId = p.Cust, Tot20 = 1, UserCreatedOn = DateTime.Now }); return db.SaveChangesAsync(); });

        // The box is in the yard for p's liner, so gate-out for another liner is refused.
        Assert.Contains($"Container {a} not available in yard or already dispatched.", await Text(await GateOut(c, other, "CASH", Vehicle(), null, (a, m.S20))));
        Assert.Contains("Invalid booking number.", await Text(await GateOut(c, p, "CASH", Vehicle(), "NOSUCH1", (a, m.S20))));
        // Two 20FT boxes against a booking balance of one are refused.
        Assert.Contains("20ft booking limit exceeded. Balance: 1", await Text(await GateOut(c, p, "CASH", Vehicle(), bookingNo, (a, m.S20), (b, m.S20))));
        // After the refusals the box is still in the yard, with an OutPassId of 0.
        Assert.Equal(0, (await Tran(a)).OutPassId);
    }

    [Fact]
    public async Task GateOut_list_searches_sorts_and_pages_an_edit_saves_row_remarks_and_the_gate_in_pass_is_locked()
    {
        var m = await M();
        var p = await Party();
        var c = await app.SignInAsync();
        var a = Box();
        await GateIn(c, p, "CREDIT", (a, m.S20));
        await GateOut(c, p, "CREDIT", Vehicle(), null, (a, m.S20));
        var t = await Tran(a);
        var outPass = t.OutPassId!.Value;

        // Search, sort and page size come from the query string.
        var list = await c.GetStringAsync($"/Transactions/BoxOut/Index?SearchTerm={a}&SortColumn=OutPassId&SortDirection=asc&PageSize=20");
        Assert.Contains($"<td>{outPass}</td>", list);
        Assert.Contains("1 passes, page 1 of 1", list);

        var row = await Db(db => db.OutTrans.AsNoTracking().SingleAsync(o => o.OutPassId == outPass));
        var edit = await c.GetStringAsync($"/Transactions/BoxOut/Edit/{outPass}");
        Assert.Contains($"value=\"{a}\"", edit);
        var f = new Dictionary<string, string>
        {
            ["OrgPayMode"] = "CREDIT", ["Entry.OutPassDate"] = DateTime.Today.ToString("yyyy-MM-dd"), ["Entry.VehicleNo"] = "TN01OUT001",
            ["Entry.CustId"] = $"{p.Cust}", ["Entry.ShipperId"] = $"{m.Shipper}", ["Entry.MoveId"] = "10", ["Entry.PlaceId"] = $"{m.Place}",
            ["Entry.DestId"] = $"{m.Dest}", ["Entry.TransId"] = $"{m.Trans}", ["Entry.DriverId"] = $"{m.Driver}", ["Entry.Payment.PaymentMode"] = "CREDIT",
            ["Entry.OutTranItems[0].OutTranId"] = $"{row.OutTranId}", ["Entry.OutTranItems[0].ContainerNo"] = a, ["Entry.OutTranItems[0].PayLoad"] = "0",
            ["Entry.OutTranItems[0].Remarks"] = "Seal checked"
        };
        Assert.Equal(HttpStatusCode.Redirect, (await AppFactory.PostFormAsync(c, $"/Transactions/BoxOut/Edit/{outPass}", f)).StatusCode);
        Assert.Equal("Seal checked", (await Db(db => db.OutTrans.AsNoTracking().SingleAsync(o => o.OutPassId == outPass))).Remarks);
        // The edit leaves the ledger at one LiftOn20 charge: 800 + 18% = 944.
        Assert.Equal(944m, (await Db(db => db.AccTrans.SingleAsync(x => x.Reference == $"OUT-{outPass}"))).Debit);

        // Once its box has gone out, the gate-in pass can no longer be edited and its Edit page
        // redirects.
        var locked = await c.GetAsync($"/Transactions/BoxIn/Edit?id={t.InPassId}");
        Assert.Equal(HttpStatusCode.Redirect, locked.StatusCode);
    }

    // ---------- vehicle tokens ----------

    [Fact]
    public async Task VehicleTokens_are_numbered_per_day_edited_cancelled_refused_twice_and_listed_by_dates_and_liner()
    {
        var p = await Party();
        var c = await app.SignInAsync();
        string v1 = Vehicle(), v2 = Vehicle();
        // Posts to the token page unless another address is given.
        Task<HttpResponseMessage> Post(Dictionary<string, string> f, string page = "/Transactions/BoxOut/BoxTokens") => AppFactory.PostFormAsync(c, page, f);
        Dictionary<string, string> Token(string v) => new() { ["BoxToken.VehicleNo"] = v, ["BoxToken.LineId"] = $"{p.Line}", ["BoxToken.TokenNo"] = "(new)", ["BoxToken.Status"] = "PENDING" };

        await Post(Token(v1));
        await Post(Token(v2));
        // A second token for a vehicle that still has a PENDING one is refused.
        Assert.Contains("Vehicle already pending inside.", await Text(await Post(Token(v1))));

        var (t1, t2) = await Db(async db => (await db.BoxTokens.AsNoTracking().SingleAsync(t => t.VehicleNo == v1), await db.BoxTokens.AsNoTracking().SingleAsync(t => t.VehicleNo == v2)));
        // Token numbers are the day as ddMMyy, a dash and three digits.
        Assert.Matches($"^{DateTime.Today:ddMMyy}-\\d{{3}}$", t1.TokenNo);
        // Serials run on within the day, so the second token is one above the first.
        Assert.Equal(t1.TokenSlNo + 1, t2.TokenSlNo);
        Assert.Equal("PENDING", t1.Status);

        var edit = Token(v1);
        edit["BoxToken.BoxTokenId"] = $"{t1.BoxTokenId}";
        edit["BoxToken.DriverName"] = "Kumar";
        // EditId with the token's id saves the change to the existing token instead of adding one.
        await Post(edit, $"/Transactions/BoxOut/BoxTokens?EditId={t1.BoxTokenId}");
        // The deleted token no longer appears in the grid below.
        await Post(new(), $"/Transactions/BoxOut/BoxTokens?handler=Delete&id={t2.BoxTokenId}");

        var day = DateTime.Today.ToString("yyyy-MM-dd");
        var grid = await c.GetStringAsync($"/Transactions/BoxOut/BoxTokens?FromDate={day}&ToDate={day}&LineId={p.Line}");
        Assert.Contains(v1, grid);
        Assert.Contains("Kumar", grid);
        Assert.DoesNotContain(v2, grid);
        // A ToDate of yesterday leaves out today's tokens.
        Assert.DoesNotContain(v1, await c.GetStringAsync($"/Transactions/BoxOut/BoxTokens?ToDate={DateTime.Today.AddDays(-1):yyyy-MM-dd}&LineId={p.Line}"));

        // A wait of over a day counts its whole hours.
        await Db(async db => { (await db.BoxTokens.FindAsync(t1.BoxTokenId))!.EntryOn = DateTime.Now.AddHours(-26); return await db.SaveChangesAsync(); });
        // EntryOn 26 hours ago shows as 26 whole hours followed by the minutes.
        Assert.Contains("<td>26:0", await c.GetStringAsync($"/Transactions/BoxOut/BoxTokens?FromDate={day}&ToDate={day}&LineId={p.Line}"));
    }
}
