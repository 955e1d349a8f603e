/*
 * Quick-creates master records from little more than a name, with one sealed service per entity
 * kind, each exposing a fixed lowercase Master key. Every service trims the requested name, checks
 * for an existing row with that exact name, and returns a failed result before touching the
 * context if one exists. Otherwise it fills the remaining required columns with "-" placeholders,
 * stamps the user name and local server time, saves, and returns the new key and name.
 * QuickCreateRequest carries the input, and QuickCreateResult reports either an error message or
 * the created id and text.
 */
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Services.QuickCreate;

/// <summary>
/// Creates a customer from a name alone; every address, contact and tax field is stored as "-".
/// </summary>
public sealed class CustomerService : IQuickCreateService
{
    private ZenbeRioDbContext _db;

    public CustomerService(ZenbeRioDbContext db) => _db = db;
    /// <summary>
    /// Fixed key naming the entity kind this service creates; QuickCreateRequest.Master carries a
    /// string of the same form.
    /// </summary>
    public string Master => "customer";

    public async Task<QuickCreateResult> QuickCreateAsync(QuickCreateRequest request, string userName)
    {
        // Trimming first means " Acme " and "Acme" hit the same duplicate check and are stored as
        // "Acme". Name defaults to an empty string, so Trim only meets null if a caller sets it to
        // null.
        var name = request.Name.Trim();
        // The comparison runs in the database, so whether case matters follows the column's
        // collation.
        var exists = await _db.Customers.AnyAsync(x => x.CustName == name);

        // Returning before Add leaves nothing pending in the context for a later save to pick up.
        if (exists)
            return QuickCreateResult.Failed("Customer already exists.");

        var entity = new Customer
        {
            CustName = name,
            Custadd01 = "-",
            Custadd02 = "-",
            Custadd03 = "-",
            City = "-",
            Zipcode = "-",
            State = "-",
            ContactName = "-",
            ContactNo = "-",
            Emailid = "-",
            Gstno = "-",
            Panno = "-",

            UserCreated = userName,
            UserCreatedOn = DateTime.Now,
        };

        _db.Customers.Add(entity);
        // Created reads CustId after the save, so any database-generated key has already been
        // written back to the entity.
        await _db.SaveChangesAsync();

        return QuickCreateResult.Created(entity.CustId, entity.CustName);
    }
}

public sealed class DestinationService : IQuickCreateService
{
    private ZenbeRioDbContext _db;

    public DestinationService(ZenbeRioDbContext db) => _db = db;
    public string Master => "destination";

    public async Task<QuickCreateResult> QuickCreateAsync(QuickCreateRequest request, string userName)
    {
        var name = request.Name.Trim();
        var exists = await _db.Destinations.AnyAsync(x => x.DestName == name);

        if (exists)
            return QuickCreateResult.Failed("Destination already exists.");

        // Unlike customer, the description repeats the trimmed name rather than using a
        // placeholder.
        var entity = new Destination
        {
            DestName = name,
            Description = name,
            EdiId = "-",
            
            UserCreated = userName,
            UserCreateOn = DateTime.Now,
        };

        _db.Destinations.Add(entity);
        await _db.SaveChangesAsync();

        return QuickCreateResult.Created(entity.DestId, entity.DestName);
    }
}

public sealed class DriverService : IQuickCreateService
{
    private ZenbeRioDbContext _db;

    public DriverService(ZenbeRioDbContext db) => _db = db;
    public string Master => "driver";

    public async Task<QuickCreateResult> QuickCreateAsync(QuickCreateRequest request, string userName)
    {
        var name = request.Name.Trim();
        var exists = await _db.Drivers.AnyAsync(x => x.DriverName == name);

        // The duplicate check comes first, so an existing driver name reports "already exists"
        // even when the licence, Aadhaar or contact number is missing.
        if (exists)
            return QuickCreateResult.Failed("Driver already exists.");

        // Drivers are the only kind that read the optional request fields, and all three must be
        // non-blank.
        if (string.IsNullOrWhiteSpace(request.LicenseNo)
            || string.IsNullOrWhiteSpace(request.AadhaarNo)
            || string.IsNullOrWhiteSpace(request.ContactNo))
        {
            return QuickCreateResult.Failed("Licence number, Aadhaar number, and contact number are required for a driver.");
        }

        var entity = new Driver
        {
            DriverName = name,
            LicenseNo = request.LicenseNo.Trim(),
            AadhaarNo = request.AadhaarNo.Trim(),
            ContactNo = request.ContactNo.Trim(),

            UserCreated = userName,
            UserCreatedOn = DateTime.Now,
        };

        _db.Drivers.Add(entity);
        await _db.SaveChangesAsync();

        return QuickCreateResult.Created(entity.DriverId, entity.DriverName);
    }
}

public sealed class PlaceService : IQuickCreateService
{
    private ZenbeRioDbContext _db;

    public PlaceService(ZenbeRioDbContext db) => _db = db;
    public string Master => "place";

    public async Task<QuickCreateResult> QuickCreateAsync(QuickCreateRequest request, string userName)
    {
        var name = request.Name.Trim();
        var exists = await _db.Places.AnyAsync(x => x.PlaceName == name);

        if (exists)
            return QuickCreateResult.Failed("Place already exists.");

        // Description copies the name, and the EDI and CFS columns all get the "-" placeholder.
        var entity = new Place
        {
            PlaceName = name,
            Description = name,
            EdiInId = "-",
            EdiOutId = "-",
            IsCfs = "-",
            EdiCfsOutId = "-",
            
            UserCreated = userName,
            UserCreatedOn = DateTime.Now,
        };

        _db.Places.Add(entity);
        await _db.SaveChangesAsync();

        return QuickCreateResult.Created(entity.PlaceId, entity.PlaceName);
    }
}

/// <summary>
/// Input for every quick-create service; only DriverService reads LicenseNo, AadhaarNo and
/// ContactNo, and the others ignore them.
/// </summary>
public sealed class QuickCreateRequest
{
    public string Master { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? LicenseNo { get; set; }
    public string? AadhaarNo { get; set; }
    public string? ContactNo { get; set; }
}

/// <summary>
/// A successful result carries Id and Text with a null Error, while a failure carries only Error
/// with Id and Text left null.
/// </summary>
public sealed record QuickCreateResult(bool Success, string? Error = null, int? Id = null, string? Text = null)
{
    public static QuickCreateResult Created(int id, string text) =>
        new(true, null, id, text);

    public static QuickCreateResult Failed(string error) =>
        new(false, error);
}

public sealed class ShipperService : IQuickCreateService
{
    private ZenbeRioDbContext _db;

    public ShipperService(ZenbeRioDbContext db) => _db = db;
    public string Master => "shipper";

    public async Task<QuickCreateResult> QuickCreateAsync(QuickCreateRequest request, string userName)
    {
        var name = request.Name.Trim();
        var exists = await _db.Shippers.AnyAsync(x => x.ShipperName == name);

        if (exists)
            return QuickCreateResult.Failed("Shipper already exists.");

        // Shipper's description is "-", whereas destination and place copy the name into theirs.
        var entity = new Shipper
        {
            ShipperName = name,
            Description = "-",

            UserCreated = userName,
            UserCreatedOn = DateTime.Now,
        };

        _db.Shippers.Add(entity);
        await _db.SaveChangesAsync();

        return QuickCreateResult.Created(entity.ShipperId, entity.ShipperName);
    }
}

public sealed class TransporterService : IQuickCreateService
{
    private ZenbeRioDbContext _db;

    public TransporterService(ZenbeRioDbContext db) => _db = db;
    public string Master => "transporter";

    public async Task<QuickCreateResult> QuickCreateAsync(QuickCreateRequest request, string userName)
    {
        var name = request.Name.Trim();
        var exists = await _db.Transporters.AnyAsync(x => x.TransName == name);

        if (exists)
            return QuickCreateResult.Failed("Transporter already exists.");

        // Contact person, contact number and EDI id are all stored as "-".
        var entity = new Transporter
        {
            TransName = name,
            ContactPerson = "-",
            ContactNo = "-",
            EdiId = "-",
            
            UserCreated = userName,
            UserCreatedOn = DateTime.Now,
        };

        _db.Transporters.Add(entity);
        await _db.SaveChangesAsync();

        return QuickCreateResult.Created(entity.TransId, entity.TransName);
    }
}

public sealed class VesselService : IQuickCreateService
{
    private ZenbeRioDbContext _db;

    public VesselService(ZenbeRioDbContext db) => _db = db;
    public string Master => "vessel";

    public async Task<QuickCreateResult> QuickCreateAsync(QuickCreateRequest request, string userName)
    {
        var name = request.Name.Trim();
        var exists = await _db.Vessels.AnyAsync(x => x.VesselName == name);

        if (exists)
            return QuickCreateResult.Failed("Vessel already exists.");

        // Agent name and EDI id are stored as "-" until someone edits the vessel.
        var entity = new Vessel
        {
            VesselName = name,
            AgentName = "-",
            EdiId = "-",
            
            UserCreated = userName,
            UserCreatedOn = DateTime.Now,
        };

        _db.Vessels.Add(entity);
        await _db.SaveChangesAsync();

        return QuickCreateResult.Created(entity.VesselId, entity.VesselName);
    }
}
