/*
 * Reads and writes the mail.conf file used for e-mail notification. GetEmailNotificationEntity
 * parses the file in the old configuration folder back into an EmailNotification, relying on the
 * line order that Parse writes. Save and PrepareForDownload render the current project through
 * Parse into the new configuration folder or the temp folder, then copy the files found in the
 * vault folder next to it. TransferFileToVault fills that vault folder. All callers share one
 * lazily created instance guarded by a lock.
 */
using System;
using System.IO;
using System.Text;
using CalraVia.Configurators.Common.Entities.Misc;
using CalraVia.Core.Utils;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources.Languages;

namespace calravia.WSConfig.Configurator.Managers
{
    /// <summary>
    /// Object that manage EmailNotification entity
    /// </summary>
    internal class EmailNotificationManager
    {
        private static readonly object _lockObj = new object();

        private static EmailNotificationManager _instance;

        /// <summary>
        /// Manage the instance allocation
        /// </summary>
        /// <returns>Return the current instance</returns>
        internal static EmailNotificationManager GetInstance()
        {
            lock (_lockObj)
            {
                // The manager is built on first use and the same object is returned afterwards;
                // after ReleaseInstance, the next call builds a new one.
                return _instance ?? (_instance = new EmailNotificationManager());
            }
        }

        /// <summary>
        /// Manage the instance release
        /// </summary>
        internal static void ReleaseInstance()
        {
            _instance = null;
        }

        /// <summary>
        /// Read values from file and returns an EmailNotification istance.
        /// </summary>
        internal EmailNotification GetEmailNotificationEntity()
        {
            // Any failure returns null, so callers must check for it. Failures include a missing
            // file, a line missing at the end (ReadLine returns null), or a line shorter than four
            // characters where port or tls is tested.
            try
            {
                EmailNotification item = new EmailNotification();
                string fileToOpen = Path.Combine(AppFolderManager.GetFolder(FolderTypes.OldConfiguration), "mail.conf");

                using (StreamReader reader = new StreamReader(fileToOpen))
                {
                    // Lines are read in the fixed order Parse writes them, each with its keyword
                    // removed and then trimmed. Only the first account block is read; the portal
                    // block and the default line are ignored.
                    item.AccountDescription = reader.ReadLine().Replace("account", string.Empty).Trim();
                    item.SMTPServerAddress = reader.ReadLine().Replace("host", string.Empty).Trim();

                    string line = reader.ReadLine();
                    bool existPort = false;
                    item.Port = string.Empty;
                    // The port line is optional. For "port 587", Port becomes "587" and the next
                    // line is read as the sender; otherwise Port stays empty and this same line is
                    // the from line.
                    if (line.Substring(0, 4) == "port")
                    {
                        item.Port = line.Replace("port", string.Empty).Trim();
                        existPort = true;
                    }
                    item.SendersEmail = existPort ? reader.ReadLine().Replace("from", string.Empty).Trim() : line.Replace("from", string.Empty).Trim();

                    string authenticationLine = reader.ReadLine().Replace("auth", string.Empty).Trim();
                    // The keyword is the name Parse wrote, the grid's types (e.g. "plainorcrammd5")
                    // as well as "login", "plain", "cram-md5" and "digest-md5".
                    EmailNotification.AuthenticationTypes authenticationType;
                    // A word that matches no enum member falls back to __Null. __Null itself
                    // round-trips: Parse writes it as "--null", and swapping dashes back gives
                    // "__null".
                    item.AuthenticationType = Enum.TryParse(authenticationLine.Replace('-', '_'), true, out authenticationType) ? authenticationType : EmailNotification.AuthenticationTypes.__Null;

                    if (item.AuthenticationType != EmailNotification.AuthenticationTypes.__Null)
                    {
                        // User and password lines are written only for a real authentication type,
                        // so with __Null they are not read and the next line is the TLS one.
                        item.User = reader.ReadLine().Replace("user", string.Empty).Trim();
                        item.Password = reader.ReadLine().Replace("password", string.Empty).Trim();
                    }

                    line = reader.ReadLine();
                    existPort = false;
                    item.Tls = EmailNotification.EnablingStates.Off;
                    // The tls line is optional, and the trailing space keeps "tls_starttls" from
                    // matching. When the line is absent, Tls stays Off and this same line holds
                    // the STARTTLS setting, where any value but "off" means On.
                    if (line.Substring(0, 4) == "tls ")
                    {
                        item.Tls = line.Replace("tls", string.Empty).Trim() == "off" ? EmailNotification.EnablingStates.Off : EmailNotification.EnablingStates.On;
                        existPort = true;
                    }
                    item.StartTls = existPort ? reader.ReadLine().Replace("tls_starttls", string.Empty).Trim() == "off" ? EmailNotification.EnablingStates.Off : EmailNotification.EnablingStates.On :
                        line.Replace("tls_starttls", string.Empty).Trim() == "off" ? EmailNotification.EnablingStates.Off : EmailNotification.EnablingStates.On;

                    line = reader.ReadLine();
                    // "tls_certcheck off" means no trust file. Otherwise the keyword and the fixed
                    // folder prefix are stripped, leaving the bare file name, or an empty string
                    // when the line held only the keyword.
                    item.TlsTrustFile = line == "tls_certcheck off" ? string.Empty : line.Replace("tls_trust_file", string.Empty).Replace("/home/calravia/cfg/extra/6/", string.Empty).Trim();
                }
                return item;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Generates and invokes the creation of specific files for this section in project. 
        /// Creates the mail.conf file.
        /// </summary>
        internal void Save()
        {
            // The file is skipped only when e-mail is disabled and the portal is absent or
            // disabled; either one being enabled is enough to write it.
            if (AppHelper.GetProject().Email.Enabling == "0" && (AppHelper.GetProject().MyHomePortal == null || AppHelper.GetProject().MyHomePortal.PortalEnablingMode == "0"))
                return;
            // Create the file
            using (TextWriter writer = new StreamWriter(Path.Combine(AppFolderManager.GetFolder(FolderTypes.NewConfiguration), "mail.conf")))
            {
                writer.Write(Parse(AppHelper.GetProject().Email.Notification, AppHelper.GetProject().MyHomePortal));
            }
            // Copy vault files to cfg folder
            string[] files = Directory.GetFiles(AppFolderManager.GetFolder(FolderTypes.VaultProject));
            foreach (string file in files)
            {
                // Vault files keep their own names. File.Copy without an overwrite flag throws if
                // a file of that name already exists in the target folder.
                File.Copy(file, Path.Combine(AppFolderManager.GetFolder(FolderTypes.NewConfiguration), Path.GetFileName(file)));
            }
        }

        /// <summary>
        /// Produces the same output as Save, but into the temp folder. That folder is emptied
        /// first, so nothing from an earlier run remains even when the method returns early.
        /// </summary>
        internal void PrepareForDownload()
        {
            // Clear C# temp folder
            AppFolderManager.ClearFolder(FolderTypes.TempFiles, BTUtil.DeleteOptions.DeleteFiles | BTUtil.DeleteOptions.DeleteFolders);

            // Return if E-mail notification not selected.
            if (AppHelper.GetProject().Email.Enabling == "0" && (AppHelper.GetProject().MyHomePortal == null || AppHelper.GetProject().MyHomePortal.PortalEnablingMode == "0"))
                return;

            // Create the file in temp folder
            var tempConfigProjectFolder = AppFolderManager.GetFolder(FolderTypes.TempFiles);
            string fileName = Path.Combine(tempConfigProjectFolder, "mail.conf");
            using (TextWriter writer = new StreamWriter(fileName))
            {
                writer.Write(Parse(AppHelper.GetProject().Email.Notification, AppHelper.GetProject().MyHomePortal));
            }

            // Copy vault files to temp folder
            string[] files = Directory.GetFiles(AppFolderManager.GetFolder(FolderTypes.VaultProject));
            foreach (string file in files)
            {
                File.Copy(file, Path.Combine(AppFolderManager.GetFolder(FolderTypes.TempFiles), Path.GetFileName(file)));
            }
        }

        /// <summary>
        /// Clearing comes first, so when the file does not exist the earlier vault contents are
        /// still removed and nothing replaces them.
        /// </summary>
        internal void TransferFileToVault(string fileName)
        {
            // Clear Vault folder
            AppFolderManager.ClearFolder(FolderTypes.VaultProject, BTUtil.DeleteOptions.DeleteFiles | BTUtil.DeleteOptions.DeleteFolders);
            if (File.Exists(fileName))
                File.Copy(fileName, Path.Combine(AppFolderManager.GetFolder(FolderTypes.VaultProject), Path.GetFileName(fileName)));
        }

        /// <summary>
        /// Provvede a parsare
        /// </summary>
        private static string Parse(EmailNotification emailNotification, WSConfigProject.MyHomePortalNode myHomePortal)
        {
            // Builds up to three parts: the user's account when e-mail is enabled, the MHE portal
            // account when the portal is enabled, and a final line naming the default account.
            // Each account block ends with a blank line.
            StringBuilder contentString = new StringBuilder();

            if (AppHelper.GetProject().Email.Enabling == "1")
            {
                contentString.AppendLine(string.Format("account {0}", emailNotification.AccountDescription));
                contentString.AppendLine(string.Format("host {0}", emailNotification.SMTPServerAddress));
                // A blank port is left out, which is what lets the reader treat the port line as
                // optional.
                if (emailNotification.Port.Trim() != string.Empty)
                    contentString.AppendLine(string.Format("port {0}", emailNotification.Port));
                contentString.AppendLine(string.Format("from {0}", emailNotification.SendersEmail));
                // Underscores become dashes, the reverse of the swap the reader applies before
                // parsing.
                contentString.AppendLine(string.Format("auth {0}", emailNotification.AuthenticationType.ToString().ToLower().Replace('_', '-')));
                if (emailNotification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null)
                {
                    contentString.AppendLine(string.Format("user {0}", emailNotification.User));
                    contentString.AppendLine(string.Format("password {0}", emailNotification.Password));
                }
                // The tls line appears only when TLS is not Off, so the reader can detect it; the
                // tls_starttls line is always written.
                if (emailNotification.Tls != EmailNotification.EnablingStates.Off)
                    contentString.AppendLine(string.Format("tls {0}", emailNotification.Tls.ToString().ToLower()));
                contentString.AppendLine(string.Format("tls_starttls {0}", emailNotification.StartTls.ToString().ToLower()));
                // Certificate checking is turned off only when TLS is on and no trust file is set.
                // With TLS off and no file, a tls_trust_file line without a path is written, and
                // it reads back as an empty trust file.
                if (emailNotification.Tls == EmailNotification.EnablingStates.On && emailNotification.TlsTrustFile == string.Empty)
                {
                    contentString.AppendLine("tls_certcheck off");
                }
                else
                {
                    // Only the file name is kept. For example, C:\certs\ca.pem becomes
                    // /home/calravia/cfg/extra/6/ca.pem.
                    contentString.AppendLine(string.Format("tls_trust_file {0}", emailNotification.TlsTrustFile == string.Empty ? string.Empty : "/home/calravia/cfg/extra/6/" + Path.GetFileName(emailNotification.TlsTrustFile)));
                }
                contentString.AppendLine(string.Empty);
            }
            // The portal account has a fixed name and a sender built from the contract value, and
            // gets no port, authentication or TLS lines.
            if (myHomePortal != null && myHomePortal.PortalEnablingMode == "1")
            {
                contentString.AppendLine("account MHE");
                contentString.AppendLine(string.Format("host {0}", myHomePortal.SMTPServerAddress));
                contentString.AppendLine(string.Format("from {0}", string.Format("BT_{0}@portal-mail.example", myHomePortal.Contract)));
                contentString.AppendLine(string.Empty);
            }
            // The default line names the user's account, so it exists only when e-mail is enabled;
            // with only the portal on, no default is set.
            if (AppHelper.GetProject().Email.Enabling == "1")
                contentString.AppendLine(string.Format("account default : {0}", emailNotification.AccountDescription));
            return contentString.ToString();
        }
    }
}
