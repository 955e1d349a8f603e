/*
 * Page model for the menu page; its empty OnGet leaves all rendering to the view.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using static ZenbeRio.DataAccess.Helper;

namespace ZenbeRio.Pages
{
    public class ZenbeRioMenuModel : PageModel
    {
        public void OnGet()
        {
        }

    }

}
