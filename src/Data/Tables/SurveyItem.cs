/*
 * Maps one damage line of a container survey. It holds component, damage, location, repair and
 * unit codes, measurements, responsibility and remarks, and ties them to a survey header and
 * optionally to an in-pass.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class SurveyItem
    {
        public int SurveyItemId { get; set; }

        [MaxLength(4)]
        public string CompId { get; set; } = null!;

        [MaxLength(11)]
        public string ContainerNo { get; set; } = null!;

        public DateTime CreatedOn { get; set; }

        [MaxLength(4)]
        public string DamageId { get; set; } = null!;

        public int? InPassId { get; set; }

        public int? SurveyId { get; set; }

        /// <summary>
        /// Length, Width and Qty are decimal(18,3), keeping three places after the point, so 2.5 is
        /// stored as 2.500.
        /// </summary>
        [Column(TypeName = "decimal(18,3)")]
        public decimal Length { get; set; }

        [MaxLength(4)]
        public string LocationId { get; set; } = null!;

        [Column(TypeName = "decimal(18,3)")]
        public decimal Qty { get; set; }

        [MaxLength(200)]
        public string? Remarks { get; set; }

        /// <summary>
        /// RepairId has the same four-character limit as Repair's key, so every code that fits the
        /// master also fits here.
        /// </summary>
        [MaxLength(4)]
        public string RepairId { get; set; } = null!;

        [MaxLength(2)]
        public string? Responsibility { get; set; }

        public int SerialNo { get; set; }

        public int UnitId { get; set; }

        [Column(TypeName = "decimal(18,3)")]
        public decimal Width { get; set; }

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        /// <summary>
        /// CompId does not match Component plus Id, so the attribute is required; Damage, Repair
        /// and Unit rely on convention to reach DamageId, RepairId and UnitId.
        /// </summary>
        [ForeignKey(nameof(CompId))]
        public Component? Component { get; set; }

        public Damage? Damage { get; set; }

        public Repair? Repair { get; set; }

        public Unit? Unit { get; set; }

        /// <summary>
        /// Forms the other end of SurveyHeader.SurveyItems, so both navigations describe one
        /// relationship.
        /// </summary>
        public SurveyHeader? SurveyHeader { get; set; }
    }
}
