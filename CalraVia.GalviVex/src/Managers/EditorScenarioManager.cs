using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Model;

namespace CalraVia.GalviVex.Managers
{
    /// <summary>
    /// The scenario editor of the editor-scenario parameter. The scenarios are the lines of the
    /// MHZ file the host hands over (one scenario name a line; without one, the parameter's
    /// project file in the working folder). On OK the editor writes them back, and the script the
    /// device runs (ScriptFile in the working folder, "address;number;name" a line, the address
    /// being the 61KO system address), then raises EditorScenarioClosed. The parameter's value is
    /// its project name while there are scenarios, else GalviVex.ValueNotSet.
    /// </summary>
    internal class EditorScenarioManager
    {
        private const string NotSet = "GalviVex.ValueNotSet";
        private readonly string _title;
        private string _workingFolder;
        private string _mhzFile;
        private string _sysAddress = string.Empty;
        private Parameter _parameter;
        private Form _editor;

        internal EditorScenarioManager(string workingFolder, string appName, string brand)
        {
            _workingFolder = workingFolder;
            _title = string.Format("{0} {1}", brand, appName).Trim();
        }

        internal event LogRequiredEventHandler LogRequired;
        internal event LogExceptionRequiredEventHandler LogExceptionRequired;
        internal event EditorScenarioCallback EditorScenarioClosed;

        internal string GetEditorScenarioValue
        {
            get { return ReadScenarios().Count > 0 ? Info.ProjectName : NotSet; }
        }

        private EditorScenarioInfo Info
        {
            get { return ((EditorScenarioContent)_parameter.Content).EditorScenario; }
        }

        private string ScenarioFile
        {
            get { return _mhzFile ?? Path.Combine(_workingFolder, Info.ProjectName); }
        }

        internal void SetWorkingFolder(string workingFolder)
        {
            _workingFolder = workingFolder;
        }

        internal void SetMHZFile(string mhzFile)
        {
            _mhzFile = string.IsNullOrEmpty(mhzFile) ? null : mhzFile;
        }

        internal void Set61KoSysAddress(string sysAddress)
        {
            _sysAddress = sysAddress ?? string.Empty;
        }

        internal void Reset61KoSysAddress()
        {
            _sysAddress = string.Empty;
        }

        internal void SetParameter(Parameter parameter)
        {
            _parameter = parameter;
        }

        /// <summary>
        /// Writes the scenarios to defaultPath as the CSV file named after the project.
        /// </summary>
        internal void MakeCSV(string defaultPath)
        {
            string file = Path.Combine(defaultPath, Path.GetFileNameWithoutExtension(Info.ProjectName) + ".csv");
            Write(file, ScriptLines(ReadScenarios()));
        }

        /// <summary>
        /// Shows the editor (one at a time, not modal).
        /// </summary>
        internal void ShowEditorScenario()
        {
            if (_editor != null)
            {
                _editor.Activate();
                return;
            }
            TextBox scenarios = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical, Lines = ReadScenarios().ToArray() };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            _editor = new Form { Text = string.Format("{0} - {1}", _title, Localize.GetString("editorScenari.Name")), CancelButton = cancel, Width = 400, Height = 300 };
            _editor.Controls.Add(scenarios);
            _editor.Controls.Add(buttons);
            _editor.FormClosed += delegate
            {
                bool save = _editor.DialogResult == DialogResult.OK;
                _editor = null;
                if (save)
                {
                    Save(scenarios.Lines.Select(l => l.Trim()).Where(l => l.Length > 0).ToList());
                }
            };
            _editor.Show();
        }

        internal void Dispose()
        {
            if (_editor != null)
            {
                _editor.Close();
            }
        }

        private void Save(List<string> scenarios)
        {
            Write(ScenarioFile, scenarios);
            Write(Path.Combine(_workingFolder, Info.ScriptFile), ScriptLines(scenarios));
            if (EditorScenarioClosed != null) EditorScenarioClosed(_parameter);
        }

        private List<string> ReadScenarios()
        {
            return _parameter == null || !File.Exists(ScenarioFile) ? new List<string>()
                : File.ReadAllLines(ScenarioFile).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }

        private List<string> ScriptLines(List<string> scenarios)
        {
            return scenarios.Select((name, i) => string.Format("{0};{1};{2}", _sysAddress, i + 1, name)).ToList();
        }

        private void Write(string file, List<string> lines)
        {
            try
            {
                File.WriteAllLines(file, lines);
                if (LogRequired != null) LogRequired(this, string.Format("[EditorScenarioManager] {0} written", file));
            }
            catch (Exception ex)
            {
                if (LogExceptionRequired != null) LogExceptionRequired(this, "[EditorScenarioManager][Write]", ex);
                throw;
            }
        }
    }
}
