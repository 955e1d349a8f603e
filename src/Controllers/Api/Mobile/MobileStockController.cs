/*
 * Serves read-only container stock lookups to mobile clients from the V_Inwards view, where a row
 * counts as in stock while its OutPassId is null or 0. Search returns up to 50 partial-number
 * matches for type-ahead. Detail resolves one exact number to its latest open InPass, then loads
 * the survey items, their images and any estimate tied to that same InPassId and number. Both
 * actions trim and upper-case the input before querying, and every response is wrapped in an
 * object with a success flag.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;

namespace ZenbeRio.Controllers.Api.Mobile
{
    /// <summary>
    /// Every action passes through MobileAuthFilter; because it is applied with ServiceFilter, that
    /// filter type must be registered with dependency injection, or requests fail when the filter
    /// is resolved.
    /// </summary>
    [ApiController]
    [Route("api/mobile/stock")]
    [ServiceFilter(typeof(MobileAuthFilter))]
    public class MobileStockController : ControllerBase
    {
        private readonly ZenbeRioDbContext _context;
        public MobileStockController(ZenbeRioDbContext context) { _context = context; }

        // GET /api/mobile/stock?q=ABCD
        // Suggest currently-in-depot containers whose number contains the typed text.
        [HttpGet]
        public async Task<IActionResult> Search([FromQuery] string? q)
        {
            // Null, empty or whitespace-only q is rejected with 400 before any query, so an empty
            // term never reaches Contains, where it would match every in-stock container.
            if (string.IsNullOrWhiteSpace(q))
                return BadRequest(new { success = false, message = "Container number is required." });

            // Normalising lets a term match however it was typed: " abcd " becomes "ABCD" and
            // matches any number containing that text.
            var term = q.Trim().ToUpper();
            // (OutPassId ?? 0) == 0 keeps only containers with no out-pass, that is, still in the
            // depot. The cap of 50 is applied after sorting by number, so the first 50 matches in
            // that order are returned.
            var rows = await _context.V_Inwards.AsNoTracking()
                .Where(c => (c.OutPassId ?? 0) == 0 && c.ContainerNo != null && c.ContainerNo.Contains(term))
                .OrderBy(c => c.ContainerNo)
                .Select(c => new
                {
                    c.InPassId,
                    c.ContainerNo,
                    c.SizeType,
                    c.Status,
                    c.StatusOn,
                    c.GrossWt,
                    c.PayLoad,
                    c.Cbm,
                    c.LineName,
                    c.MfgDate,
                    c.Grade,
                    c.DepotId,
                    c.InPassDate,
                    c.SealNo,
                    c.BookingNo
                })
                .Take(50)
                .ToListAsync();

            // count is the size of the returned list, at most 50, not the total number of matches.
            return Ok(new { success = true, count = rows.Count, containers = rows });
        }

        // GET /api/mobile/stock/{containerNo}
        // Container details + surveys done on it (for the scan-lookup screen).
        [HttpGet("{containerNo}")]
        public async Task<IActionResult> Detail(string containerNo)
        {
            if (string.IsNullOrWhiteSpace(containerNo))
                return BadRequest(new { success = false, message = "Container number is required." });

            // Uses the same trim and upper-case rule as Search, but the lookup below tests
            // equality, so a partial number yields 404.
            var cn = containerNo.Trim().ToUpper();
            // If one number has several open InPass rows, ordering by InPassId descending picks
            // the highest: a row with InPassId 12 wins over one with 9.
            var container = await _context.V_Inwards.AsNoTracking()
                .Where(c => c.ContainerNo == cn && (c.OutPassId ?? 0) == 0)
                .OrderByDescending(c => c.InPassId)
                .Select(c => new
                {
                    c.InPassId,
                    c.ContainerNo,
                    c.SizeType,
                    c.IsoName,
                    c.Status,
                    c.StatusOn,
                    c.GrossWt,
                    c.PayLoad,
                    c.Cbm,
                    c.LineName,
                    c.CustName,
                    c.ShipperName,
                    c.MoveName,
                    c.PlaceName,
                    c.VesselName,
                    c.VoyageNo,
                    c.VehicleNo,
                    c.TransName,
                    c.MfgDate,
                    c.Grade,
                    c.DepotId,
                    c.InPassDate,
                    c.SealNo,
                    c.BookingNo,
                    c.DoNumber,
                    c.WashDate,
                    c.PTIDate
                })
                .FirstOrDefaultAsync();

            // 404 covers both an unknown number and a container that already has an out-pass.
            if (container == null)
                return NotFound(new { success = false, message = "Container not found in stock." });

            // Matching on both InPassId and container number excludes survey items from other
            // visits of the same container. Each name lookup is a correlated subquery that yields
            // null when no master row matches, and images flagged IsDeleted are left out.
            var surveys = await _context.SurveyItems
                .Where(s => s.InPassId == container.InPassId && s.ContainerNo == cn)
                .OrderBy(s => s.SerialNo)
                .Select(s => new
                {
                    s.SurveyItemId,
                    s.SerialNo,
                    s.InPassId,
                    s.CompId,
                    ComponentName = _context.Components.Where(c => c.CompId == s.CompId).Select(c => c.CompName).FirstOrDefault(),
                    s.LocationId,
                    s.DamageId,
                    DamageName    = _context.Damages.Where(d => d.DamageId == s.DamageId).Select(d => d.DamageName).FirstOrDefault(),
                    s.RepairId,
                    RepairName    = _context.Repairs.Where(r => r.RepairId == s.RepairId).Select(r => r.RepairName).FirstOrDefault(),
                    s.Responsibility,
                    s.Length,
                    s.Width,
                    UnitName      = _context.Units.Where(u => u.UnitId == s.UnitId).Select(u => u.UnitName).FirstOrDefault(),
                    s.Qty,
                    s.Remarks,
                    s.UserCreated,
                    s.CreatedOn,
                    Images        = _context.SurveyImages
                        .Where(i => i.SurveyItemId == s.SurveyItemId && !i.IsDeleted)
                        .Select(i => new { i.SurveyImageId, i.ImagePath, i.ImageFileName, i.CapturedOn })
                        .ToList()
                })
                .ToListAsync();

            // Estimate for this container on this InPass, if the cost step was done.
            var estimate = await _context.Estimates.AsNoTracking()
                .Where(e => e.InPassId == container.InPassId && e.ContainerNo == cn)
                .Select(e => new
                {
                    e.EstimateId,
                    e.EstimateNo,
                    e.EstimateDate,
                    e.TotalAssessable,
                    e.TotalGst,
                    e.GrandTotal,
                    e.Status
                })
                .FirstOrDefaultAsync();

            // estimate is null when no estimate row matches, and surveys is an empty list when
            // none were recorded, so clients must handle both.
            return Ok(new { success = true, data = new { container, surveys, estimate } });
        }
    }
}
