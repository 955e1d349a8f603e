/*
 * Read-only mobile endpoints over estimates, which are exposed as jobs. List returns a filtered,
 * newest-first summary, and Detail returns one job header followed by its line items. Each
 * endpoint uses a single projected query in which related names are resolved by correlated
 * subqueries, so no navigation loading is needed. The only shared state is the database context
 * injected per request, and the two actions do not depend on each other.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;

namespace ZenbeRio.Controllers.Api.Mobile
{
    /// <summary>
    /// The MobileAuthFilter attribute is resolved from dependency injection, so it must be
    /// registered there. It runs before both actions.
    /// </summary>
    [ApiController]
    [Route("api/mobile/jobs")]
    [ServiceFilter(typeof(MobileAuthFilter))]
    public class MobileJobsController : ControllerBase
    {
        private readonly ZenbeRioDbContext _context;

        public MobileJobsController(ZenbeRioDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// List jobs (estimates) with optional status filter
        /// GET /api/mobile/jobs?status=Draft
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> List([FromQuery] string? status)
        {
            // AsNoTracking suits this query because the results are only serialised and never
            // saved.
            var q = _context.Estimates.AsNoTracking();

            // A null, empty or whitespace-only status means no filter, so all statuses are
            // returned.
            if (!string.IsNullOrWhiteSpace(status))
            {
                // Trimming lets a query such as "?status= Draft " match the stored value "Draft".
                var s = status.Trim();
                q = q.Where(e => e.Status == s);
            }

            // The sort happens before Take, so the result is the 100 most recent estimates by
            // EstimateDate rather than an arbitrary 100. LinerName, SizeType and StatusOn come
            // back null when no matching liner or inward row exists.
            var list = await q
                .OrderByDescending(e => e.EstimateDate)
                .Select(e => new
                {
                    e.EstimateId,
                    e.EstimateNo,
                    e.InPassId,
                    e.ContainerNo,
                    e.EstimateDate,
                    e.TotalAssessable,
                    e.TotalGst,
                    e.GrandTotal,
                    e.Status,
                    e.CreatedOn,
                    LinerName = _context.Liners
                        .Where(l => l.LineId == e.LinerId)
                        .Select(l => l.LineName)
                        .FirstOrDefault(),

                    // Will help mobile check inspection readiness
                    SizeType = _context.V_Inwards
                        .Where(v => v.InPassId == e.InPassId && v.ContainerNo == e.ContainerNo)
                        .Select(v => v.SizeType)
                        .FirstOrDefault(),

                    StatusOn = _context.V_Inwards
                        .Where(v => v.InPassId == e.InPassId && v.ContainerNo == e.ContainerNo)
                        .Select(v => v.StatusOn)
                        .FirstOrDefault()
                })
                .Take(100)
                .ToListAsync();

            // The count is the number actually returned, at most 100, not the total number of
            // matching estimates.
            return Ok(new { success = true, count = list.Count, jobs = list });
        }

        /// <summary>
        /// Minimal job details for mobile detail page
        /// GET /api/mobile/jobs/{id}
        /// </summary>
        [HttpGet("{id:int}")]
        public async Task<IActionResult> Detail(int id)
        {
            // The int route constraint means a non-numeric id never reaches this action. The
            // header query uses the same liner lookup as List and adds the audit fields.
            var header = await _context.Estimates
                .AsNoTracking()
                .Where(e => e.EstimateId == id)
                .Select(e => new
                {
                    e.EstimateId,
                    e.EstimateNo,
                    e.InPassId,
                    e.ContainerNo,
                    e.EstimateDate,
                    e.TotalAssessable,
                    e.TotalGst,
                    e.GrandTotal,
                    e.Status,
                    e.CreatedOn,
                    e.ModifiedOn,
                    e.UserModified,
                    LinerName = _context.Liners
                        .Where(l => l.LineId == e.LinerId)
                        .Select(l => l.LineName)
                        .FirstOrDefault()
                })
                .FirstOrDefaultAsync();

            // A missing estimate returns 404 with the same success/message shape that the mobile
            // client reads elsewhere.
            if (header == null)
                return NotFound(new { success = false, message = "Job not found." });

            // Items are queried only after the header is confirmed. Each lookup name, such as
            // component, damage, repair or unit, is null when its id has no matching row.
            var items = await _context.EstimateItems
                .Where(i => i.EstimateId == id)
                .Select(i => new
                {
                    i.EstimateItemId,
                    i.LocationId,

                    i.ComponentId,
                    ComponentName = _context.Components
                        .Where(c => c.CompId == i.ComponentId)
                        .Select(c => c.CompName)
                        .FirstOrDefault(),

                    i.DamageId,
                    DamageName = _context.Damages
                        .Where(d => d.DamageId == i.DamageId)
                        .Select(d => d.DamageName)
                        .FirstOrDefault(),

                    i.RepairId,
                    RepairName = _context.Repairs
                        .Where(r => r.RepairId == i.RepairId)
                        .Select(r => r.RepairName)
                        .FirstOrDefault(),

                    i.Responsibility,
                    i.Length,
                    i.Width,

                    UnitName = _context.Units
                        .Where(u => u.UnitId == i.UnitId)
                        .Select(u => u.UnitName)
                        .FirstOrDefault(),

                    i.Qty,
                    i.ManHourRate,
                    i.ManHoursUsed,
                    i.LabourCost,
                    i.MaterialQty,
                    i.MaterialRate,
                    i.MaterialCost,

                    i.AssessableValue,
                    i.GstPercent,
                    i.GstAmount,
                    i.GrandTotal,
                    i.IsApproved
                })
                .ToListAsync();

            // An estimate with no items still returns 200, with an empty items array.
            return Ok(new
            {
                success = true,
                data = new
                {
                    job = header,
                    items
                }
            });
        }
    }
}
