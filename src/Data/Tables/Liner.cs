/*
 * Entity for a liner: name, AuthorId, contact person, number and email, a customer id, the
 * IsLinerEdi and IsoCheck flags, seal prefix and suffix, a man-hour rate, Rate20 and Rate40, and
 * audit fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class Liner
    {
        /// <summary>
        /// [Key] is needed because LineId matches neither Id nor LinerId.
        /// </summary>
        [Key]
        public int LineId { get; set; }

        [MaxLength(15)]
        public string AuthorId { get; set; } = null!;

        [MaxLength(25)]
        public string? ContactNo { get; set; }

        [MaxLength(100)]
        public string? ContactPerson { get; set; }

        /// <summary>
        /// CustId is required, but no Customer navigation is declared here.
        /// </summary>
        public int CustId { get; set; }

        [MaxLength(100)]
        public string? EmailId { get; set; }

        /// <summary>
        /// IsLinerEdi is a bool, while IsoCheck is a text flag of up to three characters.
        /// </summary>
        public bool IsLinerEdi { get; set; }

        [MaxLength(3)]
        public string? IsoCheck { get; set; }

        [MaxLength(100)]
        public string LineName { get; set; } = null!;

        /// <summary>
        /// ManHourRate, Rate20 and Rate40 are nullable decimal(18,2), so a missing rate stays null
        /// rather than 0.
        /// </summary>
        [Column(TypeName = "decimal(18,2)")]
        public decimal? ManHourRate { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal? Rate20 { get; set; }

        [Column(TypeName = "decimal(18,2)")]
        public decimal? Rate40 { get; set; }

        public string? SealPreFix { get; set; }

        public string? SealSuffix { get; set; }

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }
    }
}
