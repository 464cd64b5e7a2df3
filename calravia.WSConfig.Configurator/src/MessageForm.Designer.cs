namespace calravia.WSConfig.Configurator
{
    internal partial class MessageForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageForm));
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.uiButtonOK = new Janus.Windows.EditControls.UIButton();
            this.uiButtonCancel = new Janus.Windows.EditControls.UIButton();
            this.tableLayoutPanelCtrl = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.uiGroupBox = new Janus.Windows.EditControls.UIGroupBox();
            this.labelCounter = new System.Windows.Forms.Label();
            this.uiGroupBox1 = new Janus.Windows.EditControls.UIGroupBox();
            this.uiButtonRemove = new Janus.Windows.EditControls.UIButton();
            this.uiButtonNew = new Janus.Windows.EditControls.UIButton();
            this.uiButtonRecord = new Janus.Windows.EditControls.UIButton();
            this.uiButtonStop = new Janus.Windows.EditControls.UIButton();
            this.uiButtonPlay = new Janus.Windows.EditControls.UIButton();
            this.uiComboBoxMessages = new Janus.Windows.EditControls.UIComboBox();
            this.panelHelp = new System.Windows.Forms.Panel();
            this.labelHelp = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.timerLong = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanelCtrl.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox)).BeginInit();
            this.uiGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox1)).BeginInit();
            this.uiGroupBox1.SuspendLayout();
            this.panelHelp.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.FromArgb(255, 102, 34);
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Enabled = false;
            this.splitter1.Location = new System.Drawing.Point(0, 264);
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
            this.uiButtonOK.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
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
            this.uiButtonCancel.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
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
            this.tableLayoutPanelCtrl.Location = new System.Drawing.Point(0, 267);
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
            this.panel1.Size = new System.Drawing.Size(419, 264);
            this.panel1.TabIndex = 28;
            // 
            // uiGroupBox
            // 
            this.uiGroupBox.Controls.Add(this.labelCounter);
            this.uiGroupBox.Controls.Add(this.uiGroupBox1);
            this.uiGroupBox.Controls.Add(this.uiComboBoxMessages);
            this.uiGroupBox.Controls.Add(this.panelHelp);
            this.uiGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiGroupBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiGroupBox.Location = new System.Drawing.Point(25, 20);
            this.uiGroupBox.Name = "uiGroupBox";
            this.uiGroupBox.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
            this.uiGroupBox.Size = new System.Drawing.Size(369, 219);
            this.uiGroupBox.TabIndex = 0;
            this.uiGroupBox.Text = "uiGroupBox";
            this.uiGroupBox.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2007;
            // 
            // labelCounter
            // 
            this.labelCounter.AutoSize = true;
            this.labelCounter.ForeColor = System.Drawing.Color.SteelBlue;
            this.labelCounter.Location = new System.Drawing.Point(22, 182);
            this.labelCounter.Name = "labelCounter";
            this.labelCounter.Size = new System.Drawing.Size(43, 14);
            this.labelCounter.TabIndex = 13;
            this.labelCounter.Text = "label1";
            this.labelCounter.Visible = false;
            // 
            // uiGroupBox1
            // 
            this.uiGroupBox1.Controls.Add(this.uiButtonRemove);
            this.uiGroupBox1.Controls.Add(this.uiButtonNew);
            this.uiGroupBox1.Controls.Add(this.uiButtonRecord);
            this.uiGroupBox1.Controls.Add(this.uiButtonStop);
            this.uiGroupBox1.Controls.Add(this.uiButtonPlay);
            this.uiGroupBox1.Location = new System.Drawing.Point(19, 123);
            this.uiGroupBox1.Name = "uiGroupBox1";
            this.uiGroupBox1.Size = new System.Drawing.Size(331, 47);
            this.uiGroupBox1.TabIndex = 12;
            this.uiGroupBox1.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2007;
            // 
            // uiButtonRemove
            // 
            this.uiButtonRemove.Image = ((System.Drawing.Image)(resources.GetObject("uiButtonRemove.Image")));
            this.uiButtonRemove.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Near;
            this.uiButtonRemove.Location = new System.Drawing.Point(245, 14);
            this.uiButtonRemove.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.uiButtonRemove.Name = "uiButtonRemove";
            this.uiButtonRemove.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
            this.uiButtonRemove.ShowFocusRectangle = false;
            this.uiButtonRemove.Size = new System.Drawing.Size(24, 24);
            this.uiButtonRemove.TabIndex = 14;
            this.uiButtonRemove.Tag = "0";
            this.uiButtonRemove.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.uiButtonRemove.Click += new System.EventHandler(this.uiButtonRemove_Click);
            // 
            // uiButtonNew
            // 
            this.uiButtonNew.Image = ((System.Drawing.Image)(resources.GetObject("uiButtonNew.Image")));
            this.uiButtonNew.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Near;
            this.uiButtonNew.Location = new System.Drawing.Point(303, 14);
            this.uiButtonNew.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.uiButtonNew.Name = "uiButtonNew";
            this.uiButtonNew.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
            this.uiButtonNew.ShowFocusRectangle = false;
            this.uiButtonNew.Size = new System.Drawing.Size(24, 24);
            this.uiButtonNew.TabIndex = 13;
            this.uiButtonNew.Tag = "0";
            this.uiButtonNew.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.uiButtonNew.Click += new System.EventHandler(this.uiButtonNew_Click);
            // 
            // uiButtonRecord
            // 
            this.uiButtonRecord.Image = ((System.Drawing.Image)(resources.GetObject("uiButtonRecord.Image")));
            this.uiButtonRecord.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Center;
            this.uiButtonRecord.Location = new System.Drawing.Point(116, 14);
            this.uiButtonRecord.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.uiButtonRecord.Name = "uiButtonRecord";
            this.uiButtonRecord.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
            this.uiButtonRecord.ShowFocusRectangle = false;
            this.uiButtonRecord.Size = new System.Drawing.Size(24, 24);
            this.uiButtonRecord.TabIndex = 12;
            this.uiButtonRecord.Tag = "0";
            this.uiButtonRecord.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.uiButtonRecord.Click += new System.EventHandler(this.uiButtonRecord_Click);
            // 
            // uiButtonStop
            // 
            this.uiButtonStop.Image = ((System.Drawing.Image)(resources.GetObject("uiButtonStop.Image")));
            this.uiButtonStop.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Center;
            this.uiButtonStop.Location = new System.Drawing.Point(60, 14);
            this.uiButtonStop.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.uiButtonStop.Name = "uiButtonStop";
            this.uiButtonStop.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
            this.uiButtonStop.ShowFocusRectangle = false;
            this.uiButtonStop.Size = new System.Drawing.Size(24, 24);
            this.uiButtonStop.TabIndex = 11;
            this.uiButtonStop.Tag = "0";
            this.uiButtonStop.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.uiButtonStop.Click += new System.EventHandler(this.uiButtonStop_Click);
            // 
            // uiButtonPlay
            // 
            this.uiButtonPlay.Image = ((System.Drawing.Image)(resources.GetObject("uiButtonPlay.Image")));
            this.uiButtonPlay.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Center;
            this.uiButtonPlay.Location = new System.Drawing.Point(6, 14);
            this.uiButtonPlay.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.uiButtonPlay.Name = "uiButtonPlay";
            this.uiButtonPlay.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
            this.uiButtonPlay.ShowFocusRectangle = false;
            this.uiButtonPlay.Size = new System.Drawing.Size(24, 24);
            this.uiButtonPlay.TabIndex = 10;
            this.uiButtonPlay.Tag = "0";
            this.uiButtonPlay.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.uiButtonPlay.Click += new System.EventHandler(this.uiButtonPlay_Click);
            // 
            // uiComboBoxMessages
            // 
            this.uiComboBoxMessages.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.uiComboBoxMessages.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            this.uiComboBoxMessages.ForeColor = System.Drawing.Color.SteelBlue;
            this.uiComboBoxMessages.Location = new System.Drawing.Point(19, 95);
            this.uiComboBoxMessages.Name = "uiComboBoxMessages";
            this.uiComboBoxMessages.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
            this.uiComboBoxMessages.Size = new System.Drawing.Size(331, 22);
            this.uiComboBoxMessages.TabIndex = 11;
            this.uiComboBoxMessages.Text = "uiComboBox1";
            this.uiComboBoxMessages.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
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
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // timerLong
            // 
            this.timerLong.Interval = 1000;
            this.timerLong.Tick += new System.EventHandler(this.timerLong_Tick);
            // 
            // MessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(419, 317);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.tableLayoutPanelCtrl);
            this.EnableGlass = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "MessageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NewProjectForm";
            this.Shown += new System.EventHandler(this.NewProjectForm_Shown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NewProjectForm_KeyPress);
            this.tableLayoutPanelCtrl.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox)).EndInit();
            this.uiGroupBox.ResumeLayout(false);
            this.uiGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox1)).EndInit();
            this.uiGroupBox1.ResumeLayout(false);
            this.panelHelp.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelCtrl;
        private Janus.Windows.EditControls.UIButton uiButtonOK;
        private Janus.Windows.EditControls.UIButton uiButtonCancel;
        private System.Windows.Forms.Panel panel1;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox;
        private System.Windows.Forms.Panel panelHelp;
        private System.Windows.Forms.Label labelHelp;
        private System.Windows.Forms.Label label3;
        private Janus.Windows.EditControls.UIComboBox uiComboBoxMessages;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox1;
        private Janus.Windows.EditControls.UIButton uiButtonRemove;
        private Janus.Windows.EditControls.UIButton uiButtonNew;
        private Janus.Windows.EditControls.UIButton uiButtonRecord;
        private Janus.Windows.EditControls.UIButton uiButtonStop;
        private Janus.Windows.EditControls.UIButton uiButtonPlay;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Label labelCounter;
        private System.Windows.Forms.Timer timerLong;
    }
}
