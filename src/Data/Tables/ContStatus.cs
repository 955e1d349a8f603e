/*
 * Entity recording a BoxStatus code for a container on a StatusDate, with the in-pass id and a
 * link to the InTran row through InTranId.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class ContStatus
    {
        public int ContStatusId { get; set; }

        /// <summary>
        /// BoxStatus holds at most two characters and is required.
        /// </summary>
        [MaxLength(2)]
        public string BoxStatus { get; set; } = null!;

        public string ContainerNo { get; set; } = null!;

        public int InPassId { get; set; }

        public int InTranId { get; set; }

        public DateTime StatusDate { get; set; }

        public string? UserCreated { get; set; }

        public DateTime? UserCreatedOn { get; set; }

        public InTran? InTrans { get; set; }
    }
}
