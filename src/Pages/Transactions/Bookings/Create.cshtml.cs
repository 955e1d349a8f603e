/*
 * Creates a shipping booking and then manages which inbound containers are assigned to it. OnPost
 * validates the 20FT/40FT totals, rejects a duplicate booking number, saves the booking and
 * redirects back to OnGet with the new id. OnGet then loads that booking together with two paged
 * lists: unassigned containers, filtered by the search text or else by the booking's line, and
 * containers already assigned. OnPostAddContainer answers with JSON or BadRequest and enforces the
 * line match and the per-size quota. OnPostRemoveContainer uses TempData and a redirect, keeping
 * the search text.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Transactions.Bookings
{
    public class CreateModel : PageModel
    {
        /// <summary>
        /// Single context used for every read and write; each handler that changes data calls
        /// SaveChanges once, after all of its checks pass.
        /// </summary>
        private readonly ZenbeRioDbContext _context;

        /// <summary>
        /// Non-null defaults let the view render empty dropdowns and lists when a loader is
        /// skipped, for example on a GET without an id. Query binding can still overwrite the page
        /// numbers.
        /// </summary>
        public CreateModel(ZenbeRioDbContext context)
        {
            _context = context;
            Booking = new Booking();
            LineList = new List<SelectListItem>();
            CustomerList = new List<SelectListItem>();
            AvailablePage = 1;
            AllottedPage = 1;
            FilteredContainers = new List<ContainerDisplayViewModel>();
            AllottedContainers = new List<ContainerDisplayViewModel>();
        }

        [BindProperty]
        public Booking Booking { get; set; }
        /// <summary>
        /// True once the database has assigned a key, which happens after OnPost saves and
        /// redirects with the id.
        /// </summary>
        public bool IsBookingSaved => Booking.BookingId > 0;

        public List<SelectListItem> LineList { get; set; }
        public List<SelectListItem> CustomerList { get; set; }

        [BindProperty(SupportsGet = true)]
        public string? SearchContainer { get; set; }

        [BindProperty(SupportsGet = true)]
        public int AvailablePage { get; set; }

        [BindProperty(SupportsGet = true)]
        public int AllottedPage { get; set; }

        /// <summary>
        /// Set only by the loaders, so both stay 0 when no booking id was given.
        /// </summary>
        public int AvailableTotalPages { get; set; }
        public int AllottedTotalPages { get; set; }

        public List<ContainerDisplayViewModel> FilteredContainers { get; set; }
        public List<ContainerDisplayViewModel> AllottedContainers { get; set; }

        /// <summary>
        /// Shared page size for both container lists; the Skip/Take offsets and the page counts are
        /// derived from it.
        /// </summary>
        public const int ContainerPageSize = 8;

        /// <summary>
        /// Flat row shape for both lists. Available rows leave SealNo null because only assigned
        /// containers carry a seal.
        /// </summary>
        public class ContainerDisplayViewModel
        {
            public int InTranId { get; set; }
            public string? ContainerNo { get; set; }
            public string? SealNo { get; set; }
            public string? IsoName { get; set; }
            public double? Payload { get; set; }
            public double? Cbm { get; set; }
            public int? OutPassId { get; set; }
        }

        // GET
        public IActionResult OnGet(int? id, string? SearchContainer)
        {
            LoadDropdowns();

            // Without an id the page shows only the empty create form. If the id matches no
            // booking, a blank Booking with BookingId 0 is used, and LoadAllottedContainers then
            // returns early.
            if (id.HasValue)
            {
                Booking =
                    _context.Bookings
                    .FirstOrDefault(b => b.BookingId == id.Value)
                    ?? new Booking();

                // The method parameter hides the bound property of the same name, so the value is
                // copied across before LoadFilteredContainers reads it.
                this.SearchContainer = SearchContainer;

                LoadFilteredContainers();
                LoadAllottedContainers();
            }

            return Page();
        }


        // SAVE
        public IActionResult OnPost()
        {
            // Runs before the ModelState check so that a zero-total error is reported together
            // with any binding errors.
            ValidateBookingTotals();

            if (!ModelState.IsValid)
            {
                // The dropdown lists are not posted back, so every path that re-renders the page
                // must reload them.
                LoadDropdowns();
                return Page();
            }

            // Exact match on BookingNo across all bookings. A duplicate re-renders the form with
            // the entered values instead of redirecting.
            var exists =
                _context.Bookings.Any(
                    b => b.BookingNo == Booking.BookingNo);

            if (exists)
            {
                TempData["Warning"] =
                    $"Booking Number '{Booking.BookingNo}' already exists!";

                LoadDropdowns();
                return Page();
            }

            Booking.UserCreated = "admin";
            Booking.UserCreatedOn = DateTime.Now;

            _context.Bookings.Add(Booking);
            _context.SaveChanges();

            // Post/Redirect/Get: the redirect reaches OnGet with the generated BookingId, which
            // then loads the container lists.
            return RedirectToPage(
                new { id = Booking.BookingId });
        }

        // SECURE BOOKEND CONTAINER
        public IActionResult OnPostAddContainer(
            int BookingId,
            int InTranId,
            string SealNo)
        {
            // Every check below runs before any write. A failure returns a BadRequest with a
            // message object, and nothing is saved.
            var booking = _context.Bookings.Find(BookingId);

            if (booking == null)
            {
                return BadRequest(new
                {
                    message = "Booking not found."
                });
            }

            var container =
                _context.V_Inwards
                .FirstOrDefault(v => v.InTranId == InTranId);

            if (container == null)
            {
                return BadRequest(new
                {
                    message = "Container not found."
                });
            }

            if (string.IsNullOrWhiteSpace(SealNo))
            {
                return BadRequest(new
                {
                    message = "Seal number is required."
                });
            }

            SealNo = SealNo.Trim();

            if (SealNo.Length > 15)
            {
                return BadRequest(new
                {
                    message = "Seal number cannot exceed 15 characters."
                });
            }

            // Enforced here even though a search in LoadFilteredContainers can list containers
            // from other lines.
            if (container.LineId != booking.LineId)
            {
                return BadRequest(new
                {
                    message =
                        "The container line does not match the booking line."
                });
            }

            // Materialised so the size classification can run in memory through
            // GetContainerLength. The counts cover every container already on this booking,
            // whatever its out-pass state.
            var bookedContainers =
                _context.V_Inwards
                    .Where(v => v.BookingId == BookingId)
                    .ToList();

            var count20 =
                bookedContainers.Count(
                    a => GetContainerLength(a.SizeNo, a.IsoName) == 20);

            var count40 =
                bookedContainers.Count(
                    a => GetContainerLength(a.SizeNo, a.IsoName) == 40);

            var containerLength = GetContainerLength(
                container.SizeNo,
                container.IsoName);

            var is20FOC = containerLength == 20;
            var is40FOC = containerLength == 40;

            if (!is20FOC && !is40FOC)
            {
                return BadRequest(new
                {
                    message =
                        $"Container {container.ContainerNo} is not classified as 20FT or 40FT."
                });
            }

            // A null total counts as 0, so that size is refused outright. Example: Tot20 = 2 with
            // two 20FT containers already booked gives 2 >= 2, and the request is rejected.
            if (is20FOC && count20 >= (booking.Tot20 ?? 0))
            {
                return BadRequest(new
                {
                    message =
                        $"20FT container limit reached ({count20}/{booking.Tot20 ?? 0})."
                });
            }

            if (is40FOC && count40 >= (booking.Tot40 ?? 0))
            {
                return BadRequest(new
                {
                    message =
                        $"40FT container limit reached ({count40}/{booking.Tot40 ?? 0})."
                });
            }

            // Checked against the InTrans table, not the view used above, so the decision rests on
            // the row that will be updated.
            var alreadyBooked =
                _context.InTrans
                    .Any(i =>
                        i.InTranId == InTranId &&
                        i.BookingId != null);

            if (alreadyBooked)
            {
                return BadRequest(new
                {
                    message = "Container already assigned."
                });
            }

            var transaction =
                _context.InTrans
                    .FirstOrDefault(i => i.InTranId == InTranId);

            if (transaction == null)
            {
                return BadRequest(new
                {
                    message =
                        "Container transaction not found."
                });
            }

            // Assigning means setting the booking id and the trimmed seal on the inbound
            // transaction; removal clears both fields.
            transaction.BookingId = BookingId;
            transaction.SealNo = SealNo;

            _context.SaveChanges();

            return new JsonResult(new
            {
                success = true,
                message =
                    $"Container added with seal {SealNo}."
            });
        }

        private void ValidateBookingTotals()
        {
            // Null totals are treated as 0. The error is model-level (empty key), so it is not
            // tied to either field.
            var total20 = Booking.Tot20 ?? 0;
            var total40 = Booking.Tot40 ?? 0;

            if (total20 == 0 && total40 == 0)
            {
                ModelState.AddModelError(
                    string.Empty,
                    "Enter at least one 20FT or 40FT container.");
            }


        }

        /// <summary>
        /// An exact, trimmed SizeNo of "20" or "40" takes precedence. Otherwise IsoName is searched
        /// for "20" before "40", so a name containing both classifies as 20. Example: a null SizeNo
        /// and an IsoName containing only "40" gives 40. A result of 0 means unclassified, and
        /// OnPostAddContainer rejects it.
        /// </summary>
        private static int GetContainerLength(string? sizeNo, string? isoName)
        {
            if (string.Equals(sizeNo?.Trim(), "20", StringComparison.OrdinalIgnoreCase))
            {
                return 20;
            }

            if (string.Equals(sizeNo?.Trim(), "40", StringComparison.OrdinalIgnoreCase))
            {
                return 40;
            }

            if (isoName?.Contains("20", StringComparison.OrdinalIgnoreCase) == true)
            {
                return 20;
            }

            if (isoName?.Contains("40", StringComparison.OrdinalIgnoreCase) == true)
            {
                return 40;
            }

            return 0;
        }



        // REMOVE CONTAINER
        public IActionResult OnPostRemoveContainer(
            int BookingId,
            int InTranId)
        {
            // Matching on both ids means a container can only be removed from the booking it
            // actually belongs to.
            var transaction =
                _context.InTrans
                .FirstOrDefault(i =>
                    i.InTranId == InTranId &&
                    i.BookingId == BookingId);

            if (transaction == null)
            {
                TempData["Error"] =
                    "Assigned container not found.";

                // Every outcome redirects with the booking id and the current search text, so the
                // page reloads the same filtered view and shows the TempData message.
                return RedirectToPage(
                    new
                    {
                        id = BookingId,
                        SearchContainer = SearchContainer
                    });
            }

            // Null and 0 both mean the container has not moved out; the available-list query
            // treats 0 the same way.
            if (transaction.OutPassId != null &&
                transaction.OutPassId != 0)
            {
                TempData["Error"] =
                    $"Container {transaction.ContainerNo} has already moved out and cannot be removed from the booking.";

                return RedirectToPage(
                    new
                    {
                        id = BookingId,
                        SearchContainer = SearchContainer
                    });
            }

            transaction.BookingId = null;
            transaction.SealNo = null;
            _context.SaveChanges();

            TempData["Success"] =
                "Container removed.";

            return RedirectToPage(
                new
                {
                    id = BookingId,
                    SearchContainer = SearchContainer
                });
        }


        // LOAD DROPDOWNS
        private void LoadDropdowns()
        {
            LineList =
                _context.Liners
                .Select(l =>
                    new SelectListItem
                    {
                        Value = l.LineId.ToString(),
                        Text = l.LineName
                    })
                .ToList();

            CustomerList =
                _context.Customers
                .Select(c =>
                    new SelectListItem
                    {
                        Value = c.CustId.ToString(),
                        Text = c.CustName
                    })
                .ToList();
        }

        // LOAD AVAILABLE
        private void LoadFilteredContainers()
        {
            if (Booking == null)
                return;

            // Upper-casing both sides gives a case-insensitive substring match on the container
            // number.
            var search =
                SearchContainer?.Trim().ToUpper();

            // Available means: no out-pass, no booking (null or 0) and a non-empty container
            // number.
            var query =
                _context.V_Inwards
                .Where(v =>
                    v.OutPassId == 0 &&
                    (v.BookingId ?? 0) == 0 &&
                    v.ContainerNo != null &&
                    v.ContainerNo != ""
                );

            // A search spans all lines; only the unsearched list is limited to the booking's line.
            if (!string.IsNullOrEmpty(search))
            {
                query =
                    query.Where(v =>
                        v.ContainerNo!
                        .ToUpper()
                        .Contains(search));
            }
            else
            {
                query =
                    query.Where(v =>
                        v.LineId ==
                        Booking.LineId);
            }

            var totalCount =
                query.Count();

            // Example: 17 matches at 8 per page gives ceiling(2.125) = 3 pages.
            AvailableTotalPages =
                (int)Math.Ceiling(
                    totalCount /
                    (double)ContainerPageSize);

            // Keeps the requested page within 1..pages. With 17 matches, page 5 becomes 3 and
            // Skip(16) returns one row. With no matches, pages is 0, Max lifts the upper bound to
            // 1, and the list comes back empty.
            AvailablePage =
                Math.Clamp(
                    AvailablePage,
                    1,
                    Math.Max(
                        1,
                        AvailableTotalPages));

            FilteredContainers =
                query
                .OrderBy(v =>
                    v.ContainerNo)
                .Skip(
                    (AvailablePage - 1) *
                    ContainerPageSize)
                .Take(
                    ContainerPageSize)
                .Select(v =>
                    new ContainerDisplayViewModel
                    {
                        InTranId =
                        v.InTranId ?? 0,
                        ContainerNo =
                        v.ContainerNo,
                        IsoName =
                        v.IsoName,
                        Payload =
                        v.PayLoad,
                        Cbm =
                        v.Cbm,
                        OutPassId =
                        v.OutPassId
                    })
                .ToList();
        }

        // LOAD ALLOTTED
        private void LoadAllottedContainers()
        {
            // Nothing can be assigned to an unsaved booking, so the query is skipped and the list
            // stays empty.
            if (Booking.BookingId == 0)
                return;

            // Includes containers that have already moved out, so OutPassId is carried into each
            // row.
            var query =
                _context.V_Inwards
                .Where(v =>
                    v.BookingId ==
                    Booking.BookingId);

            var totalCount =
                query.Count();

            AllottedTotalPages =
                (int)Math.Ceiling(
                    totalCount /
                    (double)ContainerPageSize);

            // Clamped the same way as the available list, so an out-of-range page falls back to
            // the last page, or to 1 when the list is empty.
            AllottedPage =
                Math.Clamp(
                    AllottedPage,
                    1,
                    Math.Max(
                        1,
                        AllottedTotalPages));

            AllottedContainers =
                query
                .OrderBy(v =>
                    v.ContainerNo)
                .Skip(
                    (AllottedPage - 1) *
                    ContainerPageSize)
                .Take(
                    ContainerPageSize)
                .Select(v =>
                    new ContainerDisplayViewModel
                    {
                        InTranId =
                        v.InTranId ?? 0,
                        ContainerNo =
                        v.ContainerNo,
                        SealNo =
                        v.SealNo,
                        IsoName =
                        v.IsoName,
                        Payload =
                        v.PayLoad,
                        Cbm =
                        v.Cbm,
                        OutPassId =
                        v.OutPassId
                    })
                .ToList();
        }
    }
}
