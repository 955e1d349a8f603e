/*
 * Records a quantity of seals for a line on a date, with optional remarks.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class Seal
    {
        public int SealId { get; set; }

        public int LineId { get; set; }

        public int Qnty { get; set; }

        [MaxLength(150)]
        public string? Remarks { get; set; }

        public DateTime SealDate { get; set; }

        /// <summary>
        /// The attribute is needed because LineId does not match Liner plus Id.
        /// </summary>
        [ForeignKey(nameof(LineId))]
        public Liner? Liner { get; set; }
    }
}
