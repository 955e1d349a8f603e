/*
 * Backs a Razor page that records containers arriving at a depot on one inward pass, together with
 * the lift-off charge and tax for that pass. GET checks the session role, fills in defaults and
 * loads the dropdown lists. POST runs the checks in a fixed order: required fields, duplicate and
 * in-stock containers, pass capacity, pending surveys, then tariff. It then works out the charges.
 * Inside one serializable transaction it writes the pass, its container rows, the survey links,
 * the status rows and either a receipt or a receivable entry. After the commit it queues EDI
 * messages, and a failure there only raises a warning. Both handlers share the bound `Entry` model
 * and the config flags, which `LoadConfigFlags` reloads from the session depot on each request.
 */
using ZenbeRio.Pages.Services;
using ClosedXML;
using ZenbeRio.Common;
using System;
namespace ZenbeRio.Pages.Transactions.BoxIn
{
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Storage;
    using ZenbeRio.Common.Filters;
    using ZenbeRio.Data;
    using ZenbeRio.Pages.ViewModels;
    using ZenbeRio.Data.Tables;
    using ZenbeRio.Data.Views;
    using ZenbeRio.Common.Security;
    using ZenbeRio.Services;
    [TransactionExceptionFilter]
    public class CreateModel : PageModel
    {
        /// <summary>
        /// Request-scoped database context. Queries, inserts and the explicit transaction in
        /// OnPostAsync all run on this one instance.
        /// </summary>
        private readonly ZenbeRioDbContext _context;
        /// <summary>
        /// Per-depot feature switches. They are read by module, page and flag name in
        /// LoadConfigFlags.
        /// </summary>
        private readonly IRemeConfigService _remeConfig;

        /// <summary>
        /// Sets up Entry and PendingSurveys so the page can render before any binding or survey
        /// query has filled them.
        /// </summary>
        public CreateModel(ZenbeRioDbContext context, IRemeConfigService remeConfig)
        {
            _context = context;
            _remeConfig = remeConfig;
            Entry = new InwardEntryViewModel();
            PendingSurveys = new List<SurveyHeader>();
        }
        /// <summary>
        /// The three permission flags are set only in OnGetAsync. OnPostAsync checks the role
        /// directly and leaves them false.
        /// </summary>
        public bool CanCreate { get; private set; }
        public bool CanEdit { get; private set; }
        public bool CanDelete { get; private set; }
        public bool ReceiptRequired { get; private set; }
        public bool AllowManualVoyage { get; private set; }
        public bool HideVoyageOnRoad { get; private set; }
        public bool DisableDriverMaster { get; private set; }
        /// <summary>
        /// Reads the depot id from the session, which may be null, and resolves the four page flags
        /// for it. Both handlers call this before they read any flag, because the flags are not
        /// kept between requests.
        /// </summary>
        private void LoadConfigFlags()
        {
            var depotId = HttpContext.Session.GetInt32("DepotId");
            ReceiptRequired = _remeConfig.IsEnabled("INWARD", "BoxIn", "ReceiptRequired", depotId);
            AllowManualVoyage = _remeConfig.IsEnabled("INWARD", "BoxIn", "AllowManualVoyage", depotId);
            HideVoyageOnRoad = _remeConfig.IsEnabled("INWARD", "BoxIn", "HideVoyageOnRoad", depotId);
            DisableDriverMaster = _remeConfig.IsEnabled("INWARD", "BoxIn", "DisableDriverMaster", depotId);
        }

        /// <summary>
        /// Posted form model holding the header fields, payment panel and container rows. The
        /// dropdown lists inside it are not posted back, so each page re-render must reload them.
        /// </summary>
        [BindProperty]
        public InwardEntryViewModel Entry { get; set; }
        /// <summary>
        /// Empty on the first post. When completed surveys are found, the page is returned without
        /// saving so the user can pick a value. Only "Yes" (ignoring case) links the surveys on the
        /// next post, and any other non-empty value saves without linking.
        /// </summary>
        [BindProperty]
        public string? SurveyMatchDecision { get; set; }
        public List<SurveyHeader> PendingSurveys { get; set; }
        /// <summary>
        /// Pads the container grid with blank rows up to `min` so the form always shows at least
        /// that many. Existing rows are never removed. With 0 rows and min 2 it adds two rows, and
        /// with 3 rows it adds nothing.
        /// </summary>
        private void EnsureMinContainerRows(int min = 2)
        {
            Entry.InTranItems ??= new List<InTran>();

            while (Entry.InTranItems.Count < min)
                Entry.InTranItems.Add(new InTran());
        }
        /// <summary>
        /// Payment is always marked applicable. A blank mode falls back to CREDIT, so the later
        /// code never sees an empty mode.
        /// </summary>
        private void EnsurePaymentDefaults()
        {
            Entry.Payment ??= new PaymentPanelViewModel();
            Entry.Payment.IsApplicable = true;

            if (string.IsNullOrWhiteSpace(Entry.Payment.PaymentMode))
                Entry.Payment.PaymentMode = "CREDIT";
        }

        /// <summary>
        /// Initial page load. Users without create rights go to the login page. Everyone else gets
        /// the current date and time, the config flags, the payment defaults, two blank container
        /// rows and the lookup lists.
        /// </summary>
        public async Task<IActionResult> OnGetAsync()
        {
            // A missing session role becomes an empty string, so the permission checks always get
            // a non-null value.
            var role = HttpContext.Session.GetString("UserRole") ?? "";
            CanCreate = RolePermission.CanCreate(role);
            CanEdit = RolePermission.CanEdit(role);
            CanDelete = RolePermission.CanDelete(role);

            if (!CanCreate)
                return RedirectToPage("/LoginPage/Index");

            Entry.InPassDate = DateTime.Today;
            Entry.InPassTime = DateTime.Now.TimeOfDay;
            LoadConfigFlags();
            EnsurePaymentDefaults();
            EnsureMinContainerRows(2);
            await LoadDropdownsAsync();

            return Page();
        }
        /// <summary>
        /// Save handler. Validation failures return the same page with errors. Any path that
        /// reaches the transaction and succeeds redirects to Index.
        /// </summary>
        public async Task<IActionResult> OnPostAsync()
        {
            var role = HttpContext.Session.GetString("UserRole") ?? "";

            #region RBAC VALIDATION
            // Here a user without create rights gets a Forbid result rather than the login
            // redirect used by GET.
            if (!RolePermission.CanCreate(role))
                return Forbid();
            LoadConfigFlags();
            // The flags are copied into locals so the values used inside the transaction match
            // those checked here.
            bool receiptRequired = ReceiptRequired;
            bool driverDisabled = DisableDriverMaster;
            if (driverDisabled)
            {
                // When the driver master is disabled, any posted driver is dropped and the driver
                // is no longer required.
                Entry.DriverId = null; // force null

            }
            else
            {
                // existing validation
                if (!Entry.DriverId.HasValue || Entry.DriverId <= 0)
                    ModelState.AddModelError("Entry.DriverId", "Driver selection is required");
            }
            #endregion
            // For these movement ids, when the flag is on, vessel and voyage are cleared so they
            // are never saved on the pass.
            if (HideVoyageOnRoad && (Entry.MoveId == 1 || Entry.MoveId == 2 || Entry.MoveId == 6))
            {
                Entry.VesselId = null;
                Entry.VoyageNo = null;
            }        

            EnsurePaymentDefaults();
            #region CHECK VALIDATION
            // The date and time are posted as separate fields and joined here. For example, a date
            // at midnight plus a 14:30 time gives that day at 14:30. If either part is missing,
            // InPassDateTime keeps its posted value, which may be null and then fails the next
            // check.
            if (Entry.InPassDate != null && Entry.InPassTime != null)
            {
                Entry.InPassDateTime =
                    Entry.InPassDate.Value.Date + Entry.InPassTime.Value;
            }

            if (Entry.InPassDateTime == null)
                ModelState.AddModelError("", "In Pass Date & Time is required");
            if (string.IsNullOrWhiteSpace(Entry.VehicleNo))
                ModelState.AddModelError("", "Vehicle No is required");

            if (Entry.LineId <= 0)
                ModelState.AddModelError("", "Liner is required");

            if (Entry.CustId <= 0)
                ModelState.AddModelError("", "Customer is required");
            if (Entry.TransId <= 0)
                ModelState.AddModelError("", "Transporter is required");

            if (Entry.PlaceId <= 0)
                ModelState.AddModelError("", "Place is required");

            if (Entry.MoveId <= 0)
                ModelState.AddModelError("", "Movement is required");
            // The mode is trimmed and uppercased once, and that form is used for the UPI check,
            // the saved pass, the receipt choice and the receivable entry. " upi " becomes "UPI"
            // and therefore needs a reference number.
            var paymentMode = (Entry.Payment?.PaymentMode ?? "CREDIT").Trim().ToUpper();

            if (paymentMode == "UPI")
            {
                if (string.IsNullOrWhiteSpace(Entry.Payment?.UpiReferenceNo))
                    ModelState.AddModelError("Entry.Payment.UpiReferenceNo",
                        "UPI Reference Number is required");
            }




            Entry.InTranItems ??= new();

            // Rows with a blank container number are treated as unused grid rows and ignored
            // everywhere below.
            var validRows = Entry.InTranItems
                .Where(x => !string.IsNullOrWhiteSpace(x.ContainerNo))
                .ToList();

            if (validRows.Count == 0)
                ModelState.AddModelError("", "At least one container is required");

            foreach (var row in validRows)
            {
                if (row.SizeTypeId == null)
                    ModelState.AddModelError("", $"Size Type required for container {row.ContainerNo}");
            }
            // Container numbers are trimmed and uppercased before the duplicate checks, the survey
            // lookups and the saved rows, so " abcu1 " and "ABCU1" count as the same box.
            var cnos = validRows
          .Select(x => x.ContainerNo.Trim().ToUpper())
          .ToList();

            // The list is compared with its distinct count to reject the same container twice on
            // one pass. Two rows both holding "ABCU1" give a count of 2 against a distinct count
            // of 1.
            if (cnos.Count != cnos.Distinct(StringComparer.OrdinalIgnoreCase).Count())
            {
                ModelState.AddModelError("",
                    "The same container cannot be entered more than once.");
            }


            // ✅ Duplicate container alert (Inward only if current stock exists)
            bool duplicateContainerExists = await _context.InTrans
                .AnyAsync(t =>
                    cnos.Contains(t.ContainerNo) &&
                    (
                        t.OutPassId == 0 ||
                        t.OutPassId == null
                    ));

            // This check returns through TempData rather than ModelState, so it shows even when
            // the field validation has also failed.
            if (duplicateContainerExists)
            {
                TempData["Error"] = "One or more containers are already inside depot. Outward must be completed before inward.";
                EnsureMinContainerRows(2);
                await LoadDropdownsAsync();
                return Page();
            }



            // All field errors gathered above are reported together here. Size types are known to
            // be non-null past this point, which GetSizeLength depends on.
            if (!ModelState.IsValid)
            {
                EnsureMinContainerRows(2);
                await LoadDropdownsAsync();
                return Page();
            }
            #endregion

            // ==========================
            // PASS CAPACITY VALIDATION
            // ==========================
            int total20 = 0;
            int total40 = 0;

            foreach (var row in validRows)
            {
                // Each row's size type is looked up in the database. An unknown or unclassifiable
                // size throws from GetSizeLength and leaves this handler as an exception, not as a
                // validation message.
                int length = GetSizeLength(row.SizeTypeId.Value);

                if (length == 20)
                    total20++;
                else if (length == 40)
                    total40++;
            }

            // Allowed loads are one or two 20 ft containers, or one 40 ft container. Three 20s
            // fail the first test, two 40s fail the second, and one 20 with one 40 fail the mixing
            // test.
            if (total20 > 2 || total40 > 1 || (total20 > 0 && total40 > 0))
            {
                ModelState.AddModelError("",
                    "One inward pass allows a maximum of either 2 x 20 Ft containers or 1 x 40 Ft container. 20 Ft and 40 Ft containers cannot be mixed.");
                EnsureMinContainerRows(2);
                await LoadDropdownsAsync();
                return Page();
            }



            #region 🔥 SURVEY VALIDATION (BEFORE SAVE)
            // Completed surveys not yet tied to a pass are loaded without tracking, newest first,
            // only for display. They are queried again with tracking when they are linked.
            PendingSurveys = await _context.SurveyHeaders
                .AsNoTracking()
                .Where(x => cnos.Contains(x.ContainerNo)
                         && x.Status == "Completed"
                         && x.InPassId == null)
                .OrderByDescending(x => x.SurveyDate)
                .ToListAsync();

            if (PendingSurveys.Count > 0 &&
                string.IsNullOrWhiteSpace(SurveyMatchDecision))
            {
                EnsureMinContainerRows(2);
                await LoadDropdownsAsync();
                return Page();
            }
            #endregion

            #region TARIFF
            // The first tariff row for the selected liner supplies the per-container lift-off
            // rates.
            var tariff = await _context.Tariffs
                .AsNoTracking()
                .FirstOrDefaultAsync(t => t.LineId == Entry.LineId);
            if (tariff == null)
            {
                ModelState.AddModelError("", "Tariff not defined");
                await LoadDropdownsAsync();
                return Page();
            }

            // A zero or negative rate blocks the save only for a size that is actually on the
            // pass. Two 20s with LiftOff20 of 0 give "Lift Off 20 Ft tariff is zero". If both
            // sizes were present, both names would be joined with "and".
            if ((total20 > 0 && tariff.LiftOff20 <= 0) ||
                (total40 > 0 && tariff.LiftOff40 <= 0))
            {
                var missing = new List<string>();

                if (total20 > 0 && tariff.LiftOff20 <= 0)
                    missing.Add("Lift Off 20 Ft");

                if (total40 > 0 && tariff.LiftOff40 <= 0)
                    missing.Add("Lift Off 40 Ft");

                ModelState.AddModelError("",
                    $"Cannot save inward: {string.Join(" and ", missing)} tariff is zero. Update the liner tariff setup first.");

                EnsureMinContainerRows(2);
                await LoadDropdownsAsync();
                return Page();
            }

            // The assessable value is the container count times the rate for each size. Two 20s at
            // 1000 give 2000.
            decimal liftOffTotal = (total20 * tariff.LiftOff20) +
                                   (total40 * tariff.LiftOff40);

            // ==========================
            // TAX LOGIC
            // ==========================
            var userState = HttpContext.Session.GetString("State") ?? "";

            // A missing customer leaves its state empty, so the pass is taxed as interstate.
            var customer = await _context.Customers
                .AsNoTracking()
                .FirstOrDefaultAsync(c => c.CustId == Entry.CustId);

            var customerState = customer?.State ?? "";

            // Same-state requires a non-empty session state that matches the customer state after
            // trimming and ignoring case.
            bool isSameState =
                !string.IsNullOrWhiteSpace(userState) &&
                userState.Trim().Equals(customerState.Trim(),
                    StringComparison.OrdinalIgnoreCase);

            decimal cgstPer = 0, sgstPer = 0, igstPer = 0;
            decimal cgstAmt = 0, sgstAmt = 0, igstAmt = 0;

            // Same state splits 18% into 9% + 9%, and otherwise the full 18% goes to one line. For
            // example, one 20 at 1234.5 interstate gives tax 222.21, raw total 1456.71, rounded
            // total 1457 and round-off 0.29.
            if (isSameState)
            {
                cgstPer = 9;
                sgstPer = 9;

                cgstAmt = liftOffTotal * 0.09m;
                sgstAmt = liftOffTotal * 0.09m;
            }
            else
            {
                igstPer = 18;
                igstAmt = liftOffTotal * 0.18m;
            }

            decimal rawTotal = liftOffTotal + cgstAmt + sgstAmt + igstAmt;
            // Rounds to whole units with halves going away from zero, and keeps the difference as
            // the round-off amount.
            decimal roundedTotal = Math.Round(rawTotal, 0, MidpointRounding.AwayFromZero);
            decimal roundOff = roundedTotal - rawTotal;
            #endregion

            #region SEQUENCE GENERATION
            // Serializable isolation covers the repeated stock check and the max-plus-one id
            // reads, so both see a stable view until the commit.
            using var tx = await _context.Database
                .BeginTransactionAsync(System.Data.IsolationLevel.Serializable);

            try
            {
                int newInPassId;

                // The in-stock test is run again inside the transaction. A failure here throws and
                // lands in the outer catch, which rolls back.
                bool alreadyExists = await _context.InTrans
                .AnyAsync(t =>
                    cnos.Contains(t.ContainerNo) &&
                    (
                        t.OutPassId == 0 ||
                        t.OutPassId == null
                    ));

                if (alreadyExists)
                    throw new InvalidOperationException(
                        "One or more containers are already in stock.");



                // The next pass id is the current maximum plus one, and an empty table gives 1.
                newInPassId = await _context.Inwards.MaxAsync(x => (int?)x.InPassId) ?? 0;
                newInPassId += 1;

                int? receiptId = null;

                if (receiptRequired)
                {
                    // The receipt id is reserved only when receipts are enabled. It is used only
                    // if the payment mode later leads to a receipt.
                    int maxReceiptId = await _context.Receipts.MaxAsync(x => (int?)x.ReceiptId) ?? 0;
                    receiptId = maxReceiptId + 1;
                }
                if (driverDisabled)
                {
                    Entry.DriverId = null;
                }
                var inward = new Inward
                {
                    InPassId = newInPassId,
                    InPassDate = Entry.InPassDateTime.Value,
                    LineId = Entry.LineId,
                    CustId = Entry.CustId,
                    ShipperId = Entry.ShipperId,
                    MoveId = Entry.MoveId,
                    PlaceId = Entry.PlaceId,
                    VesselId = Entry.VesselId,
                    VoyageNo = Entry.VoyageNo,
                    TransId = Entry.TransId,
                    VehicleNo = Entry.VehicleNo,
                    DriverContact = Entry.DriverContact,
                    DriverId = Entry.DriverId,
                    CargoDesc = Entry.CargoDesc,
                    BLNo = Entry.BLNo,
                    DoNumber = Entry.DoNumber,
                    DoDate = Entry.DoDate,
                    PayMode = paymentMode,
                    PayRef = paymentMode == "UPI" ? Entry.Payment?.UpiReferenceNo : null,
                    DepotId  = HttpContext.Session.GetInt32("DepotId"),
                    UserCreated = HttpContext.Session.GetString("UserName"),
                    UserCreatedOn = DateTime.Now
                };

                // Header and container rows share newInPassId and are tracked together until the
                // first save.
                _context.Inwards.Add(inward);

                var inTrans = new List<InTran>();
                // Serial numbers start at 1 and follow the order of the posted non-blank rows.
                int serial = 1;
                foreach (var row in validRows)
                {
                    var cno = row.ContainerNo.Trim().ToUpper();

                    var inTran = new InTran
                    {
                        InPassId = newInPassId,
                        Serial = serial++,
                        ContainerNo = cno,
                        SizeTypeId = row.SizeTypeId,
                        GrossWt = row.GrossWt,
                        TareWt = row.TareWt,
                        Cbm = row.Cbm,
                        MfgMonth = row.MfgMonth,
                        MfgYear = row.MfgYear,
                        Grade = row.Grade,
                        WashTypeId = row.WashTypeId,
                        Location = row.Location,
                        Remarks = row.Remarks,
                        MailSent = "No",
                        OutPassId = 0
                    };

                    inTrans.Add(inTran);
                    _context.InTrans.Add(inTran);
                }


                // InTranId is never set in this code. This first save is what gives each container
                // row the key that the status rows below copy.
                await _context.SaveChangesAsync();

                // SURVEY LINK
                if (string.Equals(SurveyMatchDecision, "Yes", StringComparison.OrdinalIgnoreCase))
                {
                    // Runs the survey query again with tracking so the status and link changes are
                    // saved by the final SaveChangesAsync.
                    var surveys = await _context.SurveyHeaders
                        .Where(x => cnos.Contains(x.ContainerNo)
                                 && x.Status == "Completed"
                                 && x.InPassId == null)
                        .ToListAsync();

                    var userName = HttpContext.Session.GetString("UserName") ?? "System";

                    foreach (var survey in surveys)
                    {
                        // Each matched survey and all of its items get the new pass id, and the
                        // survey's status changes from Completed to Linked, so it no longer shows
                        // as pending.
                        survey.InPassId = newInPassId;
                        survey.Status = "Linked";
                        survey.LinkedBy = userName;
                        survey.LinkedOn = DateTime.Now;

                        var items = await _context.SurveyItems
                            .Where(x => x.SurveyId == survey.SurveyId)
                            .ToListAsync();

                        foreach (var item in items)
                            item.InPassId = newInPassId;
                    }
                }

                // CONTAINER STATUS
                foreach (var inTran in inTrans)
                {
                    // One status row per saved container, all with the same status code and
                    // timestamp source.
                    _context.ContStatuses.Add(new ContStatus
                    {
                        InTranId = inTran.InTranId,
                        InPassId = inTran.InPassId  ?? 0,
                        ContainerNo = inTran.ContainerNo,
                        BoxStatus = "GI",
                        StatusDate = DateTime.Now,
                        UserCreated = HttpContext.Session.GetString("UserName"),
                        UserCreatedOn = DateTime.Now
                    });
                }

                // RECEIPT
                if (receiptRequired && receiptId.HasValue)
                {
                    // A receipt is written only for CASH or UPI. CREDIT is handled by the
                    // receivable entry below, and any other mode writes neither.
                    if (paymentMode == "CASH" || paymentMode == "UPI")
                    {
                        // The receipt copies the full charge breakdown: counts, all four tariff
                        // rates, assessable value, tax percentages and amounts, round-off and net
                        // total.
                        _context.Receipts.Add(new Receipt
                        {
                            ReceiptId = receiptId.Value,
                            ReceiptDate = DateTime.Now,
                            MoveType = "IN",
                            CustId = Entry.CustId,
                            Tot20 = total20,
                            Tot40 = total40,
                            LiftOff20 = tariff.LiftOff20,
                            LiftOff40 = tariff.LiftOff40,
                            LiftOn20 = tariff.LiftOn20,
                            LiftOn40 = tariff.LiftOn40,
                            AssValue = liftOffTotal,
                            CGstPer = cgstPer,
                            SGstPer = sgstPer,
                            IGstPer = igstPer,
                            CGstAmt = cgstAmt,
                            SGstAmt = sgstAmt,
                            IGstAmt = igstAmt,
                            ROff = roundOff,
                            NettAmt = roundedTotal,
                            PayMode = paymentMode,
                            PayRef = paymentMode == "UPI" ? Entry.Payment?.UpiReferenceNo : null,                                                                                                                                                                        
                            InPassId = newInPassId,
                            OutPassId = 0
                        });



                    }

                }

                // 🔥 AUTO ACCOUNTS RECEIVABLE ENTRY (CREDIT ONLY)
                if (receiptRequired && paymentMode == "CREDIT")
                {
                    // Credit passes add a debit for the rounded total to the customer's account.
                    // Pass 57 would get reference "IN-57".
                    var acc = new AccTran
                    {
                        TransDate = inward.InPassDate,
                        CustId = Entry.CustId,
                        Description = $"Inward charges - Pass #{newInPassId}",
                        Reference = $"IN-{newInPassId}",
                        Debit = roundedTotal,
                        Credit = 0
                    };

                    _context.AccTrans.Add(acc);
                }

                // Statuses, survey links, receipt and account entry are saved together, and then
                // the transaction is committed. Nothing after this point can undo the inward.
                await _context.SaveChangesAsync();
                await tx.CommitAsync();

                #region  🔥 Layer 3: V_Inwards AUTO EDI GENERATION
                // EDI runs after the commit inside its own try. Any exception here becomes a
                // warning and the flow still redirects to Index.
                try
                {
                    Console.WriteLine($"LineId = {Entry.LineId}");
                    var liner = await _context.Liners
                    .AsNoTracking()
                    .FirstOrDefaultAsync(l => l.LineId == Entry.LineId);
                    // A liner without an author id is treated as "GENERIC", which is not "CMA" and
                    // so gets the unsupported-provider warning.
                    var ediPartner = liner?.AuthorId ?? "GENERIC";
                    LinerEdi? linerEdiSetup = null;
                    Console.WriteLine($"IsLinerEdi = {liner?.IsLinerEdi}");
                    // The liner's EDI setup is looked up only when that liner is marked for EDI.
                    // When the setup is missing, the user is redirected with a warning and no
                    // messages are queued, but the inward stays saved.
                    if (liner != null && liner.IsLinerEdi)
                    {
                        linerEdiSetup = await _context.LinerEdis
                        .AsNoTracking()
                        .FirstOrDefaultAsync(l => l.LineId == Entry.LineId);
                        if (linerEdiSetup == null)
                        {
                            TempData["Warning"] =
                                "EDI Configuration missing! This liner requires EDI. Please update Liner EDI Settings.";

                            return RedirectToPage("Index");
                        }
                    }
                    foreach (var row in validRows)
                    {
                        var cno = row.ContainerNo.Trim().ToUpper();

                        // The timestamp is formatted per container as yyMMddHHmmss, two digits per
                        // part, and passed into the message builder.
                        string dateTime =
                            DateTime.Now.ToString("yyMMddHHmmss");
                        // 👉 ALWAYS FROM V_Inwards VIEW

                        var viewRow = await _context.V_Inwards
                        .AsNoTracking()
                        .FirstOrDefaultAsync(v =>
                            v.InPassId == newInPassId &&
                            v.ContainerNo == cno);

                        if (viewRow != null && liner != null && liner.IsLinerEdi)
                        {
                            // Only the "CMA" partner is handled. Any other partner sets a warning
                            // and stops the loop, so no messages are queued for this pass.
                            if (ediPartner != "CMA")
                            {
                                TempData["Warning"] = $"EDI provider not supported yet : {ediPartner}";
                                break;
                            }

                            string data = EdiBuilder.BuildCodecoInward(
                                viewRow,
                                linerEdiSetup,
                                dateTime);

                            // Built messages are queued, not sent, and are saved by the
                            // SaveChangesAsync that follows the loop.
                            _context.EdiQueues.Add(new EdiQueue
                            {
                                InPassId = newInPassId,
                                ContainerNo = cno,
                                MessageType = "INWARD",
                                MessageContent = data,
                                CreatedDate = DateTime.Now
                            });
                        }
                    }

                    // Saves the queued messages. If this save fails, the catch below replaces the
                    // result with a warning while the inward stays committed.
                    await _context.SaveChangesAsync();
                }
                catch
                {
                    TempData["Warning"] = "Saved successfully, but EDI queue generation failed.";
                }
                #endregion
                return RedirectToPage("Index");
            }
            catch (Exception ex)
            {
                // Rollback is attempted only while the transaction still has a connection. The
                // exception text, with any inner message, is shown on the page with the lists
                // reloaded.
                if (tx.GetDbTransaction()?.Connection != null)
                    await tx.RollbackAsync();

                TempData["Warning"] =
                    "Error saving record: " + ex.Message +
                    " | Inner: " + ex.InnerException?.Message;

                await LoadDropdownsAsync();
                return Page();
            }

            #endregion
        }
        /// <summary>
        /// Maps a size type to 20 or 40 using its InLength text, which is trimmed and uppercased.
        /// Text containing "20" returns 20, even if it also contains "40". Text with neither, or a
        /// missing size type, throws. This method runs a synchronous query each time it is called.
        /// </summary>
        private int GetSizeLength(int sizeTypeId)
        {
            string sizeDesc = _context.SizeAndTypes
                .Where(x => x.SizetypeId == sizeTypeId)
                .Select(x => x.InLength)
                .FirstOrDefault();

            if (string.IsNullOrWhiteSpace(sizeDesc))
                throw new Exception($"Invalid SizeTypeId : {sizeTypeId}");

            sizeDesc = sizeDesc.Trim().ToUpper();

            if (sizeDesc.Contains("20"))
                return 20;

            if (sizeDesc.Contains("40"))
                return 40;

            throw new Exception("Unknown container size : " + sizeDesc);
        }

        #region DROPDOWNS
        /// <summary>
        /// Reloads every lookup list on Entry from full tables, with movements limited to MoveType
        /// "IN". For voyages the number is both the value and the text. Every path that returns
        /// Page() needs this because the lists are not posted back.
        /// </summary>
        private async Task LoadDropdownsAsync()
        {
            var liners = await _context.Liners.ToListAsync();
            Entry.LineList = new SelectList(liners, "LineId", "LineName");

            var customers = await _context.Customers.ToListAsync();
            Entry.CustomerList = new SelectList(customers, "CustId", "CustName");

            var shippers = await _context.Shippers.ToListAsync();
            Entry.ShipperList = new SelectList(shippers, "ShipperId", "ShipperName");

            var movements = await _context.Movements
                .Where(m => m.MoveType == "IN")
                .ToListAsync();

            Entry.MovementTypeList = new SelectList(movements, "MoveId", "MoveName");

            var places = await _context.Places.ToListAsync();
            Entry.PlaceList = new SelectList(places, "PlaceId", "PlaceName");

            var transporters = await _context.Transporters.ToListAsync();
            Entry.TransporterList = new SelectList(transporters, "TransId", "TransName");

            var vessels = await _context.Vessels.ToListAsync();
            Entry.VesselList = new SelectList(vessels, "VesselId", "VesselName");

            var voyages = await _context.VesselVoys.ToListAsync();
            Entry.VoyageList = new SelectList(voyages, "VoyageNo", "VoyageNo");

            var drivers = await _context.Drivers.ToListAsync();
            Entry.DriverList = new SelectList(drivers, "DriverId", "DriverName");

            var sizes = await _context.SizeAndTypes.ToListAsync();
            Entry.SizeTypeList = new SelectList(sizes, "SizetypeId", "SizeType");

            var washes = await _context.WashTypes.ToListAsync();
            Entry.WashTypeList = new SelectList(washes, "WashTypeId", "WashTypeName");
        }
        #endregion

    }
}
