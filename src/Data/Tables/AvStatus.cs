/*
 * Entity for a status entry of one container, tied to an in-pass and to a ContStackEntry, whose
 * StatusHistory lists these rows.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class AvStatus
    {
        public int AvStatusId { get; set; }

        public string? ContStatus { get; set; }

        /// <summary>
        /// Capped at 11 characters; null! marks the property as non-nullable while letting an empty
        /// object be built.
        /// </summary>
        [MaxLength(11)]
        public string ContainerNo { get; set; } = null!;

        public int InPassId { get; set; }

        public int StackEntryId { get; set; }

        public DateTime? StatusTime { get; set; }

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreateOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }

        /// <summary>
        /// Navigation for StackEntryId, the many side of ContStackEntry.StatusHistory.
        /// </summary>
        public ContStackEntry? StackEntry { get; set; }
    }
}
