/*
 * Read model for a booking joined with customer, line, size type and container, setting the booked
 * counts Tot20 and Tot40 beside OutTot20 and OutTot40.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Views
{
    public class V_Booking
    {
        /// <summary>
        /// BookingDate, BookingId and LineId are not nullable, so a source row with NULL in any of
        /// them fails to materialize; every other member may be null.
        /// </summary>
        public DateTime BookingDate { get; set; }

        public int BookingId { get; set; }

        public string? BookingNo { get; set; }

        [MaxLength(11)]
        public string? ContainerNo { get; set; }

        public int? CustId { get; set; }

        [MaxLength(50)]
        public string? CustName { get; set; }

        public string? IsoName { get; set; }

        public int LineId { get; set; }

        [MaxLength(50)]
        public string? LineName { get; set; }

        public int? OutTot20 { get; set; }

        public int? OutTot40 { get; set; }

        public string? SealNo { get; set; }

        public int? SizeTypeId { get; set; }

        public int? Tot20 { get; set; }

        public int? Tot40 { get; set; }
    }
}
