/*
 * Lists users with an optional name or email search and paging. The role stored in the session
 * decides the edit and delete flags the page shows. The page size is limited to a fixed set of
 * values, and the total page count is worked out from a count query before the requested page is
 * fetched.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Pages.ViewModels;

namespace ZenbeRio.Pages.Masters.Users
{
    public class IndexModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public IndexModel(ZenbeRioDbContext context)
        {
            _context = context;
            // These defaults hold until query-string binding overrides the bound properties.
            CanDelete = true;
            CanEdit = true;
            Users = new List<ZenbeRio.Data.Tables.User>();
            PageNumber = 1;
            PageSize = 10;
        }

        public bool CanDelete { get; set; }
        public bool CanEdit { get; set; }

        public IList<ZenbeRio.Data.Tables.User> Users { get;set; }

        [BindProperty(SupportsGet = true)]
        public string? SearchTerm { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; }

        public int TotalPages { get; set; }

        public PaginationViewModel Pagination => new PaginationViewModel
        {
            PageNumber = PageNumber,
            TotalPages = TotalPages
        };

        public async Task OnGetAsync()
        {
            // A missing session role becomes an empty string before the permission checks.
            var role = HttpContext.Session.GetString("UserRole") ?? "";
            CanDelete = ZenbeRio.Common.Security.RolePermission.CanDelete(role);
            CanEdit = ZenbeRio.Common.Security.RolePermission.CanEdit(role);
            int[] validPageSizes = { 10, 20, 50 };
            // An unsupported size falls back to 10, so PageSize=25 gives pages of 10.
            int pageSize = validPageSizes.Contains(PageSize) ? PageSize : 10;

            var query = _context.Users.AsQueryable();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Either field may match as a substring, and the null checks keep empty columns
                // out of the comparison.
                query = query.Where(U => 
                    (U.UserName != null && U.UserName.Contains(SearchTerm)) ||
                    (U.EmailId != null && U.EmailId.Contains(SearchTerm))                    
                );
            }

            var totalUsers = await query.CountAsync();
            // For example, 45 users at size 20 gives 2.25, rounded up to 3; zero users gives 0,
            // which the next line raises to 1.
            TotalPages = (int)Math.Ceiling(totalUsers / (double)pageSize);
            if (TotalPages == 0) TotalPages = 1;
            if (PageNumber < 1) PageNumber = 1;

            // Sorting by name keeps Skip and Take consistent between pages; page 3 at size 20
            // skips 40 rows.
            Users = await query.OrderBy(U => U.UserName)
                               .Skip((PageNumber - 1) * pageSize)
                               .Take(pageSize)
                               .ToListAsync();
        }
    }
}
