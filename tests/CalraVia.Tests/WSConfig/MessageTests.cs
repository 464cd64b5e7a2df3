using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using Janus.Windows.EditControls;
using Xunit;

namespace CalraVia.Tests.WSConfig
{
    /// <summary>
    /// The answering machine's message files, as the node's message button handles them through
    /// MessageForm and PageNameForm. Recording and playing go through winmm's MCI, which Mono
    /// lacks: they are not run here.
    /// </summary>
    [Collection("ProgramA")]
    public class MessageTests
    {
        private const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Instance;

        private readonly ProgramA _program = ProgramA.Instance;

        [Fact]
        public void NewMessageIsACopyOfTheShippedOneADuplicateNameIsRefusedAndRemoveDeletesTheFile()
        {
            _program.NewProject("Segreteria");
            // The program started with an empty Messages folder (a new user's, see ProgramA).
            string messages = AppFolderManager.GetFolder(FolderTypes.configMessages);
            string shipped = Path.Combine(messages, "messaggio.wav");
            string hello = Path.Combine(messages, "hello.wav");
            bool created = false, reachable = true;
            string chosen = null;
            Action<Form> name = dialog =>
            {
                ProgramA.All(dialog).OfType<TextBox>().First().Text = " hello ";
                Button("uiButtonOK", dialog).PerformClick();
                if (dialog.Visible)
                {
                    // Refused: the name is taken; the user gives up.
                    Button("uiButtonCancel", dialog).PerformClick();
                }
            };
            List<string> texts = _program.Run(delegate
            {
                MessageForm form = new MessageForm(AppHelper.GetProject().AnswerService.Message);
                form.ShowDialog();
                chosen = form.MessageName;
            }, dialog =>
            {
                // New lies whole inside every container that shows it, within the mouse's reach.
                Button create = Button("uiButtonNew", dialog);
                for (Control shown = create.Parent; shown != null; shown = shown.Parent)
                {
                    reachable &= shown.RectangleToScreen(shown.ClientRectangle).Contains(create.RectangleToScreen(create.ClientRectangle));
                }
                create.PerformClick();
                created = File.Exists(hello) && File.ReadAllBytes(hello).SequenceEqual(File.ReadAllBytes(shipped))
                          && ((UIComboBox)Field("uiComboBoxMessages", dialog)).SelectedItem.Text == "hello.wav";
                Button("uiButtonNew", dialog).PerformClick();
                Button("uiButtonRemove", dialog).PerformClick();
                Button("uiButtonOK", dialog).PerformClick();
            }, name, name, UiProgram.Press(DialogResult.OK));

            Assert.True(reachable);
            Assert.True(created);
            Assert.Equal(Lang.mainForm_message_messageAlreadyUsed, texts[3]);
            Assert.False(File.Exists(hello));
            Assert.Equal(new[] { shipped }, Directory.GetFiles(messages));
            Assert.Equal("messaggio.wav", chosen);
        }

        private static object Field(string name, Form dialog)
        {
            return dialog.GetType().GetField(name, Flags).GetValue(dialog);
        }

        private static Button Button(string name, Form dialog)
        {
            return (Button)Field(name, dialog);
        }
    }
}
