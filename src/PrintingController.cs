/*
 * Serves gate-pass and receipt PDFs under the Printing route. Each action reads DepotId from the
 * session and returns 400 when it is absent. It then asks the injected GatePassPdfGenerator for
 * the document by id and depot and returns it as a named download, or 404 when the bytes are null
 * or empty. The inward and outward actions log generator exceptions and turn them into a 500,
 * while exceptions in the receipt action propagate to the framework.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ZenbeRio.Printing;

[Route("Printing")]
public class PrintingController : Controller
{
    private readonly ILogger<PrintingController> _logger;

    public PrintingController(ILogger<PrintingController> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// The generator is resolved from DI per request through FromServices, not through the
    /// constructor.
    /// </summary>
    [HttpGet("InwardPdf/{id}")]
    public async Task<IActionResult> InwardPdf(int id, [FromServices] GatePassPdfGenerator gen)
    {
        // GetInt32 returns null when the key is not in the session, which leads to the 400 below.
        var depotId = HttpContext.Session.GetInt32("DepotId");
        if (!depotId.HasValue)
        {
            return BadRequest("Depot ID not found in session.");
        }

        try
        {
            var pdf = await gen.GenerateInwardPdfAsync(id, depotId.Value);
            // The property pattern fails for both null and a zero-length array, so either one
            // counts as not found.
            if (pdf is not { Length: > 0 })
            {
                return NotFound($"Inward gate pass {id} was not found.");
            }

            return File(pdf, "application/pdf", $"Inward_{id}.pdf");
        }
        catch (Exception ex)
        {
            // Structured placeholders record the pass id and depot id as named log properties,
            // while the client only receives a generic message.
            _logger.LogError(ex, "Failed to generate inward gate pass {InPassId} for depot {DepotId}", id, depotId.Value);
            return StatusCode(StatusCodes.Status500InternalServerError, $"Unable to generate inward gate pass {id}. Please contact support.");
        }
    }

    [HttpGet("OutwardPdf/{id}")]
    public async Task<IActionResult> OutwardPdf(int id, [FromServices] GatePassPdfGenerator gen)
    {
        var depotId = HttpContext.Session.GetInt32("DepotId");
        if (!depotId.HasValue)
        {
            return BadRequest("Depot ID not found in session.");
        }

        try
        {
            var pdf = await gen.GenerateOutwardPdfAsync(id, depotId.Value);
            if (pdf is not { Length: > 0 })
            {
                return NotFound($"Outward gate pass {id} was not found.");
            }

            return File(pdf, "application/pdf", $"Outward_{id}.pdf");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to generate outward gate pass {OutPassId} for depot {DepotId}", id, depotId.Value);
            return StatusCode(StatusCodes.Status500InternalServerError, $"Unable to generate outward gate pass {id}. Please contact support.");
        }
    }

    // The receipt a gate pass made (id = ReceiptId), linked from the gate-in and gate-out lists.
    [HttpGet("ReceiptPdf/{id}")]
    public async Task<IActionResult> ReceiptPdf(int id, [FromServices] GatePassPdfGenerator gen)
    {
        var depotId = HttpContext.Session.GetInt32("DepotId");
        if (!depotId.HasValue)
        {
            return BadRequest("Depot ID not found in session.");
        }

        var pdf = await gen.GenerateReceiptPdfAsync(id, depotId.Value);
        return pdf is { Length: > 0 } ? File(pdf, "application/pdf", $"Receipt_{id}.pdf") : NotFound($"Receipt {id} was not found.");
    }
}
