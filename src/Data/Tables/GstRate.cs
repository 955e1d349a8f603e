/*
 * Entity holding one set of percentage rates: GstPer, CGstPer, SGstPer and IGstPer. Each is
 * decimal(5,2), so values reach 999.99 with two decimals, for example 12.50.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Data.Tables
{
    public class GstRate
    {
        /// <summary>
        /// [Key] is needed because GstId matches neither Id nor GstRateId.
        /// </summary>
        [Key]
        public int GstId { get; set; }

        [Column(TypeName = "decimal(5,2)")]
        public decimal CGstPer { get; set; }

        [Column(TypeName = "decimal(5,2)")]
        public decimal GstPer { get; set; }

        [Column(TypeName = "decimal(5,2)")]
        public decimal IGstPer { get; set; }

        [Column(TypeName = "decimal(5,2)")]
        public decimal SGstPer { get; set; }
    }
}
