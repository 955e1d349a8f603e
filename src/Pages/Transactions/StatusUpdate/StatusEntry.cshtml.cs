/*
 * Records container status entries (such as UR or AV) against inward transactions, either one at a
 * time from the page form or in bulk from an uploaded spreadsheet. In the form flow, OnPostAsync
 * resolves a pass id or container number through LoadStatusHistoryAsync, which also writes them to
 * session so that OnPostAddStatusAsync can fall back on them when the form leaves them out. In the
 * bulk flow, OnPostUploadExcelAsync reads columns A–C of each data row with GetCellText and passes
 * them to ProcessExcelRow, which inserts or updates a ContStatus. It then writes the outcome to
 * column F with SetCellValue and returns the edited workbook as base64 together with counts.
 * Adding a UR or AV status for an inward flagged for liner EDI also writes an EDI file and queues
 * a message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;

using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Pages.Services;

namespace ZenbeRio.Pages.Transactions.StatusUpdate
{
    public class StatusEntryModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public StatusEntryModel(ZenbeRioDbContext context)
        {
            _context = context;

            // Initialize to avoid null reference exceptions in Razor
            StatusHistory = new List<ContStatus>();
            ContainerList = new List<string>();
        }

        // --- INPUT FIELDS ---
        [BindProperty]
        public string ContainerNo { get; set; }
        [BindProperty]
        public int? InTranId { get; set; }
        [BindProperty]
        public int? InPassId { get; set; }

        /// <summary>
        /// True only when LoadStatusHistoryAsync has resolved both a pass id and a container
        /// number; otherwise the history is cleared.
        /// </summary>
        public bool IsValidEntry { get; set; } // Flag to enable input form
         public List<ContStatus> StatusHistory { get; set; }

        // --- NEW STATUS ENTRY ---
        [BindProperty]
        public string NewBoxStatus { get; set; } // UR or AV
        [BindProperty]
        public DateTime? NewStatusDate { get; set; }

        // --- DETAILS ---
        public decimal? GrossWt { get; set; }
        public string UserCreated { get; set; }
        public DateTime? UserCreatedOn { get; set; }
        /// <summary>
        /// Filled only in the pass-id lookup, with every container number under that pass.
        /// </summary>
        public List<string> ContainerList { get; set; }

     // --- HELPERS FOR SESSION MANAGEMENT ---
private int? StoredInPassId
{
    // Reads null when the session has no key; assigning null removes the key instead of storing a
    // value.
    get => HttpContext.Session.GetInt32("StoredInPassId");
    set { 
        if (value.HasValue) 
            HttpContext.Session.SetInt32("StoredInPassId", value.Value); 
        else
            HttpContext.Session.Remove("StoredInPassId");
    }
}

private string StoredContainerNo
{
    // Assigning null or an empty string removes the key, so the session never holds an empty
    // container number.
    get => HttpContext.Session.GetString("StoredContainerNo");
    set { 
        if (!string.IsNullOrEmpty(value)) 
            HttpContext.Session.SetString("StoredContainerNo", value); 
        else
            HttpContext.Session.Remove("StoredContainerNo");
    }
}

   /// <summary>
   /// A missing or zero-length file returns Rejected = 1 and no workbook. Only the first worksheet
   /// is read, and its first row is treated as the header. Every later row gets an outcome in
   /// column F, so the returned file shows each row's result.
   /// </summary>
   public async Task<JsonResult> OnPostUploadExcelAsync(IFormFile ExcelFile)
    {
        if (ExcelFile == null || ExcelFile.Length == 0)
            return new JsonResult(new ImportResult { Inserted = 0, Updated = 0, Rejected = 1 });

        int inserted = 0, updated = 0, rejected = 0;

        using var ms = new MemoryStream();
        await ExcelFile.CopyToAsync(ms);
        // Rewinds the copy so the package is read from the start; the same stream is edited in
        // place and exported afterwards.
        ms.Position = 0;

        using (var document = SpreadsheetDocument.Open(ms, true))
        {
            var workbookPart = document.WorkbookPart;
            var worksheetPart = workbookPart.WorksheetParts.First();
            var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

            // Header row (Row 1)
            var headerRow = sheetData.Elements<Row>().First();

            // Write "Result" header into column F, row 1
            SetCellValue(worksheetPart, "F", headerRow.RowIndex.Value, "Result");

            // Skip header, process data rows
            foreach (var r in sheetData.Elements<Row>().Skip(1))
            {
                uint rowIndex = r.RowIndex.Value;

                var containerNo = GetCellText(workbookPart, r, "A");
                var status = GetCellText(workbookPart, r, "B");
                var dateText = GetCellText(workbookPart, r, "C");
                Console.WriteLine($"DateText = [{dateText}]");

                // Tries the exact format first because GetCellText turns serial-number date cells
                // into dd/MM/yyyy HH:mm:ss. Text dates fall back to a culture-dependent parse. A
                // row with an unparseable date is rejected before its container or status is
                // looked at.
                if (!DateTime.TryParseExact(dateText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var statusTime)
                    && !DateTime.TryParse(dateText, out statusTime))
                {
                    // Invalid date
                    SetCellValue(worksheetPart, "F", rowIndex, "Invalid Date");
                    rejected++;
                    continue;
                }

                string result = await ProcessExcelRow(containerNo, status, statusTime);

                // Write result into column F
                SetCellValue(worksheetPart, "F", rowIndex, result);

                // Counting matches the exact strings "Inserted" and "Updated"; any other text,
                // including "Rejected - Not in Stock", counts as rejected.
                if (result == "Inserted") inserted++;
                else if (result == "Updated") updated++;
                else rejected++;
            }

            // Saving, and then disposing the document, flushes the edited sheet into ms, which is
            // why the bytes are read only after the using block.
            worksheetPart.Worksheet.Save();
        }

        var fileBytes = ms.ToArray();
        var base64File = Convert.ToBase64String(fileBytes);

        return new JsonResult(new
        {
            FileBase64 = base64File,
            FileName = "Processed_Status.xlsx",
            Inserted = inserted,
            Updated = updated,
            Rejected = rejected
        });
    }

    /// <summary>
    /// Finds the cell whose reference begins with the column letter; a row with no such cell yields
    /// an empty string.
    /// </summary>
    private static string GetCellText(WorkbookPart workbookPart, Row row, string columnName)
    {
        var cell = row.Elements<Cell>().FirstOrDefault(c => c.CellReference?.Value?.StartsWith(columnName) == true);
        if (cell == null) return string.Empty;

        // 🔹 Get raw value from cell
        string value = cell.CellValue?.Text ?? string.Empty;

        // Shared string handling
        if (cell.DataType != null && cell.DataType == CellValues.SharedString)
        {
            // The cell text of a shared-string cell is an index into the shared string table; an
            // unparseable index, a missing table or an out-of-range index all yield an empty
            // string.
            if (int.TryParse(value, out int index))
            {
                var sst = workbookPart.SharedStringTablePart?.SharedStringTable;
                if (sst != null)
                {
                    return sst.Elements<SharedStringItem>().ElementAtOrDefault(index)?.InnerText ?? string.Empty;
                }
            }
            return string.Empty;
        }
        else if (cell.DataType == null && double.TryParse(value, out var oaDate))
        {
            // ✅ This is how Excel usually represents datetimes
            try
            {
                // Untyped numeric cells are read as OLE Automation dates and formatted only when
                // the year is between 1900 and 2100. For example, 0 maps to 30 Dec 1899 and is
                // returned as "0". Values FromOADate rejects also return the raw text.
                var dt = DateTime.FromOADate(oaDate);
                if (dt.Year >= 1900 && dt.Year <= 2100)
                {
                    return dt.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                }
                return value; // fallback
            }
            catch
            {
                // fallback: just return raw number
                return value;
            }
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// Finds or appends the row, then finds the cell by exact reference or appends a new
    /// String-typed cell after the cells the row already has. An existing cell only has its value
    /// replaced.
    /// </summary>
    private static void SetCellValue(WorksheetPart worksheetPart, string columnName, uint rowIndex, string value)
    {
        var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

        // Find the row
        var row = sheetData.Elements<Row>().FirstOrDefault(r => r.RowIndex == rowIndex);
        if (row == null)
        {
            row = new Row() { RowIndex = rowIndex };
            sheetData.Append(row);
        }

        // Find or create cell
        var cellRef = columnName + rowIndex;
        var cell = row.Elements<Cell>().FirstOrDefault(c => c.CellReference?.Value == cellRef);
        if (cell == null)
        {
            cell = new Cell() { CellReference = cellRef, DataType = CellValues.String };
            row.Append(cell);
        }

        cell.CellValue = new CellValue(value);
    }

        /// <summary>
        /// Each row is saved on its own, so rows already processed stay in the database even if a
        /// later row fails.
        /// </summary>
        private async Task<string> ProcessExcelRow(string containerNo, string status, DateTime statusTime)
    {
        // 1. Check stock
        var inwardRecord = await _context.InTrans
            .AsNoTracking()
            .FirstOrDefaultAsync(t => t.ContainerNo == containerNo && (t.OutPassId ?? 0) == 0);

        // In stock means an InTran for this container whose OutPassId is null or 0.
        if (inwardRecord == null)
            return "Rejected - Not in Stock";

        // 2. Check duplicates
        var existingStatus = await _context.ContStatuses
            .FirstOrDefaultAsync(s => s.InTranId == inwardRecord.InTranId && s.BoxStatus == status);

        // One status per InTran and BoxStatus: a repeat of the same status overwrites its date and
        // audit fields instead of adding a row.
        if (existingStatus != null)
        {
            existingStatus.StatusDate = statusTime;
            // The audit user comes from the "UserName" session value, or "System" when there is
            // none.
            existingStatus.UserCreated = HttpContext.Session.GetString("UserName") ?? "System";
            existingStatus.UserCreatedOn = DateTime.Now;

            await _context.SaveChangesAsync();
            return "Updated";
        }

        // 3. Insert new
        var newCont = new ContStatus
        {
            InTranId = inwardRecord.InTranId,
            InPassId = inwardRecord.InPassId ?? 0,
            ContainerNo = containerNo,
            BoxStatus = status,
            StatusDate = statusTime,
            UserCreated = HttpContext.Session.GetString("UserName") ?? "System",
            UserCreatedOn = DateTime.Now
        };

        _context.ContStatuses.Add(newCont);
        await _context.SaveChangesAsync();

        return "Inserted";
    }


    /// <summary>
    /// Only resolves the container and loads its history; nothing is saved.
    /// </summary>
    public async Task<IActionResult> OnPostAsync()
    {
        // 1. Load the form data for the next step (History, Container List, etc.)
        await LoadStatusHistoryAsync();

        // 2. Return the Page (no data saved, just UI update)
        return Page();
    }

/// <summary>
/// Form values win over session values, so an add posted without them still targets the last
/// resolved pass and container. If the pass id, status or date is missing, nothing is saved and the
/// page just reloads.
/// </summary>
public async Task<IActionResult> OnPostAddStatusAsync()
{

    // 1️⃣ Use InPassId from form or from session
    var inPassId = this.InPassId ?? StoredInPassId;
      var containerNo = ContainerNo ?? StoredContainerNo;


    if (inPassId.HasValue && !string.IsNullOrEmpty(NewBoxStatus) && NewStatusDate.HasValue)
    {
        // 2️⃣ Find InTran
        var inTran = await _context.InTrans
                                   .AsNoTracking()
                                   .FirstOrDefaultAsync(t => t.InPassId == inPassId && t.ContainerNo == containerNo);

        if (inTran == null)
        {
            ModelState.AddModelError(string.Empty, "No InTran record found for the selected container.");
            await LoadStatusHistoryAsync();
            return Page();
        }

        // 3️⃣ Insert status
        var cs = new ContStatus
        {
            InTranId = inTran.InTranId, // ✅ now set
            InPassId = inTran.InPassId ?? 0, // use fetched InPassId
            ContainerNo = containerNo,
            BoxStatus = NewBoxStatus,
            StatusDate = NewStatusDate.Value,
            UserCreated = HttpContext.Session.GetString("UserName") ?? "System",
            UserCreatedOn = DateTime.Now
        };
        _context.ContStatuses.Add(cs);
        await _context.SaveChangesAsync();

        // 4️⃣ EDI generation for UR/AV
var inwardData = await _context.V_Inwards.AsNoTracking().FirstOrDefaultAsync(x => x.InTranId == inTran.InTranId);

if (inwardData?.IsLinerEdi == true)
{
    string ediContent = "";

    // Only UR and AV produce EDI content; any other status leaves ediContent empty and writes
    // nothing. The LinerEdis row for the line is passed as found, which may be null.
    if (NewBoxStatus == "UR")
    {
        ediContent = EdiBuilder.EdiAfterRepairStarted(
            inwardData,
            await _context.LinerEdis.FirstOrDefaultAsync(x => x.LineId == inwardData.LineId),
            "0001",
            NewStatusDate.Value
        );
    }
    else if (NewBoxStatus == "AV")
    {
        ediContent = EdiBuilder.EdiAfterRepairCompletion(
            inwardData,
            await _context.LinerEdis.FirstOrDefaultAsync(x => x.LineId == inwardData.LineId),
            "0001",
            NewStatusDate.Value
        );
    }

    if (!string.IsNullOrEmpty(ediContent))
    {
        // Named from container and status, so a second UR or AV for the same container overwrites
        // the earlier file. The relative path resolves against the process working directory, and
        // the directory is created when missing.
        var fileName = $"{inwardData.ContainerNo}_{NewBoxStatus}.edi";
        var filePath = Path.Combine("wwwroot/edi", fileName);
        Directory.CreateDirectory(Path.GetDirectoryName(filePath));

        await System.IO.File.WriteAllTextAsync(filePath, ediContent);

        // Queued unsent with zero retries, holding the same text that was written to the file.
        _context.EdiQueues.Add(new EdiQueue
        {
            InPassId = inwardData.InPassId,
            ContainerNo = inwardData.ContainerNo ?? "",
            MessageType = NewBoxStatus,
            MessageContent = ediContent,
            IsSent = false,
            CreatedDate = DateTime.Now,
            RetryCount = 0
        });
        await _context.SaveChangesAsync();
    }
}


    }

        await LoadStatusHistoryAsync(); // always reload to show current history
         return Page();

}

public async Task<IActionResult> OnPostDeleteStatusAsync(int contStatusId)
    {
         // An unknown id is ignored and the page still reloads.
         var status = await _context.ContStatuses.FindAsync(contStatusId);
        if (status != null)
        {
            _context.ContStatuses.Remove(status);
            await _context.SaveChangesAsync();
        }

        // Reload history
        await LoadStatusHistoryAsync();
        return Page();
    }

    // --- LOAD HISTORY ---
    private async Task LoadStatusHistoryAsync()
    {
        int? inPassIdToLoad = null;

        // A container number takes priority over a pass id when both are posted.
        if (!string.IsNullOrEmpty(ContainerNo))
            InPassId = null;

        // ---------- 1. InPassId flow ----------
        if (InPassId is int passId)
        {
            inPassIdToLoad = passId;
            StoredInPassId = passId; // save in session

            ContainerList = await _context.InTrans
                .Where(t => t.InPassId == inPassIdToLoad)
                .Select(t => t.ContainerNo)
                .ToListAsync();

            // A pass with exactly one container selects it automatically. With zero or several,
            // the form stays disabled and ContainerList is left for the user to choose from.
            if (ContainerList.Count == 1)
            {
                ContainerNo = ContainerList.First();
                StoredContainerNo = ContainerNo;
            }
            else
            {
                IsValidEntry = false;
                StatusHistory.Clear();
                return;
            }
        }
        else if (!string.IsNullOrWhiteSpace(ContainerNo))
        {
            // ---------- 2. ContainerNo flow ----------
            var foundInPassId = await _context.InTrans
                .Where(t => t.ContainerNo == ContainerNo)
                .OrderByDescending(t => t.InTranId)
                .Select(t => t.InPassId)
                .FirstOrDefaultAsync();

            if (foundInPassId > 0)
            {
                inPassIdToLoad = foundInPassId;
                StoredInPassId = foundInPassId;
                StoredContainerNo = ContainerNo;
            }
        }

        // ---------- 3. Load Status History ----------
        if (inPassIdToLoad != null && !string.IsNullOrEmpty(ContainerNo))
        {
            IsValidEntry = true;

            // History is limited to this pass and container, with the newest status date first.
            StatusHistory = await _context.ContStatuses
                .Where(s => s.InPassId == inPassIdToLoad.Value && s.ContainerNo == ContainerNo)
                .OrderByDescending(s => s.StatusDate)
                .ToListAsync();
        }
        else
        {
            IsValidEntry = false;
            StatusHistory.Clear();
        }
    }
    /// <summary>
    /// Used only for the empty-file reply; a successful import returns the same counts in an
    /// anonymous object along with the file.
    /// </summary>
    public class ImportResult
    {
        public int Inserted { get; set; }
        public int Updated { get; set; }
        public int Rejected { get; set; }
    }
}
}
