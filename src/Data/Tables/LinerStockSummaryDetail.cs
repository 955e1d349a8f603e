/*
 * Row shape for a per-liner stock summary. It holds opening, in, out and total counts, each split
 * into 20 and 40 columns, plus a serial number. No property is named Id or
 * LinerStockSummaryDetailId, so EF finds no key for it by convention.
 */
namespace ZenbeRio.Data.Tables
{
    public class LinerStockSummaryDetail
    {
        public int In20 { get; set; }

        public int In40 { get; set; }

        public int LineId { get; set; }

        public string LineName { get; set; } = null!;

        public int Op20 { get; set; }

        public int Op40 { get; set; }

        public int Out20 { get; set; }

        public int Out40 { get; set; }

        public int SlNo { get; set; }

        public int Tot20 { get; set; }

        public int Tot40 { get; set; }
    }
}
