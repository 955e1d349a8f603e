/*
 * Lookup entity with a four-character string DamageId and an optional name; EstimateItem.DamageId
 * refers to it.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class Damage
    {
        /// <summary>
        /// EF finds this key by its name, Damage plus Id, so no [Key] attribute is needed.
        /// </summary>
        [MaxLength(4)]
        public string DamageId { get; set; } = null!;

        [MaxLength(100)]
        public string? DamageName { get; set; }
    }
}
