/*
 * Entity for one survey line: SurveyId ties it to a SurveyHeader, CompId to a component, and
 * optional DamageId and RepairId to damage and repair codes, each beside its navigation property.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class ContSurveyIt
    {
        [Key]
        public int SurveyItemId { get; set; }

        public int SurveyId { get; set; } // FK to ContSurvey
        public SurveyHeader Survey { get; set; }

        [MaxLength(2)]
        public string? Side { get; set; }

        [MaxLength(2)]
        public string? Area { get; set; }

        /// <summary>
        /// Unlike Side and Area, this string is not marked nullable, so EF Core maps it as required
        /// when nullable reference types are on.
        /// </summary>
        [MaxLength(2)]
        public string PanelNo { get; set; }

        [MaxLength(2)]
        public string Responsbility { get; set; }

        [MaxLength(4)]
        public string CompId { get; set; } // FK to ContComp
        public Component ContComp { get; set; }

        [MaxLength(4)]
        public string? DamageId { get; set; } // FK to Damage
        public Damage? Damage { get; set; }

        [MaxLength(4)]
        public string? RepairId { get; set; } // FK to Repair
        public Repair? Repair { get; set; }

        [MaxLength(150)]
        public string? Remarks { get; set; }

    }
}
