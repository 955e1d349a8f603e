/*
 * Lists liners one page at a time, optionally filtered by a search term that is matched against
 * the name or the email. The edit and delete flags start as true in the constructor and are
 * replaced on each GET from the session's UserRole. The search term, page number and page size
 * come from the query string, and the page size is limited to 10, 20 or 50. TotalPages feeds the
 * Pagination object that the page renders.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Masters.Liners
{
    public class IndexModel : PageModel
    {
        private readonly ZenbeRio.Data.ZenbeRioDbContext _context;

        public IndexModel(ZenbeRio.Data.ZenbeRioDbContext context)
        {
            _context = context;

            CanDelete = true;
            CanEdit = true;
        }
        public bool CanDelete { get; set; }
        public bool CanEdit { get; set; }
        public IList<Liner> Liner { get; set; } = default!;

        [BindProperty(SupportsGet = true)]
        public string SearchTerm { get; set; }
        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; } = 1;
        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; } = 10;
        public int TotalPages { get; set; }
        public int PageCount { get; set; }
        public ViewModels.PaginationViewModel Pagination => new ViewModels.PaginationViewModel
        {
            PageNumber = this.PageNumber,
            TotalPages = this.TotalPages,
        };

        public async Task OnGetAsync()
        {
            var role = HttpContext.Session.GetString("UserRole") ?? "";
            CanDelete = Common.Security.RolePermission.CanDelete(role);
            CanEdit = Common.Security.RolePermission.CanEdit(role);
            // Any other size falls back to 10, so PageSize=25 shows 10 rows per page. Only this
            // local copy is corrected; the PageSize property keeps the requested value.
            var pageSize = PageSize switch
            {
                10 or 20 or 50 => PageSize,
                _ => 10
            };
            var query = _context.Liners.AsQueryable();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                query = query.Where(U => (U.LineName != null && U.LineName.Contains(SearchTerm)) || (U.EmailId != null && U.EmailId.Contains(SearchTerm)));
            }
            int totalRecords = await query.CountAsync();
            // The division rounds up: 23 matches at size 10 give 3 pages. No matches give 0, which
            // the next line raises to 1 so the pager always shows one page.
            TotalPages = (int)Math.Ceiling((double)totalRecords / pageSize);

            if (TotalPages == 0) TotalPages = 1;
            if (PageNumber < 1) PageNumber = 1;

            // Ordering by name before Skip keeps the rows on each page the same between requests.
            // Page 3 at size 10 skips 20 rows.
            Liner = await query.OrderBy(U => U.LineName).Skip((PageNumber - 1) * (pageSize)).Take(pageSize).ToListAsync();
        }

    }
}
