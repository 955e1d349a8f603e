/*
 * Maps a transporter master with its name, contact person and number, an EDI id and audit fields.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class Transporter
    {
        /// <summary>
        /// [Key] is needed because TransId is neither Id nor TransporterId; Outward refers to it
        /// through its own TransId.
        /// </summary>
        [Key]
        public int TransId { get; set; }

        [MaxLength(20)]
        public string? ContactNo { get; set; }

        [MaxLength(50)]
        public string? ContactPerson { get; set; }

        public string? EdiId { get; set; }

        [MaxLength(50)]
        public string TransName { get; set; } = null!;

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }
    }
}
