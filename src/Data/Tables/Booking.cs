/*
 * Entity for a booking with the counts Tot20 and Tot40 and links to Customer and Liner. CustId is
 * optional while LineId is required, so every booking carries a liner key.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class Booking
    {
        public int BookingId { get; set; }

        public DateTime BookingDate { get; set; }

        public string BookingNo { get; set; } = null!;

        public int? CustId { get; set; }

        public int LineId { get; set; }

        public int? Tot20 { get; set; }

        public int? Tot40 { get; set; }

        public string? UserCreated { get; set; }

        public DateTime UserCreatedOn { get; set; }

        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }

        /// <summary>
        /// [ForeignKey] ties each navigation to its id property; a null CustId leaves Customer
        /// null.
        /// </summary>
        [ForeignKey(nameof(CustId))]
        public Customer? Customer { get; set; }

        [ForeignKey(nameof(LineId))]
        public Liner? Liner { get; set; }
    }
}
