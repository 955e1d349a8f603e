/*
 * Deletes one account transaction by id on POST and always redirects to Index.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using ZenbeRio.Data;

namespace ZenbeRio.Pages.Masters.AccTrans
{
    public class DeleteModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public DeleteModel(ZenbeRioDbContext context)
        {
            _context = context;
        }

        public async Task<IActionResult> OnPostAsync(int id)
        {
            var accTran = await _context.AccTrans.FindAsync(id);
            // An unknown id does nothing: no delete, no success message and no error.
            if (accTran != null)
            {
                _context.AccTrans.Remove(accTran);
                await _context.SaveChangesAsync();
                TempData["Success"] = "Account transaction deleted successfully.";
            }

            return RedirectToPage("Index");
        }
    }
}
