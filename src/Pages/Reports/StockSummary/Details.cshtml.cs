/*
 * Builds a per-line stock summary of size 20 and 40 units for a date range. One SQL query merges
 * inward and outward records and computes the opening balance, ins, outs and closing count for
 * each line. The page then filters those rows by line name in memory and slices out one page.
 * FromDate, ToDate, SearchLineName and PageNumber bind from the query string, and StockList,
 * TotalPages and ErrorMessage carry the result to the view.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using ZenbeRio.Data.Tables;
using ZenbeRio.Pages.Functions;
using Microsoft.Data.SqlClient;
using System.Data;

namespace ZenbeRio.Pages.Reports.StockSummary
{
    public class StockSummaryDetailsModel : PageModel
    {
        [BindProperty(SupportsGet = true)]
        public DateTime? FromDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public DateTime? ToDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public string? SearchLineName { get; set; }

        public int TotalPages { get; set; }
        public string? ErrorMessage { get; set; }

        public async Task OnGetAsync()
        {
            // With no dates given, the window covers the last seven days up to today, and both
            // ends are truncated to midnight.
            var fromDate = (FromDate ?? DateTime.Now.AddDays(-7)).Date;
            // Adding one day makes the upper bound exclusive, so every transaction on ToDate
            // itself is counted whatever its time of day: a ToDate of the 10th becomes a cut-off
            // at the midnight that starts the 11th.
            var toExclusiveDate = (ToDate ?? DateTime.Now).Date.AddDays(1);
            var connectionString = DbConfig.ConnString;

            // With no connection string the method returns early, leaving StockList empty and
            // TotalPages at 0.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                ErrorMessage = "The active database connection is not initialized. Please sign in again.";
                return;
            }

            using var con = new SqlConnection(connectionString);
            // Each inward or outward row counts 1 in the column for its size, '20' or '40', and
            // other sizes add 0 although their line still gets a row. Rows before FromDate net
            // into the opening balance, rows inside the range go to In or Out, and closing is Op +
            // In - Out: Op20 5, In20 3 and Out20 2 give Tot20 6.
            using var cmd = new SqlCommand(@"
WITH StockTransactions AS
(
    SELECT vi.InPassDate AS TranDate, vi.LineId, vi.LineName,
           CASE WHEN vi.SizeNo = '20' THEN 1 ELSE 0 END AS InTot20,
           CASE WHEN vi.SizeNo = '40' THEN 1 ELSE 0 END AS InTot40,
           0 AS OutTot20, 0 AS OutTot40
    FROM dbo.V_Inwards vi

    UNION ALL

    SELECT vo.OutPassDate AS TranDate, vo.LineId, vo.LineName,
           0 AS InTot20, 0 AS InTot40,
           CASE WHEN vo.SizeNo = '20' THEN 1 ELSE 0 END AS OutTot20,
           CASE WHEN vo.SizeNo = '40' THEN 1 ELSE 0 END AS OutTot40
    FROM dbo.V_Outwards vo
),
StockCalc AS
(
    SELECT LineId, LineName,
           SUM(CASE WHEN TranDate < @FromDate THEN InTot20 - OutTot20 ELSE 0 END) AS Op20,
           SUM(CASE WHEN TranDate < @FromDate THEN InTot40 - OutTot40 ELSE 0 END) AS Op40,
           SUM(CASE WHEN TranDate >= @FromDate AND TranDate < @ToExclusive THEN InTot20 ELSE 0 END) AS In20,
           SUM(CASE WHEN TranDate >= @FromDate AND TranDate < @ToExclusive THEN InTot40 ELSE 0 END) AS In40,
           SUM(CASE WHEN TranDate >= @FromDate AND TranDate < @ToExclusive THEN OutTot20 ELSE 0 END) AS Out20,
           SUM(CASE WHEN TranDate >= @FromDate AND TranDate < @ToExclusive THEN OutTot40 ELSE 0 END) AS Out40
    FROM StockTransactions
    GROUP BY LineId, LineName
)
SELECT ROW_NUMBER() OVER (ORDER BY LineName) AS SlNo,
       LineId, LineName, Op20, Op40, In20, In40, Out20, Out40,
       Op20 + In20 - Out20 AS Tot20,
       Op40 + In40 - Out40 AS Tot40
FROM StockCalc
ORDER BY LineName;", con);
            cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = fromDate;
            cmd.Parameters.Add("@ToExclusive", SqlDbType.DateTime).Value = toExclusiveDate;

            var allData = new List<LinerStockSummaryDetail>();
            try
            {
                await con.OpenAsync();
                using var reader = await cmd.ExecuteReaderAsync();
                while (await reader.ReadAsync())
                {
                    allData.Add(new LinerStockSummaryDetail()
                    {
                        SlNo = Convert.ToInt32(reader["SlNo"]),
                        LineId = Convert.ToInt32(reader["LineId"]),
                        LineName = reader["LineName"].ToString() ?? "",
                        Op20 = Convert.ToInt32(reader["Op20"]),
                        Op40 = Convert.ToInt32(reader["Op40"]),
                        In20 = Convert.ToInt32(reader["In20"]),
                        In40 = Convert.ToInt32(reader["In40"]),
                        Out20 = Convert.ToInt32(reader["Out20"]),
                        Out40 = Convert.ToInt32(reader["Out40"]),
                        Tot20 = Convert.ToInt32(reader["Tot20"]),
                        Tot40 = Convert.ToInt32(reader["Tot40"])
                    });
                }
            }
            catch (SqlException ex)
            {
                // Only SQL errors are caught here, and the page then shows the message with an
                // empty list instead of failing.
                ErrorMessage = "Stock summary could not be loaded: " + ex.Message;
                StockList = new List<LinerStockSummaryDetail>();
                TotalPages = 0;
                return;
            }

            // This is a case-insensitive substring match applied after the query, so SlNo keeps
            // its numbering over all lines and a filtered list can show gaps.
            if (!string.IsNullOrEmpty(SearchLineName))
            {
                allData = allData.Where(s => s.LineName.Contains(SearchLineName, StringComparison.OrdinalIgnoreCase)).ToList();
            }

            int totalRecords = allData.Count;
            // Rounding up counts a partial last page: 23 rows at 10 per page give 3 pages, and no
            // rows give 0.
            TotalPages = (int)Math.Ceiling((double)totalRecords / PageSize);

            // PageNumber is 1-based, so page 3 skips 20 rows and takes the remaining 3 of 23.
            StockList = allData
                .Skip((PageNumber - 1) * PageSize)
                .Take(PageSize)
                .ToList();
        }

        public List<LinerStockSummaryDetail> StockList { get; set; } = new();

        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; } = 1;

        /// <summary>
        /// This value is not bound from the request, so the page size stays at 10 unless code
        /// changes it.
        /// </summary>
        public int PageSize { get; set; } = 10;
    }
}
