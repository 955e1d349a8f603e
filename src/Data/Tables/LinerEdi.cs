/*
 * Entity keyed by LineId, holding a liner's EDI identifiers: location, operator, port and receiver
 * ids, each up to 15 characters, plus an optional name.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class LinerEdi
    {
        /// <summary>
        /// [Key] is needed because LineId matches neither Id nor LinerEdiId; no navigation to Liner
        /// is declared.
        /// </summary>
        [Key]
        public int LineId { get; set; }

        [MaxLength(100)]
        public string? LineName { get; set; }

        [MaxLength(15)]
        public string? LocationId { get; set; }

        [MaxLength(15)]
        public string? OperatorId { get; set; }

        [MaxLength(15)]
        public string? PortId { get; set; }

        [MaxLength(15)]
        public string? ReceiverId { get; set; }
    }
}
