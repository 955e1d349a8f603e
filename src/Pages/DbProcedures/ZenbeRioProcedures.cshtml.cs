/*
 * Rebuilds a fixed set of stored procedures and views from scripts supplied by ProcedureFactory.
 * Each factory item carries a ProcedureName, an optional DropScript and a CreateScript.
 * OnPostExecute runs the one item picked in the form. OnPostReWriteAll runs every item with
 * dropping enabled and collects a failure entry per item. Both handlers report through
 * ExecutionResult, and both run commands one by one on the shared connection string, with no
 * transaction.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using ZenbeRio.Pages.Functions;

using ZenbeRio.Pages.Services;

namespace ZenbeRio.Pages.DbProcedures
{
    public class ZenbeRioProceduresModel : PageModel
    {
        /// <summary>
        /// Only OnPostReWriteAll fills this, with one entry per failing item; a new page model per
        /// request means it starts empty each time.
        /// </summary>
        public List<string> ErrorList { get; set; }

        private readonly IConfiguration _configuration;
        public ZenbeRioProceduresModel(IConfiguration configuration)
        {
            ErrorList = new List<string>();
            _configuration = configuration;
        }

        [BindProperty]
        public string SelectedProcedure { get; set; }

        /// <summary>
        /// Passed to the chosen factory method; a drop runs only if the returned item has a
        /// non-blank DropScript.
        /// </summary>
        [BindProperty]
        public bool DropFirst { get; set; }

        public ProcedureExecutionResult ExecutionResult { get; set; }

        public void OnPostExecute()
        {
            // Maps the posted key to a factory call; keys do not always equal method names
            // ("ItemRate" calls GetItemRate). An unknown or null key gives null.
            var item = SelectedProcedure switch
            {
                "WriteViewInwards" => ProcedureFactory.WriteViewInwards(DropFirst),
                "WriteViewOutwards" => ProcedureFactory.WriteViewOutwards(DropFirst),
                "WriteViewBookings" => ProcedureFactory.WriteViewBookings(DropFirst),
                "WriteViewStocksSumm" => ProcedureFactory.WriteViewStocksSumm(DropFirst),
                "ItemRate" => ProcedureFactory.GetItemRate(DropFirst),
                "ItemStock" => ProcedureFactory.GetItemStock(DropFirst),
                "GetLinerStockSummary" => ProcedureFactory.GetLinerStockSummary(DropFirst),
                "GetLinerStockDetails" => ProcedureFactory.GetLinerStockDetails(DropFirst),
                "GetLinerStockSummaryDetails" => ProcedureFactory.GetLinerStockSummaryDetails(DropFirst),
                "GetInwardSummary" => ProcedureFactory.GetInwardSummary(DropFirst),
                "GetInwardDetails" => ProcedureFactory.GetInwardDetails(DropFirst),

                "GetInwardRegister" => ProcedureFactory.GetInwardRegister(DropFirst),
                "GetOutwardRegister" => ProcedureFactory.GetOutwardRegister(DropFirst),
                "GetStockRegister" => ProcedureFactory.GetStockRegister(DropFirst),

                "InsertTestRecords" => ProcedureFactory.InsertTestRecords(DropFirst),
                _ => null
            };

            if (item == null)
            {
                ExecutionResult = new ProcedureExecutionResult(false, "Invalid procedure selected.");
                return;
            }

            try
            {
                // This exception is caught below and becomes a failed ExecutionResult.
                if (string.IsNullOrWhiteSpace(DbConfig.ConnString))
                    throw new Exception("Database connection string not initialized.");

                using var con = new SqlConnection(DbConfig.ConnString);
                con.Open();

                // Drop first (optional)
                if (!string.IsNullOrWhiteSpace(item.DropScript))
                {
                    using var dropCmd = new SqlCommand(item.DropScript, con);
                    dropCmd.ExecuteNonQuery();
                }

                // Create procedure
                using var createCmd = new SqlCommand(item.CreateScript, con);
                createCmd.ExecuteNonQuery();

                // The message says "Procedure" for views as well, because it only uses
                // ProcedureName.
                ExecutionResult = new ProcedureExecutionResult(true,
                    $"Procedure '{item.ProcedureName}' created successfully.");
            }
            catch (Exception ex)
            {
                ExecutionResult = new ProcedureExecutionResult(false,
                    $"Error: {ex.Message}");
            }
        }

        
        /// <summary>
        /// Recreates every item in list order with dropFirst set. The failure of one item does not
        /// stop the rest.
        /// </summary>
        public void OnPostReWriteAll()
        {
            var procs = new List<StoredProcedureItem>
            {
                ProcedureFactory.GetItemRate(dropFirst: true),
                ProcedureFactory.GetItemStock(dropFirst: true),
                ProcedureFactory.WriteViewInwards(dropFirst: true),
                ProcedureFactory.WriteViewOutwards(dropFirst: true),
                ProcedureFactory.WriteViewBookings(dropFirst: true),
                ProcedureFactory.WriteViewStocksSumm(dropFirst: true),
                ProcedureFactory.GetLinerStockSummary(true),
                ProcedureFactory.GetLinerStockDetails(true),
                ProcedureFactory.GetLinerStockSummaryDetails(true),
                ProcedureFactory.GetInwardSummary(dropFirst: true),
                ProcedureFactory.GetInwardDetails(dropFirst: true),
                ProcedureFactory.GetInwardRegister(dropFirst: true),
                ProcedureFactory.GetOutwardRegister(dropFirst: true),
                ProcedureFactory.GetStockRegister(dropFirst: true),
                ProcedureFactory.InsertTestRecords(dropFirst: true),
            };
            // Here, unlike OnPostExecute, a missing connection string is not caught and propagates
            // out of the handler.
            if (string.IsNullOrWhiteSpace(DbConfig.ConnString))
                throw new Exception("Database connection string not initialized.");

            using var con = new SqlConnection(DbConfig.ConnString);
                con.Open();

                foreach (var item in procs)
                {
                    // The try wraps each item separately, so a failed drop or create is recorded
                    // and the loop moves on to the next item.
                    try
                    {
                        // Drop procedure if exists
                        if (!string.IsNullOrWhiteSpace(item.DropScript))
                        {
                            using var dropCmd = new SqlCommand(item.DropScript, con);
                            dropCmd.ExecuteNonQuery();
                        }

                        // Create procedure
                        using var createCmd = new SqlCommand(item.CreateScript, con);
                        createCmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // Each entry holds the name in brackets, the error text and the full
                        // create script, separated by CRLF line breaks.
                        ErrorList.Add($"[{item.ProcedureName}]\r\nError: {ex.Message}\r\nScript:\r\n{item.CreateScript}");
                    }
                }

                // Written only when something failed, to ProcedureErrors.txt relative to the
                // process working directory, replacing any earlier file.
                if (ErrorList.Count > 0)
                    System.IO.File.WriteAllLines("ProcedureErrors.txt", ErrorList);

                // Success is true only with zero errors; two failures give false with "Completed
                // with 2 error(s).".
                ExecutionResult = new ProcedureExecutionResult(
                    ErrorList.Count == 0,
                    ErrorList.Count == 0
                        ? "All procedures recreated successfully."
                        : $"Completed with {ErrorList.Count} error(s).");
        }
        /// <summary>
        /// An immutable pair of a success flag and the text the page shows; both are set once in
        /// the constructor.
        /// </summary>
        public class ProcedureExecutionResult
        {
            public bool Success { get; }
            public string Message { get; }

            public ProcedureExecutionResult(bool success, string message)
            {
                Success = success;
                Message = message;
            }
        }
    }
}
