/*
 * Maps a place master row; PlaceId is its key by EF Core convention and, being an int, is
 * generated by the database on insert.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class Place
    {
        public int PlaceId { get; set; }

        [MaxLength(100)]
        public string Description { get; set; } = null!;

        [MaxLength(15)]
        public string? EdiCfsOutId { get; set; }

        [MaxLength(15)]
        public string? EdiInId { get; set; }

        [MaxLength(15)]
        public string? EdiOutId { get; set; }

        /// <summary>
        /// IsCfs allows only three characters, so it holds a short text value rather than a
        /// boolean.
        /// </summary>
        [MaxLength(3)]
        public string? IsCfs { get; set; }

        [MaxLength(100)]
        public string PlaceName { get; set; } = null!;

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }
    }
}
