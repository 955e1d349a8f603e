/*
 * Builds a per-line summary of outward records for a chosen date range, with an optional filter on
 * part of the line name. One query groups V_Outwards by LineId and LineName and counts size '20'
 * rows, size '40' rows and all rows. Every grouped row is read into memory, and the page is then
 * cut out in C#, so TotalRecords counts lines, not outward records.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using ZenbeRio.Pages.Functions;
using Microsoft.Data.SqlClient;


namespace ZenbeRio.Pages.Reports.BoxOut
{
    public class IndexModel : PageModel
    {
       

        [BindProperty(SupportsGet = true)]
        public DateTime FromDate { get; set; } = DateTime.Today;

        [BindProperty(SupportsGet = true)]
        public DateTime ToDate { get; set; } = DateTime.Today.AddDays(1).AddMinutes(-1); // end of today (23:59)
        [BindProperty(SupportsGet = true)]
        public string SearchLineName { get; set; }
        [BindProperty(SupportsGet = true)]
        public int PageNumber { get; set; } = 1;

        [BindProperty(SupportsGet = true)]
        public int PageSize { get; set; } = 10;
        public int TotalRecords { get; set; }
        public int TotalPages { get; set; }
       
            public List<Row> SummaryList { get; set; }

            public async Task OnGetAsync()
            {
                var allowed = new[] { 10, 20, 50, 100 };
                PageSize = allowed.Contains(PageSize) ? PageSize : 10;

                using var con = new SqlConnection(DbConfig.ConnString);
                using var cmd = new SqlCommand(@"
            SELECT LineId, LineName,
                   SUM(CASE WHEN SizeNo='20' THEN 1 ELSE 0 END) Tot20,
                   SUM(CASE WHEN SizeNo='40' THEN 1 ELSE 0 END) Tot40,
                   COUNT(*) Total
            FROM V_Outwards
            WHERE OutPassDate >= @From AND OutPassDate < @To AND (@Search IS NULL OR LineName LIKE '%' + @Search + '%')
            GROUP BY LineId, LineName
            ORDER BY LineName", con);
                cmd.Parameters.AddWithValue("@From", FromDate);
                // The end is exclusive: a ToDate with no time part takes in that whole day, and any
                // other time, such as the default 23:59, the whole of its minute.
                cmd.Parameters.AddWithValue("@To", ToDate.TimeOfDay == TimeSpan.Zero ? ToDate.AddDays(1) : ToDate.AddMinutes(1));
                // A blank or whitespace-only search is sent as DBNull, so the "@Search IS NULL"
                // branch matches every line.
                cmd.Parameters.AddWithValue("@Search", string.IsNullOrWhiteSpace(SearchLineName) ? DBNull.Value : (object)SearchLineName);

                await con.OpenAsync();
                using var reader = await cmd.ExecuteReaderAsync();
                var all = new List<Row>();
                // All grouped rows are loaded before paging, because the SQL has no OFFSET or
                // FETCH.
                while (await reader.ReadAsync())
                    all.Add(new Row(
                        Convert.ToInt32(reader["LineId"]), reader["LineName"].ToString(),
                        Convert.ToInt32(reader["Tot20"]), Convert.ToInt32(reader["Tot40"]),
                        Convert.ToInt32(reader["Total"])));

                TotalRecords = all.Count;
                // For example, 23 lines at size 10 give 3 pages, and a requested page 5 clamps to
                // 3, which skips 20 and takes 3. With no rows, TotalPages is 0, the upper bound
                // becomes 1, and the list is empty.
                TotalPages = (int)Math.Ceiling((double)TotalRecords / PageSize);
                PageNumber = Math.Clamp(PageNumber, 1, Math.Max(TotalPages, 1));
                SummaryList = all.Skip((PageNumber - 1) * PageSize).Take(PageSize).ToList();
            }

            /// <summary>
            /// One grouped line. Tot20 plus Tot40 can be less than Total when rows have other
            /// SizeNo values.
            /// </summary>
            public record Row(int LineId, string LineName, int Tot20, int Tot40, int Total);
        }
    }
