using System;
using System.Collections;
using System.Windows.Forms;
using CalraVia.GUI.CommonComponents.Plugins.OpenCommandNitoo;
using CalraVia.GUI.CommonComponents.Plugins.OpenFrame;
using CalraVia.GUI.Plugins.Common;

namespace calravia.WSConfig.Configurator
{
    /// <summary>
    /// A modal dialog that edits a list of frame strings. The list works on a copy shown in LstOpen
    /// and writes it back to the caller's ArrayList only when the user confirms. It offers three
    /// ways to add or change an entry, blocks duplicates, and keeps at most 20 entries by enabling
    /// or disabling both add buttons.
    /// </summary>
    public class ManageOpenForm : DevComponents.DotNetBar.Office2007Form
    {
        #region Private Attributes

        /// <summary>
        /// Starting value given to the guided editor when adding in the non-OMZ mode, so the editor
        /// opens on a complete frame rather than an empty one.
        /// </summary>
        private const string DefaultOpen = "*1*1*01##";
        /// <summary>
        /// Counterpart of DefaultOpen for OMZ mode. It goes to the Nitoo command editor, which
        /// expects its own frame format.
        /// </summary>
        private const string DefaultNitooOpen = "*25#2*11*0#0";

        /// <summary>
        /// Chooses which editor plugin the guided-add and edit handlers create. It is set once in
        /// the constructor and never changes, so a form shows the same editor for its whole life.
        /// </summary>
        private readonly bool _isOmzMode;
        /// <summary>
        /// Starts as an empty list so OpenArray is never null, even if SetValue is never called.
        /// SetValue then swaps in the caller's instance.
        /// </summary>
        private ArrayList _openArray = new ArrayList();

        #endregion

        #region Constructor

        public ManageOpenForm(bool isOmzMode)
        {
            // Must run first: InitializeTags and SetText both touch controls that only exist once
            // InitializeComponent has created them.
            InitializeComponent();
            InitializeTags();
            SetText();
            // The mode is stored after SetText and the theme setup; nothing in the constructor
            // reads it, so the order does not matter here.
            _isOmzMode = isOmzMode;
            // The size is set after InitializeComponent so it overrides the designer's client
            // size.
            Size = new System.Drawing.Size(290, 595);
            // Runs last, after the tags are set and the size is fixed, so the theme is applied to
            // the final set of controls.
            Utilities.GenericUtilities.ThemeParser.ApplyTheme(this);
        }

        private void InitializeTags()
        {
            // These tag paths select the style that ThemeParser applies to each control, so they
            // must be assigned before ApplyTheme runs.
            Tag = "standardForm/mainOffice2007Form";
            splitter1.Tag = "standardForm/splitter";
            panelHelp.Tag = "standardForm/panelInfo";
            tableLayoutPanelCtrl.Tag = "standardForm/tableLayoutPanel";
            uiGroupBox.Tag = "standardForm/groupBox";
        }

        #endregion

        #region Public Attributes

        /// <summary>
        /// Get OpenArray Values
        /// </summary>
        internal ArrayList OpenArray
        {
            // Returns the live list rather than a copy. After a confirmed dialog, the caller reads
            // its edited contents here, or through its own reference.
            get { return _openArray; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///  Set Form Texts based on language
        /// </summary>
        private void SetText()
        {
            // Replaces the designer placeholder texts that begin with "$" with localized strings.
            // This must follow InitializeComponent, or the placeholders would stay visible.
            Text = AppAttributes.SoftwareFriendlyName;

            labelHelp.Text = Resources.Languages.Lang.manageOpenForm_help_text;
            uiGroupBox.Text = Resources.Languages.Lang.manageOpenForm_groupBox_text;
            uiButtonOK.Text = Resources.Languages.Lang.genericText_ok;
            uiButtonCancel.Text = Resources.Languages.Lang.genericText_cancel;
            uiButtonOpenAdd.ToolTipText = Resources.Languages.Lang.manageOpenForm_device_add_toolTip;
            uiButtonOpenEdit.ToolTipText = Resources.Languages.Lang.manageOpenForm_device_edit_toolTip;
            uiButtonOpenWizAdd.ToolTipText = Resources.Languages.Lang.manageOpenForm_device_wizAdd_toolTip;
            uiButtonOpenRemove.ToolTipText = Resources.Languages.Lang.manageOpenForm_device_remove_toolTip;
            uiButtonOpenRemoveAll.ToolTipText = Resources.Languages.Lang.manageOpenForm_device_removeAll_toolTip;
        }

        /// <summary>
        /// Set value and populates the ListBox
        /// </summary>
        public void SetValue(ArrayList openArray)
        {
            try
            {
                // The caller's list is kept by reference, not copied; changes reach it only
                // through the confirm handler.
                _openArray = openArray;
                UpdatesOpens();
            }
            catch (Exception ex)
            {
                Common.StaticManagers.LogManager.LogException(ex, "[ManageOpenForm][SetValue]");
                // Any failure while filling the list, for example an element that is not a string
                // in the foreach cast, is logged and rethrown as a generic application exception,
                // so the original type does not reach the caller.
                throw new CalraVia.Core.Exceptions.BTException((int)StaticManagers.ErrorCodes.internalError);
            }
        }

        /// <summary>
        /// Update LstOpen Items with OpenArray values
        /// </summary>
        private void UpdatesOpens()
        {
            // Clearing first means a second call to SetValue replaces the rows instead of
            // appending to them.
            LstOpen.Items.Clear();
            // Each element is cast to string, so the ArrayList must hold only strings; a null
            // element is added as a null item.
            foreach (string str in OpenArray)
                LstOpen.Items.Add(str);
            // The add buttons depend only on the loaded count, for example 19 rows enables them
            // and 20 disables them. Entries loaded here are not checked for duplicates.
            uiButtonOpenAdd.Enabled = LstOpen.Items.Count < 20;
            uiButtonOpenWizAdd.Enabled = LstOpen.Items.Count < 20;
        }

        /// <summary>
        /// Check the presence of the Open value in LstOpen list except within the specified index
        /// </summary>
        /// <param name="value">Open value</param>
        /// <param name="selectedIndex">Index to exclude</param>
        /// <returns>True if the Open is present</returns>
        private bool CheckIfOpenPresence(string value, int selectedIndex)
        {
            // The loop counter follows the ListBox item order so it can be compared with
            // SelectedIndex.
            var i = 0;
            // Each item is cast to string, so every ListBox item must be a string or the cast
            // throws. The first match outside the excluded index returns at once.
            foreach (string str in LstOpen.Items)
            {
                // Example: with rows "A", "B" and value "B", index 1 excludes the match and
                // returns false, while index -1 returns true.
                if (str == value && i != selectedIndex)
                    return true;
                i++;
            }
            return false;
        }

        #endregion

        #region Events handling

        /// <summary>
        /// The new entry goes only into LstOpen. The caller's list is unaffected until the dialog
        /// is confirmed.
        /// </summary>
        private void uiButtonOpenAdd_Click(object sender, EventArgs e)
        {
            string newOpen;

            var openForm = new OpenForm();
            // An empty starting value gives the manual editor a blank field to fill in.
            openForm.SetValue(string.Empty);
            openForm.ShowDialog();

            // Only Cancel aborts; any other dialog result goes on to read OpenAddress as the new
            // entry.
            if (openForm.DialogResult == DialogResult.Cancel)
                return;

            newOpen = openForm.OpenAddress;
            // Passing -1 excludes no row, because ListBox indexes start at 0, so every existing
            // frame counts as a duplicate.
            if (CheckIfOpenPresence(newOpen, -1))
            {
                MessageBox.Show(Resources.Languages.Lang.manageOpenForm_message_openAlreadyPresent, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The cap of 20 is kept by disabling both add buttons when the count reaches
            // exactly 20 here, or when the list is loaded with 20 or more entries.
            LstOpen.Items.Add(newOpen);
            // Checking for exactly 20 is enough here because each call adds a single row, and an
            // add button is only enabled while fewer than 20 rows are shown.
            if (LstOpen.Items.Count == 20)
            {
                uiButtonOpenAdd.Enabled = false;
                uiButtonOpenWizAdd.Enabled = false;
            }
        }

        /// <summary>
        /// Same flow as the manual add, but the value comes from one of two guided editors, chosen
        /// by the mode, and is then checked and appended the same way.
        /// </summary>
        private void uiButtonOpenWizAdd_Click(object sender, EventArgs e)
        {
            var firstValue = new ArrayList();
            var open = string.Empty;
            if (_isOmzMode)
            {
                var nitooOpenCommandPlugin = new OpenCommandNitooUtility(Utilities.GenericUtilities.AppLanguage, ((CalraVia.Core.Resources.BTResourceManager)Resources.Languages.Lang.ResXResourceManager).TextID, Common.StaticManagers.LogManager.GetLogLevel());
                // The guided editor is seeded with a default frame so it opens with a valid
                // starting value; OMZ mode uses the Nitoo frame format and its own editor.
                firstValue.Add(DefaultNitooOpen);
                nitooOpenCommandPlugin.SetValues(firstValue);
                nitooOpenCommandPlugin.Show();
                // The wizard is shown with Show rather than ShowDialog, yet its response is read
                // right after; this relies on the plugin's Show blocking until the user closes it.
                if (nitooOpenCommandPlugin.GetResponse() == Response.Cancel)
                    return;
                // GetValues replaces the seeded list with the editor's output, so firstValue now
                // holds the result rather than the default frame.
                firstValue = nitooOpenCommandPlugin.GetValues();
                // Only the first returned value is used; if it is not a string, open becomes null
                // and is then added as a null item.
                open = firstValue[0] as string;
            }
            else
            {
                // The add path passes an extra true argument that the edit path does not, so the
                // two calls configure the editor differently.
                var openFramePlugin = new OpenFrameUtility(Utilities.GenericUtilities.AppLanguage, ((CalraVia.Core.Resources.BTResourceManager)Resources.Languages.Lang.ResXResourceManager).TextID, Common.StaticManagers.LogManager.GetLogLevel(), false, true);
                firstValue.Add(DefaultOpen);
                openFramePlugin.SetValues(firstValue);
                openFramePlugin.Show();
                if (openFramePlugin.GetResponse() == Response.Cancel)
                    return;
                firstValue = openFramePlugin.GetValues();
                open = firstValue[0] as string;
            }

            if (CheckIfOpenPresence(open, -1))
            {
                MessageBox.Show(Resources.Languages.Lang.manageOpenForm_message_openAlreadyPresent, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            LstOpen.Items.Add(open);
            if (LstOpen.Items.Count == 20)
            {
                uiButtonOpenAdd.Enabled = false;
                uiButtonOpenWizAdd.Enabled = false;
            }
        }

        /// <summary>
        /// Opens the mode's editor on the selected row's text and writes the result back into that
        /// same row.
        /// </summary>
        private void uiButtonOpenEdit_Click(object sender, EventArgs e)
        {
            // Nothing is edited without a selection; the selected text is the starting value for
            // the editor.
            if (LstOpen.SelectedItems.Count == 0)
                return;

            var firstValue = new ArrayList();
            var open = string.Empty;
            if (_isOmzMode)
            {
                var nitooOpenCommandPlugin = new OpenCommandNitooUtility(Utilities.GenericUtilities.AppLanguage, ((CalraVia.Core.Resources.BTResourceManager)Resources.Languages.Lang.ResXResourceManager).TextID, Common.StaticManagers.LogManager.GetLogLevel());
                // The selected item is passed as the starting value, so the editor opens on the
                // current entry.
                firstValue.Add(LstOpen.SelectedItem);
                nitooOpenCommandPlugin.SetValues(firstValue);
                nitooOpenCommandPlugin.Show();
                if (nitooOpenCommandPlugin.GetResponse() == Response.Cancel)
                    return;
                firstValue = nitooOpenCommandPlugin.GetValues();
                open = firstValue[0] as string;
            }
            else
            {
                var openFramePlugin = new OpenFrameUtility(Utilities.GenericUtilities.AppLanguage, ((CalraVia.Core.Resources.BTResourceManager)Resources.Languages.Lang.ResXResourceManager).TextID, Common.StaticManagers.LogManager.GetLogLevel(), false);
                firstValue.Add(LstOpen.SelectedItem);
                openFramePlugin.SetValues(firstValue);
                openFramePlugin.Show();
                if (openFramePlugin.GetResponse() == Response.Cancel)
                    return;
                firstValue = openFramePlugin.GetValues();
                open = firstValue[0] as string;
            }

            // The edited row's own index is excluded so that confirming an unchanged value, or one
            // that differs only in parts the list does not compare, is not reported as a duplicate
            // of itself. Comparison is ordinal and case-sensitive.
            if (CheckIfOpenPresence(open, LstOpen.SelectedIndex))
            {
                MessageBox.Show(Resources.Languages.Lang.manageOpenForm_message_openAlreadyPresent, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Replacing the item in place keeps its position in the list; Update and Refresh force
            // the changed text to be redrawn at once.
            LstOpen.Items[LstOpen.SelectedIndex] = open;
            LstOpen.Update();
            LstOpen.Refresh();
        }

        private void uiButtonOpenRemove_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; the button then does nothing.
            if (LstOpen.SelectedIndex != -1)
            {
                LstOpen.Items.RemoveAt(LstOpen.SelectedIndex);
                // Removing any row brings the count below 20, so both add buttons are enabled
                // again.
                if (LstOpen.Items.Count < 20)
                {
                    uiButtonOpenAdd.Enabled = true;
                    uiButtonOpenWizAdd.Enabled = true;
                }
            }
        }

        private void uiButtonOpenRemoveAll_Click(object sender, EventArgs e)
        {
            // Clearing is irreversible inside the dialog, so it asks for confirmation first;
            // answering No leaves the list and buttons unchanged.
            if (MessageBox.Show(Resources.Languages.Lang.manageOpenForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // After clearing, the count is 0, so both add buttons are enabled unconditionally.
                LstOpen.Items.Clear();
                uiButtonOpenAdd.Enabled = true;
                uiButtonOpenWizAdd.Enabled = true;
            }
        }

        private void uiButtonCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it. Close also covers
            // the case where the form was shown without ShowDialog.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void uiButtonConfirm_Click(object sender, EventArgs e)
        {
            // OpenArray is the same ArrayList instance that was given to SetValue, so clearing and
            // refilling it here changes the caller's list in place. This happens only on confirm,
            // which is why cancelling leaves the caller's list untouched even after edits in the
            // dialog.
            OpenArray.Clear();
            // Copies the rows in their displayed order, so the caller's list keeps any reordering
            // made by additions and in-place edits.
            foreach (string a in LstOpen.Items)
                OpenArray.Add(a);
            // OK tells the caller that OpenArray now holds the edited list; on Cancel it still
            // holds the values passed to SetValue.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ManageOpenForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter confirms through the same handler as the OK button. This works only because
            // KeyPreview is set on the form, and only while OK is enabled.
            if (e.KeyChar == '\r' && uiButtonOK.Enabled)
                uiButtonConfirm_Click(uiButtonOK, null);
        }

        #endregion
        #region Windows Form Designer generated code
        /// <summary>
        /// Disposes the optional components container and then lets the base form dispose its child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree: the help panel, the list and a row of five icon buttons inside
        /// the group box, with OK and Cancel docked at the bottom. It wires every Click handler and
        /// the form's KeyPress handler, and enables KeyPreview so Enter reaches the form.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageOpenForm));
            panel1 = new System.Windows.Forms.Panel();
            uiGroupBox = new Janus.Windows.EditControls.UIGroupBox();
            panelHelp = new System.Windows.Forms.Panel();
            labelHelp = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            tableLayoutPanelElem2 = new System.Windows.Forms.TableLayoutPanel();
            uiButtonOpenRemoveAll = new Janus.Windows.EditControls.UIButton();
            uiButtonOpenRemove = new Janus.Windows.EditControls.UIButton();
            uiButtonOpenAdd = new Janus.Windows.EditControls.UIButton();
            uiButtonOpenEdit = new Janus.Windows.EditControls.UIButton();
            uiButtonOpenWizAdd = new Janus.Windows.EditControls.UIButton();
            panelIPAddress = new System.Windows.Forms.Panel();
            LstOpen = new System.Windows.Forms.ListBox();
            splitter1 = new System.Windows.Forms.Splitter();
            tableLayoutPanelCtrl = new System.Windows.Forms.TableLayoutPanel();
            uiButtonOK = new Janus.Windows.EditControls.UIButton();
            uiButtonCancel = new Janus.Windows.EditControls.UIButton();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(uiGroupBox)).BeginInit();
            uiGroupBox.SuspendLayout();
            panelHelp.SuspendLayout();
            tableLayoutPanelElem2.SuspendLayout();
            panelIPAddress.SuspendLayout();
            tableLayoutPanelCtrl.SuspendLayout();
            SuspendLayout();
            //
            // panel1
            //
            panel1.BackColor = System.Drawing.Color.Transparent;
            panel1.Controls.Add(uiGroupBox);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Padding = new System.Windows.Forms.Padding(25, 20, 25, 25);
            panel1.Size = new System.Drawing.Size(284, 518);
            panel1.TabIndex = 28;
            //
            // uiGroupBox
            //
            uiGroupBox.Controls.Add(panelHelp);
            uiGroupBox.Controls.Add(tableLayoutPanelElem2);
            uiGroupBox.Controls.Add(panelIPAddress);
            uiGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            uiGroupBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            uiGroupBox.ForeColor = System.Drawing.Color.Black;
            uiGroupBox.Location = new System.Drawing.Point(25, 20);
            uiGroupBox.Name = "uiGroupBox";
            uiGroupBox.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Black;
            uiGroupBox.Size = new System.Drawing.Size(234, 473);
            uiGroupBox.TabIndex = 26;
            uiGroupBox.Text = "$Lista di open";
            uiGroupBox.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2007;
            //
            // panelHelp
            //
            panelHelp.BackgroundImage = (System.Drawing.Image)(resources.GetObject("panelHelp.BackgroundImage"));
            panelHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            panelHelp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelHelp.Controls.Add(labelHelp);
            panelHelp.Controls.Add(label3);
            panelHelp.Location = new System.Drawing.Point(6, 21);
            panelHelp.Name = "panelHelp";
            panelHelp.Size = new System.Drawing.Size(220, 59);
            panelHelp.TabIndex = 14;
            //
            // labelHelp
            //
            labelHelp.BackColor = System.Drawing.Color.Transparent;
            labelHelp.Dock = System.Windows.Forms.DockStyle.Left;
            labelHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            labelHelp.ForeColor = System.Drawing.Color.Black;
            labelHelp.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            labelHelp.Location = new System.Drawing.Point(0, 0);
            labelHelp.Name = "labelHelp";
            labelHelp.Padding = new System.Windows.Forms.Padding(5);
            labelHelp.Size = new System.Drawing.Size(182, 57);
            labelHelp.TabIndex = 4;
            labelHelp.Text = "$Inserire device settings";
            //
            // label3
            //
            label3.BackColor = System.Drawing.Color.Transparent;
            label3.Dock = System.Windows.Forms.DockStyle.Fill;
            label3.ForeColor = System.Drawing.Color.Black;
            label3.Image = (System.Drawing.Image)(resources.GetObject("label3.Image"));
            label3.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            label3.Location = new System.Drawing.Point(0, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(218, 57);
            label3.TabIndex = 5;
            //
            // tableLayoutPanelElem2
            //
            tableLayoutPanelElem2.BackColor = System.Drawing.Color.Transparent;
            tableLayoutPanelElem2.ColumnCount = 5;
            tableLayoutPanelElem2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            tableLayoutPanelElem2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            tableLayoutPanelElem2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            tableLayoutPanelElem2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            tableLayoutPanelElem2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tableLayoutPanelElem2.Controls.Add(uiButtonOpenRemoveAll, 4, 0);
            tableLayoutPanelElem2.Controls.Add(uiButtonOpenRemove, 3, 0);
            tableLayoutPanelElem2.Controls.Add(uiButtonOpenAdd, 0, 0);
            tableLayoutPanelElem2.Controls.Add(uiButtonOpenEdit, 2, 0);
            tableLayoutPanelElem2.Controls.Add(uiButtonOpenWizAdd, 1, 0);
            tableLayoutPanelElem2.Location = new System.Drawing.Point(6, 417);
            tableLayoutPanelElem2.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanelElem2.Name = "tableLayoutPanelElem2";
            tableLayoutPanelElem2.RowCount = 1;
            tableLayoutPanelElem2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanelElem2.Size = new System.Drawing.Size(192, 40);
            tableLayoutPanelElem2.TabIndex = 13;
            //
            // uiButtonOpenRemoveAll
            //
            uiButtonOpenRemoveAll.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            uiButtonOpenRemoveAll.Image = (System.Drawing.Image)(resources.GetObject("uiButtonOpenRemoveAll.Image"));
            uiButtonOpenRemoveAll.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Center;
            uiButtonOpenRemoveAll.ImageSize = new System.Drawing.Size(24, 24);
            uiButtonOpenRemoveAll.Location = new System.Drawing.Point(153, 3);
            uiButtonOpenRemoveAll.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            uiButtonOpenRemoveAll.Name = "uiButtonOpenRemoveAll";
            uiButtonOpenRemoveAll.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Black;
            uiButtonOpenRemoveAll.ShowFocusRectangle = false;
            uiButtonOpenRemoveAll.Size = new System.Drawing.Size(36, 34);
            uiButtonOpenRemoveAll.TabIndex = 5;
            uiButtonOpenRemoveAll.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            uiButtonOpenRemoveAll.Click += new EventHandler(uiButtonOpenRemoveAll_Click);
            //
            // uiButtonOpenRemove
            //
            uiButtonOpenRemove.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            uiButtonOpenRemove.Image = (System.Drawing.Image)(resources.GetObject("uiButtonOpenRemove.Image"));
            uiButtonOpenRemove.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Center;
            uiButtonOpenRemove.ImageSize = new System.Drawing.Size(24, 24);
            uiButtonOpenRemove.Location = new System.Drawing.Point(115, 3);
            uiButtonOpenRemove.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            uiButtonOpenRemove.Name = "uiButtonOpenRemove";
            uiButtonOpenRemove.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Black;
            uiButtonOpenRemove.ShowFocusRectangle = false;
            uiButtonOpenRemove.Size = new System.Drawing.Size(36, 34);
            uiButtonOpenRemove.TabIndex = 4;
            uiButtonOpenRemove.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            uiButtonOpenRemove.Click += new EventHandler(uiButtonOpenRemove_Click);
            //
            // uiButtonOpenAdd
            //
            uiButtonOpenAdd.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            uiButtonOpenAdd.Image = (System.Drawing.Image)(resources.GetObject("uiButtonOpenAdd.Image"));
            uiButtonOpenAdd.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Center;
            uiButtonOpenAdd.ImageSize = new System.Drawing.Size(24, 24);
            uiButtonOpenAdd.Location = new System.Drawing.Point(1, 3);
            uiButtonOpenAdd.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            uiButtonOpenAdd.Name = "uiButtonOpenAdd";
            uiButtonOpenAdd.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Black;
            uiButtonOpenAdd.ShowFocusRectangle = false;
            uiButtonOpenAdd.Size = new System.Drawing.Size(36, 34);
            uiButtonOpenAdd.TabIndex = 2;
            uiButtonOpenAdd.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            uiButtonOpenAdd.Click += new EventHandler(uiButtonOpenAdd_Click);
            //
            // uiButtonOpenEdit
            //
            uiButtonOpenEdit.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            uiButtonOpenEdit.Image = (System.Drawing.Image)(resources.GetObject("uiButtonOpenEdit.Image"));
            uiButtonOpenEdit.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Center;
            uiButtonOpenEdit.ImageSize = new System.Drawing.Size(24, 24);
            uiButtonOpenEdit.Location = new System.Drawing.Point(77, 3);
            uiButtonOpenEdit.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            uiButtonOpenEdit.Name = "uiButtonOpenEdit";
            uiButtonOpenEdit.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Black;
            uiButtonOpenEdit.ShowFocusRectangle = false;
            uiButtonOpenEdit.Size = new System.Drawing.Size(36, 34);
            uiButtonOpenEdit.TabIndex = 6;
            uiButtonOpenEdit.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            uiButtonOpenEdit.Click += new EventHandler(uiButtonOpenEdit_Click);
            //
            // uiButtonOpenWizAdd
            //
            uiButtonOpenWizAdd.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            uiButtonOpenWizAdd.Image = (System.Drawing.Image)(resources.GetObject("uiButtonOpenWizAdd.Image"));
            uiButtonOpenWizAdd.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Center;
            uiButtonOpenWizAdd.ImageSize = new System.Drawing.Size(24, 24);
            uiButtonOpenWizAdd.Location = new System.Drawing.Point(39, 3);
            uiButtonOpenWizAdd.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            uiButtonOpenWizAdd.Name = "uiButtonOpenWizAdd";
            uiButtonOpenWizAdd.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Black;
            uiButtonOpenWizAdd.ShowFocusRectangle = false;
            uiButtonOpenWizAdd.Size = new System.Drawing.Size(36, 34);
            uiButtonOpenWizAdd.TabIndex = 3;
            uiButtonOpenWizAdd.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            uiButtonOpenWizAdd.Click += new EventHandler(uiButtonOpenWizAdd_Click);
            //
            // panelIPAddress
            //
            panelIPAddress.Controls.Add(LstOpen);
            panelIPAddress.Location = new System.Drawing.Point(6, 83);
            panelIPAddress.Name = "panelIPAddress";
            panelIPAddress.Size = new System.Drawing.Size(220, 331);
            panelIPAddress.TabIndex = 12;
            //
            // LstOpen
            //
            LstOpen.BackColor = System.Drawing.Color.WhiteSmoke;
            LstOpen.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            LstOpen.ForeColor = System.Drawing.Color.SteelBlue;
            LstOpen.FormattingEnabled = true;
            LstOpen.ItemHeight = 14;
            LstOpen.Location = new System.Drawing.Point(0, 0);
            LstOpen.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            LstOpen.Name = "LstOpen";
            LstOpen.Size = new System.Drawing.Size(220, 326);
            LstOpen.TabIndex = 5;
            //
            // splitter1
            //
            splitter1.BackColor = System.Drawing.Color.FromArgb(255, 102, 34);
            splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            splitter1.Enabled = false;
            splitter1.Location = new System.Drawing.Point(0, 518);
            splitter1.Name = "splitter1";
            splitter1.Size = new System.Drawing.Size(284, 3);
            splitter1.TabIndex = 27;
            splitter1.TabStop = false;
            //
            // tableLayoutPanelCtrl
            //
            tableLayoutPanelCtrl.BackColor = System.Drawing.Color.WhiteSmoke;
            tableLayoutPanelCtrl.BackgroundImage = (System.Drawing.Image)(resources.GetObject("tableLayoutPanelCtrl.BackgroundImage"));
            tableLayoutPanelCtrl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            tableLayoutPanelCtrl.ColumnCount = 5;
            tableLayoutPanelCtrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanelCtrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            tableLayoutPanelCtrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanelCtrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanelCtrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanelCtrl.Controls.Add(uiButtonOK, 1, 0);
            tableLayoutPanelCtrl.Controls.Add(uiButtonCancel, 4, 0);
            tableLayoutPanelCtrl.Dock = System.Windows.Forms.DockStyle.Bottom;
            tableLayoutPanelCtrl.Location = new System.Drawing.Point(0, 521);
            tableLayoutPanelCtrl.Name = "tableLayoutPanelCtrl";
            tableLayoutPanelCtrl.RowCount = 1;
            tableLayoutPanelCtrl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanelCtrl.Size = new System.Drawing.Size(284, 50);
            tableLayoutPanelCtrl.TabIndex = 26;
            //
            // uiButtonOK
            //
            uiButtonOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            uiButtonOK.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            uiButtonOK.Image = (System.Drawing.Image)(resources.GetObject("uiButtonOK.Image"));
            uiButtonOK.Location = new System.Drawing.Point(75, 12);
            uiButtonOK.Name = "uiButtonOK";
            uiButtonOK.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Black;
            uiButtonOK.ShowFocusRectangle = false;
            uiButtonOK.Size = new System.Drawing.Size(100, 25);
            uiButtonOK.TabIndex = 0;
            uiButtonOK.Text = "$Conferm";
            uiButtonOK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            uiButtonOK.Click += uiButtonConfirm_Click;
            //
            // uiButtonCancel
            //
            uiButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            uiButtonCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            uiButtonCancel.Image = (System.Drawing.Image)(resources.GetObject("uiButtonCancel.Image"));
            uiButtonCancel.Location = new System.Drawing.Point(181, 12);
            uiButtonCancel.Name = "uiButtonCancel";
            uiButtonCancel.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Black;
            uiButtonCancel.ShowFocusRectangle = false;
            uiButtonCancel.Size = new System.Drawing.Size(100, 25);
            uiButtonCancel.TabIndex = 1;
            uiButtonCancel.Text = "$Annula";
            uiButtonCancel.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            uiButtonCancel.Click += uiButtonCancel_Click;
            //
            // ManageOpenForm
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.WhiteSmoke;
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            ClientSize = new System.Drawing.Size(284, 571);
            ControlBox = false;
            Controls.Add(panel1);
            Controls.Add(splitter1);
            Controls.Add(tableLayoutPanelCtrl);
            DoubleBuffered = true;
            EnableGlass = false;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            KeyPreview = true;
            MaximizeBox = false;
            Name = "ManageOpenForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "ManageOpenForm";
            KeyPress += ManageOpenForm_KeyPress;
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(uiGroupBox)).EndInit();
            uiGroupBox.ResumeLayout(false);
            panelHelp.ResumeLayout(false);
            tableLayoutPanelElem2.ResumeLayout(false);
            panelIPAddress.ResumeLayout(false);
            tableLayoutPanelCtrl.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox;
        public System.Windows.Forms.TableLayoutPanel tableLayoutPanelElem2;
        private Janus.Windows.EditControls.UIButton uiButtonOpenRemoveAll;
        private Janus.Windows.EditControls.UIButton uiButtonOpenRemove;
        private Janus.Windows.EditControls.UIButton uiButtonOpenAdd;
        private Janus.Windows.EditControls.UIButton uiButtonOpenWizAdd;
        private System.Windows.Forms.Panel panelIPAddress;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelCtrl;
        private Janus.Windows.EditControls.UIButton uiButtonOK;
        private Janus.Windows.EditControls.UIButton uiButtonCancel;
        private System.Windows.Forms.Panel panelHelp;
        private System.Windows.Forms.Label labelHelp;
        private System.Windows.Forms.Label label3;
        private Janus.Windows.EditControls.UIButton uiButtonOpenEdit;
        /// <summary>
        /// Holds the working copy of the entries while the dialog is open. Every handler edits this
        /// control, and OpenArray is refilled from it only on confirm.
        /// </summary>
        private System.Windows.Forms.ListBox LstOpen;

        #endregion
    }
}
