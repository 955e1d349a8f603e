/*
 * Exercises container status entry, the Excel status upload, release of do-not-lift boxes, and the
 * EDI page under EdiOthers/Zim. Rows are seeded straight through ZenbeRioDbContext, and each test
 * checks both the rendered pages and the database afterwards. ZimLineId makes sure one liner with
 * AuthorId "ZIM" exists, along with its LinerEdi ids and an Emails row. SeedIn and SeedOut then
 * add gate-in and gate-out records under that liner. ClientAsync signs in and installs the
 * database objects once per test run. Container numbers are random per test, so rows left by other
 * tests in the shared database don't match.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Tests;

// Container status entry, release of "do not lift" boxes, and the ZIM EDI page (mail goes to the SMTP stand-in).
[Collection("app")]
public class StatusTests(AppFactory app)
{
    /// <summary>
    /// Every expected EDI line ends with Tail, compared literally. MailDir is where a sent mail
    /// appears as a file; the send test compares its listing before and after.
    /// </summary>
    const string StatusUrl = "/Transactions/StatusUpdate/StatusEntry", ReleaseUrl = "/Transactions/StatusUpdate/ReleaseContainers",
        EdiUrl = "/Transactions/EdiOthers/Zim/EdiGenerate", MailDir = "/var/tmp/zenberio-mail/new",
        Tail = "++ZIM+ZIM++^^^^^^N^^^^^^^^^^^^^^^^^1^^^^+^^^^^^^^^^+^";
    /// <summary>
    /// Static because xUnit makes a new class instance per test, so an instance field would reset
    /// every time. It is set after the first ReWriteAll post and read by ClientAsync.
    /// </summary>
    static bool dbObjects;

    [Fact]
    public async Task StatusEntry_finds_a_box_adds_UR_with_edi_file_and_queue_row_and_deletes_it()
    {
        var client = await ClientAsync();
        var cno = NewBox();
        SeedIn(cno, new DateTime(2030, 1, 1), outPassId: 3);  // an earlier visit, gone out
        SeedIn(cno, DateTime.Now.AddHours(-2));

        // Looking the box up shows the GI of the visit still in stock. The earlier visit, closed
        // by its OutPassId, does not appear, which the missing older date shows.
        var found = await Read(await AppFactory.PostFormAsync(client, StatusUrl, new() { ["ContainerNo"] = cno }));
        Assert.Contains("<td>GI</td>", found);
        Assert.DoesNotContain("01/01/2030", found);
        // The new status date is posted in datetime-local form. The add writes the UR row, a file
        // named container_UR.edi under wwwroot/edi, and an EdiQueues row with message type UR.
        var added = await Read(await AppFactory.PostFormAsync(client, StatusUrl + "?handler=AddStatus",
            new() { ["ContainerNo"] = cno, ["NewBoxStatus"] = "UR", ["NewStatusDate"] = "2031-02-01T09:30" }, StatusUrl));

        Assert.Contains("<td>UR</td>", added);
        Assert.Contains(cno, File.ReadAllText(Path.Combine("wwwroot/edi", cno + "_UR.edi")));
        // Each lookup opens a fresh context through Db, so it sees what the page just committed;
        // the UR row's ContStatusId is kept to build the delete URL.
        var (queued, urId) = Db(db => (db.EdiQueues.Single(q => q.ContainerNo == cno).MessageType,
            db.ContStatuses.Single(s => s.ContainerNo == cno && s.BoxStatus == "UR").ContStatusId));
        Assert.Equal("UR", queued);
        // Deleting by ContStatusId removes only the UR row; the GI written by SeedIn stays listed.
        var deleted = await Read(await AppFactory.PostFormAsync(client, StatusUrl + "?handler=DeleteStatus&contStatusId=" + urId,
            new() { ["ContainerNo"] = cno }, StatusUrl));
        Assert.DoesNotContain("<td>UR</td>", deleted);
        Assert.Contains("<td>GI</td>", deleted);
    }

    [Fact]
    public async Task UploadExcel_inserts_updates_and_rejects_rows_and_returns_the_annotated_sheet()
    {
        var client = await ClientAsync();
        // inStock gets two visits. The old one is closed by an OutPassId and carries an AV, so
        // that AV must not count as the current visit's status. gatedOut's only visit is closed.
        var (inStock, gatedOut) = (NewBox(), NewBox());
        var (oldPass, oldTran) = SeedIn(inStock, new DateTime(2030, 1, 1), outPassId: 6);  // an earlier visit, gone out
        AddStatus(oldPass, oldTran, inStock, "AV", new DateTime(2030, 1, 5));
        var (_, tran) = SeedIn(inStock, new DateTime(2031, 4, 1));
        SeedIn(gatedOut, new DateTime(2031, 4, 1), outPassId: 7);
        using var book = new XLWorkbook();
        var sheet = book.AddWorksheet("Status");
        // Row 1 is a header. The five data rows give one outcome each, in order: a new status from
        // a real date cell; the GI that SeedIn already wrote, updated from a text date; a box
        // never gated in; a box gone out; and an unparsable date. The text date is read day first,
        // as the expected GI value below shows.
        sheet.Cell("A1").InsertData(new[] { new object[] { "Container", "Status", "Date" },
            new object[] { inStock, "AV", new DateTime(2031, 4, 2, 10, 0, 0) },  // Excel date cell: new status
            new object[] { inStock, "GI", "03/04/2031 11:00:00" },                // status already there: updated
            new object[] { NewBox(), "AV", "03/04/2031 11:00:00" },              // never gated in
            new object[] { gatedOut, "AV", "03/04/2031 11:00:00" },              // gone out
            new object[] { inStock, "UR", "someday" } });
        using var xlsx = new MemoryStream();
        book.SaveAs(xlsx);
        // The upload is multipart, so the antiforgery token is taken from the page HTML with
        // AppFactory.Token and sent as its own form field.
        var form = new MultipartFormDataContent { { new ByteArrayContent(xlsx.ToArray()), "ExcelFile", "status.xlsx" },
            { new StringContent(AppFactory.Token(await client.GetStringAsync(StatusUrl))), "__RequestVerificationToken" } };

        // The handler answers JSON holding the three counts and the annotated workbook encoded as
        // base64.
        var json = JsonDocument.Parse(await Read(await client.PostAsync(StatusUrl + "?handler=UploadExcel", form))).RootElement;

        // The counts are 1 inserted, 1 updated and 3 rejected: the AV on the current visit is new,
        // the GI already existed, and the last three rows fail.
        Assert.Equal((1, 1, 3), (json.GetProperty("inserted").GetInt32(), json.GetProperty("updated").GetInt32(), json.GetProperty("rejected").GetInt32()));
        var result = new XLWorkbook(new MemoryStream(json.GetProperty("fileBase64").GetBytesFromBase64())).Worksheet(1);
        // Column F holds the outcome of each row, with "Result" as its header. Both the
        // never-gated-in box and the gone-out box read as not in stock.
        Assert.Equal(new[] { "Result", "Inserted", "Updated", "Rejected - Not in Stock", "Rejected - Not in Stock", "Invalid Date" },
            Enumerable.Range(1, 6).Select(r => result.Cell(r, "F").GetString()));
        // Only the current visit's rows are read, by InTranId. The AV carries the Excel cell's
        // date, and the GI now has the spreadsheet's text date in place of the seeded one. The
        // earlier visit's AV is excluded.
        Assert.Equal(new[] { ("AV", new DateTime(2031, 4, 2, 10, 0, 0)), ("GI", new DateTime(2031, 4, 3, 11, 0, 0)) },
            Db(db => db.ContStatuses.Where(s => s.InTranId == tran).OrderBy(s => s.BoxStatus).Select(s => new { s.BoxStatus, s.StatusDate })
                .AsEnumerable().Select(s => (s.BoxStatus, s.StatusDate)).ToArray()));
    }

    [Fact]
    public async Task ReleaseContainers_releases_a_do_not_lift_box_with_remarks_once_confirmed()
    {
        var client = await ClientAsync();
        var cno = NewBox();
        // dontLift "Yes" puts the box on hold. SeedIn always writes DLRemarks "Customs hold",
        // which the search page shows.
        var (_, inTranId) = SeedIn(cno, DateTime.Now, dontLift: "Yes");

        // The number is posted with a leading space and in lower case, yet the box is found, so
        // the search trims and ignores case.
        var found = await Read(await AppFactory.PostFormAsync(client, ReleaseUrl + "?handler=Search", new() { ["SearchContainerNo"] = " " + cno.ToLower() }, ReleaseUrl));
        Assert.Contains("Customs hold", found);
        // Saving with ReleaseLift "No" is refused with a prompt and nothing is released.
        var unconfirmed = await AppFactory.PostFormAsync(client, ReleaseUrl + "?handler=Save", new() { ["InTranId"] = $"{inTranId}", ["ReleaseLift"] = "No" }, ReleaseUrl);
        Assert.Contains("Please confirm release by selecting Yes.", await Read(unconfirmed));
        var saved = await AppFactory.PostFormAsync(client, ReleaseUrl + "?handler=Save",
            new() { ["InTranId"] = $"{inTranId}", ["ReleaseLift"] = "Yes", ["Remarks"] = "Customs cleared" }, ReleaseUrl);

        // A confirmed save redirects, and the success message shows on the next GET, so it is
        // carried across the redirect.
        Assert.Equal(HttpStatusCode.Redirect, saved.StatusCode);
        Assert.Contains("Container released successfully.", await client.GetStringAsync(ReleaseUrl));
        var box = Db(db => db.InTrans.Single(t => t.InTranId == inTranId));
        // Release sets DontLift to "No" and keeps the remarks in LORemarks.
        Assert.Equal(("No", "Customs cleared"), (box.DontLift, box.LORemarks));
        // A second search reports that the box is no longer held.
        var again = await AppFactory.PostFormAsync(client, ReleaseUrl + "?handler=Search", new() { ["SearchContainerNo"] = cno }, ReleaseUrl);
        Assert.Contains("is not under Do not lift", await Read(again));
    }

    [Fact]
    public async Task ZimEdi_loads_moves_sends_the_file_by_mail_and_marks_the_rows_sent_once()
    {
        var client = await ClientAsync();
        // inBox is an unsent vessel gate-in, blank is a gate-in whose MailSent is empty, and
        // outBox is an unsent vessel gate-out; all fall on the one day Range covers.
        var (inBox, outBox, blank) = (NewBox(), NewBox(), NewBox());
        SeedIn(inBox, new DateTime(2031, 3, 1, 10, 0, 0), moveId: 3);
        SeedIn(blank, new DateTime(2031, 3, 1, 10, 30, 0), moveId: 3, mailSent: "");   // unsent too
        SeedOut(outBox, new DateTime(2031, 3, 1, 11, 0, 0), moveId: 12, seal: "SL1");
        // Range returns a function, so each post below builds its own form dictionary.
        var range = Range(new DateTime(2031, 3, 1));

        var loaded = await Read(await AppFactory.PostFormAsync(client, EdiUrl + "?handler=Load", range(), EdiUrl));
        Assert.Contains(inBox, loaded);
        Assert.Contains(outBox, loaded);
        // The listing before the send lets the test single out the one mail file this send adds.
        var before = Directory.GetFiles(MailDir);
        var sent = await Read(await AppFactory.PostFormAsync(client, EdiUrl + "?handler=Send", range(), EdiUrl));

        Assert.Contains("EDI Mail Sent Successfully To edi@zim.example", sent);
        var mail = File.ReadAllText(Directory.GetFiles(MailDir).Except(before).Single());
        Assert.Contains("X-RcptTo: edi@zim.example", mail);
        // The mail names the EDI file as ZCOM_INMAADWG_ followed by fourteen digits; the regex
        // pulls that name so the file can be opened under wwwroot/edi.
        var edi = File.ReadAllText(Path.Combine("wwwroot/edi", Regex.Match(mail, @"ZCOM_INMAADWG_\d{14}\.edi").Value));
        // Each L line splits the container number after its first four characters. It then gives
        // the gate date as ddMMyy and the time as HHmm, as 010331 and 1000 come from the seeded
        // time. The move follows: GTIN with IMP for a gate-in, GTOU with EXP for a gate-out.
        Assert.Contains($"L+{inBox[..4]}+{inBox[4..]}+010331+1000+GTIN+IMP", edi);
        Assert.Contains($"L+{outBox[..4]}+{outBox[4..]}+010331+1100+GTOU+EXP", edi);
        // Every row sent is marked "Yes", and the empty MailSent counted as unsent.
        Assert.Equal(("Yes", "Yes", "Yes"), Db(db => (db.InTrans.Single(t => t.ContainerNo == inBox).MailSent, db.InTrans.Single(t => t.ContainerNo == blank).MailSent,
            db.OutTrans.Single(t => t.ContainerNo == outBox).MailSent)));
        // A second send finds nothing left to send and adds no second mail file.
        var again = await Read(await AppFactory.PostFormAsync(client, EdiUrl + "?handler=Send", range(), EdiUrl));
        Assert.Contains("No unsent ZIM In/Out EDI data", again);
        Assert.Equal(before.Length + 1, Directory.GetFiles(MailDir).Length);
    }

    [Fact]
    public async Task ZimEdi_Generate_puts_vessel_moves_under_ARRI_EXIT_LOAD_DISC_and_road_moves_nowhere()
    {
        var client = await ClientAsync();
        var (disc, road, load, toRoad) = (NewBox(), NewBox(), NewBox(), NewBox());
        // Moves 3 and 12 are vessel moves and 1 and 10 are road moves, as the side comments say.
        // discPass and loadPass are kept because SeedIn and SeedOut build the DO and BK references
        // from the pass ids.
        var (discPass, _) = SeedIn(disc, new DateTime(2031, 3, 5, 8, 15, 0), moveId: 3);  // From Vessel
        SeedIn(road, new DateTime(2031, 3, 5, 8, 20, 0), moveId: 1);                      // By Road
        var loadPass = SeedOut(load, new DateTime(2031, 3, 5, 9, 15, 0), moveId: 12, seal: "SL9");  // TO VESSEL
        SeedOut(toRoad, new DateTime(2031, 3, 5, 9, 20, 0), moveId: 10, seal: "SL8");           // TO ROAD

        // Preview pulls the HTML-decoded text of the page's pre block, where the generated EDI is
        // shown.
        var edi = Preview(await Read(await AppFactory.PostFormAsync(client, EdiUrl + "?handler=Generate", Range(new DateTime(2031, 3, 5))(), EdiUrl)));

        // inLine carries DO plus the InPassId; outLine carries the seal and BK plus the OutPassId.
        // The operator and receiver ids swap places between the IMP and EXP lines.
        var inLine = $"L+{disc[..4]}+{disc[4..]}+050331+0815+GTIN+IMP+E+++INMAA+ZIMRX++ZIMOP+++DO{discPass}{Tail}";
        var outLine = $"L+{load[..4]}+{load[4..]}+050331+0915+GTOU+EXP+E++SL9+INMAA+ZIMOP++ZIMRX+++BK{loadPass}{Tail}";
        // Expected order: the vessel gate-in under ARRI, the vessel gate-out under EXIT, the same
        // gate-out again under LOAD, the gate-in again under DISC, then a trailing newline. The
        // two road boxes appear under no header.
        Assert.Equal(string.Join("\n", "H+ZIMOP+ARRI++++ZIMRX", inLine, "H+ZIMOP+EXIT++++ZIMRX", outLine,
            "H+ZIMOP+LOAD++++ZIMRX", outLine, "H+ZIMOP+DISC++++ZIMRX", inLine, ""),
            Regex.Replace(edi, @"\+\d{6}\+\d{4}\+Z1\.0", ""));
    }

    [Fact]
    public async Task ZimEdi_damage_preview_lists_sent_gate_ins_and_AV_preview_lists_AV_statuses()
    {
        var client = await ClientAsync();
        var (damaged, unsent, available) = (NewBox(), NewBox(), NewBox());
        // Gated in at 2345 and already mailed. Its DMGE line reads 110331 and 0015, thirty minutes
        // later and on the next day, as asserted below.
        SeedIn(damaged, new DateTime(2031, 3, 10, 23, 45, 0), mailSent: "Yes");
        // Gated in that day but never mailed, so it must not reach the damage preview.
        SeedIn(unsent, new DateTime(2031, 3, 10, 9, 0, 0));
        // Gated in days before the range; only its AV, dated inside the range, should reach the AV
        // preview.
        var (pass, tran) = SeedIn(available, new DateTime(2031, 3, 1));
        AddStatus(pass, tran, available, "AV", new DateTime(2031, 3, 10, 12, 0, 0));
        var range = Range(new DateTime(2031, 3, 10));

        var damage = Preview(await Read(await AppFactory.PostFormAsync(client, EdiUrl + "?handler=DamageEdi", range(), EdiUrl)));
        var av = Preview(await Read(await AppFactory.PostFormAsync(client, EdiUrl + "?handler=AvEdi", range(), EdiUrl)));

        Assert.Equal($"L+{damaged[..4]}+{damaged[4..]}+110331+0015+DMGE+NIL+E+++INMAA+ZIMRX++ZIMOP+++{Tail}", damage.Split('\n')[1]);
        Assert.DoesNotContain(unsent, damage);
        Assert.Equal($"L+{available[..4]}+{available[4..]}+100331+1200+BACK+NIL+E+++INMAA+ZIMRX++DWG+++{Tail}", av.Split('\n')[1]);
        // Exactly one L line, so the AV preview takes only AV statuses in range, not the GI rows
        // also dated that day.
        Assert.Single(av.Split('\n'), line => line.StartsWith("L+"));
    }

    async Task<HttpClient> ClientAsync()
    {
        var client = await app.SignInAsync();
        // ReWriteAll runs on the first call only. dbObjects is set whatever that post returned, so
        // a failed install is not repeated.
        if (!dbObjects)
            await AppFactory.PostFormAsync(client, "/DbProcedures/ZenbeRioProcedures?handler=ReWriteAll", new(), "/DbProcedures/ZenbeRioProcedures");
        dbObjects = true;
        return client;
    }

    /// <summary>
    /// STAU plus seven random digits makes an 11-character number, unlikely to match rows from
    /// other tests.
    /// </summary>
    static string NewBox() => "STAU" + Random.Shared.Next(1000000, 9999999);
    static async Task<string> Read(HttpResponseMessage response) => await response.Content.ReadAsStringAsync();
    /// <summary>
    /// Singleline lets the dot match newlines, so the whole multi-line text inside pre is captured.
    /// With no pre block the group is empty and an empty string comes back.
    /// </summary>
    static string Preview(string html) => WebUtility.HtmlDecode(Regex.Match(html, "<pre[^>]*>(.*?)</pre>", RegexOptions.Singleline).Groups[1].Value);
    static Func<Dictionary<string, string>> Range(DateTime day) =>
        () => new() { ["FromDt"] = $"{day:yyyy-MM-dd}T00:00", ["ToDt"] = $"{day:yyyy-MM-dd}T23:59" };

    /// <summary>
    /// Each call takes a new scope and DbContext, so reads see what the app committed and no
    /// tracked entity carries over between calls.
    /// </summary>
    T Db<T>(Func<ZenbeRioDbContext, T> work)
    {
        using var scope = app.Services.CreateScope();
        return work(scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>());
    }

    // The ZIM liner with its EDI ids, and the Emails row pointing at the SMTP stand-in.
    int ZimLineId() => Db(db =>
    {
        // The liner is found by AuthorId, so it and its LinerEdi row are created on the first call
        // and reused by every later seed.
        var line = db.Liners.FirstOrDefault(l => l.AuthorId == "ZIM");
        if (line != null) return line.LineId;
        db.Liners.Add(line = new Liner { LineName = "ZIM", AuthorId = "ZIM", IsLinerEdi = true, EmailId = "edi@zim.example" });
        // Saved first so that the generated LineId exists for the LinerEdi row.
        db.SaveChanges();
        db.LinerEdis.Add(new LinerEdi { LineId = line.LineId, OperatorId = "ZIMOP", ReceiverId = "ZIMRX", PortId = "INMAA", LocationId = "DWG" });
        // An Emails row is added only when the table is empty; an existing row is kept as it is.
        if (!db.Emails.Any())
            db.Emails.Add(new Email { EmailId = "depot@depot.example", Password = "x", SmtpServer = "127.0.0.1", SmtpPort = 2525 });
        db.SaveChanges();
        return line.LineId;
    });

    // A box in stock as the gate-in page leaves it: Inward, InTran (OutPassId not set) and a "GI" status.
    (int InPassId, int InTranId) SeedIn(string cno, DateTime at, int moveId = 1, string? dontLift = null, string mailSent = "No", int? outPassId = null)
    {
        var lineId = ZimLineId();
        return Db(db =>
        {
            // InPassId is assigned by hand as the current maximum plus one: with passes up to 41
            // the new one is 42, and on an empty table it is 1.
            var inPassId = (db.Inwards.Max(i => (int?)i.InPassId) ?? 0) + 1;
            db.Inwards.Add(new Inward { InPassId = inPassId, InPassDate = at, LineId = lineId, MoveId = moveId, DoNumber = "DO" + inPassId, VehicleNo = "TN01AB1234" });
            // OutPassId left null marks the box as still in stock; a value marks a visit that has
            // gone out.
            var box = new InTran { InPassId = inPassId, Serial = 1, ContainerNo = cno, MailSent = mailSent, DontLift = dontLift, DLRemarks = "Customs hold", OutPassId = outPassId };
            db.InTrans.Add(box);
            // Saved before the status is added so the generated InTranId can be put on the GI row.
            db.SaveChanges();
            db.ContStatuses.Add(new ContStatus { InPassId = inPassId, InTranId = box.InTranId, ContainerNo = cno, BoxStatus = "GI", StatusDate = at });
            db.SaveChanges();
            return (inPassId, box.InTranId);
        });
    }

    /// <summary>
    /// Returns the count from SaveChanges, 1 for the single status row.
    /// </summary>
    int AddStatus(int inPassId, int inTranId, string cno, string status, DateTime at) => Db(db =>
    {
        db.ContStatuses.Add(new ContStatus { InPassId = inPassId, InTranId = inTranId, ContainerNo = cno, BoxStatus = status, StatusDate = at });
        return db.SaveChanges();
    });

    // A gate-out pass with one box (its place and destination share an id, as Outwards' keys require).
    int SeedOut(string cno, DateTime at, int moveId, string seal)
    {
        var lineId = ZimLineId();
        return Db(db =>
        {
            // New master rows on every call, saved together so their ids are generated before the
            // pass refers to them.
            Customer c = new() { CustName = "Agent", Emailid = "agent@zim.example" };
            Shipper s = new() { ShipperName = "Shipper" };
            Transporter t = new() { TransName = "Transporter" };
            Place p = new() { PlaceName = "Chennai", Description = "Chennai" };
            Destination d = new() { DestName = "Chennai", Description = "Chennai" };
            db.AddRange(c, s, t, p, d);
            db.SaveChanges();
            // Adds a Place or a Destination, whichever id is lower, until PlaceId equals DestId.
            // For example, with PlaceId 5 and DestId 3, destinations are added until one gets id
            // 5.
            while (p.PlaceId != d.DestId)
            {
                if (p.PlaceId < d.DestId) db.Add(p = new Place { PlaceName = "Chennai", Description = "Chennai" });
                else db.Add(d = new Destination { DestName = "Chennai", Description = "Chennai" });
                db.SaveChanges();
            }
            // Same maximum-plus-one numbering as SeedIn, applied to OutPassId.
            var outPassId = (db.Outwards.Max(o => (int?)o.OutPassId) ?? 0) + 1;
            db.Outwards.Add(new Outward { OutPassId = outPassId, OutPassDate = at, LineId = lineId, MoveId = moveId, BookingNo = "BK" + outPassId,
                VehicleNo = "TN02CD5678", CustId = c.CustId, ShipperId = s.ShipperId, TransId = t.TransId, PlaceId = p.PlaceId, DestId = d.DestId });
            db.OutTrans.Add(new OutTran { OutPassId = outPassId, Serial = 1, ContainerNo = cno, SealNo = seal, MailSent = "No" });
            db.SaveChanges();
            return outPassId;
        });
    }
}
