/*
 * Logs the user out by emptying the server-side session, asking the browser to expire the session
 * and auth cookies, then redirecting to the home page.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;

namespace ZenbeRio.Pages.Account
{
    public class LogOutModel : PageModel
    {
        public IActionResult OnPost()
        {
            // Clear all session data
            HttpContext.Session.Clear();

            // Expire session cookie
            Response.Cookies.Delete(".AspNetCore.Session");
            // Deleting a cookie only adds an expiring Set-Cookie header to this response; the
            // browser drops it once the redirect arrives.
            Response.Cookies.Delete(".AspNetCore.Cookies");

            return RedirectToPage("/Index");
        }
    }
}
