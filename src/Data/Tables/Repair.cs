/*
 * Maps a repair code of up to four characters to its name; the string key must be supplied on
 * insert.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class Repair
    {
        [MaxLength(4)]
        public string RepairId { get; set; } = null!;

        [MaxLength(100)]
        public string? RepairName { get; set; }
    }
}
