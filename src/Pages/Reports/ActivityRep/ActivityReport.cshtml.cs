/*
 * Builds a tabular activity report for one line and report type from SQL views, and serves it as a
 * paged page or as Excel downloads. The columns and their order for each line come from the
 * reptemplates table. Each handler first fills the filter state (dates, line, type, search, page)
 * and then calls LoadTemplate, which fills TemplateColumns. Only after that does it call
 * LoadReport, which uses those columns to build the SELECT, its filters and its paging, and fills
 * ReportData and TotalPages. OnGetExportAll runs the same two loaders once per report type,
 * writing each to its own worksheet, while OnGetExportExcel writes only the current page.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Pages.Functions;

namespace ZenbeRio.Pages.Reports.ActivityRep
{
    public class ActivityReportsModel : PageModel
    {
        private readonly Microsoft.Extensions.Configuration.IConfiguration _config;
        private readonly ZenbeRioDbContext _context;
        public ActivityReportsModel(Microsoft.Extensions.Configuration.IConfiguration config,
            ZenbeRioDbContext context)
        {
            _config = config;
            _context = context;
            // These defaults hold until a handler overwrites them. PageSize 20 is the page length
            // for OnGet and OnGetExportExcel, and OnGetExportAll raises it only for its own run.
            ErrorMessage = string.Empty;
            ReportType = "Inward";
            Search = string.Empty;
            PageNumber = 1;
            PageSize = 20;
            DepotName = "";
            LineName = "";

            TemplateColumns = new List<RepTemplate>();
            ReportData = new List<Dictionary<string, object>>();
        }

        public string ErrorMessage { get; set; }
        [BindProperty(SupportsGet = true)]
        public DateTime? FromDate { get; set; }
        [BindProperty(SupportsGet = true)]
        public DateTime? ToDate { get; set; }
        [BindProperty(SupportsGet = true)]
        public int LineId { get; set; }
        [BindProperty(SupportsGet = true)]
        public string ReportType { get; set; }
        public string Search { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        /// <summary>
        /// One-based index of the first row on the current page, for example page 3 with PageSize
        /// 20 gives (3 - 1) * 20 + 1 = 41.
        /// </summary>
        public int StartRecord => (PageNumber - 1) * PageSize + 1;
        public int DepotId { get; set; }
        public string DepotName { get; set; }
        public string LineName { get; set; }
        public List<RepTemplate> TemplateColumns { get; set; }
        public List<Dictionary<string, object>> ReportData { get; set; }

        public async Task<IActionResult> OnGet()
        {
            if (LineId == 0)
            {
                LineId = 1;
            }
            if (!FromDate.HasValue)
                FromDate = DateTime.Today.AddDays(-7);

            if (!ToDate.HasValue)
                ToDate = DateTime.Now;

            // A ToDate with no time part, such as a bare date from the query, is moved to the last
            // tick of that day so the inclusive <= filter in LoadReport covers the whole day.
            if (ToDate.Value.TimeOfDay == TimeSpan.Zero)
            {
                ToDate =
                    ToDate.Value.Date.AddDays(1).AddTicks(-1);
            }
            // PageNumber is not bound, so it is parsed from the raw query string. A missing or
            // non-numeric value becomes 1, and a value past the last page is clamped later in
            // LoadReport.
            if (!int.TryParse(Request.Query["PageNumber"], out var pn))
                pn = 1;

            PageNumber = pn;

            // A blank ReportType becomes "Inward". Any other unknown string is kept and is treated
            // by LoadReport as a dated report on v_inwards.
            ReportType =
                string.IsNullOrWhiteSpace(Request.Query["ReportType"])
                    ? "Inward"
                    : Request.Query["ReportType"];

            Search =
                Request.Query["Search"].ToString() ?? string.Empty;
            // The depot values come from the query keys "depot" and "depotName", with a
            // non-numeric depot giving 0. Neither value is used in the SQL that LoadReport builds.
            DepotId =
                int.TryParse(Request.Query["depot"], out int d)
                    ? d
                    : 0;

            DepotName =
                Request.Query["depotName"].ToString() ?? "";
            // LoadReport reads TemplateColumns, so LoadTemplate must finish first.
            await LoadTemplate();
            await LoadReport();

            return Page();
        }
        /// <summary>
        /// Replaces TemplateColumns with the template rows stored for the current LineId and
        /// ReportType, ordered by SerialNo. If no rows match, the list is left empty.
        /// </summary>
        private async Task LoadTemplate()
        {
            if (string.IsNullOrWhiteSpace(DbConfig.ConnString))
            {
                throw new InvalidOperationException("Database connection string not initialized.");
            }

            using var con = new SqlConnection(DbConfig.ConnString);
            await con.OpenAsync();

            // The reader below takes the fields by position 0 to 5, so this SELECT * depends on
            // the reptemplates column order being BaseId, LineId, RepName, SerialNo, RepField,
            // DispName.
            string q = "SELECT * FROM reptemplates WHERE LineId=@L and RepName=@R ORDER BY SerialNo";

            using var cmd = new SqlCommand(q, con);
            cmd.Parameters.AddWithValue("@L", LineId);
            cmd.Parameters.AddWithValue("@R", ReportType);

            using var rd = await cmd.ExecuteReaderAsync();

            TemplateColumns.Clear();

            while (await rd.ReadAsync())
            {
                TemplateColumns.Add(new RepTemplate
                {
                    BaseId = rd.GetInt32(0),
                    LineId = rd.GetInt32(1),
                    RepName = rd.IsDBNull(2) ? null : rd.GetString(2),
                    SerialNo = rd.GetInt32(3),
                    RepField = rd.IsDBNull(4) ? null : rd.GetString(4),
                    DispName = rd.IsDBNull(5) ? null : rd.GetString(5)
                });
            }
        }

        private async Task LoadReport()
        {
            // Only "Outward" reads v_outwards. Inward, Stock, AVList and any other type all read
            // v_inwards, and they differ only in the filters added below.
            string view =
                ReportType == "Outward" ? "v_outwards" : ReportType == "Stock" ? "v_inwards" : ReportType == "AVList" ? "v_inwards" : "v_inwards";

            // Outward rows are dated by OutPassDate, and every other type by InPassDate.
            string dateField =
                ReportType == "Outward" ? "OutPassDate" : "InPassDate";

            // Template rows with a blank RepField are dropped. The list kept here is used for the
            // SELECT, the search, the row dictionaries and the export headers.
            TemplateColumns = TemplateColumns
                .Where(c => !string.IsNullOrWhiteSpace(c.RepField))
                .ToList();
            // With no usable columns, the method returns before any query runs, so ReportData and
            // TotalPages keep whatever they held before the call.
            if (TemplateColumns.Count == 0)
            {
                ErrorMessage = "No valid template available, create from Base Template";
                return;
            }


            // Each field name is bracket-quoted with any ] doubled, so a field a]b becomes [a]]b]
            // and stays one identifier inside the generated SQL.
            string columns =
                string.Join(",",
                TemplateColumns.Select(c => "[" + c.RepField.Replace("]", "]]") + "]"));

            if (string.IsNullOrWhiteSpace(columns))
            {
                columns = "1 AS DummyColumn";
            }

            // WHERE 1=1 lets every later filter be appended as " AND ..." without checking whether
            // it is the first one.
            string baseQuery =
                $"SELECT {columns} FROM {view} WHERE 1=1";

            List<SqlParameter> sqlParams = new();

            if (LineId > 0)
            {
                baseQuery += " AND LineId = @LineId";
                sqlParams.Add(
                    new SqlParameter("@LineId", LineId));
            }

            // STOCK MODE
            if (ReportType == "Stock")
            {
                // Stock keeps only rows that have no OutPassId, meaning items not yet sent out. It
                // ignores the date range.
                baseQuery += " AND ISNULL(OutPassId, 0) = 0";
            }

            // AV LIST MODE
            if (ReportType == "AVList")
            {
                // AVList is the Stock filter further narrowed to rows with Status 'AV'.
                baseQuery +=
                    " AND ISNULL(OutPassId, 0) = 0 AND Status = 'AV'";
            }

            if (!string.IsNullOrWhiteSpace(Search))
            {
                // Each template column gets its own parameter (@S0, @S1, ...) holding the same
                // %term% value, and these are ORed together. With columns X and Y and the search
                // term 12, this gives ([X] LIKE @S0 OR [Y] LIKE @S1), where both parameters hold
                // %12%.
                var expr =
                    TemplateColumns.Select(
                        (c, i) =>
                        {
                            string p = $"@S{i}";
                            sqlParams.Add(
                                new SqlParameter(
                                    p,
                                    "%" + Search + "%"));
                            return "[" + c.RepField.Replace("]", "]]") + "] LIKE " + p;
                        });

                baseQuery +=
                    " AND (" + string.Join(" OR ", expr) + ")";
            }

            // HISTORY MODE ONLY
            if (ReportType != "Stock" && ReportType != "AVList")
            {
                // Date bounds apply only to dated types. Stock and AVList show current holdings
                // regardless of dates.
                if (FromDate.HasValue)
                {
                    baseQuery +=
                        " AND [" + dateField + "] >= @FromDate";

                    sqlParams.Add(
                        new SqlParameter(
                            "@FromDate",
                            FromDate.Value));
                }
            }

            if (ReportType != "Stock" && ReportType != "AVList")
            {
                if (ToDate.HasValue)
                {
                    baseQuery +=
                        " AND [" + dateField + "] <= @ToDate";

                    sqlParams.Add(
                        new SqlParameter(
                            "@ToDate",
                            ToDate.Value));
                }
            }

            // The count wraps the full filtered query without paging, so TotalPages reflects every
            // matching row.
            string countQuery =
                "SELECT COUNT(*) FROM (" +
                baseQuery +
                ") AS A";

            // SQL Server requires an ORDER BY before OFFSET/FETCH. ORDER BY (SELECT NULL)
            // satisfies that without choosing an order, so the row order between pages is not
            // fixed.
            string finalQuery =
                baseQuery +
                " ORDER BY (SELECT NULL) " +
                "OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY";

            sqlParams.Add(
                new SqlParameter(
                    "@Skip",
                    (PageNumber - 1) * PageSize));

            sqlParams.Add(
                new SqlParameter(
                    "@Take",
                    PageSize));
            if (string.IsNullOrWhiteSpace(DbConfig.ConnString))
            {
                throw new InvalidOperationException("Database connection string not initialized.");
            }

            using var con = new SqlConnection(DbConfig.ConnString);
            await con.OpenAsync();

            using var cmdCount =
                new SqlCommand(countQuery, con);

            // The count query has no @Skip or @Take. Every other parameter is copied as a new
            // SqlParameter because a SqlParameter already added to one command's collection cannot
            // be added to another.
            foreach (var p in sqlParams.Where(x =>
                x.ParameterName != "@Skip" &&
                x.ParameterName != "@Take"))
            {
                cmdCount.Parameters.Add(
                    new SqlParameter(
                        p.ParameterName,
                        p.Value));
            }

            var total =
                Convert.ToInt32(
                    await cmdCount.ExecuteScalarAsync());

            // For example, 45 matching rows with PageSize 20 give ceil(2.25) = 3 pages, and 0 rows
            // give 0 pages.
            TotalPages =
                (int)Math.Ceiling(
                    (double)total / PageSize);

            // A requested page past the end is pulled back to the last page. With 0 pages, the
            // upper bound becomes 1, so PageNumber is still 1. In the example above, page 7
            // becomes 3.
            PageNumber =
                Math.Clamp(
                    PageNumber,
                    1,
                    Math.Max(TotalPages, 1));

            // @Skip was computed before the clamp, so it is recomputed here. For page 3 with
            // PageSize 20, it becomes 40.
            sqlParams.First(x =>
                x.ParameterName == "@Skip")
                .Value =
                (PageNumber - 1) * PageSize;
            using var cmd =
                new SqlCommand(finalQuery, con);

            foreach (var p in sqlParams)
            {
                cmd.Parameters.Add(
                    new SqlParameter(
                        p.ParameterName,
                        p.Value));
            }

            ReportData.Clear();

            using var rd = await cmd.ExecuteReaderAsync();

            while (await rd.ReadAsync())
            {
                var row =
                    new Dictionary<string, object>();

                foreach (var col in TemplateColumns)
                {
                    // Each row is keyed by RepField and read from the reader by column name, with
                    // DBNull turned into null, so every row holds exactly the template's columns.
                    row[col.RepField] =
                        rd[col.RepField] is DBNull
                            ? null
                            : rd[col.RepField];
                }

                ReportData.Add(row);
            }
        }
        /// <summary>
        /// Returns null for a null id, and otherwise the first matching line's name, or null if no
        /// line has that id.
        /// </summary>
        public async Task<string> GetLineName(int? lineId)
        {
            if (!lineId.HasValue) return null;

            return await _context.Liners
                .Where(l => l.LineId == lineId)
                .Select(l => l.LineName)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// Builds one workbook with a sheet for each of the four report types, using the same
        /// LineId, dates and Search for all of them. Each sheet has three merged title rows, a
        /// blank row, then a header and the data table.
        /// </summary>
        public async Task<IActionResult> OnGetExportAll()
        {
            var reportTypes = new[] { "Inward", "Outward", "Stock", "AVList" };

            // Create a workbook in memory
            var wb = new ClosedXML.Excel.XLWorkbook();

            try
            {
                int originalPage = PageNumber;
                int originalPageSize = PageSize;
                FromDate ??= DateTime.Today.AddDays(-7);
                ToDate ??= DateTime.Now;

                // The depot shown in the titles comes from session, not from the query. A missing
                // DepotName shows as "Depot".
                DepotId =
                    HttpContext.Session.GetInt32("DepotId") ?? 0;
                DepotName =
                    HttpContext.Session.GetString("DepotName") ?? "Depot";
                LineName =
              await GetLineName(LineId);

                foreach (var rpt in reportTypes)
                {
                    ReportType = rpt;
                    TemplateColumns.Clear();
                    ReportData.Clear();

                    PageNumber = 1;
                    // Page 1 with PageSize int.MaxValue makes @Skip 0 and @Take large enough that
                    // each sheet receives every matching row.
                    PageSize = int.MaxValue;

                    await LoadTemplate();
                    await LoadReport();

                    // Excel limits sheet names to 31 characters.
                    string sheetName = rpt.Length <= 31 ? rpt : rpt.Substring(0, 31);
                    var ws = wb.AddWorksheet(sheetName);

                    int row = 1;
                    // One extra column is added for the SL serial number ahead of the template
                    // columns.
                    int totalCols = TemplateColumns.Count + 1;

                    ws.Range(row, 1, row, totalCols).Merge().Value = "Depot Name: " + DepotName;
                    ws.Row(row).Style.Font.Bold = true;
                    ws.Row(row).Style.Font.FontSize = 14;
                    row++;

                

                  
                    ws.Range(row, 1, row, totalCols).Merge().Value = rpt is "Stock" or "AVList" ? $"Activity Report ({rpt}) - Current Stock" : $"Activity Report ({rpt})  From: {FromDate:yyyy-MM-dd HH:mm}   To: {ToDate:yyyy-MM-dd HH:mm}" ;

                    ws.Row(row).Style.Font.Bold = true;
                    ws.Row(row).Style.Font.FontSize = 12;
                    row++;

                    ws.Range(row, 1, row, totalCols).Merge().Value = "Line: " + LineName;

                    ws.Row(row).Style.Font.Bold = true;
                    ws.Row(row).Style.Font.FontSize = 12;
                    row++;
                

                    // hearders
                    row++;
                    // A type with no usable template gets only the titles and this message, and
                    // the loop moves to the next type.
                    if (TemplateColumns == null || TemplateColumns.Count == 0)
                    {
                        ws.Cell(row, 1).Value = "No valid template available";
                        continue;
                    }
                    int headerRow = row;
                    int colIndex = 1;

                    ws.Cell(row, colIndex++).Value = "SL";
                    foreach (var col in TemplateColumns)
                    {
                        ws.Cell(row, colIndex++).Value = col.DispName;
                    }

                    var headerRange = ws.Range(row, 1, row, totalCols);
                    headerRange.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromArgb(0, 74, 153);
                    headerRange.Style.Font.FontColor = ClosedXML.Excel.XLColor.White;
                    headerRange.Style.Font.Bold = true;
                    headerRange.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;

                    headerRange.Style.Border.OutsideBorder = ClosedXML.Excel.XLBorderStyleValues.Medium;
                    headerRange.Style.Border.InsideBorder = ClosedXML.Excel.XLBorderStyleValues.Thin;

                    row++;

                  
                    int sl = 1;

                    foreach (var item in ReportData)
                    {
                        colIndex = 1;

                        // SL restarts at 1 on every sheet because the whole result is on one page.
                        ws.Cell(row, colIndex++).Value = sl++;

                        foreach (var col in TemplateColumns)
                        {
                            string key = col.RepField;

                            object val =
                                key != null && item.TryGetValue(key, out var found)
                                    ? found
                                    : null;

                            var cell = ws.Cell(row, colIndex++);

                            cell.Value =
                                val == null || val is DBNull ? "" : val.ToString();

                            // Stripes follow the worksheet row number, so whether the first data
                            // row is shaded depends on where the header landed.
                            cell.Style.Fill.BackgroundColor =
                                row % 2 == 0
                                    ? ClosedXML.Excel.XLColor.FromArgb(235, 241, 222)
                                    : ClosedXML.Excel.XLColor.White;

                            cell.Style.Font.FontColor =
                                ClosedXML.Excel.XLColor.Black;
                        }

                        row++;
                    }

                    var tableRange =
                        ws.Range(headerRow, 1, row - 1, totalCols);

                    tableRange.Style.Border.OutsideBorder = ClosedXML.Excel.XLBorderStyleValues.Medium;
                    tableRange.Style.Border.InsideBorder = ClosedXML.Excel.XLBorderStyleValues.Thin;

                    ws.Columns().AdjustToContents();

                    // Freezes every row down to and including the header, so the titles and column
                    // names stay visible while scrolling.
                    ws.SheetView.FreezeRows(headerRow);
                }

                // PageNumber and PageSize are put back after the loop, while ReportType and the
                // loaded data are left as they were for the last type.
                PageNumber = originalPage;
                PageSize = originalPageSize;

                using var stream = new MemoryStream();
                wb.SaveAs(stream);

                return File(
                    stream.ToArray(),
                    "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                    "Reports_All.xlsx");
            }
            finally
            {
                // The returned bytes were already copied out by stream.ToArray, so disposing the
                // workbook here does not affect the response.
                wb.Dispose();
            }
        }
        public async Task<IActionResult> OnGetExportExcel()
        {
            PageNumber = int.TryParse(Request.Query["PageNumber"], out var pn) ? pn : 1;
            Search = Request.Query["Search"].ToString();
            FromDate ??= DateTime.Today.AddDays(-7);
            ToDate ??= DateTime.Now;
            await LoadTemplate();
            await LoadReport();

            // Create a workbook in memory
            using var wb = new ClosedXML.Excel.XLWorkbook();
            var ws = wb.AddWorksheet("Report");

            int row = 1;
            int totalCols = TemplateColumns.Count + 1;

            ws.Range(row, 1, row, totalCols).Merge();
            ws.Cell(row, 1).Value = "Depot Name: [Your Depot Name]";
            ws.Cell(row, 1).Style.Font.Bold = true;
            ws.Cell(row, 1).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
            row++;

            ws.Range(row, 1, row, totalCols).Merge();
            ws.Cell(row, 1).Value = ReportType is "Stock" or "AVList" ? $"Activity Report: Current Stock" : $"Activity Report From: {FromDate?.ToString("yyyy-MM-dd HH:mm")} To: {ToDate?.ToString("yyyy-MM-dd HH:mm")}";
            ws.Cell(row, 1).Style.Font.Bold = true;
            ws.Cell(row, 1).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
            row++;

            ws.Range(row, 1, row, totalCols).Merge();
            ws.Cell(row, 1).Value = $"Line Name: [Line Name]";
            ws.Cell(row, 1).Style.Font.Bold = true;
            ws.Cell(row, 1).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
            row++;

            // Add headers
            int colIndex = 1;
            ws.Cell(row, colIndex++).Value = "SL";
            foreach (var col in TemplateColumns)
            {
                ws.Cell(row, colIndex++).Value = col.DispName;
            }
            ws.Range(row, 1, row, totalCols).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightGray;
            ws.Range(row, 1, row, totalCols).Style.Font.FontColor = ClosedXML.Excel.XLColor.Black;
            ws.Range(row, 1, row, totalCols).Style.Font.Bold = true;
            row++;

            // Add data rows
            int slStart = StartRecord;
            foreach (var item in ReportData)
            {
                colIndex = 1;
                // Numbering continues from StartRecord, which uses PageNumber after LoadReport
                // clamped it, so page 3 starts at 41.
                ws.Cell(row, colIndex++).Value = slStart++;
                foreach (var col in TemplateColumns)
                {
                    string key = col.RepField;
                    item.TryGetValue(key, out var val);
                    var cell = ws.Cell(row, colIndex++);
                    cell.Value = val == null || val is DBNull ? "" : val.ToString();
                    cell.Style.Fill.BackgroundColor = row % 2 == 0 ? ClosedXML.Excel.XLColor.FromArgb(235, 241, 222) : ClosedXML.Excel.XLColor.White;
                    cell.Style.Font.FontColor = ClosedXML.Excel.XLColor.Black;
                }
                row++;
            }
            ws.Columns().AdjustToContents();
            using var stream = new MemoryStream();
            wb.SaveAs(stream);
            return File(stream.ToArray(),
                "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                "Report.xlsx");
        }
    }
    /// <summary>
    /// A single column in a report template. RepField is the view column to select, DispName its
    /// header text, and SerialNo its position.
    /// </summary>
    public class RepTemplate
    {
        public int BaseId { get; set; }
        public int LineId { get; set; }
        public string RepName { get; set; }
        public int SerialNo { get; set; }
        public string RepField { get; set; }
        public string DispName { get; set; }
    }
}
