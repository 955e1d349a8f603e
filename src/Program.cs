/*
 * Configures and starts the web app. It registers Razor Pages, MVC, session, cookie sign-in, the
 * SQL Server context and the app's scoped services. Before any request is served it migrates and
 * seeds the database inside a scope of its own, because the context is scoped and no request scope
 * exists yet. In the pipeline, routing comes before session, authentication and authorization, so
 * endpoints can read the session and the signed-in user.
 */
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.FileProviders;
using ZenbeRio.Controllers;
using ZenbeRio.Controllers.Api.Mobile;
using ZenbeRio.Data;
using ZenbeRio.DataAccess;
using ZenbeRio.Generic;
using ZenbeRio.Pages.Functions;
using ZenbeRio.Pages.Services;
using ZenbeRio.Printing;
using ZenbeRio.Services;
using ZenbeRio.Services.Exports;
using ZenbeRio.Services.QuickCreate;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddRazorPages();
builder.Services.AddControllersWithViews();
builder.Services.AddSession();
builder.Services.AddHttpContextAccessor();
// Requests that need sign-in are sent to the login page, and those refused by authorization go to
// /AccessDenied.
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
    .AddCookie(o => { o.LoginPath = "/LoginPage/Index"; o.AccessDeniedPath = "/AccessDenied"; });

// The migrations carry no model snapshot, so EF's pending-model check has nothing to compare with.
builder.Services.AddDbContext<ZenbeRioDbContext>(o => o
    .UseSqlServer(builder.Configuration.GetConnectionString("BaseConnection"))
    .ConfigureWarnings(w => w.Ignore(RelationalEventId.PendingModelChangesWarning)));
builder.Services.AddScoped<IRemeConfigService, RemeConfigService>();
// Seven classes are registered under IQuickCreateService. A constructor asking for
// IEnumerable<IQuickCreateService> gets all of them in this order, while a single
// IQuickCreateService resolves to the last one, VesselService.
builder.Services.AddScoped<IQuickCreateService, CustomerService>();
builder.Services.AddScoped<IQuickCreateService, DestinationService>();
builder.Services.AddScoped<IQuickCreateService, DriverService>();
builder.Services.AddScoped<IQuickCreateService, PlaceService>();
builder.Services.AddScoped<IQuickCreateService, ShipperService>();
builder.Services.AddScoped<IQuickCreateService, TransporterService>();
builder.Services.AddScoped<IQuickCreateService, VesselService>();
builder.Services.AddScoped<MobileAuthFilter>();
builder.Services.AddScoped<GatePassPdfGenerator>();
builder.Services.AddScoped<EstimateExportService>();

var app = builder.Build();

// Static helpers get their configuration and the context accessor here, after Build and before the
// first request.
DbConfig.Initialize(app.Configuration);
Helper.HttpContextAccessor = app.Services.GetRequiredService<IHttpContextAccessor>();
using (var scope = app.Services.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>();
    db.Database.Migrate();
    TemplateSeeder.Seed(db);
    await new RepairMasters(db).LoadDefaultsAsync();
}

if (!app.Environment.IsDevelopment())
{
    app.UseExceptionHandler("/Error");
}
app.UseStaticFiles();
// The folder is created if it is absent because PhysicalFileProvider throws for a directory that
// does not exist; its files are served under /files.
var imageRoot = OperatingSystem.IsWindows() ? @"D:\ZenbeRioData" : "/var/ZenbeRioData";
Directory.CreateDirectory(imageRoot);
// Adds mappings so files with these two extensions are served with image content types.
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(imageRoot), RequestPath = "/files",
    ContentTypeProvider = new FileExtensionContentTypeProvider { Mappings = { [".heic"] = "image/heic", [".heif"] = "image/heif" } } });
app.UseRouting();
app.UseSession();
app.UseAuthentication();
app.UseAuthorization();

// The captcha image is made from the caller's session, so this endpoint relies on UseSession
// coming earlier in the pipeline.
app.MapGet("/LoginPage/CaptchaImage", (HttpContext http) => Results.Content(Captcha.NewImage(http.Session), "image/svg+xml"));
app.MapRazorPages();
app.MapControllerRoute("default", "{controller=Home}/{action=Index}/{id?}");

app.Run();
