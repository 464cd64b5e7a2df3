using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Configurators.Common.Entities.Misc;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using Janus.Windows.EditControls;
using VisualHint.SmartPropertyGrid;
using Xunit;

namespace CalraVia.Tests.WSConfig
{
    /// <summary>
    /// The general, network, security and e-mail nodes of the project tree: each node's view as
    /// the user reaches it (the node selected in the tree, its rows edited, its buttons and
    /// dialogs), its edits in the project and the values it refuses.
    /// </summary>
    [Collection("ProgramA")]
    public class GeneralNodeTests
    {
        private readonly ProgramA _program = ProgramA.Instance;

        [Fact]
        public void RootNodeRenamesTheProjectAndTheTreeRoot()
        {
            _program.NewProject("root");
            _program.Select("root");

            Type(1, "Villa 2");
            Assert.Equal("Villa 2", Project.ProjectName);
            Assert.Equal("Villa 2", _program.Run(() => AppHelper.TreeManager.GetTreeView.Nodes[0].Text));
            Assert.True(Modified);

            // Refused: characters other than letters, digits, space, '-', '_', '.'; no name.
            Assert.Equal(Lang.validator_message_errorProjectName, Refused(1, "Villa#2"));
            Assert.Equal(Lang.validator_message_errorEmptyValue, Refused(1, string.Empty));
            Assert.Equal("Villa 2", Project.ProjectName);
        }

        [Fact]
        public void EthernetNodeEditsTheAddressesInTheirDialogAndPopulatesTheDefaults()
        {
            _program.NewProject("ethernet");
            _program.Select("ethernet");

            // An address outside the router's subnet is kept and flagged on both rows.
            Click(1, Fill("10", "0", "0", "7"));
            Assert.Equal("10.0.0.7", Project.Lan.IpAddress.GetFormattedValue());
            Assert.Equal("10.0.0.7", Shown(1));
            Assert.Equal(Lang.validator_message_errorEthernet, Comment(1));
            Assert.Equal(Lang.validator_message_errorEthernet, Comment(3));
            // The DNS may be left empty.
            Click(4, Fill("8", "8", "4", "4"));
            Click(4, Fill("", "", "", ""));
            Assert.Equal(string.Empty, Project.Lan.PrimaryDNS.GetFormattedValue());

            _program.Run(() => ItemButton("*").PerformClick());
            Assert.Equal("192.168.1.35", Project.Lan.IpAddress.GetFormattedValue());
            Assert.Equal("255.255.255.0", Project.Lan.SubNetmask.GetFormattedValue());
            Assert.Equal("192.168.1.1", Project.Lan.IpRouter.GetFormattedValue());
            Assert.Equal("192.168.1.35", Shown(1));
            Assert.Equal(Lang.prpGrid_ethernet_ipAddress_comment, Comment(1));
            Assert.True(Modified);
        }

        [Fact]
        public void ClockNodeSetsTimeZoneSynchronisationAndFrequency()
        {
            _program.NewProject("clock");
            _program.Select("clock");

            Choose(1, 7);
            Assert.Equal("105", Project.Clock.TimeZone);
            // Synchronised by another master: no frequency.
            Choose(2, 1);
            Assert.Equal("0", Project.Clock.Master);
            Assert.False(Editable(3));
            Choose(2, 0);
            Assert.Equal("600", Project.Clock.Master);
            Assert.Equal(Lang.prpGrid_clock_frequence_list_index0, Shown(3));
            Choose(3, 4);
            Assert.Equal("86400", Project.Clock.Master);
            Assert.True(Modified);
        }

        [Fact]
        public void LanguageAndWebSessionNodesSetTheirListValues()
        {
            _program.NewProject("language");
            _program.Select("language");
            Choose(1, 3);
            Assert.Equal("de", Project.Language.LangCode);
            Assert.Equal(Lang.prpGrid_language_list_german, Shown(1));

            _program.Select("webSession");
            Choose(1, 3);
            Assert.Equal("900", Project.ToSession.SessionTimeout);
            Assert.True(Modified);
        }

        [Fact]
        public void UnivocalIdentifierAndAddressNodesTakeNumbersInRange()
        {
            _program.NewProject("identifier");
            _program.Select("univocalIdentifier");
            // Enter takes the value typed, or refuses it with a message that names both limits.
            Keys(1, "042", "{ENTER}");
            Assert.Equal("42", Project.KeyObjects.GatewayIdentifier);
            PropertyValidatorBase.Message = null;
            Keys(1, "10001", "{ENTER}");
            Assert.Equal("42", Project.KeyObjects.GatewayIdentifier);
            Assert.Equal(Lang.validator_message_errorFormalAddressFormat("0", "10000"), PropertyValidatorBase.Message);
            Assert.Matches(@"\b0\b.*\b10000\b", PropertyValidatorBase.Message);
            // Blanks between digits, which the mask lets through, are refused the same way.
            Assert.Equal(Lang.validator_message_errorFormalAddressFormat("0", "10000"), Refused(1, "1 2"));

            // Two digits at most.
            _program.Select("address");
            Type(1, "375");
            Assert.Equal("37", Project.PiAddress.Address);
        }

        [Fact]
        public void AuthenticationNodeSetsUsersOpenPasswordAndSafeCamera()
        {
            _program.NewProject("authentication");
            _program.Select("authentication");

            // A value taken redraws the grid: the keyboard stays in the data area.
            Keys(1, "mario", "{ENTER}");
            Assert.True(_program.Run(() => AppHelper.AppMainForm.dataArea.ContainsFocus));
            Type(2, "segreto");
            Type(3, "capo1");
            Type(4, "capo12");
            Type(6, "4321");
            Assert.Equal(new[] { "mario", "segreto", "capo1", "capo12", "4321" },
                new[] { Project.Users.UserLogin, Project.Users.UserPassword, Project.Users.AdministratorLogin, Project.Users.AdministratorPassword, Project.PasswordOpen.Open });
            // Logins and passwords of 5 to 10 letters or digits; an open password of 4 digits at least.
            string lengths = Refused(1, "abc");
            Assert.Equal(Lang.validator_message_errorDescriptionLenghtFormat(5, 10), lengths);
            Assert.Matches(@"\b5\b.*\b10\b", lengths);
            Assert.Equal(Lang.validator_message_errorOpenPassword, Refused(6, "123"));

            // Safe camera: its password is asked for once enabled, and an empty one is refused.
            Assert.False(Editable(9));
            Choose(8, 1);
            Assert.Equal("1", Project.SafeCamera.Enabling);
            Assert.Equal(Lang.validator_message_errorEmptyValue, Comment(9));
            Type(9, "cam1");
            Assert.Equal("cam1", Project.SafeCamera.Password);
            Assert.Equal(new[] { Lang.validator_message_errorEmptyValue }, Type(9, string.Empty, UiProgram.Press(DialogResult.OK)));
            Assert.Equal("cam1", Project.SafeCamera.Password);
            Choose(8, 0);
            Assert.Equal(new[] { "0", string.Empty }, new[] { Project.SafeCamera.Enabling, Project.SafeCamera.Password });
            Assert.False(Editable(9));
            Assert.True(Modified);

            // With the F453 users the administrator's rows are not shown.
            List<string> entities = GenericUtilities.ConfigEntities;
            GenericUtilities.ConfigEntities = entities.Concat(new[] { "usersF453" }).ToList();
            try
            {
                _program.NewProject("usersF453");
                _program.Select("authentication");
                Assert.Null(_program.Run(() => Grid.FindProperty(3)));
                Assert.True(Editable(1));
            }
            finally
            {
                GenericUtilities.ConfigEntities = entities;
            }
        }

        [Fact]
        public void IPEnablingNodeAddsEditsAndRemovesUpToTenRanges()
        {
            _program.NewProject("ipenabling");
            _program.Select("ipenabling");

            for (int i = 0; i < 10; i++) _program.Run(() => ItemButton("+").PerformClick());
            Assert.Equal(10, Project.IpEnabling.Count);
            Assert.False(_program.Run(() => ItemButton("+").Enabled));
            // A node with ranges is shown in bold.
            Assert.True(_program.Run(() => AppHelper.TreeManager.SelectedNode.IsBold));

            // The second range becomes 192.168.1.10-20; a range running backwards cannot be confirmed.
            bool backwards = true, forwards = false;
            Click(IPEnablingPropertyGrid.BitRangeValue + 1, form => backwards = SetRange(form, 192, 168, 1, 20, 10));
            Click(IPEnablingPropertyGrid.BitRangeValue + 1, form => forwards = SetRange(form, 192, 168, 1, 10, 20));
            Assert.False(backwards);
            Assert.True(forwards);
            Assert.Equal("192.168.1.10-20", Project.IpEnabling[1]);
            Assert.Equal("192.168.1.10-20", Shown(IPEnablingPropertyGrid.BitRangeValue + 1));
            // Typed, each number in one stroke over the field's: 5-3 is refused by Enter, 1-1 kept.
            bool refused = false;
            Click(IPEnablingPropertyGrid.BitRangeValue + 2, form =>
            {
                NumericUpDown[] numbers = ProgramA.All(form).OfType<NumericUpDown>().ToArray();
                Keys(numbers[4], "5");
                Keys(numbers[5], "3", "{ENTER}");
                refused = form.Visible;
                Keys(numbers[4], "1");
                Keys(numbers[5], "1", "{ENTER}");
            });
            Assert.True(refused);
            Assert.Equal("1-255.0-255.1.1-254", Project.IpEnabling[2]);

            // Removing the first range leaves the edited one first and lets a range be added again.
            _program.Run(() =>
            {
                Edit(0);
                ItemButton("-").PerformClick();
            });
            Assert.Equal(9, Project.IpEnabling.Count);
            Assert.Equal("192.168.1.10-20", Project.IpEnabling[0]);
            Assert.True(_program.Run(() => ItemButton("+").Enabled));
            _program.Run(() => ItemButton("--").PerformClick(), UiProgram.Press(DialogResult.No));
            Assert.Equal(9, Project.IpEnabling.Count);
            _program.Run(() => ItemButton("--").PerformClick(), UiProgram.Press(DialogResult.Yes));
            Assert.Equal(0, Project.IpEnabling.Count);
            Assert.False(_program.Run(() => ItemButton("-").Enabled));
            Assert.False(_program.Run(() => AppHelper.TreeManager.SelectedNode.IsBold));
        }

        [Fact]
        public void RemoteAccessNodeSetsChannelAndSignallingActuator()
        {
            _program.NewProject("remote");
            _program.Select("remoteAccess");

            Assert.False(Editable(3));
            Choose(2, 1);
            Assert.Equal("1", Project.RemoteAccess.RemoteAccessChannel);
            Choose(3, 4);
            Assert.Equal("5", Project.RemoteAccess.RemoteAccessChannel);

            Choose(5, 1);
            Assert.Equal("0101", Project.RemoteAccess.RemoteAccessActuator);
            Click(6, Fill("2", "3"));
            Assert.Equal("23", Project.RemoteAccess.RemoteAccessActuator);
            Assert.Equal("A 2 PL 3", Shown(6));

            Choose(2, 0);
            Assert.Equal(string.Empty, Project.RemoteAccess.RemoteAccessChannel);
            Assert.False(Editable(3));
            Assert.True(Modified);
        }

        [Fact]
        public void OpenBlockNodeEditsTheBlockedCommandsInManageOpenForm()
        {
            _program.NewProject("openblock");
            _program.Select("openBlock");
            Assert.Equal(Lang.genericText_noCommands, Shown(1));

            // A command already in the list is refused with its message.
            List<string> texts = Click(1, manage =>
            {
                Tip(manage, Lang.manageOpenForm_device_add_toolTip).PerformClick();
                Tip(manage, Lang.manageOpenForm_device_add_toolTip).PerformClick();
                Press(manage, Lang.genericText_ok);
            }, Fill("*1*1*21##"), Fill("*1*1*21##"), UiProgram.Press(DialogResult.OK));
            Assert.Contains(Lang.manageOpenForm_message_openAlreadyPresent, texts);
            Assert.Equal(new[] { "*1*1*21##" }, Project.OpenBlock.BlockedOpenList);
            Assert.Equal(Lang.genericText_configuredCommandsFormat(1), Shown(1));
            Assert.True(Modified);

            // The list holds 20 commands at most.
            for (int i = 2; i <= 19; i++) Project.OpenBlock.Add("*1*1*" + (20 + i) + "##");
            bool full = false;
            Click(1, manage =>
            {
                Tip(manage, Lang.manageOpenForm_device_add_toolTip).PerformClick();
                full = !Tip(manage, Lang.manageOpenForm_device_add_toolTip).Enabled && !Tip(manage, Lang.manageOpenForm_device_wizAdd_toolTip).Enabled;
                Press(manage, Lang.genericText_ok);
            }, Fill("*1*1*99##"));
            Assert.True(full);
            Assert.Equal(20, Project.OpenBlock.BlockedOpenList.Count);
        }

        [Fact]
        public void OpenBlockNodeOfTheOmzEntityGuidesNitooCommands()
        {
            List<string> entities = GenericUtilities.ConfigEntities;
            GenericUtilities.ConfigEntities = entities.Where(e => e != "openBlock").Concat(new[] { "openBlockOmz" }).ToList();
            try
            {
                _program.NewProject("openblockomz");
                _program.Select("openBlock");
                Assert.IsType<WSConfigProject.OpenBlockOmzNode>(Project.OpenBlock);

                List<string> texts = Click(1, manage =>
                {
                    Tip(manage, Lang.manageOpenForm_device_wizAdd_toolTip).PerformClick();
                    Press(manage, Lang.genericText_cancel);
                }, plugin => Press(plugin, "Cancel"));
                Assert.Equal("Nitoo", texts[1]);
            }
            finally
            {
                GenericUtilities.ConfigEntities = entities;
            }
        }

        [Fact]
        public void EmailNotificationNodeSetsAccountServerAuthenticationAndTls()
        {
            _program.NewProject("email");
            _program.Select("emailNotification");
            EmailNotification mail = Project.Email.Notification;

            // Disabled, its rows cannot be edited; enabled, the empty ones are flagged.
            Assert.False(Editable(2));
            Choose(1, 1);
            Assert.Equal("1", Project.Email.Enabling);
            Assert.Equal(Lang.validator_message_errorDescription, Comment(2));
            Assert.Equal(Lang.validator_message_errorEmail, Comment(3));
            Assert.Equal(Lang.validator_message_errorAddress, Comment(5));

            Type(2, "Casa");
            Type(3, "io@example.com");
            Type(4, "casa@example.com");
            Assert.Equal(Lang.validator_message_errorEmail, Refused(4, "casa.example.com"));
            Click(5, form =>
            {
                ProgramA.All(form).OfType<RadioButton>().Single(r => r.Text == Lang.serverAddressForm_caption_serverName).Checked = true;
                Fill("smtp.example.com")(form);
            });
            Type(9, "587");
            Assert.Equal(new[] { "Casa", "io@example.com", "casa@example.com", "smtp.example.com", "587" },
                new[] { mail.AccountDescription, Project.Email.AdressersEmail, mail.SendersEmail, mail.SMTPServerAddress, mail.Port });
            Assert.Equal(Lang.prpGrid_emailNotification_smtpServer_comment, Comment(5));

            // A new project's account has no authentication: no user, password or TLS. With
            // one, they are asked for, and STARTTLS and the trust file once TLS is on.
            Assert.False(Editable(7));
            Assert.False(Editable(10));
            Choose(6, 2);
            Assert.Equal(EmailNotification.AuthenticationTypes.PopBeforeSmtp, mail.AuthenticationType);
            Assert.Equal(Lang.validator_message_errorEmptyValue, Comment(7));
            Type(7, "mario");
            Assert.Equal(Lang.validator_message_errorDescriptionLenghtFormat(1, 40), Refused(7, string.Empty));
            Type(8, "segreto");
            Assert.False(Editable(11));
            Assert.False(Editable(12));
            Choose(10, 1);
            Choose(11, 1);
            Click(12, Fill("ca.pem"));
            Assert.Equal(new object[] { "mario", "segreto", EmailNotification.EnablingStates.On, EmailNotification.EnablingStates.On, "ca.pem" },
                new object[] { mail.User, mail.Password, mail.Tls, mail.StartTls, mail.TlsTrustFile });
            // TLS off takes STARTTLS and the trust file with it.
            Choose(10, 0);
            Assert.Equal(new object[] { EmailNotification.EnablingStates.Off, EmailNotification.EnablingStates.Off, string.Empty },
                new object[] { mail.Tls, mail.StartTls, mail.TlsTrustFile });
            Assert.False(Editable(11));
            // "(None)" chosen again is no authentication: no user, password or TLS.
            Choose(6, 0);
            Assert.Equal(EmailNotification.AuthenticationTypes.__Null, mail.AuthenticationType);
            Assert.False(Editable(7));

            // Temperature-control diagnostics need the notification: disabling it turns them off.
            Choose(13, 1);
            Assert.Equal("1", Project.TempControl.TemperatureControlDiagnostics);
            Choose(1, 0);
            Assert.Equal(new[] { "0", "0" }, new[] { Project.Email.Enabling, Project.TempControl.TemperatureControlDiagnostics });
            Assert.True(Modified);
        }

        [Fact]
        public void GroupHeaderNodesShowTheirName()
        {
            _program.NewProject("headers");
            foreach (string name in new[] { "network", "generalParameters", "security", "remoteCommands", "services" })
            {
                _program.Select(name);
                Assert.Equal(_program.Run(() => AppHelper.TreeManager.SelectedNode.GetNodeAttributes().Label), _program.Run(() => Grid.RootEnum.Property.DisplayName));
                Assert.True(_program.Run(() => Grid is GenericPropertyGrid && Grid.Parent != null));
            }
        }

        // ---- helpers: the user's hand on the selected node's property grid ----

        private static WSConfigProject Project
        {
            get { return AppHelper.GetProject(); }
        }

        private static bool Modified
        {
            get { return ProgramA.Instance.Run(() => calravia.WSConfig.Configurator.Managers.ProjectFileManager.GetInstance(null, null).IsModified()); }
        }

        /// <summary>A button, by its text, of the item manager beside the selected node's view.</summary>
        private static Button ItemButton(string text)
        {
            BTItemManager manager = ProgramA.All(AppHelper.AppMainForm).OfType<BTItemManager>().Single();
            return ProgramA.All(manager).OfType<Button>().Single(b => b.Text == text);
        }

        private static BTPropertyGrid Grid
        {
            get { return (BTPropertyGrid)AppHelper.TreeManager.SelectedNode.View; }
        }

        /// <summary>Clicks a property's row: its in-place editor, or null if the row cannot be edited.</summary>
        private static Control Edit(int id)
        {
            Grid.SelectProperty(Grid.FindProperty(id));
            return Grid.InPlaceControl;
        }

        /// <summary>Types a value into a property and leaves the row (to the grid's root row).</summary>
        private List<string> Type(int id, string text, params Action<Form>[] answers)
        {
            return _program.Run(() =>
            {
                Edit(id).Text = text;
                Grid.SelectProperty(Grid.RootEnum);
            }, answers);
        }

        /// <summary>
        /// Types into a property's editor as the user does: a click in it, its text selected, the
        /// text, then each key (as "{ENTER}"). The keys go through the program's message loop, as
        /// a user's do (SendWait's own loop skips the grid's key handling); of the two steps
        /// queued behind them, the first ends once the keys are taken, the second once the
        /// characters they post are.
        /// </summary>
        private void Keys(int id, string text, params string[] keys)
        {
            Control editor = _program.Run(() => Edit(id));
            _program.Run(() => editor.Focus());
            foreach (string stroke in new[] { "{HOME}+{END}" + text }.Concat(keys))
            {
                _program.Run(() => SendKeys.Send(stroke));
                _program.Run(() => { });
                _program.Run(() => { });
            }
        }

        /// <summary>Types into a dialog's field: focused, its text selected, the text, then each key once the text is in.</summary>
        private static void Keys(Control control, string text, params string[] keys)
        {
            control.Focus();
            SendKeys.SendWait("{HOME}+{END}" + text);
            foreach (string key in keys) SendKeys.SendWait(key);
        }

        /// <summary>Types a value the row's validator refuses; the property keeps its value. Returns the message.</summary>
        private string Refused(int id, string text)
        {
            string before = Shown(id);
            PropertyValidatorBase.Message = null;
            Type(id, text);
            Assert.Equal(before, Shown(id));
            return PropertyValidatorBase.Message;
        }

        /// <summary>Picks an entry of a list property.</summary>
        private List<string> Choose(int id, int index, params Action<Form>[] answers)
        {
            return _program.Run(() =>
            {
                PropInPlaceList list = (PropInPlaceList)Edit(id);
                list.SelectedIndex = index;
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
            }, answers);
        }

        /// <summary>Presses the "..." button of a property, which opens its dialog.</summary>
        private List<string> Click(int id, params Action<Form>[] answers)
        {
            return _program.Run(() => Edit(id).Controls.OfType<Button>().Single().PerformClick(), answers);
        }

        private string Shown(int id)
        {
            return _program.Run(() => Grid.FindProperty(id).Property.Value.DisplayString);
        }

        /// <summary>The row's help text, which shows the row's error while it has one.</summary>
        private string Comment(int id)
        {
            return _program.Run(() => Grid.FindProperty(id).Property.Comment);
        }

        private bool Editable(int id)
        {
            return _program.Run(() => Edit(id) != null);
        }

        /// <summary>Fills a dialog's text fields (in order) and presses its OK button.</summary>
        private static Action<Form> Fill(params string[] texts)
        {
            return form =>
            {
                List<TextBoxBase> boxes = ProgramA.All(form).OfType<TextBoxBase>().ToList();
                for (int i = 0; i < texts.Length; i++) boxes[i].Text = texts[i];
                Press(form, "ok");
            };
        }

        /// <summary>
        /// Fills an IP range dialog with a.b.c.from-to and confirms it; if OK is disabled, cancels
        /// it and returns false.
        /// </summary>
        private static bool SetRange(Form form, int a, int b, int c, int from, int to)
        {
            NumericUpDown[] numbers = ProgramA.All(form).OfType<NumericUpDown>().ToArray();
            int[] values = { a, a, b, b, c, c, from, to };
            for (int i = 0; i < values.Length; i++) numbers[i].Value = values[i];
            bool ok = ProgramA.All(form).OfType<Button>().First(x => x.Text == Lang.genericText_ok).Enabled;
            Press(form, ok ? Lang.genericText_ok : Lang.genericText_cancel);
            return ok;
        }

        /// <summary>A dialog's button, by its tooltip (the buttons that show an image only).</summary>
        private static UIButton Tip(Form form, string toolTip)
        {
            return ProgramA.All(form).OfType<UIButton>().Single(b => b.ToolTipText == toolTip);
        }

        private static void Press(Form form, string text)
        {
            ProgramA.All(form).OfType<Button>().First(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase)).PerformClick();
        }
    }
}
