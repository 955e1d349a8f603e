/*
 * Razor page for editing a booking and assigning containers to it. OnGet loads the booking by id,
 * then fills the line and customer dropdowns and two paged container lists: free containers that
 * have not moved out (matched by search text, or else by the booking's line) and containers
 * already on this booking. OnPost validates the totals, checks that the booking number is unique,
 * and checks that the new 20FT/40FT totals are not below the counts already assigned, before
 * copying the edited fields onto the stored row. OnPostAddContainer and OnPostRemoveContainer set
 * or clear BookingId and SealNo on InTrans rows, and GetContainerLength supplies the 20/40
 * classification behind every limit check.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Data.Views;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenbeRio.Pages.Transactions.Bookings
{
    public class EditModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        /// <summary>
        /// Page size shared by the available and allotted lists; for example, 17 matching
        /// containers give 3 pages.
        /// </summary>
        public const int ContainerPageSize = 8;

        public EditModel(ZenbeRioDbContext context)
        {
            _context = context;

            // Defaults set here keep the view from seeing null lists on any path; model binding
            // runs after construction, so page numbers in the query string replace the default of
            // 1.
            Booking = new Booking();
            LineList = new List<SelectListItem>();
            CustomerList = new List<SelectListItem>();
            AllottedContainers = new List<CreateModel.ContainerDisplayViewModel>();
            AvailablePage = 1;
            AllottedPage = 1;
            FilteredContainers = new List<CreateModel.ContainerDisplayViewModel>();
        }

        /// <summary>
        /// Bound only on POST, so OnPost sees the submitted fields while OnGet fills it from the
        /// database.
        /// </summary>
        [BindProperty]
        public Booking Booking { get; set; }

        public List<SelectListItem> LineList { get; set; }

        public List<SelectListItem> CustomerList { get; set; }

        public List<CreateModel.ContainerDisplayViewModel> AllottedContainers { get; set; }

        /// <summary>
        /// Bound on GET as well, so the search text in the query string is kept while paging.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public string? SearchContainer { get; set; }

        [BindProperty(SupportsGet = true)]
        public int AvailablePage { get; set; }

        [BindProperty(SupportsGet = true)]
        public int AllottedPage { get; set; }

        public int AvailableTotalPages { get; set; }

        public int AllottedTotalPages { get; set; }

        public List<CreateModel.ContainerDisplayViewModel> FilteredContainers { get; set; }

        /// <summary>
        /// An unknown id sends the user back to the booking list instead of rendering an empty
        /// form.
        /// </summary>
        public IActionResult OnGet(int id, string? SearchContainer)
        {
            Booking = _context.Bookings
                .FirstOrDefault(b => b.BookingId == id);

            if (Booking == null)
                return RedirectToPage("/Transactions/Bookings/Index");

            this.SearchContainer = SearchContainer;

            // These loaders read Booking.LineId and Booking.BookingId, so they must run after
            // Booking is loaded.
            LoadDropdowns();
            LoadFilteredContainers();
            LoadAllottedContainers();
            return Page();
        }

        public IActionResult OnPost()
        {
            ValidateBookingTotals();

            // The lists are not posted back, so every early return reloads them; here they use the
            // posted Booking's LineId and BookingId.
            if (!ModelState.IsValid)
            {
                LoadDropdowns();
                LoadFilteredContainers();
                LoadAllottedContainers();
                return Page();
            }

            // The current booking is excluded, so saving without changing the number is not
            // reported as a duplicate.
            bool exists = _context.Bookings.Any(b =>
                b.BookingNo == Booking.BookingNo &&
                b.BookingId != Booking.BookingId);

            if (exists)
            {
                ModelState.AddModelError(
                    "BookingNo",
                    $"Booking Number '{Booking.BookingNo}' already exists.");

                LoadDropdowns();
                LoadFilteredContainers();
                LoadAllottedContainers();
                return Page();
            }
            // A tracked copy is re-read and only six fields are copied onto it, so columns not on
            // the form keep their stored values.
            var booking = _context.Bookings.FirstOrDefault(b => b.BookingId == Booking.BookingId);

            if (booking == null)
                return RedirectToPage("/Transactions/Bookings/Index");

            // 1. Get current assigned 20FT and 40FT counts
            var assignedCounts = _context.V_Inwards
                .Where(v => v.BookingId == Booking.BookingId)
                .Select(v => new { v.SizeNo, v.IsoName })
                .ToList()
                .GroupBy(v => GetContainerLength(v.SizeNo, v.IsoName))
                .ToDictionary(g => g.Key, g => g.Count());

            // A missing key gives 0. Containers classified as 0 fall under key 0 and count toward
            // neither limit. For example, with three 20FT containers assigned and Tot20 posted as
            // 2, the Tot20 error is added.
            int current20 = assignedCounts.GetValueOrDefault(20);
            int current40 = assignedCounts.GetValueOrDefault(40);

            // 2. Validate against new totals
            if ((Booking.Tot20 ?? 0) < current20)
            {
                ModelState.AddModelError("Tot20", $"Total 20FT cannot be less than {current20}, because those containers are already assigned.");
            }
            if ((Booking.Tot40 ?? 0) < current40)
            {
                ModelState.AddModelError("Tot40", $"Total 40FT cannot be less than {current40}, because those containers are already assigned.");
            }

            if (!ModelState.IsValid)
            {
                LoadDropdowns();
                LoadFilteredContainers();
                LoadAllottedContainers();
                return Page();
            }

            booking.BookingNo = Booking.BookingNo;
            booking.BookingDate = Booking.BookingDate;
            booking.LineId = Booking.LineId;
            booking.CustId = Booking.CustId;
            booking.Tot20 = Booking.Tot20;
            booking.Tot40 = Booking.Tot40;

            _context.SaveChanges();

            TempData["Success"] = "Booking updated successfully.";

            // Redirecting after a successful save keeps a browser refresh from resubmitting the
            // form; TempData carries the message across the redirect.
            return RedirectToPage(new { id = Booking.BookingId });
        }

        /// <summary>
        /// Called from script: each failed check returns BadRequest with an error object and
        /// success returns JSON. Checks run in this order: both records exist, the seal is present
        /// and at most 15 characters after trimming, the lines match, the container is unassigned,
        /// its length is 20 or 40, and the limit is not reached.
        /// </summary>
        public IActionResult OnPostAddContainer(int BookingId, int InTranId, string SealNo)
        {
            var booking = _context.Bookings.Find(BookingId);
            var container = _context.V_Inwards.FirstOrDefault(v => v.InTranId == InTranId);

            if (booking == null || container == null)
                return BadRequest(new { error = "Booking or container not found." });

            if (string.IsNullOrWhiteSpace(SealNo))
                return BadRequest(new { error = "Seal number is required." });

            SealNo = SealNo.Trim();
            if (SealNo.Length > 15)
                return BadRequest(new { error = "Seal number cannot exceed 15 characters." });

            if (container.LineId != booking.LineId)
                return BadRequest(new { error = "The container line does not match the booking line." });

            // A BookingId of null or 0 both mean the container is free.
            if ((container.BookingId ?? 0) != 0)
                return BadRequest(new { error = "Container already assigned." });

            var containerLength = GetContainerLength(container.SizeNo, container.IsoName);
            // Containers that GetContainerLength cannot classify (result 0) are rejected, because
            // they would escape both limits.
            if (containerLength is not (20 or 40))
                return BadRequest(new { error = $"Container {container.ContainerNo} is not classified as 20FT or 40FT." });

            // 1. Get currently assigned containers for this booking
            var assignedContainers = _context.V_Inwards
                .Where(v => v.BookingId == BookingId)
                .Select(v => new { v.SizeNo, v.IsoName })
                .ToList();

            // 2. Calculate assigned counts by length
            var assignedCounts = assignedContainers
                .GroupBy(v => GetContainerLength(v.SizeNo, v.IsoName))
                .ToDictionary(g => g.Key, g => g.Count());

            int current20 = assignedCounts.GetValueOrDefault(20);
            int current40 = assignedCounts.GetValueOrDefault(40);

            // 3. Get the max allowed for the type being added
            int maxAllowed = (containerLength == 20) ? booking.Tot20 ?? 0 : booking.Tot40 ?? 0;

            // 4. Check limits
            if (containerLength == 20 && current20 >= maxAllowed)
                return BadRequest(new { error = $"20FT container limit reached ({current20}/{maxAllowed})." });

            if (containerLength == 40 && current40 >= maxAllowed)
                return BadRequest(new { error = $"40FT container limit reached ({current40}/{maxAllowed})." });

            // The V_Inwards record is only read; the change is written to the InTrans row with the
            // same InTranId.
            var inTran = _context.InTrans.FirstOrDefault(i => i.InTranId == InTranId);
            if (inTran == null)
                return BadRequest(new { error = "Container not found." });

            inTran.BookingId = BookingId;
            inTran.SealNo = SealNo;

            _context.SaveChanges();

            return new JsonResult(new { success = true, message = $"Container added with seal {SealNo}." });
        }

        /// <summary>
        /// Null totals count as 0; a booking with both totals at 0 gets a model-level error.
        /// </summary>
        private void ValidateBookingTotals()
        {
            int tot20 = Booking.Tot20 ?? 0;
            int tot40 = Booking.Tot40 ?? 0;

            if (tot20 == 0 && tot40 == 0)
                ModelState.AddModelError(string.Empty, "Enter at least one 20FT or 40FT container.");
        }

        /// <summary>
        /// A trimmed SizeNo of exactly "20" or "40" wins. Otherwise the ISO name is searched for
        /// "20" before "40", so a name containing both returns 20. For example, SizeNo null and
        /// IsoName "40HC" returns 40, and anything unmatched returns 0.
        /// </summary>
        private static int GetContainerLength(string? sizeNo, string? isoName)
        {
            if (string.Equals(sizeNo?.Trim(), "20", StringComparison.OrdinalIgnoreCase))
                return 20;

            if (string.Equals(sizeNo?.Trim(), "40", StringComparison.OrdinalIgnoreCase))
                return 40;

            if (isoName?.Contains("20", StringComparison.OrdinalIgnoreCase) == true)
                return 20;

            if (isoName?.Contains("40", StringComparison.OrdinalIgnoreCase) == true)
                return 40;

            return 0;
        }

        /// <summary>
        /// Matching on both inTranId and BookingId means a container on a different booking is
        /// reported as not found rather than detached.
        /// </summary>
        public IActionResult OnPostRemoveContainer(int id, int inTranId)
        {
            var container = _context.InTrans.FirstOrDefault(i => i.InTranId == inTranId && i.BookingId == id);
            if (container == null)
            {
                TempData["Error"] = "Assigned container not found.";
                return RedirectToPage(new { id });
            }

            // A non-zero OutPassId means the container has left, so its booking link stays; null
            // or 0 lets removal proceed.
            if (container.OutPassId != null && container.OutPassId != 0)
            {
                TempData["Error"] = $"Container {container.ContainerNo} has already moved out and cannot be removed from the booking.";
                return RedirectToPage(new { id });
            }

            // The seal is cleared along with the booking link, so a later assignment must supply a
            // new seal.
            container.BookingId = null;
            container.SealNo = null;
            _context.SaveChanges();

            TempData["Success"] = "Container removed.";
            return RedirectToPage(new { id });
        }

        private void LoadDropdowns()
        {
            LineList = _context.Liners
                .Select(l => new SelectListItem
                {
                    Value = l.LineId.ToString(),
                    Text = l.LineName
                })
                .ToList();

            CustomerList = _context.Customers
                .Select(c => new SelectListItem
                {
                    Value = c.CustId.ToString(),
                    Text = c.CustName
                })
                .ToList();
        }

        private void LoadFilteredContainers()
        {
            if (Booking == null) return;

            // Both sides are upper-cased, which makes the container-number match case-insensitive.
            string search = SearchContainer?.Trim().ToUpper();

            var query = _context.V_Inwards
                .Where(v => v.OutPassId == 0 &&
                            (v.BookingId ?? 0) == 0 &&
                            !string.IsNullOrEmpty(v.ContainerNo));

            // A search covers all lines, so matches can show containers the add handler will
            // reject for a line mismatch; without a search, only the booking's line is shown.
            if (!string.IsNullOrEmpty(search))
            {
                query = query.Where(v => v.ContainerNo.ToUpper().Contains(search));
            }
            else
            {
                query = query.Where(v => v.LineId == Booking.LineId);
            }

            int totalRecords = query.Count();
            // With 17 records: 17 / 8.0 = 2.125, rounded up to 3 pages. With no records the total
            // is 0, and Math.Max keeps the clamp range valid so the page becomes 1.
            AvailableTotalPages = (int)Math.Ceiling(totalRecords / (double)ContainerPageSize);

            // An out-of-range requested page, such as 5 when there are 3 pages, is pulled back to
            // 3.
            AvailablePage = Math.Clamp(AvailablePage, 1, Math.Max(1, AvailableTotalPages));

            // Ordering by container number gives Skip/Take a stable sequence, so pages do not
            // overlap or skip rows.
            FilteredContainers = query
                .OrderBy(v => v.ContainerNo)
                .Skip((AvailablePage - 1) * ContainerPageSize)
                .Take(ContainerPageSize)
                .Select(v => new CreateModel.ContainerDisplayViewModel
                {
                    InTranId = v.InTranId ?? 0,
                    ContainerNo = v.ContainerNo,
                    IsoName = v.IsoName,
                    Payload = v.PayLoad,
                    Cbm = v.Cbm,
                    OutPassId = v.OutPassId
                })
                .ToList();
        }

        /// <summary>
        /// Lists every container on the booking, including those already moved out, and also shows
        /// their seal numbers.
        /// </summary>
        private void LoadAllottedContainers()
        {
            var query = _context.V_Inwards
                .Where(v => v.BookingId == Booking.BookingId);

            int totalRecords = query.Count();
            AllottedTotalPages = (int)Math.Ceiling(totalRecords / (double)ContainerPageSize);

            AllottedPage = Math.Clamp(AllottedPage, 1, Math.Max(1, AllottedTotalPages));

            AllottedContainers = query
                .OrderBy(v => v.ContainerNo)
                .Skip((AllottedPage - 1) * ContainerPageSize)
                .Take(ContainerPageSize)
                .Select(v => new CreateModel.ContainerDisplayViewModel
                {
                    InTranId = v.InTranId ?? 0,
                    ContainerNo = v.ContainerNo,
                    SealNo = v.SealNo,
                    IsoName = v.IsoName,
                    Payload = v.PayLoad,
                    Cbm = v.Cbm,
                    OutPassId = v.OutPassId
                })
                .ToList();
        }
    }
}
