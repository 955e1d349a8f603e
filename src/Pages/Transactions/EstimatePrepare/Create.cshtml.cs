/*
 * Builds and saves a container repair estimate whose line items come from survey findings. GET
 * picks what to show: an existing estimate by id, an existing one for the in-pass and container
 * pair, or an unsaved draft seeded from that pair's survey items; it also puts the liner's
 * man-hour rate in ViewData. The JSON handlers return dropdown masters and single items for AJAX
 * calls, and the export handler streams an estimate as a workbook. POST recomputes every row's
 * costs with the liner rate and totals them. It then either inserts a newly numbered estimate with
 * its items, or merges posted rows into the stored ones and deletes the rows listed in DeletedIds.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Services.Exports;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace ZenbeRio.Pages.Transactions.EstimatePrepare
{
    /// <summary>
    /// Holds the estimate and its rows as bound properties, so the values that GET loads into the
    /// form are the ones the form posts back to OnPostAsync.
    /// </summary>
    public class CreateModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;
        private readonly EstimateExportService _exportService;

        /// <summary>
        /// Starts with an empty estimate and item list so the bound properties are never null
        /// before a handler fills them. It also builds the fixed Side and Area code lists, each
        /// pairing a single-letter code with its label.
        /// </summary>
        public CreateModel(ZenbeRioDbContext context, EstimateExportService exportService)
        {
            _context = context;
            _exportService = exportService;

            Estimate = new Estimate();
            EstimateItems = new List<EstimateItem>();

            // Sides
            SideList = new List<KeyValuePair<string, string>>
        {
            new("B","Bottom"),
            new("D","Door End"),
            new("E","Exterior"),
            new("F","Front End"),
            new("I","Interior"),
            new("L","Left Side"),
            new("R","Right Side"),
            new("T","Roof/Top"),
            new("U","Understructure"),
            new("X","Both")
        };

            // Areas
            AreaList = new List<KeyValuePair<string, string>>
        {
            new("B","Bottom Half"),
            new("G","Lower Portion"),
            new("H","Higher Portion"),
            new("T","Top Half"),
            new("X","Both Halves"),
            new("L","Left Half"),
            new("R","Right Half")
        };
        }

        /// <summary>
        /// Validation attributes cap Side and Area at one character, the length of every code in
        /// SideList and AreaList.
        /// </summary>
        [BindProperty]
        [MaxLength(1)]
        public string Side { get; set; }
        [BindProperty]
        [MaxLength(1)]
        public string Area { get; set; }
        /// <summary>
        /// Comma-separated EstimateItemId values of removed rows, such as "12,15"; only the edit
        /// branch of OnPostAsync reads it.
        /// </summary>
        [BindProperty]

        public string DeletedIds { get; set; }
        [BindProperty]
        [MaxLength(2)]
        public string PanelNo { get; set; }
        /// <summary>
        /// Set by OnGetAsync when the query carries a positive EstimateId; it is not bound, so it
        /// is false during a POST.
        /// </summary>
        public bool IsEditMode { get; set; }

        public string LocationId { get; set; }

        [BindProperty]
        public Estimate Estimate { get; set; }

        [BindProperty]
        public List<EstimateItem> EstimateItems { get; set; }

        /// <summary>
        /// ContainerNo, InPassId and EstimateId also bind on GET, so the query string fills them
        /// before OnGetAsync runs.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public string? ContainerNo { get; set; }

        [BindProperty(SupportsGet = true)]
        public int? InPassId { get; set; }
        [BindProperty(SupportsGet = true)]
        public int? EstimateId { get; set; }

       
        /// <summary>
        /// Served as the Export handler; the service builds the workbook bytes for the given
        /// estimate id, and they are returned with the xlsx content type and a name such as
        /// Estimate_42.xlsx.
        /// </summary>
        public async Task<IActionResult> OnGetExport(int id)
        {
            var fileBytes = await _exportService.ExportEstimateReplica(id);

            return File(
                fileBytes,
                "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                $"Estimate_{id}.xlsx");
        }

        /// <summary>
        /// Code and label pairs built in the constructor; they are not bound, so they are rebuilt
        /// on every request.
        /// </summary>
        public List<KeyValuePair<string, string>> SideList { get; set; }
        public List<KeyValuePair<string, string>> AreaList { get; set; }

        // ------------------------------------
        // 🔥 AJAX JSON API
        // ------------------------------------
        public async Task<JsonResult> OnGetRepairMastersAsync()
        {
            // Each master table is projected to id and name pairs, giving every dropdown the same
            // shape. The five queries run one after another because a single DbContext does not
            // allow overlapping async queries.
            var locations = await _context.Locations
                .Select(x => new { id = x.LocationId, name = x.LocationName })
                .ToListAsync();

            var components = await _context.Components
                .Select(x => new { id = x.CompId, name = x.CompName })
                .ToListAsync();

            var damages = await _context.Damages
                .Select(x => new { id = x.DamageId, name = x.DamageName })
                .ToListAsync();

            var repairs = await _context.Repairs
                .Select(x => new { id = x.RepairId, name = x.RepairName })
                .ToListAsync();

            var units = await _context.Units
                .Select(x => new { id = x.UnitId, name = x.UnitName })
                .ToListAsync();

            // The anonymous object's property names become the JSON keys, so the client reads
            // result.locations[i].id and .name, and likewise for the other lists.
            var result = new
            {
                locations,
                components,
                damages,
                repairs,
                units
            };

            return new JsonResult(result);
        }

        public async Task<IActionResult> OnGetAsync(int? estimateId, int? inPassId)
        {
            // =========================
            // Always get liner rate
            // =========================
            int passId = inPassId ?? 0;
            // Load Estimate
            if (estimateId != null && estimateId > 0)
            {

                // First load, keyed on the estimateId handler parameter; items come without their
                // navigation properties here.
                var est = await _context.Estimates
                    .Include(e => e.EstimateItems)
                    .FirstOrDefaultAsync(e => e.EstimateId == estimateId);

                if (est != null)
                {
                    Estimate = est;
                    EstimateItems = est.EstimateItems.ToList();
                }
            }

            else
            {
                // With no estimate id, a placeholder estimate carries the in-pass id so the liner
                // lookup below has something to match; when inPassId is absent it is 0.
                Estimate = new Estimate
                {
                    InPassId = passId
                };
            }

           

            // The liner comes from the inward view row for the estimate's in-pass; a missing row
            // or a null LineId gives 0, which matches no liner.
            Estimate.LinerId = await _context.V_Inwards
    .Where(x => x.InPassId == Estimate.InPassId)
    .Select(x => x.LineId)
    .FirstOrDefaultAsync() ?? 0;


            var liner = await _context.Liners
                .FirstOrDefaultAsync(x => x.LineId == Estimate.LinerId);

            // The view reads the rate from ViewData; it is 0 when no liner was found, and
            // OnPostAsync looks the rate up again rather than using a posted value.
            ViewData["ManHourRate"] = liner?.ManHourRate ?? 0;


            Console.WriteLine("GET InPassId: " + Estimate.InPassId);
            Console.WriteLine("GET LinerId: " + Estimate.LinerId);
            Console.WriteLine("GET Rate: " + ViewData["ManHourRate"]);

            // The EstimateId property binds from the same query key as the estimateId parameter,
            // so this reloads the estimate already loaded above, now with component, damage,
            // repair and unit attached to each item for display.
            IsEditMode = EstimateId != null && EstimateId > 0;

            if (EstimateId != null && EstimateId > 0)
            {
                var existingEstimate = await _context.Estimates
                     .Include(e => e.EstimateItems)
                        .ThenInclude(ei => ei.Component)
                     .Include(e => e.EstimateItems)
                        .ThenInclude(ei => ei.Damage)
                     .Include(e => e.EstimateItems)
                        .ThenInclude(ei => ei.Repair)
                     .Include(e => e.EstimateItems)
                        .ThenInclude(ei => ei.Unit)
                     .FirstOrDefaultAsync(e => e.EstimateId == EstimateId);

                if (existingEstimate != null)
                {
                    Estimate = existingEstimate;
                    EstimateItems = existingEstimate.EstimateItems.ToList();
                    // An estimate found by id ends the handler here, so the rate set above is the
                    // one for its own in-pass.
                    return Page();
                }
            }

            // Normalising makes " abc123 " and "ABC123" query the same rows; a null becomes an
            // empty string.
            ContainerNo = (ContainerNo ?? "").Trim().ToUpper();

            // NO container & NO inpass: blank page
            if (string.IsNullOrEmpty(ContainerNo) && passId == 0)
                return Page();

            // inpass required now
            if (passId == 0)
                return Page();

            // Reached only with a positive in-pass id; an empty container number still continues
            // and matches rows whose ContainerNo is empty. This looks for an estimate already
            // created for the in-pass and container pair.
            var containerEstimate = await _context.Estimates
                 .Include(e => e.EstimateItems)
        .ThenInclude(ei => ei.SurveyItem)
        .ThenInclude(s => s.Unit)
                .Include(e => e.EstimateItems)
                 .ThenInclude(ei => ei.Component)   
    .Include(e => e.EstimateItems)
                        .ThenInclude(ei => ei.Damage)
                 .Include(e => e.EstimateItems)
                        .ThenInclude(ei => ei.Repair)
                .FirstOrDefaultAsync(e => e.InPassId == passId && e.ContainerNo == ContainerNo);

            if (containerEstimate != null)
            {
                Estimate = containerEstimate;

                // An estimate that already has rows is shown as stored.
                if (containerEstimate.EstimateItems != null && containerEstimate.EstimateItems.Any())
                {
                    EstimateItems = containerEstimate.EstimateItems.ToList();
                    return Page();
                }

                // Load survey items if no estimate items
                var surveyItems = await _context.SurveyItems
                    .Where(s => s.InPassId == passId && s.ContainerNo == ContainerNo)
                    .OrderBy(s => s.SerialNo)
                    .ToListAsync();

                // An estimate without rows gets one row per survey item, in SerialNo order, with
                // every cost field and GstPercent at 0.
                var newItems = surveyItems.Select(s => new EstimateItem
                {
                    SurveyItemId = s.SurveyItemId,   // 🔥 IMPORTANT
                    LocationId = s.LocationId,
                    ComponentId = s.CompId,
                    DamageId = s.DamageId,
                    RepairId = s.RepairId,
                    Responsibility = s.Responsibility,
                    Length = s.Length,
                    Width = s.Width,
                    UnitId = s.UnitId,
                    Qty = s.Qty,

                    LabourCost = 0,
                    MaterialCost = 0,
                    GstPercent = 0,
                    GstAmount = 0,
                    AssessableValue = 0,
                    GrandTotal = 0
                }).ToList();
                // Seeded rows are saved at once under the existing estimate's id, so a reload
                // finds them in the branch above instead of seeding again. With no survey items
                // nothing is written and the page shows an empty list.
                if (newItems.Any())
                {
                    foreach (var item in newItems)
                        item.EstimateId = Estimate.EstimateId;

                    _context.EstimateItems.AddRange(newItems);
                    await _context.SaveChangesAsync();
                }

                EstimateItems = newItems;
                return Page();
            }

            // brand new estimate
           
            Estimate = new Estimate
            {
                ContainerNo = ContainerNo ?? "",
                InPassId = passId,
                LinerId = Estimate.LinerId,
                EstimateDate = DateTime.Today,
                EstimateNo = "AUTO"
            };

            // The new estimate above is not saved on GET: EstimateNo stays "AUTO" and EstimateId
            // stays 0, which sends OnPostAsync into its insert branch. Survey navigations are
            // loaded so the unsaved rows can show names.
            var surveys = await _context.SurveyItems
                .Include(s => s.Unit)
                .Include(s => s.Component)
                .Include(s => s.Damage)
                .Include(s => s.Repair)
                .Where(s => s.InPassId == passId && s.ContainerNo == ContainerNo)
                .OrderBy(s => s.SerialNo)
                .ToListAsync();

            // Each survey item becomes an unsaved row that keeps SurveyItemId, which OnPostAsync
            // uses to refresh the row from the survey; GST defaults to 18 percent here while costs
            // start at 0.
            EstimateItems = surveys.Select(s => new EstimateItem
            {
                SurveyItemId = s.SurveyItemId,   // 🔥 IMPORTANT
                SurveyItem = s,

                LocationId = s.LocationId,

                ComponentId = s.CompId,
                Component = s.Component,

                DamageId = s.DamageId,
                Damage = s.Damage,

                RepairId = s.RepairId,
                Repair = s.Repair,

                Responsibility = s.Responsibility,

                Length = s.Length,
                Width = s.Width,

                UnitId = s.UnitId,
                Unit = s.Unit,

                Qty = s.Qty,

                LabourCost = 0,
                MaterialCost = 0,
                GstPercent = 18,
                GstAmount = 0,
                AssessableValue = 0,
                GrandTotal = 0
            }).ToList();

            return Page();
        }
        public async Task<JsonResult> OnGetGetEstimateItemAsync(int id)
        {
            // Called as the GetEstimateItem handler with an id; a missing row yields a JSON null
            // body.
            var item = await _context.EstimateItems
                .Include(x => x.SurveyItem)
                .FirstOrDefaultAsync(x => x.EstimateItemId == id);

            if (item == null)
                return new JsonResult(null);

            var result = new
            {
                estimateItemId = item.EstimateItemId,
                locationId = item.LocationId,
                componentId = item.ComponentId,
                damageId = item.DamageId,
                repairId = item.RepairId,
                length = item.Length,
                width = item.Width,
                unitId = item.UnitId,
                qty = item.Qty,

                manHoursUsed = item.ManHoursUsed,
                materialCost = item.MaterialCost,
                gstPercent = item.GstPercent
            };

            return new JsonResult(result);
        }

        // ✅ SAVE (INSERT / UPDATE)
        public async Task<IActionResult> OnPostAsync()
        {
            // Writes the posted row count, each row's id, quantity and labour cost, and the raw
            // DeletedIds to the console.
            Console.WriteLine("POST COUNT: " + EstimateItems.Count);

            foreach (var e in EstimateItems)
            {
                Console.WriteLine($"ID: {e.EstimateItemId}, Qty: {e.Qty}, Labour: {e.LabourCost}");
            }

            Console.WriteLine("DeletedIds: " + DeletedIds);

            // The rate is looked up by the LinerId posted with the estimate; without a matching
            // liner it is 0, which makes every LabourCost 0.
            var liner = await _context.Liners
    .FirstOrDefaultAsync(x => x.LineId == Estimate.LinerId);

            decimal manHourRate = liner?.ManHourRate ?? 0;

            foreach (var item in EstimateItems)
            {
                // Survey-linked rows take location, component, damage, repair, responsibility,
                // size and unit from the survey item, replacing the posted values; quantity keeps
                // the posted value unless it is 0. If the survey item no longer exists, the posted
                // values stay.
                if (item.SurveyItemId != null && item.SurveyItemId > 0)
                {
                    var survey = await _context.SurveyItems
                        .FirstOrDefaultAsync(x => x.SurveyItemId == item.SurveyItemId);

                    if (survey != null)
                    {
                        item.LocationId = survey.LocationId;
                        item.ComponentId = survey.CompId;
                        item.DamageId = survey.DamageId;
                        item.RepairId = survey.RepairId;
                        item.Responsibility = survey.Responsibility;

                        item.Length = survey.Length;
                        item.Width = survey.Width;
                        item.UnitId = survey.UnitId;

                        if (item.Qty == 0)
                            item.Qty = survey.Qty;
                    }
                }
                else
                {
                    // Manual rows turn empty dropdown values into null, so no empty-string key is
                    // stored.
                    item.LocationId = string.IsNullOrEmpty(item.LocationId) ? null : item.LocationId;
                    item.ComponentId = string.IsNullOrEmpty(item.ComponentId) ? null : item.ComponentId;
                    item.DamageId = string.IsNullOrEmpty(item.DamageId) ? null : item.DamageId;
                    item.RepairId = string.IsNullOrEmpty(item.RepairId) ? null : item.RepairId;
                }

                // Applies after the survey fallback, so a row whose posted and survey quantities
                // are both 0 is priced as 1.
                if (item.Qty == 0)
                    item.Qty = 1;

                

                // Example: rate 500, 2 man-hours and Qty 3 give LabourCost 3000; with MaterialCost
                // 1000 the assessable value is 4000, GST at 18 is 720 and GrandTotal is 4720.
                // GstPercent is divided by 100, so it holds a whole percent.
                item.ManHourRate = manHourRate;

                item.LabourCost = item.ManHourRate * item.ManHoursUsed * item.Qty;
                item.AssessableValue = item.LabourCost + item.MaterialCost;
                item.GstAmount = item.AssessableValue * (item.GstPercent / 100);
                item.GrandTotal = item.AssessableValue + item.GstAmount;
            }

            // Calculate totals
            Estimate.TotalAssessable = EstimateItems.Sum(x => x.AssessableValue);
            // These header totals come from the posted rows; the edit branch later recomputes them
            // from the stored rows.
            Estimate.TotalGst = EstimateItems.Sum(x => x.GstAmount);
            Estimate.GrandTotal = Estimate.TotalAssessable + Estimate.TotalGst;

            // NEW estimate
            if (Estimate.EstimateId == 0)
            {
                // Auto generate EstimateNo (EST0001, EST0002, ...). Serializable isolation keeps two
                // concurrent saves from reading the same last number.
                using var tx = await _context.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable);
                // The latest number comes from the row with the highest EstimateId rather than
                // from sorting the text.
                var lastNo = await _context.Estimates
                     .OrderByDescending(x => x.EstimateId)   // real last inserted row
                     .Select(x => x.EstimateNo)
                     .FirstOrDefaultAsync();

                int nextNo = 1;

                // Only an "EST" number moves the sequence: "EST0041" leaves "0041", which parses
                // to 41 and gives 42. A null, "AUTO" or an unparsable suffix restarts at 1.
                if (!string.IsNullOrEmpty(lastNo) && lastNo.StartsWith("EST"))
                {
                    var numPart = lastNo.Replace("EST", "");
                    if (int.TryParse(numPart, out int lastSerial))
                        nextNo = lastSerial + 1;
                }

                // D4 pads to four digits, so 42 becomes "EST0042"; 10000 becomes "EST10000", with
                // five.
                Estimate.EstimateNo = "EST" + nextNo.ToString("D4");
                // A posted status is kept; only a null status defaults to Draft.
                Estimate.Status ??= "Draft";

                _context.Estimates.Add(Estimate);
                // After this save Estimate.EstimateId holds the stored key, and the loop below
                // copies it onto every row before the rows are inserted.
                await _context.SaveChangesAsync();

                foreach (var item in EstimateItems)
                {
                    item.EstimateId = Estimate.EstimateId;
                }

                _context.EstimateItems.AddRange(EstimateItems);
                await _context.SaveChangesAsync();
                // Header and rows commit together; an exception before this point disposes the
                // transaction without a commit, so neither is kept.
                await tx.CommitAsync();
            }
            else
            {
                // EDIT
                var existingItems = await _context.EstimateItems
    .Where(x => x.EstimateId == Estimate.EstimateId)
    .ToListAsync();

                // Rows with an EstimateItemId of 0 are inserted as new; the others update the
                // matching stored row.
                foreach (var item in EstimateItems)
                {
                    item.EstimateId = Estimate.EstimateId;

                    if (item.EstimateItemId == 0)
                    {
                        _context.EstimateItems.Add(item);
                    }
                    else
                    {
                        // Only this estimate's stored rows are searched, so a posted id from
                        // another estimate finds nothing and is skipped.
                        var existing = existingItems.FirstOrDefault(x => x.EstimateItemId == item.EstimateItemId);

                        if (existing != null)
                        {
                            existing.Qty = item.Qty;
                            existing.ManHoursUsed = item.ManHoursUsed;
                            existing.ManHourRate = item.ManHourRate;
                            existing.LabourCost = item.LabourCost;
                            existing.MaterialCost = item.MaterialCost;
                            existing.AssessableValue = item.AssessableValue;
                            existing.GstPercent = item.GstPercent;
                            existing.GstAmount = item.GstAmount;
                            existing.GrandTotal = item.GrandTotal;
                            // Keys and responsibility are overwritten only when non-empty, so a
                            // blank posted value keeps the stored one; size and unit are always
                            // overwritten, even with null.
                            if (!string.IsNullOrEmpty(item.LocationId))
                                existing.LocationId = item.LocationId;

                            if (!string.IsNullOrEmpty(item.ComponentId))
                                existing.ComponentId = item.ComponentId;

                            if (!string.IsNullOrEmpty(item.DamageId))
                                existing.DamageId = item.DamageId;

                            if (!string.IsNullOrEmpty(item.RepairId))
                                existing.RepairId = item.RepairId;

                            if (!string.IsNullOrEmpty(item.Responsibility))
                                existing.Responsibility = item.Responsibility;

                            existing.Length = item.Length;
                            existing.Width = item.Width;
                            existing.UnitId = item.UnitId;

                        }
                    }
                }

                // Remove deleted rows
                if (!string.IsNullOrEmpty(DeletedIds))
                {
                    // Ids are split on commas and parsed; an entry that is not an integer makes
                    // int.Parse throw before any of these changes are saved.
                    var ids = DeletedIds.Split(',').Select(int.Parse).ToList();

                    // Deletion is limited to this estimate's rows, so ids from other estimates are
                    // ignored.
                    var toDelete = _context.EstimateItems
                        .Where(x => x.EstimateId == Estimate.EstimateId && ids.Contains(x.EstimateItemId))
                        .ToList();

                    _context.EstimateItems.RemoveRange(toDelete);

                }


                // Save all changes first
                await _context.SaveChangesAsync();

                // Recalculate totals from actual database items (not from posted items)
                var allItems = await _context.EstimateItems
                    .Where(x => x.EstimateId == Estimate.EstimateId)
                    .ToListAsync();

                // Stored rows include any not posted in this request, so the totals cover the
                // whole estimate; LabourCost plus MaterialCost equals each row's AssessableValue
                // as computed above.
                Estimate.TotalAssessable = allItems.Sum(x => x.LabourCost + x.MaterialCost);
                Estimate.TotalGst = allItems.Sum(x => x.GstAmount);
                Estimate.GrandTotal = Estimate.TotalAssessable + Estimate.TotalGst;

                // Estimate comes from form binding and is not tracked, so it is attached as
                // Modified, and all its bound scalar values are written, not only the totals.
                _context.Entry(Estimate).State = EntityState.Modified;

                await _context.SaveChangesAsync();
            }
            // Redirecting after the save means a browser refresh reloads Index instead of
            // resubmitting the form.
            return RedirectToPage("Index");
        }
    }
}
