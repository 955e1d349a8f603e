/*
 * Stores one configuration value as text under a module, group and key, with an optional depot id,
 * a display name and an active flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    /// <summary>
    /// Fixes the table name to lower-case remeconfig instead of the name EF Core would derive.
    /// </summary>
    [Table("remeconfig")]
    public class RemeConfig
    {
        public int RemeConfigId { get; set; }

        [MaxLength(50)]
        public string ConfigGroup { get; set; } = null!;

        [MaxLength(100)]
        public string ConfigKey { get; set; } = null!;

        [MaxLength(100)]
        public string ConfigValue { get; set; } = null!;

        public int? DepotId { get; set; }

        [MaxLength(100)]
        public string? DisplayName { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(50)]
        public string ModuleName { get; set; } = null!;
    }
}
