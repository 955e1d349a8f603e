/*
 * Maps a unit with its short name, full name and optional GstUqc.
 */
namespace ZenbeRio.Data.Tables
{
    public class Unit
    {
        public int UnitId { get; set; }

        public string? GstUqc { get; set; }

        public string ShortName { get; set; } = null!;

        public string UnitName { get; set; } = null!;
    }
}
