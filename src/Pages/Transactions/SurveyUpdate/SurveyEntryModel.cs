/*
 * Backs a page for recording survey lines against a container. It works in one of two modes: for a
 * pre-inward survey chosen by SurveyId, or for a container chosen by ContainerNo that is still in
 * stock. OnGet loads the dropdown lists, finds the survey header or the open in-transaction with
 * its inward, and then lists the existing lines. The post handlers add a line, delete a line or
 * mark the survey completed. After a change is saved, add and delete redirect back with
 * ContainerNo and SurveyId, so OnGet rebuilds the page from the database.
 */
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;

namespace ZenbeRio.Pages.Transactions.SurveyUpdate
{
    /// <summary>
    /// Only ContainerNo and SurveyId bind on GET requests. InPassId, Form and the location parts
    /// bind only on posts, so a post handler sees only what the form sends back.
    /// </summary>
    public class SurveyEntryModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public SurveyEntryModel(ZenbeRioDbContext context)
        {
            _context = context;
            // The collections start empty so a view that renders on an early return never meets a
            // null list.
            Form = new SurveyItem();
            Components = new List<SimpleMasterDto>();
            Locations = new List<SimpleMasterDto>();
            Damages = new List<SimpleMasterDto>();
            Repairs = new List<SimpleMasterDto>();
            Units = new List<UnitDto>();
            SurveyList = new List<SurveyItemDto>();
            // The key is the value that posts back into Side and becomes the first character of
            // the location code. The code "B" also appears in AreaList with a different meaning.
            SideList = new()
            {
                new KeyValuePair<string, string>("B", "Bottom"), new KeyValuePair<string, string>("D", "Door End"),
                new KeyValuePair<string, string>("E", "Exterior"), new KeyValuePair<string, string>("F", "Front End"),
                new KeyValuePair<string, string>("I", "Interior"), new KeyValuePair<string, string>("L", "Left Side"),
                new KeyValuePair<string, string>("R", "Right Side"), new KeyValuePair<string, string>("T", "Roof/Top"),
                new KeyValuePair<string, string>("U", "Understructure"), new KeyValuePair<string, string>("X", "Both")
            };
            // Keys here post back into Area and become the second character of the location code.
            AreaList = new()
            {
                new KeyValuePair<string, string>("B", "Bottom Half"), new KeyValuePair<string, string>("G", "Lower Portion"),
                new KeyValuePair<string, string>("H", "Higher Portion"), new KeyValuePair<string, string>("T", "Top Half"),
                new KeyValuePair<string, string>("X", "Both Halves"), new KeyValuePair<string, string>("L", "Left Half"),
                new KeyValuePair<string, string>("R", "Right Half")
            };
        }

        /// <summary>
        /// These three parts are not stored themselves. OnPostAddItem joins them into the line's
        /// LocationId, and its length-of-four check is what rejects an incomplete code.
        /// </summary>
        [BindProperty, MaxLength(1)]
        public string Side { get; set; }
        [BindProperty, MaxLength(1)]
        public string Area { get; set; }
        [BindProperty, MaxLength(2)]
        public string PanelNo { get; set; }

        [BindProperty(SupportsGet = true)]
        public string ContainerNo { get; set; }

        /// <summary>
        /// When SurveyId has a value the page works on that survey's lines. When it is null, the
        /// lines come from InPassId plus ContainerNo.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int? SurveyId { get; set; }

        /// <summary>
        /// OnGet fills this from the header or the in-transaction, using 0 when the source has
        /// none. It must round-trip through the form so posts can scope lines and serial numbers.
        /// </summary>
        [BindProperty]
        public int InPassId { get; set; }

        /// <summary>
        /// The LocationId on Form is ignored; the joined Side, Area and PanelNo code is stored
        /// instead.
        /// </summary>
        [BindProperty]
        public SurveyItem Form { get; set; }
        public Inward InwardHeader { get; set; }
        public SurveyHeader? PreSurveyHeader { get; set; }
        public bool HasSurveyContext => InwardHeader != null || PreSurveyHeader != null;
        /// <summary>
        /// This is true in stock mode, where no header exists, and for a Draft survey. Any other
        /// status makes the page read-only.
        /// </summary>
        public bool CanEditSurvey => PreSurveyHeader == null || PreSurveyHeader.Status == "Draft";
        public string ErrorMessage { get; set; }

        public List<SimpleMasterDto> Components { get; set; }
        public List<SimpleMasterDto> Locations { get; set; }
        public List<SimpleMasterDto> Damages { get; set; }
        public List<SimpleMasterDto> Repairs { get; set; }
        public List<UnitDto> Units { get; set; }

        public List<SurveyItemDto> SurveyList { get; set; }

        /// <summary>
        /// The dropdowns are loaded before any branch, so every page render, including error
        /// renders, has its lists.
        /// </summary>
        public async Task<IActionResult> OnGet()
        {
            await LoadMasters();

            if (SurveyId.HasValue)
            {
                PreSurveyHeader = await _context.SurveyHeaders
                    .Include(x => x.SizeType)
                    .FirstOrDefaultAsync(x => x.SurveyId == SurveyId.Value);

                // An unknown SurveyId gives 404 rather than an empty page.
                if (PreSurveyHeader == null)
                    return NotFound();

                // Container and in-pass come from the header, so later posts carry the survey's
                // own values.
                ContainerNo = PreSurveyHeader.ContainerNo;
                InPassId = PreSurveyHeader.InPassId ?? 0;
                await LoadSurveyItems();
                return Page();
            }

            // Without a survey or a container there is nothing to look up, so an empty form is
            // shown.
            if (string.IsNullOrWhiteSpace(ContainerNo)) return Page();

            // In stock means the in-transaction has no out-pass, with null and 0 both meaning
            // none. With no ordering, one match is picked if several exist. The includes bring in
            // the inward and its related records for the header display.
            var inTran = await _context.InTrans
                .Where(t => t.ContainerNo == ContainerNo && (t.OutPassId == null || t.OutPassId == 0))
                .Include(t => t.Inward).ThenInclude(i => i.Liner)
                .Include(t => t.Inward).ThenInclude(i => i.Customer)
                .Include(t => t.Inward).ThenInclude(i => i.Movement)
                .Include(t => t.Inward).ThenInclude(i => i.Places)
                .Include(t => t.Inward).ThenInclude(i => i.Transporter)
                .FirstOrDefaultAsync();

            // The page still renders with the error message instead of returning 404.
            if (inTran == null)
            {
                ErrorMessage = "Container not found or not available in stock.";
                return Page();
            }

            InPassId = inTran.InPassId ?? 0;
            InwardHeader = inTran.Inward;

            if (InwardHeader == null)
            {
                ErrorMessage = "Inward record missing.";
                return Page();
            }

            await LoadSurveyItems();
            return Page();
        }

        /// <summary>
        /// The five queries run one after another because one DbContext cannot run several queries
        /// at the same time.
        /// </summary>
        private async Task LoadMasters()
        {
            Components = await _context.Components.OrderBy(x => x.CompName).Select(x => new SimpleMasterDto(x.CompId, x.CompName)).ToListAsync();
            Locations = await _context.Locations.OrderBy(x => x.LocationName).Select(x => new SimpleMasterDto(x.LocationId, x.LocationName)).ToListAsync();
            Damages = await _context.Damages.OrderBy(x => x.DamageName).Select(x => new SimpleMasterDto(x.DamageId, x.DamageName)).ToListAsync();
            Repairs = await _context.Repairs.OrderBy(x => x.RepairName).Select(x => new SimpleMasterDto(x.RepairId, x.RepairName)).ToListAsync();
            Units = await _context.Units.OrderBy(x => x.UnitName).Select(x => new UnitDto(x.UnitId, x.UnitName)).ToListAsync();
        }

        /// <summary>
        /// Each display name comes from a subquery on its master table. A location code with no
        /// Location row is shown as the raw code, for example "LB03". The other names can still be
        /// null when no master row matches.
        /// </summary>
        private async Task LoadSurveyItems()
        {
            // With a SurveyId the lines belong to the pre-arrival survey, otherwise to the container on
            // its stock in-pass. This filter must stay the same as the one used for serial numbering.
            SurveyList = await _context.SurveyItems
                .Where(s => SurveyId.HasValue ? s.SurveyId == SurveyId : s.InPassId == InPassId && s.ContainerNo == ContainerNo)
                .OrderBy(s => s.SerialNo)
                .Select(s => new SurveyItemDto(
                    s.SurveyItemId,
                    s.SerialNo,
                    _context.Components.Where(c => c.CompId == s.CompId).Select(c => c.CompName).FirstOrDefault()!,
                    _context.Locations.Where(c => c.LocationId == s.LocationId).Select(c => c.LocationName).FirstOrDefault() ?? s.LocationId,
                    _context.Damages.Where(c => c.DamageId == s.DamageId).Select(c => c.DamageName).FirstOrDefault()!,
                    _context.Repairs.Where(c => c.RepairId == s.RepairId).Select(c => c.RepairName).FirstOrDefault()!,
                    s.Responsibility!,
                    s.Length,
                    s.Width,
                    _context.Units.Where(u => u.UnitId == s.UnitId).Select(u => u.UnitName).FirstOrDefault()!,
                    s.Qty,
                    s.Remarks!
                )).ToListAsync();
        }

        public List<KeyValuePair<string, string>> SideList { get; set; }
        public List<KeyValuePair<string, string>> AreaList { get; set; }

        /// <summary>
        /// Masters are reloaded first because the invalid-location path re-renders the page through
        /// OnGet.
        /// </summary>
        public async Task<IActionResult> OnPostAddItem()
        {
            await LoadMasters();

            // The draft check queries the status directly, and an unknown SurveyId fails it the
            // same way as a non-draft one.
            if (SurveyId.HasValue)
            {
                var isDraft = await _context.SurveyHeaders
                    .AnyAsync(x => x.SurveyId == SurveyId && x.Status == "Draft");
                if (!isDraft)
                    return BadRequest("Only draft pre-inward surveys can be edited.");
            }

            // Without a container the handler returns to the page without saving anything.
            if (String.IsNullOrWhiteSpace(ContainerNo)) return RedirectToPage();
            // Side, Area and PanelNo have max lengths of 1, 1 and 2, so a total under 4 means one
            // of them is missing or the panel is one character, and over 4 means one is too long.
            // For example, "L" + "B" + "03" gives "LB03". A null part joins as empty, so a null
            // part also fails this check.
            string locationId = Side + Area + PanelNo;

            if (locationId.Length != 4)
            {
                ErrorMessage = "Invalid Location";
                // The header and survey lines must be reloaded on this path because the post does
                // not carry them; the page's own load does both.
                return await OnGet();
            }

            // Serial numbers are scoped to the draft survey when SurveyId is set, otherwise to the
            // container on its in-pass. An empty list gives 0, so the first line becomes serial 1.
            var maxSerial = await _context.SurveyItems
                .Where(x => SurveyId.HasValue ? x.SurveyId == SurveyId : x.InPassId == InPassId && x.ContainerNo == ContainerNo)
                .MaxAsync(x => (int?)x.SerialNo) ?? 0;

            // Context fields come from the bound page properties and detail fields from Form. If
            // the highest existing serial is 3, the new line gets 4.
            var item = new SurveyItem
            {
                InPassId = InPassId,
                SurveyId = SurveyId,
                ContainerNo = ContainerNo,
                SerialNo = maxSerial + 1,

                CompId = Form.CompId,
                LocationId = locationId,
                DamageId = Form.DamageId,
                RepairId = Form.RepairId,
                Responsibility = Form.Responsibility,
                Length = Form.Length,
                Width = Form.Width,
                UnitId = Form.UnitId,
                Qty = Form.Qty,
                Remarks = Form.Remarks,

                UserCreated = HttpContext.Session.GetString("UserName"),
                CreatedOn = DateTime.Now
            };

            // Redirecting after the save means a browser refresh repeats the GET, not the insert.
            _context.SurveyItems.Add(item);
            await _context.SaveChangesAsync();

            return RedirectToPage(new { ContainerNo = ContainerNo, SurveyId = SurveyId });
        }

        /// <summary>
        /// An id that matches no row does nothing and just redirects.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int id)
        {
            var rec = await _context.SurveyItems.FindAsync(id);
            if (rec != null)
            {
                // The draft check uses the line's own SurveyId, not the bound one. Lines without a
                // survey, meaning stock lines, are removed without a status check.
                if (rec.SurveyId.HasValue)
                {
                    var isDraft = await _context.SurveyHeaders
                        .AnyAsync(x => x.SurveyId == rec.SurveyId && x.Status == "Draft");
                    if (!isDraft)
                        return BadRequest("Only draft pre-inward surveys can be edited.");
                }

                _context.SurveyItems.Remove(rec);
                await _context.SaveChangesAsync();
            }

            return RedirectToPage(new { ContainerNo = ContainerNo, SurveyId = SurveyId });
        }

        public async Task<IActionResult> OnPostCompleteAsync()
        {
            // Completion applies only to pre-inward surveys, so stock mode is rejected.
            if (!SurveyId.HasValue)
                return BadRequest();

            var header = await _context.SurveyHeaders.FindAsync(SurveyId.Value);
            if (header == null)
                return NotFound();

            // Only Linked and Cancelled are blocked here, so a Completed survey can be completed
            // again, which refreshes its modified fields.
            if (header.Status == "Linked" || header.Status == "Cancelled")
                return BadRequest();

            var hasItems = await _context.SurveyItems
                .AnyAsync(x => x.SurveyId == SurveyId.Value);

            if (!hasItems)
            {
                // TempData keeps the message across the redirect. Only SurveyId is passed because
                // OnGet restores ContainerNo from the header.
                TempData["Error"] = "Add at least one survey item before completing the survey.";
                return RedirectToPage(new { SurveyId });
            }

            header.Status = "Completed";
            // A session without a user name is recorded as "System".
            header.ModifiedBy = HttpContext.Session.GetString("UserName") ?? "System";
            header.ModifiedOn = DateTime.Now;

            await _context.SaveChangesAsync();
            TempData["Success"] = "Survey completed and is awaiting inward.";
            return RedirectToPage("/Transactions/PreInwardSurvey/Index");
        }

        /// <summary>
        /// Master ids are strings for these four tables, while units use integer ids.
        /// </summary>
        public record SimpleMasterDto(string Id, string Name);
        public record UnitDto(int UnitId, string UnitName);
        /// <summary>
        /// Holds one display row from LoadSurveyItems, with master ids replaced by names.
        /// </summary>
        public record SurveyItemDto(
            int SurveyItemId, int SerialNo, string ComponentName, string LocationName,
            string DamageName, string RepairName, string Responsibility, decimal Length,
            decimal Width, string UnitName, decimal Qty, string Remarks
        );
    }
}
