/*
 * Maps a stock group; [Key] is needed because StkGroupId is not StockGroupId.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class StockGroup
    {
        [Key]
        public int StkGroupId { get; set; }

        public string? GroupDesc { get; set; }

        public string? StkGroupName { get; set; }
    }
}
