/*
 * Entity for a driver with required AadhaarNo, ContactNo, DriverName and LicenseNo, each
 * length-capped, plus audit fields. Inward refers to it through DriverId.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class Driver
    {
        public int DriverId { get; set; }

        /// <summary>
        /// AadhaarNo, ContactNo and LicenseNo are each capped at 30 characters; DriverName allows
        /// 100.
        /// </summary>
        [MaxLength(30)]
        public string AadhaarNo { get; set; } = null!;

        [MaxLength(30)]
        public string ContactNo { get; set; } = null!;

        [MaxLength(100)]
        public string DriverName { get; set; } = null!;

        [MaxLength(30)]
        public string LicenseNo { get; set; } = null!;

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }
    }
}
