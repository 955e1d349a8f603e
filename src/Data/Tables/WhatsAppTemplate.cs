/*
 * Stores a named WhatsApp message template with an optional code, its text and an active flag.
 */
namespace ZenbeRio.Data.Tables
{
    public class WhatsAppTemplate
    {
        public int WhatsappTemplateId { get; set; }

        public bool IsActive { get; set; }

        public string? MessageText { get; set; }

        public string? TemplateCode { get; set; }

        public string TemplateName { get; set; } = null!;
    }
}
