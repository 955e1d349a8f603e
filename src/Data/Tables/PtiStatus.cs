/*
 * Holds PTI hours and temperature as text for an in-pass on a status date; no property matches EF
 * Core's key convention.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class PtiStatus
    {
        public int InPassId { get; set; }

        [MaxLength(10)]
        public string? PtiHours { get; set; }

        [MaxLength(10)]
        public string? PtiTemp { get; set; }

        public DateTime StatusDate { get; set; }
    }
}
