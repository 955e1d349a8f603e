using System.Text;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using ZenbeRio.Data;

namespace ZenbeRio.Pages.Masters.Import;

public class IndexModel : PageModel
{
    private readonly ILogger<IndexModel> _logger;
    public IndexModel(ILogger<IndexModel> logger) { _logger = logger; }

    public List<MasterDefinition> Masters { get; } = new()
    {
        new("Plant", "RRM_XPLANT"),
        new("Material Group", "RRM_XMATGR"),
        new("BOM Role", "RRM_XBOMROLE"),
        new("Photo BOM Stage", "RRM_XPHOTOSTAGE"),
        new("Photo BOM Marker", "RRM_XPHOTOMARKER")
    };

    [BindProperty(SupportsGet = true)]
    public string? SelectedMaster { get; set; }

    [BindProperty]
    public IFormFile? ExcelFile { get; set; }

    [BindProperty]
    public bool ConfirmRemoveExisting { get; set; }

    public string? Message { get; private set; }
    /// <summary>
    /// Without a session role this is "User", which passes neither CanImport nor CanRemove.
    /// </summary>
    public string CurrentRole => HttpContext.Session.GetString(SessionKeys.Role) ?? "User";
    public bool CanImport => string.Equals(CurrentRole, "Editor", StringComparison.OrdinalIgnoreCase)
                             || string.Equals(CurrentRole, "Super Editor", StringComparison.OrdinalIgnoreCase);
    public bool CanRemove => string.Equals(CurrentRole, "Super Editor", StringComparison.OrdinalIgnoreCase);
    /// <summary>
    /// Throws when SelectedMaster matches no Key. OnGet and OnGetTemplate ensure a known key first.
    /// </summary>
    public MasterDefinition Definition => Masters.First(x => x.Key == SelectedMaster);
    /// <summary>
    /// Each access reads the posted file again.
    /// </summary>
    public List<PreviewRow> PreviewRows => Read().ToList();
    /// <summary>
    /// Valid only with at least one row and no row errors.
    /// </summary>
    public bool PreviewIsValid => PreviewRows.Count > 0 && PreviewRows.All(x => x.Error is null);

    public void OnGet()
    {
        // An unknown or missing key falls back to the first master so the view can render
        // Definition.
        if (!Masters.Any(x => x.Key == SelectedMaster)) SelectedMaster = Masters[0].Key;
    }

    public IActionResult OnGetTemplate()
    {
        if (!Masters.Any(x => x.Key == SelectedMaster)) return RedirectToPage();
        using var stream = new MemoryStream();
        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add(Definition.Name);
        for (var c = 0; c < Definition.Headers.Count; c++) sheet.Cell(1, c + 1).Value = Definition.Headers[c];
        var header = sheet.Range(1, 1, 1, Definition.Headers.Count);
        header.Style.Font.Bold = true;
        header.Style.Fill.BackgroundColor = XLColor.FromHtml("#DCEAFB");
        header.Style.Border.BottomBorder = XLBorderStyleValues.Medium;
        sheet.SheetView.FreezeRows(1);
        sheet.Columns().AdjustToContents();
        workbook.SaveAs(stream);
        // Spaces become underscores: "Material Group" gives "Material_Group_Template.xlsx".
        return File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", $"{Definition.Name.Replace(" ", "_")}_Template.xlsx");
    }

    public IActionResult OnPostAnalyze()
    {
        var rows = Read().ToList();
        Message = $"Analyzed {rows.Count} record(s). {rows.Count(x => x.Error is null)} are ready for import.";
        return Page();
    }

    public IActionResult OnPostImport()
    {
        // Checked here as well as in the view, because the handler can be posted directly.
        if (!CanImport) { Message = "Your user level does not have permission to import master data."; return Page(); }
        var rows = Read().ToList();
        // All or nothing: one invalid row blocks the whole file.
        if (rows.Count == 0 || rows.Any(x => x.Error is not null))
        {
            Message = "Final import was blocked because the analyzed file contains invalid data or no rows.";
            return Page();
        }
        try
        {
            RemoteDbHelper.ExecuteSelect(Definition.ImportSql(rows, RemoteDbHelper.Escape));
            Message = $"{Definition.Name}: imported {rows.Count} analyzed record(s) only.";
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Master import failed for {MasterKey}", SelectedMaster);
            Message = "Import failed. No import query was executed.";
        }
        return Page();
    }

    public IActionResult OnPostRemoveExisting()
    {
        if (!CanRemove) { Message = "Removal failed: only Super Editor can remove existing master data."; return Page(); }
        if (!ConfirmRemoveExisting) { Message = "Removal failed: please check the confirmation box before deleting existing data."; return Page(); }
        try
        {
            RemoteDbHelper.ExecuteSelect(Definition.DeleteSql);
            Message = $"All existing {Definition.Name} records were removed. Please import the next dataset.";
            // Cleared so the re-rendered form shows the box unchecked.
            ConfirmRemoveExisting = false;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Remove existing master data failed for {MasterKey}", SelectedMaster);
            Message = "Removal failed. Existing data was not changed completely; please check the database log.";
        }
        return Page();
    }

    private IEnumerable<PreviewRow> Read()
    {
        // No file, or an empty one, yields no rows, which keeps PreviewIsValid false.
        if (ExcelFile is null || ExcelFile.Length <= 0) yield break;
        using var stream = ExcelFile.OpenReadStream();
        using var workbook = new XLWorkbook(stream);
        var sheet = workbook.Worksheets.First();
        var expected = Definition.Headers;
        // Row 1 is the header, so data runs from row 2 to the last used row. A last used row of 11
        // gives count 10 (rows 2–11). An empty sheet gives count 0 and no rows.
        var count = (sheet.LastRowUsed()?.RowNumber() ?? 1) - 1;
        for (var r = 2; r <= count + 1; r++)
        {
            // Cells are read by position (header index + 1), not by the header text in the file,
            // so columns must stay in template order.
            var values = expected.ToDictionary(h => h, h => sheet.Cell(r, expected.IndexOf(h) + 1).GetString().Trim(), StringComparer.OrdinalIgnoreCase);
            // Every column is required. Whitespace-only cells count as missing.
            var missing = expected.Where(h => string.IsNullOrWhiteSpace(values[h])).ToList();
            yield return new PreviewRow(r, values, missing.Count > 0 ? $"Required: {string.Join(", ", missing)}" : null);
        }
    }

    public sealed record MasterDefinition(string Name, string Table)
    {
        public string Key => Table;
        /// <summary>
        /// Order matters: three shared columns, then the key code, name and a table-specific
        /// column. Index 3 is always the key. For RRM_XPLANT: KodePlant, NamaPlant, KoneksiPlant.
        /// </summary>
        public List<string> Headers => new()
        {
            "DataAktif","PIC","LastUpdate", Table.Replace("RRM_XPLANT","KodePlant").Replace("RRM_XMATGR","KodeMaterialGroup").Replace("RRM_XBOMROLE","KodeRole").Replace("RRM_XPHOTOSTAGE","KodeStage").Replace("RRM_XPHOTOMARKER","KodeMarker"),
            Table == "RRM_XPLANT" ? "NamaPlant" : Table == "RRM_XMATGR" ? "NamaMaterialGroup" : Table == "RRM_XBOMROLE" ? "NamaRole" : Table == "RRM_XPHOTOSTAGE" ? "NamaStage" : "NamaMarker",
            Table == "RRM_XPLANT" ? "KoneksiPlant" : Table == "RRM_XMATGR" ? "InisialWarna" : Table == "RRM_XBOMROLE" ? "KodeTPAH" : Table == "RRM_XPHOTOSTAGE" ? "KodeTPAH" : "LabelMarker"
        };
        /// <summary>
        /// Removes every row of the table; there is no filter.
        /// </summary>
        public string DeleteSql => $"DELETE FROM {Table}; SELECT N'OK' AS Status;";
        public string ImportSql(IEnumerable<PreviewRow> rows, Func<string, string> esc)
        {
            var sb = new StringBuilder();
            foreach (var row in rows)
            {
                // This column is always quoted, even when its name contains "Kode" (KodeTPAH).
                var binding = Table == "RRM_XPLANT" ? "KoneksiPlant" : Table == "RRM_XMATGR" ? "InisialWarna" : Table == "RRM_XBOMROLE" ? "KodeTPAH" : Table == "RRM_XPHOTOSTAGE" ? "KodeTPAH" : "LabelMarker";
                // The IMPORT user and its writer row are created if absent. The guards make the
                // repeat for each row harmless.
                sb.Append("IF NOT EXISTS(SELECT 1 FROM RRM_XUSER WHERE UserName=N'IMPORT') INSERT INTO RRM_XUSER(UserName,IsActive,Password,LastUpdate) VALUES(N'IMPORT',1,N'x',GETDATE()); ");
                sb.Append("IF NOT EXISTS(SELECT 1 FROM RRM_XUSERWRITER WHERE UserName=N'IMPORT' AND UserTable=N'"+Table+"') INSERT INTO RRM_XUSERWRITER(UserName,UserTable,LastUpdate) VALUES(N'IMPORT',N'"+Table+"',GETDATE()); ");
                // Rows whose key already exists are skipped, not updated. A key repeated in the
                // file inserts only its first occurrence.
                sb.Append("IF NOT EXISTS(SELECT 1 FROM " + Table + " WHERE " + Table.Replace("RRM_XPLANT","KodePlant").Replace("RRM_XMATGR","KodeMaterialGroup").Replace("RRM_XBOMROLE","KodeRole").Replace("RRM_XPHOTOSTAGE","KodeStage").Replace("RRM_XPHOTOMARKER","KodeMarker") + "=N'" + esc(row.Values[Headers[3]]) + "') INSERT INTO " + Table + "(DataAktif,PIC,LastUpdate," + string.Join(",", Headers.Skip(3)) + ") VALUES(");
                // LastUpdate takes the server time. The file's LastUpdate value is required but
                // never written.
                sb.Append(RemoteDbHelper.Int(row.Values[Headers[0]]) + "," + RemoteDbHelper.S(row.Values[Headers[1]], esc) + ",");
                sb.Append("GETDATE()");
                // "Kode" columns other than the binding column go through Int. Everything else is
                // quoted as Unicode text.
                foreach (var h in Headers.Skip(3)) sb.Append("," + (h.Contains("Kode") && h != binding ? RemoteDbHelper.Int(row.Values[h]) : Quote(row.Values[h], esc)));
                sb.Append("); ");
            }
            sb.Append("SELECT N'OK' AS Status;");
            return sb.ToString();
        }
        private static string Quote(string v, Func<string, string> esc) => "N'" + esc(v) + "'";
    }
    public sealed record PreviewRow(int RowNumber, Dictionary<string, string> Values, string? Error);
}
