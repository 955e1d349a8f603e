/*
 * Entity for one container line of an in-pass: container number, size type, seal, weights, grade,
 * manufacture month and year, status and remarks. It also holds the DontLift flag with its remarks
 * and on/off times, wash and PTI details, a mail-sent marker and an optional OutPassId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class InTran
    {
        public int InTranId { get; set; }

        public int? BookingId { get; set; }

        public double? Cbm { get; set; }

        [MaxLength(11)]
        public string? ContainerNo { get; set; }

        [MaxLength(150)]
        public string? DLRemarks { get; set; }

        /// <summary>
        /// DontLift and MailSent are text flags of up to three characters, not bools.
        /// </summary>
        [MaxLength(3)]
        public string? DontLift { get; set; }

        public DateTime? DontLiftOff { get; set; }

        public DateTime? DontLiftOn { get; set; }

        public DateTime? GOHDate { get; set; }

        [MaxLength(4)]
        public string? Grade { get; set; }

        public double? GrossWt { get; set; }

        public int? InPassId { get; set; }

        /// <summary>
        /// LORate is a non-nullable double, so it defaults to 0, whereas OutTran's LORate is
        /// nullable.
        /// </summary>
        public double LORate { get; set; }

        [MaxLength(150)]
        public string? LORemarks { get; set; }

        [MaxLength(20)]
        public string? Location { get; set; }

        [MaxLength(3)]
        public string? MailSent { get; set; }

        public DateTime? MailSentOn { get; set; }

        public int? MfgMonth { get; set; }

        public int? MfgYear { get; set; }

        public int? OutPassId { get; set; }

        public DateTime? PTIDate { get; set; }

        /// <summary>
        /// PTIHours and PTITemp are free text with no length limit here.
        /// </summary>
        public string? PTIHours { get; set; }

        public string? PTITemp { get; set; }

        [MaxLength(150)]
        public string? Remarks { get; set; }

        [MaxLength(15)]
        public string? SealNo { get; set; }

        /// <summary>
        /// Serial is a required int, so it defaults to 0 if not set.
        /// </summary>
        public int Serial { get; set; }

        public int? SizeTypeId { get; set; }

        [MaxLength(4)]
        public string? Status { get; set; }

        public double? TareWt { get; set; }

        public double? WashCost { get; set; }

        public DateTime? WashDate { get; set; }

        public int? WashTypeId { get; set; }

        /// <summary>
        /// Links to Inward through InPassId; a null InPassId leaves Inward null.
        /// </summary>
        [ForeignKey(nameof(InPassId))]
        public Inward? Inward { get; set; }

        public WashType? WashType { get; set; }
    }
}
