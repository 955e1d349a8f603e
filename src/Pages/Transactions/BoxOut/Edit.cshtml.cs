/*
 * Serves the Razor page that edits an outward box pass: GET loads the pass, its container rows and
 * any existing receipt into `Entry`, and POST validates the posted form and writes it back. POST
 * computes the payment mode, counts the stored containers by length, and checks the liner tariff
 * before it opens a serializable transaction. Inside that transaction it updates the pass and may
 * add a receipt for cash or UPI, add, update or remove a credit accounting row, and reset matching
 * EDI queue rows. Every path that re-renders the page first calls `LoadDropdownsAsync`, because
 * the select lists are not posted back.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Common.Security;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Pages.ViewModels;
using ZenbeRio.Services;
using System.Data;

namespace ZenbeRio.Pages.Transactions.BoxOut {
    /// <summary>
    /// Both handlers read the user role from session, refuse with Forbid when
    /// `RolePermission.CanEdit` rejects it, and then load the per-depot config flags.
    /// </summary>
    public class EditModel : PageModel {
        private readonly ZenbeRioDbContext _context;
        private readonly IRemeConfigService _remeConfig;

        public EditModel(ZenbeRioDbContext context, IRemeConfigService remeConfig) {
            _context = context;
            _remeConfig = remeConfig;
            // Created here so GET can assign into it directly; on POST, model binding fills it
            // from the form.
            Entry = new OutwardEntryViewModel();
        }

        public bool ReceiptRequired { get; private set; }
        public bool AllowManualVoyage { get; private set; }
        public bool HideVoyageOnRoad { get; private set; }
        public bool DisableDriverMaster { get; private set; }

        /// <summary>
        /// Each flag is looked up under OUTWARD/BoxOut for the session's DepotId. That id is null
        /// when the session has none, and it is passed through unchanged.
        /// </summary>
        private void LoadConfigFlags() {
            var depotId = HttpContext.Session.GetInt32("DepotId");
            ReceiptRequired = _remeConfig.IsEnabled("OUTWARD", "BoxOut", "ReceiptRequired", depotId);
            AllowManualVoyage = _remeConfig.IsEnabled("OUTWARD", "BoxOut", "AllowManualVoyage", depotId);
            HideVoyageOnRoad = _remeConfig.IsEnabled("OUTWARD", "BoxOut", "HideVoyageOnRoad", depotId);
            DisableDriverMaster = _remeConfig.IsEnabled("OUTWARD", "BoxOut", "DisableDriverMaster", depotId);
        }

        /// <summary>
        /// On GET this holds the existing receipt's pay mode, or CREDIT when the pass has no
        /// receipt.
        /// </summary>
        [BindProperty]
        public string OrgPayMode { get; set; }

        [BindProperty]
        public OutwardEntryViewModel Entry { get; set; }

        /// <summary>
        /// Loads the pass with its container rows and each row's size/type so the size text can be
        /// shown. It returns NotFound when no pass has this id.
        /// </summary>
        public async Task<IActionResult> OnGetAsync(int id) {
            var role = HttpContext.Session.GetString("UserRole") ?? "";
            if (!RolePermission.CanEdit(role)) {
                return Forbid();
            }

            LoadConfigFlags();

            var outward = await _context.Outwards
                .Include(o => o.OutTranItems)
                .ThenInclude(t => t.SizeAndType) // Eagerly load the related SizeAndType
                .FirstOrDefaultAsync(o => o.OutPassId == id);

            if (outward == null)
                return NotFound();

            // Map DB -> ViewModel
            Entry.OutPassId = outward.OutPassId;
            Entry.OutPassDate = outward.OutPassDate;
            Entry.TokenNo = outward.TokenNo;
            Entry.BookingNo = outward.BookingNo;
            Entry.BookedAt = outward.BookedAt;
            Entry.LineId = outward.LineId;
            Entry.CustId = outward.CustId;
            Entry.ShipperId = outward.ShipperId;
            Entry.MoveId = outward.MoveId;
            Entry.PlaceId = outward.PlaceId;
            Entry.DestId = outward.DestId;
            Entry.VesselId = outward.VesselId;
            Entry.VoyageNo = outward.VoyageNo;
            Entry.TransId = outward.TransId;
            Entry.VehicleNo = outward.VehicleNo;
            Entry.DriverContact = outward.DriverContact;
            // A pass with no driver shows as 0, which the view treats as nothing selected.
            Entry.DriverId = outward.DriverId ?? 0;
            Entry.CargoDesc = outward.CargoDesc;

            // Map Line Items
            var sizes = await _context.SizeAndTypes.ToListAsync();
            // Rows are ordered by Serial and copied into fresh objects. SizeType is null when a
            // row has no size/type loaded.
            Entry.OutTranItems = outward.OutTranItems.OrderBy(t => t.Serial).Select(t => new OutTran {
                OutTranId = t.OutTranId,
                OutPassId = t.OutPassId,
                Serial = t.Serial,
                ContainerNo = t.ContainerNo,
                SizeTypeId = t.SizeTypeId,
                SizeType = (t.SizeAndType?.SizeType),
                PayLoad = t.PayLoad,
                Cbm = t.Cbm,
                SealNo = t.SealNo,
                Remarks = t.Remarks,
                InPassId = t.InPassId // Preserve the original link
            }).ToList();

            // Pads the list to at least two rows, numbered after the existing ones. A pass with
            // one container gets one blank row with Serial 2.
            while (Entry.OutTranItems.Count < 2) {
                Entry.OutTranItems.Add(new OutTran { Serial = Entry.OutTranItems.Count + 1 });
            }

            var receipt = await _context.Receipts
                .Where(r => r.OutPassId == outward.OutPassId)
                .Select(r => new { r.ReceiptId, r.PayMode })
                .FirstOrDefaultAsync();
            var receiptExists = receipt != null;

            // A pass that already has a receipt keeps that receipt's mode.
            OrgPayMode = receipt?.PayMode ?? "CREDIT";

            // The payment panel counts as applicable only while no receipt exists, since an
            // existing receipt fixes the mode.
            Entry.Payment = new PaymentPanelViewModel {
                PaymentMode = OrgPayMode,
                IsApplicable = !receiptExists
            };

            await LoadDropdownsAsync();
            return Page();
        }

        /// <summary>
        /// Validation errors collected before the transaction starts return the page with dropdowns
        /// reloaded, and nothing is saved.
        /// </summary>
        public async Task<IActionResult> OnPostAsync(int id) {
            var role = HttpContext.Session.GetString("UserRole") ?? "";
            if (!RolePermission.CanEdit(role)) {
                return Forbid();
            }

            LoadConfigFlags();

            var outward = await _context.Outwards
                .Include(o => o.OutTranItems)
                .FirstOrDefaultAsync(o => o.OutPassId == id);

            if (outward == null) {
                return NotFound();
            }


            // Sync LineId from Entry for validation
            Entry.LineId = outward.LineId;
            // LineId always comes from the stored pass, so a posted line is ignored. The date
            // falls back to the stored one when none is posted.
            Entry.OutPassDateTime = Entry.OutPassDate ?? outward.OutPassDate;

            var customerExists = await _context.Customers.AnyAsync(c => c.CustId == Entry.CustId);

            if (!customerExists) {
                ModelState.AddModelError("Entry.CustId", "Invalid Customer selected.");
            }

            var receipt = await _context.Receipts
            .FirstOrDefaultAsync(r => r.OutPassId == outward.OutPassId);
            var receiptExists = receipt != null;

            // Precedence is the existing receipt's mode, then the posted mode, then the stored
            // mode, then CREDIT, trimmed and upper-cased. With no receipt and a posted " upi ",
            // payMode is "UPI", and a reference number becomes required.
            var payMode = (receipt?.PayMode ?? Entry.Payment?.PaymentMode ?? outward.PayMode ?? "CREDIT")?.Trim().ToUpper();

            if (!receiptExists && payMode == "UPI") {
                if (string.IsNullOrWhiteSpace(Entry.Payment?.UpiReferenceNo)) {
                    ModelState.AddModelError("Entry.Payment.UpiReferenceNo", "UPI Reference Number is required.");
                }
            }

            // The mode whitelist applies only when receipts are required and none exists yet.
            if (ReceiptRequired && !receiptExists && payMode is not ("CASH" or "UPI" or "CREDIT")) {
                ModelState.AddModelError("Entry.Payment.PaymentMode", "Invalid payment mode selected.");
            }

            // When the driver master is disabled, any posted driver is discarded. Otherwise a
            // positive DriverId is mandatory.
            if (DisableDriverMaster) {
                Entry.DriverId = null;
            } else if (!Entry.DriverId.HasValue || Entry.DriverId.Value <= 0) {
                ModelState.AddModelError("Entry.DriverId", "Driver selection is required");
            }

            // For move ids 10 or 11 under this flag, vessel and voyage are cleared before
            // validation finishes and before saving.
            if (HideVoyageOnRoad && new[] {10, 11}.Contains(Entry.MoveId)) {
                Entry.VesselId = null;
                Entry.VoyageNo = null;
            }

            // Restore container and seal numbers in Entry from the stored container rows
            foreach (var dbItem in outward.OutTranItems) {
                var uiItem = Entry.OutTranItems.FirstOrDefault(x => x.OutTranId == dbItem.OutTranId);
                if (uiItem != null) {
                    uiItem.ContainerNo = dbItem.ContainerNo;
                    uiItem.SealNo = dbItem.SealNo;
                }
            }

            if (!ModelState.IsValid) {
                await LoadDropdownsAsync();
                return Page();
            }

            // Calculate 20ft and 40ft containers
            int totalTwenty = 0;
            int totalForty = 0;
            // Counts come from the container rows stored in the database, not from the posted
            // rows. Each row is joined to its size/type by SizeTypeId.
            var inLengths = await _context.OutTrans
            .Join(_context.SizeAndTypes,
            item => item.SizeTypeId,
            size => size.SizetypeId,
            (item, size) => new { item, size })
            .Where(h => h.item.OutPassId == outward.OutPassId)
            .Select(h => h.size.InLength).ToListAsync();

            foreach (var inLength in inLengths) {
                // "20" is tested first, so a length containing both "20" and "40" counts as
                // twenty. A null length counts in neither total.
                if (inLength?.Contains("20") == true) {
                    totalTwenty++;
                } else if (inLength?.Contains("40") == true) {
                    totalForty++;
                }
            }

            // Calculate tariffs
            var tariff = await _context.Tariffs
            .FirstOrDefaultAsync(t => t.LineId == outward.LineId);

            // While receipts are required and none exists, a liner with no tariff row blocks the
            // save for any accepted mode.
            if (ReceiptRequired && !receiptExists &&
                (payMode == "CASH" || payMode == "UPI" || payMode == "CREDIT") &&
                tariff == null) {

                ModelState.AddModelError("", "Tariff not defined.");
                await LoadDropdownsAsync();
                return Page();
            }

            if (ReceiptRequired && !receiptExists &&
                tariff != null &&
                (payMode == "CASH" || payMode == "UPI" || payMode == "CREDIT")) {

                // A zero rate blocks only the sizes actually present. With two 20 ft containers,
                // no 40 ft containers and LiftOn40 = 0, the check passes.
                if ((totalTwenty > 0 && tariff.LiftOn20 <= 0) || (totalForty > 0 && tariff.LiftOn40 <= 0)) {
                    var missing = new System.Collections.Generic.List<string>();
                    if (totalTwenty > 0 && tariff.LiftOn20 <= 0) missing.Add("Lift On 20 Ft");
                    if (totalForty > 0 && tariff.LiftOn40 <= 0) missing.Add("Lift On 40 Ft");

                    ModelState.AddModelError("", $"Cannot save outward: {string.Join(" and ", missing)} tariff is zero. Update the liner tariff setup first.");
                    await LoadDropdownsAsync();
                    return Page();
                }
            }

            // An early return before CommitAsync disposes the transaction. Since SaveChangesAsync
            // has not run by then, the field assignments made on the tracked pass are not written.
            using var transaction = await _context.Database.BeginTransactionAsync(IsolationLevel.Serializable);

            // Update fields
            outward.OutPassDate = Entry.OutPassDateTime;

            outward.TokenNo = Entry.TokenNo;
            outward.BookingNo = Entry.BookingNo;
            outward.BookedAt = Entry.BookedAt;
            outward.CustId = Entry.CustId;
            outward.ShipperId = Entry.ShipperId;

            // The place is checked inside the transaction, after some fields are already assigned.
            // Returning here leaves those assignments unsaved.
            var placeExists = await _context.Places.AnyAsync(p => p.PlaceId == Entry.PlaceId);

            if (!placeExists) {
                ModelState.AddModelError("PlaceId", "Invalid Place selected.");
                await LoadDropdownsAsync();
                return Page();
            }

            // Update fields only if user selected something valid (not 0)
            if (Entry.PlaceId != 0) {
                outward.PlaceId = Entry.PlaceId;
            }

            if (Entry.DestId != 0) {
                outward.DestId = Entry.DestId;
            }

            if (Entry.VesselId != 0) {
                outward.VesselId = Entry.VesselId;
            }

            if (Entry.TransId != 0) {
                outward.TransId = Entry.TransId;
            }

            // Assigned unconditionally, so a DriverId nulled above clears the stored driver.
            outward.DriverId = Entry.DriverId;

            if (Entry.MoveId != 0) {
                outward.MoveId = Entry.MoveId;
            }

            outward.VesselId = Entry.VesselId;
            outward.VoyageNo = Entry.VoyageNo;
            outward.DriverContact = Entry.DriverContact;
            outward.CargoDesc = Entry.CargoDesc;
            outward.PayMode = payMode;
            // UPI keeps the existing receipt's reference when there is one, and otherwise takes
            // the posted reference. Any other mode clears PayRef.
            outward.PayRef = (payMode == "UPI") ? (receipt?.PayRef ?? Entry.Payment?.UpiReferenceNo) : null;
            outward.UserModified = HttpContext.Session.GetString("UserName");
            outward.UserModifiedOn = DateTime.Now;

            // Keeps an existing receipt's customer in line with the edited pass.
            if (receipt != null) {
                receipt.CustId = Entry.CustId;
            }

            // Update existing container records with user-edited Remarks
            foreach (var dbItem in outward.OutTranItems) {
                var uiItem = Entry.OutTranItems.FirstOrDefault(x => x.OutTranId == dbItem.OutTranId);
                if (uiItem != null) {
                    dbItem.Remarks = uiItem.Remarks;
                }
            }

            // Generate Receipt for CASH or UPI
            if (ReceiptRequired && !receiptExists && tariff != null && (payMode == "CASH" || payMode == "UPI")) {
                // The new id is the highest existing ReceiptId plus one, so an empty table yields
                // 1.
                var nextReceiptId = await _context.Receipts.MaxAsync(r => (int?)r.ReceiptId) ?? 0;
                // The assessable value is the count of each length times its lift-on rate. For
                // example, 2 × 1500 plus 1 × 2500 gives 5500.
                var assValue = (totalTwenty * tariff.LiftOn20) + (totalForty * tariff.LiftOn40);

                var stateCode = HttpContext.Session.GetString("State") ?? "";
                var customerState = await _context.Customers
                    .Where(c => c.CustId == outward.CustId)
                    .Select(c => c.State)
                    .FirstOrDefaultAsync() ?? "";

                // Intra-state requires a non-blank session State that equals the customer's State,
                // ignoring case and surrounding spaces. A blank session state always falls to
                // IGST.
                var isIntraState =
                    !string.IsNullOrWhiteSpace(stateCode) &&
                    stateCode.Trim().Equals(customerState.Trim(), StringComparison.OrdinalIgnoreCase);

                decimal cgstPer = isIntraState ? 9m : 0m; 
                decimal sgstPer = isIntraState ? 9m : 0m;
                decimal igstPer = isIntraState ? 0m : 18m;

                // For 5500 intra-state, CGST and SGST are 495 each. Inter-state, IGST is 990.
                // Either way the total is 6490.
                decimal cgstAmt = (assValue * cgstPer) / 100m;
                decimal sgstAmt = (assValue * sgstPer) / 100m;
                decimal igstAmt = (assValue * igstPer) / 100m;

                decimal gstTotal = assValue + cgstAmt + sgstAmt + igstAmt;

                // The net is rounded to whole units with midpoints away from zero, and ROff stores
                // the difference. For 1234.50 inter-state, the total is 1456.71, the net is 1457
                // and ROff is 0.29.
                decimal netAmt = Math.Round(gstTotal, 0, MidpointRounding.AwayFromZero);
                decimal roff = netAmt - gstTotal;

                _context.Receipts.Add(new Receipt {
                    ReceiptId = nextReceiptId + 1,
                    ReceiptDate = DateTime.Now,
                    MoveType = "OUT",
                    PayMode = payMode,
                    PayRef = (payMode == "UPI") ? Entry.Payment?.UpiReferenceNo : null,
                    CustId = outward.CustId,
                    Tot20 = totalTwenty,
                    Tot40 = totalForty,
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
                    NettAmt = netAmt,
                    InPassId = 0,
                    OutPassId = outward.OutPassId,
                });
            }

            // Accounting transaction for credit
            var acctran = await _context.AccTrans.FirstOrDefaultAsync(x => x.Reference == $"OUT-{outward.OutPassId}");
            // Unlike the receipt branch, this branch does not test for an existing receipt. When
            // the mode is not CREDIT, or receipts are not required, or there is no tariff, any
            // existing row is removed instead.
            if (ReceiptRequired && payMode == "CREDIT" && tariff != null) {

                var chargeAmount =
                    (totalTwenty * tariff.LiftOn20) +
                    (totalForty * tariff.LiftOn40);
                // The debit is the charge plus 18%, rounded to whole units. A charge of 5500 gives
                // 6490.
                var chargeAmountGstIncluded = Math.Round(chargeAmount * 1.18m, 0, MidpointRounding.AwayFromZero);

                if (acctran == null) {
                    acctran = new AccTran {
                        Reference = $"OUT-{outward.OutPassId}",
                    };
                }

                acctran.TransDate = outward.OutPassDate;
                acctran.CustId = outward.CustId;
                acctran.Description = $"Outward charges - Pass #{outward.OutPassId}";
                acctran.Debit = chargeAmountGstIncluded;
                acctran.Credit = 0;

                // TransId 0 marks the newly built row, which must be added to the context. A row
                // found by the lookup is already tracked and is updated in place.
                if (acctran.TransId == 0) {
                    _context.AccTrans.Add(acctran);
                }
            } else if (acctran != null) {
                _context.AccTrans.Remove(acctran);
            }

            // This one save writes the pass, its container remarks, the receipt and the accounting
            // row together inside the transaction.
            await _context.SaveChangesAsync();

            var line = await _context.Liners.AsNoTracking().FirstOrDefaultAsync(x => x.LineId == outward.LineId);
            // For EDI liners, each container's newest unsent OUTWARD queue row is relinked to this
            // pass and its retry state is reset. Containers with no such row are skipped.
            if (line != null && line.IsLinerEdi) {
                foreach (var item in outward.OutTranItems) {
                    var ediItem = await _context.EdiQueues
                        .Where(x => x.ContainerNo == item.ContainerNo
                            && x.MessageType == "OUTWARD"
                            && !x.IsSent)
                        .OrderByDescending(x => x.Id)
                        .FirstOrDefaultAsync();

                    if (ediItem != null) {
                        ediItem.OutPassId = outward.OutPassId;
                        ediItem.LastError = null;
                        ediItem.RetryCount = 0;
                        ediItem.SentDate = null;
                    }
                }
                // The second save runs in the same transaction, so the commit below makes both
                // saves durable together.
                await _context.SaveChangesAsync();
            }

            await transaction.CommitAsync();

            // TempData keeps the message across the redirect to Index.
            TempData["Success"] = "Outward entry updated successfully.";
            return RedirectToPage("Index");
        }

        /// <summary>
        /// Only the place, destination and vessel lists preselect the current Entry value. The
        /// voyage list uses VoyageNo as both value and text.
        /// </summary>
        private async Task LoadDropdownsAsync() {
            Entry.LineList = new SelectList(await _context.Liners.ToListAsync(), "LineId", "LineName");
            Entry.CustomerList = new SelectList(await _context.Customers.ToListAsync(), "CustId", "CustName");
            Entry.ShipperList = new SelectList(await _context.Shippers.ToListAsync(), "ShipperId", "ShipperName");
            Entry.MovementTypeList = new SelectList(await _context.Movements.Where(m => m.MoveType == "OUT").ToListAsync(), "MoveId", "MoveName");
            Entry.PlaceList = new SelectList(await _context.Places.ToListAsync(), "PlaceId", "PlaceName", Entry.PlaceId);
            Entry.TransporterList = new SelectList(await _context.Transporters.ToListAsync(), "TransId", "TransName");
            Entry.DestinationList = new SelectList(await _context.Destinations.ToListAsync(), "DestId", "DestName", Entry.DestId);
            Entry.VesselList = new SelectList(await _context.Vessels.ToListAsync(), "VesselId", "VesselName", Entry.VesselId);
            Entry.VoyageList = new SelectList(await _context.VesselVoys.ToListAsync(), "VoyageNo", "VoyageNo");
            Entry.DriverList = new SelectList(
                await _context.Drivers.ToListAsync(),
                "DriverId",
                "DriverName");

        }
    }
}
