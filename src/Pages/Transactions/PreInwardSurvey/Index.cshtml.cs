/*
 * Lists pre-inward surveys with filtering and paging, and handles cancelling a survey. GET reads
 * the search term, status, page number and page size from the query string. It first counts the
 * matching headers so the page number can be clamped, then loads one page newest first. It then
 * runs a second query that counts non-deleted images per survey for just the surveys on that page.
 * The cancel handler marks a survey Cancelled unless it is Linked, then redirects back to the
 * list.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Transactions.PreInwardSurvey
{
    public class IndexModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public IndexModel(ZenbeRioDbContext context)
        {
            _context = context;
        }

        [BindProperty(SupportsGet = true)]
        public string? SearchTerm { get; set; }

        [BindProperty(SupportsGet = true)]
        public string? Status { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; } = 1;

        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; } = 10;

        public List<SurveyHeader> Records { get; set; } = new();
        public int TotalRecords { get; set; }
        public Dictionary<int, int> ImageCounts { get; set; } = new();

        /// <summary>
        /// With no records this is still 1, so page clamping never gets an upper bound below 1. For
        /// example, 25 records at size 10 gives ceiling(2.5) = 3 pages.
        /// </summary>
        public int TotalPages => Math.Max(1, (int)Math.Ceiling(TotalRecords / (double)PageSize));

        public async Task OnGetAsync()
        {
            // Any page size other than 10, 20, 50 or 100 falls back to 10, which keeps the
            // division in TotalPages away from zero.
            PageSize = PageSize is 10 or 20 or 50 or 100 ? PageSize : 10;

            var query = _context.SurveyHeaders
                .AsNoTracking()
                .Include(x => x.SizeType)
                .Include(x => x.SurveyItems)
                .AsQueryable();

            if (!string.IsNullOrWhiteSpace(SearchTerm))
            {
                var term = SearchTerm.Trim();
                // This is a substring match on the container number, on the in-pass id as text
                // (only when it has a value), or on the surveyor name.
                query = query.Where(x =>
                    x.ContainerNo.Contains(term) ||
                    (x.InPassId.HasValue && x.InPassId.ToString()!.Contains(term)) ||
                    x.Surveyor.Contains(term));
            }

            if (!string.IsNullOrWhiteSpace(Status))
                query = query.Where(x => x.Status == Status);

            TotalRecords = await query.CountAsync();
            // The clamp must follow the count. For example, a requested page 9 with 3 total pages
            // becomes page 3, and page 0 becomes page 1.
            PageNumber = Math.Clamp(PageNumber, 1, TotalPages);

            Records = await query
                .OrderByDescending(x => x.SurveyDate)
                .Skip((PageNumber - 1) * PageSize)
                .Take(PageSize)
                .ToListAsync();

            var ids = Records.Select(x => x.SurveyId).ToList();
            // Surveys with no live images get no key in this dictionary, so readers must treat a
            // missing id as zero.
            ImageCounts = await _context.SurveyImages
                .AsNoTracking()
                .Where(x => !x.IsDeleted && x.SurveyItem != null && x.SurveyItem.SurveyId.HasValue && ids.Contains(x.SurveyItem.SurveyId.Value))
                .GroupBy(x => x.SurveyItem!.SurveyId!.Value)
                .ToDictionaryAsync(x => x.Key, x => x.Count());
        }

        public async Task<IActionResult> OnPostCancelAsync(int surveyId)
        {
            var record = await _context.SurveyHeaders.FindAsync(surveyId);
            if (record == null) return NotFound();
            // Any status other than Linked can be cancelled, including one already Cancelled. In
            // that case the canceller and time are overwritten.
            if (record.Status == "Linked") return BadRequest("A linked survey cannot be cancelled.");

            record.Status = "Cancelled";
            record.CancelledBy = HttpContext.Session.GetString("UserName") ?? "System";
            record.CancelledOn = DateTime.Now;
            await _context.SaveChangesAsync();
            // The message is kept in TempData so it survives the redirect back to the list.
            TempData["Success"] = "Survey cancelled.";
            return RedirectToPage();
        }
    }
}
