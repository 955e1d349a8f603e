/*
 * Entity for a destination with a required Description and DestName of up to 100 characters each,
 * an optional EdiId of up to 15, and audit fields.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class Destination
    {
        /// <summary>
        /// [Key] is needed because DestId matches neither Id nor DestinationId.
        /// </summary>
        [Key]
        public int DestId { get; set; }

        [MaxLength(100)]
        public string Description { get; set; } = null!;

        [MaxLength(100)]
        public string DestName { get; set; } = null!;

        [MaxLength(15)]
        public string? EdiId { get; set; }

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreateOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }
    }
}
