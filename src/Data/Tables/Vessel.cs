/*
 * Maps a vessel with its agent, EDI id, audit fields and voyages.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class Vessel
    {
        public int VesselId { get; set; }

        [MaxLength(100)]
        public string? AgentName { get; set; }

        [MaxLength(100)]
        public string? EdiId { get; set; }

        [MaxLength(100)]
        public string VesselName { get; set; } = null!;

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }

        /// <summary>
        /// Pairs with VesselVoy.Vessel and VesselId, and starts empty so voyages can be added
        /// before saving.
        /// </summary>
        public ICollection<VesselVoy> VesselVoys { get; set; } = new List<VesselVoy>();
    }
}
