/*
 * Signs a user in through a fixed order of checks: the captcha first, then the user looked up by
 * trimmed name and the password checked against the stored value, with any failure showing the
 * page again with a message. On success a login history row is saved, session keys are filled with
 * the user and the first depot, and a cookie principal carrying name and role claims is issued
 * before the redirect to the menu.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Generic;

namespace ZenbeRio.Pages.LoginPage
{
    /// <summary>
    /// Web sign-in: checks the captcha and the password hash, records the login and fills the
    /// session keys the pages read.
    /// </summary>
    public class IndexModel : PageModel
    {
        private readonly ZenbeRioDbContext _db;

        public IndexModel(ZenbeRioDbContext db)
        {
            _db = db;
        }

        [BindProperty] public string? UserName { get; set; }
        [BindProperty] public string? Password { get; set; }
        [BindProperty] public string? CaptchaCode { get; set; }
        public string? ErrorMessage { get; set; }

        public void OnGet()
        {
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // Check removes the code from the session whatever the outcome, so every retry,
            // including one after a wrong password, needs a newly drawn captcha.
            if (!Captcha.Check(HttpContext.Session, CaptchaCode))
            {
                ErrorMessage = "The captcha code does not match.";
                return Page();
            }

            var user = await _db.Users.FirstOrDefaultAsync(u => u.UserName == (UserName ?? "").Trim());
            // An unknown user and a wrong password get the same message, and an empty password is
            // rejected before the hash is checked.
            if (user == null || string.IsNullOrEmpty(Password) || !ZenbeRioDbContext.VerifyPassword(user.Password, Password))
            {
                ErrorMessage = "Invalid username or password.";
                return Page();
            }

            _db.LoginHistories.Add(new LoginHistory
            {
                UserId = user.UserId,
                UserName = user.UserName ?? "",
                LoginTime = DateTime.Now,
                IPAddress = HttpContext.Connection.RemoteIpAddress?.ToString() ?? "",
                ComputerName = Environment.MachineName,
                Browser = Request.Headers.UserAgent.FirstOrDefault() ?? "Unknown"
            });
            await _db.SaveChangesAsync();

            // Depots are ordered by DisplayName, or by DepotName where that is null. With no
            // depot, DepotId stays unset, so GetDepotIdOrDefault returns null and the dashboard
            // counts all depots.
            var depot = await _db.ContainerDepots.AsNoTracking()
                .OrderBy(d => d.DisplayName ?? d.DepotName)
                .FirstOrDefaultAsync();

            var session = HttpContext.Session;
            session.SetString("UserName", user.UserName ?? "");
            session.SetString("UserRole", user.UserRole ?? "");
            session.SetString("IsLoggedIn", "true");
            if (depot != null)
            {
                session.SetInt32("DepotId", depot.DepotId);
                session.SetString("DepotName", depot.DepotName ?? "");
                session.SetString("State", depot.State ?? "");
            }

            var identity = new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.Name, user.UserName ?? ""),
                new Claim(ClaimTypes.Role, user.UserRole ?? "")
            }, CookieAuthenticationDefaults.AuthenticationScheme);
            await HttpContext.SignInAsync(new ClaimsPrincipal(identity));

            return RedirectToPage("/ZenbeRioMenu");
        }
    }
}
