/*
 * Checks the printable PDF endpoints end to end: each test seeds its own passes, receipt and
 * survey data through the app's DbContext, signs in, fetches a PDF and searches its extracted
 * text. SeedAsync returns the ids, container numbers and customer name the assertions look for,
 * made unique with random suffixes because every test in the shared "app" collection writes to the
 * same database. PdfTextAsync turns a response into text by running the pdftotext command-line
 * tool, so that tool must be on the PATH for these tests to pass.
 */
using System.Diagnostics;
using System.Net;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Pages.Functions;

namespace ZenbeRio.Tests;

/// <summary>
/// Tests in one xUnit collection share the AppFactory fixture and do not run in parallel with each
/// other, so seeded rows from earlier tests stay in the database and every seed uses fresh names
/// and numbers.
/// </summary>
[Collection("app")]
public class PrintingTests(AppFactory app)
{
    [Fact]
    public async Task Gate_pass_pdfs_show_the_pass_containers_and_parties()
    {
        var s = await SeedAsync();
        // Seeding runs before sign-in so that a depot already exists when sign-in chooses one for
        // the session.
        var client = await app.SignInAsync();

        // The inward pass is expected to list both seeded 20' boxes and the customer, and the
        // outward pass the single 40' box with its seal number.
        var inward = await PdfTextAsync(client, $"/Printing/InwardPdf/{s.InPassId}");
        var outward = await PdfTextAsync(client, $"/Printing/OutwardPdf/{s.OutPassId}");

        Assert.Contains("INWARD GATE PASS", inward);
        Assert.Contains(s.In1, inward);
        Assert.Contains(s.In2, inward);
        Assert.Contains(s.Customer, inward);
        Assert.Contains("OUTWARD GATE PASS", outward);
        Assert.Contains(s.Out1, outward);
        Assert.Contains("SEAL01", outward);
    }

    [Fact]
    public async Task Receipt_pdf_shows_the_receipt_total_and_its_containers()
    {
        var s = await SeedAsync();
        var client = await app.SignInAsync();

        var text = await PdfTextAsync(client, $"/Printing/ReceiptPdf/{s.ReceiptId}");

        // The seeded receipt has NettAmt 2360, from 2000 assessed value plus 180 CGST plus 180
        // SGST; the PDF must print it with the rupee sign and two decimals and also spell it out
        // in words.
        Assert.Contains("₹ 2360.00", text);
        Assert.Contains("Two Thousand Three Hundred Sixty Only", text);
        Assert.Contains(s.In1, text);
        Assert.Contains(s.In2, text);
    }

    [Fact]
    public async Task Survey_report_pdf_shows_the_survey_lines_and_their_images()
    {
        var s = await SeedAsync();
        var client = await app.SignInAsync();

        // The survey report is looked up by container number, so it should show only the survey
        // line of in1 and not the "Cut on door" line seeded for in2.
        var text = await PdfTextAsync(client, $"/Transactions/SurveyUpdate/Print?ContainerNo={s.In1}");

        Assert.Contains("Bottom Rail Assembly", text);
        Assert.Contains("Dent on rail", text);
        Assert.DoesNotContain("Cut on door", text);
        Assert.Contains("Survey Images (1)", text);
        // The placeholder text would appear if the image file written by SeedAsync could not be
        // loaded.
        Assert.DoesNotContain("IMAGE NOT FOUND", text);
    }

    [Fact]
    public async Task Printing_gives_404_for_a_missing_pass_or_receipt_and_400_without_a_depot()
    {
        var s = await SeedAsync();
        var client = await app.SignInAsync();

        // All three print handlers must answer an unknown pass or receipt id with 404 rather than
        // an empty PDF.
        foreach (var url in new[] { "/Printing/InwardPdf/999999", "/Printing/OutwardPdf/999999", "/Printing/ReceiptPdf/999999" })
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(url)).StatusCode);
        // These requests go through app.NewClient() instead of the signed-in client, so they skip
        // SignInAsync; ids that do exist must then get 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await app.NewClient().GetAsync($"/Printing/InwardPdf/{s.InPassId}")).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await app.NewClient().GetAsync($"/Printing/ReceiptPdf/{s.ReceiptId}")).StatusCode);
    }

    /// <summary>
    /// The media type is checked before anything else, so an HTML error page fails here with a
    /// clear message instead of as garbled text from pdftotext.
    /// </summary>
    private static async Task<string> PdfTextAsync(HttpClient client, string url)
    {
        var response = await client.GetAsync(url);
        Assert.Equal("application/pdf", response.Content.Headers.ContentType?.MediaType);
        var file = Path.GetTempFileName();
        await File.WriteAllBytesAsync(file, await response.Content.ReadAsByteArrayAsync());
        // The "-" argument makes pdftotext write to standard output; the null-forgiving operator
        // covers Process.Start's nullable return.
        using var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", $"{file} -") { RedirectStandardOutput = true })!;
        var text = await pdftotext.StandardOutput.ReadToEndAsync();
        // The temp file is deleted only after all of the tool's output has been read.
        File.Delete(file);
        return text;
    }

    /// <summary>
    /// Carries what the tests need from the seed: the three generated ids, the three container
    /// numbers and the customer name.
    /// </summary>
    private record Seeded(int InPassId, int OutPassId, int ReceiptId, string In1, string In2, string Out1, string Customer);

    // A depot (sign-in puts the first one in session), masters, an inward pass of two 20' boxes with its
    // receipt and a survey line with an image file, and an outward pass of one 40' box.
    private async Task<Seeded> SeedAsync()
    {
        using var scope = app.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
        // A depot is added only when the table is empty, so later runs reuse the existing one.
        if (!await db.ContainerDepots.AnyAsync())
            db.ContainerDepots.Add(new ContainerDepot { DepotName = "Main Depot", DisplayName = "Main Depot", Emailid = "d@x.in", City = "Chennai" });
        // The first six hex digits of a new Guid, upper-cased, go into every master name and the
        // image file name, so repeated runs never reuse a name.
        var tag = Guid.NewGuid().ToString("N")[..6].ToUpper();
        var customer = new Customer { CustName = "Cust " + tag, Emailid = "c@x.in" };
        db.Customers.Add(customer);
        // Saving here gives the customer its generated CustId, which the liner needs, and stores
        // any new depot before the depot query below.
        await db.SaveChangesAsync();
        // The depot is picked by DisplayName, falling back to DepotName, which is the same choice
        // the seed's own comment attributes to sign-in, so the passes land in the session's depot.
        var depotId = (await db.ContainerDepots.OrderBy(d => d.DisplayName ?? d.DepotName).FirstAsync()).DepotId;
        var liner = new Liner { LineName = "Line " + tag, AuthorId = "A", CustId = customer.CustId };
        var shipper = new Shipper { ShipperName = "Ship " + tag };
        var place = new Place { PlaceName = "Port " + tag, Description = "P" };
        var dest = new Destination { DestName = "Dest " + tag, Description = "D" };
        var trans = new Transporter { TransName = "Trans " + tag };
        // The two size-type lookups that follow throw if no row with that ISO name exists, so this
        // call must come first.
        await new CommonFunctions().SeedSizeAndTypesAsync(db);
        var s20 = await db.SizeAndTypes.FirstAsync(s => s.IsoName == "22G1");
        var s40 = await db.SizeAndTypes.FirstAsync(s => s.IsoName == "45G1");
        db.AddRange(liner, shipper, place, dest, trans);
        // This save assigns the generated ids of liner, shipper, place, destination and
        // transporter, which the passes below refer to.
        await db.SaveChangesAsync();

        // Random.Shared.Next excludes its upper bound, so the number always has seven digits; the
        // three prefixes keep the three container numbers distinct.
        var no = Random.Shared.Next(1000000, 9999999);
        var (in1, in2, out1) = ($"PRTU{no}", $"PRTV{no}", $"PRTW{no}");
        // Pass and receipt ids are set explicitly as the current maximum plus one; the int? cast
        // makes MaxAsync return null on an empty table, so the first id becomes 1, while a maximum
        // of 41 gives 42.
        int inPassId = (await db.Inwards.MaxAsync(i => (int?)i.InPassId) ?? 0) + 1;
        int outPassId = (await db.Outwards.MaxAsync(o => (int?)o.OutPassId) ?? 0) + 1;
        int receiptId = (await db.Receipts.MaxAsync(r => (int?)r.ReceiptId) ?? 0) + 1;
        db.Inwards.Add(new Inward { InPassId = inPassId, InPassDate = DateTime.Now, MoveId = 1, CustId = customer.CustId, LineId = liner.LineId, DepotId = depotId, VehicleNo = "TN01A1" });
        db.InTrans.AddRange(new InTran { InPassId = inPassId, ContainerNo = in1, SizeTypeId = s20.SizetypeId, Serial = 1 },
                            new InTran { InPassId = inPassId, ContainerNo = in2, SizeTypeId = s20.SizetypeId, Serial = 2 });
        // Tot20 = 2 matches the two 20' boxes on the inward pass; OutPassId 0 means the receipt
        // belongs to no outward pass.
        db.Receipts.Add(new Receipt { ReceiptId = receiptId, ReceiptDate = DateTime.Now, MoveType = "IN", CustId = customer.CustId, Tot20 = 2,
                                      AssValue = 2000, CGstAmt = 180, SGstAmt = 180, NettAmt = 2360, InPassId = inPassId, OutPassId = 0 });
        db.Outwards.Add(new Outward { OutPassId = outPassId, OutPassDate = DateTime.Now, CustId = customer.CustId, DestId = dest.DestId, LineId = liner.LineId,
                                      MoveId = 4, PlaceId = place.PlaceId, ShipperId = shipper.ShipperId, TransId = trans.TransId, VehicleNo = "TN02B2", DepotId = depotId });
        // The outward box points back to the seeded inward pass but carries its own container
        // number out1, which the outward PDF test searches for.
        db.OutTrans.Add(new OutTran { OutPassId = outPassId, InPassId = inPassId, ContainerNo = out1, SizeTypeId = s40.SizetypeId, SealNo = "SEAL01", Serial = 1 });
        // This survey item is kept in a variable because the image row needs its generated
        // SurveyItemId after the save.
        var item = new SurveyItem { ContainerNo = in1, InPassId = inPassId, CompId = "BRL", DamageId = "BT", RepairId = "AB", LocationId = "LB1N",
                                    UnitId = 1, Length = 2, Width = 1, Qty = 1, SerialNo = 1, CreatedOn = DateTime.Now, Remarks = "Dent on rail" };
        db.SurveyItems.AddRange(item, new SurveyItem { ContainerNo = in2, InPassId = inPassId, CompId = "BRL", DamageId = "BT", RepairId = "AB",
                                    LocationId = "DB1N", UnitId = 1, Length = 1, Width = 1, Qty = 1, SerialNo = 1, CreatedOn = DateTime.Now, Remarks = "Cut on door" });
        // Saving before the image row is added fills in item.SurveyItemId.
        await db.SaveChangesAsync();

        // A 1×1 PNG where the survey report looks for /files/... images.
        var dir = Path.Combine("/var/ZenbeRioData", "printing-tests");
        Directory.CreateDirectory(dir);
        await File.WriteAllBytesAsync(Path.Combine(dir, tag + ".png"), Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
        // ImagePath uses the /files/printing-tests/ path matching the folder the PNG was just
        // written to, with the same tag-based file name, so the report can find this exact file.
        db.SurveyImages.Add(new SurveyImage { SurveyItemId = item.SurveyItemId, CapturedOn = DateTime.Now, ImageFileName = tag + ".png",
                                              ImagePath = $"/files/printing-tests/{tag}.png", ImageSource = "Mobile" });
        await db.SaveChangesAsync();
        // The customer's generated name is returned because the inward PDF must print it.
        return new Seeded(inPassId, outPassId, receiptId, in1, in2, out1, customer.CustName);
    }
}
