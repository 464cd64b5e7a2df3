/*
 * Edits an alarm's number and, for an alarm zone, its surveillance camera mode. The constructor
 * stores the alarm and its node before calling InitCombo, because InitCombo reads the alarm to
 * fill and preselect both combos. Each number change is checked against the node for duplicates,
 * and _oldNumberValue holds the last accepted choice so a clash can be rolled back. Only OK, or
 * Enter, writes the choices back to the alarm.
 */
using System;
using System.Windows.Forms;

namespace calravia.WSConfig.Configurator
{
    internal partial class AlarmsForm : DevComponents.DotNetBar.Office2007Form
    {
        /// <summary>
        /// Inits the combo.
        /// </summary>
        /// <param name="lowerRange">The lower range.</param>
        /// <param name="upperRange">The upper range.</param>
        private void InitCombo(int lowerRange, int upperRange)
        {
            // Items are the strings "1" to upperRange inclusive, so the alarm's Number must equal
            // one of them to be preselected.
            for (int i = lowerRange; i <= upperRange; i++)
            {
                uiComboBoxNumber.Items.Add(i.ToString());
            }
            uiComboBoxNumber.SelectedValue = _alarm.Number;
            _oldNumberValue = _alarm.Number;

            // The two camera mode items carry the values "0" and "1", which are matched against
            // SurvCameraMode.
            if (_alarm is CalraVia.Configurators.Common.Entities.WebPages.AlarmZone)
            {
                this.uiComboBoxCamMode.Items.Add(calravia.WSConfig.Configurator.Resources.Languages.Lang.genericText_disabled, "0");
                this.uiComboBoxCamMode.Items.Add(calravia.WSConfig.Configurator.Resources.Languages.Lang.genericText_enabled, "1");
                this.uiComboBoxCamMode.SelectedValue = ((CalraVia.Configurators.Common.Entities.WebPages.AlarmZone)_alarm).SurvCameraMode;
            }
        }

        private void uiButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void NewProjectForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // Enter acts as OK only while that button is enabled.
                if (uiButtonOK.Enabled)
                    uiButtonOK_Click(uiButtonOK, null);
            }
        }


        /// <summary>
        /// Example: the alarm's number is "5" and the user picks "3", already used by another alarm
        /// of the same type, so the message shows and the combo returns to "5". The alarm's own
        /// number never counts as a clash.
        /// </summary>
        private void uiComboBoxNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (
                    _alarmsNode.CheckIfAlarmNumberUsed
                    (
                        int.Parse(uiComboBoxNumber.SelectedValue.ToString()),
                        _alarm is CalraVia.Configurators.Common.Entities.WebPages.Auxiliary ? Project.WSConfigProject.AlarmsNode.AlarmTypes.Auxiliary : Project.WSConfigProject.AlarmsNode.AlarmTypes.Zone
                    )
                    && uiComboBoxNumber.SelectedValue.ToString() != _alarm.Number
                )
            {
                MessageBox.Show(calravia.WSConfig.Configurator.Resources.Languages.Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                uiComboBoxNumber.SelectedValue = _oldNumberValue;
            }
            // Records whatever is now shown, either the new pick or the restored value.
            _oldNumberValue = uiComboBoxNumber.SelectedValue.ToString();
        }

		private void uiButtonOK_Click(object sender, EventArgs e)
		{
            DialogResult = DialogResult.OK;
            // The alarm is changed only here, so Cancel leaves it as it was.
            _alarm.Number = uiComboBoxNumber.SelectedValue.ToString();
            if (_alarm is CalraVia.Configurators.Common.Entities.WebPages.AlarmZone)
            {
                ((CalraVia.Configurators.Common.Entities.WebPages.AlarmZone)_alarm).SurvCameraMode = uiComboBoxCamMode.SelectedValue.ToString();
            }
			Close();
		}

        private void NewProjectForm_Shown(object sender, EventArgs e)
        {
            this.uiComboBoxNumber.Focus();
        }
        
    }
}
