/*
 * Holds a WhatsApp message waiting to go out, with its status, retry count, any error, queue and
 * send times, and an optional reference type and id.
 */
namespace ZenbeRio.Data.Tables
{
    public class WhatsAppQueue
    {
        public long WhatsappQueueId { get; set; }

        public string? ErrorMessage { get; set; }

        public string MessageText { get; set; } = null!;

        public string MobileNo { get; set; } = null!;

        public DateTime QueuedOn { get; set; }

        public string? RecipientName { get; set; }

        public long? RefId { get; set; }

        public string? RefType { get; set; }

        public int RetryCount { get; set; }

        public DateTime? SentOn { get; set; }

        public string Status { get; set; } = null!;
    }
}
