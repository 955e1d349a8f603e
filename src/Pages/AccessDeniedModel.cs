/*
 * Page model whose GET handler does nothing, so the page renders with no data loaded.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace ZenbeRio.Pages
{
    public class AccessDeniedModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
