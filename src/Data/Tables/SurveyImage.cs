/*
 * Records one photo file for a survey item: its file name, path and source, and who captured it
 * and when.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class SurveyImage
    {
        public int SurveyImageId { get; set; }

        [MaxLength(30)]
        public string? CapturedBy { get; set; }

        public DateTime CapturedOn { get; set; }

        [MaxLength(30)]
        public string? DeletedBy { get; set; }

        public DateTime? DeletedOn { get; set; }

        [MaxLength(200)]
        public string ImageFileName { get; set; } = null!;

        [MaxLength(300)]
        public string ImagePath { get; set; } = null!;

        [MaxLength(20)]
        public string ImageSource { get; set; } = null!;

        /// <summary>
        /// IsDeleted together with DeletedBy and DeletedOn marks an image as removed while its row
        /// stays, so readers must filter on the flag.
        /// </summary>
        public bool IsDeleted { get; set; }

        public int SurveyItemId { get; set; }

        public SurveyItem? SurveyItem { get; set; }
    }
}
