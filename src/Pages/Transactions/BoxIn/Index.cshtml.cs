/*
 * Lists the inward gate passes dated on one chosen day, each joined to its customer, line,
 * movement, transaction, vessel and size record and its first receipt id, for a Razor page.
 * Query-string values bind to the search term, date, page number and page size. OnGetAsync builds
 * one query, counts the matches, fetches a single page and maps it into view models wrapped in
 * InwardIndexPageData. Four further page models sit alongside with no behaviour of their own.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;
using ZenbeRio.Data;
using ZenbeRio.Pages.ViewModels;
using Microsoft.EntityFrameworkCore;

namespace ZenbeRio.Pages.Transactions.BoxIn
{
    public class IndexModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;
        /// <summary>
        /// These defaults stand when the query string omits a value, so a bare request shows
        /// today's passes on page 1 with 10 rows.
        /// </summary>
        public IndexModel(ZenbeRioDbContext context) { _context = context; SelectedDate = DateTime.Today; PageNumber=1; PageSize=10; PageData=new InwardIndexPageData(); }
        [BindProperty(SupportsGet=true)] public string? SearchTerm { get; set; }
        [BindProperty(SupportsGet=true)] public DateTime SelectedDate { get; set; }
        [BindProperty(SupportsGet=true)] public int PageNumber { get; set; }
        [BindProperty(SupportsGet=true)] public int PageSize { get; set; }
        public InwardIndexPageData PageData { get; set; }
        /// <summary>
        /// Reads the role from session and compares it ignoring case, so "admin" also matches; a
        /// missing role yields false.
        /// </summary>
        public bool IsAdministrator => string.Equals(HttpContext.Session.GetString("UserRole"), "Admin", StringComparison.OrdinalIgnoreCase);
        public async Task<IActionResult> OnGetAsync()
        {
            // Customer, line and movement are inner joins, so a pass lacking any of them is
            // dropped; transaction, vessel and size are left joins and may come back
            // null.
            var baseQuery = from inward in _context.Inwards
                            join cust in _context.Customers on inward.CustId equals cust.CustId
                            join liner in _context.Liners on inward.LineId equals liner.LineId
                            join movement in _context.Movements on inward.MoveId equals movement.MoveId
                            join tran in _context.InTrans on inward.InPassId equals tran.InPassId into tranGroup
                            from tran in tranGroup.DefaultIfEmpty()
                            join vessel in _context.Vessels on inward.VesselId equals vessel.VesselId into vesselGroup
                            from vessel in vesselGroup.DefaultIfEmpty()
                            join size in _context.SizeAndTypes on tran.SizeTypeId equals size.SizetypeId into sizeGroup
                            from size in sizeGroup.DefaultIfEmpty()
                            where inward.InPassDate.Date == SelectedDate.Date
                            select new { inward, tran, cust, liner, movement, vessel, size, ReceiptNo = _context.Receipts.Where(r => r.InPassId == inward.InPassId).Select(r => (int?)r.ReceiptId).FirstOrDefault() };
            // The term is trimmed and matched as a substring against pass id text, container number,
            // vessel name and customer name; a blank term leaves the day's list unfiltered.
            if (!string.IsNullOrWhiteSpace(SearchTerm))
            {
                var term = SearchTerm.Trim();
                baseQuery = baseQuery.Where(x =>
                    x.inward.InPassId.ToString().Contains(term) ||
                    (x.tran!=null && x.tran.ContainerNo.Contains(term)) ||
                    x.vessel.VesselName.Contains(term) ||
                    (x.cust!=null && x.cust.CustName.Contains(term)));
            }
            // Counted before paging, so the total covers every match for the day, not just the
            // rows shown.
            var totalRecords = await baseQuery.CountAsync();
            // Clamping happens after the count but before Skip/Take; for example PageNumber 0
            // becomes 1 and PageSize -5 becomes 10.
            PageNumber = PageNumber < 1 ? 1 : PageNumber;
            PageSize = PageSize <=0 ? 10 : PageSize;
            // Newest passes come first, with pass id breaking ties so rows keep a stable order
            // across pages; page 3 of size 10 skips 20 rows and takes rows 21 to 30.
            var pageData = await baseQuery
                .OrderByDescending(x => x.inward.InPassDate)
                .ThenByDescending(x => x.inward.InPassId)
                .Skip((PageNumber -1)*PageSize)
                .Take(PageSize)
                .ToListAsync();
            // Mapping runs in memory on the fetched page; missing names become empty strings,
            // while ReceiptId stays null when the pass has no receipt.
            var records = pageData.Select(x => new InwardIndexViewModel
            {
                InPassId = x.inward.InPassId,
                InPassDate = x.inward.InPassDate,
                LineName = x.liner.LineName ?? string.Empty,
                MoveName = x.movement.MoveName ?? string.Empty,
                CustomerName = x.cust.CustName ?? string.Empty,
                VesselName = x.vessel?.VesselName ?? string.Empty,
                VehicleNo = x.inward.VehicleNo ?? string.Empty,
                ContainerNo = x.tran?.ContainerNo ?? string.Empty,
                SizeAndType = x.size?.IsoName ?? string.Empty,
                Grade = x.tran?.Grade ?? string.Empty,
                ReceiptId = x.ReceiptNo
            }).ToList();
            PageData = new InwardIndexPageData { Records = records, TotalRecords = totalRecords, PageSize = PageSize, CurrentPage = PageNumber };
            return Page();
        }
        /// <summary>
        /// TotalPages rounds up and never drops below 1; 25 records at size 10 give 3 pages, and 0
        /// records still give 1.
        /// </summary>
        public class InwardIndexPageData { public List<InwardIndexViewModel> Records { get; set; } = new(); public int TotalRecords { get; set; } public int PageSize { get; set; } = 10; public int CurrentPage { get; set; } = 1; public int TotalPages => Math.Max(1, (int)Math.Ceiling((double)TotalRecords / PageSize)); }
    }
    /// <summary>
    /// These page models declare no properties, and their handlers do nothing, so their pages
    /// render without loading data.
    /// </summary>
    public class InwardContainerTableModel : PageModel { }
    public class InwardContainerTableEditModel : PageModel { public void OnGet() { } }
    public class InwardHeaderFormModel : PageModel { public void OnGet() { } }
    public class InwardHeaderFormEditModel : PageModel { public void OnGet() { } }
}
