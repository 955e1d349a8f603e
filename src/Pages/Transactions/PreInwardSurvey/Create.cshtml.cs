/*
 * Creates a pre-inward survey header. GET only fills the size/type dropdown. POST normalises the
 * container number and stamps the session user and a Draft status. It then rejects a wrong length
 * or an existing active survey for the same container. Otherwise it saves the header and redirects
 * to the entry page for the new survey id.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Transactions.PreInwardSurvey
{
    public class CreateModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public CreateModel(ZenbeRioDbContext context)
        {
            _context = context;
            Header = new SurveyHeader();
        }

        [BindProperty]
        public SurveyHeader Header { get; set; }

        public SelectList? SizeTypes { get; set; }

        public async Task OnGetAsync() => await LoadAsync();

        public async Task<IActionResult> OnPostAsync()
        {
            // A missing container number becomes an empty string here, so it fails the
            // 11-character check below rather than throwing.
            Header.ContainerNo = (Header.ContainerNo ?? "").Trim().ToUpperInvariant();

            // With no user name in session, "System" is recorded as both surveyor and creator.
            var user = HttpContext.Session.GetString("UserName") ?? "System";
            Header.Surveyor = user;
            Header.CreatedBy = user;
            Header.Status = "Draft";

            // These three values are set on the server, so any binding errors for them from the
            // posted form are dropped before validity is checked.
            ModelState.Remove("Header.Surveyor");
            ModelState.Remove("Header.CreatedBy");
            ModelState.Remove("Header.Status");

            if (Header.ContainerNo.Length != 11)
                ModelState.AddModelError("Header.ContainerNo", "Container number must contain 11 characters.");

            // Only Draft or Completed surveys block a new one; a container whose surveys are all
            // Cancelled or Linked can be surveyed again.
            var exists = await _context.SurveyHeaders.AnyAsync(x => x.ContainerNo == Header.ContainerNo && (x.Status == "Draft" || x.Status == "Completed"));
            if (exists)
                ModelState.AddModelError("Header.ContainerNo", "An active pre-inward survey already exists for this container.");

            if (!ModelState.IsValid)
            {
                // The dropdown list is not posted back, so it must be rebuilt before the form is
                // shown again.
                await LoadAsync();
                return Page();
            }

            Header.SurveyDate = DateTime.Now;
            Header.CreatedOn = DateTime.Now;
            _context.SurveyHeaders.Add(Header);
            await _context.SaveChangesAsync();
            // The redirect uses the key held on the saved entity after SaveChangesAsync, so it
            // must come after the save.
            return RedirectToPage("/Transactions/SurveyUpdate/SurveyEntry", new { SurveyId = Header.SurveyId });
        }

        private async Task LoadAsync()
        {
            var types = await _context.SizeAndTypes.OrderBy(x => x.SizeType).ToListAsync();
            SizeTypes = new SelectList(types, nameof(SizeAndType.SizetypeId), nameof(SizeAndType.SizeType));
        }
    }
}
