/*
 * Drives Program A's project jobs (new, validate, save, open, e-mail) through the single shared
 * ProgramA. Each step runs on the program's UI thread through Run or Click, and the actions passed
 * after a step answer, in order, the modal dialogs it opens. Click returns the texts of the
 * answered dialogs, which the asserts index. Project files are written under one temporary folder.
 * Rewrite unzips a saved project with the project password, edits its conf.xml and zips it back,
 * so tests can open files the program would not write itself. Private fields such as
 * _isCurrentProjectValid and _fileName are read by reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator;
using calravia.WSConfig.Configurator.Managers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Configurators.Common.Entities.Misc;
using CalraVia.Core.Utils;
using Xunit;

namespace CalraVia.Tests.WSConfig
{
    /// <summary>Program A's project jobs: new, validate, save, open, e-mail notification.</summary>
    [Collection("ProgramA")]
    public class ProjectJobTests
    {
        /// <summary>
        /// The static initializer empties this folder once, when the class is first used; every
        /// test here writes into it under its own file names.
        /// </summary>
        private static readonly string Folder = UiProgram.EmptyFolder(Path.Combine(Path.GetTempPath(), "wsconfig-projects"));

        /// <summary>
        /// The same running program serves every test in the "ProgramA" collection, and xUnit does
        /// not run tests of one collection in parallel, so the program's state carries over between
        /// tests.
        /// </summary>
        private readonly ProgramA _program = ProgramA.Instance;

        [Fact]
        public void NewProjectFromTheStartMenuAndFromTheMainMenuWithTheSavePrompt()
        {
            // The start menu, as at start: its New builds the whole tree, selects the root,
            // validates, and hands over to the main form.
            _program.Run(() => { AppHelper.AppMainForm.Hide(); AppHelper.AppStartMenuForm.Show(); });
            // NewProject types the name in NewProjectForm and answers a save prompt with No if one
            // appears.
            _program.NewProject("Home");
            Assert.True(_program.Run(() => AppHelper.AppMainForm.Visible && !AppHelper.AppStartMenuForm.Visible));
            Assert.Equal("Home", _program.Run(() => AppHelper.GetProject().ProjectName));
            // The tree holds one node per configured node type, so New built the whole tree.
            Assert.Equal(GenericUtilities.ConfigNodes.Count, _program.Run(() => AppHelper.TreeManager.NodeNumber));
            Assert.Equal("root", _program.Run(() => AppHelper.TreeManager.SelectedNode.GetNodeAttributes().Name));
            Assert.True(IsValid());

            // The main menu's New on a modified project asks to save it first: Cancel keeps it.
            _program.Run(() => AppHelper.GetProject().ReportModifications());
            // One answer, one text: Cancel on the save prompt stops New, which the unchanged
            // project name below confirms.
            List<string> texts = _program.Click("_new", UiProgram.Press(DialogResult.Cancel));
            Assert.Equal(new[] { Lang.mainForm_message_confirmSaveFormat("Home") }, texts);
            Assert.Equal("Home", _program.Run(() => AppHelper.GetProject().ProjectName));

            // Yes, with the file's folder gone: the failed save is told before New goes on.
            string gone = UiProgram.EmptyFolder(Path.Combine(Folder, "gone"));
            // Save as first gives the project a file in a folder that is then deleted, so the save
            // that Yes starts next has nowhere to write.
            _program.Click("_saveAs", UiProgram.File(Path.Combine(gone, "home.wsc")));
            Directory.Delete(gone, true);
            _program.Run(() => AppHelper.GetProject().ReportModifications());
            // The answers are Yes on the save prompt, OK on the error that follows (texts[1]),
            // then Cancel on the third dialog New opens after it.
            texts = _program.Click("_new", UiProgram.Press(DialogResult.Yes), UiProgram.Press(DialogResult.OK), UiProgram.Press(DialogResult.Cancel));
            Assert.Equal(Lang.err_unableToSaveProject, texts[1]);

            _program.NewProject("Flat");
            Assert.Equal("Flat", _program.Run(() => AppHelper.GetProject().ProjectName));
            // The project just made is not marked modified.
            Assert.False(_program.Run(() => ProjectFileManager.GetInstance(null, null).IsModified()));
        }

        [Fact]
        public void NewProjectFormKeepsOKDisabledForANameThatBreaksTheRule()
        {
            _program.NewProject("Rule");
            List<bool> enabled = new List<bool>();
            // The dialog's name box is typed into and OK's state read after each text; closing by
            // DialogResult Cancel makes no project, so "Rule" stays.
            _program.Click("_new", dialog =>
            {
                TextBox name = ProgramA.All(dialog).OfType<TextBox>().First();
                Button ok = (Button)typeof(DialogForm).GetField("uiButtonOK", Flags).GetValue(dialog);
                foreach (string text in new[] { "", "   ", "a/b", "<x>", "n*", "Casa 2_b.c-d" })
                {
                    name.Text = text;
                    enabled.Add(ok.Enabled);
                }
                dialog.DialogResult = DialogResult.Cancel;
            });
            // Only the last name, made of letters, a digit, a space, an underscore, a dot and a
            // hyphen, enables OK; the empty, blank and /, <, >, * names leave it disabled.
            Assert.Equal(new[] { false, false, false, false, false, true }, enabled);
            Assert.Equal("Rule", _program.Run(() => AppHelper.GetProject().ProjectName));
        }

        [Fact]
        public void ValidationColoursTheFaultyNodeAndADownloadIsRefusedWhileTheProjectHasErrors()
        {
            // A project whose router is outside the device's subnet: the ethernet node's error.
            _program.NewProject("Router");
            string file = Path.Combine(Folder, "router.wsc");
            _program.Click("_saveAs", UiProgram.File(file));
            // Rewrite keeps the project password, so the edited file still opens.
            Rewrite(file, conf => conf.SelectSingleNode("configuratore/setup/ethernet/lan/router").InnerText = "10.0.0.1");
            _program.Click("_open", UiProgram.File(file), UiProgram.Leave);

            Assert.Equal(Color.Red, _program.Run(() => ColourOf("ethernet")));
            // The clock node is the control case: it has no error and keeps the normal colour.
            Assert.Equal(Color.Black, _program.Run(() => ColourOf("clock")));
            Assert.False(IsValid());
            Assert.NotNull(_program.Run(() => AppHelper.AppMainForm.uiStatusBar.Panels["ProjectValidity"].Image));
            // The download is refused with a single message while validation has failed.
            List<string> texts = _program.Click("_download", UiProgram.Press(DialogResult.OK));
            Assert.Equal(new[] { Lang.mainForm_message_projectNotValid }, texts);

            // A new project of the same name starts valid again, with the ethernet node back in
            // black.
            _program.NewProject("Router");
            Assert.Equal(Color.Black, _program.Run(() => ColourOf("ethernet")));
            Assert.True(IsValid());
        }

        [Fact]
        public void SaveWritesThePasswordProtectedProjectAndOpenReadsEveryValueBack()
        {
            _program.NewProject("Casa");
            string first = Path.Combine(Folder, "casa.wsc"), second = Path.Combine(Folder, "copy", "casa2.wsc");
            Directory.CreateDirectory(Path.GetDirectoryName(second));
            // A value set before saving, to be checked after another project has replaced this one
            // and the file has been reopened.
            _program.Run(() => AppHelper.GetProject().Clock.TimeZone = "005");
            _program.Click("_save", UiProgram.File(first));
            Assert.Equal(first, _program.Run(() => FileName()));
            Assert.False(_program.Run(() => ProjectFileManager.GetInstance(null, null).IsModified()));

            // Only the project's password opens the file.
            string unzipped = UiProgram.EmptyFolder(Path.Combine(Folder, "unzipped"));
            // Any exception type is accepted for the wrong password.
            Assert.ThrowsAny<Exception>(() => BTUtil.UnzipAll(first, "wrong", unzipped));
            BTUtil.UnzipAll(first, AppAttributes.ProjectPassword, unzipped);
            // A project without e-mail settings holds only conf.xml; the mail test below shows
            // more entries.
            Assert.Equal(new[] { "conf.xml" }, Directory.GetFiles(unzipped).Select(Path.GetFileName));

            _program.NewProject("Other");
            _program.Click("_open", UiProgram.File(first), UiProgram.Leave);
            Assert.Equal("Casa", _program.Run(() => AppHelper.GetProject().ProjectName));
            Assert.Equal("005", _program.Run(() => AppHelper.GetProject().Clock.TimeZone));
            Assert.True(_program.Run(() => ProjectFileManager.GetInstance(null, null).IsSaved()));

            // Save as starts in the folder of the project's file, and writes the same project.
            string start = null;
            _program.Click("_saveAs", dialog =>
            {
                // The file dialog form keeps the FileDialog it wraps in a private "owner" field;
                // its InitialDirectory is where Save as starts.
                start = ((FileDialog)dialog.GetType().GetField("owner", Flags).GetValue(dialog)).InitialDirectory;
                UiProgram.File(second)(dialog);
            });
            // The start folder is the folder of casa.wsc, the file last saved or opened.
            Assert.Equal(Folder, start);
            // Both archives hold the same conf.xml text.
            Assert.Equal(Conf(first), Conf(second));

            // The file is written in ISO-8859-1; a name beyond ASCII is read back as it was.
            _program.Run(() => AppHelper.GetProject().ProjectName = "Città");
            // Save gets no answers: after Save as the project already has a file, second, and
            // writes there.
            _program.Click("_save");
            _program.NewProject("Other");
            _program.Click("_open", UiProgram.File(second), UiProgram.Leave);
            Assert.Equal("Città", _program.Run(() => AppHelper.GetProject().ProjectName));
        }

        [Fact]
        public void OpenRefusesAFileOfAnotherProgramOrOfANewerVersionAndTellsWhyAProjectCannotBeBuilt()
        {
            _program.NewProject("Good");
            string good = Path.Combine(Folder, "good.wsc");
            _program.Click("_saveAs", UiProgram.File(good));
            // Each entry edits one field of a copy of good.wsc: the creator program's name, or its
            // version set to one the program must refuse as newer.
            var refusals = new Dictionary<string, Action<XmlDocument>>
            {
                { "other.wsc", conf => conf.SelectSingleNode("configuratore/creator_sw/name").InnerText = "AnotherProgram" },
                { "newer.wsc", conf => conf.SelectSingleNode("configuratore/creator_sw/ver_sw").InnerText = "3.7.121" },
            };
            foreach (KeyValuePair<string, Action<XmlDocument>> refusal in refusals)
            {
                string file = Path.Combine(Folder, refusal.Key);
                File.Copy(good, file, true);
                Rewrite(file, refusal.Value);
                // OpenProject is called directly rather than through a click, and its exception is
                // handed to the program's thread handler as its message loop would. texts[1] is
                // the text of the second answered dialog, the one OK answers.
                List<string> texts = _program.Run(() => AsTheMessageLoopDoes(() => AppHelper.Controller.OpenProject(true)),
                                                 UiProgram.File(file), UiProgram.Press(DialogResult.OK));
                Assert.Equal(Lang.err_unableToOpenProjectNotAlterated, texts[1]);
                // A refused open keeps the file of the project in hand.
                Assert.Equal(good, _program.Run(() => FileName()));
            }

            // A file of this program whose project lacks a part: the build's error is shown.
            string broken = Path.Combine(Folder, "broken.wsc");
            File.Copy(good, broken, true);
            // The ethernet section loses its lan child, which the project's build needs.
            Rewrite(broken, conf => conf.SelectSingleNode("configuratore/setup/ethernet").RemoveChild(conf.SelectSingleNode("configuratore/setup/ethernet/lan")));
            // Two dialogs may appear, a progress form and the error box: only a MessageBoxForm is
            // answered, and the progress form is left alone.
            Action<Form> progressOrMessage = dialog => { if (dialog.GetType().Name == "MessageBoxForm") dialog.DialogResult = DialogResult.OK; };
            List<string> shown = _program.Click("_open", UiProgram.File(broken), progressOrMessage, progressOrMessage);
            // Contains, since the error's place among the shown texts is not fixed.
            Assert.Contains(Lang.err_thinConsistentProject, shown);
        }

        [Fact]
        public void EmailNotificationIsSavedInMailConfWithItsTrustFileAndReadBackWithTheSameValues()
        {
            _program.NewProject("Mail");
            string pem = Path.Combine(Folder, "ca.pem");
            // Only the file's presence matters to the save, not a valid certificate.
            File.WriteAllText(pem, "-----BEGIN CERTIFICATE-----");
            _program.Run(() => SetEmail(pem));
            string file = Path.Combine(Folder, "mail.wsc");
            _program.Click("_saveAs", UiProgram.File(file));
            string unzipped = UiProgram.EmptyFolder(Path.Combine(Folder, "mail"));
            BTUtil.UnzipAll(file, AppAttributes.ProjectPassword, unzipped);
            // mail.conf names the trust file under the device path the program writes, and the
            // file itself is packed beside it.
            Assert.Contains("tls_trust_file /home/calravia/cfg/extra/6/ca.pem", File.ReadAllText(Path.Combine(unzipped, "mail.conf")));
            Assert.True(File.Exists(Path.Combine(unzipped, "ca.pem")));

            _program.NewProject("Other");
            _program.Click("_open", UiProgram.File(file), UiProgram.Leave);
            EmailNotification read = _program.Run(() => AppHelper.GetProject().Email.Notification);
            // The values are compared as two arrays; the trust file reads back as the bare file
            // name, not the full path SetEmail gave.
            Assert.Equal(new object[] { "home", "smtp.example.net", "587", "me@example.net", EmailNotification.AuthenticationTypes.PlainOrCramMd5, "me", "secret",
                                        EmailNotification.EnablingStates.On, EmailNotification.EnablingStates.On, "ca.pem" },
                         new object[] { read.AccountDescription, read.SMTPServerAddress, read.Port, read.SendersEmail, read.AuthenticationType, read.User, read.Password,
                                        read.Tls, read.StartTls, read.TlsTrustFile });
            Assert.Equal("1", _program.Run(() => AppHelper.GetProject().Email.Enabling));
            // Opening the project puts the packed trust file back into the project vault.
            Assert.True(File.Exists(Path.Combine(AppFolderManager.GetFolder(FolderTypes.VaultProject), "ca.pem")));
        }

        [Fact]
        public void EveryErrorCodeHasItsMessage()
        {
            // noError is left out; every code above it must resolve to a non-empty text, and the
            // code's name becomes the failure message.
            foreach (ErrorCodes code in Enum.GetValues(typeof(ErrorCodes)).Cast<ErrorCodes>().Where(c => c > ErrorCodes.noError))
            {
                Assert.False(string.IsNullOrEmpty(ErrorCodeManager.GetErrorMessage(code)), code.ToString());
            }
        }

        private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

        /// <summary>E-mail notification values, set as the node's grid sets them.</summary>
        private static void SetEmail(string trustFile)
        {
            var email = AppHelper.GetProject().Email;
            email.Enabling = "1";
            email.AdressersEmail = "you@example.net";
            EmailNotification n = email.Notification;
            n.AccountDescription = "home";
            n.SMTPServerAddress = "smtp.example.net";
            n.Port = "587";
            n.SendersEmail = "me@example.net";
            // The authentication type is set by index, as the grid does; index 1 reads back as
            // PlainOrCramMd5.
            email.ToXmlAuthenticationType(1);
            n.User = "me";
            n.Password = "secret";
            n.Tls = n.StartTls = EmailNotification.EnablingStates.On;
            n.TlsTrustFile = trustFile;
            // The trust file is copied into the vault, from which the save packs it.
            AppHelper.EmailManager.TransferFileToVault(trustFile);
            // Marks the project modified, as an edit in the grid would.
            AppHelper.GetProject().ReportModifications();
        }

        /// <summary>What the program's message loop does with an exception of a click (WSConfigurator.Start's handler).</summary>
        private static void AsTheMessageLoopDoes(Action click)
        {
            try
            {
                click();
            }
            catch (Exception ex)
            {
                // The sender is null and the exception is wrapped in ThreadExceptionEventArgs, the
                // shape the Application.ThreadException event delivers.
                ExceptionManager.ThreadExceptionHandler(null, new ThreadExceptionEventArgs(ex));
            }
        }

        private bool IsValid()
        {
            // Reads the controller's private validity flag on the UI thread.
            return _program.Run(() => (bool)typeof(AppController).GetField("_isCurrentProjectValid", Flags).GetValue(AppHelper.Controller));
        }

        private static Color ColourOf(string node)
        {
            // Touches tree controls, so callers wrap it in Run.
            return AppHelper.TreeManager.GetNodeFromName(node).GetNodeAttributes().TreeNodeImpl.ForeColor;
        }

        private static string FileName()
        {
            // The path the file manager holds for the project in hand, the one the next Save
            // writes.
            return (string)typeof(ProjectFileManager).GetField("_fileName", Flags).GetValue(ProjectFileManager.GetInstance(null, null));
        }

        private static string Conf(string file)
        {
            // The ".d" folder beside the file is emptied first, so an earlier extraction does not
            // leave a stale conf.xml.
            string folder = UiProgram.EmptyFolder(file + ".d");
            BTUtil.UnzipAll(file, AppAttributes.ProjectPassword, folder);
            return File.ReadAllText(Path.Combine(folder, "conf.xml"));
        }

        /// <summary>Changes conf.xml in a project file, keeping its password.</summary>
        internal static void Rewrite(string file, Action<XmlDocument> change)
        {
            string folder = UiProgram.EmptyFolder(file + ".d");
            BTUtil.UnzipAll(file, AppAttributes.ProjectPassword, folder);
            XmlDocument conf = new XmlDocument();
            conf.Load(Path.Combine(folder, "conf.xml"));
            // The change edits the loaded XML in place; the document is saved over the extracted
            // conf.xml before zipping.
            change(conf);
            conf.Save(Path.Combine(folder, "conf.xml"));
            // Zips every file of the folder back into the project file under the same password.
            BTUtil.Zip(file, AppAttributes.ProjectPassword, folder, "*");
        }
    }
}
