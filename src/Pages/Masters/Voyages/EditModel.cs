/*
 * Edits a voyage record. GET loads the row by voyage number and puts a vessel drop-down list of
 * ids and names into ViewData["VesselId"]. POST binds the edited VesselVoy from the form, attaches
 * it as modified so all of its columns are written, saves and redirects to the index with a
 * success message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Masters.Voyages
{
    public class EditModel : PageModel
    {
        private readonly ZenbeRio.Data.ZenbeRioDbContext _context;

        public EditModel(ZenbeRio.Data.ZenbeRioDbContext context)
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

            var vesselvoy =  await _context.VesselVoys.FirstOrDefaultAsync(m => m.VoyageNo == id);
            if (vesselvoy == null)
            {
                return NotFound();
            }
            VesselVoy = vesselvoy;
            ViewData["VesselId"] = new SelectList(_context.Vessels, "VesselId", "VesselName");
            return Page();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            if (!ModelState.IsValid)
            {
                // ViewData does not carry over between requests, so the redisplayed form needs the
                // vessel list built again.
                ViewData["VesselId"] = new SelectList(_context.Vessels, "VesselId", "VesselName");
                return Page();
            }

            _context.Attach(VesselVoy).State = EntityState.Modified;

            try
            {
                await _context.SaveChangesAsync();
                TempData["Success"] = "Voyage Information Updated successfully.";
            }
            catch (DbUpdateConcurrencyException)
            {
                // A concurrency failure returns 404 when the row has gone; if the row still
                // exists, an InvalidOperationException is thrown instead.
                if (!VesselVoyExists(VesselVoy.VoyageNo))
                {
                    return NotFound();
                }
                else
                {
                    throw new InvalidOperationException("Voyage already exists.");
                }
            }

            return RedirectToPage("./Index");
        }

        private bool VesselVoyExists(string id)
        {
          return _context.VesselVoys.Any(e => e.VoyageNo == id);
        }
    }
}
