/*
 * Lists estimates newest first and turns a container number into a redirect to the Create page. On
 * GET with a container number, it looks up the highest gate-in pass id for that container, first
 * in SurveyItems and then in V_Inwards. It then opens the matching estimate, or starts a new one
 * for that container and pass. If neither source has the container, it sets a warning and falls
 * back to the list, filtered by InPassId when one is supplied. The delete handler removes an
 * estimate together with its items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Data.Views;

namespace ZenbeRio.Pages.Transactions.EstimatePrepare
{
    public class IndexModel : PageModel
    {
        /// <summary>
        /// The injected context is shared by both handlers, so each request works in a single unit
        /// of work.
        /// </summary>
        private readonly ZenbeRioDbContext _context;

        public IndexModel(ZenbeRioDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Bound from the query string but only written to the console in OnGetAsync; it does not
        /// filter the list.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int? EstimateId { get; set; }

        public string? Notification { get; set; }

        public List<Estimate> Estimates { get; set; } = new();

        [BindProperty]
        public Estimate Estimate { get; set; } = new();

        [BindProperty]
        public List<EstimateItem> EstimateItems { get; set; } = new();

        // OPTIONAL FILTER PARAMS
        [BindProperty(SupportsGet = true)]
        public string? ContainerNo { get; set; }

        /// <summary>
        /// Serves as a list filter, but a successful container lookup overwrites it before the
        /// redirect.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int? InPassId { get; set; }

        // ================= LOAD =================
        public async Task<IActionResult> OnGetAsync()
        {
            Console.WriteLine("EstimateId: " + EstimateId);

            IQueryable<Estimate> query = _context.Estimates.AsNoTracking();

            // 🔥 If container number provided → find InPassId

            if (!string.IsNullOrWhiteSpace(ContainerNo))
            {
                // The lookups compare this trimmed, upper-cased value with equality, so " abcd1234
                // " is searched as "ABCD1234".
                string cn = ContainerNo.Trim().ToUpper();

                // 1️⃣ Search in SurveyItems first
                var surveyInPassId = await _context.SurveyItems
                    .Where(x => x.ContainerNo == cn)
                    .OrderByDescending(x => x.InPassId)
                    .Select(x => x.InPassId)
                    .FirstOrDefaultAsync();

                // Descending order takes the highest pass id: if a container has passes 12 and 40,
                // then 40 is used. A null or 0 result means no survey row was found, so the code
                // goes on to V_Inwards.
                if (surveyInPassId != null && surveyInPassId != 0)
                {
                    InPassId = surveyInPassId;

                    // The estimate of this container on this gate-in pass is opened.
                    var existingEstimate =
                        await _context.Estimates
                            .FirstOrDefaultAsync(x => x.InPassId == InPassId && x.ContainerNo == cn);

                    // ✅ If Estimate exists → open with EstimateId
                    if (existingEstimate != null)
                    {
                        return RedirectToPage(
                            "/Transactions/EstimatePrepare/Create",
                            new { estimateId = existingEstimate.EstimateId }
                        );
                    }

                    // ✅ If NOT exists → open with ContainerNo + InPassId
                    return RedirectToPage(
                        "/Transactions/EstimatePrepare/Create",
                        new { containerNo = cn, inPassId = InPassId }
                    );
                }

                // 2️⃣ If not found, search in V_Inwards
                var inwardsInPassId = await _context.V_Inwards
                    .Where(x => x.ContainerNo == cn)
                    .OrderByDescending(x => x.InPassId)
                    .Select(x => x.InPassId)
                    .FirstOrDefaultAsync();

                // This fallback uses the same test as the survey lookup and leads to the same two
                // redirect targets.
                if (inwardsInPassId != null && inwardsInPassId != 0)
                {
                    InPassId = inwardsInPassId;

                    var existingEstimate =
                        await _context.Estimates
                            .FirstOrDefaultAsync(x => x.InPassId == InPassId && x.ContainerNo == cn);

                    if (existingEstimate != null)
                    {
                        return RedirectToPage(
                            "/Transactions/EstimatePrepare/Create",
                            new { estimateId = existingEstimate.EstimateId }
                        );
                    }

                    return RedirectToPage(
                        "/Transactions/EstimatePrepare/Create",
                        new { containerNo = cn, inPassId = InPassId }
                    );
                }

                // 3️⃣ If not found anywhere
                TempData["Warning"] = "Container not found in Survey or Inward";
            }

            // Optional filter by InPassId
            if (InPassId.HasValue && InPassId.Value > 0)
            {
                // Only a positive id filters. A missing, zero or negative id lists every estimate,
                // including after a failed container lookup.
                query = query.Where(x => x.InPassId == InPassId.Value);
            }

            Estimates = await query
                .OrderByDescending(x => x.EstimateDate)
                .ToListAsync();

            return Page();
        }

        // ================= DELETE =================
        public async Task<IActionResult> OnPostDeleteAsync(int id)
        {
            // Include loads the child items so that RemoveRange below has the tracked entities it
            // needs to delete.
            var estimate = await _context.Estimates
                .Include(x => x.EstimateItems)
                .FirstOrDefaultAsync(x => x.EstimateId == id);

            // An unknown id just reloads the page, with no message.
            if (estimate == null)
                return RedirectToPage();

            // Items are marked for removal together with the header, so one SaveChanges call
            // deletes both.
            _context.EstimateItems.RemoveRange(estimate.EstimateItems);
            _context.Estimates.Remove(estimate);

            await _context.SaveChangesAsync();

            return RedirectToPage();
        }
    }
}
