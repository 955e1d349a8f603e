/*
 * Drives a Razor page that bulk-loads one of six master tables from an .xlsx workbook in two
 * posts, and can also empty the selected table. The Analyze post reads the workbook through
 * AnalyzeAsync and Validate into PreviewRow objects, then saves them as JSON in session. The
 * Import post reads that preview back, checks its keys against the database again and inserts
 * every row in one transaction. Every handler first calls SetPermissions, which checks the session
 * login, sets the role flags and puts SelectedMaster back to a known key. The static Definitions
 * list sets each master's columns, required fields, length limits and key column.
 */
using System.Text.Json;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Masters.Import;

public class IndexModel : PageModel
{
    /// <summary>
    /// Only one preview is kept per session. It is tagged with its master, so switching masters
    /// hides it, and analyzing another master replaces it.
    /// </summary>
    private const string PreviewSessionKey = "MasterExcelImportPreview";
    private readonly ZenbeRioDbContext _db;
    private readonly ILogger<IndexModel> _logger;

    public IndexModel(ZenbeRioDbContext db, ILogger<IndexModel> logger)
    {
        _db = db;
        _logger = logger;
    }

    [BindProperty(SupportsGet = true)]
    public string SelectedMaster { get; set; } = "customers";

    [BindProperty]
    public IFormFile? ExcelFile { get; set; }

    [BindProperty]
    public bool ConfirmRemoveExisting { get; set; }

    public bool CanImport { get; private set; }
    public bool CanRemove { get; private set; }
    public string CurrentRole { get; private set; } = "";
    public string? Message { get; private set; }
    public List<PreviewRow> PreviewRows { get; private set; } = [];
    public IReadOnlyList<MasterDefinition> Masters => Definitions;
    /// <summary>
    /// First throws for an unknown key, so this relies on SetPermissions having already reset
    /// SelectedMaster.
    /// </summary>
    public MasterDefinition Definition => Definitions.First(x => x.Key == SelectedMaster);
    /// <summary>
    /// An empty preview is never valid, so Import refuses to run until Analyze has produced at
    /// least one row.
    /// </summary>
    public bool PreviewIsValid => PreviewRows.Count > 0 && PreviewRows.All(x => string.IsNullOrEmpty(x.Error));

    public IActionResult OnGet()
    {
        if (!SetPermissions()) return RedirectToPage("/LoginPage/Index");
        // Reloading the stored preview lets a refresh or master switch show the last analysis for
        // the selected master.
        LoadPreview();
        return Page();
    }

    public IActionResult OnGetTemplate()
    {
        if (!SetPermissions()) return RedirectToPage("/LoginPage/Index");

        // The data sheet is added first and AnalyzeAsync reads only the first worksheet, so the
        // filled-in template reads back correctly. Its headers follow Definition.Headers in order.
        using var workbook = new XLWorkbook();
        var data = workbook.Worksheets.Add(Definition.Name);
        for (var c = 0; c < Definition.Headers.Length; c++) data.Cell(1, c + 1).Value = Definition.Headers[c];
        var header = data.Row(1);
        header.Style.Font.Bold = true;
        header.Style.Fill.BackgroundColor = XLColor.FromHtml("0D6EFD");
        header.Style.Font.FontColor = XLColor.White;
        data.SheetView.FreezeRows(1);
        data.Columns().AdjustToContents();

        var help = workbook.Worksheets.Add("Instructions");
        help.Cell("A1").Value = $"{Definition.Name} import template";
        help.Cell("A2").Value = "Do not rename or remove headers. Fill one master record per row.";
        help.Cell("A3").Value = "Required columns: " + string.Join(", ", Definition.RequiredHeaders);
        help.Column(1).Width = 100;

        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        // Removing spaces from the display name gives file names such as
        // ZenbeRio_InlandPlaces_Template.xlsx.
        return File(stream.ToArray(),
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            $"ZenbeRio_{Definition.Name.Replace(" ", "")}_Template.xlsx");
    }

    public async Task<IActionResult> OnPostAnalyzeAsync()
    {
        if (!SetPermissions()) return RedirectToPage("/LoginPage/Index");
        if (!CanImport) return Forbid();
        if (ExcelFile is null || ExcelFile.Length == 0)
        {
            Message = "Select an Excel .xlsx file first.";
            return Page();
        }
        // Only the file name's extension is checked here. A file whose contents are not a workbook
        // fails later in XLWorkbook and is reported through the catch below.
        if (Path.GetExtension(ExcelFile.FileName).ToLowerInvariant() != ".xlsx")
        {
            Message = "Only .xlsx Excel files are supported.";
            return Page();
        }

        try
        {
            PreviewRows = await AnalyzeAsync(ExcelFile);
            StorePreview();
            Message = PreviewIsValid
                ? $"Analysis complete. {PreviewRows.Count} record(s) are ready to import."
                : "Analysis found errors. Correct the workbook and analyze it again.";
        }
        catch (Exception ex) when (ex is IOException or InvalidDataException or ArgumentException)
        {
            Message = "The workbook could not be read: " + ex.Message;
        }
        return Page();
    }

    public async Task<IActionResult> OnPostImportAsync()
    {
        if (!SetPermissions()) return RedirectToPage("/LoginPage/Index");
        if (!CanImport) return Forbid();
        LoadPreview();
        if (!PreviewIsValid)
        {
            Message = "Analyze a valid workbook before importing.";
            return Page();
        }

        // Keys are fetched again because other users may have added records between analysis and
        // import. Each row's key is matched on its trimmed, upper-cased form.
        var existing = await ExistingKeysAsync();
        var now = DateTime.Now;
        var user = HttpContext.Session.GetString("UserName") ?? "System";
        var entities = new List<object>();
        // The loop goes on after a conflict so that every conflicting row is flagged in one pass,
        // not just the first.
        foreach (var row in PreviewRows)
        {
            var key = KeyOf(row.Values);
            if (existing.Contains(Normalize(key)))
            {
                row.Error = "A matching record was added after this preview. Analyze the file again.";
                continue;
            }
            entities.Add(CreateEntity(row.Values, user, now));
        }

        // One conflicting row stops the whole import, and nothing is written. The flagged preview
        // is saved again so the user can see which rows clashed.
        if (PreviewRows.Any(x => !string.IsNullOrEmpty(x.Error)))
        {
            StorePreview();
            Message = "Import stopped because the master data changed. Review the preview and analyze again.";
            return Page();
        }

        await using var transaction = await _db.Database.BeginTransactionAsync();
        try
        {
            // The list holds mixed object types. EF Core maps each entity to its table by its
            // runtime type.
            _db.AddRange(entities);
            await _db.SaveChangesAsync();
            await transaction.CommitAsync();
            // Removing the preview after commit means a repeated Import post finds no valid
            // preview and cannot insert the same rows twice.
            HttpContext.Session.Remove(PreviewSessionKey);
            PreviewRows = [];
            Message = $"Imported {entities.Count} {Definition.Name} record(s).";
        }
        catch (DbUpdateException ex)
        {
            await transaction.RollbackAsync();
            _logger.LogError(ex, "Master import failed for {MasterKey}", SelectedMaster);
            // The preview is kept in session after a failure, so the user can analyze again
            // without uploading the file again.
            Message = "Import failed because a record conflicts with existing data. Analyze the workbook again.";
        }
        return Page();
    }

    public async Task<IActionResult> OnPostRemoveExistingAsync()
    {
        if (!SetPermissions()) return RedirectToPage("/LoginPage/Index");
        if (!CanRemove) return Forbid();
        // An unticked checkbox binds as false, so the removal needs an explicit opt-in on the same
        // post.
        if (!ConfirmRemoveExisting)
        {
            Message = "Tick the confirmation box before removing existing data.";
            LoadPreview();
            return Page();
        }

        await using var transaction = await _db.Database.BeginTransactionAsync();
        try
        {
            // Rows are only marked for deletion here. The count is taken before SaveChangesAsync,
            // so a failed save never shows this number.
            var removed = await RemoveExistingAsync();
            await _db.SaveChangesAsync();
            await transaction.CommitAsync();
            HttpContext.Session.Remove(PreviewSessionKey);
            PreviewRows = [];
            Message = $"Removed {removed} {Definition.Name} record(s).";
            ConfirmRemoveExisting = false;
            // Without removing the ModelState entry, the page would render the posted value and
            // show the box still ticked.
            ModelState.Remove(nameof(ConfirmRemoveExisting));
        }
        catch (DbUpdateException ex)
        {
            await transaction.RollbackAsync();
            _logger.LogError(ex, "Remove existing master data failed for {MasterKey}", SelectedMaster);
            Message = "Existing data was not removed because it is used by transaction records.";
        }
        return Page();
    }

    private bool SetPermissions()
    {
        // Returns false only when the session is not logged in. Role flags are derived fresh on
        // each request from the session role.
        if (HttpContext.Session.GetString("IsLoggedIn") != "true") return false;
        CurrentRole = HttpContext.Session.GetString("UserRole") ?? "";
        CanImport = Common.Security.RolePermission.CanCreate(CurrentRole);
        CanRemove = Common.Security.RolePermission.CanDelete(CurrentRole);
        // An unknown or tampered master key falls back to customers, so Definition and the switch
        // statements never see an unlisted key.
        if (!Definitions.Any(x => x.Key == SelectedMaster)) SelectedMaster = "customers";
        return true;
    }

    private async Task<List<PreviewRow>> AnalyzeAsync(IFormFile file)
    {
        await using var stream = file.OpenReadStream();
        using var workbook = new XLWorkbook(stream);
        var worksheet = workbook.Worksheets.FirstOrDefault()
                        ?? throw new InvalidDataException("The workbook has no worksheet.");
        var headerRow = worksheet.FirstRowUsed()
                        ?? throw new InvalidDataException("The worksheet is empty.");
        // Headers match case-insensitively after trimming, and extra columns are ignored. Two
        // headers that differ only in case make ToDictionary throw ArgumentException, which the
        // Analyze handler reports as unreadable.
        var columns = headerRow.CellsUsed().ToDictionary(x => x.GetString().Trim(), x => x.Address.ColumnNumber,
            StringComparer.OrdinalIgnoreCase);
        var missingHeader = Definition.Headers.Where(x => !columns.ContainsKey(x)).ToList();
        if (missingHeader.Count > 0) throw new InvalidDataException("Missing required headers: " + string.Join(", ", missingHeader));

        var rows = new List<PreviewRow>();
        var keys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var existing = await ExistingKeysAsync();
        // The header row is found first, so LastRowUsed is normally present. The fallback of 1
        // only keeps the loop from running.
        var lastRow = worksheet.LastRowUsed()?.RowNumber() ?? 1;
        // For example, with headers on row 3 and data to row 10, rows 4 to 10 are read. The real
        // sheet row number is kept for error display.
        for (var r = headerRow.RowNumber() + 1; r <= lastRow; r++)
        {
            // Values are keyed by the definition's own header spelling, not the workbook's, so the
            // later lookups by fixed names always match.
            var values = Definition.Headers.ToDictionary(h => h, h => worksheet.Cell(r, columns[h]).GetString().Trim());
            // Fully blank rows are skipped silently and do not count as data rows.
            if (values.Values.All(string.IsNullOrWhiteSpace)) continue;
            var row = new PreviewRow { RowNumber = r, Values = values };
            Validate(row, keys, existing);
            rows.Add(row);
        }
        if (rows.Count == 0) throw new InvalidDataException("The worksheet has no data rows.");
        return rows;
    }

    private void Validate(PreviewRow row, HashSet<string> keys, HashSet<string> existing)
    {
        // Every failed check is added to the same row, so one row can show several errors joined
        // by semicolons.
        foreach (var required in Definition.RequiredHeaders.Where(h => string.IsNullOrWhiteSpace(Value(row.Values, h))))
            AddError(row, $"{required} is required");
        foreach (var length in Definition.MaxLengths)
            if (Value(row.Values, length.Key).Length > length.Value)
                AddError(row, $"{length.Key} exceeds {length.Value} characters");
        var key = Normalize(KeyOf(row.Values));
        // Keys are compared after Normalize, so "abc " and "ABC" collide. The first occurrence
        // passes and each later one is flagged. An empty key skips both checks because the
        // required check already reports it.
        if (!string.IsNullOrEmpty(key) && !keys.Add(key)) AddError(row, "Duplicate row in Excel");
        if (!string.IsNullOrEmpty(key) && existing.Contains(key)) AddError(row, "Matching record already exists");
    }

    private async Task<HashSet<string>> ExistingKeysAsync()
    {
        // Loads the whole key column of the selected table into memory. For drivers that column is
        // LicenseNo, matching KeyOf.
        IEnumerable<string?> values = SelectedMaster switch
        {
            "customers" => await _db.Customers.Select(x => x.CustName).ToListAsync(),
            "transporters" => await _db.Transporters.Select(x => x.TransName).ToListAsync(),
            "vessels" => await _db.Vessels.Select(x => x.VesselName).ToListAsync(),
            "drivers" => await _db.Drivers.Select(x => x.LicenseNo).ToListAsync(),
            "places" => await _db.Places.Select(x => x.PlaceName).ToListAsync(),
            "destinations" => await _db.Destinations.Select(x => x.DestName).ToListAsync(),
            _ => []
        };
        // Null and blank keys are dropped, so existing records without a name never block an empty
        // key.
        return values.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => Normalize(x!)).ToHashSet(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Each column maps to one property by header name. Empty optional cells become empty strings,
    /// not null.
    /// </summary>
    private object CreateEntity(Dictionary<string, string> v, string user, DateTime now) => SelectedMaster switch
    {
        "customers" => new Customer
        {
            CustName = Value(v, "Customer Name"), Custadd01 = Value(v, "Address 1"),
            Custadd02 = Value(v, "Address 2"), Custadd03 = Value(v, "Address 3"),
            City = Value(v, "City"), Zipcode = Value(v, "Pin Code"), State = Value(v, "State"),
            ContactName = Value(v, "Contact Name"), ContactNo = Value(v, "Contact Number"),
            Emailid = Value(v, "Email"), Gstno = Value(v, "GST Number"), Panno = Value(v, "PAN Number"),
            UserCreated = user, UserCreatedOn = now
        },
        "transporters" => new Transporter
        {
            TransName = Value(v, "Transporter Name"), ContactPerson = Value(v, "Contact Person"),
            ContactNo = Value(v, "Contact Number"), EdiId = Value(v, "EDI Id"), UserCreated = user, UserCreatedOn = now
        },
        "vessels" => new Vessel
        {
            VesselName = Value(v, "Vessel Name"), AgentName = Value(v, "Agent Name"),
            EdiId = Value(v, "EDI Id"), UserCreated = user, UserCreatedOn = now
        },
        "drivers" => new Driver
        {
            DriverName = Value(v, "Driver Name"), LicenseNo = Value(v, "License Number"),
            AadhaarNo = Value(v, "Aadhaar Number"), ContactNo = Value(v, "Contact Number"),
            UserCreated = user, UserCreatedOn = now
        },
        "places" => new Place
        {
            PlaceName = Value(v, "Place Name"), Description = Value(v, "Description"),
            EdiInId = Value(v, "EDI Inward Id"), EdiOutId = Value(v, "EDI Outward Id"), IsCfs = Value(v, "Is CFS"),
            EdiCfsOutId = Value(v, "CFS Out EDI Id"), UserCreated = user, UserCreatedOn = now
        },
        "destinations" => new Destination
        {
            DestName = Value(v, "Destination Name"), Description = Value(v, "Description"),
            EdiId = Value(v, "EDI Id"), UserCreated = user, UserCreateOn = now
        },
        _ => throw new InvalidOperationException("Unsupported master.")
    };

    /// <summary>
    /// Each branch loads every row of the table before removing it. Nothing is deleted until the
    /// caller calls SaveChangesAsync.
    /// </summary>
    private async Task<int> RemoveExistingAsync()
    {
        switch (SelectedMaster)
        {
            case "customers":
                var customers = await _db.Customers.ToListAsync();
                _db.Customers.RemoveRange(customers); return customers.Count;
            case "transporters":
                var transporters = await _db.Transporters.ToListAsync();
                _db.Transporters.RemoveRange(transporters); return transporters.Count;
            case "vessels":
                // The vessel named "NIL" is excluded, so it survives a removal and is not counted.
                var vessels = await _db.Vessels.Where(x => x.VesselName != "NIL").ToListAsync();
                _db.Vessels.RemoveRange(vessels); return vessels.Count;
            case "drivers":
                var drivers = await _db.Drivers.ToListAsync();
                _db.Drivers.RemoveRange(drivers); return drivers.Count;
            case "places":
                var places = await _db.Places.ToListAsync();
                _db.Places.RemoveRange(places); return places.Count;
            case "destinations":
                var destinations = await _db.Destinations.ToListAsync();
                _db.Destinations.RemoveRange(destinations); return destinations.Count;
        }
        return 0;
    }

    private void StorePreview()
    {
        // Row errors are serialized too, so a reloaded preview still shows why it is invalid.
        HttpContext.Session.SetString(PreviewSessionKey,
            JsonSerializer.Serialize(new StoredPreview { Master = SelectedMaster, Rows = PreviewRows }));
    }

    private void LoadPreview()
    {
        var text = HttpContext.Session.GetString(PreviewSessionKey);
        if (string.IsNullOrEmpty(text)) return;
        var stored = JsonSerializer.Deserialize<StoredPreview>(text);
        // A preview stored for another master is ignored, which leaves PreviewRows empty and
        // PreviewIsValid false.
        if (stored?.Master == SelectedMaster) PreviewRows = stored.Rows;
    }

    private static void AddError(PreviewRow row, string error)
        => row.Error = string.IsNullOrEmpty(row.Error) ? error : row.Error + "; " + error;

    /// <summary>
    /// A missing header yields an empty string, so callers never handle null.
    /// </summary>
    private static string Value(IReadOnlyDictionary<string, string> values, string key)
        => values.TryGetValue(key, out var value) ? value : "";

    private string KeyOf(IReadOnlyDictionary<string, string> values)
        => SelectedMaster == "drivers" ? Value(values, "License Number") : Value(values, Definition.RequiredHeaders[0]);

    private static string Normalize(string value) => value.Trim().ToUpperInvariant();

    /// <summary>
    /// The order of Headers sets the template column order. The first RequiredHeaders entry also
    /// serves as the duplicate key, except for drivers. Columns absent from MaxLengths, such as the
    /// transporter EDI Id, have no length check.
    /// </summary>
    private static readonly IReadOnlyList<MasterDefinition> Definitions =
    [
        new("customers", "Customers",
            ["Customer Name", "Address 1", "Address 2", "Address 3", "City", "Pin Code", "State", "Contact Name",
             "Contact Number", "Email", "GST Number", "PAN Number"],
            ["Customer Name", "Email"],
            new()
            {
                ["Customer Name"] = 100, ["Address 1"] = 100, ["Address 2"] = 100, ["Address 3"] = 100,
                ["City"] = 50, ["Pin Code"] = 6, ["State"] = 50, ["Contact Name"] = 50, ["Contact Number"] = 21,
                ["Email"] = 100, ["GST Number"] = 20, ["PAN Number"] = 15
            }),
        new("transporters", "Transporters",
            ["Transporter Name", "Contact Person", "Contact Number", "EDI Id"],
            ["Transporter Name"], new()
            { ["Transporter Name"] = 50, ["Contact Person"] = 50, ["Contact Number"] = 20 }),
        new("vessels", "Vessels",
            ["Vessel Name", "Agent Name", "EDI Id"], ["Vessel Name"],
            new() { ["Vessel Name"] = 100, ["Agent Name"] = 100, ["EDI Id"] = 100 }),
        new("drivers", "Drivers",
            ["Driver Name", "License Number", "Aadhaar Number", "Contact Number"],
            ["Driver Name", "License Number", "Aadhaar Number", "Contact Number"],
            new()
            { ["Driver Name"] = 100, ["License Number"] = 30, ["Aadhaar Number"] = 30, ["Contact Number"] = 30 }),
        new("places", "Inland Places",
            ["Place Name", "Description", "EDI Inward Id", "EDI Outward Id", "Is CFS", "CFS Out EDI Id"],
            ["Place Name", "Description"],
            new()
            { ["Place Name"] = 100, ["Description"] = 100, ["EDI Inward Id"] = 15, ["EDI Outward Id"] = 15,
              ["Is CFS"] = 3, ["CFS Out EDI Id"] = 15 }),
        new("destinations", "Destinations",
            ["Destination Name", "Description", "EDI Id"], ["Destination Name", "Description"],
            new() { ["Destination Name"] = 100, ["Description"] = 100, ["EDI Id"] = 15 })
    ];

    public record MasterDefinition(string Key, string Name, string[] Headers, string[] RequiredHeaders,
        Dictionary<string, int> MaxLengths);
    /// <summary>
    /// Round-trips through session JSON, so its properties stay public and settable.
    /// </summary>
    public class PreviewRow
    {
        public int RowNumber { get; set; }
        public Dictionary<string, string> Values { get; set; } = [];
        public string? Error { get; set; }
    }
    /// <summary>
    /// Pairs the rows with their master key so LoadPreview can reject a preview made for a
    /// different master.
    /// </summary>
    private class StoredPreview
    {
        public string Master { get; set; } = "";
        public List<PreviewRow> Rows { get; set; } = [];
    }
}
