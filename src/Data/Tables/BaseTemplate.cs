/*
 * Entity with three optional text fields and a collection of RepTemplate rows. The collection
 * starts empty, so it is never null on a new object.
 */
namespace ZenbeRio.Data.Tables
{
    public class BaseTemplate
    {
        public int BaseId { get; set; }

        public string? RepName { get; set; }

        public string? RepField { get; set; }

        public string? DispName { get; set; }

        public ICollection<RepTemplate> RepTemplates { get; set; } = new List<RepTemplate>();
    }
}
