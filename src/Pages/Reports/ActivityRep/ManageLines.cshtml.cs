/*
 * Lists the lines (Liner rows) ten per page, with an optional search term matched against name,
 * AuthorId, contact number and email. OnGetAsync counts the filtered rows first, clamps the
 * requested page, and then loads that page ordered by LineName.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Reports.ActivityRep
{
    public class ManageLinesModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public ManageLinesModel(ZenbeRioDbContext context)
        {
            _context = context;
        }

        // ----------------------------
        // Bind search term properly
        // ----------------------------
        [BindProperty(SupportsGet = true)]
        public string? SearchTerm { get; set; }

        // -------------------------
        // Pagination
        // -------------------------
        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; } = 1;

        public int PageSize { get; } = 10;
        public int TotalRecords { get; set; }
        /// <summary>
        /// For example, 23 records give ceil(2.3) = 3 pages.
        /// </summary>
        public int TotalPages =>
            (int)Math.Ceiling((double)TotalRecords / PageSize);

        public List<Liner> Liners { get; set; } = new();

        // -------------------------
        // Load Data
        // -------------------------
        public async Task OnGetAsync()
        {
            var query = _context.Liners.AsNoTracking();

            // AND OR conditions
            if (!string.IsNullOrWhiteSpace(SearchTerm))
            {
                string search = SearchTerm.Trim();

                // A row matches if any of the four non-null fields contains the trimmed term.
                query = query.Where(l =>
                    (l.LineName != null && l.LineName.Contains(search)) ||
                    (l.AuthorId != null && l.AuthorId.Contains(search)) ||
                    (l.ContactNo != null && l.ContactNo.Contains(search)) ||
                    (l.EmailId != null && l.EmailId.Contains(search))
                );
            }

            //Total Count
            TotalRecords = await query.CountAsync();

            // Clamping happens after the count so that an out-of-range page shows the last page,
            // and an empty result shows page 1.
            PageNumber = Math.Clamp(PageNumber, 1, Math.Max(1, TotalPages));


            // Sorting by LineName before Skip/Take keeps the page boundaries consistent between
            // requests.
            Liners = await query
                .OrderBy(l => l.LineName)
                .Skip((PageNumber - 1) * PageSize)
                .Take(PageSize)
                .ToListAsync();
        }
    }
}
