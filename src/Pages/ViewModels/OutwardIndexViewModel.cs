/*
 * One row of the gate-out listing, with its names already turned into display text, plus the
 * receipt id and the pass's container count.
 */
namespace ZenbeRio.Pages.ViewModels
{
    /// <summary>One pass of the gate-out list, with its first container.</summary>
    public class OutwardIndexViewModel
    {
        public int OutPassId { get; set; }
        /// <summary>
        /// The string members start empty, so a row with no matching line, vessel or customer shows
        /// blank text instead of null.
        /// </summary>
        public string LineName { get; set; } = "";
        public string ContainerNo { get; set; } = "";
        public string SizeType { get; set; } = "";
        public string CustomerName { get; set; } = "";
        public string MoveName { get; set; } = "";
        public string VesselName { get; set; } = "";
        public string VehicleNo { get; set; } = "";
        public int ReceiptId { get; set; }
        public int ContainerCount { get; set; }
    }
}
