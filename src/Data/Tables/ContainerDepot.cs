/*
 * Entity for a depot: names, three address lines, city, state and zip, contact, email, Gstno,
 * Panno and audit fields. The mobile login and me endpoints return the first depot by DisplayName,
 * or by DepotName where DisplayName is null. They return its id, both names and State.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class ContainerDepot
    {
        /// <summary>
        /// [Key] is needed because DepotId matches neither Id nor ContainerDepotId.
        /// </summary>
        [Key]
        public int DepotId { get; set; }

        [MaxLength(50)]
        public string? City { get; set; }

        [MaxLength(50)]
        public string? ContactName { get; set; }

        /// <summary>
        /// ContactNo allows 21 characters.
        /// </summary>
        [MaxLength(21)]
        public string? ContactNo { get; set; }

        [MaxLength(100)]
        public string DepotName { get; set; } = null!;

        [MaxLength(100)]
        public string? Depotadd01 { get; set; }

        [MaxLength(100)]
        public string? Depotadd02 { get; set; }

        [MaxLength(100)]
        public string? Depotadd03 { get; set; }

        /// <summary>
        /// Non-nullable here, yet the mobile queries order by DisplayName ?? DepotName, so a null
        /// read from the database still sorts by DepotName.
        /// </summary>
        [MaxLength(100)]
        public string DisplayName { get; set; } = null!;

        [MaxLength(100)]
        public string Emailid { get; set; } = null!;

        [MaxLength(15)]
        public string? Gstno { get; set; }

        [MaxLength(15)]
        public string? Panno { get; set; }

        [MaxLength(50)]
        public string? State { get; set; }

        /// <summary>
        /// Zipcode holds at most six characters.
        /// </summary>
        [MaxLength(6)]
        public string? Zipcode { get; set; }

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }
    }
}
