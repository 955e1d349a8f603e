/*
 * The receipt row plus its depot and customer text, the amount in words, the preparer and the
 * pass's container numbers split by length, all prepared as plain values so the receipt document
 * does no lookups of its own.
 */
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Printing
{
    /// <summary>What ReceiptPdf prints: the receipt row with its depot, customer and the pass's containers.</summary>
    public class ReceiptPrintModel
    {
        public string DepotName { get; set; } = "";
        public string DepotAddress { get; set; } = "";
        public string DepotEmail { get; set; } = "";
        public string DepotGST { get; set; } = "";
        public string CustomerName { get; set; } = "";
        public string CustomerAddress { get; set; } = "";
        public string CustomerGST { get; set; } = "";
        public string AmountInWords { get; set; } = "";
        public string PreparedBy { get; set; } = "";
        public IEnumerable<string>? Cont20s { get; set; }
        public IEnumerable<string>? Cont40s { get; set; }
        /// <summary>
        /// null! only silences the nullable warning; a model built without setting Receipt still
        /// holds null.
        /// </summary>
        public Receipt Receipt { get; set; } = null!;
    }
}
