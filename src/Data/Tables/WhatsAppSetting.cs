/*
 * Holds the WhatsApp sending settings: API URL and key, default country code and an enabled flag.
 */
namespace ZenbeRio.Data.Tables
{
    public class WhatsAppSetting
    {
        public int WhatsAppSettingId { get; set; }

        public string? ApiKey { get; set; }

        public string? ApiUrl { get; set; }

        public string? DefaultCountryCode { get; set; }

        public bool IsEnabled { get; set; }
    }
}
