/*
 * Entity for a container placed at a stack Level, with the AvStatus rows that point to it through
 * StackEntryId. The StatusHistory list starts empty, so it is never null.
 */
namespace ZenbeRio.Data.Tables
{
    public class ContStackEntry
    {
        public int StackEntryId { get; set; }

        public string ContainerNo { get; set; } = null!;

        public int Level { get; set; }

        public DateTime PlacedOn { get; set; }

        public ICollection<AvStatus> StatusHistory { get; set; } = new List<AvStatus>();
    }
}
