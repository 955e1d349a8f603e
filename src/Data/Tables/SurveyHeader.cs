/*
 * Holds one container survey: container number, optional size type, date, surveyor, optional
 * in-pass link, status, and who created, changed, cancelled or linked it and when. Its damage
 * lines hang off SurveyItems.
 */
using System.ComponentModel.DataAnnotations;

namespace ZenbeRio.Data.Tables
{
    public class SurveyHeader
    {
        /// <summary>
        /// [Key] is needed because SurveyId is neither Id nor SurveyHeaderId.
        /// </summary>
        [Key]
        public int SurveyId { get; set; }

        [MaxLength(11)]
        public string ContainerNo { get; set; } = null!;

        public int? SizeTypeId { get; set; }

        public DateTime SurveyDate { get; set; }

        [MaxLength(50)]
        public string Surveyor { get; set; } = null!;

        public int? InPassId { get; set; }

        /// <summary>
        /// Draft, Completed, Cancelled or Linked.
        /// </summary>
        [MaxLength(20)]
        public string Status { get; set; } = null!;

        [MaxLength(200)]
        public string? Remarks { get; set; }

        [MaxLength(50)]
        public string CreatedBy { get; set; } = null!;

        public DateTime CreatedOn { get; set; }

        [MaxLength(50)]
        public string? ModifiedBy { get; set; }

        public DateTime? ModifiedOn { get; set; }

        /// <summary>
        /// Cancel and link each keep their own user and time pair, all nullable, so a header that
        /// was never cancelled or linked leaves them null.
        /// </summary>
        [MaxLength(50)]
        public string? CancelledBy { get; set; }

        public DateTime? CancelledOn { get; set; }

        [MaxLength(50)]
        public string? LinkedBy { get; set; }

        public DateTime? LinkedOn { get; set; }

        public SizeAndType? SizeType { get; set; }

        /// <summary>
        /// Starts empty so a new survey can collect items before it is saved.
        /// </summary>
        public ICollection<SurveyItem> SurveyItems { get; set; } = new List<SurveyItem>();
    }
}
