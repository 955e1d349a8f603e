/*
 * Carries one gate-in pass between the entry page and its handler: header ids and text, container
 * rows as InTran objects, an optional payment panel, and the SelectLists that fill the dropdowns.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.ViewModels
{
    /// <summary>Gate-in pass form: header, container rows, payment and the select lists.</summary>
    public class InwardEntryViewModel
    {
        public int InPassId { get; set; }
        /// <summary>
        /// InPassDate, InPassTime and InPassDateTime are separate nullable values, and nothing here
        /// keeps them in step.
        /// </summary>
        public DateTime? InPassDate { get; set; }
        public TimeSpan? InPassTime { get; set; }
        public DateTime? InPassDateTime { get; set; }
        public int TokenNo { get; set; }
        public int LineId { get; set; }
        public int CustId { get; set; }
        public int ShipperId { get; set; }
        public int MoveId { get; set; }
        public int PlaceId { get; set; }
        public int? VesselId { get; set; }
        public string? VoyageNo { get; set; }
        public int TransId { get; set; }
        public string? VehicleNo { get; set; }
        public string? DriverContact { get; set; }
        public int? DriverId { get; set; }
        public string? CargoDesc { get; set; }
        public string? BLNo { get; set; }
        public string? DoNumber { get; set; }
        public DateTime? DoDate { get; set; }
        public int? DepotId { get; set; }
        /// <summary>
        /// Starts as an empty list so the form can render and loop with no container rows.
        /// </summary>
        public List<InTran> InTranItems { get; set; } = new();
        public PaymentPanelViewModel? Payment { get; set; }

        /// <summary>
        /// SelectLists are not posted back by the form, so after model binding they are null and
        /// must be rebuilt before the page is shown again.
        /// </summary>
        public SelectList? LineList { get; set; }
        public SelectList? CustomerList { get; set; }
        public SelectList? ShipperList { get; set; }
        public SelectList? MovementTypeList { get; set; }
        public SelectList? PlaceList { get; set; }
        public SelectList? TransporterList { get; set; }
        public SelectList? VesselList { get; set; }
        public SelectList? VoyageList { get; set; }
        public SelectList? DriverList { get; set; }
        public SelectList? SizeTypeList { get; set; }
        public SelectList? WashTypeList { get; set; }
    }
}
