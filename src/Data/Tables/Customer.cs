/*
 * Entity for a customer: name, three address lines, city, state and zip, contact, email and CC
 * email, Gstno, Panno, the opening amounts OpCr and OpDr, and audit fields. Bookings and in-passes
 * refer to it through CustId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class Customer
    {
        /// <summary>
        /// [Key] is needed because CustId matches neither Id nor CustomerId.
        /// </summary>
        [Key]
        public int CustId { get; set; }

        /// <summary>
        /// CCEmailid allows 200 characters, twice the 100 allowed for each address line.
        /// </summary>
        [MaxLength(200)]
        public string? CCEmailid { get; set; }

        [MaxLength(50)]
        public string? City { get; set; }

        [MaxLength(50)]
        public string? ContactName { get; set; }

        [MaxLength(21)]
        public string? ContactNo { get; set; }

        /// <summary>
        /// Required, up to 100 characters.
        /// </summary>
        [MaxLength(100)]
        public string CustName { get; set; } = null!;

        [MaxLength(100)]
        public string? Custadd01 { get; set; }

        [MaxLength(100)]
        public string? Custadd02 { get; set; }

        [MaxLength(100)]
        public string? Custadd03 { get; set; }

        /// <summary>
        /// Required, up to 200 characters, the same limit as CCEmailid.
        /// </summary>
        [MaxLength(200)]
        public string Emailid { get; set; } = null!;

        [MaxLength(20)]
        public string? Gstno { get; set; }

        /// <summary>
        /// Maps to the column Op_Cr with type numeric(18,2): up to 16 digits before the point and
        /// two after.
        /// </summary>
        [Column("Op_Cr", TypeName = "numeric(18,2)")]
        public decimal OpCr { get; set; }

        /// <summary>
        /// Same column type as OpCr, in the column Op_Dr; both are non-nullable, so each defaults
        /// to 0 on a new object.
        /// </summary>
        [Column("Op_Dr", TypeName = "numeric(18,2)")]
        public decimal OpDr { get; set; }

        [MaxLength(15)]
        public string? Panno { get; set; }

        [MaxLength(50)]
        public string? State { get; set; }

        [MaxLength(6)]
        public string? Zipcode { get; set; }

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }
    }
}
