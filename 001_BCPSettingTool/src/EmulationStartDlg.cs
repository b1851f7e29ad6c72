/*
 * Modal dialog that asks how emulation should start before a download or a parameter read, then
 * reports the choice through StartMode. The caller passes three things: its main form, a flag
 * choosing download or read wording, and a message key for the emulation mode. On Load, the main
 * form's AppConfig.GetDispMessage replaces every designer placeholder text. Each of the four
 * option buttons sets StartMode, returns DialogResult.OK and closes the dialog. The cancel button
 * returns DialogResult.Cancel and leaves StartMode unset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace BCP_Setting_Tool
{
    public class EmulationStartDlg : System.Windows.Forms.Form
    {
        Form1 MainForm;
        bool fDownload;
        string EmulationMode;
        /// <summary>
        /// Meaningful only after OK; on Cancel it keeps its default value.
        /// </summary>
        public EmulationStartMode StartMode;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label EmuStartTitle;
        private System.Windows.Forms.Button EmuStart1;
        private System.Windows.Forms.Button EmuStartAuto1;
        private System.Windows.Forms.Button EmuStartAuto2;
        private System.Windows.Forms.Button EmuNotStart;
        private System.Windows.Forms.Button EmuCancelButton;

        /// <summary>
        /// Only stores the arguments, because the texts are not built until Load, so
        /// MainForm.AppConfig must be usable by the time the dialog is shown.
        /// </summary>
        public EmulationStartDlg(Form1 form,bool Download,string Emulation)
        {
            //
            // Windows フォーム デザイナ サポートに必要です
            //
            InitializeComponent();
            MainForm    = form;
            fDownload   = Download;
            EmulationMode = Emulation;
        }
      
        #region Dispose
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        private void EmulationStartDlg_Load(object sender, System.EventArgs e)
        {
            // fDownload picks between download and parameter-read wording for both the window
            // title and the prompt label.
            this.Text           = this.fDownload ? MainForm.AppConfig.GetDispMessage("ZModeParamDownloadDlgTitle") :
                    MainForm.AppConfig.GetDispMessage("ZModeParamGetDlgTitle");
            this.EmuStartTitle.Text= this.fDownload ? MainForm.AppConfig.GetDispMessage("ZModeDownloadStartMessage") :
                    MainForm.AppConfig.GetDispMessage("ZModeParamGetDlgStartUpZMode");
            // EmulationMode is itself a message key, and its localized text fills the placeholder
            // of the EmulationStartXMode format string.
            this.EmuStart1.Text     = string.Format(MainForm.AppConfig.GetDispMessage("EmulationStartXMode"),
                                            MainForm.AppConfig.GetDispMessage(this.EmulationMode));
            this.EmuStartAuto1.Text = MainForm.AppConfig.GetDispMessage("EmulationStartAuto1");
            this.EmuStartAuto2.Text = MainForm.AppConfig.GetDispMessage("EmulationStartAuto2");
            this.EmuNotStart.Text   = MainForm.AppConfig.GetDispMessage("EmulationNotStart");
            this.EmuCancelButton.Text= MainForm.AppConfig.GetDispMessage("CancelButton");
        }

        #region Windows フォーム デザイナで生成されたコード 
        private void InitializeComponent()
        {
            this.EmuStartTitle = new System.Windows.Forms.Label();
            this.EmuStart1 = new System.Windows.Forms.Button();
            this.EmuStartAuto1 = new System.Windows.Forms.Button();
            this.EmuStartAuto2 = new System.Windows.Forms.Button();
            this.EmuNotStart = new System.Windows.Forms.Button();
            this.EmuCancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // EmuStartTitle
            // 
            this.EmuStartTitle.AutoSize = true;
            this.EmuStartTitle.Location = new System.Drawing.Point(12, 22);
            this.EmuStartTitle.Name = "EmuStartTitle";
            this.EmuStartTitle.Size = new System.Drawing.Size(208, 12);
            this.EmuStartTitle.TabIndex = 0;
            this.EmuStartTitle.Text = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXX";
            // 
            // EmuStart1
            // 
            this.EmuStart1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.EmuStart1.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.EmuStart1.Location = new System.Drawing.Point(12, 76);
            this.EmuStart1.Name = "EmuStart1";
            this.EmuStart1.Size = new System.Drawing.Size(360, 36);
            this.EmuStart1.TabIndex = 1;
            this.EmuStart1.Text = "button1";
            this.EmuStart1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.EmuStart1.UseVisualStyleBackColor = true;
            this.EmuStart1.Click += new System.EventHandler(this.EmuStart1_Click);
            // 
            // EmuStartAuto1
            // 
            this.EmuStartAuto1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.EmuStartAuto1.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.EmuStartAuto1.Location = new System.Drawing.Point(12, 120);
            this.EmuStartAuto1.Name = "EmuStartAuto1";
            this.EmuStartAuto1.Size = new System.Drawing.Size(360, 36);
            this.EmuStartAuto1.TabIndex = 2;
            this.EmuStartAuto1.Text = "button1";
            this.EmuStartAuto1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.EmuStartAuto1.UseVisualStyleBackColor = true;
            this.EmuStartAuto1.Click += new System.EventHandler(this.EmuStartAuto1_Click);
            // 
            // EmuStartAuto2
            // 
            this.EmuStartAuto2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.EmuStartAuto2.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.EmuStartAuto2.Location = new System.Drawing.Point(12, 164);
            this.EmuStartAuto2.Name = "EmuStartAuto2";
            this.EmuStartAuto2.Size = new System.Drawing.Size(360, 36);
            this.EmuStartAuto2.TabIndex = 3;
            this.EmuStartAuto2.Text = "button1";
            this.EmuStartAuto2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.EmuStartAuto2.UseVisualStyleBackColor = true;
            this.EmuStartAuto2.Click += new System.EventHandler(this.EmuStartAuto2_Click);
            // 
            // EmuNotStart
            // 
            this.EmuNotStart.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.EmuNotStart.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.EmuNotStart.Location = new System.Drawing.Point(12, 208);
            this.EmuNotStart.Name = "EmuNotStart";
            this.EmuNotStart.Size = new System.Drawing.Size(360, 36);
            this.EmuNotStart.TabIndex = 4;
            this.EmuNotStart.Text = "button1";
            this.EmuNotStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.EmuNotStart.UseVisualStyleBackColor = true;
            this.EmuNotStart.Click += new System.EventHandler(this.EmuNotStart_Click);
            // 
            // EmuCancelButton
            // 
            this.EmuCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.EmuCancelButton.Location = new System.Drawing.Point(232, 256);
            this.EmuCancelButton.Name = "EmuCancelButton";
            this.EmuCancelButton.Size = new System.Drawing.Size(140, 24);
            this.EmuCancelButton.TabIndex = 5;
            this.EmuCancelButton.Text = "button1";
            this.EmuCancelButton.UseVisualStyleBackColor = true;
            // 
            // EmulationStartDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.EmuCancelButton;
            this.ClientSize = new System.Drawing.Size(384, 291);
            this.Controls.Add(this.EmuCancelButton);
            this.Controls.Add(this.EmuNotStart);
            this.Controls.Add(this.EmuStartAuto2);
            this.Controls.Add(this.EmuStartAuto1);
            this.Controls.Add(this.EmuStart1);
            this.Controls.Add(this.EmuStartTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmulationStartDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EmulationStartDlg";
            this.Load += new System.EventHandler(this.EmulationStartDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private void EmuStart1_Click(object sender, System.EventArgs e)
        {
            this.StartMode = EmulationStartMode.Start1;
            // Setting DialogResult makes a modal ShowDialog return OK, while the chosen option
            // travels in StartMode.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void EmuStartAuto1_Click(object sender, System.EventArgs e)
        {
            this.StartMode = EmulationStartMode.Auto1;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void EmuStartAuto2_Click(object sender, System.EventArgs e)
        {
            this.StartMode = EmulationStartMode.Auto2;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void EmuNotStart_Click(object sender, System.EventArgs e)
        {
            // NotStart still returns OK, so callers tell it apart from Cancel only through
            // StartMode.
            this.StartMode = EmulationStartMode.NotStart;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
