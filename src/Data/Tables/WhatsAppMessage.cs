/*
 * Logs one WhatsApp message sent to a mobile number: its text, sender and time, a success flag and
 * any error text.
 */
namespace ZenbeRio.Data.Tables
{
    public class WhatsAppMessage
    {
        public long WhatsappMessageId { get; set; }

        public string? ErrorMessage { get; set; }

        public bool IsSuccess { get; set; }

        public string MessageText { get; set; } = null!;

        public string MobileNo { get; set; } = null!;

        public string? SentBy { get; set; }

        public DateTime SentOn { get; set; }
    }
}
