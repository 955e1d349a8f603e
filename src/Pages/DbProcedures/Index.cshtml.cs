/*
 * Reads the names of all stored procedures in the database that DbConfig's connection string
 * points at. Names come back sorted, and the page shows them from Procedures. Views and other
 * object types are not listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using ZenbeRio.Pages.Functions;

namespace ZenbeRio.Pages.DbProcedures
{
    public class IndexModel : PageModel
    {
        private readonly IConfiguration _config;

        public IndexModel(IConfiguration config)
        {
            _config = config;
            // The list starts empty so the page can iterate it even before anything is loaded.
            Procedures = new List<string>();
        }
        public List<string> Procedures { get; set; }

        public async Task OnGetAsync()
        {
            //  Load ZenbeRio connection string
            string conn = DbConfig.ConnString;
            // Unlike the edit page, this throws straight out of the handler instead of setting a
            // message.
            if (string.IsNullOrWhiteSpace(conn))
                throw new InvalidOperationException("Database connection string not initialized.");

            // Load procedures from specified database
            using var con = new SqlConnection(conn);
            await con.OpenAsync();

            // sys.procedures covers only the database named in the connection, not the whole
            // server.
            var cmd = new SqlCommand(@"SELECT name FROM sys.procedures ORDER BY name;", con);
            using var reader = await cmd.ExecuteReaderAsync();

            while (await reader.ReadAsync())
                Procedures.Add(reader.GetString(0));
        }
    }
}
