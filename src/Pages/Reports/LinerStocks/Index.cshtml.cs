/*
 * Shows a stock summary for the session's depot, read from the Sp_Get_LinerStockSummary stored
 * procedure as rows with a LineId, liner name and 20, 40 and total counts. OnGetAsync optionally
 * filters those rows by liner name in memory and pages them ten at a time. OnPostExportAsync takes
 * the search text from the posted value and raises pageSizeOverride so the same load returns every
 * row. It then writes those rows to an Excel sheet for download.
 */
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;

namespace ZenbeRio.Pages.Reports.LinerStocks
{
    public class IndexModel : PageModel
    {
        private readonly Microsoft.Extensions.Configuration.IConfiguration _config;
        private readonly ZenbeRioDbContext _context;

        public IndexModel(Microsoft.Extensions.Configuration.IConfiguration config, ZenbeRioDbContext context)
        {
            _config = config;
            _context = context;
            SummaryList = new List<LinerStockSummary>();
            PageIndex = 1;
            PageSize = 10;
        }

        public List<LinerStockSummary> SummaryList { get; set; }

        [BindProperty(SupportsGet = true)]
        public string? SearchLiner { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageIndex { get; set; } = 1;

        /// <summary>
        /// Getter-only, so neither model binding nor the handlers can change it after construction.
        /// </summary>
        public int PageSize { get; } = 10;
        public int TotalRecords { get; set; }
        public int TotalPages { get; set; }

        public async Task OnGetAsync()
        {
            if (string.IsNullOrWhiteSpace(Functions.DbConfig.ConnString))
                throw new InvalidOperationException("Database connection string not initialized.");

            using var con = new SqlConnection(Functions.DbConfig.ConnString);
            using var cmd = new SqlCommand("Sp_Get_LinerStockSummary", con)
            {
                CommandType = System.Data.CommandType.StoredProcedure
            };
            // With no DepotId in session, DBNull is passed to the procedure.
            cmd.Parameters.Add("@DepotId", System.Data.SqlDbType.Int).Value = HttpContext.Session.GetInt32("DepotId") ?? (object)DBNull.Value;

            await con.OpenAsync();
            using var reader = await cmd.ExecuteReaderAsync();

            var allRows = new List<LinerStockSummary>();
            while (await reader.ReadAsync())
            {
                // Columns are read by position in the procedure's result order; ordinals 0, 1, 3,
                // 4 and 5 are read with GetInt32 without a null check, so only the name may be
                // null.
                allRows.Add(new LinerStockSummary
                {
                    Index = reader.GetInt32(0),
                    LineId = reader.GetInt32(1),
                    LinerName = reader.IsDBNull(2) ? null : reader.GetString(2),
                    Total20 = reader.GetInt32(3),
                    Total40 = reader.GetInt32(4),
                    Total = reader.GetInt32(5)
                });
            }

            // Filter
            if (!string.IsNullOrWhiteSpace(SearchLiner))
            {
                // Trimming stops surrounding spaces from blocking matches; a row with a null name
                // never matches a non-blank search.
                var search = SearchLiner.Trim();
                allRows = allRows
                    .Where(x => x.LinerName?.Contains(search, StringComparison.OrdinalIgnoreCase) == true)
                    .ToList();
            }

            // Pagination
            TotalRecords = allRows.Count;
            // For example, 23 rows at 10 per page give 3 pages.
            TotalPages = TotalRecords == 0 ? 0 : (int)Math.Ceiling(TotalRecords / (double)PageSize);
            // Clamps the page into range: 0 or a negative value becomes 1, and 7 with 3 pages
            // becomes 3. With no rows, TotalPages is 0, PageIndex stays 1 and the list is empty.
            PageIndex = Math.Max(1, PageIndex);
            if (TotalPages > 0) PageIndex = Math.Min(PageIndex, TotalPages);

            // For example, page 2 skips 10 rows and takes 10.
            SummaryList = allRows
                .Skip((PageIndex - 1) * (pageSizeOverride ?? PageSize))
                .Take(pageSizeOverride ?? PageSize)
                .ToList();
        }



        /// <summary>
        /// Copying the posted value into SearchLiner makes the export use the same filter as the
        /// list; PageIndex 1 keeps the skip at zero under the override.
        /// </summary>
        public async Task<IActionResult> OnPostExportAsync(string searchLiner)
        {
            SearchLiner = searchLiner;
            PageIndex = 1;
            pageSizeOverride = int.MaxValue;
            await OnGetAsync();

            using var workbook = new XLWorkbook();
            var worksheet = workbook.Worksheets.Add("Liner Stock Summary");

            string[] headers = { "Sl. No.", "Liner Name", "20 Ft.", "40 Ft.", "Total Units" };
            for (int i = 0; i < headers.Length; i++)
            {
                worksheet.Cell(1, i + 1).Value = headers[i];
                worksheet.Cell(1, i + 1).Style.Font.Bold = true;
                worksheet.Cell(1, i + 1).Style.Fill.BackgroundColor = XLColor.LightGray;
            }

            int row = 2;
            foreach (var item in SummaryList)
            {
                // The serial number comes from the sheet row (row 2 gives 1), so it runs 1..n in
                // export order instead of using Index.
                worksheet.Cell(row, 1).Value = row - 1;
                worksheet.Cell(row, 2).Value = item.LinerName ?? "";
                worksheet.Cell(row, 3).Value = item.Total20;
                worksheet.Cell(row, 4).Value = item.Total40;
                worksheet.Cell(row, 5).Value = item.Total;
                row++;
            }

            worksheet.Columns().AdjustToContents();

            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return File(stream.ToArray(),
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        $"LinerStockSummary_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx");
        }




        /// <summary>
        /// Null for page views and set only during export, so paging takes all rows there;
        /// TotalPages is still computed from PageSize.
        /// </summary>
        private int? pageSizeOverride = null;
        /// <summary>
        /// One row from the stored procedure; Index holds its first column, which the export
        /// replaces with row-based numbering.
        /// </summary>
        public class LinerStockSummary
        {
            public int Index { get; set; }
            public int LineId { get; set; }
            public string? LinerName { get; set; }
            public int Total20 { get; set; }
            public int Total40 { get; set; }
            public int Total { get; set; }
        }
    }
}
