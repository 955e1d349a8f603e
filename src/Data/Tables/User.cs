/*
 * Maps an application user: email, name, role, login state and times, mobile app access with a
 * token and its expiry, a session token, a password column, and an image kept as bytes alongside a
 * file name and content type.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class User
    {
        public int UserId { get; set; }

        public string? ContentType { get; set; }

        [MaxLength(150)]
        public string EmailId { get; set; } = null!;

        public string? FileName { get; set; }

        /// <summary>
        /// IsLoggedIn, LastLogInTime and LastLogoutTime keep login state in the user row itself.
        /// </summary>
        public bool IsLoggedIn { get; set; }

        public DateTime? LastLogInTime { get; set; }

        public DateTime? LastLogoutTime { get; set; }

        public bool MobileAppAccess { get; set; }

        [MaxLength(100)]
        public string? MobileToken { get; set; }

        public DateTime? MobileTokenExpiry { get; set; }

        [MaxLength(100)]
        public string? Password { get; set; }

        [MaxLength(50)]
        public string? SessionToken { get; set; }

        public byte[]? SignImage { get; set; }

        [MaxLength(100)]
        public string UserName { get; set; } = null!;

        [MaxLength(50)]
        public string UserRole { get; set; } = null!;

        [MaxLength(30)]
        public string? UserCreated { get; set; }

        /// <summary>
        /// The creation time here is named UserCreateOn, not UserCreatedOn as in the other tables,
        /// so code and queries must use this spelling.
        /// </summary>
        public DateTime? UserCreateOn { get; set; }

        [MaxLength(30)]
        public string? UserModified { get; set; }

        public DateTime? UserModifiedOn { get; set; }
    }
}
