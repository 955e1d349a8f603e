/*
 * Edits the single tariff row attached to one liner, which is identified by lineId. GET requires
 * the liner to exist, shows its name, and loads its tariff, or a blank one that already carries
 * the LineId. POST updates the stored tariff for that LineId, or adds the posted one if there is
 * none, then redirects back to the same page. LinerName is not posted, so every redisplay has to
 * look it up again.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;

namespace ZenbeRio.Pages.Masters.Liners;
using Data.Tables;

public class TariffSetupModel : PageModel
{
    private readonly ZenbeRio.Data.ZenbeRioDbContext _context;

    public TariffSetupModel(ZenbeRio.Data.ZenbeRioDbContext context)
    {
        // These defaults are never null, so the page can render before a handler assigns them.
        _context = context;
        Tariff   = new();
        LinerName = "";
    }

    [BindProperty]
    public Tariff Tariff { get; set; }
    public string LinerName { get; set; }

    public async Task<IActionResult> OnGetAsync(int lineId)
    {
        var liner = await _context.Liners.FindAsync(lineId);
        if (liner == null)
        {
            return NotFound();
        }

        LinerName = liner.LineName ?? "";

        // Only the first tariff found for the line is used. A new, unsaved tariff carries LineId
        // so the form posts it back and POST can match the line.
        var tariff = await _context.Tariffs.FirstOrDefaultAsync(t => t.LineId == lineId);
        if (tariff == null)
        {
            tariff = new Tariff { LineId = lineId };
        }

        Tariff = tariff;
        return Page();
    }

    public async Task<IActionResult> OnPostAsync()
    {
        if (!ModelState.IsValid)
        {
            // The name is looked up again because it is not bound. If the liner is missing, the
            // form shows an empty name rather than returning 404.
            LinerName = (await _context.Liners.FindAsync(Tariff.LineId))?.LineName ?? "";
            return Page();
        }
        var existingTariff = await _context.Tariffs.FirstOrDefaultAsync(t => t.LineId == Tariff.LineId);
        if (existingTariff == null)
        {
            // The bound object itself is inserted, so its LineId is the one from the form.
            _context.Tariffs.Add(Tariff);
        }
        else
        {
            // Copies each rate field onto the tracked row. A new tariff column must be added to
            // this list before it is updated.
            existingTariff.Sweep20 = Tariff.Sweep20;
            existingTariff.Sweep40 = Tariff.Sweep40;
            existingTariff.WaterWash20 = Tariff.WaterWash20;
            existingTariff.WaterWash40 = Tariff.WaterWash40;
            existingTariff.ChemWash20 = Tariff.ChemWash20;
            existingTariff.ChemWash40 = Tariff.ChemWash40;
            existingTariff.LiftOff20 = Tariff.LiftOff20;
            existingTariff.LiftOff40 = Tariff.LiftOff40;
            existingTariff.LiftOn20 = Tariff.LiftOn20;
            existingTariff.LiftOn40 = Tariff.LiftOn40;
            existingTariff.FreeDays20 = Tariff.FreeDays20;
            existingTariff.FreeDays40 = Tariff.FreeDays40;
            existingTariff.Rental20 = Tariff.Rental20;
            existingTariff.Rental40 = Tariff.Rental40;
        }
        await _context.SaveChangesAsync();
        TempData["Success"] = "Tariff saved successfully";
        // Redirecting with lineId makes GET reload the saved values, and a browser refresh does
        // not send the form again.
        return RedirectToPage(new { lineId = Tariff.LineId });
    }
}
