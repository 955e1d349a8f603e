/*
 * Lists account transactions with their customer names for a Razor page, filtered by an optional
 * search term and split into pages. OnGetAsync reads the session role to set the delete and edit
 * flags, then builds a read-only query and counts its matches to derive and clamp the page number.
 * It then fetches one page as Row objects, and Pagination passes the page number and total to the
 * view.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Common.Security;
using ZenbeRio.Data;
using ZenbeRio.Pages.ViewModels;

namespace ZenbeRio.Pages.Masters.AccTrans;

public class IndexModel : PageModel
{
    private readonly ZenbeRioDbContext _context;

    public IndexModel(ZenbeRioDbContext context)
    {
        _context = context;
        PageNumber = 1;
        PageSize = 10;
        Transactions = new List<Row>();
    }

    [BindProperty(SupportsGet = true)]
    public string? SearchTerm { get; set; }

    [BindProperty(SupportsGet = true)]
    public int PageNumber { get; set; }

    [BindProperty(SupportsGet = true)]
    public int PageSize { get; set; }

    public bool CanDelete { get; set; }
    public bool CanEdit { get; set; }

    public IList<Row> Transactions { get; set; }
    public int TotalPages { get; set; }

    public PaginationViewModel Pagination =>
        new PaginationViewModel { PageNumber = PageNumber, TotalPages = TotalPages };

    public async Task OnGetAsync()
    {
        // A missing session role becomes an empty string before the permission checks.
        var role = HttpContext.Session.GetString("UserRole") ?? "";
        CanDelete = RolePermission.CanDelete(role);
        CanEdit = RolePermission.CanEdit(role);

        // Only 10, 20 or 50 are accepted, and any other requested size falls back to 10.
        var pageSize = PageSize is 10 or 20 or 50 ? PageSize : 10;

        var query = _context.AccTrans
            .AsNoTracking()
            .Include(x => x.Customer)
            .AsQueryable();

        if (!string.IsNullOrWhiteSpace(SearchTerm))
        {
            var term = SearchTerm.Trim();

            // A row matches if the trimmed term appears in the customer name, description or
            // reference, and null names or references simply fail to match.
            query = query.Where(x =>
                (x.Customer != null && x.Customer.CustName != null && x.Customer.CustName.Contains(term)) ||
                x.Description.Contains(term) ||
                (x.Reference != null && x.Reference.Contains(term))
            );
        }

        var totalCount = await query.CountAsync();
        // For example, 23 matches at size 10 give 3 pages, and zero matches still give 1, so a
        // requested page 7 clamps to 3.
        TotalPages = Math.Max(1, (int)Math.Ceiling(totalCount / (double)pageSize));
        PageNumber = Math.Clamp(PageNumber, 1, TotalPages);

        Transactions = await query
            .OrderByDescending(x => x.TransDate)
            .ThenByDescending(x => x.TransId)
            .Skip((PageNumber - 1) * pageSize)
            .Take(pageSize)
            .Select(x => new Row
            {
                TransId = x.TransId,
                TransDate = x.TransDate,
                CustomerName = x.Customer != null ? x.Customer.CustName ?? "" : "",
                Description = x.Description,
                Reference = x.Reference ?? "",
                Credit = x.Credit,
                Debit = x.Debit
            })
            .ToListAsync();
    }

    /// <summary>
    /// A flattened row for display, where a missing customer or reference becomes an empty string.
    /// </summary>
    public sealed class Row
    {
        public int TransId { get; set; }
        public DateTime TransDate { get; set; }
        public string CustomerName { get; set; } = "";
        public string Description { get; set; } = "";
        public string Reference { get; set; } = "";
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
    }
}
