/*
 * Lists report fields with display names and a serial number for a line and a base template; no
 * property matches EF Core's key convention.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class RepTemplate
    {
        public int BaseId { get; set; }

        public int LineId { get; set; }

        public string? RepName { get; set; }

        public int SerialNo { get; set; }

        public string? RepField { get; set; }

        public string? DispName { get; set; }

        /// <summary>
        /// BaseId does not follow the navigation name plus Id, so this attribute links BaseTemplate
        /// to it.
        /// </summary>
        [ForeignKey(nameof(BaseId))]
        public BaseTemplate? BaseTemplate { get; set; }
    }
}
