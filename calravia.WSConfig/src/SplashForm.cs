/*
 * Starts the application and shows its splash screen. Main reads the parameter XML into a shared
 * Hashtable and static node and entity lists, and removes the attributes file whether or not that
 * succeeds. It then exits if another instance's window exists, applies command-line switches and
 * runs the startup splash. On activation the splash starts a one-second timer and initializes the
 * application; the next tick passes the Hashtable, theme parser, TextID flag and lists to the
 * configurator, then hides the splash. Built with false, the same form serves as an about box.
 * Main must fill the static fields before any SplashForm is built, because the constructor reads
 * them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;

using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Common;
using calravia.WSConfig.Utilities;
using Configurator = calravia.WSConfig.Configurator;
using calravia.WSConfig;

namespace calravia.WSConfig
{
    public class SplashForm : Form
    {
        /// <summary>
        /// Set once startup initialization succeeds in Activated (or at once in about mode);
        /// timer_Tick does nothing until it is true.
        /// </summary>
        private bool _isLoadCompleted = false;
        /// <summary>
        /// Once set, Activated skips initialization, so a failed start is not retried when the form
        /// is reactivated.
        /// </summary>
        private bool _isError = false;
        /// <summary>
        /// True only for the about box: no timer, a click closes it, and the theme is applied on
        /// each activation.
        /// </summary>
        private readonly bool _isTimerDisabled;
        /// <summary>
        /// Stays 0 unless the /LOG switch sets it to 1; it is passed to InitApplication when the
        /// splash first activates.
        /// </summary>
        private static int _logLevel;

        /// <summary>
        /// Filled once by GetAppAttributes in Main and shared by every SplashForm and by the
        /// configurator.
        /// </summary>
        private static Hashtable _appAttributesHT;        
        private static List<String> _nodes;
        private static List<String> _entities;
        private static CalraVia.Core.Utils.Ipc.CommunicationSubClass _commClass;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Label labelAppDesc;
        private System.Windows.Forms.Label labelBuild;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelAppTitle;
        private System.Windows.Forms.PictureBox imageAppIcon;
        
        /// <summary>
        /// appLoad is true for the startup splash run by Main and false for the about box built by
        /// the AboutRequested handler.
        /// </summary>
        public SplashForm(bool appLoad)
        {
            this.InitializeComponent();
            // SetText reads the static attribute table, so this throws if Main has not filled it
            // yet.
            this.SetText();
            // The chained assignment gives both flags the same value: appLoad true gives
            // false/false (wait for Activated), and appLoad false gives true/true (about box,
            // ready at once).
            _isTimerDisabled = this._isLoadCompleted = appLoad ? false : true;
        }

        [STAThread]
        static void Main(string[] args)
        {
			Application.EnableVisualStyles();    			
			Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                // If any step here throws, the finally block still removes the file, and the
                // exception then leaves Main before any window exists.
                InitAppAttributes();
                _appAttributesHT = GetAppAttributes();
                _nodes = GenericUtilities.ConfigNodesParser.GetNodeList();
                _entities = GenericUtilities.ConfigNodesParser.GetEntityList();
            }

            finally
            {
                //significa che siamo in deploy e quindi l'xml delle commesse non serve e lo elimino
                GenericUtilities.RemoveAppAttributesFile();
            }
            

            // The caption is built from the product name, for example "<<<WSConfig>>>"; a running
            // instance owns a window with this caption.
            String commWinCaption = String.Format("<<<{0}>>>", _appAttributesHT["softwareFriendlyName"]);
            // Acts as a single-instance guard: if a window with this caption is found, this
            // process returns without showing anything.
            if (CalraVia.Core.Utils.Ipc.SendMessageHelper.FindWindow(null, commWinCaption) > 0) return;

            // Registers this process's own window under the caption so that later launches find
            // it.
            _commClass = CalraVia.Core.Utils.Ipc.SendMessageHelper.CreateWindowTitle(commWinCaption);

            foreach (String arg in args)
            {
                // Matching is exact and case-sensitive; unknown arguments are ignored, and later
                // switches override earlier ones that set the same mode.
                switch (arg)
                {
                    case "/LOG":
                        _logLevel = 1;
                        break;

                    case "/NOCHECK":
                        GlobalProperties.SetCheckMode(CheckModes.NoLicense);
                        break;

                    case "/NOCHECKPLUS":
                        GlobalProperties.SetCheckMode(CheckModes.Service);
                        break;

                    case "/PARAM":
                        // Only shows the help text; startup then continues normally.
                        MessageBox.Show("/NOCHECK : tutti i vincoli " +
                                        "(validazione FW, validazione HW, NO downgrade FW, etc) " +
                                        "sono bypassati. Questa particolare procedura deve essere " +
                                        "usata SOLO dalle persone autorizzate " +
                                        "(progettisti, collaudo, etc).\n" +
                                        "/NOCHECKPLUS : tutti i vincoli " +
                                        "(validazione FW, validazione HW, NO downgrade FW, etc) " +
                                        "sono bypassati e permette di eseguire il download ethernet di un file di configurazione. " +
                                        "Questa particolare procedura deve essere " +
                                        "usata SOLO dalle persone autorizzate " +
                                        "(progettisti, collaudo, etc).\n" +
                                        "/TEXTID : di fianco ad ogni stringa di testo viene visualizzato il corrisposndente ID , 'NOSTRING' significa che la stringa non è stata trovata nel dizionario relativo alla lingua scelta.\n" +                                                
                                        "/PARAM : mostra questa finestra prima di avviare il programma.\n" +
                                        "/LOG: crea un file di log per la comunicazione con il dispositivo.");                        
                        break;

                    case "/TEXTID":
                        AppAttributes.TextID = true;
                        break;
                }
            }

            // Every About request opens a new modal splash in about mode, which closes when
            // clicked.
            Configurator.WSConfigurator.AboutRequested += delegate { new SplashForm(false).ShowDialog(); };
            // The startup splash is the main form of the message loop, which is why timer_Tick
            // hides it instead of closing it.
            Application.Run(new SplashForm(true));
        }

        /// <summary>
        /// Takes its values from the Hashtable and from the version that GetAppAttributes stored.
        /// For example, v=3, r=7, b=125 displays "Version 3.7" and "Build 125".
        /// </summary>
        private void SetText()
        {
            Version ver = AppAttributes.GetApplicationVersion();
            this.labelAppTitle.Text = _appAttributesHT["softwareFriendlyName"].ToString();
            this.labelAppDesc.Text = String.Format("{0} configuration software", _appAttributesHT["deviceFriendlyName"]);
            this.labelVersion.Text = String.Format("Version {0}.{1}", ver.Major, ver.Minor);
            this.labelBuild.Text = String.Format("Build {0}", ver.Build);            
        }
        
        private static void InitAppAttributes()
        {
            GenericUtilities.InitAppAttributes();            
        }

        /// <summary>
        /// Every key is distinct, because Hashtable.Add throws on a duplicate key. Most values are
        /// strings; rebootMinDelay and both serialOpenPort entries come from GetIntProperty, and
        /// usbVidsPids holds the list of "value" attributes under that node.
        /// </summary>
        private static Hashtable GetAppAttributes()
        {
            Hashtable ht = new Hashtable();
            ht.Add("brand", GenericUtilities.PropertyParser.GetProperty("appParams/application/brand"));
            ht.Add("softwareFriendlyName", GenericUtilities.PropertyParser.GetProperty("appParams/application/softwareFriendlyName"));
            String v = GenericUtilities.PropertyParser.GetProperty("appParams/application/version/v");
            String r = GenericUtilities.PropertyParser.GetProperty("appParams/application/version/r");
            String b = GenericUtilities.PropertyParser.GetProperty("appParams/application/version/b");
            // Stored as text, for example "3.7.125"; the parsed version is set at the end of this
            // method.
            ht.Add("applicationVersion", String.Format("{0}.{1}.{2}", v, r, b));
            ht.Add("deviceFriendlyName", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/device/deviceFriendlyName"));
            ht.Add("deviceID", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/device/deviceID"));
            ht.Add("deviceCodeEthOpen", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/device/deviceCodeEthOpen"));
            ht.Add("deviceCodeUSB", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/device/deviceCodeUSB"));                    
            ht.Add("usbSerialTransferResultTimeoutFactor", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/device/tuning/usbSerialTransferResultTimeoutFactor"));
            ht.Add("usbSerialDefaultReadTimeout", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/device/tuning/usbSerialDefaultReadTimeout"));
                    
            //---------------- protocollo -------------------------
            ht.Add("watershedVer", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/watershedVer"));            
            ht.Add("managedFirmwareVersion", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/managedFirmwareVersion"));         
            ht.Add("supportedProtocols", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/supportedProtocols"));
            ht.Add("btesu2Ver", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/btesu2Ver"));
            ht.Add("requestUploadVer", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/requestUploadVer"));
            ht.Add("rebootMinDelay", GenericUtilities.PropertyParser.GetIntProperty("appParams/protocol/rebootMinDelay"));
            ht.Add("usbSerialTxDelay", GenericUtilities.PropertyParser.GetProperty("appParams/protocol/device/tuning/usbSerialTxDelay"));
                  
            ht.Add("usbVidsPids", GenericUtilities.PropertyParser.GetNodeChildrenAttributeValueList("appParams/protocol/usbVidsPids", "value"));
            
            //--------------------passwords-------------------
            ht.Add("confPwd", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/confPwd"));
            ht.Add("zipFrwPassword", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/zipFrwPassword"));
            ht.Add("ftp_user_uploadCfg", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/ftp/ftp_user_uploadCfg"));
            ht.Add("ftp_pwd_uploadCfg", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/ftp/ftp_pwd_uploadCfg"));
             
            ht.Add("ftp_user_downloadCfg", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/ftp/ftp_user_downloadCfg"));
            ht.Add("ftp_pwd_downloadCfg", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/ftp/ftp_pwd_downloadCfg"));              
         
            ht.Add("ftp_user_updateFw", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/ftp/ftp_user_updateFw"));
            ht.Add("ftp_pwd_updateFw", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/ftp/ftp_pwd_updateFw"));

            ht.Add("ftp_user_ConfRecovery", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/ftp/ftp_user_ConfRecovery"));
            ht.Add("ftp_pwd_ConfRecovery", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/ftp/ftp_pwd_ConfRecovery"));

            ht.Add("ftp_user_UpdateRecovery", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/ftp/ftp_user_UpdateRecovery"));
            ht.Add("ftp_pwd_UpdateRecovery", GenericUtilities.PropertyParser.GetProperty("appParams/passwords/ftp/ftp_pwd_UpdateRecovery"));
            
            //------------------- misc -----------------------
            ht.Add("maxControlUnit4Zones", GenericUtilities.PropertyParser.GetProperty("appParams/misc/maxControlUnit4Zones"));            
            ht.Add("link", GenericUtilities.PropertyParser.GetProperty("appParams/application/link"));
            ht.Add("maxWindDetector", GenericUtilities.PropertyParser.GetProperty("appParams/misc/maxWindDetector"));
            ht.Add("maxLuxLevelDetector", GenericUtilities.PropertyParser.GetProperty("appParams/misc/maxLuxLevelDetector"));

            ht.Add("serialOpenPortRetry", GenericUtilities.PropertyParser.GetIntProperty("appParams/protocol/device/tuning/serialOpenPortRetry", 1));
            ht.Add("serialOpenPortDelayOnRetry", GenericUtilities.PropertyParser.GetIntProperty("appParams/protocol/device/tuning/serialOpenPortDelayOnRetry", 0));
                    	                                
            ht.Add("MHWEBAddress", GenericUtilities.PropertyParser.GetProperty("appParams/misc/MHWEBAddress"));
            ht.Add("MHWEBEmail", GenericUtilities.PropertyParser.GetProperty("appParams/misc/MHWEBEmail"));
            ht.Add("SMTPServer", GenericUtilities.PropertyParser.GetProperty("appParams/misc/SMTPServer"));

            ht.Add("appLanguages", GenericUtilities.PropertyParser.GetProperty("appParams/application/appLanguages"));
            
            // The order matters: setting the name recalculates the name-with-version using the old
            // version, and SetApplicationVersion then recalculates it with the new one. For
            // example, "WSConfig" with v=3 and r=7 ends as "WSConfig_0307". SetApplicationVersion
            // throws if v, r or b is not an integer.
            AppAttributes.SoftwareFriendlyName = ht["softwareFriendlyName"].ToString();                        
            AppAttributes.SetApplicationVersion(v, r, b);
            // ToString throws if either property came back null, which aborts Main through its try
            // block.
            AppAttributes.Brand = ht["brand"].ToString();            
            AppAttributes.Link = ht["link"].ToString();
            
            return ht;
        }

        /// <summary>
        /// Fires every 1000 ms once Activated enables the timer; the about box never enables it.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            if(this._isLoadCompleted) 
            {
                // The timer is disabled before Start so that further ticks cannot call Start again
                // while it runs.
                this.timer.Enabled = false;
                int  configResult = 0;
                // Any nonzero return is treated as failure and shown as an internal error code.
                if ((configResult = Configurator.WSConfigurator.Start(GenericUtilities.ThemeParser, _appAttributesHT, AppAttributes.TextID, _nodes, _entities)) != 0)
                {
                    this._isError = true;
                    MessageBox.Show(String.Format("Internal error: {0}", configResult),
                                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.Exit();
                }
                
                // Runs even after Application.Exit has been requested. The splash is hidden, not
                // closed, so the message loop keeps running for the configurator's windows.
                this.Hide();
            }
          
        }
        /// <summary>
        /// Runs on every activation, not only the first.
        /// </summary>
        private void SplashForm_Activated(object sender, System.EventArgs e)
        {
            // In about mode the theme is applied each time the form gains focus, and no
            // initialization follows.
            if (this._isTimerDisabled) GenericUtilities.ThemeParser.ApplyTheme(this);
            // A startup splash that already failed does not retry initialization.
            if (this._isError || this._isTimerDisabled) return;

            try
            {
                // The timer starts before initialization, but its ticks do nothing until
                // _isLoadCompleted is set below.
                this.timer.Enabled = true;
                this.timer.Start();
                GenericUtilities.InitApplication(_logLevel);
                // The theme is applied after InitApplication, which turns logging on at level 1
                // with /LOG, otherwise at the ini level.
                GenericUtilities.ThemeParser.ApplyTheme(this);
                // Set only after initialization and theming succeed; from the next tick on, the
                // configurator is started.
                this._isLoadCompleted = true;                
            }   
            catch (Exception ex)
            {
                // On failure, the timer is stopped and the error flag set before the message box
                // opens, so neither a tick nor a reactivation restarts startup.
                this.timer.Enabled = false;
                this._isError = true;
                // Shows the message and stack trace of the exception and of its inner exception;
                // if there is no inner exception, those two parts are empty.
                MessageBox.Show(String.Format("Message: {0} # InnerMessage: {1} # Source: {2} # StackTrace: {3} # InnerStackTrace: {4}", ex.Message, 
                                                                                                                        (ex.InnerException == null ? String.Empty : ex.InnerException.Message),
                                                                                                                        ex.Source, ex.StackTrace,
                                                                                                                        (ex.InnerException == null ? String.Empty : ex.InnerException.StackTrace)),
                                                                                                                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
        }

        private void SplashForm_Click(object sender, System.EventArgs e)
        {
            // Only the about box closes on a click; clicks on the startup splash are ignored.
            if (this._isTimerDisabled) this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        
        /// <summary>
        /// The design-time label texts are placeholders; the constructor calls SetText right after
        /// this method to replace them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label labelCopyright;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.labelAppDesc = new System.Windows.Forms.Label();
            this.labelBuild = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelAppTitle = new System.Windows.Forms.Label();
            this.imageAppIcon = new System.Windows.Forms.PictureBox();
            labelCopyright = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.imageAppIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // labelCopyright
            // 
            labelCopyright.BackColor = System.Drawing.Color.Transparent;
            labelCopyright.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelCopyright.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(207)))), ((int)(((byte)(207)))));
            labelCopyright.Location = new System.Drawing.Point(222, 40);
            labelCopyright.Name = "labelCopyright";
            labelCopyright.Size = new System.Drawing.Size(206, 25);
            labelCopyright.TabIndex = 26;
            labelCopyright.Tag = "splash/label";
            labelCopyright.Text = "Copyright CalraVia S.p.A";
            labelCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // labelAppDesc
            // 
            this.labelAppDesc.BackColor = System.Drawing.Color.Transparent;
            this.labelAppDesc.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppDesc.ForeColor = System.Drawing.Color.White;
            this.labelAppDesc.Location = new System.Drawing.Point(310, 175);
            this.labelAppDesc.Name = "labelAppDesc";
            this.labelAppDesc.Size = new System.Drawing.Size(118, 35);
            this.labelAppDesc.TabIndex = 31;
            this.labelAppDesc.Text = "$universale configuration software";
            this.labelAppDesc.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelBuild
            // 
            this.labelBuild.AutoSize = true;
            this.labelBuild.BackColor = System.Drawing.Color.Transparent;
            this.labelBuild.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBuild.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(111)))), ((int)(((byte)(33)))));
            this.labelBuild.Location = new System.Drawing.Point(18, 188);
            this.labelBuild.Name = "labelBuild";
            this.labelBuild.Size = new System.Drawing.Size(34, 13);
            this.labelBuild.TabIndex = 30;
            this.labelBuild.Tag = "splash/colorLabelSplash";
            this.labelBuild.Text = "Build";
            this.labelBuild.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelVersion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(111)))), ((int)(((byte)(33)))));
            this.labelVersion.Location = new System.Drawing.Point(18, 175);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.labelVersion.Size = new System.Drawing.Size(49, 13);
            this.labelVersion.TabIndex = 29;
            this.labelVersion.Tag = "splash/colorLabelSplash";
            this.labelVersion.Text = "Version";
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelAppTitle
            // 
            this.labelAppTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelAppTitle.Font = new System.Drawing.Font("Arial Narrow", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppTitle.ForeColor = System.Drawing.Color.White;
            this.labelAppTitle.Location = new System.Drawing.Point(15, 100);
            this.labelAppTitle.Name = "labelAppTitle";
            this.labelAppTitle.Size = new System.Drawing.Size(415, 65);
            this.labelAppTitle.TabIndex = 28;
            this.labelAppTitle.Text = "$WSConfig";
            this.labelAppTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // imageAppIcon
            // 
            this.imageAppIcon.BackColor = System.Drawing.Color.Transparent;
            this.imageAppIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.imageAppIcon.Image = ((System.Drawing.Image)(resources.GetObject("imageAppIcon.Image")));
            this.imageAppIcon.Location = new System.Drawing.Point(21, 12);
            this.imageAppIcon.Name = "imageAppIcon";
            this.imageAppIcon.Size = new System.Drawing.Size(54, 53);
            this.imageAppIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.imageAppIcon.TabIndex = 27;
            this.imageAppIcon.TabStop = false;
            this.imageAppIcon.Tag = "splash/pictureBox";
            // 
            // SplashForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(444, 222);
            this.Controls.Add(this.labelAppDesc);
            this.Controls.Add(this.labelBuild);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelAppTitle);
            this.Controls.Add(this.imageAppIcon);
            this.Controls.Add(labelCopyright);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "SplashForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "splash/mainSplash";
            this.Text = "SplashForm";
            this.Activated += new System.EventHandler(this.SplashForm_Activated);
            this.Click += new System.EventHandler(this.SplashForm_Click);
            ((System.ComponentModel.ISupportInitialize)(this.imageAppIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
