/*
 * Entity for an estimate header for one container and in-pass, with a number, date, status, totals
 * and its EstimateItems lines.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class Estimate
    {
        public int EstimateId { get; set; }

        [MaxLength(11)]
        public string ContainerNo { get; set; } = null!;

        public DateTime CreatedOn { get; set; }

        public DateTime EstimateDate { get; set; }

        [MaxLength(20)]
        public string EstimateNo { get; set; } = null!;

        /// <summary>
        /// GrandTotal, TotalAssessable and TotalGst are stored as decimal(18,2) columns; nothing in
        /// this class computes them from the items.
        /// </summary>
        [Column(TypeName = "decimal(18,2)")]
        public decimal GrandTotal { get; set; }

        public int InPassId { get; set; }

        /// <summary>
        /// Named LinerId, unlike LineId elsewhere, and has no navigation property here.
        /// </summary>
        public int LinerId { get; set; }

        public DateTime? ModifiedOn { get; set; }

        [MaxLength(20)]
        public string Status { get; set; } = null!;

        [Column(TypeName = "decimal(18,2)")]
        public decimal TotalAssessable { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal TotalGst { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        /// <summary>
        /// Starts empty, so the collection is never null on a new estimate.
        /// </summary>
        public ICollection<EstimateItem> EstimateItems { get; set; } = new List<EstimateItem>();
    }
}
