/*
 * Shows one voyage record by its voyage number for confirmation and then deletes it. The GET
 * handler loads the row into the bound VesselVoy property for the view. The POST handler looks the
 * row up again, removes it, saves, stores a success message in TempData and redirects to the index
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Masters.Voyages
{
    public class DeleteModel : PageModel
    {
        private readonly ZenbeRio.Data.ZenbeRioDbContext _context;

        public DeleteModel(ZenbeRio.Data.ZenbeRioDbContext context)
        {
            _context = context;
        }

        [BindProperty]
        public VesselVoy VesselVoy { get; set; } = default!;

        public async Task<IActionResult> OnGetAsync(string id)
        {
            if (id == null)
            {
                return NotFound();
            }

            var vesselvoy = await _context.VesselVoys.FirstOrDefaultAsync(m => m.VoyageNo == id);

            if (vesselvoy is not null)
            {
                VesselVoy = vesselvoy;

                return Page();
            }

            return NotFound();
        }

        public async Task<IActionResult> OnPostAsync(string id)
        {
            if (id == null)
            {
                return NotFound();
            }

            // FindAsync looks the row up by primary key. If nothing matches, no row is deleted and
            // the page still redirects, but without the success message.
            var vesselvoy = await _context.VesselVoys.FindAsync(id);
            if (vesselvoy != null)
            {
                VesselVoy = vesselvoy;
                _context.VesselVoys.Remove(VesselVoy);
                await _context.SaveChangesAsync();

                TempData["Success"] = "Voyage Information Deleted successfully.";
            }

            return RedirectToPage("./Index");
        }
    }
}
