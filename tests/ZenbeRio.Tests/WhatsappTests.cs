/*
 * Integration tests sign in through AppFactory, post the WhatsApp send form or call the YouTube
 * download endpoint, then check the returned page text and the WhatsAppMessages table. Tests in
 * the "app" collection share one app and database, so saved rows outlive each test.
 */
using System.Net;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Tests;

[Collection("app")]
public class WhatsappTests(AppFactory app)
{
    async Task<WhatsAppMessage?> RowAsync(string messageStart)
    {
        using var scope = app.Services.CreateScope();
        // A fresh scope gives a new DbContext that sees rows the request committed.
        // SingleOrDefaultAsync throws if two rows share the prefix, so each test needs a unique
        // message text.
        return await scope.ServiceProvider.GetRequiredService<ZenbeRioDbContext>().WhatsAppMessages.SingleOrDefaultAsync(m => m.MessageText.StartsWith(messageStart));
    }

    [Fact]
    public async Task Send_saves_the_message_with_the_signature_and_clears_the_form()
    {
        var client = await app.SignInAsync();

        var response = await AppFactory.PostFormAsync(client, "/Whatsapp/Send", new() { ["MobileNo"] = "+91 98400 11111", ["MessageText"] = "Container ready" });

        var page = await response.Content.ReadAsStringAsync();
        Assert.Contains("Message processed.", page);
        // The posted text being absent shows the form was cleared after saving.
        Assert.DoesNotContain("Container ready", page);
        var row = await RowAsync("Container ready");
        Assert.NotNull(row);
        Assert.Equal("+91 98400 11111", row.MobileNo);
        // The stored text is the input plus a fixed signature, which is why RowAsync matches by
        // prefix.
        Assert.Equal("Container ready\n\nRegards,\nZenbeRio Team", row.MessageText);
        Assert.True(row.IsSuccess);
        // Local time with a five-minute window tolerates a slow test run.
        Assert.True(row.SentOn > DateTime.Now.AddMinutes(-5));
    }

    [Fact]
    public async Task Send_refuses_an_empty_number()
    {
        var client = await app.SignInAsync();

        var response = await AppFactory.PostFormAsync(client, "/Whatsapp/Send", new() { ["MobileNo"] = "", ["MessageText"] = "No number given" });

        var page = await response.Content.ReadAsStringAsync();
        Assert.DoesNotContain("Message processed.", page);
        Assert.Contains("The MobileNo field is required.", page);
        // A rejected form is shown again with the typed text kept.
        Assert.Contains("No number given", page);
        Assert.Null(await RowAsync("No number given"));
    }

    [Fact]
    public async Task Download_answers_a_malformed_url_with_the_error_text()
    {
        var client = await app.SignInAsync();

        var response = await client.GetAsync("/api/youtube/download?url=" + Uri.EscapeDataString("not a video link") + "&name=MyVideo");

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Contains("Invalid YouTube video ID or URL 'not a video link'", await response.Content.ReadAsStringAsync());
    }
}
