/*
 * Shows a paged outward register for a date range, with an optional substring search on container
 * number, and exports the same register to Excel. The GET handler first counts matching V_Outwards
 * rows with an inline query, works out the page count and clamps the page number. It then asks the
 * stored procedure Sp_Get_OutwardRegister for that page alone. The export handler calls the same
 * procedure with page 1 and the largest int as page size, then writes every row into a styled
 * worksheet. Both paths turn the dates into a whole-day window whose end is the midnight after
 * ToDate.
 */
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using ZenbeRio.Pages.Functions;
using System.Data;
using Microsoft.Extensions.Configuration;

namespace ZenbeRio.Pages.Reports.BoxOut
{
public class OutwardRegisterModel : PageModel
{
    private readonly IConfiguration _config;

    /// <summary>
    /// The constructor sets defaults of the last seven days, page 1 and 10 rows. Model binding runs
    /// after construction and replaces any value given in the query string or form.
    /// </summary>
    public OutwardRegisterModel(IConfiguration config)
    {
        _config = config;

        FromDate = DateTime.Today.AddDays(-7);
        ToDate = DateTime.Today;

        PageNumber = 1;
        PageSize = 10;

        // DetailList starts empty, so it is never null before a handler fills it.
        DetailList = new List<OutwardDetailInfo>();
    }
        [BindProperty(SupportsGet = true)] public int? LineId { get; set; }
        [BindProperty(SupportsGet = true)] public string? LineName { get; set; }
        [BindProperty(SupportsGet = true)] public DateTime FromDate { get; set; }
        [BindProperty(SupportsGet = true)] public DateTime ToDate { get; set; }
        [BindProperty(SupportsGet = true)]
        public string? SearchContainerNo { get; set; }
        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; }
        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public List<OutwardDetailInfo> DetailList { get; set; }
       
        // Main page load
        public async Task OnGetAsync()
        {
            NormalizePageSize();

            // The count window starts at midnight of FromDate and ends, exclusive, at midnight
            // after ToDate, so a ToDate on any day takes in that whole day.
            int totalRecords = await GetOutwardCountAsync(
            FromDate.Date,
            ToDate.Date.AddDays(1),
            SearchContainerNo
            );

        // For example, 45 records at size 20 give 3 pages, and a requested page 0 or 9 clamps to 1
        // or 3. With no records, TotalPages is 0 and the page stays at 1.
        TotalPages = (int)Math.Ceiling(
            (double)totalRecords / PageSize
        );

        PageNumber = Math.Clamp(
            PageNumber,
            1,
            Math.Max(TotalPages, 1)
        );

 
        // The raw dates are passed here, and GetOutwardDetailsAsync truncates them and adds the
        // day itself. That gives the same window as the count above.
        DetailList = await GetOutwardDetailsAsync(
            FromDate,
            ToDate,
             SearchContainerNo,
            PageNumber,
            PageSize
        );
        }

        // Get Outward Details
        private async Task<List<OutwardDetailInfo>> GetOutwardDetailsAsync(
            DateTime fromDate,
            DateTime toDate,
            string? SearchContainerNo,
            int pageNumber = 1,
            int pageSize = int.MaxValue
            )
        {
            // The default arguments of page 1 and int.MaxValue let the export fetch all rows in
            // one call. Paging itself is left to the procedure through @PageIndex and @PageSize.
            var result = new List<OutwardDetailInfo>();

            // An empty shared connection string fails here with InvalidOperationException, before
            // any connection is opened.
            if (string.IsNullOrWhiteSpace(DbConfig.ConnString))
                throw new InvalidOperationException("Database connection string not initialized.");

            using var con = new SqlConnection(DbConfig.ConnString);

            using var cmd = new SqlCommand(
                "Sp_Get_OutwardRegister",
                con)
            {
                CommandType = CommandType.StoredProcedure
            };

            // Any time part is dropped: @FromDate is midnight of fromDate, and @ToDate is midnight
            // of the day after toDate.
            cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = fromDate.Date;
            cmd.Parameters.Add("@ToDate", SqlDbType.DateTime).Value = toDate.Date.AddDays(1);
            cmd.Parameters.Add("@PageIndex", SqlDbType.Int).Value = pageNumber;
            cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = pageSize;
            cmd.Parameters.AddWithValue(
                "@ContainerNo",
                (object?)SearchContainerNo ?? DBNull.Value
                 );

            await con.OpenAsync();

            using var reader = await cmd.ExecuteReaderAsync();

            while (await reader.ReadAsync())
            {
                // Columns are read by name. A DBNull text column becomes an empty string through
                // ToString. OutDate stays as text, so the export writes it as text, not as an
                // Excel date.
                result.Add(new OutwardDetailInfo
                {
                    OutPassId = Convert.ToInt32(reader["OutPassId"]),
                    OutDate = reader["OutDate"].ToString(),
                    LineName = reader["LineName"].ToString(),
                     CustName = reader["CustName"].ToString(),
                    MoveName = reader["MoveName"].ToString(),
                    VesselName = reader["VesselName"].ToString(),
                    ContainerNo = reader["ContainerNo"].ToString(),
                    SizeNo = reader["SizeNo"].ToString(),
                    TransName = reader["TransName"].ToString(),
                    VehicleNo = reader["VehicleNo"].ToString()
                });
            }

            return result;
        }

        /// <summary>
        /// Returns the total number of rows for paging by applying the date window and container
        /// filter in inline SQL. The search is a LIKE with % on both sides, and a blank search
        /// becomes DBNull so that IS NULL matches every row. The parameter is declared as NVarChar
        /// of length 20.
        /// </summary>
        private async Task<int> GetOutwardCountAsync(
            DateTime fromDate,
            DateTime toDate,
            string? searchContainerNo)
        {
        using var con = new SqlConnection(DbConfig.ConnString);

        using var cmd = new SqlCommand(@"
SELECT COUNT(*)
FROM V_Outwards
WHERE OutPassDate >= @FromDate
  AND OutPassDate < @ToDate
  AND (@ContainerNo IS NULL OR ContainerNo LIKE '%' + @ContainerNo + '%');",con);
        cmd.Parameters.Add(
            "@FromDate",
            SqlDbType.DateTime
            ).Value = fromDate;

        cmd.Parameters.Add(
            "@ToDate",
            SqlDbType.DateTime
            ).Value = toDate;

        cmd.Parameters.Add(
            "@ContainerNo",
            SqlDbType.NVarChar,
            20
            ).Value =
            string.IsNullOrWhiteSpace(searchContainerNo)
                ? DBNull.Value
                : searchContainerNo;

            await con.OpenAsync();

            // COUNT(*) always returns exactly one row, so the scalar is a number that
            // Convert.ToInt32 can read.
            var result = await cmd.ExecuteScalarAsync();

            return Convert.ToInt32(result);
    
        }

    // Export Excel
    public async Task<IActionResult> OnPostExportAsync()
    {
        // The export uses the bound dates and search but passes no page arguments, so it gets
        // every matching row rather than the page on screen.
        var details = await GetOutwardDetailsAsync(
            FromDate, ToDate, SearchContainerNo);

        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add("Outward Register");

        // Row 1 holds the title, merged across columns A to J to span the ten header columns.
        // Headers go in row 2 and data starts at row 3, hence i + 3 below.
        sheet.Cell(1, 1).Value =
            $"Outward Register: {FromDate:dd-MM-yyyy} to {ToDate:dd-MM-yyyy}";
        var titleRange = sheet.Range(1, 1, 1, 10);
        titleRange.Merge();
        titleRange.Style.Font.SetBold();
        titleRange.Style.Font.FontSize = 14;
        titleRange.Style.Alignment.SetHorizontal(
            XLAlignmentHorizontalValues.Center);
        titleRange.Style.Fill.SetBackgroundColor(XLColor.LightGray);
        // ===== HEADER =====
        var headers = new[]
        {
        "Gate Pass","Date","Line Name","Customer Name", "Move Type","Vessel Name","Container","Size",
        "Transporter","Vehicle No"
        };

        for (int i = 0; i < headers.Length; i++)
        {
            var cell = sheet.Cell(2, i + 1);
            cell.Value = headers[i];
            cell.Style.Font.SetBold();
            cell.Style.Font.FontColor = XLColor.White;
            cell.Style.Fill.SetBackgroundColor(XLColor.DarkBlue);
            cell.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
            cell.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
        }

        // ===== ROWS =====
        for (int i = 0; i < details.Count; i++)
        {
            var d = details[i];

            sheet.Cell(i + 3, 1).Value = d.OutPassId;
            sheet.Cell(i + 3, 2).Value = d.OutDate;
            sheet.Cell(i + 3, 3).Value = d.LineName;
            sheet.Cell(i + 3, 4).Value = d.CustName;
            sheet.Cell(i + 3, 5).Value = d.MoveName;
            sheet.Cell(i + 3, 6).Value = d.VesselName;
            sheet.Cell(i + 3, 7).Value = d.ContainerNo;
            sheet.Cell(i + 3, 8).Value = d.SizeNo;
            sheet.Cell(i + 3, 9).Value = d.TransName;
            sheet.Cell(i + 3, 10).Value = d.VehicleNo;
        }

        sheet.Columns().AdjustToContents();

        // The cookie goes onto the same response as the file. It lasts 30 seconds and has path
        // "/", so it is sent with requests to any page of the site.
        Response.Cookies.Append(
            "DownloadComplete",
            "true",
            new CookieOptions
            {
                Expires = DateTimeOffset.Now.AddSeconds(30),
                Path = "/"
            });


        // The workbook is saved into memory and returned as a byte array. The file name carries
        // the local time to the second, in the form OutwardRegister_yyyyMMdd_HHmmss.xlsx.
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        stream.Position = 0;

        var fileName = $"OutwardRegister_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx";

        return File(
            stream.ToArray(),
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            fileName);
    }
    /// <summary>
    /// Keeps PageSize to 10, 20, 50 or 100 and falls back to 10 for anything else.
    /// </summary>
    private void NormalizePageSize()
    {
        var allowed = new[] { 10, 20, 50, 100 };

        if (!allowed.Contains(PageSize))
            PageSize = 10;
    }
        /// <summary>
        /// Holds one row from the procedure. Every field is text except OutPassId, and the fields
        /// map in order to the ten export columns.
        /// </summary>
        public class OutwardDetailInfo
        {
            public int? OutPassId { get; set; }
            public string? OutDate { get; set; }
            public string? LineName { get; set; }
            public string? CustName { get; set; }
            public string? MoveName { get; set; }
            public string? VesselName { get; set; }
            public string? ContainerNo { get; set; }
            public string? SizeNo { get; set; }
            public string? TransName { get; set; }
            public string? VehicleNo { get; set; }


    }
}

}
