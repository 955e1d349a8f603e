/*
 * Serves the size-and-type list page. Each GET reads the user's role from session to set the edit
 * and delete flags, seeds the table through a shared helper, then filters by SearchTerm, counts,
 * pages and sorts the rows. The view gets the current page and a pagination model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Common.Security;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Pages.Functions;
using ZenbeRio.Pages.ViewModels;

namespace ZenbeRio.Pages.Masters.SizeAndTypes
{
    public class IndexModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public IndexModel(ZenbeRioDbContext context)
        {
            _context = context;
            // These are only defaults: PageNumber and PageSize are bound from the query string on
            // GET and override them, while OnGetAsync recomputes both flags from the role.
            CanDelete = true;
            CanEdit = true;
            PageNumber = 1;
            PageSize = 10;
        }

        public bool CanDelete { get; set; }
        public bool CanEdit { get; set; }
        public IList<SizeAndType> SizeAndType { get; set; } = default!;

        [BindProperty(SupportsGet = true)]
        public string? SearchTerm { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; }

        public int TotalPages { get; set; }

        /// <summary>
        /// A new model is built on every access, so it only shows real values after OnGetAsync has
        /// set PageNumber and TotalPages.
        /// </summary>
        public PaginationViewModel Pagination => new PaginationViewModel
        {
            PageNumber = PageNumber,
            TotalPages = TotalPages
        };


        public async Task OnGetAsync()
        {
            // A missing session role becomes an empty string before it is passed to
            // RolePermission.
            var userRole = HttpContext.Session.GetString("UserRole") ?? "";
            CanDelete = RolePermission.CanDelete(userRole);
            CanEdit = RolePermission.CanEdit(userRole);

            // Seed data if needed
            var commonFunctions = new CommonFunctions();
            // Seeding runs before any read, so the count and the page below include the seeded
            // rows.
            await commonFunctions.SeedSizeAndTypesAsync(_context);
            int totalCount;

            // 1. Get initial data for dropdown (reload cache scenario)
            var initialData = await _context.SizeAndTypes.ToListAsync();
            // The full table is held here only briefly; the paged list replaces it at the end of
            // the method.
            SizeAndType = initialData;

            // 2. Validate PageSize dynamically
            // Suppose user selects "20" → valid
            // Suppose user selects "110" → invalid, default to 10
            bool isValidPageSize;
            // Only 10, 20 and 50 are accepted. Zero or a negative value also falls back to 10,
            // which keeps the division in the page count from dividing by zero.
            switch (PageSize)
            {
                case 10:
                case 20:
                case 50:
                    isValidPageSize = true;
                    break;
                default:
                    isValidPageSize = false;
                    break;
            }

            // Use validated pageSize for query
            int pageSize = isValidPageSize ? PageSize : 10;


            // 3. Build base query
            IQueryable<SizeAndType> query = _context.SizeAndTypes.AsQueryable();

            // 3a. Apply search filter
            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // The null checks skip rows whose SizeType or IsoName is missing, so a row matches
                // on whichever field has a value.
                query = query.Where(U => (U.SizeType != null && U.SizeType.Contains(SearchTerm)) || (U.IsoName != null && U.IsoName.Contains(SearchTerm)));
            }

            // 4. Determine total count and total pages
            totalCount = await query.CountAsync();
            // For example, 23 matching rows at page size 10 gives 2.3, which is rounded up to 3
            // pages.
            TotalPages = (int)Math.Ceiling((double)totalCount / pageSize);
            // An empty result gives 0 pages, which is raised to 1 so the pager still shows a
            // single page.
            if (TotalPages == 0) TotalPages = 1;

            // 5. Validate current PageNumber
            if (PageNumber < 1) PageNumber = 1;

            // 6. Fetch paged & filtered data
            var pagedList = await query
            .OrderBy(U => U.SizeType)
            .Skip((PageNumber - 1) * pageSize)
            .Take(pageSize)
            .ToListAsync();

            // 7. Assign to property
            SizeAndType = pagedList;
        }

    }
}
