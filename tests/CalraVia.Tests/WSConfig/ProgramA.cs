using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using calravia.WSConfig;
using calravia.WSConfig.Configurator;
using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Configurators.WSConfig.NodeParser;
using CalraVia.Core.Utils;
using Xunit;

namespace CalraVia.Tests.WSConfig
{
    /// <summary>
    /// Program A started once per test run as its Main starts it, on its own UI thread, which
    /// keeps running its message loop: the splash loads the application and hands over to the
    /// configurator, which shows the start menu. Tests run their steps on that thread and answer
    /// the modal dialogs a step opens.
    /// </summary>
    public sealed class ProgramA : UiProgram
    {
        private static readonly Lazy<ProgramA> _instance = new Lazy<ProgramA>(() => new ProgramA());

        public static ProgramA Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>What the program showed as its start menu appeared: the start menu's title (and the main form, if shown).</summary>
        public string Shown { get; private set; }

        /// <summary>A control of the program's UI thread, made when it starts.</summary>
        private Control _target;

        protected override Control Target
        {
            get { return _target; }
        }

        private ProgramA()
        {
            PutBesideTheHost("appResources.dll");
            StartOnUiThread(delegate
            {
                _target = new Control();
                IntPtr handle = _target.Handle;
                ReadAttributesAsMainDoes();
                // A new user's Messages folder, empty: the start puts the shipped message there.
                EmptyFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                         calravia.WSConfig.AppAttributes.Brand, calravia.WSConfig.AppAttributes.SoftwareNameWithVersion, "Messages"));
                Application.Run(new SplashForm(true));
            }, delegate
            {
                if (AppHelper.AppStartMenuForm == null || !AppHelper.AppStartMenuForm.Visible)
                {
                    return false;
                }
                Shown = AppHelper.AppStartMenuForm.Text + (AppHelper.AppMainForm.Visible ? " and the main form" : "");
                return true;
            }, "Program A did not reach its start menu");
        }

        /// <summary>
        /// The configurator reads appResources.dll (the project template) from the startup folder,
        /// which under the test host is the host's own: the built file is put there, by a rename,
        /// so that another test run that has it loaded keeps its own copy.
        /// </summary>
        private static void PutBesideTheHost(string name)
        {
            string built = Path.Combine(Path.GetDirectoryName(typeof(SplashForm).Assembly.Location), name);
            string beside = Path.Combine(Application.StartupPath, name);
            if (System.IO.File.Exists(beside) && System.IO.File.ReadAllBytes(beside).SequenceEqual(System.IO.File.ReadAllBytes(built)))
            {
                return;
            }
            string copy = beside + "." + Guid.NewGuid().ToString("N");
            System.IO.File.Copy(built, copy);
            if (rename(copy, beside) != 0)
            {
                throw new IOException("Cannot put " + name + " into " + Application.StartupPath);
            }
        }

        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        private static extern int rename(string from, string to);

        /// <summary>
        /// Main's first steps: appParams.xml out of the shipped appParams.dll, the attributes and
        /// the node and entity lists read, the file removed. Main takes appParams.dll from the
        /// process's startup folder, which under the test host is the host's own; here it is the
        /// folder of WSConfig.exe, where the build puts it.
        /// </summary>
        private static void ReadAttributesAsMainDoes()
        {
            string exeFolder = Path.GetDirectoryName(typeof(SplashForm).Assembly.Location);
            string xml = Path.Combine(exeFolder, "appParams.xml");
            using (Stream stream = Assembly.LoadFile(Path.Combine(exeFolder, "appParams.dll")).GetManifestResourceStream("appParams.xml"))
            {
                BTUtil.Copy(stream, xml);
            }
            try
            {
                Type splash = typeof(SplashForm);
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
                splash.GetField("_appAttributesHT", flags).SetValue(null, splash.GetMethod("GetAppAttributes", flags).Invoke(null, null));
                splash.GetField("_nodes", flags).SetValue(null, BTConfigNodesParser.GetInstance().GetNodeList());
                splash.GetField("_entities", flags).SetValue(null, BTConfigNodesParser.GetInstance().GetEntityList());
            }
            finally
            {
                System.IO.File.Delete(xml);
            }
        }

        /// <summary>The window the user has in front: the main form once a project is open, else the start menu.</summary>
        public Form Front
        {
            get { return Run(() => AppHelper.AppMainForm.Visible ? (Form)AppHelper.AppMainForm : AppHelper.AppStartMenuForm); }
        }

        /// <summary>Clicks the menu item or button that the front window holds in the field (e.g. "_save").</summary>
        public System.Collections.Generic.List<string> Click(string field, params Action<Form>[] answers)
        {
            Form front = Front;
            object item = front.GetType().GetField(field, Private).GetValue(front);
            return Run(() => item.GetType().GetMethod("PerformClick", Type.EmptyTypes).Invoke(item, null), answers);
        }

        /// <summary>
        /// A new project of the name, as New does from the front window: the save prompt, if the
        /// project in hand is modified, answered No, then the name typed in NewProjectForm, and the
        /// progress form let be.
        /// </summary>
        public void NewProject(string name)
        {
            Action<Form> answer = dialog =>
            {
                if (dialog is NewProjectForm)
                {
                    All(dialog).OfType<TextBox>().First().Text = name;
                    ((Button)typeof(DialogForm).GetField("uiButtonOK", Private).GetValue(dialog)).PerformClick();
                }
                else if (dialog.GetType().Name == "MessageBoxForm")
                {
                    dialog.DialogResult = DialogResult.No;
                }
            };
            Click("_new", answer, answer, answer);
        }

        /// <summary>Answers a dialog of one list (a number or item picker): the item chosen, then OK.</summary>
        public static Action<Form> Choose(object item)
        {
            return dialog =>
            {
                All(dialog).OfType<ComboBox>().Single().SelectedItem = item;
                All(dialog).OfType<Button>().Single(b => b.Text == Lang.genericText_ok).PerformClick();
            };
        }

        /// <summary>The control and all the controls within it.</summary>
        public static System.Collections.Generic.IEnumerable<Control> All(Control control)
        {
            return new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(All));
        }

        /// <summary>Selects the tree node of the name, as a click on it does; returns it.</summary>
        internal BTTreeNode Select(string nodeName)
        {
            return Run(delegate
            {
                BTTreeNode node = AppHelper.TreeManager.GetNodeFromName(nodeName);
                AppHelper.TreeManager.GetTreeView.SelectedNode = node.GetNodeAttributes().TreeNodeImpl;
                return node;
            });
        }
    }

    [CollectionDefinition("ProgramA")]
    public class ProgramACollection
    {
    }
}
