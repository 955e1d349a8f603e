/*
 * Gathers dashboard figures on container stock, gate activity, surveys, estimates and yard
 * locations for one depot or for all. OnGetAsync gets the depot id through the Helper and runs
 * each count as its own awaited query. The queries run one after another because a single
 * DbContext cannot serve parallel operations. It then builds the top ten liners by stock and the
 * ten newest passes in and out.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using static ZenbeRio.DataAccess.Helper;

namespace ZenbeRio.Pages
{
    public class HomeModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        /// <summary>
        /// Defaults give the view non-null lists and a depot label before any query runs.
        /// </summary>
        public HomeModel(ZenbeRioDbContext context)
        {
            _context = context;
            DepotName = "All Depots";
            LinerStocks = new List<LinerStockRow>();
            RecentMovements = new List<RecentMovementRow>();
        }

        /// <summary>
        /// A container counts as in stock when its V_Inwards row has OutPassId 0. The same filter
        /// is used for Stock20, Stock40, UnderRepair and the liner table.
        /// </summary>
        public int CurrentStock { get; private set; }
        public int Stock20 { get; private set; }
        public int Stock40 { get; private set; }
        public int StockOther { get; private set; }
        public int TodayInward { get; private set; }
        public int TodayInwardPasses { get; private set; }
        public int TodayOutward { get; private set; }
        public int TodayOutwardPasses { get; private set; }
        public int PendingSurvey { get; private set; }
        public int PendingSurveyOver24Hours { get; private set; }
        public int UnderRepair { get; private set; }
        public int AwaitingApproval { get; private set; }
        public int PendingEstimates { get; private set; }
        public int MissingLocations { get; private set; }
        public string DepotName { get; private set; }
        public List<LinerStockRow> LinerStocks { get; private set; }
        public List<RecentMovementRow> RecentMovements { get; private set; }

        public async Task OnGetAsync()
        {
            // When this is null, depotId == null is true for every row, so each depot filter below
            // lets every depot through.
            int? depotId = GetDepotIdOrDefault();
            // Together with tomorrow this forms a half-open window on the server's local clock. A
            // pass at 23:59 today is counted, but one at 00:00 tomorrow is not.
            DateTime today = DateTime.Today;
            DateTime tomorrow = today.AddDays(1);

            CurrentStock = await _context.V_Inwards
                .AsNoTracking()
                .Where(x => (depotId == null || x.DepotId == depotId) && x.OutPassId == 0)
                .CountAsync();

            Stock20 = await _context.V_Inwards
                .AsNoTracking()
                .Where(x => (depotId == null || x.DepotId == depotId) && x.OutPassId == 0)
                .Where(x => x.SizeNo == "20")
                .CountAsync();

            Stock40 = await _context.V_Inwards
                .AsNoTracking()
                .Where(x => (depotId == null || x.DepotId == depotId) && x.OutPassId == 0)
                .Where(x => x.SizeNo == "40")
                .CountAsync();

            // This figure is derived rather than queried. With 120 in stock, 70 of size 20 and 40
            // of size 40, StockOther is 10.
            StockOther = CurrentStock - Stock20 - Stock40;

            // This counts rows of the V_Inwards view, while TodayInwardPasses counts rows of the
            // Inwards table, so the two figures come from different sources. TodayOutward and
            // TodayOutwardPasses split the same way.
            TodayInward = await _context.V_Inwards
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.InPassDate >= today && x.InPassDate < tomorrow)
                .CountAsync();

            TodayOutward = await _context.V_Outwards
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.OutPassDate >= today && x.OutPassDate < tomorrow)
                .CountAsync();

            TodayInwardPasses = await _context.Inwards
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.InPassDate >= today && x.InPassDate < tomorrow)
                .CountAsync();

            TodayOutwardPasses = await _context.Outwards
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.OutPassDate >= today && x.OutPassDate < tomorrow)
                .CountAsync();

            // Draft surveys belong to no gate pass yet, so to no depot.
            PendingSurvey = await _context.SurveyHeaders
                .AsNoTracking()
                .Where(x => x.Status == "Draft")
                .CountAsync();

            // Like PendingSurvey, this ignores the depot. The bound is inclusive, so a draft
            // created exactly 24 hours ago already counts.
            PendingSurveyOver24Hours = await _context.SurveyHeaders
                .AsNoTracking()
                .Where(x => x.Status == "Draft")
                .Where(x => x.CreatedOn <= DateTime.Now.AddHours(-24))
                .CountAsync();

            // Boxes in stock whose latest status is UR (under repair).
            UnderRepair = await _context.V_Inwards
                .AsNoTracking()
                .Where(x => (depotId == null || x.DepotId == depotId) && x.OutPassId == 0 && x.Status == "UR")
                .CountAsync();

            // The depot is reached through a subquery that matches the estimate's InPassId to an
            // Inwards row of that depot. An estimate counts once if any of its items is
            // unapproved, and an estimate with no items is not counted.
            AwaitingApproval = await _context.Estimates
                .AsNoTracking()
                .Where(x => depotId == null || _context.Inwards.Any(i => i.InPassId == x.InPassId && i.DepotId == depotId))
                .Where(x => x.EstimateItems.Any(i => !i.IsApproved))
                .CountAsync();

            PendingEstimates = await _context.Estimates
                .AsNoTracking()
                .Where(x => depotId == null || _context.Inwards.Any(i => i.InPassId == x.InPassId && i.DepotId == depotId))
                .Where(x => x.Status == "Draft")
                .CountAsync();

            // OutPassId null and 0 both mean the container is still in stock. A location counts as
            // missing when it is null or empty.
            MissingLocations = await _context.InTrans
                .AsNoTracking()
                .Where(x => (depotId == null || x.Inward!.DepotId == depotId) && (x.OutPassId ?? 0) == 0 && (x.Location == null || x.Location == ""))
                .CountAsync();

            var stockRows = _context.V_Inwards
                .AsNoTracking()
                .Where(x => (depotId == null || x.DepotId == depotId) && x.OutPassId == 0);

            // Only the liner name and size are fetched, and the grouping then runs in memory. A
            // null LineName becomes Unknown, so all such rows share one group. Total adds only
            // sizes 20 and 40, so a liner holding only other sizes ranks with 0.
            LinerStocks = (await stockRows
                .Select(x => new { LinerName = x.LineName ?? "Unknown", x.SizeNo })
                .ToListAsync())
                .GroupBy(x => x.LinerName)
                .Select(grouped => new LinerStockRow(
                    grouped.Key,
                    grouped.Count(x => x.SizeNo == "20"),
                    grouped.Count(x => x.SizeNo == "40")))
                .OrderByDescending(x => x.Total)
                .Take(10)
                .ToList();

            // Each inward pass becomes one movement row, and Containers counts the InTrans rows
            // with the same InPassId. The id becomes text and the fields match the outward query,
            // because Concat needs both sides to have one shape.
            var inwardMovements = _context.Inwards
                .AsNoTracking()
                .Include(x => x.Customer)
                .Where(x => depotId == null || x.DepotId == depotId)
                .Select(x => new
                {
                    MovementDate = x.InPassDate,
                    Movement = "In",
                    PassNumber = x.InPassId.ToString(),
                    Customer = x.Customer != null ? x.Customer.CustName : null,
                    Containers = _context.InTrans.Count(t => t.InPassId == x.InPassId),
                    PageUrl = "/Transactions/BoxIn/Index"
                });

            var outwardMovements = _context.Outwards
                .AsNoTracking()
                .Include(x => x.Customer)
                .Where(x => depotId == null || x.DepotId == depotId)
                .Select(x => new
                {
                    MovementDate = x.OutPassDate,
                    Movement = "Out",
                    PassNumber = x.OutPassId.ToString(),
                    Customer = x.Customer != null ? x.Customer.CustName : null,
                    Containers = _context.OutTrans.Count(t => t.OutPassId == x.OutPassId),
                    PageUrl = "/Transactions/BoxOut/Index"
                });

            // The union, the sort and Take(10) all run in the database, so only ten rows come
            // back. A null pass number or a blank customer is shown as a dash.
            RecentMovements = (await inwardMovements
                .Concat(outwardMovements)
                .OrderByDescending(x => x.MovementDate)
                .Take(10)
                .Select(x => new RecentMovementRow(
                    x.MovementDate,
                    x.Movement,
                    x.PassNumber ?? "-",
                    string.IsNullOrWhiteSpace(x.Customer) ? "-" : x.Customer!,
                    x.Containers,
                    x.PageUrl))
                .ToListAsync())
                .OrderByDescending(x => x.MovementDate)
                .ToList();
        }

        /// <summary>
        /// One liner's stock split by size. Total is computed from the two counts, for example 12
        /// and 5 give 17, and it drives the ordering above.
        /// </summary>
        public sealed record LinerStockRow(string LinerName, int Total20, int Total40)
        {
            public int Total => Total20 + Total40;
        }

        /// <summary>
        /// One gate pass in the recent list. PageUrl leads to the box-in or box-out index, matching
        /// Movement.
        /// </summary>
        public sealed record RecentMovementRow(
            DateTime MovementDate,
            string Movement,
            string PassNumber,
            string Customer,
            int Containers,
            string PageUrl);
    }
}
