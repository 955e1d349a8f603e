/*
 * Serves one form that both creates and edits a liner record. GET fills the author dropdown and,
 * when an id is given, loads the liner into the bound Liner property. POST writes the bound values
 * back, inserting a new row when LineId is 0 and updating the tracked row otherwise. The author
 * list exists only after OnGetAsync runs, so the POST path calls it again before showing an
 * invalid form. The creator and modifier fields come from the session's UserName value and the
 * local clock.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;

namespace ZenbeRio.Pages.Masters.Liners
{
    public class EditModel : PageModel
    {
        private readonly ZenbeRio.Data.ZenbeRioDbContext _context;

        public EditModel(ZenbeRio.Data.ZenbeRioDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Bound on POST, and its LineId tells OnPostAsync whether to insert (0) or update, so the
        /// form must post it back. It starts as an empty object so the create form renders without
        /// a null check.
        /// </summary>
        [BindProperty]
        public Data.Tables.Liner Liner { get; set; } = new();
        /// <summary>
        /// Only OnGetAsync fills this, so it must run before any Page() result; that is why the
        /// invalid-POST branch calls it.
        /// </summary>
        public SelectList AuthorList { get; set; } = default!;

        public async Task<IActionResult> OnGetAsync(int? id)
        {
            // Value and Text are the same fixed code, so the AuthorId that is saved is the code
            // the user sees. The list is rebuilt on every call rather than cached.
            AuthorList = new SelectList(new[]
            {
                new SelectListItem { Value = "OTHERS", Text = "OTHERS" },
                new SelectListItem { Value = "AISSA", Text = "AISSA" },
                new SelectListItem { Value = "ALLCARGO", Text = "ALLCARGO" },
                new SelectListItem { Value = "BALTIC", Text = "BALTIC" },
                new SelectListItem { Value = "BLPL", Text = "BLPL" },
                new SelectListItem { Value = "BWL", Text = "BWL" },
                new SelectListItem { Value = "CMA", Text = "CMA" },
                new SelectListItem { Value = "COSCO", Text = "COSCO" },
                new SelectListItem { Value = "FCL", Text = "FCL" },
                new SelectListItem { Value = "GATI", Text = "GATI" },
                new SelectListItem { Value = "GOODRICH", Text = "GOODRICH" },
                new SelectListItem { Value = "GRNLINK", Text = "GRNLINK" },
                new SelectListItem { Value = "GSL", Text = "GSL" },
                new SelectListItem { Value = "HAMBERG", Text = "HAMBERG" },
                new SelectListItem { Value = "HANJIN", Text = "HANJIN" },
                new SelectListItem { Value = "HAPPAG", Text = "HAPPAG" },
                new SelectListItem { Value = "HOYER", Text = "HOYER" },
                new SelectListItem { Value = "HYUNDAI", Text = "HYUNDAI" },
                new SelectListItem { Value = "INTGULF", Text = "INTGULF" },
                new SelectListItem { Value = "JMC", Text = "JMC" },
                new SelectListItem { Value = "KLINE", Text = "KLINE" },
                new SelectListItem { Value = "LODESTAR", Text = "LODESTAR" },
                new SelectListItem { Value = "MAKS", Text = "MAKS" },
                new SelectListItem { Value = "MOL", Text = "MOL" },
                new SelectListItem { Value = "MSC", Text = "MSC" },
                new SelectListItem { Value = "MSK", Text = "MSK" },
                new SelectListItem { Value = "NYK", Text = "NYK" },
                new SelectListItem { Value = "ONELINE", Text = "ONELINE" },
                new SelectListItem { Value = "OOCL", Text = "OOCL" },
                new SelectListItem { Value = "PERMA", Text = "PERMA" },
                new SelectListItem { Value = "PIL", Text = "PIL" },
                new SelectListItem { Value = "RCL", Text = "RCL" },
                new SelectListItem { Value = "RCS", Text = "RCS" },
                new SelectListItem { Value = "SMARTMARINE", Text = "SMARTMARINE" },
                new SelectListItem { Value = "SRS", Text = "SRS" },
                new SelectListItem { Value = "TCI", Text = "TCI" },
                new SelectListItem { Value = "TGLS", Text = "TGLS" },
                new SelectListItem { Value = "TRANSASIAN", Text = "TRANSASIAN" },
                new SelectListItem { Value = "UNIFEEDER", Text = "UNIFEEDER" },
                new SelectListItem { Value = "VASCO", Text = "VASCO" },
                new SelectListItem { Value = "WANHAI", Text = "WANHAI" },
                new SelectListItem { Value = "WWSHPG", Text = "WWSHPG" },
                new SelectListItem { Value = "XLLENT", Text = "XLLENT" },
                new SelectListItem { Value = "ZIM", Text = "ZIM" }
            }, "Value", "Text");
            // Without an id the form opens empty for a new liner.
            if (id == null)
            {
                return Page();
            }

            // A given id that matches no row gives 404, while a null id gives an empty form.
            var liner = await _context.Liners.FirstOrDefaultAsync(m => m.LineId == id);
            if (liner == null)
            {
                return NotFound();
            }
            Liner = liner;
            return Page();
        }
        public async Task<IActionResult> OnPostAsync()
        {
            if (!ModelState.IsValid)
            {
                // Called with null only to rebuild AuthorList. A null id returns before Liner is
                // touched, so the user's posted values stay in the form, and the returned result
                // is ignored.
                await OnGetAsync(null);
                return Page();
            }

            // FindAsync returns a tracked entity, so the field copies below are saved as an update
            // without calling Update.
            var liner = await _context.Liners.FindAsync(Liner.LineId);
            if (liner == null)
            {
                // Only LineId 0 means create. A post with LineId 7 that matches no row gets 404,
                // while LineId 0 adds a new row stamped with its creator and creation time. The
                // Add comes before the copies, so the shared assignments below also fill the new
                // row.
                if (Liner.LineId != 0) return NotFound();
                _context.Liners.Add(liner = new Data.Tables.Liner { UserCreated = HttpContext.Session.GetString("UserName"), UserCreatedOn = DateTime.Now });
            }

            // Fields are copied one by one instead of attaching the bound object. Creator fields
            // and any property not listed here therefore keep their stored values, and a new
            // column must be added to this list before it is saved.
            liner.LineName = Liner.LineName;
            liner.AuthorId = Liner.AuthorId;
            liner.SealPreFix = Liner.SealPreFix;
            liner.SealSuffix = Liner.SealSuffix;
            liner.ContactPerson = Liner.ContactPerson;
            liner.ContactNo = Liner.ContactNo;
            liner.EmailId = Liner.EmailId;
            liner.IsoCheck = Liner.IsoCheck;
            liner.Rate20 = Liner.Rate20;
            liner.Rate40 = Liner.Rate40;
            liner.ManHourRate = Liner.ManHourRate;
            liner.UserModified = HttpContext.Session.GetString("UserName");
            liner.UserModifiedOn = DateTime.Now;
            await _context.SaveChangesAsync();

            // TempData survives the redirect, so Index can show the message once.
            TempData["Success"] = "Liner Information Updated successfully.";

            return RedirectToPage("./Index");
        }

        private bool LinerExists(int id)
        {
            return _context.Liners.Any(e => e.LineId == id);
        }
    }
}
