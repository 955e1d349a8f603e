/*
 * Exercises the report pages, their Excel exports, report templates, EDI setup, the home dashboard
 * and two stock stored procedures against the shared app and database. SeedLineAsync builds a line
 * with one inward pass per Box and, where a box has a gate-out time, a matching outward pass.
 * ClientAsync signs in and, the first time in a run, recreates the views and procedures through
 * the install page, so every test calls it before reading any report. Each test gives its line a
 * name whose first four letters also start its container numbers and searches by that prefix, so
 * rows left by other tests stay out of the checked counts.
 */
using System.Net;
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Tests;

[Collection("app")]
public class ReportsTests(AppFactory app)
{
    /// <summary>
    /// Every seeded time and query range in the class is an offset from this single value.
    /// </summary>
    static readonly DateTime Today = DateTime.Today;
    /// <summary>
    /// Static, because xUnit builds a new class instance for each test; it is set only after an
    /// install has succeeded, so a failed install is tried again by the next test.
    /// </summary>
    static bool installed;

    // One box: container number, ISO size type, gate-in time, gate-out time (null: still in stock).
    record Box(string ContainerNo, string Iso, DateTime In, DateTime? Out = null);

    // Seeds a line with its boxes through the DbContext, one gate pass per move, in the depot sign-in picks.
    async Task<int> SeedLineAsync(string lineName, params Box[] boxes)
    {
        // Each seed uses its own DI scope, so its DbContext and tracked entities are gone once the
        // method returns.
        using var scope = app.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
        if (!await db.ContainerDepots.AnyAsync())
            db.ContainerDepots.Add(new ContainerDepot { DepotName = "Main Depot", DisplayName = "Main Depot", Emailid = "depot@example.com" });
        await new ZenbeRio.Pages.Functions.CommonFunctions().SeedSizeAndTypesAsync(db);
        var customer = new Customer { CustName = lineName + " Cust", Emailid = "c@example.com" };
        db.Customers.Add(customer);
        // Saving first gives the customer the CustId the liner points to.
        await db.SaveChangesAsync();
        // AuthorId slices the first three characters, so a line name needs at least three;
        // IsLinerEdi depends on a case-sensitive "Edi" in the name, which is true for "Edi Sender
        // Line" and false for "Quiet Line".
        var line = new Liner { LineName = lineName, AuthorId = lineName[..3], CustId = customer.CustId, IsLinerEdi = lineName.Contains("Edi") };
        db.Liners.Add(line);
        var depotId = (await db.ContainerDepots.OrderBy(d => d.DisplayName ?? d.DepotName).FirstAsync()).DepotId;
        // Outward passes below use place.PlaceId as both PlaceId and DestId, so the seed looks for
        // a place whose id also exists as a destination id.
        var place = await db.Places.FirstOrDefaultAsync(p => db.Destinations.Any(d => d.DestId == p.PlaceId));
        if (place == null)
        {
            // The new id is one above the larger maximum of the two tables, so it is free in both;
            // with a place maximum of 5 and a destination maximum of 7 it becomes 8.
            var id = Math.Max(await db.Places.MaxAsync(p => (int?)p.PlaceId) ?? 0, await db.Destinations.MaxAsync(d => (int?)d.DestId) ?? 0) + 1;
            db.Places.Add(place = new Place { PlaceId = id, PlaceName = "Chennai", Description = "Chennai" });
            db.Destinations.Add(new Destination { DestId = id, DestName = "Colombo", Description = "Colombo" });
            // Shipper and transporter are created together with the first place and destination
            // pair and are read back with FirstAsync after the save.
            db.Shippers.Add(new Shipper { ShipperName = "Shipper" });
            db.Transporters.Add(new Transporter { TransName = "Transporter" });
        }
        await db.SaveChangesAsync();
        var shipperId = (await db.Shippers.FirstAsync()).ShipperId;
        var transId = (await db.Transporters.FirstAsync()).TransId;
        foreach (var box in boxes)
        {
            // FirstAsync throws when the box's ISO name has no size-type row, so only names that
            // SeedSizeAndTypesAsync provides can be used.
            var sizeTypeId = (await db.SizeAndTypes.FirstAsync(s => s.IsoName == box.Iso)).SizetypeId;
            // Every box gets its own inward pass numbered as the maximum plus one, with Serial 1
            // on its single InTran.
            var inward = new Inward { InPassId = (await db.Inwards.MaxAsync(i => (int?)i.InPassId) ?? 0) + 1, InPassDate = box.In, LineId = line.LineId, CustId = customer.CustId, MoveId = 1, DepotId = depotId, VehicleNo = "TN01" };
            db.Inwards.Add(inward);
            // The pass is saved at once so the next MaxAsync, whether for an outward pass or the
            // next box, sees it.
            await db.SaveChangesAsync();
            db.InTrans.Add(new InTran { InPassId = inward.InPassId, ContainerNo = box.ContainerNo, SizeTypeId = sizeTypeId, Serial = 1 });
            if (box.Out is DateTime outAt)
            {
                // The outward id is read only after the previous box's changes were saved at the
                // end of the loop, so two boxes never get the same OutPassId.
                var outPassId = (await db.Outwards.MaxAsync(o => (int?)o.OutPassId) ?? 0) + 1;
                db.Outwards.Add(new Outward
                {
                    OutPassId = outPassId, OutPassDate = outAt, LineId = line.LineId, CustId = customer.CustId, MoveId = 10, DepotId = depotId,
                    DestId = place.PlaceId, PlaceId = place.PlaceId, ShipperId = shipperId, TransId = transId, VehicleNo = "TN02"
                });
                db.OutTrans.Add(new OutTran { OutPassId = outPassId, InPassId = inward.InPassId, ContainerNo = box.ContainerNo, SizeTypeId = sizeTypeId, Serial = 1 });
            }
            await db.SaveChangesAsync();
        }
        return line.LineId;
    }

    // Signs in and, once per run, installs the views and procedures through the install page.
    async Task<HttpClient> ClientAsync()
    {
        var client = await app.SignInAsync();
        if (!installed)
        {
            // An empty form is posted to the ReWriteAll handler, and the page it returns must
            // report success before the flag is set.
            var page = await (await AppFactory.PostFormAsync(client, "/DbProcedures/ZenbeRioProcedures?handler=ReWriteAll", new(), "/DbProcedures/ZenbeRioProcedures")).Content.ReadAsStringAsync();
            Assert.Contains("All procedures recreated successfully.", page);
            installed = true;
        }
        return client;
    }

    /// <summary>
    /// Formats a time in the sortable "s" pattern and escapes it for a query string; eight o'clock
    /// becomes "…T08%3A00%3A00".
    /// </summary>
    static string Q(DateTime d) => Uri.EscapeDataString(d.ToString("s"));

    static async Task<XLWorkbook> WorkbookAsync(HttpResponseMessage response)
    {
        // The media type is checked first, so an error page fails here instead of inside the
        // workbook parser.
        Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", response.Content.Headers.ContentType?.MediaType);
        return new XLWorkbook(new MemoryStream(await response.Content.ReadAsByteArrayAsync()));
    }

    // A three-in, one-out line: 2 × 20' and 1 × 40' in today, one 20' out today.
    async Task<(int LineId, string Prefix)> ThreeInOneOutAsync(string name)
    {
        // The prefix is the first four letters upper-cased, so "Inwa Line" gives INWA1000001 to
        // INWA1000003; only the first box gates out, at 09:00, leaving one 20' and one 40' box in
        // stock.
        var p = name[..4].ToUpper();
        var lineId = await SeedLineAsync(name, new($"{p}1000001", "22G1", Today.AddHours(8), Today.AddHours(9)),
            new($"{p}1000002", "22G1", Today.AddHours(8)), new($"{p}1000003", "45G1", Today.AddHours(8)));
        return (lineId, p);
    }

    [Fact]
    public async Task Inward_summary_per_line_leads_to_the_details_of_that_line()
    {
        var (lineId, p) = await ThreeInOneOutAsync("Inwa Line");
        var client = await ClientAsync();

        var summary = await client.GetStringAsync("/Reports/BoxIn/Index?SearchLineName=Inwa");
        // With no dates given, the summary covers today and counts gate-ins without subtracting
        // the gate-out: two 20', one 40', three in all.
        Assert.Matches(@"Inwa Line</a></td>\s*<td class=""text-end"">2</td><td class=""text-end"">1</td><td class=""text-end"">3</td>", summary);
        // The range runs from midnight today to midnight tomorrow, which covers all three 08:00
        // gate-ins.
        var details = await client.GetStringAsync($"/Reports/BoxIn/Details?LineId={lineId}&LineName=Inwa%20Line&FromDate={Q(Today)}&ToDate={Q(Today.AddDays(1))}");
        Assert.Contains($"{p}1000001", details);
        Assert.Contains($"{p}1000003", details);
        Assert.Contains("3 containers", details);
    }

    [Fact]
    public async Task Inward_register_lists_and_exports_the_range_with_its_end_second()
    {
        await SeedLineAsync("Regi Line", new("REGI2000001", "22G1", Today.AddHours(10)), new("REGI2000002", "22G1", Today.AddHours(10).AddSeconds(2)));
        var client = await ClientAsync();

        // ToDate is exactly 10:00:00, so the box gated in at that second is listed and the one two
        // seconds later is not, showing that the end second is inclusive.
        var page = await client.GetStringAsync($"/Reports/BoxIn/InWardRegister?SearchContainerNo=REGI2&FromDate={Q(Today)}&ToDate={Q(Today.AddHours(10))}");
        Assert.Contains("REGI2000001", page);
        Assert.DoesNotContain("REGI2000002", page);
        var export = await AppFactory.PostFormAsync(client, "/Reports/BoxIn/InWardRegister?handler=Export",
            new() { ["FromDate"] = Today.ToString("s"), ["ToDate"] = Today.AddDays(1).ToString("s"), ["SearchContainerNo"] = "REGI2" }, "/Reports/BoxIn/InWardRegister");
        var sheet = (await WorkbookAsync(export)).Worksheet("Inward Register");
        // Data rows start at row 3 with the container in column 7, and the later gate-in comes
        // first.
        Assert.Equal(new[] { "REGI2000002", "REGI2000001" }, new[] { sheet.Cell(3, 7).GetString(), sheet.Cell(4, 7).GetString() });
        Assert.Equal("Regi Line", sheet.Cell(3, 3).GetString());
    }

    [Fact]
    public async Task Outward_summary_by_default_covers_today_and_the_register_exports()
    {
        var (_, p) = await ThreeInOneOutAsync("Outw Line");
        var client = await ClientAsync();

        var summary = await client.GetStringAsync("/Reports/BoxOut/Index?SearchLineName=Outw");
        // The default range is today, so the single 20' gate-out at 09:00 gives 1, 0 and 1 for
        // 20', 40' and total.
        Assert.Matches(@"<td>Outw Line</td><td class=""text-end"">1</td><td class=""text-end"">0</td><td class=""text-end"">1</td>", summary);
        Assert.Contains($"{p}1000001", await client.GetStringAsync($"/Reports/BoxOut/OutwardRegister?SearchContainerNo={p}1"));
        var export = await AppFactory.PostFormAsync(client, "/Reports/BoxOut/OutwardRegister?handler=Export",
            new() { ["FromDate"] = Today.ToString("yyyy-MM-dd"), ["ToDate"] = Today.ToString("yyyy-MM-dd"), ["SearchContainerNo"] = p }, "/Reports/BoxOut/OutwardRegister");
        var sheet = (await WorkbookAsync(export)).Worksheet("Outward Register");
        Assert.Equal($"{p}1000001", sheet.Cell(3, 7).GetString());
        Assert.True(sheet.Cell(4, 7).IsEmpty());

        // A gate-out in the last minute of the day counts by default, and an end date without a time takes in that whole day.
        await SeedLineAsync("Outl Line", new Box("OUTL0000001", "22G1", Today.AddHours(8), Today.AddDays(1).AddSeconds(-30)));
        // The box leaves at 23:59:30 today and must still be counted when no dates are given.
        Assert.Matches(@"<td>Outl Line</td><td class=""text-end"">1</td>", await client.GetStringAsync("/Reports/BoxOut/Index?SearchLineName=Outl"));
        // A ToDate of today with no time must still include the 09:00 gate-out.
        Assert.Matches(@"<td>Outw Line</td><td class=""text-end"">1</td>", await client.GetStringAsync($"/Reports/BoxOut/Index?SearchLineName=Outw&ToDate={Today:yyyy-MM-dd}"));
    }

    [Fact]
    public async Task Liner_stock_counts_what_is_left_and_its_details_sort_search_and_export()
    {
        var (lineId, p) = await ThreeInOneOutAsync("Stok Line");
        // A fourth box of the line stands in another depot, out of the signed-in depot's summary and details.
        await SeedLineAsync("Far Line", new Box($"{p}1000004", "22G1", Today.AddHours(8)));
        using (var scope = app.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
            // "Yard Two" sorts after "Main Depot" by display name, so the depot chosen at sign-in
            // stays the same.
            var far = new ContainerDepot { DepotName = "Yard Two", DisplayName = "Yard Two", Emailid = "yard2@example.com" };
            db.ContainerDepots.Add(far);
            await db.SaveChangesAsync();
            // The inward pass is found through its InTran row, since the container number is
            // stored there and not on the pass.
            var inward = await db.Inwards.SingleAsync(i => db.InTrans.Any(t => t.InPassId == i.InPassId && t.ContainerNo == $"{p}1000004"));
            (inward.LineId, inward.DepotId) = (lineId, far.DepotId);
            await db.SaveChangesAsync();
        }
        var client = await ClientAsync();

        // Stock counts only boxes still in the signed-in depot: 1000002 (20') and 1000003 (40'),
        // leaving out 1000001, which gated out, and 1000004, which is in the other depot.
        Assert.Matches(@"Stok Line</a></td>\s*<td class=""text-end"">1</td><td class=""text-end"">1</td><td class=""text-end"">2</td>",
            await client.GetStringAsync("/Reports/LinerStocks/Index?SearchLiner=Stok"));
        // The form key is "searchLiner"; cell (2, 5) of the first sheet must hold the same total
        // of 2.
        var summaryExport = await AppFactory.PostFormAsync(client, "/Reports/LinerStocks/Index?handler=Export", new() { ["searchLiner"] = "Stok" }, "/Reports/LinerStocks/Index");
        Assert.Equal(2, (await WorkbookAsync(summaryExport)).Worksheet(1).Cell(2, 5).GetValue<int>());

        var sorted = await client.GetStringAsync($"/Reports/LinerStocks/Details?LineId={lineId}&SortColumn=ContainerNo&SortDirection=desc");
        // A descending sort by container number puts 1000003 before 1000002.
        Assert.True(sorted.IndexOf($"{p}1000003") < sorted.IndexOf($"{p}1000002"));
        Assert.DoesNotContain($"{p}1000001", sorted);
        Assert.DoesNotContain($"{p}1000004", sorted);
        // The search matches part of a container number, so 1000003 alone remains.
        var searched = await client.GetStringAsync($"/Reports/LinerStocks/Details?LineId={lineId}&SearchContainerNo=1000003");
        Assert.DoesNotContain($"{p}1000002", searched);
        var export = await AppFactory.PostFormAsync(client, "/Reports/LinerStocks/Details?handler=Export", new() { ["LineId"] = lineId.ToString() }, $"/Reports/LinerStocks/Details?LineId={lineId}");
        var book = await WorkbookAsync(export);
        // One header row is subtracted, leaving the two stock boxes.
        Assert.Equal(2, book.Worksheet("Stock Details").RowsUsed().Count() - 1);
        // Range A2:B4 is read row by row, giving the label and count pairs for 20', 40' and the
        // total.
        Assert.Equal(new[] { "20 Box", "1", "40 Box", "1", "Total Units", "2" },
            book.Worksheet("Size & Type Summary").Range("A2:B4").Cells().Select(c => c.GetString()).ToArray());
    }

    [Fact]
    public async Task Stock_summary_splits_opening_in_out_and_closing_at_the_range_edges()
    {
        // Before the range: 2 × 20' in, one out (opening 1). In range: one in, one out. After: one in.
        await SeedLineAsync("Summ Line", new("SUMM3000001", "22G1", Today.AddDays(-5), Today.AddDays(-4)), new("SUMM3000002", "22G1", Today.AddDays(-5), Today.AddDays(-2)),
            new("SUMM3000003", "22G1", Today.AddDays(-3).AddMinutes(1)), new("SUMM3000004", "45G1", Today.AddDays(-1).AddHours(23)), new("SUMM3000005", "45G1", Today.AddHours(1)));
        var client = await ClientAsync();

        var page = await client.GetStringAsync($"/Reports/StockSummary/Details?SearchLineName=Summ&FromDate={Today.AddDays(-3):yyyy-MM-dd}&ToDate={Today.AddDays(-1):yyyy-MM-dd}");
        // Cells come as 20' and 40' pairs for opening, in, out and closing. Opening: only
        // SUMM3000002 is still in at the start (1, 0). In: SUMM3000003 and the 40' box gated in at
        // 23:00 on the last day, which a date-only ToDate includes (1, 1). Out: SUMM3000002 (1,
        // 0). Closing: 1, 1. The box gated in today falls after the range.
        Assert.Matches(@"Summ Line</td><td>1</td><td>0</td><td>1</td><td>1</td><td>1</td><td>0</td><td>1</td><td>1</td>", page);
    }

    [Fact]
    public async Task Report_template_columns_drive_the_paged_searchable_activity_report_and_its_exports()
    {
        // Twenty-two boxes arrive today, one second apart, named ACTV0000001 to ACTV0000022, plus
        // ACTVOLD0001 from ten days ago, which the "ACTV00000" counts below never match.
        var boxes = Enumerable.Range(1, 22).Select(i => new Box($"ACTV{i:0000000}", "22G1", Today.AddSeconds(i))).Append(new("ACTVOLD0001", "22G1", Today.AddDays(-10))).ToArray();
        var lineId = await SeedLineAsync("Actv Line", boxes);
        var client = await ClientAsync();
        var template = $"/HouseKeep/ReportTemplate/ReportTemplate?LineId={lineId}&RepName=Inward";
        Assert.Contains("Actv Line", await client.GetStringAsync("/HouseKeep/ReportTemplate"));
        // Three columns are added to the line's Inward template and then the third is deleted, so
        // the report should show only the two headers checked below.
        foreach (var (handler, baseId) in new[] { ("Add", 11), ("Add", 13), ("Add", 4), ("Delete", 4) })
            await AppFactory.PostFormAsync(client, $"/HouseKeep/ReportTemplate/ReportTemplate?handler={handler}&baseId={baseId}",
                new() { ["LineId"] = lineId.ToString(), ["RepName"] = "Inward" }, template);

        var report = $"/Reports/ActivityRep/ActivityReport?LineId={lineId}&ReportType=Inward";
        // The manage page links to the report with its query separator HTML-encoded as &amp;.
        Assert.Contains($"ActivityReport?LineId={lineId}&amp;ReportType=Inward", await client.GetStringAsync("/Reports/ActivityRep/ManageLines?SearchTerm=Actv"));
        var page1 = await client.GetStringAsync(report);
        Assert.Matches(@"<th>Container No.</th>\s*<th>Size</th>", page1);
        Assert.DoesNotContain("Customer Name", page1);
        // Page 1 shows 20 rows; page 2 shows the other 2 with serial numbers continuing at 21.
        Assert.Equal(20, System.Text.RegularExpressions.Regex.Matches(page1, "ACTV00000").Count);
        var page2 = await client.GetStringAsync(report + "&PageNumber=2");
        Assert.Contains("<td>21</td>", page2);
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(page2, "ACTV00000").Count);
        // The search matches part of a container number, so only ACTV0000017 is left.
        Assert.Equal(1, System.Text.RegularExpressions.Regex.Matches(await client.GetStringAsync(report + "&Search=0000017"), "ACTV00000").Count);
        // The line has no template for the Stock report type, so that type shows the message while
        // Inward does not.
        Assert.Contains("No valid template available", await client.GetStringAsync(report.Replace("Inward", "Stock")));
        Assert.DoesNotContain("No valid template available", await client.GetStringAsync(report));

        var one = (await WorkbookAsync(await client.GetAsync(report + "&handler=ExportExcel"))).Worksheet("Report");
        // The export puts its header row at row 4 and data from row 5, with a leading SL column
        // before the template columns.
        Assert.Equal(new[] { "SL", "Container No.", "Size" }, new[] { one.Cell(4, 1).GetString(), one.Cell(4, 2).GetString(), one.Cell(4, 3).GetString() });
        Assert.Equal("20", one.Cell(5, 3).GetString());
        // The Export Excel link of page 2, and of a search, exports the rows that page shows.
        async Task<IXLWorksheet> ExportLinkOf(string html) => (await WorkbookAsync(await client.GetAsync(WebUtility.HtmlDecode(
            System.Text.RegularExpressions.Regex.Match(html, "href=\"([^\"]*handler=ExportExcel[^\"]*)\"").Groups[1].Value)))).Worksheet("Report");
        // The page 2 link carries the page, so its first data row is the 21st box.
        Assert.Equal("ACTV0000021", (await ExportLinkOf(page2)).Cell(5, 2).GetString());
        Assert.Equal("ACTV0000017", (await ExportLinkOf(await client.GetStringAsync(report + "&Search=0000017"))).Cell(5, 2).GetString());
        // With no dates the exports take the page's default range, so a box gated in ten days ago stays out of both.
        Assert.True((await WorkbookAsync(await client.GetAsync(report + "&Search=OLD&handler=ExportExcel"))).Worksheet("Report").Cell(5, 2).IsEmpty());
        // ExportAll writes one sheet per report type plus an AVList sheet; the Inward sheet has 22
        // rows after its four header rows, so the ten-day-old box is left out there too.
        var all = await WorkbookAsync(await client.GetAsync(report + "&handler=ExportAll"));
        Assert.Equal(new[] { "Inward", "Outward", "Stock", "AVList" }, all.Worksheets.Select(w => w.Name).ToArray());
        Assert.Equal(22, all.Worksheet("Inward").RowsUsed().Count() - 4);
        // A report type without a template gets the message in place of data, in the first data
        // cell.
        Assert.Equal("No valid template available", all.Worksheet("Outward").Cell(5, 1).GetString());

        // ClearAll removes the line's Inward columns, after which the report must show the message
        // again.
        await AppFactory.PostFormAsync(client, "/HouseKeep/ReportTemplate/ReportTemplate?handler=ClearAll", new() { ["LineId"] = lineId.ToString(), ["RepName"] = "Inward" }, template);
        Assert.Contains("No valid template available", await client.GetStringAsync(report));
    }

    [Fact]
    public async Task Edi_setup_lists_only_lines_that_send_edi()
    {
        await SeedLineAsync("Edi Sender Line");
        await SeedLineAsync("Quiet Line");
        var client = await ClientAsync();

        var page = await client.GetStringAsync("/HouseKeep/EDISetup");
        Assert.Contains("Edi Sender Line", page);
        Assert.DoesNotContain("Quiet Line", page);
    }

    [Fact]
    public async Task Dashboard_leads_home_where_stock_and_todays_moves_match_the_gate_moves()
    {
        var client = await ClientAsync();
        // A snapshot taken before seeding, because cards count data from every test and only their
        // differences can be checked.
        var before = await client.GetStringAsync("/Home");
        var late = Today.AddHours(23).AddMinutes(50);
        // Boxes 1 to 13 are 22G1 and 14 to 25 are 45G1, all gated in at 23:50; box 1 gates out at
        // 23:55, leaving 12 + 12 = 24 in stock and every move inside today.
        await SeedLineAsync("Dash Line", Enumerable.Range(1, 25).Select(i => new Box($"DASH{i:0000000}", i <= 13 ? "22G1" : "45G1", late, i == 1 ? late.AddMinutes(5) : null)).ToArray());
        using (var scope = app.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
            var box = await db.InTrans.FirstAsync(t => t.ContainerNo == "DASH0000002");
            // The UR status on box 2 is expected to add one to the Under repair card, and the
            // Draft survey header, for a container that never gated in, one to Pending surveys.
            db.ContStatuses.Add(new ContStatus { BoxStatus = "UR", ContainerNo = box.ContainerNo!, InPassId = box.InPassId!.Value, InTranId = box.InTranId, StatusDate = late });
            db.SurveyHeaders.Add(new SurveyHeader { ContainerNo = "DASH0000099", Surveyor = "S", Status = "Draft", CreatedBy = "Admin", SurveyDate = Today, CreatedOn = DateTime.Now });
            await db.SaveChangesAsync();
        }

        var redirect = await client.GetAsync("/Dashboard");
        // The redirect is read from the Location header instead of being followed.
        Assert.Equal("/Home", redirect.Headers.Location?.OriginalString);
        var home = await client.GetStringAsync("/Home");
        Assert.Matches(@"<td>Dash Line</td><td class=""text-end"">12</td><td class=""text-end"">12</td><td class=""text-end"">24</td>", home);
        Assert.Equal(Card(before, "Current stock") + 24, Card(home, "Current stock"));
        Assert.Equal(Card(before, "Gated in today") + 25, Card(home, "Gated in today"));
        Assert.Equal(Card(before, "Gated out today") + 1, Card(home, "Gated out today"));
        Assert.Equal(Card(before, "Under repair") + 1, Card(home, "Under repair"));
        Assert.Equal(Card(before, "Pending surveys") + 1, Card(home, "Pending surveys"));
        // Today's moves table must show the outward pass with a link to the gate-out page, the
        // line's customer and one box.
        Assert.Matches(@"<td>Out</td><td><a href=""/Transactions/BoxOut/Index"">\d+</a></td><td>Dash Line Cust</td><td class=""text-end"">1</td>", home);
    }

    static int Card(string html, string title) =>
        int.Parse(System.Text.RegularExpressions.Regex.Match(html, title + @"</div>\s*<div class=""fs-3[^>]*>(\d+)<").Groups[1].Value);

    [Fact]
    public async Task Inward_details_page_and_clamp_past_the_last_page()
    {
        // Twelve 40' boxes gated in one minute apart, with a page size of 10 set in the URL.
        var boxes = Enumerable.Range(1, 12).Select(i => new Box($"PAGE{i:0000000}", "45G1", Today.AddMinutes(i))).ToArray();
        var lineId = await SeedLineAsync("Page Line", boxes);
        var client = await ClientAsync();
        var url = $"/Reports/BoxIn/Details?LineId={lineId}&FromDate={Q(Today)}&ToDate={Q(Today.AddDays(1))}&PageSize=10&PageNumber=";

        var page2 = await client.GetStringAsync(url + "2");
        // Page 2 holds the two earliest boxes, including PAGE0000001, so details list the newest
        // gate-in first.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(page2, "PAGE00000").Count);
        Assert.Contains("PAGE0000001", page2);
        // Page 9 is past the end and shows the last page, while page 0 shows the first.
        Assert.Contains("Page 2 of 2", await client.GetStringAsync(url + "9"));
        Assert.Contains("Page 1 of 2", await client.GetStringAsync(url + "0"));
    }

    [Fact]
    public async Task Stock_procedures_give_the_newest_status_and_order_by_gate_in_time()
    {
        // A came in on 2 January and B on 1 February: as dd/mm/yyyy text B's date sorts first.
        var lineId = await SeedLineAsync("Sreg Line", new Box("SREG0000001", "22G1", new DateTime(2026, 1, 2, 8, 0, 0)),
            new Box("SREG0000002", "22G1", new DateTime(2026, 2, 1, 8, 0, 0)));
        // Called only so that the procedures are installed; the client itself is not used.
        await ClientAsync();
        using (var scope = app.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
            var a = await db.InTrans.SingleAsync(t => t.ContainerNo == "SREG0000001");
            // Box A gets two statuses, and the later DM one is the status the procedure must
            // return; box B gets none and must come back with a null status.
            db.ContStatuses.Add(new ContStatus { BoxStatus = "AV", ContainerNo = a.ContainerNo, InPassId = (int)a.InPassId!, InTranId = a.InTranId, StatusDate = new DateTime(2026, 1, 3) });
            db.ContStatuses.Add(new ContStatus { BoxStatus = "DM", ContainerNo = a.ContainerNo, InPassId = (int)a.InPassId!, InTranId = a.InTranId, StatusDate = new DateTime(2026, 1, 5) });
            await db.SaveChangesAsync();
        }

        // Calls a stored procedure directly with one parameter; the "as string" cast turns a
        // DBNull status into null.
        async Task<List<(string ContainerNo, string? Status)>> RowsAsync(string procedure, string parameter, object value)
        {
            await using var con = new Microsoft.Data.SqlClient.SqlConnection(app.ConnectionString);
            await con.OpenAsync();
            await using var cmd = new Microsoft.Data.SqlClient.SqlCommand(procedure, con) { CommandType = System.Data.CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue(parameter, value);
            await using var rd = await cmd.ExecuteReaderAsync();
            var rows = new List<(string, string?)>();
            while (await rd.ReadAsync()) rows.Add((rd.GetString(rd.GetOrdinal("ContainerNo")), rd["Status"] as string));
            return rows;
        }

        // The expected order is A, then B, which follows gate-in time instead of the order of the
        // date text.
        Assert.Equal(new[] { ("SREG0000001", (string?)"DM"), ("SREG0000002", null) }, await RowsAsync("Sp_Get_LinerStockDetails", "@LineId", lineId));
        // The stock register takes a container search and must return the two boxes in the same
        // gate-in order.
        Assert.Equal(new[] { "SREG0000001", "SREG0000002" }, (await RowsAsync("Sp_Get_StockRegister", "@SearchContainerNo", "SREG")).Select(r => r.ContainerNo));
    }
}
