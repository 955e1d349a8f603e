/*
 * Builds the paged, searchable list of voyages. The edit and delete flags come from the role
 * string held in session. The query leaves out voyages whose number is empty or "nil", and can
 * narrow the list to vessel names or voyage numbers that contain the search term. It counts the
 * matches to set TotalPages and then loads one page ordered by voyage number. Pagination gives the
 * view the current page number and the page count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Pages.ViewModels;
using ZenbeRio.Common.Security;
using Microsoft.AspNetCore.Http;

namespace ZenbeRio.Pages.Masters.Voyages
{
    public class IndexModel : PageModel
    {
        private readonly ZenbeRio.Data.ZenbeRioDbContext _context;


        public IndexModel(ZenbeRio.Data.ZenbeRioDbContext context)
        {
            _context = context;
            CanDelete = true;
            CanEdit = true;
            PageNumber = 1;
            PageSize = 10;
        }
        public bool CanDelete { get; set; }
        public bool CanEdit { get; set; }
        
        public IList<VesselVoy> VesselVoy { get; set; } = default!;
        [BindProperty(SupportsGet = true)]
        public string? SearchTerm { get; set; }
        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; } = 1;

        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; } = 10;
        public int TotalPages { get; set; }
        public PaginationViewModel Pagination => new PaginationViewModel
        {
            PageNumber = this.PageNumber,
            TotalPages = this.TotalPages
        };
        public async Task OnGetAsync()
        {
            var role = HttpContext.Session.GetString("UserRole") ?? "";
            CanDelete = RolePermission.CanDelete(role);
            CanEdit = RolePermission.CanEdit(role);
            int totalItems;
            VesselVoy = await _context.VesselVoys.Include(v => v.Vessel).ToListAsync();
            // Only page sizes of 10, 20 or 50 are used; any other requested size, such as 7, falls
            // back to 10.
            int pageSize = PageSize is 10 or 20 or 50 ? PageSize : 10;
            var query = _context.VesselVoys.Where(v => !string.IsNullOrEmpty(v.VoyageNo) && v.VoyageNo != "nil").AsQueryable();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                query = query.Where(U => U.Vessel.VesselName != null && U.Vessel.VesselName.Contains(SearchTerm) || U.VoyageNo != null && U.VoyageNo.Contains(SearchTerm));
            }
            totalItems = await query.CountAsync();
            // For example, 23 matches at size 10 gives 2.3, which rounds up to 3 pages. Zero
            // matches is raised to one page, so the pager always has a page to show.
            TotalPages = (int)Math.Ceiling(totalItems / (double)pageSize);
            if (TotalPages == 0)
            {
                TotalPages = 1;
            }
            if (PageNumber < 1)
            {
                PageNumber = 1;
            }
            // PageNumber is only limited from below, so a page past the last one gives an empty
            // list. Page 3 at size 10 skips 20 rows.
            VesselVoy = await query.OrderBy(U => U.VoyageNo).Skip((PageNumber - 1) * pageSize).Take(pageSize).ToListAsync();
        }

    }
}
