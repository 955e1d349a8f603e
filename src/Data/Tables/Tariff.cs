/*
 * Holds one line's rates for chemical wash, water wash, sweep, lift-on, lift-off, rental and free
 * days. Each rate is given separately under the 20 and 40 suffixes.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class Tariff
    {
        public int TariffId { get; set; }

        /// <summary>
        /// Every rate is decimal(10,2), with two places after the point and at most eight before,
        /// so the largest value is 99999999.99.
        /// </summary>
        [Column(TypeName = "decimal(10,2)")]
        public decimal ChemWash20 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal ChemWash40 { get; set; }

        /// <summary>
        /// Free days use the same decimal type as the money columns, so a value such as 7.5 can be
        /// stored.
        /// </summary>
        [Column(TypeName = "decimal(10,2)")]
        public decimal FreeDays20 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal FreeDays40 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal LiftOff20 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal LiftOff40 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal LiftOn20 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal LiftOn40 { get; set; }

        public int LineId { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal Rental20 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal Rental40 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal Sweep20 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal Sweep40 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal WaterWash20 { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal WaterWash40 { get; set; }

        /// <summary>
        /// LineId does not match Liner plus Id, so the attribute links them; nothing here stops two
        /// tariffs for the same line.
        /// </summary>
        [ForeignKey(nameof(LineId))]
        public Liner? Liner { get; set; }
    }
}
