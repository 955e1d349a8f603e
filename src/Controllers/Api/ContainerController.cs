/*
 * Exposes a POST endpoint that takes a JSON body with a container number. It answers 400 when the
 * body or number is missing. Otherwise it returns 200 with the boolean from
 * CommonFunctions.IsValidISOContainer.
 */
using Microsoft.AspNetCore.Mvc;
using ZenbeRio.Pages.Functions;

namespace ZenbeRio.Controllers.Api
{
    [Route("api/container")]
    [ApiController]
    public class ContainerController : ControllerBase
    {
        [HttpPost("validate")]
        public IActionResult ValidateISO([FromBody] ISOCheckRequest request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.ContainerNo))
            {
                return BadRequest(new { valid = false, message = "Container number required" });
            }

            bool isValid = CommonFunctions.IsValidISOContainer(request.ContainerNo);

            // A number that fails the check still gets 200; only the valid flag carries the
            // outcome.
            return Ok(new
            {
                valid = isValid
            });
        }

    }

    public class ISOCheckRequest
    {
        public string? ContainerNo { get; set; }
    }
}
