/*
 * Entity keyed by the string EmailId, holding one mail account's SMTP and IMAP server and port, an
 * SSL flag for each, a display name, a signature and a password.
 */
namespace ZenbeRio.Data.Tables
{
    public class Email
    {
        public string EmailId { get; set; } = null!;

        public string? DisplayName { get; set; }

        /// <summary>
        /// EnableSsl belongs to the SMTP settings and ImapEnableSsl to the IMAP settings.
        /// </summary>
        public bool EnableSsl { get; set; }

        public bool ImapEnableSsl { get; set; }

        public int ImapPort { get; set; }

        public string? ImapServer { get; set; }

        public string? Password { get; set; }

        public string? Signature { get; set; }

        public int SmtpPort { get; set; }

        public string? SmtpServer { get; set; }
    }
}
