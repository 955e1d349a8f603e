/*
 * Entity for a queued message of a given MessageType and content for one container. IsSent,
 * SentDate, RetryCount and LastError record how sending went.
 */
namespace ZenbeRio.Data.Tables
{
    public class EdiQueue
    {
        public long Id { get; set; }

        public string ContainerNo { get; set; } = null!;

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Both pass ids are nullable longs, so a row can name an in-pass, an out-pass, either or
        /// neither.
        /// </summary>
        public long? InPassId { get; set; }

        public bool IsSent { get; set; }

        public string? LastError { get; set; }

        public string MessageContent { get; set; } = null!;

        public string MessageType { get; set; } = null!;

        public long? OutPassId { get; set; }

        /// <summary>
        /// A non-nullable int, so a new row starts at 0.
        /// </summary>
        public int RetryCount { get; set; }

        public DateTime? SentDate { get; set; }
    }
}
