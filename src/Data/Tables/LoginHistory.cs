/*
 * Entity for one login record. The mobile Login action adds one per successful login with the IP
 * address, a fixed computer name and a browser label.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class LoginHistory
    {
        /// <summary>
        /// [Key] is needed because LoginId matches neither Id nor LoginHistoryId.
        /// </summary>
        [Key]
        public int LoginId { get; set; }

        public string Browser { get; set; } = null!;

        public string ComputerName { get; set; } = null!;

        public string IPAddress { get; set; } = null!;

        public DateTime LoginTime { get; set; }

        public int UserId { get; set; }

        public string UserName { get; set; } = null!;
    }
}
