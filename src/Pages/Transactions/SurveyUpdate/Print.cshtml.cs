/*
 * Serves a container's damage survey as a downloadable PDF. OnGet takes the container number from
 * the request, finds its latest inward transaction, checks the depot held in the session, and
 * loads that visit's survey items with their lookup names and images. All of it is then passed to
 * SurveyPdf. Each failed check ends the request with a short plain-text message instead of a file.
 */
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using QuestPDF.Fluent;

namespace ZenbeRio.Pages.Transactions.SurveyUpdate
{
    public class SurveyPrintModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public SurveyPrintModel(ZenbeRioDbContext ctx)
        {
            _context = ctx;
        }

        /// <summary>
        /// SupportsGet lets a GET query string or route value fill ContainerNo; without one the
        /// empty default fails the whitespace check below.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public string ContainerNo { get; set; } = "";

        public async Task<IActionResult> OnGet()
        {
            if (string.IsNullOrWhiteSpace(ContainerNo))
                return Content("Invalid Container Number");

            // The four Include/ThenInclude pairs load the customer, liner, movement and places of
            // the inward record, so SurveyPdf can read them without further queries.
            var transaction = await _context.InTrans
                .Include(t => t.Inward)
                    .ThenInclude(i => i.Customer)
                .Include(t => t.Inward)
                    .ThenInclude(i => i.Liner)
                .Include(t => t.Inward)
                    .ThenInclude(i => i.Movement)
                .Include(t => t.Inward)
                    .ThenInclude(i => i.Places)
                .Where(t => t.ContainerNo == ContainerNo)
                .OrderByDescending(t => t.InTranId)
                .FirstOrDefaultAsync();

            // The newest InTrans row of the container number is its current visit.
            if (transaction == null)
                return Content("Container not found");

            var inward = transaction.Inward;
            if (inward == null)
                return Content("Inward record missing");
            // InPassId ties survey rows to this visit: survey rows with the same container number
            // but another InPassId, from other visits, are left out.
            int inPassId = inward.InPassId;

            // The depot comes from the session value DepotId, not from the request; a missing
            // value, zero or a negative value stops here.
            int? depotId = HttpContext.Session.GetInt32("DepotId");
            if (depotId == null || depotId <= 0)
                return Content("Depot not selected!");

            // Only name, city and zipcode are selected, since these are all the PDF header takes
            // from the depot.
            var dbDepot = await _context.ContainerDepots
                .Where(d => d.DepotId == depotId)
                .Select(d => new
                {
                    d.DepotName,
                    d.City,
                    d.Zipcode
                })
                .FirstOrDefaultAsync();

            if (dbDepot == null)
                return Content("Depot details not found");

            // ---------------- LOAD SURVEY ITEMS ---------------- //
            var items = await _context.SurveyItems
                .Where(s => s.InPassId == inPassId && s.ContainerNo == ContainerNo)
                .OrderBy(s => s.SerialNo)
                .Select(s => new SurveyPrintItem
                {
                    SurveyItemId = s.SurveyItemId,
                    SerialNo = s.SerialNo,
                    Location = s.LocationId ?? "",

                    Component = _context.Components
                        .Where(c => c.CompId == s.CompId)
                        .Select(c => c.CompName)
                        .First(),
                    Damage = _context.Damages
                        .Where(d => d.DamageId == s.DamageId)
                        .Select(d => d.DamageName)
                        .First(),
                    Repair = _context.Repairs
                        .Where(r => r.RepairId == s.RepairId)
                        .Select(r => r.RepairName)
                        .First(),

                    Responsibility = s.Responsibility,
                    Length = s.Length,
                    Width = s.Width,
                    Unit = _context.Units
                        .Where(u => u.UnitId == s.UnitId)
                        .Select(u => u.ShortName)
                        .First(),

                    Qty = s.Qty,
                    Remarks = s.Remarks
                })
                .ToListAsync();

            // ---------------- LOAD IMAGES (FAST) ---------------- //
            var surveyItemIds = items.Select(x => x.SurveyItemId).ToList();

            // One query fetches the images of every listed item at once, rather than one query per
            // item; soft-deleted images are excluded. With no items the id list is empty and no
            // images match.
            var allImages = await _context.SurveyImages
                .AsNoTracking()
                .Where(x => !x.IsDeleted && surveyItemIds.Contains(x.SurveyItemId))
                .OrderBy(x => x.CapturedOn)
                .ToListAsync();

            // Where keeps the CapturedOn order of allImages, so each item's images stay oldest
            // first.
            foreach (var item in items)
            {
                item.Images = allImages
                    .Where(x => x.SurveyItemId == item.SurveyItemId)
                    .ToList();
            }
            // ---------------- GENERATE PDF ---------------- //
            string imageStoragePath = OperatingSystem.IsWindows()
                ? @"D:\ZenbeRioData"
                : "/var/ZenbeRioData";

            // QuestPDF's GeneratePdf renders the document into a byte array in memory.
            var pdf = new SurveyPdf(
                dbDepot.DepotName,
                dbDepot.City,
                dbDepot.Zipcode,
                ContainerNo,
                inward,
                items,
                imageStoragePath
            ).GeneratePdf();

            // For container number X1 the download is named Survey-X1.pdf.
            return File(pdf, "application/pdf", $"Survey-{ContainerNo}.pdf");
        }
    }
}
