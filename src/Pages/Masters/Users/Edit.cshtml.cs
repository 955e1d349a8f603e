/*
 * Edits an existing user record through a Razor page. GET loads the row by id and turns any stored
 * signature bytes into base64 for preview. POST copies the editable fields onto the tracked
 * entity, enforces that a signature exists, optionally rehashes a new password and stores an
 * uploaded signature, then saves. The role dropdown is rebuilt on every request because a
 * SelectList is not posted back with the form.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Masters.Users
{
    public class EditModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public EditModel(ZenbeRioDbContext context)
        {
            _context = context;
        }

        [BindProperty]
        public User Users { get; set; } = default!;

        [BindProperty]
        public Microsoft.AspNetCore.Http.IFormFile? SignatureFile { get; set; }

        public Microsoft.AspNetCore.Mvc.Rendering.SelectList UserRolesList { get; set; }

        [BindProperty]
        public string? SignatureImageBase64 { get; set; }

        private bool UserExists(int id)
        {
            return _context.Users.Any(e => e.UserId == id);
        }

        public async Task<IActionResult> OnGetAsync(int? id)
        {
            if (id == null)
            {
                return NotFound();
            }

            LoadUserRoles();

            // A null id and an id with no matching row both end in NotFound.
            var user = await _context.Users.FirstOrDefaultAsync(m => m.UserId == id);
            if (user == null)
            {
                return NotFound();
            }
            Users = user;

            if (Users.SignImage != null)
            {
                // The page cannot render raw bytes, so the stored signature is sent as base64 and
                // only when bytes exist.
                SignatureImageBase64 = Convert.ToBase64String(Users.SignImage);
            }

            return Page();
        }

        private void LoadUserRoles()
        {
            // The role choices are a fixed list, so both handlers call this before any path that
            // re-renders the page.
            UserRolesList = new Microsoft.AspNetCore.Mvc.Rendering.SelectList(new[] { "Admin", "Supervisor", "Operator" });
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // For an existing user a blank password clears its validation error, so the edit can
            // pass without retyping it; the blank value also skips rehashing later.
            if (Users.UserId > 0 && string.IsNullOrWhiteSpace(Users.Password))
            {
                ModelState.Remove("Users.Password");
            }

            LoadUserRoles();

            if (!ModelState.IsValid)
            {
                // The posted model does not carry the signature bytes, so the preview is reloaded
                // without tracking, since nothing here is saved.
                var userWithSig = await _context.Users.AsNoTracking().FirstOrDefaultAsync(u => u.UserId == Users.UserId);
                if (userWithSig?.SignImage != null)
                {
                    SignatureImageBase64 = Convert.ToBase64String(userWithSig.SignImage);
                }
                return Page();
            }

            // FindAsync returns a tracked entity, so only the fields assigned below change; other
            // columns keep their stored values.
            var userInDb = await _context.Users.FindAsync(Users.UserId);
            if (userInDb == null)
            {
                return NotFound();
            }

            userInDb.UserName = Users.UserName;
            userInDb.UserRole = Users.UserRole;
            userInDb.EmailId = Users.EmailId;
            userInDb.MobileAppAccess = Users.MobileAppAccess;

            bool hasNewFile = SignatureFile != null && SignatureFile.Length > 0;
            bool hasExistingImage = userInDb.SignImage != null;

            // For example, no upload and a null stored image fails with an error, while either a
            // new file or an existing image lets the save continue.
            if (!hasNewFile && !hasExistingImage)
            {
                ModelState.AddModelError("SignatureFile", "Signature is required.");
                if (userInDb.SignImage != null)
                {
                    SignatureImageBase64 = Convert.ToBase64String(userInDb.SignImage);
                }
                return Page();
            }

            if (!string.IsNullOrWhiteSpace(Users.Password))
            {
                // Only the hash from the context helper is stored, never the posted text.
                userInDb.Password = ZenbeRioDbContext.HashPassword(Users.Password);
            }

            if (SignatureFile != null && SignatureFile.Length > 0)
            {
                using (var memoryStream = new MemoryStream())
                {
                    await SignatureFile.CopyToAsync(memoryStream);
                    // The modified-by and modified-on stamps are set only in this branch, when a
                    // new signature is uploaded.
                    userInDb.SignImage = memoryStream.ToArray();
                    userInDb.FileName = SignatureFile.FileName;
                    userInDb.ContentType = SignatureFile.ContentType;
                    userInDb.UserModified = User.Identity?.Name ?? "System";
                    userInDb.UserModifiedOn = DateTime.UtcNow;
                }
            }

            try
            {
                await _context.SaveChangesAsync();
                TempData["Success"] = "User Information Updated successfully.";
            }
            catch (DbUpdateConcurrencyException)
            {
                // If the row was deleted meanwhile the result is NotFound; any other concurrency
                // conflict is rethrown.
                if (!UserExists(Users.UserId))
                {
                    return NotFound();
                }
                else
                {
                    throw;
                }
            }

            return RedirectToPage("./Index");
        }
    }
}
