/*
 * Lookup entity with a four-character string LocationId and an optional name;
 * EstimateItem.LocationId refers to it.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class Location
    {
        /// <summary>
        /// EF finds this key by its name, Location plus Id, so no [Key] attribute is needed.
        /// </summary>
        [MaxLength(4)]
        public string LocationId { get; set; } = null!;

        [MaxLength(100)]
        public string? LocationName { get; set; }
    }
}
