using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class AccTran
    {
        [Key]
        public int TransId { get; set; }

        public int CustId { get; set; }

        public DateTime TransDate { get; set; }

        [MaxLength(250)]
        public string Description { get; set; } = null!;

        [MaxLength(100)]
        public string? Reference { get; set; }

        [Column(TypeName = "numeric(18,2)")]
        public decimal Debit { get; set; }

        [Column(TypeName = "numeric(18,2)")]
        public decimal Credit { get; set; }

        /// <summary>
        /// Form value for the edit page: the amount on whichever side (Debit or Credit) is used.
        /// Not stored.
        /// </summary>
        [NotMapped]
        public decimal Amount { get; set; }

        /// <summary>
        /// Form value for the edit page: "CR" puts Amount into Credit, anything else into Debit.
        /// Not stored.
        /// </summary>
        [NotMapped]
        public string? AmountType { get; set; }

        [ForeignKey(nameof(CustId))]
        public Customer? Customer { get; set; }
    }
}
