namespace ZenbeRio.Pages.ViewModels
{
    /// <summary>Payment panel of the gate passes: mode CASH, UPI or CREDIT and the UPI reference.</summary>
    public class PaymentPanelViewModel
    {
        public bool IsApplicable { get; set; }
        public string? PaymentMode { get; set; }
        public string? UpiReferenceNo { get; set; }
    }
}
