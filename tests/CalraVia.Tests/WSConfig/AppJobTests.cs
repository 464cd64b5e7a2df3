/*
 * Exercises program A's application-level jobs on the shared ProgramA instance: switching language
 * from the main menu and from the start menu, exit with a modified project, the about box, and the
 * log level and language left by the splash's loading step. Private menu items and splash members
 * are reached by reflection with Flags. Each test that changes persisted settings (the ini
 * language, the log level) restores them in a finally block, so later tests in the collection
 * start from English and level 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator;
using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using Xunit;
using Exe = calravia.WSConfig;

namespace CalraVia.Tests.WSConfig
{
    /// <summary>Program A's jobs around the project: language, exit, about, the log level at start.</summary>
    [Collection("ProgramA")]
    public class AppJobTests
    {
        /// <summary>
        /// NonPublic with both Instance and Static lets one set of flags find the main form's
        /// private item fields, the splash's static _logLevel and its private handlers.
        /// </summary>
        private const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        private readonly ProgramA _program = ProgramA.Instance;

        [Fact]
        public void ChangeLanguageStoresItTurnsArabicRightToLeftAndRebuildsTextsAndTree()
        {
            _program.NewProject("Lingua");
            try
            {
                // The node list before the switch is kept to prove the tree is rebuilt, not
                // relabelled: the same count but no node object in common.
                List<BTTreeNode> before = _program.Run(() => AppHelper.TreeManager.NodeCollection);
                // The culture is the UI thread's while the step runs (a step takes the test's).
                Assert.Equal("ar", _program.Run(() => { LanguageItem("ar").PerformClick(); return Thread.CurrentThread.CurrentUICulture.Name; }));
                Assert.Equal("ar", IniFileManager.GetLanguage());
                Assert.Equal(RightToLeft.Yes, _program.Run(() => AppHelper.AppMainForm.RightToLeft));
                Assert.Equal(Lang.mainForm_caption_arabic, StatusBarLanguage());
                List<BTTreeNode> after = _program.Run(() => AppHelper.TreeManager.NodeCollection);
                Assert.Equal(before.Count, after.Count);
                Assert.Empty(after.Intersect(before));
                // After the rebuild the selection is back on the root node.
                Assert.Equal("root", _program.Run(() => AppHelper.TreeManager.SelectedNode.GetNodeAttributes().Name));
                Assert.Equal(Lang.mainForm_caption_file, _program.Run(() => Item("_file").Text));

                ChooseLanguage("zh_CN");
                Assert.Equal("zh_CN", IniFileManager.GetLanguage());
                Assert.Equal(RightToLeft.No, _program.Run(() => AppHelper.AppMainForm.RightToLeft));
                Assert.Equal(Lang.mainForm_caption_simplifiedChinese, StatusBarLanguage());
                Assert.True(_program.Run(() => LanguageItem("zh_CN").Checked));
            }
            finally
            {
                // Restoring English in finally keeps a failed assertion from leaving later tests
                // in Arabic or Chinese; the check after it confirms the ini was written back.
                ChooseLanguage("en");
            }
            Assert.Equal("en", IniFileManager.GetLanguage());
        }

        [Fact]
        public void LanguageFromTheStartMenuStoresItAndRedrawsTheStartMenu()
        {
            // The visible form is remembered so that finally can restore exactly this arrangement.
            bool mainShown = _program.Run(() => AppHelper.AppMainForm.Visible);
            _program.Run(delegate { AppHelper.AppMainForm.Hide(); AppHelper.AppStartMenuForm.Show(); });
            // The start menu active, as the user finds it (its activation closes a menu shown before it).
            for (DateTime limit = DateTime.Now.AddSeconds(10); _program.Run(() => Form.ActiveForm) != AppHelper.AppStartMenuForm && DateTime.Now < limit;)
            {
                // Polls every 100 ms for up to 10 s; if activation never comes, the loop simply
                // ends and the menu assertion below decides.
                Thread.Sleep(100);
            }
            // The language menu is a private ContextMenuStrip of the start menu form, read by
            // reflection; item finds one entry by its Tag, the language code.
            ContextMenuStrip menu = (ContextMenuStrip)typeof(StartMenuForm).GetField("_languageMenu", Flags).GetValue(AppHelper.AppStartMenuForm);
            Func<string, ToolStripMenuItem> item = code => menu.Items.Cast<ToolStripMenuItem>().Single(i => (string)i.Tag == code);
            try
            {
                _program.Click("_language");
                // The menu shows under the button and is drawn (a drop-down of an item on no menu was not).
                Assert.True(_program.Run(() => { menu.Refresh(); return menu.Visible; }));
                _program.Run(() => item("de").PerformClick());

                Assert.Equal("de", IniFileManager.GetLanguage());
                // Exactly one entry is checked after the choice: the new language.
                Assert.Equal(new[] { "de" }, _program.Run(() => menu.Items.Cast<ToolStripMenuItem>().Where(i => i.Checked).Select(i => (string)i.Tag).ToList()));
                Assert.Equal(Lang.mainForm_caption_german, StatusBarLanguage());
            }
            finally
            {
                // Choosing English through the same menu resets both the ini and the checked
                // entry.
                _program.Run(() => item("en").PerformClick());
                _program.Run(delegate { AppHelper.AppStartMenuForm.Visible = !mainShown; AppHelper.AppMainForm.Visible = mainShown; });
            }
        }

        [Fact]
        public void ExitAsksToSaveAModifiedProjectAndCancelKeepsTheProgram()
        {
            _program.NewProject("Uscita");
            // ReportModifications marks the new project as changed, which is what makes exit ask
            // to save.
            _program.Run(() => AppHelper.GetProject().ReportModifications());
            // Press(Cancel) answers the save prompt; the returned texts show that the confirmation
            // was the only dialog.
            List<string> texts = _program.Click("_exit", UiProgram.Press(DialogResult.Cancel));
            Assert.Equal(new[] { Lang.mainForm_message_confirmSaveFormat("Uscita") }, texts);
            Assert.True(_program.Run(() => AppHelper.AppMainForm.Visible));
            Assert.Equal("Uscita", _program.Run(() => AppHelper.GetProject().ProjectName));
        }

        [Fact]
        public void AboutShowsTheSplashInItsAboutModeWhichAClickCloses()
        {
            _program.NewProject("About");
            // The exe's Main subscribes the about box so (the fixture starts the splash without Main).
            EventHandler about = delegate { new Exe.SplashForm(false).ShowDialog(); };
            // Removed in finally, so that a later About click in another test does not open this
            // box as well.
            calravia.WSConfig.Configurator.WSConfigurator.AboutRequested += about;
            List<string> texts;
            try
            {
                texts = _program.Click("_appInfo", dialog =>
                {
                    Assert.IsType<Exe.SplashForm>(dialog);
                    // Invoking the non-public OnClick plays the click that closes the about-mode
                    // splash.
                    dialog.GetType().GetMethod("OnClick", Flags).Invoke(dialog, new object[] { EventArgs.Empty });
                });
            }
            finally
            {
                calravia.WSConfig.Configurator.WSConfigurator.AboutRequested -= about;
            }
            Assert.Single(texts);
            Assert.True(_program.Run(() => AppHelper.AppMainForm.Visible));
        }

        [Fact]
        public void StartTakesTheIniLogLevelAndLOGTakesPrecedence()
        {
            // A static field, read and set with a null target, whose non-zero value wins over the
            // ini: with the ini at 2 and the field at 0 the level is 2, and with the field at 1 it
            // is 1.
            FieldInfo switchLevel = typeof(Exe.SplashForm).GetField("_logLevel", Flags);
            try
            {
                IniFileManager.SetValue("Log", "level", "2");
                Assert.Equal(2, _program.Run(() => LogLevelAfterLoading()));
                switchLevel.SetValue(null, 1);
                Assert.Equal(1, _program.Run(() => LogLevelAfterLoading()));
            }
            finally
            {
                // Every place a level is kept is reset: the static field, the ini, LogManager and
                // GlobalProperties.BtESUlog.
                switchLevel.SetValue(null, 0);
                IniFileManager.SetValue("Log", "level", "0");
                LogManager.SetLogLevel(0);
                GlobalProperties.BtESUlog = 0;
            }
        }

        [Fact]
        public void StartWithALanguageTheListLacksRunsInEnglish()
        {
            try
            {
                // pt_BR is stored but is not in the language list, so the loading step is expected
                // to fall back to English.
                IniFileManager.SetLanguage("pt_BR");
                Assert.Equal("en", _program.Run(() =>
                {
                    LogLevelAfterLoading();
                    return Thread.CurrentThread.CurrentUICulture.Name;
                }));
            }
            finally
            {
                IniFileManager.SetLanguage("en");
            }
        }

        /// <summary>
        /// The splash's loading step (its first activation), its hand-over timer stopped: the log
        /// level it leaves.
        /// </summary>
        private static int LogLevelAfterLoading()
        {
            // The true argument selects the start mode; the about test builds the splash with
            // false.
            using (Exe.SplashForm splash = new Exe.SplashForm(true))
            {
                // The level is zeroed first so the returned value is the one this loading step
                // set, not one left by an earlier call.
                LogManager.SetLogLevel(0);
                // The Activated handler is invoked directly because the form is never shown, and
                // the timer is stopped at once so the splash does not hand over.
                typeof(Exe.SplashForm).GetMethod("SplashForm_Activated", Flags).Invoke(splash, new object[] { splash, EventArgs.Empty });
                ((System.Windows.Forms.Timer)typeof(Exe.SplashForm).GetField("timer", Flags).GetValue(splash)).Stop();
                return LogManager.GetLogLevel();
            }
        }

        private void ChooseLanguage(string code)
        {
            _program.Run(() => LanguageItem(code).PerformClick());
        }

        private string StatusBarLanguage()
        {
            return _program.Run(() => AppHelper.AppMainForm.uiStatusBar.Panels["LanguageId"].Text);
        }

        private static ToolStripMenuItem Item(string field)
        {
            // Reads a private field of the main form by name; the cast fails if that field is not
            // a menu item.
            return (ToolStripMenuItem)AppHelper.AppMainForm.GetType().GetField(field, Flags).GetValue(AppHelper.AppMainForm);
        }

        private static ToolStripMenuItem LanguageItem(string code)
        {
            // Single throws when no language entry, or more than one, carries that code.
            return Item("_language").DropDownItems.Cast<ToolStripMenuItem>().Single(i => (string)i.Tag == code);
        }
    }
}
