/*
 * Handles GET for the index page with an empty OnGet, keeping the injected logger in a field.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace ZenbeRio.Pages
{
    public class IndexModel : PageModel
    {
        private readonly ILogger<IndexModel> _logger;

        public IndexModel(ILogger<IndexModel> logger)
        {
            _logger = logger;
        }

        public void OnGet()
        {

        }
    }
}
