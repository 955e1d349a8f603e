/*
 * Builds printable PDFs from the database: an inward or outward gate pass of one depot, and the
 * receipt raised for a pass. Each method reads its data without tracking and stops early when a
 * required row is missing. It then hands only plain strings to a QuestPDF document: GatePassPdf
 * for both kinds of pass, and ReceiptPdf for the receipt. GatePassPdf takes two label/value lists
 * for its side-by-side blocks, an array of column headings and one string array per container, so
 * the two pass methods differ only in what they query and which fields they list. Address and
 * Words are helpers shared by these builders.
 */
using Microsoft.EntityFrameworkCore;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Printing
{
    /// <summary>
    /// Loads a gate pass (or a receipt) of the given depot and renders it as a PDF. Gives null when
    /// the pass, receipt or depot is not found, which the caller turns into 404.
    /// </summary>
    public class GatePassPdfGenerator
    {
        /// <summary>
        /// Scoped like the generator itself in the service setup, so each request works with its
        /// own context.
        /// </summary>
        private readonly ZenbeRioDbContext _context;

        public GatePassPdfGenerator(ZenbeRioDbContext context)
        {
            _context = context;
        }

        public async Task<byte[]?> GenerateInwardPdfAsync(int id, int depotId)
        {
            // The filter includes DepotId, so a pass number that belongs to another depot gives
            // null, just as a missing pass does.
            var pass = await _context.Inwards.AsNoTracking()
                .Include(i => i.Customer).Include(i => i.Liner).Include(i => i.Shipper)
                .Include(i => i.Movement).Include(i => i.Places).Include(i => i.Vessel)
                .Include(i => i.Transporter).Include(i => i.Driver)
                .FirstOrDefaultAsync(i => i.InPassId == id && i.DepotId == depotId);
            // The depot row supplies the letterhead, so a missing depot also gives null, even when
            // the pass exists.
            var depot = await _context.ContainerDepots.FindAsync(depotId);
            if (pass == null || depot == null)
                return null;

            // This is a left join: DefaultIfEmpty keeps a container whose SizeTypeId has no
            // SizeAndTypes row, and its size/type cell then prints blank. Ordering by InTranId
            // keeps the table in entry order. Rows are filtered by pass id alone, because the pass
            // was already matched to the depot above.
            var rows = await (from t in _context.InTrans
                              join s in _context.SizeAndTypes on t.SizeTypeId equals s.SizetypeId into st
                              from s in st.DefaultIfEmpty()
                              where t.InPassId == id
                              orderby t.InTranId
                              select new { t, s.SizeType }).ToListAsync();

            // The first array fills the left block and the second fills the right block. "Vessel /
            // Voyage" joins two values that may be null, so a pass with neither prints a single
            // space. The Mfg cell is always built as month/year text, so when both parts are null
            // it prints a lone slash. Each row array must list its cells in the same order as the
            // eight headings.
            return new GatePassPdf(depot, "INWARD GATE PASS",
                new[]
                {
                    ("Pass No", pass.InPassId.ToString()), ("Date", pass.InPassDate.ToString("dd-MM-yyyy HH:mm")),
                    ("Vehicle No", pass.VehicleNo), ("Driver", pass.Driver?.DriverName), ("Driver Contact", pass.DriverContact),
                    ("Transporter", pass.Transporter?.TransName), ("Movement", pass.Movement?.MoveName),
                    ("From Place", pass.Places?.PlaceName),
                },
                new[]
                {
                    ("Shipping Line", pass.Liner?.LineName), ("Customer", pass.Customer?.CustName),
                    ("Shipper", pass.Shipper?.ShipperName), ("Vessel / Voyage", $"{pass.Vessel?.VesselName} {pass.VoyageNo}"),
                    ("BL No", pass.BLNo), ("DO No", pass.DoNumber), ("Cargo", pass.CargoDesc), ("Payment", pass.PayMode),
                },
                new[] { "Container No", "Size/Type", "Gross Wt", "Tare Wt", "Mfg", "Grade", "Location", "Remarks" },
                rows.Select(x => new[] { x.t.ContainerNo, x.SizeType, x.t.GrossWt?.ToString(), x.t.TareWt?.ToString(),
                                         $"{x.t.MfgMonth}/{x.t.MfgYear}", x.t.Grade, x.t.Location, x.t.Remarks }).ToList()).GeneratePdf();
        }

        public async Task<byte[]?> GenerateOutwardPdfAsync(int id, int depotId)
        {
            // Mirrors the inward query on Outwards, adding Destination, and it is again limited to
            // the given depot.
            var pass = await _context.Outwards.AsNoTracking()
                .Include(o => o.Customer).Include(o => o.Liner).Include(o => o.Shipper)
                .Include(o => o.Movement).Include(o => o.Places).Include(o => o.Destination).Include(o => o.Vessel)
                .Include(o => o.Transporter).Include(o => o.Driver)
                .FirstOrDefaultAsync(o => o.OutPassId == id && o.DepotId == depotId);
            var depot = await _context.ContainerDepots.FindAsync(depotId);
            if (pass == null || depot == null)
                return null;

            // The same left join as the inward rows, so a container with an unknown size type
            // still appears.
            var rows = await (from t in _context.OutTrans
                              join s in _context.SizeAndTypes on t.SizeTypeId equals s.SizetypeId into st
                              from s in st.DefaultIfEmpty()
                              where t.OutPassId == id
                              orderby t.OutTranId
                              select new { t, s.SizeType }).ToListAsync();

            // The six headings line up with the six cells built for each row, so a column added to
            // one array has to be added to the other.
            return new GatePassPdf(depot, "OUTWARD GATE PASS",
                new[]
                {
                    ("Pass No", pass.OutPassId.ToString()), ("Date", pass.OutPassDate.ToString("dd-MM-yyyy HH:mm")),
                    ("Vehicle No", pass.VehicleNo), ("Driver", pass.Driver?.DriverName), ("Driver Contact", pass.DriverContact),
                    ("Transporter", pass.Transporter?.TransName), ("Movement", pass.Movement?.MoveName),
                    ("Booking No", pass.BookingNo),
                },
                new[]
                {
                    ("Shipping Line", pass.Liner?.LineName), ("Customer", pass.Customer?.CustName),
                    ("Shipper", pass.Shipper?.ShipperName), ("Vessel / Voyage", $"{pass.Vessel?.VesselName} {pass.VoyageNo}"),
                    ("Place", pass.Places?.PlaceName), ("Destination", pass.Destination?.DestName),
                    ("Cargo", pass.CargoDesc), ("Payment", pass.PayMode),
                },
                new[] { "Container No", "Size/Type", "Seal No", "Payload", "Status", "Remarks" },
                rows.Select(x => new[] { x.t.ContainerNo, x.SizeType, x.t.SealNo, x.t.PayLoad.ToString(), x.t.Status, x.t.Remarks }).ToList())
                .GeneratePdf();
        }

        /// <summary>The receipt a gate pass made, with the containers of that pass split by length.</summary>
        public async Task<byte[]?> GenerateReceiptPdfAsync(int id, int depotId)
        {
            var receipt = await _context.Receipts.AsNoTracking().FirstOrDefaultAsync(r => r.ReceiptId == id);
            // The depot is read here only for the name, address, email and GST number printed on
            // the receipt.
            var depot = await _context.ContainerDepots.FindAsync(depotId);
            if (receipt == null || depot == null)
                return null;

            // The customer may be missing; every customer field below then falls back to empty
            // text, and Address drops the null parts.
            var customer = await _context.Customers.FindAsync(receipt.CustId);
            // A MoveType of exactly "IN" reads the inward containers by InPassId; any other value
            // reads the outward ones by OutPassId. These joins are inner joins, so a container
            // whose size type is not found is left off the receipt.
            var containers = receipt.MoveType == "IN"
                ? await (from t in _context.InTrans join s in _context.SizeAndTypes on t.SizeTypeId equals s.SizetypeId
                         where t.InPassId == receipt.InPassId select new { t.ContainerNo, s.InLength }).ToListAsync()
                : await (from t in _context.OutTrans join s in _context.SizeAndTypes on t.SizeTypeId equals s.SizetypeId
                         where t.OutPassId == receipt.OutPassId select new { t.ContainerNo, s.InLength }).ToListAsync();
            // The preparer is the user who created the pass behind the receipt. When no such pass
            // exists, FirstOrDefaultAsync gives null, which prints as empty.
            var preparedBy = receipt.MoveType == "IN"
                ? await _context.Inwards.Where(i => i.InPassId == receipt.InPassId).Select(i => i.UserCreated).FirstOrDefaultAsync()
                : await _context.Outwards.Where(o => o.OutPassId == receipt.OutPassId).Select(o => o.UserCreated).FirstOrDefaultAsync();

            // Amounts below 1 print as "Zero Only". For larger amounts the cast to long drops any
            // fraction, so 1250.75 becomes "One Thousand Two Hundred Fifty Only". A container
            // counts as 20-foot when its InLength contains "20". It counts as 40-foot only when
            // InLength contains "40" but not "20", and a length with neither goes in no list. A
            // null container number is listed as empty text.
            return new ReceiptPdf(new ReceiptPrintModel
            {
                DepotName = depot.DisplayName,
                DepotAddress = Address(depot.Depotadd01, depot.Depotadd02, depot.Depotadd03, depot.City, depot.Zipcode),
                DepotEmail = depot.Emailid,
                DepotGST = depot.Gstno ?? "",
                CustomerName = customer?.CustName ?? "",
                CustomerAddress = Address(customer?.Custadd01, customer?.Custadd02, customer?.Custadd03, customer?.City, customer?.Zipcode),
                CustomerGST = customer?.Gstno ?? "",
                AmountInWords = (receipt.NettAmt >= 1 ? Words((long)receipt.NettAmt) : "Zero") + " Only",
                PreparedBy = preparedBy ?? "",
                Cont20s = containers.Where(c => c.InLength.Contains("20")).Select(c => c.ContainerNo ?? "").ToList(),
                Cont40s = containers.Where(c => !c.InLength.Contains("20") && c.InLength.Contains("40")).Select(c => c.ContainerNo ?? "").ToList(),
                Receipt = receipt
            }).GeneratePdf();
        }

        /// <summary>
        /// Joins the non-blank parts with a comma and a space, so ("A", null, " ", "B") gives "A,
        /// B", and all-blank parts give an empty string. It is internal so that the GatePassPdf
        /// letterhead can build its address the same way.
        /// </summary>
        internal static string Address(params string?[] parts) => string.Join(", ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));

        // Indian numbering: crore, lakh, thousand, hundred.
        private static string Words(long n)
        {
            string[] ones = { "", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve",
                              "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
            string[] tens = { "", "", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };
            // Below 20 the value indexes ones directly, so 0 gives an empty string; the receipt
            // caller therefore handles amounts under 1 itself.
            if (n < 20) return ones[n];
            // Trim removes the trailing space that an exact ten would leave, so 40 gives "Forty"
            // and 47 gives "Forty Seven".
            if (n < 100) return (tens[n / 10] + " " + ones[n % 10]).Trim();
            if (n < 1000) return (ones[n / 100] + " Hundred " + Words(n % 100)).Trim();
            // Each band recurses on the quotient for its multiplier and on the remainder. For
            // example, 250000 becomes Words(2) + " Lakh " + Words(50000), which gives "Two Lakh
            // Fifty Thousand".
            if (n < 100000) return (Words(n / 1000) + " Thousand " + Words(n % 1000)).Trim();
            if (n < 10000000) return (Words(n / 100000) + " Lakh " + Words(n % 100000)).Trim();
            // Quotients of 100 crore or more recurse through the lower bands, so 12000000000 reads
            // "One Thousand Two Hundred Crore".
            return (Words(n / 10000000) + " Crore " + Words(n % 10000000)).Trim();
        }
    }

    /// <summary>
    /// A gate pass on one A5 landscape page: depot letterhead, the pass and its parties side by
    /// side, the containers as a table and the signature lines.
    /// </summary>
    internal class GatePassPdf : IDocument
    {
        private readonly ContainerDepot _depot;
        private readonly string _title;
        /// <summary>
        /// Label/value pairs for the left (pass) block and the right (parties) block, printed in
        /// array order.
        /// </summary>
        private readonly (string Label, string? Value)[] _pass, _parties;
        private readonly string[] _heads;
        /// <summary>
        /// One string array per container, laid out cell by cell under _heads; its length should
        /// match _heads for the columns to line up.
        /// </summary>
        private readonly List<string?[]> _rows;

        public GatePassPdf(ContainerDepot depot, string title, (string, string?)[] pass, (string, string?)[] parties, string[] heads, List<string?[]> rows)
        {
            _depot = depot;
            _title = title;
            _pass = pass;
            _parties = parties;
            _heads = heads;
            _rows = rows;
        }

        /// <summary>
        /// The title passed in also names the PDF in its metadata.
        /// </summary>
        public DocumentMetadata GetMetadata() => new DocumentMetadata { Title = _title };

        public void Compose(IDocumentContainer container)
        {
            container.Page(page =>
            {
                page.Size(PageSizes.A5.Landscape());
                page.Margin(15);
                // Text is 8 points unless a call sets its own size, as the depot name (13) and the
                // title (11) do.
                page.DefaultTextStyle(x => x.FontSize(8));

                // QuestPDF repeats the header on every page, so a long container list that runs
                // onto more pages keeps the letterhead and title.
                page.Header().BorderBottom(1).PaddingBottom(4).Column(col =>
                {
                    col.Item().AlignCenter().Text(_depot.DisplayName).FontSize(13).Bold();
                    col.Item().AlignCenter().Text(GatePassPdfGenerator.Address(_depot.Depotadd01, _depot.Depotadd02, _depot.Depotadd03, _depot.City, _depot.Zipcode));
                    col.Item().AlignCenter().Text("GST: " + _depot.Gstno);
                    col.Item().PaddingTop(3).AlignCenter().Text(_title).FontSize(11).Bold();
                });

                page.Content().PaddingTop(6).Column(col =>
                {
                    col.Item().Border(1).Padding(5).Row(row =>
                    {
                        // Two blocks of equal width with a fixed 10-point gap between them.
                        row.RelativeItem().Column(c => Fields(c, _pass));
                        row.ConstantItem(10);
                        row.RelativeItem().Column(c => Fields(c, _parties));
                    });

                    // Containers: the number column is twice as wide as the others.
                    col.Item().PaddingTop(6).Border(1).Column(table =>
                    {
                        // The heading row and every data row use the same weights (2 for the first
                        // column, 1 for each other), and that keeps their columns aligned.
                        table.Item().Background(Colors.Grey.Lighten3).BorderBottom(1).Padding(3).Row(r =>
                        {
                            for (int i = 0; i < _heads.Length; i++)
                                r.RelativeItem(i == 0 ? 2 : 1).Text(_heads[i]).Bold();
                        });
                        // Each container is its own column item, so a long list can break across
                        // pages between rows.
                        foreach (var cells in _rows)
                            table.Item().Padding(3).Row(r =>
                            {
                                for (int i = 0; i < cells.Length; i++)
                                    r.RelativeItem(i == 0 ? 2 : 1).Text(cells[i]);
                            });
                    });
                    // Counts the row arrays passed in, one per container read for the pass.
                    col.Item().PaddingTop(3).Text($"Total containers : {_rows.Count}").SemiBold();

                    // Three equal signature blocks 30 points below the table, each a horizontal
                    // rule with its label centred under it.
                    col.Item().PaddingTop(30).Row(row =>
                    {
                        foreach (var sign in new[] { "Driver", "Security", "Authorised Signatory" })
                        {
                            row.RelativeItem().Column(c =>
                            {
                                c.Item().PaddingLeft(10).PaddingRight(10).LineHorizontal(1);
                                c.Item().AlignCenter().Text(sign);
                            });
                        }
                    });
                });

                page.Footer().Row(r =>
                {
                    // This is the server's local time at printing, not the pass date.
                    r.RelativeItem().Text("Printed on " + DateTime.Now.ToString("dd-MM-yyyy HH:mm")).FontColor(Colors.Grey.Darken1);
                    // The page number and page total are filled in at render time, so the footer
                    // reads, for example, "Page 1 of 2".
                    r.RelativeItem().AlignRight().Text(t =>
                    {
                        t.Span("Page ");
                        t.CurrentPageNumber();
                        t.Span(" of ");
                        t.TotalPages();
                    });
                });
            });
        }

        /// <summary>
        /// Each pair becomes one row: the label and " :" sit in a fixed 80-point column and the
        /// value takes the rest, so values in a block all start at the same x position.
        /// </summary>
        private static void Fields(ColumnDescriptor col, (string Label, string? Value)[] fields)
        {
            foreach (var (label, value) in fields)
                col.Item().Row(r =>
                {
                    r.ConstantItem(80).Text(label + " :").SemiBold();
                    r.RelativeItem().Text(value);
                });
        }
    }
}
