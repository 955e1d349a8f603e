/*
 * Lists bookings newest first, ten per page, with the assigned InTrans rows for each booking on
 * the page, and deletes bookings. The listing counts all bookings, clamps the requested page,
 * loads that page with its line and customer, then loads containers only for the shown booking ids
 * and groups them by booking. Deleting refuses bookings with dispatched containers, detaches the
 * rest, removes the booking and saves once.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZenbeRio.Pages.Transactions.Bookings
{
    public class IndexModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public IndexModel(ZenbeRioDbContext context)
        {
            _context = context;
            Bookings = new List<Booking>();
            AllottedContainers = new Dictionary<int, List<InTran>>();
            PageNumber = 1;
            PageSize = 10;
        }

        public List<Booking> Bookings { get; set; }

        /// <summary>
        /// Keyed by BookingId; bookings with no assigned containers have no entry, so lookups must
        /// handle a missing key.
        /// </summary>
        public Dictionary<int, List<InTran>> AllottedContainers { get; set; }

        /// <summary>
        /// Read from the query string on GET, and also from posted form data.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; }   // ✅ Current page

        public int PageSize { get; }               // ✅ Always 10

        public int TotalRecords { get; set; }     // ✅ Total count

        /// <summary>
        /// For example, 25 records give ceil(25 / 10.0) = 3 pages; 0 records give 0, which the
        /// clamp in OnGetAsync raises to page 1.
        /// </summary>
        public int TotalPages =>
            (int)Math.Ceiling((double)TotalRecords / PageSize);

        public async Task OnGetAsync()
        {
            // BookingId breaks ties between bookings with the same date, so paging stays stable.
            var query = _context.Bookings
    .AsNoTracking()
    .Include(b => b.Liner)
    .Include(b => b.Customer)
    .OrderByDescending(b => b.BookingDate)
    .ThenByDescending(b => b.BookingId);

            TotalRecords = await query.CountAsync();

            // ✅ Ensure page number valid
            PageNumber = Math.Clamp(PageNumber, 1, Math.Max(1, TotalPages));

            Bookings = await query
                .Skip((PageNumber - 1) * PageSize)
                .Take(PageSize)
                .ToListAsync();

            // Restricting the container query to the page's ids keeps it from loading containers
            // for every booking.
            var bookingIds = Bookings.Select(b => b.BookingId).ToList();

            var containers = await _context.InTrans
                 .AsNoTracking()
                 .Where(t => t.BookingId != null && bookingIds.Contains(t.BookingId.Value))
                 .ToListAsync();

            AllottedContainers = containers
                .Where(t => t.BookingId.HasValue)
                .GroupBy(t => t.BookingId.Value)
                .ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// Invalid or unknown ids just redisplay the list. The error path keeps the bound
        /// PageNumber, while a successful delete returns to the default page.
        /// </summary>
        public IActionResult OnPostDelete(int id)
        {
            if (id <= 0)
                return RedirectToPage();

            var booking = _context.Bookings.Find(id);
            if (booking == null)
                return RedirectToPage();

            var hasDispatchedContainers = _context.InTrans.Any(c =>
                c.BookingId == id &&
                c.OutPassId != null &&
                c.OutPassId != 0
            );

            if (hasDispatchedContainers)
            {
                TempData["Error"] = "This booking has dispatched containers and cannot be deleted.";
                return RedirectToPage(new { PageNumber = PageNumber });
            }

            var assignedContainers = _context.InTrans
                .Where(c => c.BookingId == id)
                .ToList();

            // Clearing the link and seal before removing the booking leaves no InTrans row
            // pointing to it; one SaveChanges call writes both changes.
            foreach (var container in assignedContainers)
            {
                container.BookingId = null;
                container.SealNo = null;
            }

            _context.Bookings.Remove(booking);
            _context.SaveChanges();

            return RedirectToPage();
        }
    }
}
