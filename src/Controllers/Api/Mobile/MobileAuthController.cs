/*
 * Issues, checks and revokes bearer tokens for a mobile client against the Users table. Login
 * checks the password through ZenbeRioDbContext.VerifyPassword and requires the MobileAppAccess
 * flag. It then stores a fresh 30-day token and expiry on the user row, writes a LoginHistory row
 * and returns the user with the first depot by name. MobileAuthFilter runs before logout and me:
 * it reads the Authorization header, finds the user whose unexpired token matches, and puts that
 * untracked User into HttpContext.Items under "MobileUser" for those actions to read. Each login
 * overwrites the single stored token, so only the latest token for a user stays valid.
 */
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Security.Cryptography;
using System.Text;

namespace ZenbeRio.Controllers.Api.Mobile
{
    [ApiController]
    [Route("api/mobile/auth")]
    public class MobileAuthController : ControllerBase
    {
        private readonly ZenbeRioDbContext _context;

        public MobileAuthController(ZenbeRioDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Both fields are nullable, so a missing JSON property arrives as null and is answered by
        /// Login's own check and message.
        /// </summary>
        public class LoginRequest
        {
            public string? Username { get; set; }
            public string? Password { get; set; }
        }

        [HttpPost("login")]
        [AllowAnonymous]
        public async Task<IActionResult> Login([FromBody] LoginRequest request)
        {
            // A null request, or a username or password that is empty or only whitespace, gets 400
            // with success=false.
            if (request == null || string.IsNullOrWhiteSpace(request.Username) || string.IsNullOrWhiteSpace(request.Password))
                return BadRequest(new { success = false, message = "Username and password are required." });

            // Only the username is trimmed before the lookup; the password goes to VerifyPassword
            // exactly as sent.
            var user = await _context.Users.FirstOrDefaultAsync(u => u.UserName == request.Username.Trim());
            // A user with no stored password cannot log in, and gets the same 401 message as a
            // wrong password, so the two cases look alike to the caller.
            if (user == null || string.IsNullOrEmpty(user.Password))
                return Unauthorized(new { success = false, message = "Invalid username or password." });
            if (!ZenbeRioDbContext.VerifyPassword(user.Password, request.Password))
                return Unauthorized(new { success = false, message = "Invalid username or password." });

            // Access is checked only after the password matches, so the 403 is returned only for
            // correct credentials.
            if (!user.MobileAppAccess)
                return StatusCode(403, new { success = false, message = "Mobile app access is not enabled for this user. Please contact your administrator." });

            // Generate session token
            var token = Guid.NewGuid().ToString("N");
            // The token is a new Guid in format N, 32 hex digits with no hyphens. Storing it on
            // the user row replaces any earlier token, so older mobile sessions stop passing
            // MobileAuthFilter.
            user.MobileToken = token;
            // Expiry is in UTC to match the DateTime.UtcNow comparison in MobileAuthFilter; for
            // example, a login at 10:00 UTC on day 1 stays valid until 10:00 UTC on day 31.
            user.MobileTokenExpiry = DateTime.UtcNow.AddDays(30);
            // Saved before the history row is added, so the token is already stored even if the
            // second save fails.
            await _context.SaveChangesAsync();

            // Record login history
            var ip = Request.Headers["X-Forwarded-For"].FirstOrDefault();
            // The first X-Forwarded-For header value is stored as sent. Without that header the
            // connection's remote address is used, and an empty string if that is unknown too.
            if (string.IsNullOrWhiteSpace(ip))
                ip = HttpContext.Connection.RemoteIpAddress?.ToString() ?? "";
            var ua = Request.Headers.UserAgent.FirstOrDefault() ?? "Unknown";
            // The match is case-insensitive. A missing user agent becomes "Unknown", which does
            // not contain the marker and so is labelled "Mobile".
            var browser = ua.Contains("ZenbeRioMobile", StringComparison.OrdinalIgnoreCase)
                ? "ZenbeRio Mobile" : "Mobile";
            // LoginTime is taken in server local time, while the token expiry above is in UTC.
            _context.LoginHistories.Add(new LoginHistory
            {
                UserId = user.UserId,
                UserName = user.UserName ?? "",
                LoginTime = DateTime.Now,
                IPAddress = ip,
                ComputerName = "Mobile Device",
                Browser = browser
            });
            // Second save, which writes only the history row.
            await _context.SaveChangesAsync();

            // Get default depot
            var depot = await _context.ContainerDepots
                .AsNoTracking()
                .OrderBy(d => d.DisplayName ?? d.DepotName)
                .FirstOrDefaultAsync();

            // When there are no depot rows, depot is null. Otherwise it is the depot that sorts
            // first by DisplayName, using DepotName where DisplayName is null; Me returns the same
            // query and shape.
            return Ok(new
            {
                success = true,
                token,
                user = new { username = user.UserName, role = user.UserRole, email = user.EmailId },
                depot = depot == null ? null : new
                {
                    depotId = depot.DepotId,
                    depotName = depot.DepotName,
                    displayName = depot.DisplayName,
                    state = depot.State
                }
            });
        }

        /// <summary>
        /// Clears the stored token and expiry so that the bearer token no longer passes
        /// MobileAuthFilter.
        /// </summary>
        [HttpPost("logout")]
        [ServiceFilter(typeof(MobileAuthFilter))]
        public async Task<IActionResult> Logout()
        {
            // The filter stores an AsNoTracking copy, so the user is loaded again to get a tracked
            // entity whose changes SaveChangesAsync will write.
            var user = HttpContext.Items["MobileUser"] as User;
            if (user != null)
            {
                var trackedUser = await _context.Users.FirstOrDefaultAsync(u => u.UserId == user.UserId);
                // If the row is gone by now, nothing is saved and success is still returned.
                if (trackedUser != null) { trackedUser.MobileToken = null; trackedUser.MobileTokenExpiry = null; await _context.SaveChangesAsync(); }
            }
            return Ok(new { success = true });
        }

        /// <summary>
        /// Returns the caller's profile and the same default depot as Login, without issuing a new
        /// token or extending the expiry.
        /// </summary>
        [HttpGet("me")]
        [ServiceFilter(typeof(MobileAuthFilter))]
        public async Task<IActionResult> Me()
        {
            var user = HttpContext.Items["MobileUser"] as User;
            // The user is set by MobileAuthFilter; this check only fails if the action runs
            // without that filter.
            if (user == null) return Unauthorized(new { success = false, message = "Not authenticated." });

            var depot = await _context.ContainerDepots
                .AsNoTracking()
                .OrderBy(d => d.DisplayName ?? d.DepotName)
                .FirstOrDefaultAsync();

            return Ok(new
            {
                success = true,
                user = new { username = user.UserName, role = user.UserRole, email = user.EmailId },
                depot = depot == null ? null : new
                {
                    depotId = depot.DepotId,
                    depotName = depot.DepotName,
                    displayName = depot.DisplayName,
                    state = depot.State
                }
            });
        }
    }

    // ── Auth Filter ───────────────────────────────────────────────────────────
    public class MobileAuthFilter : IAsyncActionFilter
    {
        private readonly ZenbeRioDbContext _context;
        public MobileAuthFilter(ZenbeRioDbContext context) { _context = context; }

        /// <summary>
        /// Each failure sets context.Result to 401 and returns without calling next, so the action
        /// never runs.
        /// </summary>
        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            var authHeader = context.HttpContext.Request.Headers["Authorization"].FirstOrDefault();
            // The scheme prefix is matched case-insensitively, so "bearer abc" is accepted as
            // well.
            if (string.IsNullOrWhiteSpace(authHeader) || !authHeader.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                context.Result = new UnauthorizedObjectResult(new { success = false, message = "Missing or invalid authorization token." });
                return;
            }
            // Drops the seven characters of "Bearer " and trims the rest; for example, "Bearer
            // abc " yields "abc".
            var token = authHeader[7..].Trim();
            // A token matches only while its expiry is set and later than the current UTC time.
            // AsNoTracking returns a detached copy, which is why Logout reloads the user before
            // changing it.
            var user = await _context.Users.AsNoTracking()
                .FirstOrDefaultAsync(u => u.MobileToken == token && u.MobileTokenExpiry != null && u.MobileTokenExpiry > DateTime.UtcNow);
            if (user == null)
            {
                context.Result = new UnauthorizedObjectResult(new { success = false, message = "Session expired. Please login again." });
                return;
            }
            // Passed to the action through the per-request Items bag; the key must match the
            // "MobileUser" key that Logout and Me read.
            context.HttpContext.Items["MobileUser"] = user;
            await next();
        }
    }
}
