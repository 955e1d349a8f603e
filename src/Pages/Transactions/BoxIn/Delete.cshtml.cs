/*
 * Handles a POST that deletes one Inwards record by id along with its InTrans rows, then redirects
 * to Index.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;

namespace ZenbeRio.Pages.Transactions.BoxIn
{
    public class DeleteModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public DeleteModel(ZenbeRioDbContext context)
        {
            _context = context;
        }

        [BindProperty]
        public int InPassId { get; set; }

        public async Task<IActionResult> OnPostAsync(int id)
        {
            var entity = await _context.Inwards.FindAsync(id);
            if (entity == null)
            {
                // An unknown id returns 404 before anything is marked for removal.
                return NotFound();
            }

            // The children are marked for deletion alongside the parent, so one SaveChangesAsync
            // call writes both.
            var children = _context.InTrans.Where(t => t.InPassId == id);
            _context.InTrans.RemoveRange(children);
            _context.Inwards.Remove(entity);

            await _context.SaveChangesAsync();
            return RedirectToPage("Index");
        }
    }
}
