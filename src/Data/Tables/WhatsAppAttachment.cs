/*
 * Records a file attached to a queued WhatsApp message, by name, path and type, linked through
 * WhatsappQueueId.
 */
namespace ZenbeRio.Data.Tables
{
    public class WhatsAppAttachment
    {
        public long WhatsappAttachmentId { get; set; }

        public string? FileName { get; set; }

        public string? FilePath { get; set; }

        public string? FileType { get; set; }

        public long WhatsappQueueId { get; set; }

        public WhatsAppQueue? WhatsAppQueue { get; set; }
    }
}
