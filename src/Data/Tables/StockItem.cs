/*
 * Maps a stock item with its category, GST rate, HSN code, part number, stock group and unit.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class StockItem
    {
        /// <summary>
        /// [Key] is needed because ItemId is neither Id nor StockItemId.
        /// </summary>
        [Key]
        public int ItemId { get; set; }

        public string Category { get; set; } = null!;

        [MaxLength(100)]
        public string? DisplayName { get; set; }

        public decimal GstRate { get; set; }

        [MaxLength(10)]
        public string? HSNCode { get; set; }

        [MaxLength(100)]
        public string ItemName { get; set; } = null!;

        [MaxLength(15)]
        public string? PartNo { get; set; }

        public int StkGroupId { get; set; }

        public int UnitId { get; set; }

        /// <summary>
        /// StkGroupId does not match StockGroups plus Id, so the attribute is required; Units has
        /// none and relies on EF Core's conventions to reach UnitId.
        /// </summary>
        [ForeignKey(nameof(StkGroupId))]
        public StockGroup? StockGroups { get; set; }

        public Unit? Units { get; set; }
    }
}
