/*
 * Serves the endpoints that forms call while entering master and container data. A quick-create
 * endpoint hands each request to the injected IQuickCreateService whose Master matches the
 * request. Container lookups read the V_Inwards view and the SizeAndTypes table through the shared
 * ZenbeRioDbContext. A set of name checks each pass a fixed table and column name to
 * CommonFunctions.IsDuplicate. The POST actions carry ValidateAntiForgeryToken, so callers must
 * send the antiforgery token with the request body.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Pages.Functions;
using ZenbeRio.Services.QuickCreate;


namespace ZenbeRio.Controllers
{
    public class MasterController : Controller
    {
        private readonly ZenbeRioDbContext _context;
        /// <summary>
        /// Keyed by each service's Master value ignoring case, so requests for "liners" and
        /// "Liners" reach the same service.
        /// </summary>
        private readonly IReadOnlyDictionary<string, IQuickCreateService> _quickCreateServices;

        public MasterController(ZenbeRioDbContext context, IEnumerable<IQuickCreateService> quickCreateServices)
        {
            _context = context;
            // ToDictionary throws ArgumentException if two registered services report the same
            // Master ignoring case. In that case constructing this controller fails for every
            // request.
            _quickCreateServices = quickCreateServices.ToDictionary(service => service.Master, StringComparer.OrdinalIgnoreCase);
        }

        [HttpPost("api/quick-create")]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> QuickCreate([FromBody] QuickCreateRequest request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.Master) || string.IsNullOrWhiteSpace(request.Name))
            {
                return BadRequest(new { success = false, error = "Master and name are required." });
            }

            // Only masters with a registered IQuickCreateService can be quick-created. Any other
            // name gets a 400 with this fixed message instead of a service error.
            if (!_quickCreateServices.TryGetValue(request.Master, out var service))
            {
                return BadRequest(new { success = false, error = "This master cannot be quick-created." });
            }

            // The user name is read from session. GetString returns null when the key is absent,
            // and that null is passed to the service unchanged.
            var result = await service.QuickCreateAsync(request, HttpContext.Session.GetString("UserName"));
            if (!result.Success)
            {
                // The service's own error text is passed through to the client, so its wording is
                // what the user sees.
                return BadRequest(new { success = false, error = result.Error });
            }
            return Ok(new { success = true, Id = result.Id, Text = result.Text });
        }

        /// <summary>
        /// Body for CheckIsoStd; only ContainerNo is read.
        /// </summary>
        public class ISOCheckRequest
        {
            public string ContainerNo { get; set; }
        }


        [HttpPost]
        [Route("HouseKeep/CheckIsoStd")]
        [ValidateAntiForgeryToken]
        public IActionResult CheckIsoStd([FromBody] ISOCheckRequest request)
        {
            // A missing body or a blank number gets exists=false with a 200, the same shape as an
            // invalid number, so the client cannot tell the two apart.
            if (request == null || string.IsNullOrWhiteSpace(request.ContainerNo))
            {
                return Json(new { exists = false });
            }

            bool exists = CommonFunctions.IsValidISOContainer(request.ContainerNo);
            return Json(new { exists });
        }

        [HttpGet]
        public JsonResult GetContainerDetails(string containerNo)
        {
            if (string.IsNullOrWhiteSpace(containerNo))
            {
                return Json(new { success = false, message = "Container number is required." });
            }

            try
            {
                // Only containers not yet outpassed qualify, and a null OutPassId counts as 0. No
                // ordering is applied, so if several such rows share the number, FirstOrDefault
                // returns whichever row the database yields first.
                var container = _context.V_Inwards
                    .AsNoTracking()
                    .Where(c => c.ContainerNo == containerNo && (c.OutPassId ?? 0) == 0)
                    .Select(c => new
                    {
                        c.ContainerNo,
                        c.SizeTypeId,
                        SizeTypeName = c.SizeType, // Alias for clarity in response
                        Payload = c.PayLoad,      // Keep original case for consistency with Inwards entity
                        c.Cbm,
                        c.InPassId
                    })
                    .FirstOrDefault();

                if (container == null)
                {
                    return Json(new { success = false, message = "Container not found or already outpassed." });
                }

                // The size type is read in a second query by SizeTypeId. Its id and name, not the
                // view's SizeType text, are what the response reports.
                var sizeType = _context.SizeAndTypes
                    .AsNoTracking()
                    .FirstOrDefault(s => s.SizetypeId == container.SizeTypeId);

                if (sizeType == null)
                {
                    return Json(new { success = false, message = "Size type not found." });
                }

                Console.WriteLine($"InPassId: {container?.InPassId}, InPassId: {container?.InPassId}");
                Console.WriteLine($"SizeTypeId: {sizeType?.SizetypeId}, SizeType: {sizeType?.SizeType}");
                Console.WriteLine($"Payload: {container?.Payload}, Cbm: {container?.Cbm}");

                // Both container and sizeType are non-null here. The ?? fallbacks (0 and an empty
                // string) only take effect when a selected value is itself null.
                return Json(new
                {
                    success = true,
                    data = new
                    {
                        sizeTypeId = sizeType?.SizetypeId ?? 0,
                        sizeType = sizeType?.SizeType ?? "",
                        payLoad = container?.Payload ?? 0,
                        cbm = container?.Cbm ?? 0,
                        inPassId = container?.InPassId ?? 0
                    }
                });
            }
            catch (Exception ex)
            {
                // Log the full exception details for debugging
                Console.WriteLine("❌ Error in GetContainerDetails:");
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
                if (ex.InnerException != null)
                {
                    Console.WriteLine("Inner: " + ex.InnerException.Message);
                }

                // Any exception from either query is written to the console and replaced by this
                // generic message, still with a 200 status, so the client never sees exception
                // details.
                return Json(new { success = false, message = "An unexpected error occurred while fetching container details." });
            }
        }


        [HttpGet]
        public JsonResult ContainerIsExist(string ContainerNo, string BookingNo)
        {
            // The container must first pass CheckContainerInStock; the booking check is never
            // reached for a container that fails it.
            if (string.IsNullOrWhiteSpace(ContainerNo))
            {
                return Json(new { exists = false, message = "Container number is required" });
            }

            bool existsInStock = CommonFunctions.CheckContainerInStock(ContainerNo);
            if (!existsInStock)
            {
                return Json(new { exists = false, message = "Container not found in stock or Line Mis Match !" });
            }

            // With a blank BookingNo, CheckBookingIsExist is skipped and the reply is exists=true,
            // bookingExists=false and a null message.
            bool bookingExists = false;
            if (!string.IsNullOrWhiteSpace(BookingNo))
            {
                bookingExists = CommonFunctions.CheckBookingIsExist(ContainerNo, BookingNo);
            }

            return Json(new
            {
                exists = true,
                bookingExists = bookingExists,
                message = bookingExists ? "Container already booked for this booking number (OutPassNo = 0)." : null
            });
        }


        /// <summary>
        /// Each Check… action from here on follows one pattern: a fixed table and column name plus
        /// the query-string value go to CommonFunctions.IsDuplicate, and its result is returned as
        /// { exists }. The value is not checked for blank, so a missing parameter reaches
        /// IsDuplicate as null.
        /// </summary>
        [HttpGet]
        public JsonResult CheckShipperName(string ShipperName)
        {
            var tableName = "Shippers";
            var fieldName = "ShipperName";
            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, ShipperName);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {ShipperName}");

            return Json(new { exists });
        }

        [HttpGet]
        public JsonResult CheckDepotName(string DepotName)
        {
            // ContainerDepots is the table here, while MasterDependencyController knows the same
            // master as "ContDepot".
            var tableName = "ContainerDepots";
            var fieldName = "DepotName";
            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, DepotName);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {DepotName}");

            return Json(new { exists });
        }

        [HttpGet]
        public JsonResult CheckDriverName(string DriverName)
        {
            // The parameter is bound by name, ignoring case, so the request must send DriverName
            // (or driverName).
            var tableName = "Drivers";
            var fieldName = "DriverName";
            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, DriverName);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {DriverName}");

            return Json(new { exists });
        }


        [HttpGet]
        public JsonResult CheckVoyageNo(string VoyageNo)
        {
            // VoyageNo is compared on its own, with no vessel value passed alongside it.
            var tableName = "VesselVoys";
            var fieldName = "VoyageNo";
            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, VoyageNo);

            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {VoyageNo}");

            return Json(new { exists });
        }


        /// <summary>
        /// The query parameter must be named LineName to bind, not LinerName. A request using the
        /// other name reaches IsDuplicate with null.
        /// </summary>
        [HttpGet]
        public JsonResult CheckLinerName(string LineName)
        {
            var tableName = "Liners";
            var fieldName = "LineName";
            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, LineName);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {LineName}");

            return Json(new { exists });
        }


        [HttpGet]
        public JsonResult CheckDestName(string destName)
        {
            // Model binding ignores case, so both ?destName= and ?DestName= fill this parameter.
            var tableName = "Destinations";
            var fieldName = "DestName";
            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, destName);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {destName}");

            return Json(new { exists });
        }


        [HttpGet]
        public JsonResult CheckInlandPlace(string PlaceName)
        {

            // Only the PlaceName value is passed, so it is compared against every Places row.
            var tableName = "Places";
            var fieldName = "PlaceName";

            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, PlaceName);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {PlaceName}");

            return Json(new { exists });
        }


        [HttpGet]
        public JsonResult CheckTransName(string TransName)
        {
            // Transporter names are checked in the TransName column.
            var tableName = "Transporters";
            var fieldName = "TransName";
            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, TransName);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {TransName}");

            return Json(new { exists });
        }


        [HttpGet]
        public JsonResult CheckVesselName(string VesselName)
        {

            // Vessel names are checked here, separately from voyage numbers in VesselVoys.
            var tableName = "Vessels";
            var fieldName = "VesselName";
            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, VesselName);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {VesselName}");

            return Json(new { exists });
        }


        [HttpGet]
        public JsonResult CheckCustomer(string custName)
        {

            // The parameter is custName, while the column passed is CustName; binding ignores the
            // case difference.
            var tableName = "Customers";
            var fieldName = "CustName";
            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, custName);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {custName}");

            return Json(new { exists });
        }



        [HttpGet]
        public JsonResult CheckUserName(string userName)
        {

            // User names are compared in the Users table, the same table whose UserName the
            // session value above comes from.
            var tableName = "Users";
            var fieldName = "UserName";
            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, userName);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {userName}");

            return Json(new { exists });
        }




        public JsonResult CheckIsoType(string IsoType)
        {


            // IsoType values are compared against SizeAndTypes.SizeType, the same column
            // GetContainerDetails returns as sizeType.
            var tableName = "SizeAndTypes";
            var fieldName = "SizeType";

            // Call your common function
            var exists = CommonFunctions.IsDuplicate(tableName, fieldName, IsoType);


            Console.WriteLine($"Table: {tableName}, Field: {fieldName}, Value: {IsoType}");

            return Json(new { exists });
        }



        /// <summary>
        /// The template has no leading slash and the controller has no route prefix, so the URL is
        /// length/{isoCode}. Only ArgumentException becomes a 400 with its message; any other
        /// exception from GetContainerLength propagates.
        /// </summary>
        [HttpGet("length/{isoCode}")]
        public IActionResult GetContainerLength(string isoCode)
        {
            try
            {
                int length = CommonFunctions.GetContainerLength(isoCode);
                return Ok(new { isoCode, containerLength = length });
            }
            catch (ArgumentException ex)
            {
                return BadRequest(new { error = ex.Message });
            }
        }


        /// <summary>
        /// Success renders the Success view directly, with no redirect.
        /// </summary>
        [HttpPost]
        public IActionResult Submit(string containerInput)
        {
            if (CommonFunctions.IsValidNumberCommaInput(containerInput))
            {
                return View("Success");
            }

            // An empty key makes this a model-level error, so it shows in a validation summary
            // rather than beside a field. The Form view is then rendered with no model.
            ModelState.AddModelError("", "Only numbers and commas are allowed.");
            return View("Form");
        }



    }
}
