/*
 * Shows a WhatsApp message form. On a valid post it appends a fixed signature to the text, saves a
 * row flagged successful with local time, and returns an empty form.
 */
using Microsoft.AspNetCore.Mvc;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

public class WhatsappController : Controller
{
    private readonly ZenbeRioDbContext _context;
    public WhatsappController(ZenbeRioDbContext context)
    {
        _context = context;
    }

    [HttpGet]
    public IActionResult Send()
    {
        return View();
    }

    [HttpPost]
    public async Task<IActionResult> Send(WhatsAppMessage vm)
    {
        // An invalid post redisplays the same model, so entered values and validation errors stay
        // on the form.
        if (!ModelState.IsValid)
            return View(vm);

        // 🔥 Append signature automatically
        var finalMessage = vm.MessageText + Environment.NewLine + Environment.NewLine +
                           "Regards," + Environment.NewLine +
                           "ZenbeRio Team";

        // Save to DB as sent message log
        var message = new WhatsAppMessage
        {
            MobileNo = vm.MobileNo,
            MessageText = finalMessage,
            SentOn = DateTime.Now,
            IsSuccess = true, // assume success
            ErrorMessage = null
        };

        _context.WhatsAppMessages.Add(message);
        await _context.SaveChangesAsync();

        ViewBag.Message = "Message processed.";
        // Clearing ModelState stops the view from refilling inputs with the posted values instead
        // of the new empty model.
        ModelState.Clear();
        return View(new WhatsAppMessage());
    }
}
