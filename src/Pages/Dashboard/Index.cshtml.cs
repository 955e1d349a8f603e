using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace ZenbeRio.Pages.Dashboard
{
    /// <summary>
    /// 首頁模型 (Dashboard Model)
    /// ==========================================================================
    /// 功能描述：
    /// 1. 專案首頁：目前僅作為轉向頁面。
    /// 2. 路由重定向：將 Dashboard 請求引導至 "/Home"。
    /// </summary>
    public class IndexModel : PageModel
    {   
        /// <summary>
        /// 處理 GET 請求。
        /// </summary>
        /// <returns>重定向至首頁 (/Home)。</returns>
        public IActionResult OnGet()
        {
            // Always answers with a temporary redirect to the /Home page, so the dashboard page
            // itself never renders.
            return RedirectToPage("/Home");
        }
    }
}
