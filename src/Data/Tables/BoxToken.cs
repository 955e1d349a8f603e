/*
 * Entity with no attributes of its own; BoxTokenConfiguration sets its table, lengths, defaults,
 * indexes and Liner link.
 */
namespace ZenbeRio.Data.Tables
{
    public class BoxToken
    {
        /// <summary>
        /// A long key, generated by the database on insert.
        /// </summary>
        public long BoxTokenId { get; set; }

        public string? DriverMobile { get; set; }

        public string? DriverName { get; set; }

        public DateTime EntryOn { get; set; }

        public bool IsCancelled { get; set; }

        public int? LineId { get; set; }

        public string? OutPassNo { get; set; }

        public DateTime? OutPassOn { get; set; }

        public string? Remarks { get; set; }

        /// <summary>
        /// null! only satisfies the compiler; the configuration is what makes the column required.
        /// </summary>
        public string Status { get; set; } = null!;

        public DateTime TokenDate { get; set; }

        public string TokenNo { get; set; } = null!;

        public int TokenSlNo { get; set; }

        public string VehicleNo { get; set; } = null!;

        public string? UserCreated { get; set; }

        public DateTime UserCreatedOn { get; set; }

        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }

        /// <summary>
        /// Optional, because LineId is nullable.
        /// </summary>
        public Liner? Liner { get; set; }
    }
}
