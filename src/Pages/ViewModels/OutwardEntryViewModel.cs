/*
 * Holds one gate-out pass for the entry form. It carries the pass header values, the pass's
 * container rows as OutTran entities, an optional payment panel, and the SelectList options that
 * fill the form's dropdowns.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.ViewModels
{
    /// <summary>Gate-out pass form: header, container rows, payment and the select lists.</summary>
    public class OutwardEntryViewModel
    {
        public int OutPassId { get; set; }
        /// <summary>
        /// OutPassDate is nullable but OutPassDateTime is not, so on a model where neither is set
        /// the first stays null and the second holds DateTime.MinValue.
        /// </summary>
        public DateTime? OutPassDate { get; set; }
        public DateTime OutPassDateTime { get; set; }
        public int TokenNo { get; set; }
        public string? BookingNo { get; set; }
        public string? BookedAt { get; set; }
        public int LineId { get; set; }
        public int CustId { get; set; }
        public int ShipperId { get; set; }
        public int MoveId { get; set; }
        public int PlaceId { get; set; }
        public int DestId { get; set; }
        public int? VesselId { get; set; }
        public string? VoyageNo { get; set; }
        public int TransId { get; set; }
        public string? VehicleNo { get; set; }
        public string? DriverContact { get; set; }
        public int? DriverId { get; set; }
        public string? CargoDesc { get; set; }
        /// <summary>
        /// Starts as an empty list, so code reading it from a freshly created model never meets
        /// null.
        /// </summary>
        public List<OutTran> OutTranItems { get; set; } = new();
        public PaymentPanelViewModel? Payment { get; set; }

        /// <summary>
        /// No select list is set when the model is constructed, so each one stays null until code
        /// assigns it.
        /// </summary>
        public SelectList? LineList { get; set; }
        public SelectList? CustomerList { get; set; }
        public SelectList? ShipperList { get; set; }
        public SelectList? MovementTypeList { get; set; }
        public SelectList? PlaceList { get; set; }
        public SelectList? DestinationList { get; set; }
        public SelectList? TransporterList { get; set; }
        public SelectList? VesselList { get; set; }
        public SelectList? VoyageList { get; set; }
        public SelectList? DriverList { get; set; }
    }
}
