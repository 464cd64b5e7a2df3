/*
 * A fixed-size dialog centred on its parent and kept off the taskbar; its Tag names the theme
 * style that BTThemeParser applies to it and its child controls when it loads.
 */
using System;
using System.Windows.Forms;
using CalraVia.GUI.Template.v2;
using DevComponents.DotNetBar;

namespace CalraVia.GUI.Template.Forms
{
    /// <summary>A dialog of the library, themed as the application's forms when it loads.</summary>
    public class BTForm : Office2007Form
    {
        private readonly BTThemeParser _themeParser;

        public BTForm(BTThemeParser themeParser)
        {
            _themeParser = themeParser;
            Tag = "standardForm/mainOffice2007Form";
            EnableGlass = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Theming runs before base.OnLoad, so Load handlers already see themed controls.
            if (_themeParser != null) _themeParser.ApplyTheme(this);
            base.OnLoad(e);
        }
    }
}
