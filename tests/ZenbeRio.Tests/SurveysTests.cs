/*
 * Covers pre-inward surveys, damage lines in survey entry, estimates built from those lines, the
 * survey print and container history. Most steps post forms as a signed-in user, then read pages
 * or query ZenbeRioDbContext. GateInAsync seeds a container in stock under its own liner.
 * AddLineAsync posts one damage line. NewSurveyAsync registers a survey and returns the redirect
 * target or the page text. Fields scrapes a rendered form so it can be edited and posted back.
 * Tests that read estimates, numbering or history run InstallDbObjectsAsync first.
 */
using System.Net;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Tests;

[Collection("app")]
public class SurveysTests(AppFactory app)
{
    const string Entry = "/Transactions/SurveyUpdate/SurveyEntry";

    /// <summary>
    /// D7 zero-pads, so the number is always 11 characters; 42 gives SRVU0000042.
    /// </summary>
    static string NewBox() => "SRVU" + Random.Shared.Next(0, 9999999).ToString("D7");

    // A container in stock: an Inward with one InTran and no gate-out, under a liner of its own.
    async Task<int> GateInAsync(string box, decimal rate = 0)
    {
        // Each box gets its own liner, named after the box and keyed by its last six characters,
        // so ManHourRate can be set per test; the estimate test relies on it for labour.
        using var scope = app.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
        var liner = new Liner { LineName = "Line " + box, AuthorId = "L" + box[^6..], ManHourRate = rate };
        db.Liners.Add(liner);
        await db.SaveChangesAsync();
        // InPassId as the current maximum plus one, 1 on an empty table.
        var id = (await db.Inwards.MaxAsync(i => (int?)i.InPassId) ?? 0) + 1;
        db.Inwards.Add(new Inward { InPassId = id, InPassDate = DateTime.Now, MoveId = 1, LineId = liner.LineId, VehicleNo = "TN01AB1234" });
        // No OutPassId is set, so the box counts as in stock.
        db.InTrans.Add(new InTran { InPassId = id, ContainerNo = box });
        await db.SaveChangesAsync();
        return id;
    }

    /// <summary>
    /// Fresh scope and context per call, so each query sees committed data and no tracked entity
    /// carries into the next call.
    /// </summary>
    async Task<T> DbAsync<T>(Func<ZenbeRioDbContext, Task<T>> f)
    {
        using var scope = app.Services.CreateScope();
        return await f(scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>());
    }

    // The survey entry form as a user fills it: side L, area B, the panel given, a dent to grind and weld.
    static Task<HttpResponseMessage> AddLineAsync(HttpClient c, string query, Dictionary<string, string> keys, string panel = "03", string qty = "2") =>
        AppFactory.PostFormAsync(c, Entry + "?handler=AddItem", new(keys)
        {
            ["Side"] = "L", ["Area"] = "B", ["PanelNo"] = panel, ["Form.CompId"] = "PAA", ["Form.DamageId"] = "DT",
            ["Form.RepairId"] = "GW", ["Form.Responsibility"] = "O", ["Form.Length"] = "2", ["Form.Width"] = "1",
            ["Form.UnitId"] = "1", ["Form.Qty"] = qty, ["Form.Remarks"] = "dent"
        }, Entry + query);

    /// <summary>
    /// On success the answer is a redirect and its Location is returned; on refusal the page HTML
    /// is returned, so callers can look for the message either way.
    /// </summary>
    async Task<(HttpResponseMessage, string)> NewSurveyAsync(HttpClient c, string box)
    {
        var r = await AppFactory.PostFormAsync(c, "/Transactions/PreInwardSurvey/Create", new() { ["Header.ContainerNo"] = box, ["Header.SizeTypeId"] = "" });
        return (r, r.Headers.Location?.OriginalString ?? await r.Content.ReadAsStringAsync());
    }

    // Every named input of a page's form with its value, as the browser would post it.
    static Dictionary<string, string> Fields(string html) => Regex.Matches(html, "<input[^>]*>").Select(m => m.Value)
        .Select(i => (n: Regex.Match(i, "name=\"([^\"]+)\"").Groups[1].Value, v: WebUtility.HtmlDecode(Regex.Match(i, "value=\"([^\"]*)\"").Groups[1].Value)))
        .Where(x => x.n.Length > 0 && !x.n.Contains("__") && x.n != "EstimateItems.Index")
        .GroupBy(x => x.n).ToDictionary(g => g.Key, g => g.First().v);

    /// <summary>
    /// Posts ReWriteAll on every call; unlike StatusTests there is no once-only flag here.
    /// </summary>
    static async Task InstallDbObjectsAsync(HttpClient c) =>
        await AppFactory.PostFormAsync(c, "/DbProcedures/ZenbeRioProcedures?handler=ReWriteAll", new(), "/DbProcedures/ZenbeRioProcedures");

    [Fact]
    public async Task PreInwardSurvey_registers_a_draft_that_opens_survey_entry_and_is_listed()
    {
        var c = await app.SignInAsync();
        var box = NewBox();

        // The number is posted in lower case, yet the entry page and list show the upper-case box,
        // so Create upper-cases it.
        var (created, location) = await NewSurveyAsync(c, box.ToLower());

        Assert.Equal(HttpStatusCode.Redirect, created.StatusCode);
        Assert.StartsWith(Entry + "?SurveyId=", location);
        var entry = await c.GetStringAsync(location);
        Assert.Contains(box, entry);
        Assert.Contains("Draft", entry);
        // Filtered by status, the list shows the new survey under Draft only.
        Assert.Contains($"<td>{box}</td>", await c.GetStringAsync($"/Transactions/PreInwardSurvey/Index?SearchTerm={box}&Status=Draft"));
        Assert.DoesNotContain($"<td>{box}</td>", await c.GetStringAsync($"/Transactions/PreInwardSurvey/Index?SearchTerm={box}&Status=Completed"));
    }

    [Fact]
    public async Task PreInwardSurvey_is_refused_for_a_wrong_length_or_an_active_survey()
    {
        var c = await app.SignInAsync();
        var box = NewBox();
        await NewSurveyAsync(c, box);

        // A second survey is refused while the first is active, and a nine-character number fails
        // the 11-character rule.
        var (_, again) = await NewSurveyAsync(c, box);
        var (_, tooShort) = await NewSurveyAsync(c, "ABCU12345");

        Assert.Contains("An active pre-inward survey already exists for this container.", again);
        Assert.Contains("Container number must contain 11 characters.", tooShort);
    }

    [Fact]
    public async Task SurveyEntry_adds_and_deletes_damage_lines_of_a_container_in_stock()
    {
        var c = await app.SignInAsync();
        var box = NewBox();
        var inPassId = await GateInAsync(box);

        var added = await AddLineAsync(c, "?ContainerNo=" + box, new() { ["ContainerNo"] = box, ["InPassId"] = inPassId.ToString() });

        Assert.Equal(HttpStatusCode.Redirect, added.StatusCode);
        var page = await c.GetStringAsync(Entry + "?ContainerNo=" + box);
        // LB03 is side L, area B and panel 03 joined, from AddLineAsync's defaults.
        Assert.Contains("LB03", page);
        Assert.Contains("Panel", page);
        // In the HTML, the & before id is written as &amp;, so the id may follow a semicolon as
        // well as a question mark.
        var itemId = Regex.Match(page, @"[?;]id=(\d+)").Groups[1].Value;
        await AppFactory.PostFormAsync(c, $"{Entry}?handler=Delete&id={itemId}", new() { ["ContainerNo"] = box }, Entry + "?ContainerNo=" + box);
        Assert.DoesNotContain("LB03", await c.GetStringAsync(Entry + "?ContainerNo=" + box));
    }

    [Fact]
    public async Task SurveyEntry_builds_the_location_from_side_area_and_a_two_character_panel_and_finds_only_boxes_in_stock()
    {
        var c = await app.SignInAsync();
        var box = NewBox();
        var inPassId = await GateInAsync(box);

        // Panel "3" has one character, so no valid location is built. The page is shown again with
        // Invalid Location, still showing the box's liner and the form, and no SurveyItems row is
        // written.
        var shortPanel = await AddLineAsync(c, "?ContainerNo=" + box, new() { ["ContainerNo"] = box, ["InPassId"] = inPassId.ToString() }, panel: "3");

        var refused = await shortPanel.Content.ReadAsStringAsync();
        Assert.Contains("Invalid Location", refused);
        Assert.Contains("Line " + box, refused);
        Assert.Contains("Add damage line", refused);
        Assert.Equal(0, await DbAsync(db => db.SurveyItems.CountAsync(s => s.ContainerNo == box)));
        // A random number never seeded is reported as not in stock.
        Assert.Contains("Container not found or not available in stock.", await c.GetStringAsync(Entry + "?ContainerNo=" + NewBox()));
    }

    [Fact]
    public async Task Survey_status_goes_Draft_to_Completed_to_Linked_or_Cancelled()
    {
        var c = await app.SignInAsync();
        var box = NewBox();
        var (_, location) = await NewSurveyAsync(c, box);
        // Location is Entry?SurveyId=N, so the text after the only = is the id.
        var surveyId = int.Parse(location.Split('=')[1]);
        // InPassId 0 is posted for a survey not yet tied to a gate-in.
        var keys = new Dictionary<string, string> { ["ContainerNo"] = box, ["SurveyId"] = surveyId.ToString(), ["InPassId"] = "0" };
        var complete = () => AppFactory.PostFormAsync(c, Entry + "?handler=Complete", new() { ["SurveyId"] = surveyId.ToString() }, location);
        var status = () => DbAsync(db => db.SurveyHeaders.Where(s => s.SurveyId == surveyId).Select(s => s.Status).SingleAsync());

        // Completing with no lines is refused, the message shows on the entry page, and the status
        // stays Draft.
        await complete();
        Assert.Contains("Add at least one survey item before completing the survey.", await c.GetStringAsync(location));
        Assert.Equal("Draft", await status());

        await AddLineAsync(c, "?SurveyId=" + surveyId, keys);
        // With a line, Complete redirects to the survey list and sets Completed. A completed
        // survey then takes no lines (400), and it still counts as active against a new survey for
        // the box.
        Assert.Equal("/Transactions/PreInwardSurvey", (await complete()).Headers.Location?.OriginalString);
        Assert.Equal("Completed", await status());
        Assert.Equal(HttpStatusCode.BadRequest, (await AddLineAsync(c, "?SurveyId=" + surveyId, keys)).StatusCode);
        Assert.Contains("An active pre-inward survey already exists", (await NewSurveyAsync(c, box)).Item2);

        // Gate-in links it; a linked survey cannot be cancelled.
        await DbAsync(async db => { var s = await db.SurveyHeaders.FindAsync(surveyId); s!.Status = "Linked"; return await db.SaveChangesAsync(); });
        // Cancelling a Linked survey answers 400.
        var cancel = () => AppFactory.PostFormAsync(c, "/Transactions/PreInwardSurvey/Index?handler=Cancel&surveyId=" + surveyId, new(), "/Transactions/PreInwardSurvey/Index");
        Assert.Equal(HttpStatusCode.BadRequest, (await cancel()).StatusCode);

        // Set back to Completed so cancelling is allowed. Once Cancelled, the box can take a new
        // survey, which Create answers with a redirect.
        await DbAsync(async db => { var s = await db.SurveyHeaders.FindAsync(surveyId); s!.Status = "Completed"; return await db.SaveChangesAsync(); });
        await cancel();
        Assert.Equal("Cancelled", await status());
        Assert.Equal(HttpStatusCode.Redirect, (await NewSurveyAsync(c, box)).Item1.StatusCode);
    }

    [Fact]
    public async Task Estimate_is_seeded_from_survey_lines_saved_with_labour_and_GST_edited_exported_and_deleted()
    {
        var c = await app.SignInAsync();
        await InstallDbObjectsAsync(c);
        var box = NewBox();
        // Rate 100 gives labour of 100 × hours × qty per line.
        var inPassId = await GateInAsync(box, rate: 100);
        var keys = new Dictionary<string, string> { ["ContainerNo"] = box, ["InPassId"] = inPassId.ToString() };
        await AddLineAsync(c, "?ContainerNo=" + box, keys, qty: "2");
        await AddLineAsync(c, "?ContainerNo=" + box, keys, panel: "04", qty: "1");

        // A box with no estimate yet redirects to Create. That URL is kept both to load the form
        // and to post it back.
        var search = await c.GetAsync("/Transactions/EstimatePrepare/Index?ContainerNo=" + box);
        var createUrl = search.Headers.Location!.OriginalString;
        var form = await c.GetStringAsync(createUrl);
        Assert.Contains("LB03", form);
        Assert.Contains("LB04", form);
        // RepairMasters answers JSON that includes the GW repair used by the lines.
        var masters = await c.GetStringAsync("/Transactions/EstimatePrepare/Create?handler=RepairMasters");
        Assert.Contains("\"id\":\"GW\"", masters);

        // Fields returns every input as posted; the test then fills hours, material and GST on the
        // two seeded lines.
        var fields = Fields(form);
        fields["EstimateItems[0].ManHoursUsed"] = "2"; fields["EstimateItems[0].MaterialCost"] = "50"; fields["EstimateItems[0].GstPercent"] = "18";
        fields["EstimateItems[1].ManHoursUsed"] = "1"; fields["EstimateItems[1].MaterialCost"] = "0"; fields["EstimateItems[1].GstPercent"] = "0";
        Assert.Equal("/Transactions/EstimatePrepare", (await AppFactory.PostFormAsync(c, createUrl, fields)).Headers.Location?.OriginalString);

        // Line 1: 100 × 2 h × qty 2 = 400 labour + 50 material = 450, GST 18% = 81; line 2: 100 × 1 × 1 = 100.
        var est = await DbAsync(db => db.Estimates.Include(e => e.EstimateItems).SingleAsync(e => e.ContainerNo == box));
        Assert.Equal((550m, 81m, 631m, "EST"), (est.TotalAssessable, est.TotalGst, est.GrandTotal, est.EstimateNo[..3]));
        Assert.Contains(est.EstimateItems, i => i.LabourCost == 400 && i.GrandTotal == 531);

        var editUrl = "/Transactions/EstimatePrepare/Create?estimateId=" + est.EstimateId;
        var edit = Fields(await c.GetStringAsync(editUrl));
        // The line with labour 100 is the panel 04 one, as its GetEstimateItem JSON confirms.
        var second = est.EstimateItems.Single(i => i.LabourCost == 100).EstimateItemId;
        var line = await c.GetStringAsync("/Transactions/EstimatePrepare/Create?handler=GetEstimateItem&id=" + second);
        Assert.Contains("\"locationId\":\"LB04\"", line);
        edit["DeletedIds"] = second.ToString();
        // Every posted EstimateItems[i] field of the deleted line is dropped too. The line is
        // found by building EstimateItems[i].EstimateItemId from each key and matching it to
        // DeletedIds.
        foreach (var k in edit.Keys.Where(k => k.StartsWith("EstimateItems[") && edit[k.Split(']')[0] + "].EstimateItemId"] == edit["DeletedIds"]).ToList()) edit.Remove(k);
        await AppFactory.PostFormAsync(c, editUrl, edit);
        var edited = await DbAsync(db => db.Estimates.Include(e => e.EstimateItems).SingleAsync(e => e.EstimateId == est.EstimateId));
        Assert.Equal((450m, 81m, 531m, 1), (edited.TotalAssessable, edited.TotalGst, edited.GrandTotal, edited.EstimateItems.Count));

        // The export is an xlsx named after the estimate id, with the box at row 3, column 2 and
        // the edited total 531 in some cell.
        var xlsx = await c.GetAsync($"/Transactions/EstimatePrepare/Create?handler=Export&id={est.EstimateId}");
        Assert.Equal($"Estimate_{est.EstimateId}.xlsx", xlsx.Content.Headers.ContentDisposition?.FileName);
        using (var wb = new XLWorkbook(await xlsx.Content.ReadAsStreamAsync()))
        {
            var ws = wb.Worksheet(1);
            Assert.Equal(box, ws.Cell(3, 2).GetString());
            Assert.Contains(ws.CellsUsed(), x => x.GetString() == "531");
        }

        Assert.Contains(est.EstimateNo, await c.GetStringAsync("/Transactions/EstimatePrepare/Index"));
        // Deleting from the index removes the estimate row itself.
        await AppFactory.PostFormAsync(c, "/Transactions/EstimatePrepare/Index?handler=Delete&id=" + est.EstimateId, new(), "/Transactions/EstimatePrepare/Index");
        Assert.False(await DbAsync(db => db.Estimates.AnyAsync(e => e.EstimateId == est.EstimateId)));
    }

    [Fact]
    public async Task SurveyPrint_of_a_box_whose_gate_in_pass_is_missing_answers_with_a_message()
    {
        var c = await app.SignInAsync();
        var box = NewBox();
        // An InTran with InPassId left at its default, so no Inward row belongs to it.
        await DbAsync(db => { db.InTrans.Add(new InTran { ContainerNo = box }); return db.SaveChangesAsync(); });

        var print = await c.GetAsync("/Transactions/SurveyUpdate/Print?ContainerNo=" + box);

        // Print still answers 200, with the plain message as the whole body.
        Assert.Equal(HttpStatusCode.OK, print.StatusCode);
        Assert.Equal("Inward record missing", await print.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Estimate_left_without_lines_is_filled_from_the_survey_lines_once()
    {
        var c = await app.SignInAsync();
        var box = NewBox();
        var inPassId = await GateInAsync(box);
        await AddLineAsync(c, "?ContainerNo=" + box, new() { ["ContainerNo"] = box, ["InPassId"] = inPassId.ToString() });
        // An estimate already exists for this gate-in but has no lines.
        var estimateId = await DbAsync(async db =>
        {
            var e = new Estimate { ContainerNo = box, InPassId = inPassId, EstimateNo = "E" + box[4..], EstimateDate = DateTime.Now, Status = "Draft" };
            db.Estimates.Add(e);
            await db.SaveChangesAsync();
            return e.EstimateId;
        });
        var url = $"/Transactions/EstimatePrepare/Create?containerNo={box}&inPassId={inPassId}";

        // Create is opened twice. The first request fills the empty estimate from the survey line;
        // the second must neither add the line again nor make a second estimate.
        var first = await c.GetAsync(url);
        var again = await c.GetAsync(url);

        Assert.Equal((HttpStatusCode.OK, HttpStatusCode.OK), (first.StatusCode, again.StatusCode));
        Assert.Contains("LB03", await again.Content.ReadAsStringAsync());
        var estimates = await DbAsync(db => db.Estimates.Where(e => e.ContainerNo == box).Select(e => new { e.EstimateId, Lines = e.EstimateItems.Count }).ToListAsync());
        // Anonymous types compare by value, so this checks exactly one estimate, the seeded one,
        // with one line.
        Assert.Equal(new[] { new { EstimateId = estimateId, Lines = 1 } }, estimates);
    }

    [Fact]
    public async Task Two_boxes_on_one_gate_in_pass_each_list_number_estimate_and_status_only_their_own_rows()
    {
        var c = await app.SignInAsync();
        await InstallDbObjectsAsync(c);
        var (a, b) = (NewBox(), NewBox());
        var inPassId = await GateInAsync(a);
        await DbAsync(async db =>
        {
            // Box b shares a's InPassId. The estimate with its LB09 line belongs to a only.
            db.InTrans.Add(new InTran { InPassId = inPassId, ContainerNo = b });
            db.Estimates.Add(new Estimate { ContainerNo = a, InPassId = inPassId, EstimateNo = "E" + a[4..], EstimateDate = DateTime.Now, Status = "Draft",
                EstimateItems = { new EstimateItem { LocationId = "LB09", ComponentId = "PAA", DamageId = "DT", RepairId = "GW", UnitId = 1, Qty = 1 } } });
            await db.SaveChangesAsync();
            // InTranId is looked up per box after the save; a gets AV and b gets DM.
            foreach (var (box, status) in new[] { (a, "AV"), (b, "DM") })
                db.ContStatuses.Add(new ContStatus { InPassId = inPassId, InTranId = db.InTrans.Single(t => t.ContainerNo == box).InTranId, ContainerNo = box, BoxStatus = status, StatusDate = DateTime.Now });
            return await db.SaveChangesAsync();
        });
        Dictionary<string, string> Keys(string box) => new() { ["ContainerNo"] = box, ["InPassId"] = inPassId.ToString() };
        await AddLineAsync(c, "?ContainerNo=" + a, Keys(a));
        await AddLineAsync(c, "?ContainerNo=" + b, Keys(b), panel: "04");
        await AddLineAsync(c, "?ContainerNo=" + b, Keys(b), panel: "05");

        var entryA = await c.GetStringAsync(Entry + "?ContainerNo=" + a);
        Assert.Contains("LB03", entryA);
        Assert.DoesNotContain("LB04", entryA);
        // Serial numbers count per container: b's two lines are 1 and 2 even though a also has a
        // line on the same pass.
        Assert.Equal(new[] { 1, 2 }, await DbAsync(db => db.SurveyItems.Where(s => s.ContainerNo == b).OrderBy(s => s.SerialNo).Select(s => s.SerialNo).ToArrayAsync()));

        // Searching A opens A's estimate; searching B opens a new one seeded from B's lines alone.
        var search = (string box) => c.GetAsync("/Transactions/EstimatePrepare/Index?ContainerNo=" + box);
        // a already has an estimate, so its search redirects with estimateId. b's search opens a
        // new form seeded only from b's survey lines, with neither a's LB03 nor the LB09 of a's
        // estimate.
        Assert.Contains("estimateId=", (await search(a)).Headers.Location!.OriginalString);
        var estimateB = await c.GetStringAsync((await search(b)).Headers.Location!.OriginalString);
        Assert.Contains("LB05", estimateB);
        Assert.DoesNotContain("LB03", estimateB);
        Assert.DoesNotContain("LB09", estimateB);

        // Status entry for a lists a's AV and not b's DM, though both sit on one pass.
        var statusA = await (await AppFactory.PostFormAsync(c, "/Transactions/StatusUpdate/StatusEntry", new() { ["ContainerNo"] = a })).Content.ReadAsStringAsync();
        Assert.Contains("<td>AV</td>", statusA);
        Assert.DoesNotContain("<td>DM</td>", statusA);
    }

    [Fact]
    public async Task ContainerHistory_lists_a_containers_gate_ins_with_their_survey_lines()
    {
        var c = await app.SignInAsync();
        await InstallDbObjectsAsync(c);
        var box = NewBox();
        var inPassId = await GateInAsync(box);
        await AddLineAsync(c, "?ContainerNo=" + box, new() { ["ContainerNo"] = box, ["InPassId"] = inPassId.ToString() });

        // History shows the box's liner, no gate-outs for a box still in stock, and an inspection
        // link by InPassId; that page lists the survey line.
        var history = await c.GetStringAsync("/ContHistory/ContainerHistory?ContainerNo=" + box);

        Assert.Contains("Line " + box, history);
        Assert.Contains("No gate-outs.", history);
        Assert.Contains("ContainerInspection?inPassId=" + inPassId, history);
        Assert.Contains("LB03", await c.GetStringAsync("/ContHistory/ContainerInspection?inPassId=" + inPassId));
    }
}
