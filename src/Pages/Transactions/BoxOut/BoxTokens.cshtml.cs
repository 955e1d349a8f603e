/*
 * Lists, creates, edits and cancels box tokens for vehicles waiting inside, giving each new token
 * a serial that restarts every day. GET fills the line dropdown, loads the record named by EditId
 * into the form if one matches, then builds the filtered grid. POST validates the form and refuses
 * a second open token for the same vehicle. It then either updates a pending record or adds a new
 * one numbered from today's count. Success redirects with a TempData message, while failures
 * render the page again with the dropdown and grid rebuilt.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Transactions.BoxOut
{
    public class BoxTokensModel : PageModel
    {
        /// <summary>
        /// Starts empty so the view can enumerate it before LoadGrid runs, and stays empty on any
        /// path that skips LoadGrid.
        /// </summary>
        public System.Collections.Generic.List<BoxTokenViewModel> GridData { get; set; } = new System.Collections.Generic.List<BoxTokenViewModel>();
        private readonly ZenbeRioDbContext _context;

        public BoxTokensModel(ZenbeRioDbContext context)
        {
            _context = context;
        }

        [BindProperty(SupportsGet = true)]
        public string? ViewType { get; set; }

        [BindProperty(SupportsGet = true)]
        public DateTime? FromDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public DateTime? ToDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public int? LineId { get; set; }

        [BindProperty(SupportsGet = true)]
        public string? Search { get; set; }

        /// <summary>
        /// Comes from the query string and picks the record shown in the form; IsEditMode follows
        /// directly from it.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public long? EditId { get; set; }

        public bool IsEditMode => EditId.HasValue;

        /// <summary>
        /// Bound only on POST, since it has no SupportsGet; a BoxTokenId of zero means the post
        /// creates a new token rather than updating one.
        /// </summary>
        [BindProperty]
        public BoxToken BoxToken { get; set; } = new BoxToken();

        public async Task OnGetAsync()
        {
            await LoadLineList();

            if (EditId.HasValue)
            {
                var record = await _context.BoxTokens
                    .FirstOrDefaultAsync(x => x.BoxTokenId == EditId.Value);

                if (record != null)
                {
                    // If no row matches, the form stays blank and the page behaves as create.
                    BoxToken = record;
                }
            }

            await LoadGrid();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // Loaded before any branch because every path that returns Page() renders the
            // dropdown; redirects don't need it.
            await LoadLineList();

            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please fill all required fields.";
                // Page() renders without passing through OnGetAsync, so the grid has to be rebuilt
                // here.
                await LoadGrid();
                return Page();
            }

            // A token is open while it has no out-pass number and isn't cancelled. Excluding the
            // token's own id lets an edit keep its vehicle number without clashing with itself.
            bool pendingExists = await _context.BoxTokens
                .AnyAsync(x =>
                    x.VehicleNo == BoxToken.VehicleNo &&
                    x.BoxTokenId != BoxToken.BoxTokenId &&
                    x.OutPassNo == null &&
                    x.IsCancelled == false);

            if (pendingExists)
            {
                TempData["WarningMessage"] = "Vehicle already pending inside.";
                await LoadGrid();
                return Page();
            }

            // Update
            if (BoxToken.BoxTokenId > 0)
            {
                var existing = await _context.BoxTokens
                                .FirstOrDefaultAsync(x => x.BoxTokenId == BoxToken.BoxTokenId);

                if (existing == null)
                {
                    TempData["ErrorMessage"] = "Record not found.";
                    await LoadGrid();
                    return Page();
                }

                // Only PENDING rows can change; any other status is treated as completed.
                if (existing.Status != "PENDING")
                {
                    TempData["WarningMessage"] = "Completed entries cannot be edited.";
                    return RedirectToPage();
                }

                // Only these fields are copied, so the token number, date, serial, entry time and
                // status set at creation stay fixed.
                existing.VehicleNo = BoxToken.VehicleNo;
                existing.DriverName = BoxToken.DriverName;
                existing.DriverMobile = BoxToken.DriverMobile;
                existing.LineId = BoxToken.LineId;
                existing.Remarks = BoxToken.Remarks;
                existing.UserModifiedOn = DateTime.Now;

                await _context.SaveChangesAsync();

                TempData["SuccessMessage"] = "Entry updated successfully.";
                return RedirectToPage();
            }

            var today = DateTime.Today;
            // The count includes cancelled rows, because cancelling only sets a flag, so serials
            // continue past cancelled tokens. With four tokens already dated today the new one
            // gets serial 5 and a number ending in -005. From the thousandth token on, the suffix
            // grows to four digits.
            int count = await _context.BoxTokens
                .CountAsync(x => x.TokenDate == today);

            count++;

            BoxToken.TokenDate = today;
            BoxToken.TokenSlNo = count;
            BoxToken.TokenNo = today.ToString("ddMMyy") + "-" + count.ToString("000");
            BoxToken.EntryOn = DateTime.Now;
            BoxToken.Status = "PENDING";
            BoxToken.UserCreatedOn = DateTime.Now;

            _context.BoxTokens.Add(BoxToken);
            await _context.SaveChangesAsync();

            TempData["SuccessMessage"] = "Token created successfully.";
            return RedirectToPage();
        }

        private async Task LoadGrid()
        {
            // Cancelled rows never appear in the grid, whatever tab is chosen. Liner is included
            // so the line name can be projected.
            var query = _context.BoxTokens
                .AsNoTracking()
                .Include(x => x.Liner)
                .Where(x => x.IsCancelled == false)
                .AsQueryable();

            // Status Tab Filter
            if (ViewType == "pending")
            {
                query = query.Where(x => x.Status == "PENDING");
            }
            else if (ViewType == "today")
            {
                query = query.Where(x => x.TokenDate == DateTime.Today);
            }

            // Date Range
            if (FromDate.HasValue)
            {
                // Taking .Date means a FromDate carrying a time still covers its whole day. ToDate
                // is inclusive in the same way, because new tokens store TokenDate as a bare date.
                query = query.Where(x => x.TokenDate >= FromDate.Value.Date);
            }

            if (ToDate.HasValue)
            {
                query = query.Where(x => x.TokenDate <= ToDate.Value.Date);
            }

            // Line Filter
            if (LineId.HasValue)
            {
                query = query.Where(x => x.LineId == LineId.Value);
            }

            // Search
            if (!string.IsNullOrWhiteSpace(Search))
            {
                // Substring match, so a partial vehicle number finds every token containing it.
                query = query.Where(x => x.VehicleNo.Contains(Search));
            }

            // Newest entries come first. An open token measures its wait up to now and a closed
            // one up to its out-pass time, so a vehicle that entered 90 minutes ago and is still
            // inside shows 01:30.
            GridData = await query
                        .OrderByDescending(x => x.EntryOn)
                        .Select(x => new BoxTokenViewModel
                        {
                            BoxTokenId = x.BoxTokenId,
                            TokenNo = x.TokenNo,
                            EntryOn = x.EntryOn,
                            VehicleNo = x.VehicleNo,
                            DriverName = x.DriverName,
                            LineName = x.Liner != null ? x.Liner.LineName : "",
                            OutPassNo = x.OutPassNo,
                            Status = x.Status,
                            WaitingTime = WaitText(x.OutPassOn == null
                          ? DateTime.Now.Subtract(x.EntryOn)
                          : x.OutPassOn.Value.Subtract(x.EntryOn))
                        })
                        .ToListAsync();
        }

        // Whole hours, days included: a wait of a day and two hours reads 26:00.
        private static string WaitText(TimeSpan wait) => $"{(int)wait.TotalHours:00}:{wait:mm}";

        private async Task LoadLineList()
        {
            // Option values are LineId and the shown text is LineName, in name order.
            ViewData["LineList"] = new SelectList(
                await _context.Liners.OrderBy(x => x.LineName).ToListAsync(),
                "LineId",
                "LineName");
        }

        /// <summary>
        /// Deletion is soft: the row stays in the table with IsCancelled set, which keeps it in the
        /// daily serial count.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteAsync(long id)
        {
            var record = await _context.BoxTokens
                .FirstOrDefaultAsync(x => x.BoxTokenId == id);

            if (record == null)
            {
                TempData["ErrorMessage"] = "Record not found.";
                return RedirectToPage();
            }

            if (record.Status != "PENDING")
            {
                TempData["WarningMessage"] = "Completed entries cannot be deleted.";
                return RedirectToPage();
            }

            record.IsCancelled = true;
            record.UserModifiedOn = DateTime.Now;

            await _context.SaveChangesAsync();

            TempData["SuccessMessage"] = "Entry deleted successfully.";
            return RedirectToPage();
        }
    }

    /// <summary>
    /// One flattened grid row, with the line name resolved and the wait already formatted as text.
    /// </summary>
    public class BoxTokenViewModel
    {
        public long BoxTokenId { get; set; }
        public string TokenNo { get; set; } = string.Empty;
        public DateTime EntryOn { get; set; }
        public string VehicleNo { get; set; } = string.Empty;
        public string? DriverName { get; set; }
        public string? LineName { get; set; }
        public string? OutPassNo { get; set; }
        public string Status { get; set; } = string.Empty;
        /// <summary>
        /// Hours and minutes text produced by WaitText; hours may exceed 24.
        /// </summary>
        public string WaitingTime { get; set; } = string.Empty;
    }
}
