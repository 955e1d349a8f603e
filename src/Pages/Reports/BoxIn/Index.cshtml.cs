/*
 * Shows a per-line summary of inward containers for a date range, with the Tot20, Tot40 and Total
 * counts that Sp_Get_InwardSummary returns for each line. All rows for the range are loaded in one
 * call, then the line-name search and the paging are applied in memory. TotalRecords therefore
 * counts filtered rows rather than database rows.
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
using System.Linq;
using System.Threading.Tasks;

namespace ZenbeRio.Pages.Reports.BoxIn
{
    public class IndexModel : PageModel
    {
        private readonly IConfiguration _config;

        public IndexModel(IConfiguration config)
        {
            _config = config;
            // Default date: from 7 days ago to today (local)
            FromDate = DateTime.Today.AddDays(-7).AddMinutes(1);
            ToDate = DateTime.Today.AddDays(1).AddMinutes(-1); // end of today (23:59)
            PageNumber = 1;
            PageSize = 10;
            SummaryList = new List<LinerInwardSummaryDto>();
            

        }
        [BindProperty(SupportsGet = true)]
        public DateTime FromDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public DateTime ToDate { get; set; }

        [BindProperty(SupportsGet = true)]
        public string? SearchLineName { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; }

        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }
        public int TotalPages { get; set; }

        public List<LinerInwardSummaryDto> SummaryList { get; set; }


        public async Task OnGetAsync()
        {
            // A value such as 15 falls back to 10.
            PageSize = PageSize is 10 or 20 or 50 or 100 ? PageSize : 10;

            // Both dates go to the procedure as bound; no default restoring or swapping is applied
            // on this page.
            var allRows = await GetLinerInwardSummaryAsync(FromDate, ToDate);

            // 🔍 Search filter
            IEnumerable<LinerInwardSummaryDto> filtered = allRows;
            if (!string.IsNullOrWhiteSpace(SearchLineName))
            {
                // Case-insensitive substring match; a row with a null LineName never matches a
                // non-blank search because of the ?? false.
                filtered = filtered.Where(x =>
                    x.LineName?.Contains(SearchLineName, StringComparison.OrdinalIgnoreCase) ?? false);
            }

            // Materialised once so that Count and the later Skip and Take do not re-run the
            // filter.
            var filteredList = filtered.ToList();

            TotalRecords = filteredList.Count;
            TotalPages = (int)Math.Ceiling(TotalRecords / (double)PageSize);
            // With 0 rows TotalPages is 0, and Math.Max keeps the clamp bound at 1 so PageNumber
            // stays 1.
            PageNumber = Math.Clamp(PageNumber, 1, Math.Max(TotalPages, 1));

            // Page 3 at 10 per page skips 20 rows and takes rows 21 to 30; a final partial page
            // takes whatever is left.
            SummaryList = filteredList
                .Skip((PageNumber - 1) * PageSize)
                .Take(PageSize)
                .ToList();
        }

        /// <summary>
        /// Returns every summary row for the range in the order the procedure yields them; Convert
        /// throws if any of the numeric columns is NULL.
        /// </summary>
        private async Task<List<LinerInwardSummaryDto>> GetLinerInwardSummaryAsync(DateTime fromDate, DateTime toDate)
        {
            var result = new List<LinerInwardSummaryDto>();
            if (string.IsNullOrWhiteSpace(DbConfig.ConnString))
                throw new InvalidOperationException("Database connection string not initialized.");
            using var con = new SqlConnection(DbConfig.ConnString);
            using var cmd = new SqlCommand("Sp_Get_InwardSummary", con)
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@FromDate", fromDate);
            cmd.Parameters.AddWithValue("@ToDate", toDate);

            await con.OpenAsync();
            using var reader = await cmd.ExecuteReaderAsync();

            while (await reader.ReadAsync())
            {
                result.Add(new LinerInwardSummaryDto
                {
                    LineId = Convert.ToInt32(reader["LineId"]),
                    LineName = reader["LineName"].ToString(),
                    Tot20 = Convert.ToInt32(reader["Tot20"]),
                    Tot40 = Convert.ToInt32(reader["Tot40"]),
                    Total = Convert.ToInt32(reader["Total"])
                });
            }

            return result;
        }

        // DTO class for SP result
        public class LinerInwardSummaryDto
        {
            public int LineId { get; set; }
            public string? LineName { get; set; }
            public int Tot20 { get; set; }
            public int Tot40 { get; set; }
            public int Total { get; set; }
        }
    }
}
