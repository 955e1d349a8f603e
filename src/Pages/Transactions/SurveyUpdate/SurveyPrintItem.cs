/*
 * Flattens one SurveyItem for printing. The master codes become display strings and the
 * measurements stay decimal. The images list starts empty, so a line with no photos prints without
 * null checks.
 */
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Transactions.SurveyUpdate
{
    /// <summary>One survey line of the survey report with its master names and images.</summary>
    public class SurveyPrintItem
    {
        public int SurveyItemId { get; set; }
        public int SerialNo { get; set; }
        /// <summary>
        /// Unlike SurveyItem, Location, Component, Damage, Repair and Unit hold display text rather
        /// than code ids.
        /// </summary>
        public string? Location { get; set; }
        public string? Component { get; set; }
        public string? Damage { get; set; }
        public string? Repair { get; set; }
        public string? Responsibility { get; set; }
        public string? Unit { get; set; }
        public string? Remarks { get; set; }
        public decimal Length { get; set; }
        public decimal Width { get; set; }
        public decimal Qty { get; set; }
        public List<SurveyImage> Images { get; set; } = new();
    }
}
