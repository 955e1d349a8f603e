using Microsoft.AspNetCore.Mvc.RazorPages;

namespace ZenbeRio.Pages.LoginPage
{
    /// <summary>
    /// Shows the current captcha picture on its own; /LoginPage/CaptchaImage draws a new code.
    /// </summary>
    public class CaptchaModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
