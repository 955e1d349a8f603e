using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    /// <summary>
    /// Lookup entity for a movement with an optional name, a type of up to three characters and a
    /// MscMc code of up to five. Inward requires one through MoveId.
    /// </summary>
    public class Movement
    {
        /// <summary>
        /// [Key] is needed because MoveId matches neither Id nor MovementId.
        /// </summary>
        [Key]
        public int MoveId { get; set; }

        [MaxLength(20)]
        public string? MoveName { get; set; }

        [MaxLength(3)]
        public string? MoveType { get; set; }

        [MaxLength(5)]
        public string? MscMc { get; set; }
    }
}
