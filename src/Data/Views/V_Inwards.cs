/*
 * Read model for one inward container row. It flattens pass header, container, line, customer,
 * movement, vessel, transporter, PTI, wash and status data into one set of columns. Every property
 * is nullable, so rows with missing joined data still materialize instead of throwing.
 */
namespace ZenbeRio.Data.Views
{
    public class V_Inwards
    {
        public string? AuthorId { get; set; }

        public int? BookingId { get; set; }

        public string? BookingNo { get; set; }

        public double? Cbm { get; set; }

        public string? ContainerNo { get; set; }

        public string? CustName { get; set; }

        public string? DLRemarks { get; set; }

        public int? DepotId { get; set; }

        /// <summary>
        /// DoDate is text, not a date, so any parsing or date comparison is left to the caller;
        /// MfgDate is the same.
        /// </summary>
        public string? DoDate { get; set; }

        public string? DoNumber { get; set; }

        /// <summary>
        /// DontLift is a text flag, kept with DontLiftOn and DLRemarks.
        /// </summary>
        public string? DontLift { get; set; }

        public DateTime? DontLiftOn { get; set; }

        public string? DriverContact { get; set; }

        public string? Grade { get; set; }

        /// <summary>
        /// Cbm, GrossWt and PayLoad are doubles, unlike the decimal columns used for money
        /// elsewhere.
        /// </summary>
        public double? GrossWt { get; set; }

        public DateTime? InPassDate { get; set; }

        public int? InPassId { get; set; }

        public int? InTranId { get; set; }

        public bool? IsLinerEdi { get; set; }

        public string? IsoName { get; set; }

        public int? LineId { get; set; }

        public string? LineName { get; set; }

        public string? MailSent { get; set; }

        public string? MfgDate { get; set; }

        public string? MoveName { get; set; }

        public int? OutPassId { get; set; }

        /// <summary>
        /// PTIDate, PTIHours and PTITemp mirror the status date and text values kept in PtiStatus.
        /// </summary>
        public DateTime? PTIDate { get; set; }

        public string? PTIHours { get; set; }

        public string? PTITemp { get; set; }

        public double? PayLoad { get; set; }

        public string? PlaceName { get; set; }

        public string? SealNo { get; set; }

        public string? ShipperName { get; set; }

        public string? SizeNo { get; set; }

        public string? SizeType { get; set; }

        public int? SizeTypeId { get; set; }

        public string? Status { get; set; }

        public DateTime? StatusOn { get; set; }

        public int? TokenNo { get; set; }

        public string? TransName { get; set; }

        public string? VehicleNo { get; set; }

        public string? VesselName { get; set; }

        public string? VoyageNo { get; set; }

        public DateTime? WashDate { get; set; }

        public int? WashTypeId { get; set; }
    }
}
