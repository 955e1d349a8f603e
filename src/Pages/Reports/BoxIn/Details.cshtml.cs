/*
 * Shows one page of inward container records, optionally narrowed to one line, a date range and a
 * container-number fragment. OnGetAsync first forces the page size into an allowed set. It then
 * counts matching rows with an inline query against V_Inwards, derives the page count and clamps
 * the page number. Only then does it ask the Sp_Get_InwardDetails procedure for that page. The
 * detail fetch reads PageNumber, PageSize and SearchContainerNo straight from the bound
 * properties, so it depends on OnGetAsync having normalised them first.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using ZenbeRio.Pages.Functions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace ZenbeRio.Pages.Reports.BoxIn
{
    public class DetailsModel : PageModel
    {
        private readonly IConfiguration _config;

        /// <summary>
        /// Paging defaults set here are replaced by query-string binding when a value is supplied;
        /// FromDate and ToDate get no default in this model, so they keep DateTime's default value
        /// when the query string omits them.
        /// </summary>
        public DetailsModel(IConfiguration config)
        {
            _config = config;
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
        public int TotalRecords { get; set; }
        public int TotalPages { get; set; }

        public List<InwardDetailInfo> DetailList { get; set; }

        public async Task OnGetAsync()
        {
            // Any size other than 10, 20, 50 or 100 falls back to 10, so a requested 25 becomes
            // 10.
            PageSize = PageSize is 10 or 20 or 50 or 100 ? PageSize : 10;
            TotalRecords = await GetCountAsync();
            // Dividing as double lets the remainder round up: 23 rows at 10 per page gives 2.3, so
            // 3 pages.
            TotalPages = (int)Math.Ceiling(TotalRecords / (double)PageSize);
            // With zero rows TotalPages is 0, and Math.Max keeps the upper bound at 1 so
            // PageNumber becomes 1; a request for page 5 of 3 becomes page 3.
            PageNumber = Math.Clamp(PageNumber, 1, Math.Max(TotalPages, 1));
            DetailList = await GetInwardDetailsAsync(LineId, FromDate, ToDate);
        }

        /// <summary>
        /// The parameters shadow the properties of the same name, but paging and the container
        /// filter are read from the properties, so this must run after OnGetAsync has clamped them.
        /// </summary>
        private async Task<List<InwardDetailInfo>> GetInwardDetailsAsync(int? LineId, DateTime FromDate, DateTime ToDate)
        {
            var result = new List<InwardDetailInfo>();
            if (string.IsNullOrWhiteSpace(DbConfig.ConnString))
                throw new InvalidOperationException("Database connection string not initialized.");
            using var con = new SqlConnection(DbConfig.ConnString);
            using var cmd = new SqlCommand("Sp_Get_InwardDetails", con)
            {
                CommandType = CommandType.StoredProcedure
            };

            // A null LineId is sent as DBNull so the procedure receives SQL NULL.
            cmd.Parameters.AddWithValue("@LineId", (object)LineId ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@PageIndex", PageNumber);
            cmd.Parameters.AddWithValue("@PageSize", PageSize);
            cmd.Parameters.AddWithValue("@ContainerNo",
    string.IsNullOrWhiteSpace(SearchContainerNo) ? (object)DBNull.Value : SearchContainerNo
);

            await con.OpenAsync();
            using var reader = await cmd.ExecuteReaderAsync();

            while (await reader.ReadAsync())
            {
                // Text columns go through ToString, so a NULL arrives as an empty string; InPassId
                // and PayLoad use Convert, which throws on a NULL value.
                result.Add(new InwardDetailInfo
                {
                    InPassId = Convert.ToInt32(reader["InPassId"]),
                    InDate = reader["InDate"].ToString(),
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

        private async Task<int> GetCountAsync()
        {
            using var con = new SqlConnection(DbConfig.ConnString);

            // BETWEEN is inclusive at both ends, each NULL parameter switches its own filter off,
            // and the container text may match anywhere inside ContainerNo.
            using var cmd = new SqlCommand(
                @"SELECT COUNT(*) FROM V_Inwards 
              WHERE InPassDate BETWEEN @FromDate AND @ToDate
              AND (@LineId IS NULL OR LineId=@LineId)
              AND (@ContainerNo IS NULL OR ContainerNo LIKE '%' + @ContainerNo + '%')", con);

            cmd.Parameters.AddWithValue("@LineId", (object)LineId ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@ContainerNo", string.IsNullOrWhiteSpace(SearchContainerNo) ? (object)DBNull.Value : SearchContainerNo);

            await con.OpenAsync();
            var result = await cmd.ExecuteScalarAsync();
            return Convert.ToInt32(result);
        }


        public class InwardDetailInfo
        {
            public int? InPassId { get; set; }
            public string? InDate { get; set; }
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
