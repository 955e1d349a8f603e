/*
 * Runs the web program in-process for tests on a database named for this factory instance, and
 * acts as a browser by reading the captcha, carrying antiforgery tokens and signing in. The
 * constructor builds the connection string once, ConfigureWebHost hands it to both connection
 * settings, and Dispose drops that database after the host is disposed. Tests in the "app"
 * collection share one factory.
 */
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;

namespace ZenbeRio.Tests;

/// <summary>
/// The program as Program.cs joins it, on a database of its own on the stand-in server; the
/// database is dropped when the tests end.
/// </summary>
public class AppFactory : WebApplicationFactory<Program>
{
    public string ConnectionString { get; }

    public AppFactory()
    {
        var settings = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json")).Build();
        // Swaps the database name for a fresh one, e.g. "Database=X;" becomes
        // "Database=ZenbeRio_test_" plus the first 8 hex digits of a new GUID. A string with no
        // Database= part stays unchanged.
        ConnectionString = Regex.Replace(settings.GetConnectionString("BaseConnection")!,
            "Database=[^;]+", "Database=ZenbeRio_test_" + Guid.NewGuid().ToString("N")[..8]);
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:BaseConnection", ConnectionString);
        builder.UseSetting("ConnectionStrings:DefaultConnection", ConnectionString);
    }

    /// <summary>
    /// Redirects are not followed, so SignInAsync can assert the 302 that a successful login
    /// returns.
    /// </summary>
    public HttpClient NewClient() => CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

    // Signs in through the login page as a browser does: reads the captcha picture and types its code.
    public async Task<HttpClient> SignInAsync(string userName = "Admin", string password = "admin")
    {
        var client = NewClient();
        // The captcha is fetched while the field dictionary is built, which happens before
        // PostFormAsync loads the page for its token.
        var response = await PostFormAsync(client, "/LoginPage/Index", new()
        {
            ["UserName"] = userName,
            ["Password"] = password,
            ["CaptchaCode"] = await ReadCaptchaAsync(client)
        });
        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        return client;
    }

    public static async Task<string> ReadCaptchaAsync(HttpClient client)
    {
        var svg = await client.GetStringAsync("/LoginPage/CaptchaImage");
        // Joins the single-character text elements in document order, e.g. ">A</text>…>7</text>"
        // gives "A7".
        return string.Concat(Regex.Matches(svg, @">(\w)</text>").Select(m => m.Groups[1].Value));
    }

    // Posts a form with the antiforgery token of the page it comes from.
    public static async Task<HttpResponseMessage> PostFormAsync(HttpClient client, string url, Dictionary<string, string> fields, string? pageUrl = null)
    {
        var page = await client.GetStringAsync(pageUrl ?? url);
        fields["__RequestVerificationToken"] = Token(page);
        return await client.PostAsync(url, new FormUrlEncodedContent(fields));
    }

    /// <summary>
    /// Gives an empty string when the page has no token field.
    /// </summary>
    public static string Token(string html) =>
        Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (!disposing) return;
        // Connects to information_schema because a database cannot be dropped through a connection
        // to itself.
        using var con = new SqlConnection(Regex.Replace(ConnectionString, "Database=[^;]+", "Database=information_schema"));
        con.Open();
        using var cmd = new SqlCommand("DROP DATABASE IF EXISTS " + Regex.Match(ConnectionString, "Database=([^;]+)").Groups[1].Value, con);
        cmd.ExecuteNonQuery();
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFactory>
{
}
