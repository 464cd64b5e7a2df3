using System;

namespace CalraVia.Configurators.Common.Entities.Misc
{
    /// <summary>
    /// The e-mail account the device sends notifications from (mail.conf).
    /// </summary>
    public class EmailNotification
    {
        /// <summary>
        /// __Null is no SMTP authentication, which the property grid, whose choices are NotDefined
        /// to OAuth2, calls NotDefined; the mail.conf keyword of the others is the lower-case name
        /// with '-' for '_'.
        /// </summary>
        public enum AuthenticationTypes
        {
            __Null,
            NotDefined = __Null,
            Login,
            Plain,
            CRAM_MD5,
            DIGEST_MD5,
            PlainOrCramMd5,
            PopBeforeSmtp,
            PopAfterSmtp,
            OAuth2
        }

        /// <summary>
        /// Written to mail.conf as "off" / "on".
        /// </summary>
        public enum EnablingStates
        {
            Off,
            On
        }

        public EmailNotification()
        {
            AccountDescription = SendersEmail = SMTPServerAddress = User = Password = Port = TlsTrustFile = String.Empty;
        }

        public string AccountDescription { get; set; }

        public string SendersEmail { get; set; }

        public string SMTPServerAddress { get; set; }

        public AuthenticationTypes AuthenticationType { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public string Port { get; set; }

        public EnablingStates Tls { get; set; }

        public EnablingStates StartTls { get; set; }

        public string TlsTrustFile { get; set; }
    }
}
