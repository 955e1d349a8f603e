/*
 * Lists the rows of one shipping line (by LineId) from the V_Inwards view whose OutPassId is 0,
 * limited to the session's depot when one is set. OnGetAsync reads every matching row and filters
 * and sorts them in memory. It then computes 20/40/other counts and a per size-type summary over
 * the whole filtered set, and only then slices one page into Details. OnPostExportAsync reruns
 * that same load with pageSizeOverride lifting the page limit, then writes Details and both
 * summaries to a two-sheet Excel workbook. GetSortValue maps a sort column name to the value each
 * row is ordered by.
 */
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using System.Data;

namespace ZenbeRio.Pages.Reports.LinerStocks
{
    public class DetailsModel : PageModel
    {
        private readonly IConfiguration _config;
        /// <summary>
        /// Null on normal page loads and set only by the export handler, so that the paging step in
        /// OnGetAsync takes every record.
        /// </summary>
        private int? pageSizeOverride = null;

        /// <summary>
        /// These defaults stay when the request omits a value: sorting is ascending, page 1 is
        /// shown and a page holds 50 rows.
        /// </summary>
        public DetailsModel(IConfiguration config)
        {
            _config = config;
            Details = new List<LinerStockDetail>();
            SortDirection = "asc";
            PageNumber = 1;
            PageSize = 50;
            SizeTypeSummary = new List<SizeTypeSummary>();
        }

        public List<LinerStockDetail> Details { get; set; }

        [BindProperty(SupportsGet = true)]
        public int LineId { get; set; }

        [BindProperty(SupportsGet = true)]
        public string? SearchContainerNo { get; set; }

        [BindProperty(SupportsGet = true)]
        public string? SortColumn { get; set; }

        [BindProperty(SupportsGet = true)]
        public string SortDirection { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; }

        /// <summary>
        /// Not bound from the request, so the page size stays 50 unless it is changed in the
        /// constructor.
        /// </summary>
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }

        public List<SizeTypeSummary> SizeTypeSummary { get; set; }

        /// <summary>
        /// Counted over all filtered rows, not just the current page, and set only in OnGetAsync.
        /// </summary>
        public int Total20 { get; set; }
        public int Total40 { get; set; }
        public int TotalOther { get; set; }

        /// <summary>
        /// All rows are loaded before paging, so page n shows rows (n-1)×size+1 through n×size; for
        /// example, PageNumber 3 with 50 rows per page skips 100 and takes 50.
        /// </summary>
        public async Task OnGetAsync()
        {
            // The connection string comes from a static setting rather than _config, and a blank
            // value stops the request with an exception before any query runs.
            if (string.IsNullOrWhiteSpace(Functions.DbConfig.ConnString))
                throw new InvalidOperationException("Database connection string not initialized.");

            using var con = new SqlConnection(Functions.DbConfig.ConnString);

            using var cmd = new SqlCommand(@"
SELECT InPassId, InDate, CustName, ContainerNo, IsoName, MoveName, Status
FROM dbo.V_Inwards
WHERE LineId = @LineId
  AND OutPassId = 0
  AND (@DepotId IS NULL OR DepotId = @DepotId)
ORDER BY InPassDate;", con);


            cmd.Parameters.Add("@LineId", SqlDbType.Int).Value = LineId;
            // With no DepotId in session, DBNull is sent, so "@DepotId IS NULL" is true and rows
            // from every depot come back.
            cmd.Parameters.Add("@DepotId", SqlDbType.Int).Value = HttpContext.Session.GetInt32("DepotId") ?? (object)DBNull.Value;

            await con.OpenAsync();
            using var reader = await cmd.ExecuteReaderAsync();

            var allRecords = new List<LinerStockDetail>();

            while (await reader.ReadAsync())
            {
                // Null columns become placeholder text, so later string calls on these fields need
                // no null checks; a null IsoName becomes "Not Specified" and so falls into the
                // Other count.
                var item = new LinerStockDetail
                {
                    InPassId = reader.GetInt32(0),
                    InDate = reader.IsDBNull(1) ? "N/A" : reader.GetString(1),
                    CustName = reader.IsDBNull(2) ? "N/A" : reader.GetString(2),
                    ContainerNo = reader.IsDBNull(3) ? "N/A" : reader.GetString(3),
                    IsoName = reader.IsDBNull(4) ? "Not Specified" : reader.GetString(4),
                    MoveName = reader.IsDBNull(5) ? "N/A" : reader.GetString(5),
                    Status = reader.IsDBNull(6) ? "N/A" : reader.GetString(6),
                };

                // The search is applied while reading, as a case-insensitive substring match; for
                // example, "abc1" matches "XABC123". A row with no container number holds "N/A"
                // and therefore matches a search for that text.
                if (string.IsNullOrEmpty(SearchContainerNo) || item.ContainerNo.Contains(SearchContainerNo, StringComparison.OrdinalIgnoreCase))
                {
                    allRecords.Add(item);
                }
            }

            // Apply sorting
            if (!string.IsNullOrEmpty(SortColumn))
            {
                // Any direction other than exactly "desc" sorts ascending. An unknown column gives
                // a null key to every row, and because LINQ ordering is stable the rows then keep
                // the query's order.
                allRecords = SortDirection == "desc"
                    ? allRecords.OrderByDescending(r => GetSortValue(r, SortColumn)).ToList()
                    : allRecords.OrderBy(r => GetSortValue(r, SortColumn)).ToList();
            }

            // Taken after the search filter and before paging, so this is the count the pager
            // works from.
            TotalRecords = allRecords.Count;

            // Compute group totals before pagination
            Total20 = allRecords.Count(x => x.IsoName.StartsWith("2", StringComparison.OrdinalIgnoreCase));
            // Names starting with "4" or "L" count as 40 and names starting with "2" as 20; Other
            // is everything else, including "Not Specified". For example, 10 rows with 4 starting
            // "2" and 5 starting "4" or "L" give Other = 1.
            Total40 = allRecords.Count(x =>
                x.IsoName.StartsWith("4", StringComparison.OrdinalIgnoreCase) ||
                x.IsoName.StartsWith("L", StringComparison.OrdinalIgnoreCase));
            TotalOther = TotalRecords - Total20 - Total40;

            // Groups by the full IsoName and orders the groups by name; a blank name joins the
            // "Not Specified" group that null names were already mapped to.
            SizeTypeSummary = allRecords
                .GroupBy(x => string.IsNullOrWhiteSpace(x.IsoName) ? "Not Specified" : x.IsoName)
                .Select(g => new SizeTypeSummary
                {
                    SizeType = g.Key,
                    TotalUnits = g.Count()
                })
                .OrderBy(x => x.SizeType)
                .ToList();



            // Apply pagination for page display
            Details = allRecords
                .Skip((PageNumber - 1) * (pageSizeOverride ?? PageSize))
                .Take(pageSizeOverride ?? PageSize)
                .ToList();
        }

        /// <summary>
        /// Reuses OnGetAsync, so the bound search and sort apply to the file, then builds the
        /// workbook in memory and returns it as a download named with the server's local time.
        /// </summary>
        public async Task<IActionResult> OnPostExportAsync()
        {
            // Set to fetch all records
            PageNumber = 1;
            // PageNumber must be 1 first: the skip is (PageNumber − 1) × int.MaxValue, which is
            // zero only for page 1, and Take(int.MaxValue) then returns every row.
            pageSizeOverride = int.MaxValue;
            await OnGetAsync();

            using var workbook = new XLWorkbook();

            // Detail sheet
            var worksheet = workbook.Worksheets.Add("Stock Details");
            // The header order matches the column positions written for each record below.
            var headers = new[] { "Gate Pass", "Inward Date", "Customer Name", "Container No.", "Size & Type", "Move Type", "Status" };

            for (int i = 0; i < headers.Length; i++)
            {
                worksheet.Cell(1, i + 1).Value = headers[i];
                worksheet.Cell(1, i + 1).Style.Font.Bold = true;
                worksheet.Cell(1, i + 1).Style.Fill.BackgroundColor = XLColor.LightGray;
            }

            // Data starts on row 2 under the headers, with one row per record in Details, which
            // holds all filtered records here.
            int row = 2;
            foreach (var item in Details)
            {
                worksheet.Cell(row, 1).Value = item.InPassId;
                worksheet.Cell(row, 2).Value = item.InDate ?? "";
                worksheet.Cell(row, 3).Value = item.CustName ?? "";
                worksheet.Cell(row, 4).Value = item.ContainerNo;
                worksheet.Cell(row, 5).Value = item.IsoName;
                worksheet.Cell(row, 6).Value = item.MoveName;
                worksheet.Cell(row, 7).Value = item.Status;
                row++;
            }

            // Widths are adjusted after the data is written so that every row counts toward them.
            worksheet.Columns().AdjustToContents();

            // Summary sheet
            var summaryWorksheet = workbook.Worksheets.Add("Size & Type Summary");
            summaryWorksheet.Cell(1, 1).Value = "Size & Type";
            summaryWorksheet.Cell(1, 2).Value = "Total Units";
            summaryWorksheet.Range(1, 1, 1, 2).Style.Font.Bold = true;
            summaryWorksheet.Range(1, 1, 1, 2).Style.Fill.BackgroundColor = XLColor.LightGray;

            // Example layout with TotalOther 0: "20 Box" on row 2, "40 Box" on row 3, "Total
            // Units" on row 4, row 5 blank, and per-type rows from row 6.
            row = 2;

            summaryWorksheet.Cell(row, 1).Value = "20 Box";
            summaryWorksheet.Cell(row++, 2).Value = Total20;

            summaryWorksheet.Cell(row, 1).Value = "40 Box";
            summaryWorksheet.Cell(row++, 2).Value = Total40;

            // The Other row is written only when its count is positive, so the rows after it move
            // up by one when it is absent.
            if (TotalOther > 0)
            {
                summaryWorksheet.Cell(row, 1).Value = "Other";
                summaryWorksheet.Cell(row++, 2).Value = TotalOther;
            }

            summaryWorksheet.Cell(row, 1).Value = "Total Units";
            summaryWorksheet.Cell(row++, 2).Value = TotalRecords;

            // Leaves a blank row between the totals block and the per-type list.
            row++;

            foreach (var item in SizeTypeSummary)
            {
                summaryWorksheet.Cell(row, 1).Value = item.SizeType;
                summaryWorksheet.Cell(row, 2).Value = item.TotalUnits;
                row++;
            }

            summaryWorksheet.Columns().AdjustToContents();

            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            // ToArray copies the bytes out before the stream is disposed when the method returns.
            return File(stream.ToArray(),
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        $"LinerStockDetails_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx");
        }




        /// <summary>
        /// Returns a boxed value that OrderBy compares with the default comparer: an int for
        /// InPassId and a string for the others. InDate is text, so "InPassDt" orders by its text,
        /// not as a date.
        /// </summary>
        private static object? GetSortValue(LinerStockDetail r, string column)
        {
            return column switch
            {
                "InPassId" => r.InPassId,
                "InPassDt" => r.InDate,
                "CustName" => r.CustName,
                "ContainerNo" => r.ContainerNo,
                "IsoName" => r.IsoName,
                "MoveName" => r.MoveName,
                "Status" => r.Status,
                _ => null
            };
        }

    }

    /// <summary>
    /// One entry of the per size-type summary: an IsoName and the number of filtered records that
    /// carry it.
    /// </summary>
    public class SizeTypeSummary
    {
        public int TotalUnits { get; set; }
        public string SizeType { get; set; } = string.Empty;
    }

    /// <summary>
    /// One row read from V_Inwards; InDate is nullable here, but the reader fills "N/A" when the
    /// column is null.
    /// </summary>
    public class LinerStockDetail
    {
        public int InPassId { get; set; }
        public string? InDate { get; set; }
        public string ContainerNo { get; set; } = string.Empty;
        public string CustName { get; set; } = string.Empty;
        public string IsoName { get; set; } = string.Empty;
        public string MoveName { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
    }



}
