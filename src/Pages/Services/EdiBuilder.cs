using System.Text;
using ZenbeRio.Data.Tables;
using ZenbeRio.Data.Views;

namespace ZenbeRio.Pages.Services
{
    /// <summary>
    /// EDIFACT CODECO (D.95B) messages for EDI liners, one container per message, queued in EdiQueue:
    /// gate-in (BGM 34) and gate-out (BGM 36) reports, and the repair-started / repair-completed
    /// status reports of a box still in the depot. Sender and receiver are the liner's EDI
    /// OperatorId and ReceiverId, the place is PortId / LocationId; the reference string names the
    /// interchange and the message.
    /// </summary>
    public static class EdiBuilder
    {
        public static string BuildCodecoInward(V_Inwards v, LinerEdi? cfg, string reference) =>
            Build(cfg, reference, "34", v.InPassId, v.AuthorId, v.ContainerNo, v.IsoName, "3", v.InPassDate ?? DateTime.Now,
                v.VehicleNo, "AAJ", v.DoNumber, v.SealNo, v.GrossWt, null);

        public static string BuildCodecoOutward(V_Outwards v, LinerEdi? cfg, string reference) =>
            Build(cfg, reference, "36", v.OutPassId, v.AuthorId, v.ContainerNo, v.IsoName, "2", v.OutPassDate,
                v.VehicleNo, "BN", v.BookingNo, v.SealNo, null, null);

        public static string EdiAfterRepairStarted(V_Inwards v, LinerEdi? cfg, string reference, DateTime statusDate) =>
            Build(cfg, reference, "34", v.InPassId, v.AuthorId, v.ContainerNo, v.IsoName, "3", statusDate,
                null, "AAJ", v.DoNumber, null, null, "UR:REPAIR STARTED");

        public static string EdiAfterRepairCompletion(V_Inwards v, LinerEdi? cfg, string reference, DateTime statusDate) =>
            Build(cfg, reference, "34", v.InPassId, v.AuthorId, v.ContainerNo, v.IsoName, "3", statusDate,
                null, "AAJ", v.DoNumber, null, null, "AV:REPAIR COMPLETED");

        private static string Build(LinerEdi? cfg, string reference, string docCode, int? passId, string? operatorCode,
            string? containerNo, string? isoCode, string tradeStatus, DateTime eventDate, string? vehicleNo,
            string refQualifier, string? refNo, string? sealNo, double? weight, string? statusText)
        {
            var now = DateTime.Now;
            var segments = new List<string>
            {
                $"UNH+{reference}+CODECO:D:95B:UN:ITG14",
                $"BGM+{docCode}+{passId}+9",
                $"NAD+CF+{operatorCode}:160:ZZZ",
                $"NAD+MS+{cfg?.OperatorId}",
                // Empty boxes (4) of an import (3) or export (2) move.
                $"EQD+CN+{containerNo}+{isoCode}:102:5++{tradeStatus}+4"
            };
            if (!string.IsNullOrWhiteSpace(refNo)) segments.Add($"RFF+{refQualifier}:{refNo}");
            segments.Add($"DTM+7:{eventDate:yyyyMMddHHmm}:203");
            segments.Add($"LOC+165+{cfg?.PortId}:139:6+{cfg?.LocationId}:TER:ZZZ");
            if (weight > 0) segments.Add($"MEA+AAE+G+KGM:{weight}");
            if (!string.IsNullOrWhiteSpace(sealNo)) segments.Add($"SEL+{sealNo}+CA");
            if (statusText != null) segments.Add($"FTX+AAI+++{statusText}");
            if (!string.IsNullOrWhiteSpace(vehicleNo)) segments.Add($"TDT+1++3+31+++++{vehicleNo}");
            segments.Add("CNT+16:1");
            segments.Add($"UNT+{segments.Count + 1}+{reference}");

            var sb = new StringBuilder();
            sb.AppendLine($"UNB+UNOA:2+{cfg?.OperatorId}+{cfg?.ReceiverId}+{now:yyMMdd}:{now:HHmm}+{reference}'");
            foreach (var s in segments) sb.AppendLine(s + "'");
            sb.AppendLine($"UNZ+1+{reference}'");
            return sb.ToString();
        }
    }
}
