namespace calravia.WSConfig.Configurator
{
    partial class AlarmsForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmsForm));
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.uiButtonOK = new Janus.Windows.EditControls.UIButton();
            this.uiButtonCancel = new Janus.Windows.EditControls.UIButton();
            this.tableLayoutPanelCtrl = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.uiGroupBox = new Janus.Windows.EditControls.UIGroupBox();
            this.uiComboBoxCamMode = new Janus.Windows.EditControls.UIComboBox();
            this.labelCamMode = new System.Windows.Forms.Label();
            this.labelNumber = new System.Windows.Forms.Label();
            this.uiComboBoxNumber = new Janus.Windows.EditControls.UIComboBox();
            this.panelHelp = new System.Windows.Forms.Panel();
            this.labelHelp = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tableLayoutPanelCtrl.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox)).BeginInit();
            this.uiGroupBox.SuspendLayout();
            this.panelHelp.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(102)))), ((int)(((byte)(34)))));
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Enabled = false;
            this.splitter1.Location = new System.Drawing.Point(0, 253);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(419, 3);
            this.splitter1.TabIndex = 27;
            this.splitter1.TabStop = false;
            // 
            // uiButtonOK
            // 
            this.uiButtonOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.uiButtonOK.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiButtonOK.Image = ((System.Drawing.Image)(resources.GetObject("uiButtonOK.Image")));
            this.uiButtonOK.Location = new System.Drawing.Point(210, 12);
            this.uiButtonOK.Name = "uiButtonOK";
            this.uiButtonOK.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Blue;
            this.uiButtonOK.ShowFocusRectangle = false;
            this.uiButtonOK.Size = new System.Drawing.Size(100, 25);
            this.uiButtonOK.TabIndex = 1;
            this.uiButtonOK.Text = "$Conferm";
            this.uiButtonOK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.uiButtonOK.Click += new System.EventHandler(this.uiButtonOK_Click);
            // 
            // uiButtonCancel
            // 
            this.uiButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.uiButtonCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiButtonCancel.Image = ((System.Drawing.Image)(resources.GetObject("uiButtonCancel.Image")));
            this.uiButtonCancel.Location = new System.Drawing.Point(316, 12);
            this.uiButtonCancel.Name = "uiButtonCancel";
            this.uiButtonCancel.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Blue;
            this.uiButtonCancel.ShowFocusRectangle = false;
            this.uiButtonCancel.Size = new System.Drawing.Size(100, 25);
            this.uiButtonCancel.TabIndex = 2;
            this.uiButtonCancel.Text = "$Annula";
            this.uiButtonCancel.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.uiButtonCancel.Click += new System.EventHandler(this.uiButtonCancel_Click);
            // 
            // tableLayoutPanelCtrl
            // 
            this.tableLayoutPanelCtrl.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tableLayoutPanelCtrl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tableLayoutPanelCtrl.BackgroundImage")));
            this.tableLayoutPanelCtrl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tableLayoutPanelCtrl.ColumnCount = 5;
            this.tableLayoutPanelCtrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelCtrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelCtrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelCtrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelCtrl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelCtrl.Controls.Add(this.uiButtonOK, 1, 0);
            this.tableLayoutPanelCtrl.Controls.Add(this.uiButtonCancel, 4, 0);
            this.tableLayoutPanelCtrl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanelCtrl.Location = new System.Drawing.Point(0, 256);
            this.tableLayoutPanelCtrl.Name = "tableLayoutPanelCtrl";
            this.tableLayoutPanelCtrl.RowCount = 1;
            this.tableLayoutPanelCtrl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelCtrl.Size = new System.Drawing.Size(419, 50);
            this.tableLayoutPanelCtrl.TabIndex = 26;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.uiGroupBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(25, 20, 25, 25);
            this.panel1.Size = new System.Drawing.Size(419, 253);
            this.panel1.TabIndex = 28;
            // 
            // uiGroupBox
            // 
            this.uiGroupBox.Controls.Add(this.uiComboBoxCamMode);
            this.uiGroupBox.Controls.Add(this.labelCamMode);
            this.uiGroupBox.Controls.Add(this.labelNumber);
            this.uiGroupBox.Controls.Add(this.uiComboBoxNumber);
            this.uiGroupBox.Controls.Add(this.panelHelp);
            this.uiGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiGroupBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiGroupBox.Location = new System.Drawing.Point(25, 20);
            this.uiGroupBox.Name = "uiGroupBox";
            this.uiGroupBox.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Blue;
            this.uiGroupBox.Size = new System.Drawing.Size(369, 208);
            this.uiGroupBox.TabIndex = 0;
            this.uiGroupBox.Text = "uiGroupBox";
            this.uiGroupBox.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2007;
            // 
            // uiComboBoxCamMode
            // 
            this.uiComboBoxCamMode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.uiComboBoxCamMode.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            this.uiComboBoxCamMode.ForeColor = System.Drawing.Color.SteelBlue;
            this.uiComboBoxCamMode.Location = new System.Drawing.Point(202, 135);
            this.uiComboBoxCamMode.Name = "uiComboBoxCamMode";
            this.uiComboBoxCamMode.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Blue;
            this.uiComboBoxCamMode.Size = new System.Drawing.Size(111, 22);
            this.uiComboBoxCamMode.TabIndex = 14;
            this.uiComboBoxCamMode.Text = "uiComboBox1";
            this.uiComboBoxCamMode.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            // 
            // labelCamMode
            // 
            this.labelCamMode.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCamMode.Location = new System.Drawing.Point(51, 136);
            this.labelCamMode.Name = "labelCamMode";
            this.labelCamMode.Size = new System.Drawing.Size(134, 22);
            this.labelCamMode.TabIndex = 13;
            this.labelCamMode.Text = "$Surv. Camera mode";
            this.labelCamMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelNumber
            // 
            this.labelNumber.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNumber.Location = new System.Drawing.Point(51, 95);
            this.labelNumber.Name = "labelNumber";
            this.labelNumber.Size = new System.Drawing.Size(134, 22);
            this.labelNumber.TabIndex = 12;
            this.labelNumber.Text = "$Number";
            this.labelNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uiComboBoxNumber
            // 
            this.uiComboBoxNumber.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.uiComboBoxNumber.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            this.uiComboBoxNumber.ForeColor = System.Drawing.Color.SteelBlue;
            this.uiComboBoxNumber.Location = new System.Drawing.Point(202, 95);
            this.uiComboBoxNumber.Name = "uiComboBoxNumber";
            this.uiComboBoxNumber.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Blue;
            this.uiComboBoxNumber.Size = new System.Drawing.Size(111, 22);
            this.uiComboBoxNumber.TabIndex = 11;
            this.uiComboBoxNumber.Text = "uiComboBox1";
            this.uiComboBoxNumber.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.uiComboBoxNumber.SelectedIndexChanged += new System.EventHandler(this.uiComboBoxNumber_SelectedIndexChanged);
            // 
            // panelHelp
            // 
            this.panelHelp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelHelp.BackgroundImage")));
            this.panelHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelHelp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHelp.Controls.Add(this.labelHelp);
            this.panelHelp.Controls.Add(this.label3);
            this.panelHelp.Location = new System.Drawing.Point(19, 19);
            this.panelHelp.Name = "panelHelp";
            this.panelHelp.Size = new System.Drawing.Size(331, 59);
            this.panelHelp.TabIndex = 6;
            // 
            // labelHelp
            // 
            this.labelHelp.BackColor = System.Drawing.Color.Transparent;
            this.labelHelp.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHelp.ForeColor = System.Drawing.Color.Black;
            this.labelHelp.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.labelHelp.Location = new System.Drawing.Point(0, 0);
            this.labelHelp.Name = "labelHelp";
            this.labelHelp.Padding = new System.Windows.Forms.Padding(5);
            this.labelHelp.Size = new System.Drawing.Size(282, 57);
            this.labelHelp.TabIndex = 4;
            this.labelHelp.Text = "$Inserire nome progetto";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Image = ((System.Drawing.Image)(resources.GetObject("label3.Image")));
            this.label3.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.label3.Location = new System.Drawing.Point(0, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(329, 57);
            this.label3.TabIndex = 5;
            // 
            // AlarmsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(419, 306);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.tableLayoutPanelCtrl);
            this.EnableGlass = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "AlarmsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NewProjectForm";
            this.Shown += new System.EventHandler(this.NewProjectForm_Shown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NewProjectForm_KeyPress);
            this.tableLayoutPanelCtrl.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox)).EndInit();
            this.uiGroupBox.ResumeLayout(false);
            this.panelHelp.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        internal AlarmsForm(CalraVia.Configurators.Common.Entities.WebPages.Alarm alarm,
                            Project.WSConfigProject.AlarmsNode alarmsNode, bool isOmzMode)
        {
            this.InitializeComponent();
            InitializeTags();
            SetText();
            
            _isOmzMode = isOmzMode;

            if (_isOmzMode)
            {
                this.labelCamMode.Visible = false;
                this.uiComboBoxCamMode.Visible = false;
            }
            
            _alarm = alarm;
            _alarmsNode = alarmsNode;

            // Init combos
            InitCombo(1, alarm is CalraVia.Configurators.Common.Entities.WebPages.Auxiliary ? 9 : 8);

            if (alarm is CalraVia.Configurators.Common.Entities.WebPages.Auxiliary)
            {
                this.labelCamMode.Visible = false;
                this.uiComboBoxCamMode.Visible = false;
            }

            this.Size = new System.Drawing.Size(425, 335);

            Utilities.GenericUtilities.ThemeParser.ApplyTheme(this);
        }

        private void InitializeTags()
        {
            this.Tag = (object)"standardForm/mainOffice2007Form";

            this.splitter1.Tag = (object)"standardForm/splitter";
            this.panelHelp.Tag = (object)"standardForm/panelInfo";
            this.tableLayoutPanelCtrl.Tag = (object)"standardForm/tableLayoutPanel";
        }
    
        void SetText()
        {
            this.Text = AppAttributes.SoftwareFriendlyName;
            this.uiGroupBox.Text = Resources.Languages.Lang.alarmsForm_groupBox_text;
            this.uiButtonOK.Text = Resources.Languages.Lang.genericText_ok;
            this.uiButtonCancel.Text = Resources.Languages.Lang.genericText_cancel;
            this.labelHelp.Text = Resources.Languages.Lang.alarmsForm_help_text;
            
            this.labelNumber.Text = Resources.Languages.Lang.alarmsForm_label_number_text;
            this.labelCamMode.Text = Resources.Languages.Lang.alarmsForm_label_camMode_text;
        }
        
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelCtrl;
        private Janus.Windows.EditControls.UIButton uiButtonOK;
        private Janus.Windows.EditControls.UIButton uiButtonCancel;
        private System.Windows.Forms.Panel panel1;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox;
        private System.Windows.Forms.Panel panelHelp;
        private System.Windows.Forms.Label labelHelp;
        private System.Windows.Forms.Label label3;

        private readonly calravia.WSConfig.Configurator.Project.WSConfigProject.AlarmsNode  _alarmsNode;
        private readonly CalraVia.Configurators.Common.Entities.WebPages.Alarm _alarm;
        private string _oldNumberValue;
        private readonly bool _isOmzMode;

        private Janus.Windows.EditControls.UIComboBox uiComboBoxNumber;
        private Janus.Windows.EditControls.UIComboBox uiComboBoxCamMode;
        private System.Windows.Forms.Label labelCamMode;
        private System.Windows.Forms.Label labelNumber;
    }
}
