using System.Windows.Forms;
using CalraVia.Core.Validation;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator
{
    /// <summary>
    /// Asks the new project's name and builds the project. Opened from the start menu, it then
    /// replaces the start menu with the main form.
    /// </summary>
    internal class NewProjectForm : DialogForm
    {
        private readonly Form _callerForm;
        private readonly bool _openInMainForm;
        private readonly TextBox _textBoxName = new TextBox { Width = 220 };

        internal NewProjectForm(Form callerForm, bool openInMainForm)
            : base(Lang.newProjectForm_groupBox_text, Lang.newProjectForm_help_text)
        {
            _callerForm = callerForm;
            _openInMainForm = openInMainForm;
            AddField(null, _textBoxName);
            _textBoxName.TextChanged += UpdateOK;
        }

        /// <summary>The name rules of the project's property grid (BTPropertyValidatorProjectName).</summary>
        protected override bool IsValid()
        {
            string name = _textBoxName.Text.Trim();
            return name != string.Empty && Validator.CheckProjectName(name);
        }

        protected override bool Accept()
        {
            AppHelper.Controller.InitProject(_textBoxName.Text.Trim());
            if (_openInMainForm && !AppHelper.AppMainForm.Visible)
            {
                _callerForm.Hide();
                AppHelper.AppMainForm.Show();
            }
            return true;
        }
    }
}
