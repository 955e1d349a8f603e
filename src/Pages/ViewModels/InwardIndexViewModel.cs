/*
 * Flattens one gate-in container row into display strings for the list page.
 */
namespace ZenbeRio.Pages.ViewModels
{
    /// <summary>One container row of the gate-in list.</summary>
    public class InwardIndexViewModel
    {
        public int InPassId { get; set; }
        public DateTime InPassDate { get; set; }
        /// <summary>
        /// The strings default to empty, so a missing name renders blank instead of null.
        /// </summary>
        public string LineName { get; set; } = "";
        public string MoveName { get; set; } = "";
        public string CustomerName { get; set; } = "";
        public string VesselName { get; set; } = "";
        public string VehicleNo { get; set; } = "";
        public string ContainerNo { get; set; } = "";
        public string SizeAndType { get; set; } = "";
        public string Grade { get; set; } = "";
        /// <summary>
        /// ReceiptId is null when the row carries no receipt.
        /// </summary>
        public int? ReceiptId { get; set; }
    }
}
