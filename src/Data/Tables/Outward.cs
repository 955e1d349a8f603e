/*
 * Maps one out-pass header as an EF Core entity and ties it, through integer ids, to its customer,
 * destination, line, movement, place, shipper, transporter, driver and vessel rows and to its
 * OutTran line items. The navigation properties are not virtual, so they stay null unless a query
 * loads them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class Outward
    {
        /// <summary>
        /// [Key] is needed because OutPassId matches neither Id nor OutwardId.
        /// DatabaseGeneratedOption.None means the database assigns no value, so the inserting code
        /// must supply a unique number, and reusing one fails with a primary key violation.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int OutPassId { get; set; }

        public string? BookedAt { get; set; }

        public string? BookingNo { get; set; }

        [MaxLength(30)]
        public string? CargoDesc { get; set; }

        public int CustId { get; set; }

        public int? DepotId { get; set; }

        public int DestId { get; set; }

        [MaxLength(50)]
        public string? DriverContact { get; set; }

        public int? DriverId { get; set; }

        public int LineId { get; set; }

        public int MoveId { get; set; }

        public DateTime OutPassDate { get; set; }

        [MaxLength(10)]
        public string? PayMode { get; set; }

        [MaxLength(16)]
        public string? PayRef { get; set; }

        public int PlaceId { get; set; }

        public int ShipperId { get; set; }

        public int TokenNo { get; set; }

        public int TransId { get; set; }

        [MaxLength(10)]
        public string VehicleNo { get; set; } = null!;

        public int? VesselId { get; set; }

        public string? VoyageNo { get; set; }

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }

        /// <summary>
        /// Starts as an empty list so callers can add items or loop over it before any load; EF
        /// Core fills it only when the items are included in a query.
        /// </summary>
        public ICollection<OutTran> OutTranItems { get; set; } = new List<OutTran>();

        /// <summary>
        /// CustId, DestId, LineId, MoveId and TransId do not match their navigation names plus Id,
        /// so these attributes are what tie each navigation to its column; without them EF Core
        /// would add shadow key columns.
        /// </summary>
        [ForeignKey(nameof(CustId))]
        public Customer? Customer { get; set; }

        [ForeignKey(nameof(DestId))]
        public Destination? Destination { get; set; }

        /// <summary>
        /// Driver, Places, Shipper and Vessel carry no attribute, so their links to DriverId,
        /// PlaceId, ShipperId and VesselId rest on EF Core's naming conventions; renaming either
        /// side can change the mapping.
        /// </summary>
        public Driver? Driver { get; set; }

        [ForeignKey(nameof(LineId))]
        public Liner? Liner { get; set; }

        [ForeignKey(nameof(MoveId))]
        public Movement? Movement { get; set; }

        public Place? Places { get; set; }

        public Shipper? Shipper { get; set; }

        [ForeignKey(nameof(TransId))]
        public Transporter? Transporter { get; set; }

        public Vessel? Vessel { get; set; }
    }
}
