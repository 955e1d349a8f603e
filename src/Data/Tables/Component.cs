/*
 * Lookup entity keyed by a string CompId of at most four characters, with an optional name and
 * Group.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class Component
    {
        /// <summary>
        /// [Key] is needed because CompId matches neither Id nor ComponentId, the names EF looks
        /// for.
        /// </summary>
        [Key]
        [MaxLength(4)]
        public string CompId { get; set; } = null!;

        [MaxLength(100)]
        public string? CompName { get; set; }

        public string? Group { get; set; }
    }
}
