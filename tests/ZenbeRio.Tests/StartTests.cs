/*
 * Drives the app end to end through HTTP clients from the shared AppFactory fixture. It covers
 * signing in with the captcha, refused sign-ins, sign-out, installing the database views and
 * procedures, saving a typed procedure, and the error pages. Each test builds its own client. The
 * database behind the fixture is shared with every class in the "app" collection, so the tests
 * assert on text and names they expect rather than on row counts.
 */
using System.Net;

namespace ZenbeRio.Tests;

/// <summary>
/// Being in the "app" collection, these tests share one AppFactory instance with the other classes
/// in that collection. xUnit runs members of one collection one at a time, not in parallel.
/// </summary>
[Collection("app")]
public class StartTests(AppFactory app)
{
    [Fact]
    public async Task SignIn_with_captcha_lands_on_the_menu_with_the_user_in_session()
    {
        // SignInAsync returns a client already past the login form; the menu's welcome line and
        // sign-out link show that the session kept the signed-in user.
        var client = await app.SignInAsync();

        var menu = await client.GetStringAsync("/ZenbeRioMenu");
        Assert.Contains("Welcome, Admin", menu);
        Assert.Contains("Sign out", menu);
    }

    [Fact]
    public async Task SignIn_is_refused_for_a_wrong_password_or_captcha()
    {
        // A client that has not signed in. The captcha is read on this same client so that the
        // code posted is the one this client was shown.
        var client = app.NewClient();
        var wrongPassword = await AppFactory.PostFormAsync(client, "/LoginPage/Index", new()
        {
            ["UserName"] = "Admin", ["Password"] = "nope", ["CaptchaCode"] = await AppFactory.ReadCaptchaAsync(client)
        });
        // A refused sign-in answers 200 with the form and its error text rather than redirecting.
        Assert.Equal(HttpStatusCode.OK, wrongPassword.StatusCode);
        Assert.Contains("Invalid username or password.", await wrongPassword.Content.ReadAsStringAsync());

        // A new captcha is read before the second attempt, and only the code is wrong this time,
        // so the refusal comes from the captcha check alone.
        await AppFactory.ReadCaptchaAsync(client);
        var wrongCaptcha = await AppFactory.PostFormAsync(client, "/LoginPage/Index", new()
        {
            ["UserName"] = "Admin", ["Password"] = "admin", ["CaptchaCode"] = "XXXXX"
        });
        Assert.Contains("The captcha code does not match.", await wrongCaptcha.Content.ReadAsStringAsync());
        // The menu without the welcome line shows that neither refused post put a user in the
        // session.
        Assert.DoesNotContain("Welcome, Admin", await client.GetStringAsync("/ZenbeRioMenu"));
    }

    [Fact]
    public async Task SignOut_ends_the_session()
    {
        var client = await app.SignInAsync();

        // Sign-out redirects to the site root, and a later menu request no longer shows the user.
        var response = await AppFactory.PostFormAsync(client, "/Account/LogOut", new(), "/ZenbeRioMenu");

        Assert.Equal("/", response.Headers.Location?.OriginalString);
        Assert.DoesNotContain("Welcome, Admin", await client.GetStringAsync("/ZenbeRioMenu"));
    }

    [Fact]
    public async Task ReWriteAll_installs_the_views_and_procedures_and_the_index_lists_them()
    {
        var client = await app.SignInAsync();

        // ReWriteAll recreates the database objects and reports on the same page; the index is
        // read separately to show the procedures now exist.
        var response = await AppFactory.PostFormAsync(client, "/DbProcedures/ZenbeRioProcedures?handler=ReWriteAll", new(), "/DbProcedures/ZenbeRioProcedures");

        var page = await response.Content.ReadAsStringAsync();
        Assert.Contains("All procedures recreated successfully.", page);
        var list = await client.GetStringAsync("/DbProcedures/Index");
        Assert.Contains("Sp_Get_InwardSummary", list);
        Assert.Contains("Sp_Get_OutwardRegister", list);
    }

    [Fact]
    public async Task EditProcedure_creates_a_procedure_from_typed_TSql_and_replaces_it()
    {
        var client = await app.SignInAsync();
        // The same CREATE script is posted twice. The second post must also succeed, so the page
        // replaces an existing procedure rather than failing on a name already taken.
        const string script = "CREATE PROCEDURE [dbo].[Sp_Test_Typed] @Id INT = 1 AS BEGIN SET NOCOUNT ON SELECT @Id AS Id END";

        var created = await AppFactory.PostFormAsync(client, "/DbProcedures/EditProcedure", new() { ["SqlScript"] = script });
        var replaced = await AppFactory.PostFormAsync(client, "/DbProcedures/EditProcedure", new() { ["SqlScript"] = script });

        Assert.Contains("created or updated successfully", await created.Content.ReadAsStringAsync());
        Assert.Contains("created or updated successfully", await replaced.Content.ReadAsStringAsync());
        Assert.Contains("Sp_Test_Typed", await client.GetStringAsync("/DbProcedures/Index"));
    }

    [Fact]
    public async Task Error_and_AccessDenied_pages_render()
    {
        // Both pages render for a client that never signed in.
        var client = app.NewClient();

        Assert.Contains("Unable to complete the request", await client.GetStringAsync("/Error"));
        Assert.Contains("Access Denied", await client.GetStringAsync("/AccessDenied"));
    }
}
