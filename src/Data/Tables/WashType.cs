/*
 * Maps a wash type with a name of up to four characters, a description and optional costs under
 * the 20 and 40 suffixes.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class WashType
    {
        public int WashTypeId { get; set; }

        public decimal? Cost20 { get; set; }

        public decimal? Cost40 { get; set; }

        [MaxLength(30)]
        public string? Description { get; set; }

        [MaxLength(4)]
        public string? WashTypeName { get; set; }
    }
}
