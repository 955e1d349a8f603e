/*
 * Maps one voyage of a vessel, with its berthing time, Injobno and Outjobno values and the inward
 * passes made against it.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class VesselVoy
    {
        /// <summary>
        /// The voyage number alone is the primary key, so two vessels cannot share one; it is text
        /// and must be supplied on insert.
        /// </summary>
        [Key]
        [MaxLength(10)]
        public string VoyageNo { get; set; } = null!;

        public DateTime? BerthedOn { get; set; }

        [MaxLength(15)]
        public string? Injobno { get; set; }

        [MaxLength(15)]
        public string? Outjobno { get; set; }

        public int VesselId { get; set; }

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }

        public ICollection<Inward> Inwards { get; set; } = new List<Inward>();

        public Vessel? Vessel { get; set; }
    }
}
