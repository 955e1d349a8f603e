/*
 * Edits one account transaction. Its separate Credit and Debit columns are shown as a single
 * Amount with a CR/DR type. On GET the type is derived from whichever column is set. On POST the
 * Amount is split back into the columns, and then the posted entity is attached as modified and
 * saved. The customer drop-down is rebuilt every time the page is rendered.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;

namespace ZenbeRio.Pages.Masters.AccTrans
{
    public class EditModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public EditModel(ZenbeRioDbContext context)
        {
            _context = context;
        }

        [BindProperty]
        public ZenbeRio.Data.Tables.AccTran AccTran { get; set; } = default!;
        public SelectList CustomerList { get; set; } = default!;

        public async Task<IActionResult> OnGetAsync(int id)
        {
            var accTran = await _context.AccTrans.FindAsync(id);
            if (accTran == null)
            {
                return NotFound();
            }

            AccTran = accTran;
            // A positive Credit is shown as the amount. Otherwise Debit is used, so a row with
            // both at zero shows as 0 DR.
            AccTran.Amount = AccTran.Credit > 0 ? AccTran.Credit : AccTran.Debit;
            AccTran.AmountType = AccTran.Credit > 0 ? "CR" : "DR";
            await LoadCustomersAsync();
            return Page();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // The split runs first, so Credit and Debit reflect the entered amount whether the
            // page is saved or redisplayed.
            ApplyAmount();

            if (!ModelState.IsValid)
            {
                await LoadCustomersAsync();
                return Page();
            }

            // The entity is not loaded first. The posted values are written as an update, keyed by
            // TransId.
            _context.Attach(AccTran).State = EntityState.Modified;

            try
            {
                await _context.SaveChangesAsync();
            }
            catch (DbUpdateConcurrencyException)
            {
                // If the row was deleted in the meantime, the result is NotFound. Any other
                // concurrency failure is rethrown.
                var exists = await _context.AccTrans.AnyAsync(x => x.TransId == AccTran.TransId);
                if (!exists)
                {
                    return NotFound();
                }

                throw;
            }

            TempData["Success"] = "Account transaction updated successfully.";
            return RedirectToPage("Index");
        }

        private void ApplyAmount()
        {
            // The sign is dropped, so -40 with CR gives Credit 40 and Debit 0. Any type other than
            // CR, in any case and including null, becomes a debit.
            var amount = Math.Abs(AccTran.Amount);
            if (string.Equals(AccTran.AmountType, "CR", StringComparison.OrdinalIgnoreCase))
            {
                AccTran.Credit = amount;
                AccTran.Debit = 0;
            }
            else
            {
                AccTran.Debit = amount;
                AccTran.Credit = 0;
            }
        }

        private async Task LoadCustomersAsync()
        {
            var customers = await _context.Customers.AsNoTracking()
                .OrderBy(x => x.CustName)
                .ToListAsync();
            CustomerList = new SelectList(customers, "CustId", "CustName");
        }
    }
}
