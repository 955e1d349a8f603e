/*
 * Lists the liners flagged for EDI, ten per page and ordered by line name, optionally narrowed by
 * a search term matched against line name or email id. The GET handler clamps the page number,
 * counts the filtered rows to set the page total, and then loads only the requested page.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System;

namespace ZenbeRio.Pages.HouseKeep.EDISetup
{
    public class IndexModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public IndexModel(ZenbeRioDbContext context)
        {
            _context = context;
            // Defaults to the first page; model binding can overwrite it from the query string.
            PageNumber = 1;
        }

        public IList<Liner> Liner { get; set; }
        [BindProperty(SupportsGet = true)]
        public string SearchTerm { get; set; }

        /// <summary>
        /// A page past TotalPages is not clamped, so it just yields an empty list.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; }
        /// <summary>
        /// For example, 23 matches over 10 per page gives 3 pages, and no matches give 0.
        /// </summary>
        public int TotalPages { get; set; }
        public int PageCount { get; set; }
        public async Task OnGetAsync()
        {
            const int pageSize = 10; // Number of records per page

            // Without this, page 0 would make the Skip offset negative (-10).
            if (PageNumber < 1)
            {
                PageNumber = 1;
            }

            var query = _context.Liners
            .Where(l => l.IsLinerEdi == true) // Filter where IsLinerEdi is true
            .AsQueryable();


            // Apply search filtering
            if (!string.IsNullOrWhiteSpace(SearchTerm))
            {
                // A plain substring match on either field; null fields simply don't match.
                query = query.Where(l =>
                    (l.LineName != null && l.LineName.Contains(SearchTerm)) ||
                    (l.EmailId != null && l.EmailId.Contains(SearchTerm))
                );
            }

            // Calculate total pages
            TotalPages = (int)Math.Ceiling(await query.CountAsync() / (double)pageSize);

            // Implement pagination
            Liner = await query
                .OrderBy(l => l.LineName) // Ensure consistent order
                .Skip((PageNumber - 1) * pageSize)
                .Take(pageSize)
                .ToListAsync();
        }
    }
}
