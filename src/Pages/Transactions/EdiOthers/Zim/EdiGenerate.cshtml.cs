/*
 * Builds ZIM flat-text EDI messages from container gate records in a chosen date range, shows them
 * as a preview and emails them. Load, Generate and standard Send read unsent inward and outward
 * rows through GetEdiData. Damage mode reads inward rows already marked sent, and the AV handler
 * reads container-status rows instead. Send chooses its data source from the posted EdiMode,
 * rebuilds the text from the database, writes it to a file under wwwroot/edi and mails it using
 * the first Emails settings row. In standard mode it then flags the sent InTrans and OutTrans
 * rows, and every handler reports its outcome through TempData.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;
using ZenbeRio.Pages.ViewModels;
using System.Text;
using Microsoft.Data.SqlClient;
using System.Net.Mail;

namespace ZenbeRio.Pages.Transactions.EdiOthers.Zim
{
/// <summary>
/// Every handler runs the same date-range and liner/config checks before it queries, and each one
/// returns Page() so the bound fields are shown again.
/// </summary>
public class EdiGenerateModel : PageModel
{
private readonly ZenbeRioDbContext db;
/// <summary>
/// Sets defaults that hold until form binding overwrites them. PageSize is get-only, so it can only
/// be set here, and it stays at 10.
/// </summary>
public EdiGenerateModel(ZenbeRioDbContext context)
{
db = context;
Rows = new List<ZimEdiRow>();
PageIndex = 1;
PageSize = 10;
EdiMode = "Standard";
}

[BindProperty] public DateTime FromDt { get; set; }
[BindProperty] public DateTime ToDt { get; set; }
[BindProperty] public List<ZimEdiRow> Rows { get; set; }
[BindProperty] public int PageIndex { get; set; }
public int PageSize { get; }
/// <summary>
/// Pages are rounded up, so 23 rows give ceil(2.3) = 3 pages, and an empty list gives 0 pages.
/// </summary>
public int TotalPages => Rows.Count == 0 ? 0 : (int)Math.Ceiling(Rows.Count / (double)PageSize);
/// <summary>
/// PageIndex is raised to at least 1 before it is used. For example, page 3 skips 20 rows and takes
/// 10. The query runs again on each access.
/// </summary>
public IReadOnlyList<ZimEdiRow> PagedRows => Rows.Skip((Math.Max(1, PageIndex) - 1) * PageSize).Take(PageSize).ToList();
[BindProperty] public string EdiPreview { get; set; }
[BindProperty] public string BookingNo { get; set; }
[BindProperty] public int LineId { get; set; }
[BindProperty] public string EdiMode { get; set; }
/// <summary>
/// The range starts at midnight yesterday and ends at the current time, seconds included.
/// GetToExclusive later widens that end to the following minute.
/// </summary>
public void OnGet() { FromDt = DateTime.Today.AddDays(-1); ToDt = DateTime.Now; }
public IActionResult OnPostLoad()
    {
        EdiMode = "Standard";
        if (!IsValidDateRange()) return Page();
        Rows = GetEdiData(FromDt, ToDt);
        // A reload can change the row count, so the posted page number is clamped again against
        // the new TotalPages.
        NormalizePageIndex();
        if (Rows.Count == 0)
            SetMessage("No unsent ZIM inward or outward data was found in the selected date range.", "info");
        return Page();
    }

    /// <summary>
    /// A page of 0 becomes 1, and page 5 with 3 pages becomes 3. When there are no rows, the value
    /// stays at 1 or higher.
    /// </summary>
    private void NormalizePageIndex()
    {
        PageIndex = Math.Max(1, PageIndex);
        if (TotalPages > 0)
            PageIndex = Math.Min(PageIndex, TotalPages);
    }

    public IActionResult OnPostDamageEdi()
    {
        // The mode is a bound field, so a later Send post carries "Damage" back and picks the
        // damage data and layout.
        EdiMode = "Damage";
        if (!IsValidDateRange())
            return Page();

        var line = GetZimLine();
        if (line == null)
        {
            SetMessage("ZIM line not found", "error");
            return Page();
        }

        var cfg = db.LinerEdis.FirstOrDefault(x => x.LineId == line.LineId);
        if (cfg == null)
        {
            SetMessage("ZIM EDI config not found", "error");
            return Page();
        }

        // These rows are already marked sent, and Send passes updateMailStatus false for this
        // mode, so their flags are not touched.
        Rows = GetDamageEdiData(FromDt, ToDt);
        EdiPreview = GenerateDamageEdi(Rows, cfg);

        if (Rows.Count == 0)
            SetMessage("No previously sent ZIM inward data was found for Damage EDI in the selected date range.", "info");

        return Page();
    }

    /// <summary>
    /// The header uses literal codes, not cfg values, and every row becomes one DMGE line.
    /// Container numbers shorter than 5 characters are skipped and use no sequence number, so seq
    /// stays gapless.
    /// </summary>
    private string GenerateDamageEdi(List<ZimEdiRow> rows, LinerEdi cfg)
    {
        if (!rows.Any())
            return "NO DATA FOUND";

        var sb = new StringBuilder();

        var now = DateTime.Now;

        sb.AppendLine($"H+INMAADWG+ARRI+{now:ddMMyy}+{now:HHmm}+Z1.0++++INMAACLT");

        int seq = 1;

        foreach (var r in rows)
        {
            if (string.IsNullOrWhiteSpace(r.ContainerNo) ||
                r.ContainerNo.Length < 5)
                continue;

            // Each event time is moved 30 minutes later. A gate-in at 23:50 on the 4th prints as
            // 00:20 on the 5th, because the date changes too.
            var d = r.Dt.AddMinutes(30);

            // The first four characters and the rest are split, so "ABCU1234567" becomes "ABCU"
            // and "1234567".
            string prefix = r.ContainerNo.Substring(0, 4);
            string number = r.ContainerNo.Substring(4);

            sb.AppendLine(
                $"L+{prefix}+{number}+{d:ddMMyy}+{d:HHmm}+DMGE+NIL+E+++{cfg.PortId}+{cfg.ReceiverId}++{cfg.OperatorId}+++++ZIM+ZIM++^^^^^^N^^^^^^^^^^^^^^^^^{seq}^^^^+^^^^^^^^^^+^");

            seq++;
        }

        // AppendLine already ends the last row with a line break, so this adds one blank line at
        // the end.
        sb.Append("\r\n");

        return sb.ToString();
    }

    /// <summary>
    /// Only ZIM inwards whose MailSent, trimmed and compared case-insensitively, equals YES are
    /// returned. They are ordered by date and then by id, so equal times keep a fixed order, and
    /// SealNo is always empty.
    /// </summary>
    private List<ZimEdiRow> GetDamageEdiData(DateTime from, DateTime to)
    {
        DateTime toExclusive = GetToExclusive(to);

        return db.Set<ZimEdiRow>().FromSqlRaw(@"

SELECT
    'IN' AS MoveType,
    InPassDate AS Dt,
    ContainerNo,
    MoveName,
    SizeType AS Type,
    CAST(InPassId AS VARCHAR) AS RefNo,
    DoNumber AS BookingNo,
    '' AS SealNo,
    InTranId AS Id
FROM v_inwards
WHERE UPPER(LTRIM(RTRIM(ISNULL(AuthorId, '')))) = 'ZIM'
  AND InPassDate >= @From
  AND InPassDate < @ToExclusive
  AND UPPER(LTRIM(RTRIM(ISNULL(MailSent, '')))) = 'YES'
ORDER BY InPassDate, InTranId

",
            new SqlParameter("@From", from),
            new SqlParameter("@ToExclusive", toExclusive)
        ).ToList();
    }

    /// <summary>
    /// Only EdiPreview is filled here. Rows and EdiMode keep their posted values, so the grid is
    /// not refreshed, and Send has no AV branch.
    /// </summary>
    public IActionResult OnPostAvEdi()
{
    if (!IsValidDateRange())
        return Page();

    var line = GetZimLine();
    if (line == null)
    {
        SetMessage("ZIM line not found", "error");
        return Page();
    }

    var cfg = db.LinerEdis.FirstOrDefault(x => x.LineId == line.LineId);
    if (cfg == null)
    {
        SetMessage("ZIM EDI config not found", "error");
        return Page();
    }

    // A status row is kept only when its InPassId matches an inward of the ZIM liner and its
    // StatusDate falls inside the widened date range.
    var rows = db.ContStatuses
        .Where(x =>
            x.BoxStatus != null &&
            x.BoxStatus.Trim().ToUpper() == "AV" &&
            db.Inwards.Any(i =>
                i.InPassId == x.InPassId &&
                i.LineId == line.LineId) &&
            x.StatusDate >= FromDt &&
            x.StatusDate < GetToExclusive(ToDt))
        .ToList();

    EdiPreview = GenerateAvEdi(rows, cfg);

    return Page();
}
/// <summary>
/// The AV filter is applied again in memory and the rows are sorted by StatusDate. Lines use the
/// BACK code and cfg.LocationId, and the times are not shifted, unlike the damage layout.
/// </summary>
private string GenerateAvEdi(
    List<ContStatus> rows,
    LinerEdi cfg)
{
    var avRows = rows
        .Where(x =>
            !string.IsNullOrWhiteSpace(x.BoxStatus) &&
            x.BoxStatus.Trim().ToUpper() == "AV")
        .OrderBy(x => x.StatusDate)
        .ToList();

    if (!avRows.Any())
        return "NO AV DATA FOUND";

    var sb = new StringBuilder();

    var now = DateTime.Now;

    sb.AppendLine($"H+INMAADWG+ARRI+{now:ddMMyy}+{now:HHmm}+Z1.0++++INMAACLT");

    int seq = 1;

    foreach (var r in avRows)
    {
        if (string.IsNullOrWhiteSpace(r.ContainerNo) ||
            r.ContainerNo.Length < 5)
            continue;

        string prefix = r.ContainerNo.Substring(0, 4);
        string number = r.ContainerNo.Substring(4);

        sb.AppendLine(
            $"L+{prefix}+{number}+{r.StatusDate:ddMMyy}+{r.StatusDate:HHmm}+BACK+NIL+E+++{cfg.PortId}+{cfg.ReceiverId}++{cfg.LocationId}+++++ZIM+ZIM++^^^^^^N^^^^^^^^^^^^^^^^^{seq}^^^^+^^^^^^^^^^+^");

        seq++;
    }

    sb.Append("\r\n");

    return sb.ToString();
}

    public IActionResult OnPostGenerate()
    {
        EdiMode = "Standard";
        if (!IsValidDateRange())
            return Page();

        // The rows are loaded before the liner and config checks, so the grid still fills when a
        // check fails.
        Rows = GetEdiData(FromDt, ToDt);

        var line = GetZimLine();
        if (line == null)
        {
            SetMessage("ZIM line not found", "error");
            return Page();
        }

        var cfg = db.LinerEdis.FirstOrDefault(x => x.LineId == line.LineId);
        if (cfg == null)
        {
            SetMessage("ZIM EDI config not found", "error");
            return Page();
        }

        // GenerateEdi returns "NO DATA FOUND" for an empty list. The fallback below only applies
        // when rows exist but none fits any section. For example, an IN row with MoveName "BY
        // ROAD" matches neither ARRI, EXIT, LOAD nor DISC.
        EdiPreview = GenerateEdi(Rows, cfg);

        if (string.IsNullOrWhiteSpace(EdiPreview))
            EdiPreview = "NO EDI DATA GENERATED";

        return Page();
    }
    /// <summary>
    /// Send ignores the posted preview text and rebuilds both the data and the EDI text from the
    /// database, using the mode that was posted.
    /// </summary>
    public IActionResult OnPostSend()
    {
        // VALIDATION FIRST
        if (!IsValidDateRange())
            return Page();

        var line = GetZimLine();
        if (line == null)
        {
            SetMessage("ZIM line not found", "error");
            return Page();
        }

        var cfg = db.LinerEdis.FirstOrDefault(x => x.LineId == line.LineId);
        if (cfg == null)
        {
            SetMessage("ZIM EDI config not found", "error");
            return Page();
        }

        bool isDamage = string.Equals(EdiMode, "Damage", StringComparison.OrdinalIgnoreCase);

        Rows = isDamage ? GetDamageEdiData(FromDt, ToDt) : GetEdiData(FromDt, ToDt);
        EdiPreview = isDamage ? GenerateDamageEdi(Rows, cfg) : GenerateEdi(Rows, cfg);

        if (Rows.Count == 0)
        {
            SetMessage(
                isDamage
                    ? "No ZIM Damage EDI data was found in the selected date range."
                    : "No unsent ZIM In/Out EDI data was found in the selected date range.",
                "info");

            return Page();
        }

        // On failure, SendEdiMail has already stored its error message, so only success needs a
        // message here.
        var result = SendEdiMail(EdiPreview, Rows, !isDamage, isDamage);

        if (result)
        {
            SetMessage((isDamage ? "Damage EDI" : "EDI") + " Mail Sent Successfully To " + line.EmailId, "success");
        }
       
        return Page();
    }
   /// <summary>
   /// A row counts as unsent when MailSent is NULL, blank or NO. Any other value excludes it, and
   /// it is ordered only by Dt, so rows with equal times have no fixed order.
   /// </summary>
   private List<ZimEdiRow> GetEdiData(DateTime from, DateTime to)
{
    DateTime toExclusive = GetToExclusive(to);

    return db.Set<ZimEdiRow>().FromSqlRaw(@"

SELECT 
    'IN' AS MoveType,
    InPassDate AS Dt,
    ContainerNo,
    MoveName,
    SizeType AS Type,
    CAST(InPassId AS VARCHAR) AS RefNo,
    DoNumber AS BookingNo, '' AS SealNo,
    InTranId AS Id
FROM v_inwards 
WHERE UPPER(LTRIM(RTRIM(ISNULL(AuthorId, '')))) = 'ZIM'
AND InPassDate >= @From
AND InPassDate < @ToExclusive
AND (MailSent IS NULL OR LTRIM(RTRIM(MailSent)) = '' OR UPPER(LTRIM(RTRIM(MailSent))) = 'NO')

UNION ALL

SELECT 
    'OUT' AS MoveType,
    OutPassDate AS Dt,
    ContainerNo,
    MoveName,
    IsoName AS Type,
    CAST(OutPassId AS VARCHAR) AS RefNo,
    BookingNo, SealNo,
    OutTranId AS Id
FROM v_outwards
WHERE UPPER(LTRIM(RTRIM(ISNULL(AuthorId, '')))) = 'ZIM'
AND OutPassDate >= @From
AND OutPassDate < @ToExclusive
AND (MailSent IS NULL OR LTRIM(RTRIM(MailSent)) = '' OR UPPER(LTRIM(RTRIM(MailSent))) = 'NO')

ORDER BY Dt

",
        new SqlParameter("@From", from),
        new SqlParameter("@ToExclusive", toExclusive)
    ).ToList();
}

    /// <summary>
    /// Equal From and To dates pass. A field left at default(DateTime) counts as missing.
    /// </summary>
    private bool IsValidDateRange()
    {
        if (FromDt == default || ToDt == default)
        {
            SetMessage("From and To dates are required", "warning");
            return false;
        }

        if (FromDt > ToDt)
        {
            SetMessage("From date cannot be later than To date. Select the earlier date in From and the later date in To.", "warning");
            return false;
        }

        return true;
    }

    private static DateTime GetToExclusive(DateTime to)
    {
        // Seconds are dropped and one minute is added, so the whole selected minute is included. A
        // To of 14:37:25 queries up to but excluding 14:38:00.
        return new DateTime(to.Year, to.Month, to.Day, to.Hour, to.Minute, 0, to.Kind).AddMinutes(1);
    }

    private void SetMessage(string message, string type)
    {
        // TempData holds one message at a time, so a later call in the same request replaces an
        // earlier one.
        TempData["Msg"] = message;
        TempData["MsgType"] = type;
    }

    // ✅ GET ZIM LINER (CASE INSENSITIVE)
    private Liner GetZimLine()
    {
        // AuthorId is trimmed and upper-cased, so " zim " matches. If several liners match, the
        // query has no ordering to decide which one is returned.
        return db.Liners
            .FirstOrDefault(x =>
                x.AuthorId != null &&
                x.AuthorId.Trim().ToUpper() == "ZIM");
    }

    // ================= CLASIFICATION =================
    private static bool IsArrival(ZimEdiRow r)
    {
        // MoveName is compared case-insensitively here. The IsExit test below uses case-sensitive
        // equality, so "to road" still counts as an exit.
        return r.MoveType == "IN" &&
               !string.Equals(r.MoveName, "BY ROAD", StringComparison.OrdinalIgnoreCase) &&
               !string.Equals(r.MoveName, "BY WAGON", StringComparison.OrdinalIgnoreCase);
    }

    private static bool IsExit(ZimEdiRow r)
    {
        return r.MoveType == "OUT" &&
               r.MoveName != "TO ROAD" &&
               r.MoveName != "TO WAGON";
    }

    /// <summary>
    /// Load and discharge ignore MoveType and match only on MoveName.
    /// </summary>
    private static bool IsLoad(ZimEdiRow r)
    {
        // Only MoveName is checked, so an IN row from the vessel is both an arrival and a
        // discharge and appears in both the ARRI and DISC sections.
        return r.MoveName == "TO VESSEL";
    }

    private static bool IsDisc(ZimEdiRow r)
    {
        return string.Equals(r.MoveName, "FROM VESSEL", StringComparison.OrdinalIgnoreCase);
    }

    // ================= EDI GENERATOR =================
    private string GenerateEdi(List<ZimEdiRow> rows, LinerEdi cfg)
    {
        // The sections are written in a fixed order. A row appears once in each section whose
        // filter it matches, and a section with no matches writes nothing, not even a header.
        if (rows == null || rows.Count == 0)
            return "NO DATA FOUND";

        var sb = new StringBuilder();

        // ================= ARRI =================
        AppendSection(sb, rows, "ARRI", cfg, r => IsArrival(r));

        // ================= EXIT =================
        AppendSection(sb, rows, "EXIT", cfg, r => IsExit(r));

        // ================= LOAD =================
        AppendSection(sb, rows, "LOAD", cfg, r => IsLoad(r));

        // ================= DISC =================
        AppendSection(sb, rows, "DISC", cfg, r => IsDisc(r));

        return sb.ToString();
    }

    /// <summary>
    /// Each non-empty section gets its own header, stamped with the current time, and seq starts
    /// again at 1 in each section.
    /// </summary>
    private void AppendSection(
    StringBuilder sb,
    List<ZimEdiRow> allRows,
    string type,
    LinerEdi cfg,
    Func<ZimEdiRow, bool> filter)
    {
        var rows = allRows.Where(filter).ToList();

        if (rows.Count == 0)
            return;

        var now = DateTime.Now;

        sb.AppendLine(
            $"H+{cfg.OperatorId}+{type}+{now:ddMMyy}+{now:HHmm}+Z1.0++++{cfg.ReceiverId}");

        int seq = 1;

        foreach (var r in rows)
        {
            string move = r.MoveType?.Trim().ToUpper() ?? "";

            var d = r.Dt;

            // A null or unknown MoveType is treated as outbound, which gives the GTOU+EXP tag and
            // the OUT layout.
            string tag =
                r.MoveType?.Trim().ToUpper() == "IN"
                    ? "GTIN+IMP"
                    : "GTOU+EXP";

            if (move == "IN")
            {
                // IN FORMAT
                sb.AppendLine(
                    $"L+{r.Prefix}+{r.Number}+{d:ddMMyy}+{d:HHmm}+{tag}+E+++{cfg.PortId}+{cfg.ReceiverId}++{cfg.OperatorId}+++{r.BookingNo}++ZIM+ZIM++^^^^^^N^^^^^^^^^^^^^^^^^{seq}^^^^+^^^^^^^^^^+^"
                );
            }
            else
            {
                // OUT FORMAT
                sb.AppendLine(
                    $"L+{r.Prefix}+{r.Number}+{d:ddMMyy}+{d:HHmm}+{tag}+E++{r.SealNo}+{cfg.PortId}+{cfg.OperatorId}++{cfg.ReceiverId}+++{r.BookingNo}++ZIM+ZIM++^^^^^^N^^^^^^^^^^^^^^^^^{seq}^^^^+^^^^^^^^^^+^"
                );
            }

            seq++;
        }
    }

    // ================= MAIL =================
    private bool SendEdiMail(string ediText, List<ZimEdiRow> rows, bool updateMailStatus = true, bool isDamageEdi = false)
    {
        try
        {
            var line = GetZimLine();

            if (line == null)
                throw new Exception("ZIM liner not found");

            if (string.IsNullOrWhiteSpace(line.EmailId))
                throw new Exception("Liner EmailId not configured");

            // SAVE FILE
            string folder = Path.Combine("wwwroot", "edi");
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            // The name has one-second precision, so two sends in the same second write to the same
            // path and the second overwrites the first.
            string fileName =
                $"ZCOM_INMAADWG_{DateTime.Now:yyyyMMddHHmmss}.edi";

            string path = Path.Combine(folder, fileName);

            // First CRLF is collapsed to LF, then every LF is expanded, so both styles end up as a
            // single CRLF without doubling.
            ediText = ediText.Replace("\r\n", "\n");
            ediText = ediText.Replace("\n", "\r\n");

            // The file is written as UTF-8 without a byte-order mark.
            System.IO.File.WriteAllText(path, ediText, new UTF8Encoding(false));

            // EMAIL SETTING
            var email = db.Emails.FirstOrDefault();
            if (email == null)
                throw new Exception("Email settings not configured");

            if (string.IsNullOrWhiteSpace(email.EmailId))
                throw new Exception("Sender EmailId missing");

            if (string.IsNullOrWhiteSpace(email.Password))
                throw new Exception("Sender Password missing");

            if (string.IsNullOrWhiteSpace(email.SmtpServer))
                throw new Exception("SMTP Server missing");

            // MAIL
            using var mail = new MailMessage();
            mail.From = new MailAddress(email.EmailId);
            // MailAddressCollection.Add parses the string, so a comma-separated EmailId adds
            // several recipients.
            mail.To.Add(line.EmailId);

            mail.Subject =
                $"ZIM {(isDamageEdi ? "DAMAGE " : string.Empty)}EDI FILE - {DateTime.Now:dd-MMM-yyyy HH:mm}";

            mail.Body =
                $"Dear Team,\n\nPlease find attached ZIM EDI file.\n\n{email.Signature}";

            mail.Attachments.Add(new Attachment(path));

            using var smtp = new SmtpClient
            {
                Host = email.SmtpServer,
                Port = email.SmtpPort,
                EnableSsl = email.EnableSsl,
                Credentials = new System.Net.NetworkCredential(
                    email.EmailId,
                    email.Password)
            };

            // The flags below change only after Send returns without throwing. If sending fails,
            // the rows stay unsent and appear again on the next load.
            smtp.Send(mail);

            // UPDATE DB
            if (updateMailStatus)
            {
                // Any MoveType other than IN updates OutTrans. The unsent condition in each UPDATE
                // means a row that is already flagged keeps its original MailSentOn.
                foreach (var r in rows)
                {
                    if (r.MoveType == "IN")
                    {
                        db.Database.ExecuteSqlRaw(@"
UPDATE InTrans
SET MailSent='Yes',
    MailSentOn=GETDATE()
WHERE InTranId=@Id
AND (MailSent IS NULL OR LTRIM(RTRIM(MailSent)) = '' OR UPPER(LTRIM(RTRIM(MailSent))) = 'NO')",
                            new Microsoft.Data.SqlClient.SqlParameter("@Id", r.Id));
                    }
                    else
                    {
                        db.Database.ExecuteSqlRaw(@"
UPDATE OutTrans
SET MailSent='Yes',
    MailSentOn=GETDATE()
WHERE OutTranId=@Id
AND (MailSent IS NULL OR LTRIM(RTRIM(MailSent)) = '' OR UPPER(LTRIM(RTRIM(MailSent))) = 'NO')",
                            new Microsoft.Data.SqlClient.SqlParameter("@Id", r.Id));
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            SetMessage(ex.Message, "error");
            return false;
        }
    }
}
}
