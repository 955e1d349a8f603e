/*
 * Lets a user with edit rights change an existing inward container pass and its container rows,
 * then re-price lift-off charges with GST and keep a receipt and an account entry in step with the
 * change. GET loads the pass and refuses it once any row has gone outward. It then binds the pass,
 * the payment panel state and at least two rows, and fills the dropdowns. POST repeats the role
 * and outward checks and validates driver, voyage, payment and size rules. It prices the saved
 * rows against the line's tariff and writes the header, rows, an optional new receipt and the
 * account entry in one serializable transaction. Depot config flags steer both handlers, and each
 * return that re-renders the page first calls LoadDropdownsAsync.
 */
using Microsoft.AspNetCore.Http;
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
using System.Linq;
using System.Text;

namespace ZenbeRio.Pages.Transactions.BoxIn
{
    public class EditModel : PageModel
    {
        /// <summary>
        /// Tracked context shared by both handlers and the helpers; entities loaded through it in
        /// POST are saved by the single SaveChangesAsync call.
        /// </summary>
        private readonly ZenbeRioDbContext _context;
        /// <summary>
        /// Source of the per-depot feature flags read by LoadConfigFlags.
        /// </summary>
        private readonly IRemeConfigService _remeConfig;

        public EditModel(ZenbeRioDbContext context,
                        IRemeConfigService remeConfig)
        {
            _context = context;
            _remeConfig = remeConfig;   // ✅ assign here
            // Gives Entry a value before either handler runs; GET replaces it with the loaded
            // pass, and POST gets the posted values through binding.
            Entry = new InwardEntryViewModel();
        }

        [BindProperty]
        public InwardEntryViewModel Entry { get; set; }
        /// <summary>
        /// Set in GET from the stored pay mode and bound again on POST, where it is the fallback
        /// when the posted payment mode is blank.
        /// </summary>
        [BindProperty]
        public string? OrgPayMode { get; set; }

        /// <summary>
        /// These four flags are set only by LoadConfigFlags, so each handler must call it before
        /// reading them or rendering the page.
        /// </summary>
        public bool ReceiptRequired { get; private set; }
        public bool AllowManualVoyage { get; private set; }
        public bool HideVoyageOnRoad { get; private set; }
        public bool DisableDriverMaster { get; private set; }

        private void LoadConfigFlags()
        {
            // The depot comes from session and may be null; it is passed unchanged to every flag
            // lookup.
            int? depotId = HttpContext.Session.GetInt32("DepotId");

            ReceiptRequired = _remeConfig.IsEnabled("INWARD", "BoxIn", "ReceiptRequired", depotId);
            AllowManualVoyage = _remeConfig.IsEnabled("INWARD", "BoxIn", "AllowManualVoyage", depotId);
            HideVoyageOnRoad = _remeConfig.IsEnabled("INWARD", "BoxIn", "HideVoyageOnRoad", depotId);
            DisableDriverMaster = _remeConfig.IsEnabled("INWARD", "BoxIn", "DisableDriverMaster", depotId);
        }

        // =======================
        // GET – Load Existing Data
        // =======================
        public async Task<IActionResult> OnGetAsync(int id)
        {
            // ---------------- Security ----------------
            var userRole = HttpContext.Session.GetString("UserRole") ?? "";
            // A missing session role becomes an empty string, and RolePermission decides whether
            // that role may edit.
            if (!RolePermission.CanEdit(userRole))
            {
                return Forbid();
            }
            // Flags are loaded before any Page result so the view and the later checks see the
            // depot's settings.
            LoadConfigFlags();

            // ---------------- LOAD INWARD FIRST ----------------
            var inward = await _context.Inwards
                .FirstOrDefaultAsync(i => i.InPassId == id);

            if (inward == null)
                return NotFound();

            // ---------------- OUTWARD CHECK ----------------
            var anyOutward = await _context.InTrans
                .AnyAsync(t => t.InPassId == id &&
                               t.OutPassId != null &&
                               t.OutPassId != 0);

            // A row blocks editing only when its OutPassId is neither null nor 0; the warning goes
            // through TempData so it survives the redirect.
            if (anyOutward)
            {
                TempData["Warning"] = "This inward entry cannot be edited because one or more containers are already outward.";
                return RedirectToPage("Index");
            }

            // ---------------- LOAD CHILD ROWS ----------------
            var items = await _context.InTrans
                .Where(t => t.InPassId == id)
                .OrderBy(t => t.Serial)
                .ToListAsync();

            // ---------------- BIND ENTRY MODEL ----------------
            Entry = new InwardEntryViewModel
            {
                InPassId = inward.InPassId,
                InPassDate = inward.InPassDate,
                InPassTime = inward.InPassDate.TimeOfDay,
                TokenNo = inward.TokenNo,

                LineId = (int)inward.LineId,
                CustId = (int)inward.CustId,
                ShipperId = (int)inward.ShipperId,
                MoveId = inward.MoveId,
                PlaceId = (int)inward.PlaceId,

                VesselId = inward.VesselId,
                VoyageNo = inward.VoyageNo,
                TransId = (int)inward.TransId,
                VehicleNo = inward.VehicleNo,
                DriverContact = inward.DriverContact,
                DriverId = inward.DriverId,

                CargoDesc = inward.CargoDesc,
                BLNo = inward.BLNo,
                DoNumber = inward.DoNumber,
                DoDate = inward.DoDate,

                DepotId = inward.DepotId,

                InTranItems = items
            };
            // Keeps the stored mode, possibly null, so a blank mode on POST can fall back to it.
            OrgPayMode = inward.PayMode;

            // ---------------- PAYMENT PANEL ----------------
            Entry.Payment = new PaymentPanelViewModel
            {
                PaymentMode = inward.PayMode ?? "CREDIT",
                UpiReferenceNo = inward.PayRef
            };

            // ---------------- CHECK RECEIPT ----------------
            var existingReceipt = await _context.Receipts
                .Where(r => r.InPassId == inward.InPassId)
                .Select(r => new { r.ReceiptId })
                .FirstOrDefaultAsync();

            bool receiptExists = existingReceipt != null;
            // The payment panel is editable only while no receipt is linked to this pass.
            Entry.Payment.IsApplicable = !receiptExists;

            // ---------------- UI DEFAULTS ----------------
            while (Entry.InTranItems.Count < 2)
            {
                // Pads to two rows for the form; with one saved row, one blank row is added. Blank
                // rows have InTranId 0, so POST never stores them.
                Entry.InTranItems.Add(new InTran());
            }

            // ---------------- LOAD DROPDOWNS ----------------
            await LoadDropdownsAsync();

            // An empty key shows the message in the page summary rather than beside a field.
            if (receiptExists)
            {
                ModelState.AddModelError(
                    "",
                    "Receipt already generated. Payment details cannot be modified.");
            }

            return Page();
        }

        // =======================
        // POST – Update Logic
        // =======================
        public async Task<IActionResult> OnPostAsync()
        {
            var userRole = HttpContext.Session.GetString("UserRole") ?? "";
            // The role and outward checks are repeated because a POST can arrive without passing
            // through GET.
            if (!RolePermission.CanEdit(userRole))
            {
                return Forbid();
            }
            LoadConfigFlags();

            // The pass id comes from the posted Entry, not from the route.
            int id = Entry.InPassId;
            var anyOutward = await _context.InTrans
                .AnyAsync(t => t.InPassId == id &&
                               t.OutPassId != null &&
                               t.OutPassId != 0);

            if (anyOutward)
            {
                TempData["Warning"] = "This inward entry cannot be edited because one or more containers are already outward.";
                return RedirectToPage("Index");
            }
            // ---------- DRIVER VALIDATION ----------
            if (DisableDriverMaster)
            {
                // With the driver master disabled, any posted driver is discarded and null is
                // saved.
                Entry.DriverId = null;   // ignore dropdown
            }
            else if (Entry.DriverId == null || Entry.DriverId <= 0)
            {
                // Otherwise a driver id that is null, 0 or negative is rejected.
                ModelState.AddModelError(
                    "Entry.DriverId",
                    "Driver selection is required");
            }
            // =====================================================
            // 1️⃣ VALIDATION
            // =====================================================

            if (HideVoyageOnRoad && new[] { 1, 2, 6 }.Contains(Entry.MoveId))
            {
                // When the flag is on and MoveId is 1, 2 or 6, vessel and voyage are cleared so no
                // posted value for them is saved.
                Entry.VesselId = null;
                Entry.VoyageNo = null;
            }
            if (Entry.Payment != null &&
                string.IsNullOrWhiteSpace(Entry.Payment.PaymentMode))
            {
                // A blank posted mode falls back to the mode loaded in GET, or CREDIT if that was
                // null.
                Entry.Payment.PaymentMode = OrgPayMode ?? "CREDIT";
            }

            // Loaded tracked, so the customer change made to it inside the transaction is saved
            // with everything else.
            var existingReceipt = await _context.Receipts
                .FirstOrDefaultAsync(r => r.InPassId == id);

            bool receiptExists = existingReceipt != null;
            // An existing receipt's mode overrides the posted one; either way the mode is trimmed
            // and upper-cased, so " upi " becomes "UPI", and null becomes CREDIT.
            var newPayMode = receiptExists
                ? (existingReceipt.PayMode?.Trim().ToUpper() ?? "CREDIT")
                : (Entry.Payment?.PaymentMode?.Trim().ToUpper() ?? "CREDIT");
            if (receiptExists)
            {
                // Payment mode cannot be changed after Receipt
                Entry.Payment ??= new PaymentPanelViewModel();

                // The posted mode and reference are overwritten with the receipt's values, so they
                // cannot change after a receipt exists.
                Entry.Payment.PaymentMode = newPayMode;
                Entry.Payment.UpiReferenceNo = existingReceipt.PayRef;
            }
            if (newPayMode == "UPI")
            {
                // A UPI mode needs a non-blank reference, whether it was posted or taken from the
                // receipt.
                if (string.IsNullOrWhiteSpace(Entry.Payment?.UpiReferenceNo))
                {
                    ModelState.AddModelError(
                        "Entry.Payment.UpiReferenceNo",
                        "UPI Reference Number is required");
                }
            }
            foreach (var row in Entry.InTranItems)
            {
                if (!string.IsNullOrWhiteSpace(row.ContainerNo))
                {
                    // Only rows with a container number need a size type; blank rows are ignored.
                    if (!row.SizeTypeId.HasValue)
                    {
                        ModelState.AddModelError(
                            "",
                            $"Size Type is required for container {row.ContainerNo}");
                    }
                }
            }
            // Field errors stop the post here, before the pass is loaded or anything is priced.
            if (!ModelState.IsValid)
            {
                await LoadDropdownsAsync();
                return Page();
            }
            var inward = await _context.Inwards
                .FirstOrDefaultAsync(i => i.InPassId == id);

            // The pass may have been deleted since the form was loaded.
            if (inward == null) return NotFound();
            // ===============================
            // SIZE LOGIC VALIDATION
            // ===============================

            int total20 = 0;
            int total40 = 0;

            foreach (var item in Entry.InTranItems)
            {
                // Only saved rows are counted, as only they are updated below: a container typed
                // into a blank row is not stored, so it is not charged either.
                if (item.InTranId > 0 && !string.IsNullOrWhiteSpace(item.ContainerNo))
                {
                    // The null-forgiving access holds only because the earlier loop added a model
                    // error for any named container without SizeTypeId and returned before
                    // reaching here. GetSizeLength throws on an unknown id or a size text
                    // containing neither 20 nor 40; that is shown as a validation message.
                    int size;
                    try
                    {
                        size = GetSizeLength(item.SizeTypeId!.Value);
                    }
                    catch (Exception ex)
                    {
                        ModelState.AddModelError("", ex.Message);
                        await LoadDropdownsAsync();
                        return Page();
                    }

                    // GetSizeLength returns only 20 or 40, so every counted row lands in one of
                    // the two totals.
                    if (size == 20) total20++;
                    else if (size == 40) total40++;
                }
            }


            // Allowed mixes are up to two 20 Ft rows or one 40 Ft row. Two 20s pass, while a 20
            // with a 40, or two 40s, fail.
            if (total20 > 2 || total40 > 1 || (total20 > 0 && total40 > 0))
            {
                ModelState.AddModelError("",
                    "One inward pass allows a maximum of either 2 x 20 Ft containers or 1 x 40 Ft container. 20 Ft and 40 Ft containers cannot be mixed.");

                // Restores the two-row minimum in case the posted list came back shorter.
                while (Entry.InTranItems.Count < 2)
                {
                    Entry.InTranItems.Add(new InTran());
                }

                await LoadDropdownsAsync();
                return Page();

            }
            var tariff = await _context.Tariffs
            .FirstOrDefaultAsync(t => t.LineId == Entry.LineId);

            // Charges cannot be priced without a tariff for the chosen line.
            if (tariff == null)
            {
                ModelState.AddModelError("", "Tariff not defined for this Line");
                await LoadDropdownsAsync();
                return Page();

            }
            // Fail fast: do not save inward charges when tariff rate is missing
            var missingRates = new List<string>();
            // A rate is checked only for a size actually present; only 20 Ft rows with a zero
            // LiftOff40 still pass.
            if (total20 > 0 && tariff.LiftOff20 <= 0) missingRates.Add("Lift Off 20 Ft");
            if (total40 > 0 && tariff.LiftOff40 <= 0) missingRates.Add("Lift Off 40 Ft");
            if (missingRates.Count > 0)
            {
                var missingCharges = string.Join(" and ", missingRates);
                ModelState.AddModelError("",
                    $"Cannot save inward: {missingCharges} tariff is zero. Update the liner tariff setup first.");
                await LoadDropdownsAsync();
                return Page();
            }

            // =====================================================
            // 3️⃣ CALCULATE CHARGES
            // =====================================================

            var total20LiftOff = total20 * tariff.LiftOff20;
            var total40LiftOff = total40 * tariff.LiftOff40;

            // Only lift-off is charged. For example, two 20 Ft rows at a LiftOff20 of 1500 give
            // 3000.
            decimal assessableValue = total20LiftOff + total40LiftOff;

            // ================= GST LOGIC =================

            var depotState = HttpContext.Session.GetString("State") ?? "";

            // Read without tracking because only the state is needed; a missing customer gives an
            // empty state.
            var customer = await _context.Customers
                .AsNoTracking()
                .FirstOrDefaultAsync(c => c.CustId == Entry.CustId);

            var customerState = customer?.State ?? "";

            // States are compared trimmed and case-insensitively, so "Kerala " matches "kerala";
            // two empty states also compare equal.
            bool isIntraState =
                depotState.Trim()
                .Equals(customerState.Trim(), StringComparison.OrdinalIgnoreCase);

            decimal cgstPer = 0;
            decimal sgstPer = 0;
            decimal igstPer = 0;

            decimal cgstAmt = 0;
            decimal sgstAmt = 0;
            decimal igstAmt = 0;

            if (isIntraState)
            {
                // Depot State = Customer State → CGST + SGST
                cgstPer = 9;
                sgstPer = 9;

                // With an assessable value of 3000 this gives 270 CGST and 270 SGST.
                cgstAmt = assessableValue * 0.09m;
                sgstAmt = assessableValue * 0.09m;
            }
            else
            {
                // Different State → IGST
                igstPer = 18;
                // With an assessable value of 3000 this gives 540 IGST.
                igstAmt = assessableValue * 0.18m;
            }

            // NettAmt = Assessable + All Taxes + Round Off
            decimal nettAmt = assessableValue
                        + cgstAmt
                        + sgstAmt
                        + igstAmt;

            // Round to nearest rupee (0.5 or above → higher, below 0.5 → lower)
            decimal roundedNettAmt = Math.Round(nettAmt, 0, MidpointRounding.AwayFromZero);
            // The difference is stored on the receipt. 3540.50 rounds to 3541 with ROff 0.50, and
            // 3540.40 rounds to 3540 with ROff -0.40.
            decimal roundOff = roundedNettAmt - nettAmt;
            nettAmt = roundedNettAmt;

            // Stays null unless a new receipt is to be created.
            int? newReceiptNo = null;
            // =====================================================
            // 4️⃣ TRANSACTION (TRUE ROLLBACK SAFE)
            // =====================================================
            using var tx = await _context.Database
               .BeginTransactionAsync(IsolationLevel.Serializable);

            // The serializable transaction covers the receipt-number read and every write; any
            // exception rolls all of it back.
            try
            {
                // =====================================================
                // 4️⃣ NEW RECEIPT NUMBER (ONLY IF PAYMODE NEW)
                // =====================================================

                if (!receiptExists &&
                    (newPayMode == "CASH" || newPayMode == "UPI"))
                {
                    var lastReceipt = await _context.Receipts
                        .OrderByDescending(r => r.ReceiptId)
                        .Select(r => r.ReceiptId)
                        .FirstOrDefaultAsync();

                    // The next number is the highest ReceiptId plus one; an empty table yields
                    // default 0, which gives 1. Only CASH and UPI get a receipt, and only when
                    // none exists yet.
                    newReceiptNo = lastReceipt == 0 ? 1 : lastReceipt + 1;
                }
                // =====================================
                // UPDATE INWARD HEADER
                // =====================================

                inward.LineId = Entry.LineId;
                // InPassDate, TokenNo and DepotId are not copied back, so an edit never changes
                // them.
                inward.CustId = Entry.CustId;
                inward.ShipperId = Entry.ShipperId;

                inward.MoveId = Entry.MoveId;
                inward.PlaceId = Entry.PlaceId;

                inward.VesselId = Entry.VesselId;
                inward.VoyageNo = Entry.VoyageNo;

                inward.TransId = Entry.TransId;
                inward.VehicleNo = Entry.VehicleNo;
                inward.DriverContact = Entry.DriverContact;
                inward.DriverId = Entry.DriverId;

                inward.CargoDesc = Entry.CargoDesc;
                inward.BLNo = Entry.BLNo;
                inward.DoNumber = Entry.DoNumber;
                inward.DoDate = Entry.DoDate;

                inward.PayMode = newPayMode;
                // A reference is kept only for UPI; other modes clear it.
                inward.PayRef = newPayMode == "UPI"
                    ? Entry.Payment?.UpiReferenceNo
                    : null;

                inward.UserModified =
                    HttpContext.Session.GetString("UserName");

                // Records local server time along with the session user name.
                inward.UserModifiedOn = DateTime.Now;

                if (existingReceipt != null)
                {
                    // An existing receipt follows the new customer, but its amounts are not
                    // recomputed.
                    existingReceipt.CustId = Entry.CustId;
                }

                var existingTrans = await _context.InTrans
                .Where(t => t.InPassId == inward.InPassId)
                .ToListAsync();

                // Only saved rows with a container number are matched. A duplicate InTranId in the
                // post makes ToDictionary throw, which the catch turns into a rollback and a popup
                // message.
                var incomingRows = 
                Entry.InTranItems
                    .Where(x => x.InTranId > 0 &&
                    !string.IsNullOrWhiteSpace(x.ContainerNo))
                    .ToDictionary(x => x.InTranId);

                foreach (var item in existingTrans)
                {
                    // Existing rows missing from the post stay as they are; rows are never added
                    // or deleted here, and ContainerNo itself is not copied.
                    if (incomingRows.TryGetValue(item.InTranId, out var incoming))
                    {
                        item.SizeTypeId = incoming.SizeTypeId;
                        item.GrossWt = incoming.GrossWt;
                        item.TareWt = incoming.TareWt;
                        item.Cbm = incoming.Cbm;
                        item.MfgMonth = incoming.MfgMonth;
                        item.MfgYear = incoming.MfgYear;
                        item.Grade = incoming.Grade;
                        item.WashTypeId = incoming.WashTypeId;
                        item.Location = incoming.Location;
                        item.Remarks = incoming.Remarks;
                    }
                }
                if (newReceiptNo != null)
                {
                    // Stores the counts, all four tariff rates, the tax split and the rounded
                    // total; the lift-on rates are recorded even though they are not charged.
                    var receipt = new Receipt
                    {
                        ReceiptId = newReceiptNo.Value,
                        ReceiptDate = DateTime.Now,
                        MoveType = "IN",

                        CustId = Entry.CustId,

                        Tot20 = total20,
                        Tot40 = total40,

                        LiftOff20 = tariff.LiftOff20,
                        LiftOff40 = tariff.LiftOff40,

                        LiftOn20 = tariff.LiftOn20,
                        LiftOn40 = tariff.LiftOn40,

                        AssValue = assessableValue,

                        CGstPer = cgstPer,
                        SGstPer = sgstPer,
                        IGstPer = igstPer,

                        CGstAmt = cgstAmt,
                        SGstAmt = sgstAmt,
                        IGstAmt = igstAmt,

                        ROff = roundOff,
                        NettAmt = nettAmt,

                        PayMode = newPayMode,
                        PayRef = newPayMode == "UPI"
                                    ? Entry.Payment?.UpiReferenceNo
                                    : null,

                        InPassId = inward.InPassId,
                        OutPassId = 0
                    };

                    _context.Receipts.Add(receipt);
                }

                // The account entry for a pass is found by its "IN-" plus pass id reference.
                var acc = await _context.AccTrans
              .FirstOrDefaultAsync(x =>
                 x.Reference == $"IN-{inward.InPassId}");
                // A debit entry exists only when receipts are required and the mode is CREDIT; in
                // any other case an existing entry is removed.
                if (ReceiptRequired && newPayMode == "CREDIT")
                {
                    if (acc == null)
                    {
                        acc = new AccTran
                        {
                            Reference = $"IN-{inward.InPassId}"
                        };
                    }
                    acc.TransDate = inward.InPassDate;
                    acc.CustId = Entry.CustId;

                    acc.Description =
                        $"Inward charges - Pass #{inward.InPassId}";

                    acc.Debit = nettAmt;
                    acc.Credit = 0;
                    // A TransId of 0 marks an entity not yet stored, so only then is it added; a
                    // loaded entry is updated through change tracking.
                    if (acc.TransId == 0)
                    {
                        _context.AccTrans.Add(acc);
                    }
                }
                else
                {
                    if (acc != null)
                    {
                        _context.AccTrans.Remove(acc);
                    }
                }

                // All header, row, receipt and account changes are written in this one call inside
                // the transaction.
                await _context.SaveChangesAsync();

                await tx.CommitAsync();
                TempData["Success"] = "Record updated successfully.";
                return RedirectToPage("Index");
            }
            catch (Exception ex)
            {
                // The rollback undoes every write, and the error text is shown as a popup on the
                // same page.
                await tx.RollbackAsync();
                await LoadDropdownsAsync();
                ViewData["PopupMessage"] = "Error updating record: " + ex.Message;
                return Page();
            }
        }


        /// <summary>
        /// Maps a size type to 20 or 40 by searching its InLength text. A missing or blank text
        /// throws, "20" is tested before "40" so text holding both gives 20, and text holding
        /// neither throws.
        /// </summary>
        private int GetSizeLength(int sizeTypeId)
        {
            var inLength = _context.SizeAndTypes
                .Where(x => x.SizetypeId == sizeTypeId)
                .Select(x => x.InLength)
                .FirstOrDefault();

            if (string.IsNullOrWhiteSpace(inLength))
                throw new Exception($"Invalid SizeTypeId : {sizeTypeId}");

            inLength = inLength.Trim().ToUpper();

            if (inLength.Contains("20"))
                return 20;

            if (inLength.Contains("40"))
                return 40;

            throw new Exception("Unknown container size : " + inLength);
        }

        // =======================
        // Dropdown Loader
        // =======================
        private async Task LoadDropdownsAsync()
        {
            // Each list is loaded in full from its table and keyed by id with a display name.
            Entry.LineList = new SelectList(
                await _context.Liners.ToListAsync(),
                "LineId",
                "LineName");

            Entry.CustomerList = new SelectList(
                await _context.Customers.ToListAsync(),
                "CustId",
                "CustName");

            Entry.ShipperList = new SelectList(
                await _context.Shippers.ToListAsync(),
                "ShipperId",
                "ShipperName");

            // Only movements of type IN are offered for an inward pass.
            Entry.MovementTypeList = new SelectList(
                await _context.Movements
                    .Where(m => m.MoveType == "IN")   // ⭐ IMPORTANT
                    .ToListAsync(),
                "MoveId",
                "MoveName");

            Entry.PlaceList = new SelectList(
                await _context.Places.ToListAsync(),
                "PlaceId",
                "PlaceName");

            Entry.TransporterList = new SelectList(
                await _context.Transporters.ToListAsync(),
                "TransId",
                "TransName");

            Entry.VesselList = new SelectList(
                await _context.Vessels.ToListAsync(),
                "VesselId",
                "VesselName");
            // Voyage numbers serve as both the value and the display text.
            Entry.VoyageList = new SelectList(
                await _context.VesselVoys.ToListAsync(), "VoyageNo", "VoyageNo");

            // DRIVER DROPDOWN
            Entry.DriverList = new SelectList(
                await _context.Drivers.ToListAsync(),
                "DriverId",
                "DriverName");

            // ⭐ SIZE TYPE
            Entry.SizeTypeList = new SelectList(
                await _context.SizeAndTypes.ToListAsync(),
                "SizetypeId",
                "SizeType");

            // Fills the wash type options used on each container row.
            Entry.WashTypeList = new SelectList(
                await _context.WashTypes.ToListAsync(),
                "WashTypeId",
                "WashTypeName");
        }
    }
}
