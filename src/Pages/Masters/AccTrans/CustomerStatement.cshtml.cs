/*
 * Builds a paged, searchable list of customers, each showing its balance. A GET request first
 * normalizes the bound page size, filters customers by a name substring and counts the matches.
 * That count fixes the page total and the clamped page number before one name-ordered page is
 * projected into rows. Each row sums its customer's transaction credits and debits in the
 * database, and derives its balance from those sums.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Pages.ViewModels;

namespace ZenbeRio.Pages.Masters.AccTrans
{
    public class CustomerStatementModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public CustomerStatementModel(ZenbeRioDbContext context)
        {
            _context = context;
            PageNumber = 1;
            PageSize = 10;
            Rows = new List<StatementRow>();
        }

        [BindProperty(SupportsGet = true)]
        public string? SearchTerm { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; }

        public int TotalPages { get; set; }
        public IList<StatementRow> Rows { get; set; }

        public PaginationViewModel Pagination => new PaginationViewModel
        {
            PageNumber = PageNumber,
            TotalPages = TotalPages
        };

        public async Task OnGetAsync()
        {
            // Only 10, 20 or 50 are kept. Any other value, such as 15 or 0, becomes 10, so the
            // division below never uses zero.
            PageSize = PageSize is 10 or 20 or 50 ? PageSize : 10;

            var customers = _context.Customers.AsNoTracking();

            if (!string.IsNullOrWhiteSpace(SearchTerm))
            {
                customers = customers.Where(x => x.CustName != null && x.CustName.Contains(SearchTerm.Trim()));
            }

            var totalCount = await customers.CountAsync();
            // For example, 23 matches at size 10 gives ceil(2.3) = 3 pages. Zero matches still
            // gives 1 page, so the clamp range stays valid.
            TotalPages = Math.Max(1, (int)Math.Ceiling(totalCount / (double)PageSize));
            // Requesting page 7 of 3 shows page 3, and page 0 shows page 1, so the Skip below is
            // never negative.
            PageNumber = Math.Clamp(PageNumber, 1, TotalPages);

            var pageCustomers = customers
                .OrderBy(x => x.CustName)
                .Skip((PageNumber - 1) * PageSize)
                .Take(PageSize);

            Rows = await pageCustomers
                .Select(x => new StatementRow
                {
                    CustId = x.CustId,
                    CustomerName = x.CustName ?? "",
                    OpeningBalance = x.OpDr - x.OpCr,
                    Credits = _context.AccTrans.Where(t => t.CustId == x.CustId).Sum(t => t.Credit),
                    Debits = _context.AccTrans.Where(t => t.CustId == x.CustId).Sum(t => t.Debit)
                })
                .ToListAsync();
        }

        public string FormatBalance(decimal value)
        {
            // For example, -150.5 prints as "150.50 CR" and 0 prints as "0.00 DR".
            return $"{Math.Abs(value):N2} {(value < 0 ? "CR" : "DR")}";
        }

        public sealed class StatementRow
        {
            public int CustId { get; set; }
            public string CustomerName { get; set; } = "";
            public decimal OpeningBalance { get; set; }
            public decimal Credits { get; set; }
            public decimal Debits { get; set; }
            /// <summary>
            /// A positive result is a net debit, which matches FormatBalance showing negatives as
            /// CR.
            /// </summary>
            public decimal Balance => OpeningBalance + Debits - Credits;
        }
    }
}
