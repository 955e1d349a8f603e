/*
 * Handles a posted T-SQL script that defines a stored procedure or view. The regex reads the
 * object kind and name from the script's header, and scripts that do not match are rejected. A
 * matching script runs in one transaction on the connection string held by DbConfig: an existing
 * object of that name is dropped, then the script runs. The outcome goes into Message or
 * ErrorMessage, and every path re-renders the same page.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using ZenbeRio.Pages.Functions;

namespace ZenbeRio.Pages.DbProcedures
{
    public partial class EditProcedureModel : PageModel
    {
        private readonly IConfiguration _config;
        private readonly ILogger<EditProcedureModel> _logger;
        
        public EditProcedureModel(IConfiguration config, ILogger<EditProcedureModel> logger)
        {
            _config = config;
            _logger = logger;
        }

        /// <summary>
        /// The posted form field fills this on POST only; OnGet leaves it null.
        /// </summary>
        [BindProperty]
        public string SqlScript { get; set; }

        public string? Message { get; set; }
        public string? ErrorMessage { get; set; }
        public string? ObjectType { get; set; }
        public string? ProcedureOrViewName { get; set; }

        public void OnGet() { }

        public async Task<IActionResult> OnPostAsync()
        {
            if (string.IsNullOrWhiteSpace(SqlScript))
            {
                ErrorMessage = "SQL script cannot be empty.";
                return Page();
            }

            // Leading blank lines or spaces are removed here so they do not block the header check
            // before CREATE.
            var trimmed = SqlScript.TrimStart();
            var match = HeaderRegex().Match(trimmed);
            if (!match.Success)
            {
                ErrorMessage = "Script must start with CREATE or CREATE OR ALTER PROCEDURE/VIEW.";
                return Page();
            }

            // Group 1 is the keyword, upper-cased so "proc" becomes "PROC"; group 2 is the raw
            // name, e.g. "[dbo].[GetStock]".
            ObjectType = match.Groups[1].Value.ToUpperInvariant();
            ProcedureOrViewName = match.Groups[2].Value;

            try
            {
                // Every failure from here down, including this one, is caught below and shown as
                // ErrorMessage rather than thrown.
                if (string.IsNullOrWhiteSpace(DbConfig.ConnString))
                    throw new InvalidOperationException("Database connection string not initialized.");

                await using var con = new SqlConnection(DbConfig.ConnString);
                await con.OpenAsync();

                // Drop existing object first, in one transaction with the new script, so a script
                // that fails leaves the old object in place.
                await using var tx = con.BeginTransaction();
                // OBJECT_ID gets the name without brackets, so "[dbo].[GetStock]" becomes
                // "dbo.GetStock"; the DROP statement keeps the bracketed form.
                var dropObj = ProcedureOrViewName.Replace("[", "").Replace("]", "").Trim();
                // Both PROCEDURE and PROC map to type "P".
                var dropType = ObjectType == "VIEW" ? "V" : "P"; // V = view, P = procedure
                var dropScript = $@"
IF OBJECT_ID(N'{dropObj}', N'{dropType}') IS NOT NULL
    DROP {ObjectType} {ProcedureOrViewName};
";
                // The drop command is bound to the same connection and transaction, so the later
                // commit or rollback covers it too.
                await using (var dropCmd = new SqlCommand(dropScript, con, tx))
                    await dropCmd.ExecuteNonQueryAsync();

                // Execute new script
                await using var cmd = new SqlCommand(SqlScript, con, tx);
                cmd.CommandType = CommandType.Text;
                await cmd.ExecuteNonQueryAsync();
                // The commit is reached only after both the drop and the script succeed.
                await tx.CommitAsync();

                _logger.LogInformation(
                    "{ObjectType} '{Name}' created or updated by {User} at {Time}",
                    ObjectType,
                    ProcedureOrViewName,
                    User.Identity?.Name ?? "Unknown",
                    DateTime.UtcNow
                );
                Message = $"{ObjectType} '{ProcedureOrViewName}' created or updated successfully.";
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error updating {ObjectType}", ObjectType);
                ErrorMessage = $"Failed to update {ObjectType}: {ex.Message}";
            }

            return Page();
        }

        /// <summary>
        /// The header needs CREATE, an optional OR ALTER, then PROCEDURE, PROC or VIEW, then a name
        /// built from letters, digits, underscores, dots and brackets. The name stops at the first
        /// other character.
        /// </summary>
        [GeneratedRegex(@"^CREATE\s+(?:OR\s+ALTER\s+)?(PROCEDURE|PROC|VIEW)\s+([\[\]a-zA-Z0-9_.]+)", RegexOptions.IgnoreCase | RegexOptions.Multiline)]
        private static partial Regex HeaderRegex();
    }
}
