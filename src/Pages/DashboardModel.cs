using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using static ZenbeRio.DataAccess.Helper;

namespace ZenbeRio.Pages
{
    /// <summary>
    /// Fills the dashboard counters, the top liners by stock and the latest ten moves, for one
    /// depot or, when no depot id is found, for all.
    /// </summary>
    public class DashboardModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        /// <summary>
        /// Non-null defaults let the page render before OnGetAsync fills the values.
        /// </summary>
        public DashboardModel(ZenbeRioDbContext context)
        {
            _context = context;
            DepotName = "All Depots";
            LinerStocks = new List<LinerStockRow>();
            RecentMovements = new List<RecentMovementRow>();
        }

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
            // A null id means no depot filter, so every count below covers all depots.
            int? depotId = GetDepotIdOrDefault();
            DateTime today = DateTime.Today;
            // Today's windows run from midnight to before the next midnight. A move at exactly
            // 00:00 tomorrow is left out.
            DateTime tomorrow = today.AddDays(1);

            CurrentStock = await _context.V_CurrentStock
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .CountAsync();

            // Sizes are compared as the exact strings "20" and "40".
            Stock20 = await _context.V_CurrentStock
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.SizeNo == "20")
                .CountAsync();

            Stock40 = await _context.V_CurrentStock
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.SizeNo == "40")
                .CountAsync();

            // Everything not sized 20 or 40. For example, 100 in stock with 45 twenty and 40 forty
            // gives 15.
            StockOther = CurrentStock - Stock20 - Stock40;

            TodayInward = await _context.V_Inwards
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.DateIn >= today && x.DateIn < tomorrow)
                .CountAsync();

            TodayOutward = await _context.V_Outwards
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.ReleaseDateTime >= today && x.ReleaseDateTime < tomorrow)
                .CountAsync();

            // Passes are split by PassType and dated by DateIn, both for inward and outward
            // passes.
            TodayInwardPasses = await _context.V_Passes
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.PassType == "Inward" && x.DateIn >= today && x.DateIn < tomorrow)
                .CountAsync();

            TodayOutwardPasses = await _context.V_Passes
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.PassType == "Outward" && x.DateIn >= today && x.DateIn < tomorrow)
                .CountAsync();

            PendingSurvey = await _context.V_PendingSurvey
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .CountAsync();

            // Counts surveys pending since at least 24 hours before now, not since the start of
            // today.
            PendingSurveyOver24Hours = await _context.V_PendingSurvey
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .Where(x => x.DateIn <= DateTime.Now.AddHours(-24))
                .CountAsync();

            UnderRepair = await _context.V_RepairInProgress
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .CountAsync();

            AwaitingApproval = await _context.V_AwaitingApproval
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .CountAsync();

            PendingEstimates = await _context.V_PendingEstimates
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .CountAsync();

            MissingLocations = await _context.V_MissingLocations
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId)
                .CountAsync();

            var stockRows = _context.V_CurrentStock
                .AsNoTracking()
                .Where(x => depotId == null || x.DepotId == depotId);

            // The grouping runs in memory, so every stock row's liner and size is loaded first.
            // Null liners are merged into "Unknown". Other sizes are left out of Total and so do
            // not affect the ranking.
            LinerStocks = (await stockRows
                .Select(x => new { LinerName = x.LinerName ?? "Unknown", x.SizeNo })
                .ToListAsync())
                .GroupBy(x => x.LinerName)
                .Select(grouped => new LinerStockRow(
                    grouped.Key,
                    grouped.Count(x => x.SizeNo == "20"),
                    grouped.Count(x => x.SizeNo == "40")))
                .OrderByDescending(x => x.Total)
                .Take(10)
                .ToList();

            // Matched as written. Whether case matters depends on the database collation.
            var inTypes = new[]
            {
                "LaidenIn",
                "LaidenInRepaired",
                "LaidenPendingSurvey",
                "laidenindamagereceived",
                "laidenindamageapproved"
            };

            var outTypes = new[]
            {
                "LaidenOut",
                "LaidenOutPendingSurvey",
                "LaidenOutPendingGateout",
                "laidenoutdamageforsurvey",
                "laidenoutdamageapproved"
            };

            // Both projections need the same member names and types so that Concat can join them
            // into one query.
            var inwardMovements = _context.Inwards
                .AsNoTracking()
                .Include(x => x.Customer)
                .Include(x => x.GatePass)
                .Where(x => (depotId == null || x.DepotId == depotId)
                    && x.InwardType != null
                    && inTypes.Contains(x.InwardType))
                .Select(x => new
                {
                    MovementDate = x.DateIn,
                    Movement = "In",
                    PassNumber = x.GatePass != null ? x.GatePass.PassNumber : x.GatePassNumber,
                    Customer = x.Customer != null ? x.Customer.CustomerName : null,
                    Containers = 1,
                    PageUrl = "/Inwards/Index"
                });

            var outwardMovements = _context.Outwards
                .AsNoTracking()
                .Include(x => x.Customer)
                .Include(x => x.GatePass)
                .Where(x => (depotId == null || x.DepotId == depotId)
                    && x.OutwardType != null
                    && outTypes.Contains(x.OutwardType))
                .Select(x => new
                {
                    MovementDate = x.ReleaseDateTime,
                    Movement = "Out",
                    PassNumber = x.GatePass != null ? x.GatePass.PassNumber : x.GatePassNumber,
                    Customer = x.Customer != null ? x.Customer.CustomerName : null,
                    Containers = 1,
                    PageUrl = "/Outwards/Index"
                });

            // The sort and the limit of ten run in the database. The list is sorted again after
            // loading.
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

        public sealed record LinerStockRow(string LinerName, int Total20, int Total40)
        {
            /// <summary>
            /// Counts only 20 and 40, for example 3 + 5 gives 8.
            /// </summary>
            public int Total => Total20 + Total40;
        }

        public sealed record RecentMovementRow(
            DateTime MovementDate,
            string Movement,
            string PassNumber,
            string Customer,
            int Containers,
            string PageUrl);
    }
}
