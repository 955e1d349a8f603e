/*
 * Serves a mobile client that records container damage surveys: it creates and completes survey
 * headers, lists and adds damage items, returns lookup lists and stores item photos. A typical
 * flow loads Masters for the pickers, optionally creates a Draft header, then adds items. Each
 * item is tied either to that header through SurveyId or to the container's latest open inward
 * record through InPassId. Photos are uploaded per item, and a header can only move to Completed
 * once it has at least one item. The injected DbContext and the static code lists are the only
 * state, and the acting user is read from HttpContext.Items["MobileUser"] on each write.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Data.Views;

namespace ZenbeRio.Controllers.Api.Mobile;

[ApiController]
[Route("api/mobile/survey")]
[ServiceFilter(typeof(MobileAuthFilter))]
public class MobileSurveyController : ControllerBase
{
    /// <summary>
    /// The request's database context; every action reads and writes through it, and the controller
    /// keeps no other per-request state.
    /// </summary>
    private readonly ZenbeRioDbContext _context;

    /// <summary>
    /// Side codes returned by Masters as id/name pairs. Add does not check them against this list;
    /// it only places the chosen code first in LocationId, so "L" + "T" + "03" gives "LT03".
    /// </summary>
    private static readonly List<KeyValuePair<string, string>> SideList = new()
    {
        new("B", "Bottom"),
        new("D", "Door End"),
        new("E", "Exterior"),
        new("F", "Front End"),
        new("I", "Interior"),
        new("L", "Left Side"),
        new("R", "Right Side"),
        new("T", "Roof/Top"),
        new("U", "Understructure"),
        new("X", "Both")
    };

    /// <summary>
    /// Area codes fill the second position of LocationId. "B", "T", "L", "R" and "X" also appear in
    /// SideList with other meanings, so a code is read by its position, not by its value alone.
    /// </summary>
    private static readonly List<KeyValuePair<string, string>> AreaList = new()
    {
        new("B", "Bottom Half"),
        new("G", "Lower Portion"),
        new("H", "Higher Portion"),
        new("T", "Top Half"),
        new("X", "Both Halves"),
        new("L", "Left Half"),
        new("R", "Right Half")
    };

    /// <summary>
    /// Extensions kept for saved photos. The comparer ignores case, so ".PNG" matches ".png"; any
    /// other extension is saved as ".jpg".
    /// </summary>
    private static readonly HashSet<string> ImageExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".jpg",
        ".jpeg",
        ".png",
        ".gif",
        ".bmp",
        ".webp",
        ".heic",
        ".heif"
    };

    public MobileSurveyController(ZenbeRioDbContext context)
    {
        _context = context;
    }



    /// <summary>Return survey headers list with optional status and container no filters</summary>
    [HttpGet("headers")]
    public async Task<IActionResult> Headers(
        [FromQuery] string? status,
        [FromQuery] string? containerNo)
    {
        // The query is only built here and runs at ToListAsync. No tracking is needed because the
        // rows are projected and never modified.
        var query = _context.SurveyHeaders
            .AsNoTracking()
            .Include(x => x.SizeType)
            .AsQueryable();

        // Status must match exactly; a null, empty or whitespace value leaves the status filter
        // off.
        if (!string.IsNullOrWhiteSpace(status))
            query = query.Where(x => x.Status == status);

        if (!string.IsNullOrWhiteSpace(containerNo))
        {
            // Container search is a substring match on the trimmed, uppercased input, so "abcu12"
            // can match "ABCU1234567".
            var cn = containerNo.Trim().ToUpper();
            query = query.Where(x => x.ContainerNo.Contains(cn));
        }

        // Newest surveys come first and at most 100 rows are returned; count is the number
        // returned, not the number of matches.
        var rows = await query
            .OrderByDescending(x => x.SurveyDate)
            .Take(100)
            .Select(x => new
            {
                x.SurveyId,
                x.ContainerNo,
                x.SizeTypeId,
                IsoName = x.SizeType != null ? x.SizeType.IsoName : null as string,
                x.SurveyDate,
                x.Surveyor,
                x.InPassId,
                x.Status,
                x.Remarks
            })
            .ToListAsync();

        return Ok(new
        {
            success = true,
            count = rows.Count,
            data = rows
        });
    }

    /// <summary>Create a pre-inward survey header without stock and inward existence validation</summary>
    [HttpPost("headers")]
    public async Task<IActionResult> CreateHeader([FromBody] CreateSurveyRequest request)
    {
        // A null container number becomes empty and fails the length check. Trimming happens
        // first, so " abcu1234567 " passes as "ABCU1234567". Only the length is checked, not the
        // format.
        var cn = (request.ContainerNo ?? "").Trim().ToUpper();

        if (cn.Length != 11)
        {
            return BadRequest(new
            {
                success = false,
                message = "Container number must contain 11 characters."
            });
        }

        // Any Draft or Completed header for the same container blocks a new one; headers with any
        // other status do not.
        var existing = await _context.SurveyHeaders
            .AnyAsync(x => x.ContainerNo == cn && (x.Status == "Draft" || x.Status == "Completed"));

        if (existing)
        {
            return Conflict(new
            {
                success = false,
                message = "An active pre-inward survey already exists for this container."
            });
        }

        // When the item is absent or not a User, the surveyor and creator are both recorded as
        // "Mobile".
        var user = HttpContext.Items["MobileUser"] as User;

        var surveyor = user?.UserName ?? "Mobile";

        // InPassId is not set on a new header, and Add copies the header's InPassId onto each
        // item, so items added under this header carry that same value.
        var header = new SurveyHeader
        {
            ContainerNo = cn,
            SizeTypeId = request.SizeTypeId,
            Remarks = request.Remarks?.Trim(),
            Surveyor = surveyor,
            CreatedBy = surveyor,
            SurveyDate = DateTime.Now,
            CreatedOn = DateTime.Now,
            Status = "Draft"
        };

        _context.SurveyHeaders.Add(header);
        // SurveyId is read after the save, once EF Core has filled in the generated key.
        await _context.SaveChangesAsync();

        return Ok(new
        {
            success = true,
            surveyId = header.SurveyId
        });
    }

    /// <summary>Complete a pre-inward survey header</summary>
    [HttpPost("headers/{surveyId:int}/complete")]
    public async Task<IActionResult> CompleteHeader(int surveyId)
    {
        // FindAsync returns a tracked entity, so the field changes below are written by the later
        // SaveChangesAsync.
        var header = await _context.SurveyHeaders.FindAsync(surveyId);
        if (header == null)
        {
            return NotFound(new
            {
                success = false,
                message = "Survey not found."
            });
        }

        // The item check runs before the status check, so a non-Draft header with no items gets
        // the "add an item" message rather than the status message.
        var hasItems = await _context.SurveyItems
            .AnyAsync(x => x.SurveyId == surveyId);

        if (!hasItems)
        {
            return BadRequest(new
            {
                success = false,
                message = "Add at least one survey item first."
            });
        }

        // Only the Draft to Completed move is allowed; a second complete call on the same header
        // returns 400.
        if (header.Status != "Draft")
        {
            return BadRequest(new
            {
                success = false,
                message = "Only draft surveys can be completed."
            });
        }

        var user = HttpContext.Items["MobileUser"] as User;

        header.Status = "Completed";
        header.ModifiedBy = user?.UserName ?? "Mobile";
        header.ModifiedOn = DateTime.Now;

        await _context.SaveChangesAsync();

        return Ok(new
        {
            success = true
        });
    }

    /// <summary>Return survey related master data</summary>
    [HttpGet("masters")]
    public async Task<IActionResult> Masters()
    {
        // The four lookups are awaited one after another because a single DbContext cannot run
        // several queries at once. Each list is sorted by its name.
        var components = await _context.Components
            .AsNoTracking()
            .OrderBy(x => x.CompName)
            .Select(x => new { id = x.CompId, name = x.CompName })
            .ToListAsync();

        var damages = await _context.Damages
            .AsNoTracking()
            .OrderBy(x => x.DamageName)
            .Select(x => new { id = x.DamageId, name = x.DamageName })
            .ToListAsync();

        var repairs = await _context.Repairs
            .AsNoTracking()
            .OrderBy(x => x.RepairName)
            .Select(x => new { id = x.RepairId, name = x.RepairName })
            .ToListAsync();

        var units = await _context.Units
            .AsNoTracking()
            .OrderBy(x => x.UnitName)
            .Select(x => new { id = x.UnitId, name = x.UnitName })
            .ToListAsync();

        // Sides and areas keep the order of the static lists and are not sorted.
        return Ok(new
        {
            success = true,
            data = new
            {
                components,
                damages,
                repairs,
                units,
                sides = SideList.Select(s => new { id = s.Key, name = s.Value }),
                areas = AreaList.Select(a => new { id = a.Key, name = a.Value })
            }
        });
    }

    /// <summary>Return all survey items saved against the container</summary>
    [HttpGet]
    public async Task<IActionResult> List([FromQuery] string? containerNo)
    {
        // A null, empty or whitespace container number is rejected before any query runs.
        if (string.IsNullOrWhiteSpace(containerNo))
        {
            return BadRequest(new
            {
                success = false,
                message = "Container number is required."
            });
        }

        var cn = containerNo.Trim().ToUpper();

        // Picks the container's open inward record, where an OutPassId of null or 0 means it has
        // not gone out. When several exist, the highest InPassId wins.
        var inPassId = await _context.V_Inwards
            .AsNoTracking()
            .Where(c => c.ContainerNo == cn && (c.OutPassId ?? 0) == 0)
            .OrderByDescending(c => c.InPassId)
            .Select(c => c.InPassId)
            .FirstOrDefaultAsync();

        // InPassId is nullable, so "no row" comes back as null instead of 0. Both cases are
        // treated as not in stock.
        if (inPassId == null || inPassId == 0)
        {
            return NotFound(new
            {
                success = false,
                message = "Container not found in stock."
            });
        }

        // Items are matched on both InPassId and container, so items saved with a null InPassId
        // through a header never appear here. The name lookups yield null when no master row
        // matches, and only images not flagged IsDeleted are included.
        var query = _context.SurveyItems
            .Where(s => s.InPassId == inPassId && s.ContainerNo == cn)
            .OrderBy(s => s.SerialNo)
            .Select(s => new
            {
                s.SurveyItemId,
                s.SerialNo,
                s.InPassId,
                s.CompId,
                ComponentName = _context.Components
                    .Where(c => c.CompId == s.CompId)
                    .Select(c => c.CompName)
                    .FirstOrDefault(),
                s.LocationId,
                s.DamageId,
                DamageName = _context.Damages
                    .Where(d => d.DamageId == s.DamageId)
                    .Select(d => d.DamageName)
                    .FirstOrDefault(),
                s.RepairId,
                RepairName = _context.Repairs
                    .Where(r => r.RepairId == s.RepairId)
                    .Select(r => r.RepairName)
                    .FirstOrDefault(),
                s.Responsibility,
                s.Length,
                s.Width,
                UnitName = _context.Units
                    .Where(u => u.UnitId == s.UnitId)
                    .Select(u => u.UnitName)
                    .FirstOrDefault(),
                s.Qty,
                s.Remarks,
                s.UserCreated,
                s.CreatedOn,
                Images = _context.SurveyImages
                    .Where(i => i.SurveyItemId == s.SurveyItemId && !i.IsDeleted)
                    .Select(i => new
                    {
                        i.SurveyImageId,
                        i.ImagePath,
                        i.ImageFileName,
                        i.CapturedOn
                    })
                    .ToList()
            });

        // The projection, including the name lookups and image lists, is sent to the database and
        // run here.
        var rows = await query.ToListAsync();

        return Ok(new
        {
            success = true,
            inPassId = inPassId,
            count = rows.Count,
            data = rows
        });
    }

    /// <summary>Add one survey item row</summary>
    [HttpPost]
    public async Task<IActionResult> Add([FromBody] AddSurveyItemRequest request)
    {
        // A null body and a blank container number give the same 400 response.
        if (request == null || string.IsNullOrWhiteSpace(request.ContainerNo))
        {
            return BadRequest(new
            {
                success = false,
                message = "Container number is required."
            });
        }

        // UnitId of 0 or below is rejected, and a missing UnitId binds as 0. Length, Width and Qty
        // are not checked, so they may be 0 or negative.
        if (
            string.IsNullOrWhiteSpace(request.CompId) ||
            string.IsNullOrWhiteSpace(request.DamageId) ||
            string.IsNullOrWhiteSpace(request.RepairId) ||
            request.UnitId <= 0
        )
        {
            return BadRequest(new
            {
                success = false,
                message = "Component, Damage, Repair and Unit are required."
            });
        }

        var cn = request.ContainerNo.Trim().ToUpper();

        // In C# a null string concatenates as empty, so missing parts only shorten the result.
        // Only the total length is checked: "L" + null + "03" = "L03" fails, but "L" + null +
        // "034" = "L034" passes.
        var locationId = request.Side + request.Area + request.PanelNo;

        if (locationId.Length < 4)
        {
            return BadRequest(new
            {
                success = false,
                message = "Invalid Location. Select Side, Area and Panel number."
            });
        }

        int? inPassId = null;
        SurveyHeader? draftHeader = null;

        // With a SurveyId, the header must exist, still be Draft and have the same container
        // number; otherwise the response is 404.
        if (request.SurveyId.HasValue)
        {
            draftHeader = await _context.SurveyHeaders
                .FirstOrDefaultAsync(x => x.SurveyId == request.SurveyId && x.Status == "Draft");

            if (draftHeader == null || draftHeader.ContainerNo != cn)
            {
                return NotFound(new
                {
                    success = false,
                    message = "Draft survey header not found for this container."
                });
            }

            // The header's InPassId, possibly null, becomes the item's InPassId, and no stock
            // lookup is done on this path.
            inPassId = draftHeader.InPassId;
        }
        else
        {
            // Without a header, the container's open inward record is found the same way as in
            // List.
            inPassId = await _context.V_Inwards
                .AsNoTracking()
                .Where(c => c.ContainerNo == cn && (c.OutPassId ?? 0) == 0)
                .OrderByDescending(c => c.InPassId)
                .Select(c => c.InPassId)
                .FirstOrDefaultAsync();
        }

        // The stock check applies only without a SurveyId, so items added under a header are saved
        // even when inPassId is null.
        if ((request.SurveyId == null) && (inPassId == null || inPassId == 0))
        {
            return NotFound(new
            {
                success = false,
                message = "Container not found in stock."
            });
        }

        // Serials are numbered within the survey header when SurveyId is given, and within the
        // container on its InPassId otherwise. An empty set gives null, which becomes 0, so the
        // first row gets serial 1. Two requests that run at once can read the same maximum.
        var maxSerial = await _context.SurveyItems
            .Where(x => request.SurveyId != null
                ? x.SurveyId == request.SurveyId
                : x.InPassId == inPassId && x.ContainerNo == cn)
            .MaxAsync(x => (int?)x.SerialNo) ?? 0;

        // Example: items with serials 1, 2 and 5 give maxSerial 5 and a new serial of 6; gaps are
        // not refilled.
        var nextSerial = maxSerial + 1;

        // UserCreated stays null when no MobileUser is present; unlike the header actions, there
        // is no "Mobile" fallback here.
        var user = HttpContext.Items["MobileUser"] as User;

        var item = new SurveyItem
        {
            InPassId = inPassId,
            SurveyId = request.SurveyId,
            ContainerNo = cn,
            SerialNo = nextSerial,
            CompId = request.CompId,
            LocationId = locationId,
            DamageId = request.DamageId,
            RepairId = request.RepairId,
            Responsibility = request.Responsibility,
            Length = request.Length,
            Width = request.Width,
            UnitId = request.UnitId,
            Qty = request.Qty,
            Remarks = request.Remarks,
            UserCreated = user?.UserName,
            CreatedOn = DateTime.Now
        };

        _context.SurveyItems.Add(item);
        // SurveyItemId, which the client needs for UploadImage, is available only after this save.
        await _context.SaveChangesAsync();

        return Ok(new
        {
            success = true,
            surveyItemId = item.SurveyItemId
        });
    }

    /// <summary>Upload image for a survey item</summary>
    [HttpPost("{surveyItemId:int}/image")]
    public async Task<IActionResult> UploadImage(int surveyItemId, IFormFile? ImageFile)
    {
        // The file binds from the form field named ImageFile; a missing field or a zero-byte
        // upload is rejected before any database or disk work.
        if (ImageFile == null || ImageFile.Length == 0)
        {
            return BadRequest(new
            {
                success = false,
                message = "Image file is required."
            });
        }

        var item = await _context.SurveyItems
            .FirstOrDefaultAsync(x => x.SurveyItemId == surveyItemId);

        if (item == null)
        {
            return NotFound(new
            {
                success = false,
                message = "Survey item not found."
            });
        }

        // The depot folder name comes from the first depot in display order, reduced to letters
        // and digits.
        var depotName = await DefaultDepotNameAsync();

        // The storage root depends only on the operating system the server runs on.
        var root = OperatingSystem.IsWindows()
            ? @"D:\ZenbeRioData"
            : "/var/ZenbeRioData";

        var folder = Path.Combine(root, depotName, "SurveyItem", surveyItemId.ToString());
        // CreateDirectory does nothing if the folder already exists, so repeat uploads for one
        // item share it.
        Directory.CreateDirectory(folder);

        // The next number is the count of files already in the folder plus one: two existing files
        // give IMG_003. FileMode.Create below replaces any file that already has the chosen name.
        var imageNo = Directory.GetFiles(folder).Length + 1;

        // The extension is cleaned in steps: it becomes ".jpg" when missing or longer than 10
        // characters, then characters other than letters, digits and dots are stripped, and
        // anything not in ImageExtensions becomes ".jpg". For example, "photo.PNG" keeps ".PNG"
        // and is saved as IMG_001.PNG.
        var extension = Path.GetExtension(ImageFile.FileName);

        if (string.IsNullOrWhiteSpace(extension))
            extension = ".jpg";

        if (extension.Length > 10)
            extension = ".jpg";

        extension = System.Text.RegularExpressions.Regex.Replace(extension, "[^A-Za-z0-9.]", "");

        if (!ImageExtensions.Contains(extension))
            extension = ".jpg";

        // D3 pads to at least three digits, so 7 gives "007" and 1000 stays "1000".
        var fileName = $"IMG_{imageNo:D3}{extension}";
        var fullPath = Path.Combine(folder, fileName);

        // The stream is closed before the database row is added, so a failed save leaves the file
        // on disk with no SurveyImage row.
        using (var stream = new FileStream(fullPath, FileMode.Create))
        {
            await ImageFile.CopyToAsync(stream);
        }

        var user = HttpContext.Items["MobileUser"] as User;

        // ImagePath repeats the folder layout under the root as a "/files/..." path. ImageSource
        // is always recorded as "Camera", whatever the source of the upload.
        var img = new SurveyImage
        {
            SurveyItemId = surveyItemId,
            ImageFileName = fileName,
            ImagePath = $"/files/{depotName}/SurveyItem/{surveyItemId}/{fileName}",
            CapturedBy = user?.UserName,
            CapturedOn = DateTime.Now,
            ImageSource = "Camera"
        };

        _context.SurveyImages.Add(img);
        await _context.SaveChangesAsync();

        return Ok(new
        {
            success = true,
            surveyImageId = img.SurveyImageId,
            imagePath = img.ImagePath
        });
    }


    // ═══════════════════════════════
    //  DTOs
    // ═══════════════════════════════

    public record CreateSurveyRequest(
        string? ContainerNo,
        int? SizeTypeId,
        string? Remarks
    );

    /// <summary>
    /// Side, Area and PanelNo are joined into the item's LocationId. Non-nullable numbers default
    /// to 0 when omitted, which Add rejects only for UnitId.
    /// </summary>
    public class AddSurveyItemRequest
    {
        public int? SurveyId { get; set; }
        public string? ContainerNo { get; set; }
        public string? Side { get; set; }
        public string? Area { get; set; }
        public string? PanelNo { get; set; }
        public string? CompId { get; set; }
        public string? DamageId { get; set; }
        public string? RepairId { get; set; }
        public string? Responsibility { get; set; }
        public decimal Length { get; set; }
        public decimal Width { get; set; }
        public int UnitId { get; set; }
        public decimal Qty { get; set; }
        public string? Remarks { get; set; }
    }



    /// <summary>
    /// Orders depots by DisplayName, or by DepotName when DisplayName is null, and returns the
    /// first one's DepotName with every non-letter, non-digit removed. For example, "North Yard-2"
    /// becomes "NorthYard2". With no depots, the fallback name is used.
    /// </summary>
    private async Task<string> DefaultDepotNameAsync()
    {
        var depotName = await _context.ContainerDepots
            .AsNoTracking()
            .OrderBy(d => d.DisplayName ?? d.DepotName)
            .Select(d => d.DepotName)
            .FirstOrDefaultAsync();

        var name = depotName ?? DefaultDepotFolderName;
        return new string(name.Where(char.IsLetterOrDigit).ToArray());
    }

    /// <summary>
    /// Folder name used when no depot row exists.
    /// </summary>
    private static string DefaultDepotFolderName => "DefaultDepot";
}
