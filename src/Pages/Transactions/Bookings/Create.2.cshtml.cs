using ClosedXML.Excel;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using ZenbeRio.Filters;
using ZenbeRio.Models;
using ZenbeRio.Services;
using System.Data;

namespace ZenbeRio.Pages.Transactions.Bookings
{
    [ServiceFilter(typeof(PerformanceLogFilterService))]
    public partial class CreateModel : PageModel
    {
        private readonly IConfiguration _configuration;
        private readonly IWebHostEnvironment _env;

        public CreateModel(
            IConfiguration configuration , 
            IWebHostEnvironment env)
        {
            _configuration = configuration;
            _env = env;
        }

        // -----------------------------------------
        // BOOKING MODEL
        // -----------------------------------------
        [BindProperty]
        public BookingModel Booking { get; set; } = new BookingModel();

        public List<SelectListItem> LineList { get; set; } = new();
        public List<SelectListItem> ShippingList { get; set; } = new();
        public List<SelectListItem> CustomerList { get; set; } = new();

        /// <summary>
        /// Decides whether the view renders the container assignment section.
        /// </summary>
        public bool IsBookingSaved { get; set; } = false;

        // -----------------------------------------
        // SEARCH + PAGINATION
        // -----------------------------------------
        [BindProperty(SupportsGet = true)]
        public string? SearchContainer { get; set; }
        /// <summary>
        /// Both page numbers bind from the query string. The view gives each pager the other list's
        /// page number, so moving through one list keeps the other list's page.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int AvailablePage { get; set; } = 1;
        [BindProperty(SupportsGet = true)]
        public int AllottedPage { get; set; } = 1;

        // -----------------------------------------
        // DISPLAY LISTS
        // -----------------------------------------
        public List<ContainerDisplayViewModel> FilteredContainers { get; set; } = new();
        public List<ContainerDisplayViewModel> AllottedContainers { get; set; } = new();
        private int _totalAvailableCount;
        private int _totalAllottedCount;
        public int AvailableTotalPages { get; private set; } = 1;
        public int AllottedTotalPages { get; private set; } = 1;
        public void OnGet()
        {
            LoadLines();
            LoadShippings();
            LoadCustomers();

            AvailablePage = ValidatePage(AvailablePage);
            AllottedPage = ValidatePage(AllottedPage);

            // Both container lists load only once the booking has an id. Otherwise they stay empty
            // and the view hides the detail section.
            if (Booking.BookingId > 0)
            {
                IsBookingSaved = true;

                FilteredContainers = LoadFilteredContainers();
                AllottedContainers = LoadAllottedContainers();
            }

            // Page totals are computed even when no booking is loaded, and the count queries then
            // run with whatever LineId and BookingId currently hold.
            LoadPaginationMetadata();
        }
        private List<ContainerDisplayViewModel> LoadFilteredContainers()
        {
            var list = new List<ContainerDisplayViewModel>();

            using var conn =
             new SqlConnection(
             _configuration.GetConnectionString("DefaultConnection"));

            // Page 1 skips 0 rows, and page 3 skips 20 and shows rows 21 to 30. The 10 here must
            // stay equal to the @PageSize value below.
            int skip = (AvailablePage - 1) * 10;

            // A container is offered only if it is processed, of type NOR, active, on the
            // booking's line and has an active dispute-detail row. The NOT EXISTS ignores
            // BookingMasterId and Status, so once a container is in BookingContainerDetail for any
            // booking, it never appears here.
            const string sql = @"
                SELECT
                    t.IN_TRAN_ID AS InTranId,
                    t.CONTAINER_NO AS ContainerNo,
                    iso.CONTAINER_TYPE_NAME AS IsoName,
                    t.PAYLOAD AS Payload,
                    t.CBM AS Cbm,
                    t.SEAL_NO AS SealNo
                FROM IN_TRANSACTION t
                INNER JOIN LND.dbo.MAS_CONTAINER_TYPE iso
                        ON iso.CONTAINER_TYPE_ID = t.CONTAINER_TYPE_ID
                INNER JOIN LND.dbo.BKG_DISPUTE_CONTAINER_DTL b
                        ON b.IN_TRAN_ID = t.IN_TRAN_ID AND b.ACTIVE_STATUS = 1
                WHERE t.PROCESSIN_STATUS='PROCESSED'
                  AND t.TRANSACTION_TYPE='NOR'
                  AND t.ACTIVE_STATUS=1
                  AND t.LINE_ID=@Line
                  AND (@Search IS NULL OR t.CONTAINER_NO LIKE '%' + @Search + '%')
                  AND NOT EXISTS (
                        SELECT 1
                        FROM dbo.BookingContainerDetail d
                        WHERE d.InTranId = t.IN_TRAN_ID)
                ORDER BY t.IN_TRAN_ID DESC
                OFFSET @Skip ROWS FETCH NEXT @PageSize ROWS ONLY;";

            using var cmd = new SqlCommand(sql, conn);

            cmd.Parameters.Add(
                new SqlParameter("@Line", SqlDbType.Int)
                { Value = Booking.LineId });

            cmd.Parameters.Add(
                new SqlParameter("@Skip", SqlDbType.Int)
                { Value = skip });

            cmd.Parameters.Add(
                new SqlParameter("@PageSize", SqlDbType.Int)
                { Value = 10 });

            // A blank or whitespace-only search sends NULL, and the "@Search IS NULL" branch turns
            // that into no filter. Otherwise the trimmed text is matched as a substring, and any %
            // or _ typed into it acts as a LIKE wildcard.
            if (!string.IsNullOrWhiteSpace(SearchContainer))
            {
                cmd.Parameters.Add(
                    new SqlParameter("@Search", SqlDbType.VarChar, 100)
                    {
                        Value = SearchContainer!.Trim()
                    });
            }
            else
            {
                cmd.Parameters.Add(
                    new SqlParameter("@Search", SqlDbType.VarChar, 100)
                    {
                        Value = DBNull.Value
                    });
            }

            conn.Open();

            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                list.Add(new ContainerDisplayViewModel
                {
                    InTranId =
                        reader.GetInt32(reader.GetOrdinal("InTranId")),

                    ContainerNo =
                        reader.GetString(reader.GetOrdinal("ContainerNo")),

                    IsoName =
                        reader.GetString(reader.GetOrdinal("IsoName")),

                    Payload =
                        reader.GetDecimal(reader.GetOrdinal("Payload")),

                    Cbm =
                        reader.GetDecimal(reader.GetOrdinal("Cbm")),

                    SealNo =
                        reader.GetString(reader.GetOrdinal("SealNo")),
                });
            }

            return list;
        }

        private List<ContainerDisplayViewModel> LoadAllottedContainers()
        {
            var list = new List<ContainerDisplayViewModel>();

            using var conn =
                new SqlConnection(
                _configuration.GetConnectionString("DefaultConnection"));

            // Same paging arithmetic as the available list, driven by AllottedPage.
            int skip = (AllottedPage - 1) * 10;

            const string sql = @"
                SELECT
                    t.IN_TRAN_ID AS InTranId,
                    t.CONTAINER_NO AS ContainerNo,
                    iso.CONTAINER_TYPE_NAME AS IsoName,
                    t.PAYLOAD AS Payload,
                    t.CBM AS Cbm,
                    t.SEAL_NO AS SealNo,
                    d.Status AS Status,
                    d.BookingDetailId AS BookingDetailId,
                    d.OutPassId AS OutPassId
                FROM IN_TRANSACTION t
                INNER JOIN LND.dbo.MAS_CONTAINER_TYPE iso
                        ON iso.CONTAINER_TYPE_ID = t.CONTAINER_TYPE_ID
                INNER JOIN dbo.BookingContainerDetail d
                        ON d.InTranId = t.IN_TRAN_ID
                       AND d.BookingMasterId = @BookingId
                WHERE (@Search IS NULL OR t.CONTAINER_NO LIKE '%' + @Search + '%')
                ORDER BY t.IN_TRAN_ID DESC
                OFFSET @Skip ROWS FETCH NEXT @PageSize ROWS ONLY;";

            using var cmd = new SqlCommand(sql, conn);

            cmd.Parameters.Add(
                new SqlParameter("@BookingId", SqlDbType.Int)
                { Value = Booking.BookingId });

            cmd.Parameters.Add(
                new SqlParameter("@Skip", SqlDbType.Int)
                { Value = skip });

            cmd.Parameters.Add(
                new SqlParameter("@PageSize", SqlDbType.Int)
                { Value = 10 });

            if (!string.IsNullOrWhiteSpace(SearchContainer))
            {
                cmd.Parameters.Add(
                    new SqlParameter("@Search", SqlDbType.VarChar, 100)
                    {
                        Value = SearchContainer!.Trim()
                    });
            }
            else
            {
                cmd.Parameters.Add(
                    new SqlParameter("@Search", SqlDbType.VarChar, 100)
                    {
                        Value = DBNull.Value
                    });
            }

            conn.Open();

            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // OutPassId is the only column read with a null check, and NULL means no out pass.
                // The other columns are read directly, so a NULL in any of them makes GetString,
                // GetInt32 or GetDecimal throw.
                int? outPassId =
                    reader.IsDBNull(
                        reader.GetOrdinal("OutPassId"))
                    ? null
                    : reader.GetInt32(
                        reader.GetOrdinal("OutPassId"));

                list.Add(
                    new ContainerDisplayViewModel
                    {
                        InTranId =
                        reader.GetInt32(reader.GetOrdinal("InTranId")),

                        ContainerNo =
                            reader.GetString(reader.GetOrdinal("ContainerNo")),

                        IsoName =
                            reader.GetString(reader.GetOrdinal("IsoName")),

                        Payload =
                            reader.GetDecimal(reader.GetOrdinal("Payload")),

                        Cbm =
                            reader.GetDecimal(reader.GetOrdinal("Cbm")),

                        SealNo =
                            reader.GetString(reader.GetOrdinal("SealNo")),

                        Status =
                            reader.GetString(reader.GetOrdinal("Status")),

                        BookingDetailId =
                            reader.GetInt32(reader.GetOrdinal("BookingDetailId")),

                        OutPassId = outPassId
                    });
            }

            return list;
        }

        private void LoadPaginationMetadata()
        {
            using var connection =
                new SqlConnection(
                _configuration.GetConnectionString("DefaultConnection"));

            connection.Open();

            // Both counts share one connection that is opened once.
            _totalAvailableCount = GetAvailableCount(connection);
            AvailableTotalPages = ContainerPaginationService.CalculateTotalPages(_totalAvailableCount);

            _totalAllottedCount = GetAllottedCount(connection);
            AllottedTotalPages = ContainerPaginationService.CalculateTotalPages(_totalAllottedCount);
        }

        private int GetAvailableCount(SqlConnection connection)
        {
            // Keep these filters the same as in LoadFilteredContainers, or the page count will not
            // match the rows that list can show.
            const string sql = @"
                SELECT COUNT(*)
                FROM IN_TRANSACTION t
                INNER JOIN LND.dbo.BKG_DISPUTE_CONTAINER_DTL b ON b.IN_TRAN_ID = t.IN_TRAN_ID AND b.ACTIVE_STATUS = 1
                WHERE t.PROCESSIN_STATUS='PROCESSED'
                  AND t.TRANSACTION_TYPE='NOR'
                  AND t.ACTIVE_STATUS=1
                  AND t.LINE_ID=@Line
                  AND (@Search IS NULL OR t.CONTAINER_NO LIKE '%' + @Search + '%')
                  AND NOT EXISTS (
                        SELECT 1
                        FROM dbo.BookingContainerDetail d
                        WHERE d.InTranId = t.IN_TRAN_ID)";

            using var command = new SqlCommand(sql, connection);
            command.Parameters.Add(new SqlParameter("@Line", SqlDbType.Int) { Value = Booking.LineId });

            if (!string.IsNullOrWhiteSpace(SearchContainer))
            {
                command.Parameters.Add(new SqlParameter("@Search", SqlDbType.VarChar, 100)
                {
                    Value = SearchContainer!.Trim()
                });
            }
            else
            {
                command.Parameters.Add(new SqlParameter("@Search", SqlDbType.VarChar, 100)
                {
                    Value = DBNull.Value
                });
            }

            return Convert.ToInt32(command.ExecuteScalar());
        }

        private int GetAllottedCount(SqlConnection connection)
        {
            const string sql = @"
                SELECT COUNT(*)
                FROM IN_TRANSACTION t
                INNER JOIN dbo.BookingContainerDetail d ON d.InTranId = t.IN_TRAN_ID AND d.BookingMasterId=@BookingId";

            using var command = new SqlCommand(sql, connection);
            command.Parameters.Add(new SqlParameter("@BookingId", SqlDbType.Int) { Value = Booking.BookingId });

            return Convert.ToInt32(command.ExecuteScalar());
        }

        // ====================================================
        // AJAX ADD CONTAINER
        // ====================================================
        public IActionResult OnPostAddContainer(
            int BookingId,
            int InTranId,
            string SealNo)
        {
            // Only null or empty is refused, so a seal made only of spaces passes and is stored as
            // sent.
            if (string.IsNullOrEmpty(SealNo))
                return BadRequest(new { message = "Seal number is required." });

            using var connection =
                new SqlConnection(
                _configuration.GetConnectionString("DefaultConnection"));

            connection.Open();

            // The capacity check runs on the same open connection before the insert. When it is
            // blocked, no detail row is written and the totals stay as they were.
            var availability = ValidateCapacity(
                connection,
                BookingId,
                InTranId);

            if (availability.Blocked)
                return BuildCapacityBlockedResponse(availability);

            const string sql = @"
                INSERT INTO BookingContainerDetail
                (BookingMasterId,InTranId,SealNo,Status,IsActive)
                VALUES
                (@BookingId,@InTranId,@SealNo,'ALLOTED',1)";

            using var command =
                new SqlCommand(sql, connection);

            command.Parameters.Add(
                new SqlParameter("@BookingId", SqlDbType.Int)
                { Value = BookingId });

            command.Parameters.Add(
                new SqlParameter("@InTranId", SqlDbType.Int)
                { Value = InTranId });

            // Size 15 matches the maxlength of the seal input on the page.
            command.Parameters.Add(
                new SqlParameter("@SealNo", SqlDbType.VarChar, 15)
                { Value = SealNo });

            command.ExecuteNonQuery();

            // The recount runs after the insert on a new connection. Insert and recount are
            // separate statements with no transaction around them.
            UpdateBookingCapacity(BookingId);

            return new JsonResult(new
            {
                ok = true,
                message = "Container added successfully."
            });
        }

        // ====================================================
        // AJAX REMOVE CONTAINER
        // ====================================================
        public IActionResult OnPostRemoveContainer(
            int BookingId,
            int InTranId)
        {
            using var connection =
                new SqlConnection(
                _configuration.GetConnectionString("DefaultConnection"));

            connection.Open();

            // Only an allotted row with no out pass (NULL or 0) can be deleted. The view uses the
            // same test to choose between the Remove button and the Dispatched badge. The
            // 'ALLOTED' spelling must match the value the add handler inserts.
            const string sql = @"
                DELETE FROM BookingContainerDetail
                WHERE BookingMasterId=@BookingId
                  AND InTranId=@InTranId
                  AND Status='ALLOTED'
                  AND (OutPassId IS NULL OR OutPassId = 0)";

            using var command =
                new SqlCommand(sql, connection);

            command.Parameters.Add(
                new SqlParameter("@BookingId", SqlDbType.Int)
                { Value = BookingId });

            command.Parameters.Add(
                new SqlParameter("@InTranId", SqlDbType.Int)
                { Value = InTranId });

            // Zero rows means the container was not on this booking or already had an out pass.
            // That comes back as removed = false with a success status, not as an error status.
            int rows =
                command.ExecuteNonQuery();

            // Totals are recounted only when a row was actually deleted.
            if (rows > 0)
                UpdateBookingCapacity(BookingId);

            return new JsonResult(new
            {
                removed = rows > 0,

                message =
                    rows > 0
                        ? "Container removed"
                        : "Cannot remove"
            });
        }

        // ====================================================
        // HELPERS
        // ====================================================
        private void UpdateBookingCapacity(int bookingId)
        {
            using var connection =
                new SqlConnection(
                _configuration.GetConnectionString("DefaultConnection"));

            connection.Open();

            // Both totals are recounted from the detail rows rather than adjusted by one, so
            // repeated calls give the same result. Every detail row of the booking counts,
            // whatever its Status. For example, three rows whose types have LENGTH 22, 22 and 45
            // give Tot20Ft = 2 and Tot40Ft = 1, and a type with any other LENGTH is counted in
            // neither.
            const string sql = @"
                UPDATE BookingMaster
                SET
                    Tot20Ft =
                    (SELECT COUNT(*)
                     FROM BookingContainerDetail d
                     JOIN IN_TRANSACTION t
                     ON t.IN_TRAN_ID=d.InTranId
                     JOIN LND.dbo.MAS_CONTAINER_TYPE iso
                     ON iso.CONTAINER_TYPE_ID =t.CONTAINER_TYPE_ID
                     WHERE d.BookingMasterId=@BookingId
                       AND iso.LENGTH=22),

                    Tot40Ft =
                    (SELECT COUNT(*)
                     FROM BookingContainerDetail d
                     JOIN IN_TRANSACTION t
                     ON t.IN_TRAN_ID=d.InTranId
                     JOIN LND.dbo.MAS_CONTAINER_TYPE iso
                     ON iso.CONTAINER_TYPE_ID=t.CONTAINER_TYPE_ID
                     WHERE d.BookingMasterId=@BookingId
                       AND iso.LENGTH=45)
                WHERE BookingID=@BookingId";

            using var command =
                new SqlCommand(sql, connection);

            command.Parameters.Add(
                new SqlParameter("@BookingId", SqlDbType.Int)
                { Value = bookingId });

            command.ExecuteNonQuery();
        }

        private void LoadLines()
        {
            LineList =
                MasterDropdownService.GetLines(_configuration);
        }

        private void LoadShippings()
        {
            ShippingList =
                MasterDropdownService.GetShippings(_configuration);
        }

        private void LoadCustomers()
        {
            CustomerList =
                MasterDropdownService.GetCustomers(_configuration);
        }

        public int Page { get; set; } = 1;

        /// <summary>
        /// Shared by both lists. Status, BookingDetailId and OutPassId are filled only for allotted
        /// rows and keep their defaults in the available list.
        /// </summary>
        public class ContainerDisplayViewModel
        {
            public int InTranId { get; set; }
            public string? ContainerNo { get; set; }
            public string? IsoName { get; set; }
            public decimal Payload { get; set; }
            public decimal Cbm { get; set; }
            public string? SealNo { get; set; }
            public string? Status { get; set; }
            public int BookingDetailId { get; set; }
            public int? OutPassId { get; set; }
        }
    }
}
