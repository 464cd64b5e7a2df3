/*
 * Lets the user pick, play, record, create and delete the .wav message files in the configuration
 * messages folder, and returns the chosen file name through MessageName when the dialog closes
 * with OK. The combo box holds each file's name as its text and its full path as its value, and
 * every button handler reads that path. Playback uses SoundPlayer, while recording and length
 * queries go through MCI command strings on the shared alias recsound. Two timers stop things
 * automatically: one ends playback after the measured length, and the other counts down 15
 * seconds. _recordState decides which buttons UpdateButtons enables, and each handler that changes
 * the state calls it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;

namespace calravia.WSConfig.Configurator
{
    internal partial class MessageForm : DevComponents.DotNetBar.Office2007Form
    {
        #region IML record

        /// <summary>
        /// Opens an existing file under the alias recsound. {0} is the full path, quoted so a path
        /// with spaces stays one MCI argument.
        /// </summary>
        private const string getLenghtRecordMessage = "open \"{0}\" Type waveaudio Alias recsound";
        /// <summary>
        /// Opens a fresh waveaudio device under the same alias recsound that GetSoundLength uses,
        /// so the two must not be open at once. UpdateButtons keeps Play disabled while Recording.
        /// </summary>
        private const string startPrepareRecordMessage = "open new Type waveaudio Alias recsound";
        private const string recordMessage = "record recsound";
        private const string saveRecordedMessage = "save recsound ";
        private const string finishRecordMessage = "close recsound ";
        /// <summary>
        /// Overload returning an int status, used by the recording commands with an empty reply
        /// buffer of length 0.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mciSendStringA")]
	    private static extern int mciSendString(string lpstrCommand, string lpstrReturnString, int uReturnLength, int hwndCallback);
        /// <summary>
        /// Overload with a StringBuilder reply buffer, used by GetSoundLength to read the length
        /// back as text.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
	    private static extern uint mciSendString(string command, StringBuilder returnValue, int returnLength, IntPtr winHandle);
        #endregion

        private readonly SoundPlayer myPlayer;
        /// <summary>
        /// Length of the sound being played, as returned by GetSoundLength. It is compared with the
        /// milliseconds that timer_Tick adds up from timer.Interval.
        /// </summary>
        private int _soundLength;
        /// <summary>
        /// Milliseconds of playback counted so far by timer_Tick. Reset to 0 whenever playback or
        /// recording stops.
        /// </summary>
        private int _elapsedLength;
        /// <summary>
        /// Seconds counted by timerLong, which has a 1000 ms interval, since Play or Record was
        /// pressed. Drives the 15-second countdown label.
        /// </summary>
        private int _longCounter;
        private RecordStates _recordState;
        /// <summary>
        /// Mode of the dialog. StandBy is the only state in which Record, New and Remove can be
        /// used.
        /// </summary>
        enum RecordStates
        {
            StandBy,
            Recording,
            Playing,
        }

        #region Constructor
        
        internal MessageForm(string messageName)
        {
            this.InitializeComponent();
            this.InitializeTags();
            this.SetText();
            myPlayer = new SoundPlayer();
            // MessageName must be set before InitCombo, which looks for a file with this name to
            // preselect.
            this.MessageName = messageName;
            this.InitCombo();
            _recordState = RecordStates.StandBy;
            this.UpdateButtons();
            // Set after InitializeComponent, so this size overrides the designer's client size;
            // in the designer's units (its font's 6x13), scaled by the font as its controls are.
            this.Size = new System.Drawing.Size((int)(425 * CurrentAutoScaleDimensions.Width / 6F), (int)(335 * CurrentAutoScaleDimensions.Height / 13F));
            // Runs last, after InitializeTags has tagged the controls and SetText has filled in
            // all texts.
            calravia.WSConfig.Configurator.Utilities.GenericUtilities.ThemeParser.ApplyTheme(this);
        }
        #endregion

        #region Properties
        
        /// <summary>
        /// Holds the file name passed in. After OK it is replaced by the selected item's text, a
        /// bare file name without folder, which matches how InitCombo combines it with the messages
        /// folder.
        /// </summary>
        internal string MessageName { get; private set; }
        #endregion

        #region Private Mehtods
        
        private void InitializeTags()
        {
            this.Tag = "standardForm/mainOffice2007Form";
            this.splitter1.Tag = "standardForm/splitter";
            this.panelHelp.Tag = "standardForm/panelInfo";
            this.tableLayoutPanelCtrl.Tag = "standardForm/tableLayoutPanel";
            this.uiGroupBox1.Tag = "standardForm/groupBox";
            this.uiGroupBox.Tag = "standardForm/groupBox";
        }

        private void SetText()
        {
            this.Text = calravia.WSConfig.Configurator.AppAttributes.SoftwareFriendlyName;
            this.uiGroupBox.Text = calravia.WSConfig.Configurator.Resources.Languages.Lang.messageForm_groupBox_text;
            this.uiButtonOK.Text = calravia.WSConfig.Configurator.Resources.Languages.Lang.genericText_ok;
            this.uiButtonCancel.Text = calravia.WSConfig.Configurator.Resources.Languages.Lang.genericText_cancel;
            this.labelHelp.Text = calravia.WSConfig.Configurator.Resources.Languages.Lang.messageForm_help_text;
            this.uiButtonPlay.ToolTipText = calravia.WSConfig.Configurator.Resources.Languages.Lang.messageForm_button_play;
            this.uiButtonStop.ToolTipText = calravia.WSConfig.Configurator.Resources.Languages.Lang.messageForm_button_stop;
            this.uiButtonRecord.ToolTipText = calravia.WSConfig.Configurator.Resources.Languages.Lang.messageForm_button_record;
            this.uiButtonRemove.ToolTipText = calravia.WSConfig.Configurator.Resources.Languages.Lang.messageForm_button_remove;
            this.uiButtonNew.ToolTipText = calravia.WSConfig.Configurator.Resources.Languages.Lang.messageForm_button_new;

        }

        /// <summary>
        /// Adds one item per file in the messages folder. If MessageName names an existing file
        /// there, that item is selected by its path; otherwise the first item is selected. Example:
        /// with MessageName "a.wav" and files a.wav and b.wav, a.wav is selected; with "c.wav", the
        /// file GetFiles listed first is selected.
        /// </summary>
        private void InitCombo()
        {
            string[] files = Directory.GetFiles(calravia.WSConfig.Common.StaticManagers.AppFolderManager.GetFolder(calravia.WSConfig.Common.StaticManagers.FolderTypes.configMessages));

            foreach (string file in files)
            {
                this.uiComboBoxMessages.Items.Add(Path.GetFileName(file), file);
            }
            if (File.Exists(Path.Combine(calravia.WSConfig.Common.StaticManagers.AppFolderManager.GetFolder(calravia.WSConfig.Common.StaticManagers.FolderTypes.configMessages), this.MessageName)))
                this.uiComboBoxMessages.SelectedValue = Path.Combine(calravia.WSConfig.Common.StaticManagers.AppFolderManager.GetFolder(calravia.WSConfig.Common.StaticManagers.FolderTypes.configMessages), this.MessageName);
            else
                this.uiComboBoxMessages.SelectedIndex = 0;

        }
        
        /// <summary>
        /// Enables buttons according to _recordState. In StandBy, Remove is off when only one
        /// message is left, so Remove can never take away the last message.
        /// </summary>
        private void UpdateButtons()
        {
            switch (_recordState)
            {
                case RecordStates.StandBy:
                    this.uiButtonOK.Enabled = true;
                    this.uiButtonCancel.Enabled = true;
                    this.uiButtonPlay.Enabled = true;
                    this.uiButtonStop.Enabled = false;
                    this.uiButtonRecord.Enabled = true;
                    this.uiButtonNew.Enabled = true;
                    if (this.uiComboBoxMessages.Items.Count == 1)
                        this.uiButtonRemove.Enabled = false;
                    else
                        this.uiButtonRemove.Enabled = true;
                    break;
                // While recording, only Stop stays enabled, so OK, Cancel and Enter cannot close
                // the dialog before the recording is saved.
                case RecordStates.Recording:
                    this.uiButtonOK.Enabled = false;
                    this.uiButtonCancel.Enabled = false;
                    this.uiButtonPlay.Enabled = false;
                    this.uiButtonStop.Enabled = true;
                    this.uiButtonRecord.Enabled = false;
                    this.uiButtonNew.Enabled = false;
                    this.uiButtonRemove.Enabled = false;
                    break;
                case RecordStates.Playing:
                    this.uiButtonOK.Enabled = true;
                    this.uiButtonCancel.Enabled = true;
                    this.uiButtonPlay.Enabled = false;
                    this.uiButtonStop.Enabled = true;
                    this.uiButtonRecord.Enabled = false;
                    this.uiButtonNew.Enabled = false;
                    this.uiButtonRemove.Enabled = false;
                    break;
            }
        }
        #endregion

        #region Event Handlers
        
        private void uiButtonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        
        /// <summary>
        /// KeyPreview is set on the form, so Enter reaches this handler whichever control has
        /// focus. It confirms only when OK is enabled, which rules out recording.
        /// </summary>
        private void NewProjectForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13) //ENTER KEY
                if (this.uiButtonOK.Enabled) uiButtonOK_Click(this.uiButtonOK, null);
        }

        private void uiButtonOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            // Stores the item's text, the bare file name, not the full path kept as the item's
            // value.
            this.MessageName = this.uiComboBoxMessages.SelectedItem.Text;
            this.Close();
        }

        private void NewProjectForm_Shown(object sender, EventArgs e)
        {
            this.uiComboBoxMessages.Focus();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Playback ends once the accumulated time reaches the length. With the default 100 ms
            // interval and a length of 2350, the check sees 2400 on the 25th tick and stops. A
            // length of 0 stops on the first tick.
            if (_elapsedLength >= _soundLength)
            {
                timer.Stop();
                myPlayer.Stop();
                timer.Stop();
                timerLong.Stop();
                _elapsedLength = 0;
                _longCounter = 0;
                labelCounter.Visible = false;
                _recordState = RecordStates.StandBy;
                UpdateButtons();
                return;
            }
            _elapsedLength += timer.Interval;

        }
        
        /// <summary>
        /// The label shows 15 minus the count: 14 after the first tick and 0 after the fifteenth.
        /// At 15, a running recording is stopped and saved through uiButtonStop_Click, which resets
        /// the count. During playback the count can pass 15, and the early return then leaves the
        /// label at 0.
        /// </summary>
        private void timerLong_Tick(object sender, EventArgs e)
        {
            _longCounter++;
            if (_longCounter == 15 && _recordState == RecordStates.Recording)
            {
                uiButtonStop_Click(null, e);
            }

            if (_longCounter > 15)
                return;
            labelCounter.Text = (15 - _longCounter).ToString();
        
        }

        /// <summary>
        /// Opens a new device, starts the 15-second countdown and begins recording. Nothing is
        /// written to disk until uiButtonStop_Click saves to the selected file's path.
        /// </summary>
        private void uiButtonRecord_Click(object sender, EventArgs e)
        {
            mciSendString(startPrepareRecordMessage, string.Empty, 0, 0);
            labelCounter.Visible = true;
            labelCounter.Text = "15";
            timerLong.Start();
            mciSendString(recordMessage, string.Empty, 0, 0);
            _recordState = RecordStates.Recording;
            UpdateButtons();

        }

        /// <summary>
        /// SelectedValue is the chosen file's full path. SoundPlayer.Play returns at once and plays
        /// asynchronously, so timer compares the elapsed time with GetSoundLength's result to
        /// return to StandBy when the sound ends.
        /// </summary>
        private void uiButtonPlay_Click(object sender, EventArgs e)
        {
            string selectedFile = this.uiComboBoxMessages.SelectedValue.ToString();
            if (!selectedFile.Trim().Equals(string.Empty))
            {
                myPlayer.SoundLocation = selectedFile;
                _soundLength = GetSoundLength(selectedFile);
                labelCounter.Visible = true;
                labelCounter.Text = "15";
                timer.Start();
                timerLong.Start();
                myPlayer.Play();
                _recordState = RecordStates.Playing;
                UpdateButtons();
            }
        }

        /// <summary>
        /// When recording, the selected file is deleted and the recording is saved under the same
        /// path, so the new take replaces the chosen message; then the device is closed. When
        /// playing, the player is stopped. Both cases then share the reset of timers, counters,
        /// label and state.
        /// </summary>
        private void uiButtonStop_Click(object sender, EventArgs e)
        {
            switch (_recordState)
            {
                case RecordStates.Recording:
                    string selectedFile = this.uiComboBoxMessages.SelectedValue.ToString();
                    if (!selectedFile.Trim().Equals(string.Empty))
                    {
                        string fileName = selectedFile;
                        if (File.Exists(fileName))
                            File.Delete(fileName);

                        // The path is wrapped in quotes so a folder containing spaces stays one
                        // MCI argument.
                        mciSendString(@"save recsound """ + fileName + @"""", string.Empty, 0, 0);
                        mciSendString(finishRecordMessage, string.Empty, 0, 0);
                    }
                    break;
                case RecordStates.Playing:
                    myPlayer.Stop();
                    break;
            }
            timer.Stop();
            timerLong.Stop();
            _elapsedLength = 0;
            _longCounter = 0;
            labelCounter.Visible = false;
            _recordState = RecordStates.StandBy;
            UpdateButtons();
        }

        /// <summary>
        /// Asks for a name with PageNameForm and creates name.wav by copying the first file the
        /// folder lists, so a new message starts as a copy of an existing one until a recording
        /// replaces it. File.Copy without overwrite throws if that name already exists.
        /// </summary>
        private void uiButtonNew_Click(object sender, EventArgs e)
        {
            PageNameForm pageForm = new PageNameForm(string.Empty, true);
            pageForm.ShowDialog();
            if (pageForm.DialogResult == DialogResult.Cancel)
                return;
            string[] files = Directory.GetFiles(calravia.WSConfig.Common.StaticManagers.AppFolderManager.GetFolder(calravia.WSConfig.Common.StaticManagers.FolderTypes.configMessages));
            File.Copy(files[0], Path.Combine(calravia.WSConfig.Common.StaticManagers.AppFolderManager.GetFolder(calravia.WSConfig.Common.StaticManagers.FolderTypes.configMessages), pageForm.PageName + ".wav"));
            this.uiComboBoxMessages.Items.Add(pageForm.PageName + ".wav", Path.Combine(calravia.WSConfig.Common.StaticManagers.AppFolderManager.GetFolder(calravia.WSConfig.Common.StaticManagers.FolderTypes.configMessages), pageForm.PageName + ".wav"));
            this.uiComboBoxMessages.SelectedValue = Path.Combine(calravia.WSConfig.Common.StaticManagers.AppFolderManager.GetFolder(calravia.WSConfig.Common.StaticManagers.FolderTypes.configMessages), pageForm.PageName + ".wav");
            UpdateButtons();
        }

        /// <summary>
        /// Deletes the selected file from disk, drops its item and selects the first remaining one.
        /// UpdateButtons disables this button when only one item is left, so Items[0] still exists
        /// afterwards.
        /// </summary>
        private void uiButtonRemove_Click(object sender, EventArgs e)
        {
            File.Delete((uiComboBoxMessages.SelectedValue.ToString()));
            uiComboBoxMessages.Items.Remove(uiComboBoxMessages.SelectedItem);
            uiComboBoxMessages.SelectedItem = uiComboBoxMessages.Items[0];
            UpdateButtons();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Opens the file under alias recsound, asks MCI for its length into a 32-character buffer,
        /// then closes the alias again. If the reply is not a number, TryParse leaves length at 0,
        /// so timer_Tick stops playback on its first tick.
        /// </summary>
        public static int GetSoundLength(string fileName)
        {
            StringBuilder lengthBuf = new StringBuilder(32);

            MessageForm.mciSendString(string.Format(getLenghtRecordMessage, fileName), null, 0, IntPtr.Zero);
            MessageForm.mciSendString("status recsound length", lengthBuf, lengthBuf.Capacity, IntPtr.Zero);
            MessageForm.mciSendString("close recsound", null, 0, IntPtr.Zero);

            int length;
            Int32.TryParse(lengthBuf.ToString(), out length);
            return length;
        }
        #endregion
    }
}
