/*
 * Builds a Razor page that lists outward gate passes for one day, filtered by optional search
 * text, sorted and paged. OnGetAsync first normalizes the bound query values. It then builds one
 * Entity Framework query over Outwards with its related lookups, counts it to clamp the page
 * number, and fetches a single page. For each fetched pass it runs further queries for the first
 * container, the latest receipt and the container count, and fills PageData with the resulting
 * view models.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Pages.ViewModels;

namespace ZenbeRio.Pages.Transactions.BoxOut
{
    public class IndexModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        /// <summary>
        /// These defaults are set before model binding, so query-string values overwrite them; a
        /// bare request shows today's passes, ten per page, newest first.
        /// </summary>
        public IndexModel(ZenbeRioDbContext context)
        {
            _context = context;
            OnDate = DateTime.Today;
            PageNumber = 1;
            PageSize = 10;
            SortColumn = "OutPassDate";
            SortDirection = "desc";
            PageData = new OutwardIndexPageData();
        }

        [BindProperty(SupportsGet = true)]
        public string? SearchTerm { get; set; }

        [BindProperty(SupportsGet = true)]
        [DataType(DataType.Date)]
        public DateTime? OnDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; }

        [BindProperty(SupportsGet = true)]
        public string SortColumn { get; set; }

        [BindProperty(SupportsGet = true)]
        public string SortDirection { get; set; }

        public OutwardIndexPageData PageData { get; set; }

        /// <summary>
        /// Reads the role from session state, and the comparison ignores case, so "admin" also
        /// counts.
        /// </summary>
        public bool IsAdministrator =>
            string.Equals(HttpContext.Session.GetString("UserRole"), "Admin", StringComparison.OrdinalIgnoreCase);

        public async Task OnGetAsync()
        {
            // Restores the defaults if binding left these null.
            SortColumn ??= "OutPassDate";
            SortDirection ??= "desc";
            PageNumber = Math.Max(1, PageNumber);
            // Any size other than the four offered values, including zero or a negative number,
            // falls back to 10, which also keeps the page-count division below from dividing by
            // zero.
            PageSize = PageSize is 10 or 20 or 50 or 100 ? PageSize : 10;

            // The window is half-open, from midnight of the selected day up to but not including
            // the next midnight, so a time component on OnDate is dropped.
            var selectedDate = (OnDate ?? DateTime.Today).Date;
            var nextDate = selectedDate.AddDays(1);

            var query = _context.Outwards
                .Include(o => o.Liner)
                .Include(o => o.Customer)
                .Include(o => o.Shipper)
                .Include(o => o.Movement)
                .Include(o => o.Places)
                .Include(o => o.Destination)
                .Include(o => o.Vessel)
                .Include(o => o.Transporter)
                .AsQueryable();

            query = query.Where(o => o.OutPassDate >= selectedDate && o.OutPassDate < nextDate);

            if (!string.IsNullOrWhiteSpace(SearchTerm))
            {
                var searchTerm = SearchTerm.Trim();
                // A numeric term matches the gate pass id exactly while still matching text fields
                // by substring: "123" finds pass 123 and any container number containing "123".
                var isGatePassNumber = int.TryParse(searchTerm, out var gatePassNumber);
                query = query.Where(o =>
                    (isGatePassNumber && o.OutPassId == gatePassNumber) ||
                    _context.OutTrans.Any(t => t.OutPassId == o.OutPassId &&
                        (t.ContainerNo ?? "").Contains(searchTerm)) ||
                    (o.Liner != null && (o.Liner.LineName ?? "").Contains(searchTerm)) ||
                    (o.Customer != null && (o.Customer.CustName ?? "").Contains(searchTerm)) ||
                    (o.VehicleNo != null && o.VehicleNo.Contains(searchTerm)) ||
                    (o.Vessel != null && (o.Vessel.VesselName ?? "").Contains(searchTerm)));
            }

            // Only "asc" sorts ascending, and any other direction value sorts descending; an
            // unknown column falls back to newest pass date first.
            query = SortColumn switch
            {
                "OutPassId" => SortDirection == "asc" ? query.OrderBy(o => o.OutPassId) : query.OrderByDescending(o => o.OutPassId),
                "LineName" => SortDirection == "asc" ? query.OrderBy(o => o.Liner.LineName) : query.OrderByDescending(o => o.Liner.LineName),
                "CustomerName" => SortDirection == "asc" ? query.OrderBy(o => o.Customer.CustName) : query.OrderByDescending(o => o.Customer.CustName),
                "Movement" => SortDirection == "asc" ? query.OrderBy(o => o.Movement.MoveName) : query.OrderByDescending(o => o.Movement.MoveName),
                _ => query.OrderByDescending(o => o.OutPassDate)
            };

            var totalRecords = await query.CountAsync();
            // For example, 23 records at size 10 gives ceiling 2.3 = 3 pages; zero records still
            // gives 1, so PageNumber clamps to 1, not 0.
            var totalPages = Math.Max(1, (int)Math.Ceiling(totalRecords / (double)PageSize));
            // A page number past the end shows the last page instead of an empty list.
            PageNumber = Math.Min(PageNumber, totalPages);

            PageData.TotalRecords = totalRecords;
            PageData.PageSize = PageSize;
            PageData.CurrentPage = PageNumber;

            var outwards = await query
                .Skip((PageNumber - 1) * PageSize)
                .Take(PageSize)
                .ToListAsync();

            // This mapping runs in memory after ToListAsync, so each row on the page issues three
            // more database queries.
            PageData.Records = outwards.Select(o =>
            {
                // Picks the container with the lowest OutTranId; the inner join skips transactions
                // without a matching size type, and the result is null when nothing matches.
                var firstTran = (from t in _context.OutTrans
                                 join s in _context.SizeAndTypes on t.SizeTypeId equals s.SizetypeId
                                 where t.OutPassId == o.OutPassId
                                 orderby t.OutTranId
                                 select new { t.ContainerNo, s.SizeType })
                    .FirstOrDefault();

                // Gives the highest receipt id, or 0 when the pass has no receipts.
                var maxReceiptId = _context.Receipts
                    .Where(r => r.OutPassId == o.OutPassId)
                    .OrderByDescending(r => r.ReceiptId)
                    .Select(r => r.ReceiptId)
                    .FirstOrDefault();

                return new OutwardIndexViewModel
                {
                    OutPassId = o.OutPassId,
                    LineName = o.Liner?.LineName ?? "",
                    ContainerNo = firstTran?.ContainerNo ?? "",
                    SizeType = firstTran?.SizeType ?? "",
                    CustomerName = o.Customer?.CustName ?? "",
                    MoveName = o.Movement?.MoveName ?? "",
                    VesselName = o.Vessel?.VesselName ?? "",
                    VehicleNo = o.VehicleNo ?? "",
                    ReceiptId = maxReceiptId,
                    ContainerCount = _context.OutTrans.Count(t => t.OutPassId == o.OutPassId)
                };
            }).ToList();
        }

        public class OutwardIndexPageData
        {
            public List<OutwardIndexViewModel> Records { get; set; } = new();
            public int TotalRecords { get; set; }
            public int PageSize { get; set; } = 10;
            public int CurrentPage { get; set; } = 1;
            /// <summary>
            /// Unlike totalPages in OnGetAsync, this is not floored at 1, so zero records yields 0
            /// here.
            /// </summary>
            public int TotalPages => (int)Math.Ceiling(TotalRecords / (double)PageSize);
        }
    }
}
