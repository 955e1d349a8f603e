/*
 * Maps a container size and type master: ISO name, length and height as short text, a size type
 * label and its description, plus audit fields.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class SizeAndType
    {
        /// <summary>
        /// [Key] is needed because SizetypeId matches neither Id nor SizeAndTypeId; without it EF
        /// Core finds no key.
        /// </summary>
        [Key]
        public int SizetypeId { get; set; }

        [MaxLength(5)]
        public string InHeight { get; set; } = null!;

        [MaxLength(5)]
        public string InLength { get; set; } = null!;

        [MaxLength(4)]
        public string IsoName { get; set; } = null!;

        [MaxLength(15)]
        public string SizeType { get; set; } = null!;

        [MaxLength(50)]
        public string SizeTypeDesc { get; set; } = null!;

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }
    }
}
