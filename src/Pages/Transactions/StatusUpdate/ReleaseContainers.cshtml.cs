/*
 * Lets a user find a container that is in stock under a do-not-lift hold and then release that
 * hold. A search post loads the newest matching InTran row and stores its id in the bound
 * InTranId, which the form posts back. The save post needs that id and a confirmation other than
 * "No"; it reloads the row, clears the hold, stamps the time and remarks, then redirects.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using Microsoft.EntityFrameworkCore;

namespace ZenbeRio.Pages.Transactions.StatusUpdate
{
    public class ReleaseContainersModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        /// <summary>
        /// Bound but exempt from validation; save goes ahead for any posted value except exactly
        /// "No".
        /// </summary>
        [BindProperty, ValidateNever]
        public string ReleaseLift { get; set; } = "No";

        public ReleaseContainersModel(ZenbeRioDbContext context)
        {
            _context = context;
        }

        #region ========================= BIND PROPERTIES =========================

        [BindProperty]
        public string? SearchContainerNo { get; set; }

        /// <summary>
        /// Not bound, so it is filled only by a search post and is null during save.
        /// </summary>
        public InTran? InTranRecord { get; set; }

        /// <summary>
        /// Carries the row chosen by search across posts; 0 means nothing has been loaded.
        /// </summary>
        [BindProperty]
        public int InTranId { get; set; }

        [BindProperty]
        public string? Remarks { get; set; }

        #endregion ====================== END BIND PROPERTIES =========================

        #region ========================= SEARCH CONTAINER =========================

        public async Task<IActionResult> OnPostSearch()
        {
            if (string.IsNullOrWhiteSpace(SearchContainerNo))
            {
                TempData["Warning"] = "Enter a container number.";
                return Page();
            }

            // " abcu1234567 " becomes "ABCU1234567"; the query compares this exactly against
            // stored ContainerNo.
            string cno = SearchContainerNo.Trim().ToUpper();

            // A null OutPassId counts as 0, meaning not yet gated out; if several rows match, the
            // highest InTranId wins.
            InTranRecord = await _context.InTrans
                .OrderByDescending(t => t.InTranId)
                .FirstOrDefaultAsync(t => t.ContainerNo == cno
                                       && (t.OutPassId ?? 0) == 0
                                       && t.DontLift == "Yes");

            if (InTranRecord == null)
            {
                TempData["Warning"] = $"Container {cno} is not under Do not lift or not in current stock.";
                return Page();
            }

            InTranId = InTranRecord.InTranId;
            // Resets the confirmation so every release needs a fresh Yes.
            ReleaseLift = "No";

            return Page();
        }

        #endregion ===================== END SEARCH CONTAINER =========================

        #region ========================= SAVE RECORD =========================

        public async Task<IActionResult> OnPostSaveAsync()
        {
            if (InTranId == 0)
            {
                TempData["Warning"] = "Record not loaded.";
                return Page();
            }

            if (ReleaseLift == "No")
            {
                TempData["Warning"] = "Please confirm release by selecting Yes.";
                return Page();
            }

            // Reloaded by id instead of trusting posted data, with the search's OutPassId and
            // DontLift checks again, so a record already released or gated out is not updated.
            var record = await _context.InTrans.FirstOrDefaultAsync(t => t.InTranId == InTranId
                                                                    && (t.OutPassId ?? 0) == 0
                                                                    && t.DontLift == "Yes");

            if (record == null)
            {
                TempData["Warning"] = "Container record not found.";
                return Page();
            }

            record.DontLift = "No";
            // Server local time, not UTC.
            record.DontLiftOff = DateTime.Now;
            record.LORemarks = Remarks;

            await _context.SaveChangesAsync();

            TempData["Success"] = "Container released successfully. Lift is now allowed.";
            // Redirects so a refresh cannot resend the save; TempData carries the message across.
            return RedirectToPage();
        }

        #endregion ===================== END SAVE RECORD =========================
    }
}
