/*
 * Entity for one line of an Estimate. It holds four-character codes for component, damage,
 * location and repair, measured sizes and quantity, labour and material figures, tax amounts and
 * an approval flag. Optional links reach Component, Damage, Repair, SurveyItem and Unit, and
 * EstimateId ties the line to its header.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class EstimateItem
    {
        public int EstimateItemId { get; set; }

        /// <summary>
        /// Money amounts use decimal(18,2): up to 16 digits before the point and two after.
        /// </summary>
        [Column(TypeName = "decimal(18,2)")]
        public decimal AssessableValue { get; set; }

        /// <summary>
        /// ComponentId and DamageId are four-character strings that match the string keys of
        /// Component and Damage.
        /// </summary>
        [MaxLength(4)]
        public string? ComponentId { get; set; }

        [MaxLength(4)]
        public string? DamageId { get; set; }

        public int EstimateId { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal GrandTotal { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal GstAmount { get; set; }

        /// <summary>
        /// GstPercent is decimal(5,2), so it holds values up to 999.99 with two decimals, for
        /// example 12.50.
        /// </summary>
        [Column(TypeName = "decimal(5,2)")]
        public decimal GstPercent { get; set; }

        public bool IsApproved { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal LabourCost { get; set; }

        /// <summary>
        /// Length, Width and Qty use decimal(18,3), one more decimal place than the money columns.
        /// </summary>
        [Column(TypeName = "decimal(18,3)")]
        public decimal Length { get; set; }

        /// <summary>
        /// LocationId has no navigation property here, unlike the other codes.
        /// </summary>
        [MaxLength(4)]
        public string? LocationId { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal ManHourRate { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal ManHoursUsed { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal MaterialCost { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal MaterialQty { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal MaterialRate { get; set; }

        [Column(TypeName = "decimal(18,3)")]
        public decimal Qty { get; set; }

        [MaxLength(4)]
        public string? RepairId { get; set; }

        /// <summary>
        /// Responsibility holds at most two characters.
        /// </summary>
        [MaxLength(2)]
        public string? Responsibility { get; set; }

        /// <summary>
        /// SurveyItemId and UnitId are nullable, so those links are optional.
        /// </summary>
        public int? SurveyItemId { get; set; }

        public int? UnitId { get; set; }

        [Column(TypeName = "decimal(18,3)")]
        public decimal Width { get; set; }

        public Component? Component { get; set; }

        public Damage? Damage { get; set; }

        public Estimate? Estimate { get; set; }

        public Repair? Repair { get; set; }

        public SurveyItem? SurveyItem { get; set; }

        public Unit? Unit { get; set; }
    }
}
