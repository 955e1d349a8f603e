/*
 * Entity for one container line of an out-pass. It is tied to its Outward through OutPassId and to
 * the in-pass through InPassId, and holds seal, payload, status, rates and a mail-sent marker.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class OutTran
    {
        public int OutTranId { get; set; }

        public double? Cbm { get; set; }

        [MaxLength(11)]
        public string? ContainerNo { get; set; }

        public int InPassId { get; set; }

        public double? LORate { get; set; }

        [MaxLength(3)]
        public string? MailSent { get; set; }

        public DateTime? MailSentOn { get; set; }

        public int OutPassId { get; set; }

        /// <summary>
        /// PayLoad is a required double, while Cbm and LORate are nullable.
        /// </summary>
        public double PayLoad { get; set; }

        [MaxLength(150)]
        public string? Remarks { get; set; }

        [MaxLength(15)]
        public string? SealNo { get; set; }

        public int Serial { get; set; }

        public int? SizeTypeId { get; set; }

        /// <summary>
        /// Status holds at most three characters here, against four in InTran.
        /// </summary>
        [MaxLength(3)]
        public string? Status { get; set; }

        /// <summary>
        /// [NotMapped] gives SizeType no column, so queries never load it.
        /// </summary>
        [NotMapped]
        public string? SizeType { get; set; }

        [ForeignKey(nameof(OutPassId))]
        public Outward? Outward { get; set; }

        /// <summary>
        /// SizeTypeId is nullable, so the SizeAndType link is optional, while the Outward link
        /// through OutPassId is required.
        /// </summary>
        [ForeignKey(nameof(SizeTypeId))]
        public SizeAndType? SizeAndType { get; set; }
    }
}
