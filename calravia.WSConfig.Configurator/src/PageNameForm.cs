/*
 * Asks the user for a name, either for a page or, when the flag is set, for a message. Each edit
 * in the masked box re-validates the text and toggles OK. OK, by click or Enter, stores the
 * trimmed name and closes with DialogResult.OK. Cancel closes with DialogResult.Cancel. The caller
 * reads PageName after the form closes.
 */
using System.ComponentModel;
using System.Windows.Forms;
using CalraVia.Core.Validation;
using static calravia.WSConfig.Configurator.Utilities.GenericUtilities;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX.EditControls;
using calravia.WSConfig.Configurator.Resources.Languages;
using System.Drawing;
using System.IO;
using calravia.WSConfig.Common.StaticManagers;

namespace calravia.WSConfig.Configurator
  {
  internal class PageNameForm : DevComponents.DotNetBar.Office2007Form
    {
    /// <summary>
    /// Picks the message or page captions in SetText, and decides in OK whether the existing .wav
    /// check runs.
    /// </summary>
    private readonly bool _usedForMessages;
    private IContainer components;
    private Splitter splitter1;
    private TableLayoutPanel tableLayoutPanelCtrl;
    private UIButton uiButtonOK;
    private UIButton uiButtonCancel;
    private Panel panel1;
    private UIGroupBox uiGroupBox;
    private Panel panelHelp;
    private Label labelHelp;
    private Label label3;
    private MaskedEditBox maskedEditBox;
    /// <summary>
    /// Set only in the constructor and in OK, so after Cancel it still holds the name the caller
    /// passed.
    /// </summary>
    internal string PageName { get; private set; }

    internal PageNameForm(string pageName, bool usedForMessages)
      {
      InitializeComponent();

      InitializeTags();

      // Must be set before SetText, which picks the message or page captions from it.
      _usedForMessages = usedForMessages;

      SetText();

      // PageName holds the initial value until OK replaces it; on Cancel the caller gets back what
      // it passed in.
      PageName = pageName;

      // Overrides the designer's ClientSize of 354x242 with a fixed outer size that includes the
      // tool-window border.
      Size = new Size(360,270);

      ThemeParser.ApplyTheme(this);
      }

    /// <summary>
    /// Sets the Tag keys on the form and three of its containers before ApplyTheme runs at the end
    /// of the constructor.
    /// </summary>
    private void InitializeTags()
      {
      Tag = @"standardForm/mainOffice2007Form";

      splitter1.Tag = @"standardForm/splitter";

      panelHelp.Tag = @"standardForm/panelInfo";

      tableLayoutPanelCtrl.Tag = @"standardForm/tableLayoutPanel";
      }

    /// <summary>
    /// Replaces the designer placeholders, such as "$Conferm" and "$Inserire nome progetto", with
    /// the application name and localized texts.
    /// </summary>
    private void SetText()
      {
      Text = AppAttributes.SoftwareFriendlyName;

      uiButtonOK.Text = Lang.genericText_ok;
      uiButtonCancel.Text = Lang.genericText_cancel;

      if (_usedForMessages)
        {
        uiGroupBox.Text = Lang.pageNameForm_ufm_groupBox_text;
        labelHelp.Text = Lang.pageNameForm_ufm_help_text;
        }
      else
        {
        uiGroupBox.Text = Lang.pageNameForm_groupBox_text;
        labelHelp.Text = Lang.pageNameForm_help_text;       
        }
      }

    private void maskedEditBox_TextChanged(object sender, System.EventArgs e)
      {
      // OK is enabled only for non-empty trimmed text that passes the generic description check;
      // whitespace-only input keeps it disabled.
      uiButtonOK.Enabled = Validator.CheckGenericDescription(((MaskedEditBox)sender).Text.Trim())
                           && ((MaskedEditBox)sender).Text.Trim() != string.Empty;
      }

    private void uiButtonCancel_Click(object sender, System.EventArgs e)
      {
      DialogResult = DialogResult.Cancel;
      Close();
      }

    /// <summary>
    /// The handler name does not match this form, but the designer wires it to this form's KeyPress
    /// event.
    /// </summary>
    private void NewProjectForm_KeyPress(object sender, KeyPressEventArgs e)
      {
      // Enter triggers OK only while the button is enabled, so the keyboard path applies the same
      // validation as the mouse. KeyPreview lets the form see keys typed in the edit box.
      if (e.KeyChar == '\r')
        {
        if (uiButtonOK.Enabled)
          {
          uiButtonOK_Click(uiButtonOK, null);
          }
        }
      }

    private void uiButtonOK_Click(object sender, System.EventArgs e)
    {
      // For messages, a name is refused when a .wav of the same trimmed name already exists in the
      // project resources folder; the dialog stays open so the user can edit it.
      if (_usedForMessages && File.Exists(Path.Combine(AppFolderManager.GetFolder(FolderTypes.ResourcesProject),maskedEditBox.Text.Trim()+@".wav")))
        {
        MessageBox.Show(Lang.mainForm_message_messageAlreadyUsed, AppAttributes.SoftwareFriendlyName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);

        return;
        }

      DialogResult = DialogResult.OK;
      // The stored name is trimmed, matching the text that was validated and checked against
      // existing files.
      PageName = maskedEditBox.Text.Trim();
      Close();
    }

    /// <summary>
    /// Focus goes to the edit box on first show, so the user can type at once without clicking.
    /// </summary>
    private void NewProjectForm_Shown(object sender, System.EventArgs e)
      {
      maskedEditBox.Focus();
      }

    protected override void Dispose(bool disposing)
      {
      if (disposing && components != null)
        {
        components.Dispose();
        }
      base.Dispose(disposing);
      }

    /// <summary>
    /// OK starts disabled and only TextChanged enables it, so a form left untouched cannot be
    /// confirmed. MaxLength caps the name at 15 characters before validation ever sees it.
    /// </summary>
    private void InitializeComponent()
      {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PageNameForm));
      splitter1 = new Splitter();
      uiButtonOK = new UIButton();
      uiButtonCancel = new UIButton();
      tableLayoutPanelCtrl = new TableLayoutPanel();
      panel1 = new Panel();
      uiGroupBox = new UIGroupBox();
      panelHelp = new Panel();
      labelHelp = new Label();
      label3 = new Label();
      maskedEditBox = new MaskedEditBox();
      tableLayoutPanelCtrl.SuspendLayout();
      panel1.SuspendLayout();
      ((ISupportInitialize)uiGroupBox).BeginInit();
      uiGroupBox.SuspendLayout();
      panelHelp.SuspendLayout();
      SuspendLayout();

      splitter1.BackColor = Color.FromArgb(255, 102, 34);
      splitter1.Dock = DockStyle.Bottom;
      splitter1.Enabled = false;
      splitter1.Location = new Point(0, 189);
      splitter1.Name = "splitter1";
      splitter1.Size = new Size(354, 3);
      splitter1.TabIndex = 27;
      splitter1.TabStop = false;

      uiButtonOK.Anchor = AnchorStyles.None;
      uiButtonOK.Enabled = false;
      uiButtonOK.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
      uiButtonOK.Image = (Image)resources.GetObject("uiButtonOK.Image");
      uiButtonOK.Location = new Point(145, 12);
      uiButtonOK.Name = "uiButtonOK";
      uiButtonOK.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
      uiButtonOK.ShowFocusRectangle = false;
      uiButtonOK.Size = new Size(100, 25);
      uiButtonOK.TabIndex = 1;
      uiButtonOK.Text = "$Conferm";
      uiButtonOK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
      uiButtonOK.Click += uiButtonOK_Click;

      uiButtonCancel.Anchor = AnchorStyles.None;
      uiButtonCancel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
      uiButtonCancel.Image = (Image)resources.GetObject("uiButtonCancel.Image");
      uiButtonCancel.Location = new Point(251, 12);
      uiButtonCancel.Name = "uiButtonCancel";
      uiButtonCancel.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
      uiButtonCancel.ShowFocusRectangle = false;
      uiButtonCancel.Size = new Size(100, 25);
      uiButtonCancel.TabIndex = 2;
      uiButtonCancel.Text = "$Annula";
      uiButtonCancel.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
      uiButtonCancel.Click += uiButtonCancel_Click;

      tableLayoutPanelCtrl.BackColor = Color.WhiteSmoke;
      tableLayoutPanelCtrl.BackgroundImage = (Image)resources.GetObject("tableLayoutPanelCtrl.BackgroundImage");
      tableLayoutPanelCtrl.BackgroundImageLayout = ImageLayout.Stretch;
      tableLayoutPanelCtrl.ColumnCount = 5;
      tableLayoutPanelCtrl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
      tableLayoutPanelCtrl.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanelCtrl.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanelCtrl.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanelCtrl.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanelCtrl.Controls.Add(uiButtonOK, 1, 0);
      tableLayoutPanelCtrl.Controls.Add(uiButtonCancel, 4, 0);
      tableLayoutPanelCtrl.Dock = DockStyle.Bottom;
      tableLayoutPanelCtrl.Location = new Point(0, 192);
      tableLayoutPanelCtrl.Name = "tableLayoutPanelCtrl";
      tableLayoutPanelCtrl.RowCount = 1;
      tableLayoutPanelCtrl.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
      tableLayoutPanelCtrl.Size = new Size(354, 50);
      tableLayoutPanelCtrl.TabIndex = 26;

      panel1.BackColor = Color.Transparent;
      panel1.Controls.Add(uiGroupBox);
      panel1.Dock = DockStyle.Fill;
      panel1.Location = new Point(0, 0);
      panel1.Name = "panel1";
      panel1.Padding = new Padding(25, 20, 25, 25);
      panel1.Size = new Size(354, 189);
      panel1.TabIndex = 28;

      uiGroupBox.BackColor = Color.Transparent;
      uiGroupBox.Controls.Add(panelHelp);
      uiGroupBox.Controls.Add(maskedEditBox);
      uiGroupBox.Dock = DockStyle.Fill;
      uiGroupBox.Font = new Font("Tahoma", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
      uiGroupBox.Location = new Point(25, 20);
      uiGroupBox.Name = "uiGroupBox";
      uiGroupBox.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
      uiGroupBox.Size = new Size(304, 144);
      uiGroupBox.TabIndex = 0;
      uiGroupBox.Text = "uiGroupBox";
      uiGroupBox.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2010;

      panelHelp.BackgroundImage = (Image)resources.GetObject("panelHelp.BackgroundImage");
      panelHelp.BackgroundImageLayout = ImageLayout.Stretch;
      panelHelp.BorderStyle = BorderStyle.FixedSingle;
      panelHelp.Controls.Add(labelHelp);
      panelHelp.Controls.Add(label3);
      panelHelp.Location = new Point(19, 19);
      panelHelp.Name = "panelHelp";
      panelHelp.Size = new Size(263, 59);
      panelHelp.TabIndex = 6;

      labelHelp.BackColor = Color.Transparent;
      labelHelp.Dock = DockStyle.Left;
      labelHelp.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
      labelHelp.ForeColor = Color.Black;
      labelHelp.ImageAlign = ContentAlignment.TopRight;
      labelHelp.Location = new Point(0, 0);
      labelHelp.Name = "labelHelp";
      labelHelp.Padding = new Padding(5);
      labelHelp.Size = new Size(220, 57);
      labelHelp.TabIndex = 4;
      labelHelp.Text = "$Inserire nome progetto";

      label3.BackColor = Color.Transparent;
      label3.Dock = DockStyle.Fill;
      label3.ForeColor = Color.Black;
      label3.Image = (Image)resources.GetObject("label3.Image");
      label3.ImageAlign = ContentAlignment.TopRight;
      label3.Location = new Point(0, 0);
      label3.Name = "label3";
      label3.Size = new Size(261, 57);
      label3.TabIndex = 5;

      maskedEditBox.AccessibleRole = AccessibleRole.None;
      maskedEditBox.BackColor = Color.FromArgb(224, 224, 224);
      maskedEditBox.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
      maskedEditBox.ForeColor = Color.SteelBlue;
      maskedEditBox.ImeMode = ImeMode.On;
      maskedEditBox.IncludeLiterals = false;
      maskedEditBox.Location = new Point(60, 96);
      maskedEditBox.MaxLength = 15;
      maskedEditBox.Name = "maskedEditBox";
      maskedEditBox.Office2007ColorScheme = Janus.Windows.GridEX.Office2007ColorScheme.Default;
      maskedEditBox.Size = new Size(184, 22);
      maskedEditBox.TabIndex = 0;
      maskedEditBox.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2010;
      maskedEditBox.TextChanged += maskedEditBox_TextChanged;

      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(354, 242);
      ControlBox = false;
      Controls.Add(panel1);
      Controls.Add(splitter1);
      Controls.Add(tableLayoutPanelCtrl);
      EnableGlass = false;
      FormBorderStyle = FormBorderStyle.FixedToolWindow;
      Icon = (Icon)resources.GetObject("$this.Icon");
      KeyPreview = true;
      Name = "PageNameForm";
      StartPosition = FormStartPosition.CenterScreen;
      Text = "NewProjectForm";
      Shown += NewProjectForm_Shown;
      KeyPress += NewProjectForm_KeyPress;
      tableLayoutPanelCtrl.ResumeLayout(false);
      panel1.ResumeLayout(false);
      ((ISupportInitialize)uiGroupBox).EndInit();
      uiGroupBox.ResumeLayout(false);
      uiGroupBox.PerformLayout();
      panelHelp.ResumeLayout(false);
      ResumeLayout(false);
      }
    }
  }
