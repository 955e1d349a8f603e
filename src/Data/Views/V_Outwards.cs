/*
 * Read model for one outward container row, joining the out-pass header with container, line,
 * movement, driver, transporter, vessel, place and shipper names.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Views
{
    public class V_Outwards
    {
        public string? AuthorId { get; set; }

        [MaxLength(15)]
        public string? BookingNo { get; set; }

        public double? Cbm { get; set; }

        [MaxLength(11)]
        public string? ContainerNo { get; set; }

        public string? CustName { get; set; }

        public int? DepotId { get; set; }

        public string? DriverContact { get; set; }

        public string? DriverName { get; set; }

        [MaxLength(20)]
        public string? IsoName { get; set; }

        public int? LineId { get; set; }

        [MaxLength(50)]
        public string? LineName { get; set; }

        public int? MoveId { get; set; }

        [MaxLength(50)]
        public string? MoveName { get; set; }

        /// <summary>
        /// OutPassDate and OutTranId are the only non-nullable members, so a source row with NULL
        /// in either fails to materialize.
        /// </summary>
        public DateTime OutPassDate { get; set; }

        public int? OutPassId { get; set; }

        public int OutTranId { get; set; }

        public double? PayLoad { get; set; }

        public string? PlaceName { get; set; }

        public string? SealNo { get; set; }

        public string? ShipperName { get; set; }

        public string? SizeNo { get; set; }

        /// <summary>
        /// Status allows at most three characters.
        /// </summary>
        [MaxLength(3)]
        public string? Status { get; set; }

        public string? TransName { get; set; }

        public string? VehicleNo { get; set; }

        public int? VesselId { get; set; }

        [MaxLength(50)]
        public string? VesselName { get; set; }

        public string? VoyageNo { get; set; }

        public string? UserCreated { get; set; }
    }
}
