/*
 * Carries opening, inward, outward and closing counts per line and ISO name; no property matches
 * EF Core's key convention.
 */
namespace ZenbeRio.Data.Tables
{
    public class SizeStocks
    {
        public int Closing { get; set; }

        public string ISOName { get; set; } = null!;

        public int Inward { get; set; }

        public int LineId { get; set; }

        public string LineName { get; set; } = null!;

        public int Opening { get; set; }

        public int Outward { get; set; }
    }
}
