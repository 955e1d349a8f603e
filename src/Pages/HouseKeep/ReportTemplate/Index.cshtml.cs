/*
 * Loads all Liner rows sorted by LineName into Liners on each GET, so the page can list every line
 * for report template setup.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.HouseKeep.ReportTemplate
{
    public class IndexModel(ZenbeRioDbContext context) : PageModel
    {
        
        public List<Liner> Liners { get; set; } = new();

        public async Task OnGetAsync()
        {
            Liners = await context.Liners.OrderBy(l => l.LineName).ToListAsync();
        }
    }
}
