using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Common;
using ZenbeRio.Common.Security;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Pages.Services;
using ZenbeRio.Pages.ViewModels;
using ZenbeRio.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZenbeRio.Pages.Transactions.BoxOut
{
	[TransactionExceptionFilter]
	public class CreateModel : PageModel
	{
		private readonly ZenbeRioDbContext _context;
		private readonly IRemeConfigService _remeConfig;

		public CreateModel(ZenbeRioDbContext context, IRemeConfigService remeConfig)
		{
			_context = context;
			_remeConfig = remeConfig;
			Entry = new OutwardEntryViewModel();
		}

		// --- Config flags ---
		public bool ReceiptRequired { get; private set; }
		public bool AllowManualVoyage { get; private set; }
		public bool HideVoyageOnRoad { get; private set; }
		public bool DisableDriverMaster { get; private set; }

		/// <summary>"Booking completed." when the booking is already completed or is completed by
		/// this save; null otherwise.</summary>
		public string? BookingAlertMessage { get; private set; }

		private void LoadConfigFlags()
		{
			var depotId = HttpContext.Session.GetInt32("DepotId");
			ReceiptRequired = _remeConfig.IsEnabled("OUTWARD", "BoxOut", "ReceiptRequired", depotId);
			AllowManualVoyage = _remeConfig.IsEnabled("OUTWARD", "BoxOut", "AllowManualVoyage", depotId);
			HideVoyageOnRoad = _remeConfig.IsEnabled("OUTWARD", "BoxOut", "HideVoyageOnRoad", depotId);
			DisableDriverMaster = _remeConfig.IsEnabled("OUTWARD", "BoxOut", "DisableDriverMaster", depotId);
		}

		// ==============================
		// BIND PROPERTIES
		// ==============================

		[BindProperty]
		public OutwardEntryViewModel Entry { get; set; }

		// ==============================
		// ROW HELPERS
		// ==============================

		private void EnsureMinContainerRows(int min = 2)
		{
			Entry.OutTranItems ??= new List<OutTran>();
			// Pads the list with blank rows up to the minimum and never removes rows. Blank rows
			// are dropped again on POST.
			while (Entry.OutTranItems.Count < min)
				Entry.OutTranItems.Add(new OutTran());
		}

		// ==============================
		// PAYMENT DEFAULTS
		// ==============================

		private void EnsurePaymentDefaults()
		{
			Entry.Payment ??= new PaymentPanelViewModel();
			Entry.Payment.IsApplicable = true;
			// A blank mode becomes CREDIT, so POST validation and charging always have a concrete
			// mode.
			if (string.IsNullOrWhiteSpace(Entry.Payment.PaymentMode)) Entry.Payment.PaymentMode = "CREDIT";
		}

		// AJAX : booking remaining-capacity check.
		// Returns { isValid, lineId, custId, remaining20, remaining40, isCompleted, hasBookingAllotments, message }.
		public async Task<JsonResult> OnGetValidateBookingNoAsync(string bookingNo)
		{
			if (string.IsNullOrWhiteSpace(bookingNo))
				return new JsonResult(new { isValid = false });

			bookingNo = bookingNo.Trim().ToUpper();
			var booking = await _context.V_Bookings.AsNoTracking()
				.Where(b => b.BookingNo == bookingNo)
				.Select(b => new
				{
					b.BookingId,
					b.LineId,
					b.CustId,
					Tot20 = b.Tot20 ?? 0,
					Tot40 = b.Tot40 ?? 0,
					OutTot20 = b.OutTot20 ?? 0,
					OutTot40 = b.OutTot40 ?? 0
				})
				.FirstOrDefaultAsync();

			if (booking is null)
				return new JsonResult(new { isValid = false });

			// The AJAX check clamps a negative balance to 0. The POST check uses the raw
			// difference instead.
			int remaining20 = Math.Max(0, booking.Tot20 - booking.OutTot20);
			int remaining40 = Math.Max(0, booking.Tot40 - booking.OutTot40);
			bool isCompleted = remaining20 == 0 && remaining40 == 0;

			// Any InTran row tied to the booking switches the POST to strict allotment.
			bool hasBookingAllotments = await _context.InTrans.AnyAsync(t => t.BookingId == booking.BookingId);

			return new JsonResult(new
			{
				isValid = true,
				lineId = booking.LineId,
				custId = booking.CustId,
				remaining20,
				remaining40,
				isCompleted,
				hasBookingAllotments,
				message = isCompleted ? "Booking completed." : ""
			});
		}

		// ==============================
		// GET
		// ==============================

		public async Task<IActionResult> OnGetAsync()
		{
			Entry.OutPassDate = DateTime.Now;
			LoadConfigFlags();
			EnsurePaymentDefaults();
			EnsureMinContainerRows(2);
			await LoadDropdownsAsync();
			return Page();
		}

		// ==============================
		// POST
		// ==============================

		public async Task<IActionResult> OnPostAsync()
		{
			// ✅ ROLE CHECK
			var role = HttpContext.Session.GetString("UserRole") ?? "";
			if (!RolePermission.CanCreate(role)) return Forbid();

			LoadConfigFlags();
			// When the driver master is disabled, any posted driver is discarded instead of being
			// validated.
			if (DisableDriverMaster)
				Entry.DriverId = null;
			else if (Entry.DriverId is null or <= 0)
				ModelState.AddModelError("Entry.DriverId", "Driver selection is required");
			// Clears the vessel and voyage for these movement ids whenever the config flag hides
			// voyage entry on road moves.
			if (HideVoyageOnRoad && new[] { 10, 11 }.Contains(Entry.MoveId))
			{
				Entry.VesselId = null;
				Entry.VoyageNo = null;
			}

			EnsurePaymentDefaults();

			// ✅ VALIDATE
			if (Entry.OutPassDate == null)
			{
				ModelState.AddModelError("", "Outward Date is required");
			}
			else
			{
				// Keeps the chosen date but stamps it with the current time of day, so several
				// passes saved on the same date still sort by save time.
				Entry.OutPassDateTime = Entry.OutPassDate.Value.Date + DateTime.Now.TimeOfDay;
			}

			if (string.IsNullOrWhiteSpace(Entry.VehicleNo))
			{
				ModelState.AddModelError("", "Vehicle No is required");
			}

			if (Entry.LineId <= 0) ModelState.AddModelError("", "Liner is required");
			if (Entry.CustId <= 0) ModelState.AddModelError("", "Customer is required");
			if (Entry.ShipperId <= 0) ModelState.AddModelError("", "Shipper is required");
			if (Entry.TransId <= 0) ModelState.AddModelError("", "Transporter is required");
			if (Entry.PlaceId <= 0) ModelState.AddModelError("", "Place is required");
			if (Entry.DestId <= 0) ModelState.AddModelError("", "Destination is required");
			if (Entry.MoveId <= 0) ModelState.AddModelError("", "Movement is required");

			// Payment is now fully applicable — mode + UPI ref are always validated.
			var mode = Entry.Payment?.PaymentMode?.Trim().ToUpper() ?? "CREDIT";

			// ✅ UPI REFERENCE (always validated now that payment is always applicable)
			if (mode == "UPI")
			{
				if (string.IsNullOrWhiteSpace(Entry.Payment?.UpiReferenceNo))
					ModelState.AddModelError("Entry.Payment.UpiReferenceNo", "UPI Reference Number is required");
			}

			// ✅ CONTAINERS
			var items = Entry.OutTranItems.Where(x => !string.IsNullOrWhiteSpace(x.ContainerNo)).ToList();

			if (items.Count == 0)
			{
				ModelState.AddModelError("", "At least one container is required");
			}

			// ✅ Resolve each container against current yard inventory for the selected liner:
			//   - not in yard or already dispatched -> blocked
			//   - same container entered twice in this request -> blocked

			var selectedTransIds = new HashSet<int>();
			// Keys ignore case, but container numbers are upper-cased before they are stored and
			// looked up.
			var containerToInTranId = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
			foreach (var item in items)
			{
				if (item.SizeTypeId is null)
				{
					ModelState.AddModelError("", $"Size Type required for container {item.ContainerNo}");
					continue;
				}

				item.ContainerNo = item.ContainerNo.Trim().ToUpper();

				// Picks the newest open InTran row for this container under the selected liner. An
				// older open row for the same box is ignored.
				var inTran = await (
					from t in _context.InTrans
					join h in _context.Inwards on t.InPassId equals h.InPassId
					where t.ContainerNo == item.ContainerNo
						&& (t.OutPassId == 0 || t.OutPassId == null)
						&& h.LineId == Entry.LineId
						&& t.InPassId != null
					orderby t.InTranId descending
					select new { t.InTranId, t.InPassId }
				).FirstOrDefaultAsync();

				if (inTran == null)
				{
					ModelState.AddModelError("", $"Container {item.ContainerNo} not available in yard or already dispatched.");
					continue;
				}

				// The same yard row reached twice, whether by a repeated entry or a different case
				// of the same number, is rejected. The first occurrence keeps its mapping.
				if (!selectedTransIds.Add(inTran.InTranId))
				{
					ModelState.AddModelError("", $"Container {item.ContainerNo} entered multiple times.");
					continue;
				}

				item.InPassId = inTran.InPassId.Value;
				containerToInTranId[item.ContainerNo] = inTran.InTranId;
			}

			// Every container error is collected first, so the user sees all of them in one round
			// trip.
			if (!ModelState.IsValid)
			{
				EnsureMinContainerRows(2);
				await LoadDropdownsAsync();

				return Page();
			}

			// ✅ SIZE COUNTS — from the size type entered on each row.
			int in20 = 0, in40 = 0;
			foreach (var it in items)
			{
				// Sizes other than 20 or 40 throw inside GetSizeLength. That exception is not
				// caught in this handler.
				int len = GetSizeLength(it.SizeTypeId!.Value);
				if (len == 20) in20++; else if (len == 40) in40++;
			}

			// ✅ BOOKING validity, liner, allotment and balance checks.
			if (!string.IsNullOrWhiteSpace(Entry.BookingNo))
			{
				var bookingResult = await ValidateBookingOnPostAsync(Entry.BookingNo.Trim(), Entry.LineId,
					containerToInTranId.Values, in20, in40);
				if (!bookingResult.ok)
				{
					ModelState.AddModelError("", bookingResult.message);

					if (bookingResult.message == "Booking completed.")
						BookingAlertMessage = bookingResult.message;

					EnsureMinContainerRows(2);
					await LoadDropdownsAsync();
					return Page();
				}
				else if (bookingResult.wouldComplete)
				{
					BookingAlertMessage = "Booking completed.";
				}
			}

			// ✅ LIFT ON/OFF tariff lookup — no receipt or ledger charge without a tariff for the liner.
			var tariff = await _context.Tariffs.FirstOrDefaultAsync(t => t.LineId == Entry.LineId);
			// Any receipt-bearing mode needs a tariff row for the liner. Only the first matching
			// row is used.
			if (ReceiptRequired && (mode == "CASH" || mode == "UPI" || mode == "CREDIT") && tariff is null)
			{
				ModelState.AddModelError("", "Tariff not defined.");
				EnsureMinContainerRows(2);
				await LoadDropdownsAsync();
				return Page();
			}

			// ✅ LO TARIFF MUST BE NON-ZERO, PER SIZE, for the sizes actually in this outward.
			if (ReceiptRequired && tariff is not null
				&& (mode == "CASH" || mode == "UPI" || mode == "CREDIT")
				&& ((in20 > 0 && tariff.LiftOn20 <= 0) || (in40 > 0 && tariff.LiftOn40 <= 0)))
			{
				var missing = new List<string>();
				if (in20 > 0 && tariff.LiftOn20 <= 0) missing.Add("Lift On 20 Ft");
				if (in40 > 0 && tariff.LiftOn40 <= 0) missing.Add("Lift On 40 Ft");

				ModelState.AddModelError("",
					$"Cannot save outward: {string.Join(" and ", missing)} tariff is zero."
					+ " Update the liner tariff setup first.");
				EnsureMinContainerRows(2);
				await LoadDropdownsAsync();
				return Page();
			}

			// Serialized so the read-MAX + insert pair can't interleave with another BoxOut
			// save for the same new OutPassId.
			using var tx = await _context.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable);

			int newOutPassId;

			try
			{

				// ✅ OUT PASS ID (TABLOCKX: holds the whole table for the read-to-insert window, so no
				// interleaving INSERT can slip in between the MAX read and SaveChanges, even if another
				// BoxOut save runs concurrently in a second tx).
				newOutPassId = (await _context.Outwards.FromSqlRaw("SELECT * FROM Outwards WITH (TABLOCKX)").MaxAsync(x => (int?)x.OutPassId) ?? 0) + 1;

				// ✅ RE-VERIFY (with UPDLOCK) — another concurrent BoxOut request may have claimed
				// one of these InTran rows since the check above.
				foreach (var item in items)
				{
					var inTranId = containerToInTranId[item.ContainerNo];

					// UPDLOCK/ROWLOCK makes this SELECT itself the lock-acquiring read, not a check-then-act gap
					var inTran = await _context.InTrans
						.FromSqlInterpolated($@"SELECT * FROM InTrans WITH (UPDLOCK, ROWLOCK)
                            WHERE InTranId = {inTranId}")
						.SingleOrDefaultAsync();

					if (inTran == null || (inTran.OutPassId != null && inTran.OutPassId != 0))
					{
						// Abort; the catch below rolls the whole transaction back.
						throw new InvalidOperationException(
							$"Container {item.ContainerNo} is already dispatched."
						);
					}

					// Authoritative payload/CBM: PayLoad = Gross - Tare and
					// Cbm straight from the yard's InTran row, overriding any user-typed value.
					item.PayLoad = (inTran.GrossWt ?? 0) - (inTran.TareWt ?? 0);
					// Fallback when gross minus tare is zero or negative, for example when both
					// weights are missing.
					if (item.PayLoad <= 0) item.PayLoad = 25000;
					item.Cbm = inTran.Cbm ?? 28;
				}

				var outward = new Outward
				{
					OutPassId = newOutPassId,
					OutPassDate = Entry.OutPassDateTime,

					VehicleNo = Entry.VehicleNo,
					LineId = Entry.LineId,
					CustId = Entry.CustId,
					ShipperId = Entry.ShipperId,

					TransId = Entry.TransId,
					DriverId = Entry.DriverId > 0 ? Entry.DriverId : null,
					DriverContact = Entry.DriverContact,
					BookingNo = Entry.BookingNo,
					VesselId = Entry.VesselId,
					VoyageNo = Entry.VoyageNo,
					PlaceId = Entry.PlaceId,
					DestId = Entry.DestId,
					MoveId = Entry.MoveId,
					CargoDesc = Entry.CargoDesc,
					PayMode = mode,
					PayRef = mode == "UPI" ? Entry.Payment?.UpiReferenceNo : null,
					DepotId = HttpContext.Session.GetInt32("DepotId"),
					UserCreated = HttpContext.Session.GetString("UserName"),
					UserCreatedOn = DateTime.Now
				};

				_context.Outwards.Add(outward);

				// This first save writes the Outward header inside the transaction, before its
				// OutTran rows are added. It does not commit anything.
				await _context.SaveChangesAsync();// ✅ CONTAINERS

				// Serial numbers run 1, 2, 3 in the order of the non-blank container rows.
				int serial = 1;

				foreach (var item in items)
				{
					var box = new OutTran
					{
						OutPassId = newOutPassId,
						InPassId = item.InPassId,
						ContainerNo = item.ContainerNo,
						Serial = serial,
						SizeTypeId = item.SizeTypeId,
						SealNo = item.SealNo,
						PayLoad = item.PayLoad,
						Cbm = item.Cbm,
						Status = item.Status,
						Remarks = item.Remarks,
						LORate = item.LORate
					};

					_context.OutTrans.Add(box);

					var inTran = await _context.InTrans.FirstOrDefaultAsync(x => x.InTranId == containerToInTranId[item.ContainerNo]);

					if (inTran != null)
					{
						// Stamping OutPassId marks the yard row as dispatched. Later yard lookups
						// skip rows whose OutPassId is neither null nor 0.
						inTran.OutPassId = newOutPassId;
					}

					serial++;
				}

				// Close the latest open, non-cancelled gate token of this vehicle against this outward.
				var boxToken = await _context.BoxTokens.Where(x => x.VehicleNo == Entry.VehicleNo && x.OutPassNo == null && x.IsCancelled == false).OrderByDescending(x => x.EntryOn).FirstOrDefaultAsync();

				if (boxToken != null)
				{
					boxToken.OutPassNo = newOutPassId.ToString();
					boxToken.OutPassOn = Entry.OutPassDateTime;
					boxToken.Status = "COMPLETED";
					boxToken.UserModified = HttpContext.Session.GetString("UserName");
					boxToken.UserModifiedOn = DateTime.Now;
				}

				// Receipt (CASH/UPI): charged per container at the liner's LiftOn for its outward size
				// (20ft vs 40ft), using the user-entered size rows.
				if (ReceiptRequired && tariff is not null && mode is "CASH" or "UPI")
				{
					// The receipt number is MAX(ReceiptId) + 1 and is read inside the same
					// serializable transaction as the pass number.
					int maxRcpt = await _context.Receipts.Select(r => (int?)r.ReceiptId).MaxAsync() ?? 0;
					int newRcptId = maxRcpt + 1;

					// Example: three 20ft containers at LiftOn20 = 1000 give an assessable value
					// of 3000. In this pass, in20 and in40 are never both non-zero when a booking
					// is given.
					decimal assValue = (in20 * tariff.LiftOn20) + (in40 * tariff.LiftOn40);

					var depotState = HttpContext.Session.GetString("State") ?? "";

					string customerState = await _context.Customers.Where(c => c.CustId == Entry.CustId).Select(c => c.State).FirstOrDefaultAsync() ?? "";

					// The sale counts as intra-state only when the session state is set and equals
					// the customer's state, ignoring case and surrounding spaces. Otherwise IGST
					// applies.
					bool intra = !string.IsNullOrWhiteSpace(depotState) && depotState.Trim().Equals(customerState.Trim(), StringComparison.OrdinalIgnoreCase);
					decimal cgstPer = intra ? 9 : 0;
					decimal sgstPer = intra ? 9 : 0;
					decimal igstPer = intra ? 0 : 18;
					// Example, intra-state on 3000: CGST 270 + SGST 270 gives gross 3540.
					// Inter-state: IGST 540 gives the same gross.
					decimal cgstAmt = assValue * cgstPer / 100;
					decimal sgstAmt = assValue * sgstPer / 100;
					decimal igstAmt = assValue * igstPer / 100;
					decimal gross = assValue + cgstAmt + sgstAmt + igstAmt;
					// Nett is rounded to whole rupees with halves going up, and ROff holds the
					// difference. Example: gross 1180.50 gives nett 1181 and ROff 0.50.
					decimal nett = Math.Round(gross, 0, MidpointRounding.AwayFromZero);
					decimal roff = nett - gross;

					_context.Receipts.Add(new Receipt
					{
						ReceiptId = newRcptId,
						ReceiptDate = DateTime.Now,
						MoveType = "OUT",
						PayMode = mode!,
						PayRef = mode == "UPI" ? Entry.Payment?.UpiReferenceNo : null,
						CustId = Entry.CustId,
						Tot20 = in20,
						Tot40 = in40,
						LiftOff20 = tariff.LiftOff20,
						LiftOff40 = tariff.LiftOff40,
						LiftOn20 = tariff.LiftOn20,
						LiftOn40 = tariff.LiftOn40,
						AssValue = assValue,
						CGstPer = cgstPer,
						SGstPer = sgstPer,
						IGstPer = igstPer,
						CGstAmt = cgstAmt,
						SGstAmt = sgstAmt,
						IGstAmt = igstAmt,
						ROff = roff,
						NettAmt = nett,
						InPassId = 0,
						OutPassId = newOutPassId
					});
				}

				// CREDIT: the charge (incl. 18% GST) is posted to the customer's account ledger
				// instead of issuing a receipt.
				if (ReceiptRequired && mode == "CREDIT" && tariff is not null)
				{
					decimal creditAssValue = (in20 * tariff.LiftOn20) + (in40 * tariff.LiftOn40);
					// The ledger debit applies a flat 18% with no state split. Example: 1500 gives
					// 1770. The result is then rounded the same way as a receipt.
					decimal creditGross = creditAssValue * 1.18m;
					decimal creditNett = decimal.Round(creditGross, 0, MidpointRounding.AwayFromZero);

					_context.AccTrans.Add(new AccTran
					{
						TransDate = outward.OutPassDate,
						CustId = outward.CustId,
						Description = $"Outward charges - Pass #{newOutPassId}",
						Reference = $"OUT-{newOutPassId}",
						Debit = creditNett,
						Credit = 0
					});
				}

				// ✅ Flush outward + containers + gate token + receipt into the open
				// transaction; everything commits together or rolls back together below.
				await _context.SaveChangesAsync();
				await tx.CommitAsync();
			}
			catch (Exception)
			{
				// Nothing from the header, containers, token or charge is kept when any step
				// fails, including a container found already dispatched in the re-check.
				await tx.RollbackAsync();

				ModelState.AddModelError("", "Failed to save outward entry.");

				EnsureMinContainerRows(2);
				await LoadDropdownsAsync();

				return Page();
			}

			// =====================================

			// =====================================
			// EDI QUEUE (build message only). Runs after the commit, so any problem is
			// reported as a warning and never rolls back the saved outward.
			// =====================================
			try
			{
				// Everything from here runs after commit. A failure only sets a warning, and the
				// saved pass stands.
				var line = await _context.Liners
					.AsNoTracking()
					.FirstOrDefaultAsync(l => l.LineId == Entry.LineId);

				LinerEdi? edi = null;

				// Liners without an AuthorId fall back to "GENERIC", which the CMA check below
				// rejects.
				var ediCode = line?.AuthorId ?? "GENERIC";

				if (line is not null && line.IsLinerEdi)
				{
					edi = await _context.LinerEdis
						.AsNoTracking()
						.FirstOrDefaultAsync(l => l.LineId == Entry.LineId);

					if (edi is null)
					{
						TempData["Warning"] =
							"EDI Configuration missing! This liner requires EDI.";

						// The outward is already committed: back to the list with the warning only.
						return RedirectToPage("Index");
					}
				}

				foreach (var itm in items)
				{
					var cNo = itm.ContainerNo.Trim().ToUpper();
					var ts = DateTime.Now.ToString("yyyyMMddHHmmssfff");

					// Reads back the committed pass through the view, one container at a time, to
					// get the data the EDI message needs.
					var pass = await _context.V_Outwards
						.AsNoTracking()
						.FirstOrDefaultAsync(o =>
							o.OutPassId == newOutPassId &&
							o.ContainerNo == cNo
						);

					Console.WriteLine(pass == null
						? $"V_Outwards NOT FOUND : OutPassId={newOutPassId}, Container={cNo}"
						: $"V_Outwards FOUND : OutPassId={newOutPassId}, Container={cNo}"
					);

					// Only liners flagged for EDI get a CODECO message queued; CMA is the only
					// provider supported so far.
					if (pass != null && line is not null && line.IsLinerEdi)
					{
						// The first non-CMA container stops the loop. No messages are queued for
						// the remaining containers.
						if (ediCode != "CMA")
						{
							TempData["Warning"] = "EDI provider not supported yet : " + ediCode;
							break;
						}

						var ediMessage = EdiBuilder.BuildCodecoOutward(
							pass,
							edi,
							ts
						);

						System.Console.WriteLine(
							$"newOutPassId = {newOutPassId}"
						);
						System.Console.WriteLine(
							$"Container = {cNo}"
						);

						_context.EdiQueues.Add(
							new EdiQueue
							{
								OutPassId =
									newOutPassId,

								ContainerNo = cNo,

								MessageType =
									"OUTWARD",

								MessageContent =
									ediMessage,

								CreatedDate =
									DateTime.Now
							});
					}
				}

				// Saves any EDI rows queued above. This runs outside the committed transaction.
				await _context.SaveChangesAsync();
				Console.WriteLine("Queue saved.");
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());

				TempData["Warning"] = ex.Message;
			}

			TempData["Success"] = "Outward entry saved successfully.";
			// Carries the completion alert across the redirect, because page properties do not
			// survive it.
			if (BookingAlertMessage == "Booking completed.")
				TempData["BookingCompleted"] = "Booking completed.";
			return RedirectToPage("Index");
		}

		private int GetSizeLength(int sizeTypeId)
		{
			// Size length (20 or 40) read from the size type's InLength text.
			string inLength = _context.SizeAndTypes.Where(x => x.SizetypeId == sizeTypeId).Select(x => x.InLength).FirstOrDefault()!;

			if (string.IsNullOrWhiteSpace(inLength))
				throw new Exception($"Invalid SizeTypeId : {sizeTypeId}");

			inLength = inLength.Trim().ToUpper();

			// Checks "20" before "40", so text that contains both counts as 20.
			if (inLength.Contains("20"))
				return 20;
			if (inLength.Contains("40"))
				return 40;

			throw new Exception("Unknown container size : " + inLength);
		}

		private async Task<(bool ok, string message, bool wouldComplete)> ValidateBookingOnPostAsync(string bookingNo, int selectedLineId,
			IEnumerable<int> inTranIds, int total20, int total40)
		{
			// Booking must exist, be within its date, match the liner and still have balance.
			var booking = await _context.V_Bookings.AsNoTracking()
				.Where(b => b.BookingNo == bookingNo)
				.Select(b => new { b.BookingId, b.LineId, Tot20 = b.Tot20 ?? 0, Tot40 = b.Tot40 ?? 0, b.BookingDate,
					OutTot20 = b.OutTot20 ?? 0,
					OutTot40 = b.OutTot40 ?? 0 })
				.FirstOrDefaultAsync();

			if (booking is null)
				return (false, "Invalid booking number.", false);

			// The booking is valid through the end of its BookingDate. From the next day it counts
			// as expired.
			if (DateTime.Today > booking.BookingDate.Date)
				return (false, "Booking validity expired.", false);

			if (selectedLineId != booking.LineId)
				return (false, "Selected liner does not match the booking liner.", false);

			int remaining20 = booking.Tot20 - booking.OutTot20;
			int remaining40 = booking.Tot40 - booking.OutTot40;

			// When the balance is zero or negative for both sizes, the booking is treated as
			// completed and no further outward is accepted.
			if (remaining20 <= 0 && remaining40 <= 0)
				return (false, "Booking completed.", false);

			// Strict allotment: if this booking already has any InTrans rows
			// matched to it, only those exact containers may be outwarded against it.
			// No-booking or booking-with-no-allotments remains a normal ad-hoc outward by design.
			var selectedTransIds = inTranIds.Distinct().ToList();

			bool hasAnyAllotment = await _context.InTrans.AnyAsync(t => t.BookingId == booking.BookingId);
			if (hasAnyAllotment)
			{
				var allottedCount = await _context.InTrans
					.CountAsync(t => selectedTransIds.Contains(t.InTranId)
						&& t.BookingId == booking.BookingId
						&& (t.OutPassId == null || t.OutPassId == 0));

				// Every selected row must be an open row allotted to this booking. A single
				// outside container rejects the whole pass.
				if (allottedCount != selectedTransIds.Count)
				{
					return (false, "This booking has allotted containers. Only those exact container numbers are allowed for outward.", false);
				}
			}

			if (total20 > remaining20)
				return (false, $"20ft booking limit exceeded. Balance: {Math.Max(0, remaining20)}", false);

			if (total40 > remaining40)
				return (false, $"40ft booking limit exceeded. Balance: {Math.Max(0, remaining40)}", false);

			// These checks run after the balance checks, so an over-limit request reports the
			// balance message first.
			if (total20 > 0 && total40 > 0)
				return (false, "Cannot mix 20FT and 40FT containers in one transaction.", false);

			if (total40 > 1)
				return (false, "Only one 40FT container allowed per outward.", false);

			// True when this save fills the booking's last outstanding slots.
			bool wouldComplete = (total20 == remaining20) && (total40 == remaining40);
			return (true, "", wouldComplete);
		}

		private async Task LoadDropdownsAsync()
		{
			Entry.LineList = new SelectList(await _context.Liners.ToListAsync(), "LineId", "LineName");
			Entry.CustomerList = new SelectList(await _context.Customers.ToListAsync(), "CustId", "CustName");
			Entry.ShipperList = new SelectList(await _context.Shippers.ToListAsync(), "ShipperId", "ShipperName");

			var movementList = await _context.Movements.Where(m => m.MoveType == "OUT").ToListAsync();

			Entry.MovementTypeList = new SelectList(movementList, "MoveId", "MoveName");

			Entry.PlaceList = new SelectList(await _context.Places.ToListAsync(), "PlaceId", "PlaceName");
			Entry.DestinationList = new SelectList(await _context.Destinations.ToListAsync(), "DestId", "DestName");
			Entry.TransporterList = new SelectList(await _context.Transporters.ToListAsync(), "TransId", "TransName");
			Entry.VesselList = new SelectList(await _context.Vessels.ToListAsync(), "VesselId", "VesselName");
			var voyageList = await _context.VesselVoys.ToListAsync();
			Entry.VoyageList = new SelectList(voyageList, "VoyageNo", "VoyageNo");
			Entry.DriverList = new SelectList(await _context.Drivers.ToListAsync(), "DriverId", "DriverName");
		}
	}
}
