/*
 * Maps a receipt: lift-on and lift-off charges and the Tot20 and Tot40 counts split by the 20 and
 * 40 suffixes, GST as CGST, SGST and IGST rates and amounts, a round-off, the net amount and
 * payment details. InPassId and OutPassId are both nullable, so a receipt can point at an in-pass,
 * an out-pass or neither.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class Receipt
    {
        public int ReceiptId { get; set; }

        /// <summary>
        /// Money columns are decimal(18,2), keeping two places after the point and up to 16 digits
        /// before it.
        /// </summary>
        [Column(TypeName = "decimal(18,2)")]
        public decimal AssValue { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal CGstAmt { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal CGstPer { get; set; }

        public int CustId { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal IGstAmt { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal IGstPer { get; set; }

        public int? InPassId { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal LiftOff20 { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal LiftOff40 { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal LiftOn20 { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal LiftOn40 { get; set; }

        public string? MoveType { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal NettAmt { get; set; }

        public int? OutPassId { get; set; }

        [MaxLength(10)]
        public string? PayMode { get; set; }

        [MaxLength(10)]
        public string? PayRef { get; set; }

        /// <summary>
        /// ROff is decimal(5,2), so it spans only -999.99 to 999.99; a larger round-off cannot be
        /// stored.
        /// </summary>
        [Column(TypeName = "decimal(5,2)")]
        public decimal ROff { get; set; }

        public DateTime ReceiptDate { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal SGstAmt { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal SGstPer { get; set; }

        public int Tot20 { get; set; }

        public int Tot40 { get; set; }
    }
}
