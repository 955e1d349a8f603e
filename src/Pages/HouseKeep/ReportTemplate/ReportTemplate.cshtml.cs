/*
 * Edits the ordered set of report fields for one Liner and one report category, both identified by
 * LineId and RepName. GET loads the Liner, every BaseTemplate of that category as the pool to pick
 * from, and the line's chosen RepTemplate rows with their BaseTemplate, ordered by SerialNo. The
 * add, delete and clear-all handlers change RepTemplate rows and then redirect with the same
 * LineId and RepName, so GET rebuilds the page from the database.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.HouseKeep.ReportTemplate
{
    public class ReportTemplateModel(ZenbeRioDbContext context) : PageModel
    {
        /// <summary>
        /// SupportsGet lets this value come from the query string on GET as well as from the form
        /// on POST, so every handler works on the same line.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int LineId { get; set; }

        [BindProperty(SupportsGet = true)]
        public string RepName { get; set; } = "Inward";

        [BindProperty]
        public string? RepField { get; set; }

        public Liner SelectedLiner { get; set; }

        public List<BaseTemplate> FilteredBaseTemplates { get; set; } = [];
        public List<RepTemplate> FilteredRepTemplates { get; set; } = [];

        public async Task OnGetAsync()
        {
            // FindAsync searches by primary key, and SelectedLiner stays null when no Liner has
            // this id.
            SelectedLiner = await context.Liners.FindAsync(LineId);

            // Base templates are filtered only by category, so every line sees the same pool of
            // fields.
            FilteredBaseTemplates = await context.BaseTemplates
                .Where(b => b.RepName == RepName)
                .OrderBy(b => b.BaseId)
                .ToListAsync();

            FilteredRepTemplates = await context.RepTemplates
                .Where(r => r.LineId == LineId && r.RepName == RepName)
                .Include(r => r.BaseTemplate)
                .OrderBy(r => r.SerialNo)
                .ToListAsync();
        }

        public async Task<IActionResult> OnPostAddAsync(int baseId)
        {
            var repName = RepName;
            var alreadyExists = await context.RepTemplates
                .AnyAsync(r => r.BaseId == baseId && r.LineId == LineId && r.RepName == repName);

            // Only one RepTemplate is allowed per BaseId, LineId and RepName. A repeated add
            // stores a warning in TempData, which lasts into the redirected request.
            if (alreadyExists)
            {
                TempData["Warning"] = "This template is already added for the selected category.";
                return RedirectToPage(new { LineId, RepName = repName });
            }

            // The cast to int? makes MaxAsync return null on an empty set, which gives 0 and then
            // serial 1. If serials 1, 2 and 5 exist, the new row gets 6. Gaps left by deletions
            // are not refilled.
            var nextSerial = (await context.RepTemplates
                .Where(r => r.LineId == LineId && r.RepName == repName)
                .MaxAsync(r => (int?)r.SerialNo)) ?? 0;
            nextSerial++;

            var baseTemplate = await context.BaseTemplates.FindAsync(baseId);
            // An unknown baseId adds nothing, but the method still redirects.
            if (baseTemplate is not null)
            {
                var repTemplate = new RepTemplate
                {
                    BaseId = baseId,
                    LineId = LineId,
                    RepName = repName,
                    RepField = baseTemplate.RepField,
                    DispName = baseTemplate.DispName,
                    SerialNo = nextSerial
                };

                context.RepTemplates.Add(repTemplate);
                await context.SaveChangesAsync();
            }

            return RedirectToPage(new { LineId, RepName = repName });
        }

        public async Task<IActionResult> OnPostDeleteAsync(int baseId)
        {
            // The duplicate check in add keeps this match unique. The other rows keep their
            // SerialNo values.
            var repTemplate = await context.RepTemplates
                .FirstOrDefaultAsync(x => x.BaseId == baseId && x.LineId == LineId && x.RepName == RepName);

            if (repTemplate is not null)
            {
                context.RepTemplates.Remove(repTemplate);
                await context.SaveChangesAsync();
            }

            return RedirectToPage(new { LineId, RepName });
        }


        public async Task<IActionResult> OnPostClearAllAsync()
        {
            var toDelete = context.RepTemplates
                .Where(r => r.LineId == LineId && r.RepName == RepName);

            // RemoveRange enumerates the query to load the matching rows, and SaveChanges then
            // deletes them. If nothing matches, nothing is removed.
            context.RepTemplates.RemoveRange(toDelete);
            await context.SaveChangesAsync();
            return RedirectToPage(new { LineId, RepName });
        }
    }
}
