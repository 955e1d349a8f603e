/*
 * Backs an inward register report that lists inward rows for a date range and can export the whole
 * range to an Excel workbook. The GET handler normalises dates and page size, counts matching
 * V_Inwards rows with an inline query, clamps the page number against the derived page count, then
 * reads that page from Sp_Get_InwardRegister. The export handler reuses the same detail reader
 * with a page size of int.MaxValue, lays rows out with ClosedXML under a title and header row,
 * sets a short-lived cookie and returns the workbook bytes as a download.
 */
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using QuestPDF.Fluent;
using ZenbeRio.Pages.Functions;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ZenbeRio.Pages.Reports.BoxIn
{
    public class InWardRegisterModel : PageModel
    {
        private readonly IConfiguration _config;

        /// <summary>
        /// These values are in place before model binding, so a supplied query-string value
        /// replaces them; NormalizeDateRange restores the same date defaults when a date still
        /// holds DateTime's default.
        /// </summary>
        public InWardRegisterModel(IConfiguration config)
        {
            _config = config;
            // Default date: from 7 days ago to today (local)
            FromDate = DateTime.Today.AddDays(-7);
            ToDate = DateTime.Today.AddDays(1).AddMinutes(-1); // end of today (23:59)
            PageNumber = 1;
            PageSize = 10;
            DetailList = new List<InwardDetailInfo>();

        }

        [BindProperty(SupportsGet = true)]
        public int? LineId { get; set; }

        [BindProperty(SupportsGet = true)]
        public string? LineName { get; set; }

        [BindProperty(SupportsGet = true)]
        public DateTime FromDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public DateTime ToDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public string? SearchContainerNo { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; }
        public int TotalPages { get; set; }

        public List<InwardDetailInfo> DetailList { get; set; }

        public async Task OnGetAsync()
        {
            // Dates are fixed before the count so the count and the page fetch share one ordered
            // range; page size is fixed before it is used as a divisor.
            NormalizeDateRange();
            NormalizePageSize();


            var total = await GetInwardCountAsync(FromDate, ToDate, SearchContainerNo);
            // For example, 45 rows at 20 per page give 2.25, rounded up to 3 pages.
            TotalPages = (int)Math.Ceiling(total / (double)PageSize);

            // An empty result gives 0 pages; Math.Max lifts the bound to 1 so PageNumber ends at
            // 1, and a page beyond the last is pulled back to the last.
            PageNumber = Math.Clamp(PageNumber, 1, Math.Max(TotalPages, 1));

            DetailList = await GetInwardDetailsAsync(
                FromDate, ToDate, SearchContainerNo, PageNumber, PageSize
            );

        }
        /// <summary>
        /// The defaults of page 1 and int.MaxValue rows let a caller request every row in one call,
        /// as the export does; the container text is the only filter besides the dates, and LineId
        /// is not sent.
        /// </summary>
        private async Task<List<InwardDetailInfo>> GetInwardDetailsAsync(
    DateTime fromDate, DateTime toDate, string SearchContainerNo, int pageNumber = 1, int pageSize = int.MaxValue)
        {
            var result = new List<InwardDetailInfo>();

            if (string.IsNullOrWhiteSpace(DbConfig.ConnString))
                throw new InvalidOperationException("Database connection string not initialized.");

            using var con = new SqlConnection(DbConfig.ConnString);
            using var cmd = new SqlCommand("Sp_Get_InwardRegister", con)
            {
                CommandType = CommandType.StoredProcedure
            };

            // SqlDbType.DateTime is set explicitly so the SQL type is fixed rather than inferred
            // from the CLR value.
            cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = fromDate;
            cmd.Parameters.Add("@ToDate", SqlDbType.DateTime).Value = toDate;
            cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = pageNumber;
            cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = pageSize;
            // As in the count query, blank text is turned into NULL, which skips the filter.
            cmd.Parameters.AddWithValue("@ContainerNo", string.IsNullOrWhiteSpace(SearchContainerNo) ? DBNull.Value : SearchContainerNo);

            await con.OpenAsync();
            using var reader = await cmd.ExecuteReaderAsync();

            while (await reader.ReadAsync())
            {
                // LineName is read here and feeds the third export column; NULL text columns
                // become empty strings, while a NULL InPassId or PayLoad makes Convert throw.
                result.Add(new InwardDetailInfo
                {
                    InPassId = Convert.ToInt32(reader["InPassId"]),
                    InDate = reader["InDate"].ToString(),
                    LineName = reader["LineName"].ToString(),
                    CustName = reader["CustName"].ToString(),
                    MoveName = reader["MoveName"].ToString(),
                    VesselName = reader["VesselName"].ToString(),
                    ContainerNo = reader["ContainerNo"].ToString(),
                    SizeNo = reader["SizeNo"].ToString(),
                    PayLoad = Convert.ToDecimal(reader["PayLoad"]),
                    Status = reader["Status"].ToString()
                });
            }

            return result;
        }

        private async Task<int> GetInwardCountAsync(DateTime fromDate,DateTime toDate,string searchContainerNo)
        {
            using var con = new SqlConnection(DbConfig.ConnString);

            // The upper bound is exclusive at one second past ToDate: with the default ToDate of
            // 23:59:00 the count takes rows before 23:59:01 that day.
            using var cmd = new SqlCommand(@"SELECT COUNT(*)
FROM V_Inwards
WHERE InPassDate >= @FromDate
  AND InPassDate < DATEADD(SECOND, 1, @ToDate)
  AND (@ContainerNo IS NULL OR ContainerNo LIKE '%' + @ContainerNo + '%');",
                con
            );

            cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = fromDate;
            cmd.Parameters.Add("@ToDate", SqlDbType.DateTime).Value = toDate;
            // The container text is declared as NVarChar of size 20; blank input becomes NULL so
            // the LIKE clause is skipped.
            cmd.Parameters.Add("@ContainerNo", SqlDbType.NVarChar, 20).Value =
    string.IsNullOrWhiteSpace(searchContainerNo) ? (object)DBNull.Value : searchContainerNo;


            await con.OpenAsync();
            object result = await cmd.ExecuteScalarAsync();
            return Convert.ToInt32(result);
        }



        /// <summary>
        /// Only the date range is normalised here; the bound page number and page size play no
        /// part, because the fetch asks for page 1 with int.MaxValue rows.
        /// </summary>
        public async Task<IActionResult> OnPostExportAsync()
        {
            NormalizeDateRange();
            var data = await GetInwardDetailsAsync(
                FromDate,
                ToDate,
                SearchContainerNo, 1, int.MaxValue
            );

            using var workbook = new XLWorkbook();
            var worksheet = workbook.Worksheets.Add("Inward Register");

            // The title shows the normalised dates, so a reversed input appears in ascending
            // order; the merged range spans columns 1 to 10 to sit over the ten headers.
            worksheet.Cell(1, 1).Value = $"Inward Register: {FromDate:dd-MM-yyyy} to {ToDate:dd-MM-yyyy}";
            var titleRange = worksheet.Range(1, 1, 1, 10);
            titleRange.Merge();
            titleRange.Style.Font.SetBold();
            titleRange.Style.Font.FontSize = 14;
            titleRange.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
            titleRange.Style.Fill.SetBackgroundColor(XLColor.LightGray);

            var headers = new[] { "Gate Pass", "Date", "Line Name", "Customer Name", "Move Type", "Vessel Name", "Container", "Size", "Payload", "Status" };
            // ClosedXML cell indices start at 1, so i = 0 writes column 1 and the last header
            // lands in column 10.
            for (int i = 0; i < headers.Length; i++)
            {
                var cell = worksheet.Cell(2, i + 1);
                cell.Value = headers[i];
                cell.Style.Font.SetBold();
                cell.Style.Font.FontColor = XLColor.White;
                cell.Style.Fill.SetBackgroundColor(XLColor.DarkBlue);
                cell.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                cell.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
            }

            // Data starts at row 3 below the title and header rows, so rowIndex 0 goes to row 3
            // and rowIndex 4 to row 7; the column order here must stay aligned with the headers
            // array.
            for (int rowIndex = 0; rowIndex < data.Count; rowIndex++)
            {
                var row = data[rowIndex];
                worksheet.Cell(rowIndex + 3, 1).Value = row.InPassId;
                worksheet.Cell(rowIndex + 3, 2).Value = row.InDate;
                worksheet.Cell(rowIndex + 3, 3).Value = row.LineName;
                worksheet.Cell(rowIndex + 3, 4).Value = row.CustName;
                worksheet.Cell(rowIndex + 3, 5).Value = row.MoveName;
                worksheet.Cell(rowIndex + 3, 6).Value = row.VesselName;
                worksheet.Cell(rowIndex + 3, 7).Value = row.ContainerNo;
                worksheet.Cell(rowIndex + 3, 8).Value = row.SizeNo;
                worksheet.Cell(rowIndex + 3, 9).Value = row.PayLoad;
                worksheet.Cell(rowIndex + 3, 10).Value = row.Status;
            }

            // Widths are fitted after every row is written so the widest value in each column is
            // measured.
            worksheet.Columns().AdjustToContents();
            // Set a cookie the client can watch to know download has started
            Response.Cookies.Append("DownloadComplete", "true", new CookieOptions
            {
                Expires = DateTimeOffset.Now.AddSeconds(30),
                Path = "/"
            });


            // The workbook is built entirely in memory, and ToArray hands a byte array copy to the
            // file result, so the stream can be disposed when the method returns.
            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            stream.Position = 0;

            // The name is stamped with the server's local time in
            // year-month-day_hour-minute-second order.
            var filename = $"InwardRegister_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx";
            return File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", filename);
        }

        /// <summary>
        /// A date still at DateTime's default gets the constructor's default. A ToDate earlier than
        /// FromDate is then swapped with it, so the pair always runs forwards.
        /// </summary>
        private void NormalizeDateRange()
        {
            if (FromDate == default)
                FromDate = DateTime.Today.AddDays(-7);

            if (ToDate == default)
                ToDate = DateTime.Today.AddDays(1).AddMinutes(-1);

            if (ToDate < FromDate)
            {
                var temp = FromDate;
                FromDate = ToDate;
                ToDate = temp;
            }
        }
        private void NormalizePageSize()
        {
            // Only 10, 20, 50 or 100 are kept; zero, negative or other values such as 30 become
            // 10.
            PageSize = PageSize is 10 or 20 or 50 or 100 ? PageSize : 10;
        }



        /// <summary>
        /// Row shape shared by the on-screen page and the export; every row the reader builds sets
        /// all ten properties.
        /// </summary>
        public class InwardDetailInfo
        {
            public int? InPassId { get; set; }
            public string? InDate { get; set; }
            public string? LineName { get; set; }
            public string? CustName { get; set; }
            public string? MoveName { get; set; }
            public string? VesselName { get; set; }
            public string? ContainerNo { get; set; }
            public string? SizeNo { get; set; }
            public decimal? PayLoad { get; set; }
            public string? Status { get; set; }
        }
    }
}
