/*
 * Fixed-size modal box that shows the application information. The constructor builds the
 * controls, then copies the five strings of an AboutInfo into the window caption and four stacked
 * labels. The single OK button returns DialogResult.OK and is also the accept and cancel button,
 * so both Enter and Esc close the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// バージョン情報ダイアログ
    /// Shows what AboutInfo holds: the title (AboutTitle), the application name and version, the
    /// version of the setting file and the copyright.
    /// </summary>
    public class AboutDlg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label AppTitleLabel;
        private System.Windows.Forms.Label AppVersionLabel;
        private System.Windows.Forms.Label XmlVersionLabel;
        private System.Windows.Forms.Label CopyRightLabel;
        private System.Windows.Forms.Button OKButton;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="Info">Aboutダイアログの情報</param>
        public AboutDlg(AboutInfo Info)
        {
            // This must run first, because the labels it creates are still null before it is
            // called.
            InitializeComponent();
            this.Text = Info.AboutTitle;
            AppTitleLabel.Text = Info.AppTitle;
            AppVersionLabel.Text = Info.AppVersion;
            XmlVersionLabel.Text = Info.XmlVersion;
            CopyRightLabel.Text = Info.CopyRight;
        }

        #region コントロール生成
        private void InitializeComponent()
        {
            this.AppTitleLabel = new System.Windows.Forms.Label();
            this.AppVersionLabel = new System.Windows.Forms.Label();
            this.XmlVersionLabel = new System.Windows.Forms.Label();
            this.CopyRightLabel = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AppTitleLabel
            // 
            this.AppTitleLabel.AutoSize = true;
            this.AppTitleLabel.Font = new System.Drawing.Font(this.Font.FontFamily, 12F, System.Drawing.FontStyle.Bold);
            this.AppTitleLabel.Location = new System.Drawing.Point(20, 18);
            this.AppTitleLabel.Name = "AppTitleLabel";
            // 
            // AppVersionLabel
            // 
            this.AppVersionLabel.AutoSize = true;
            this.AppVersionLabel.Location = new System.Drawing.Point(20, 52);
            this.AppVersionLabel.Name = "AppVersionLabel";
            // 
            // XmlVersionLabel
            // 
            this.XmlVersionLabel.AutoSize = true;
            this.XmlVersionLabel.Location = new System.Drawing.Point(20, 76);
            this.XmlVersionLabel.Name = "XmlVersionLabel";
            // 
            // CopyRightLabel
            // 
            this.CopyRightLabel.AutoSize = true;
            this.CopyRightLabel.Location = new System.Drawing.Point(20, 100);
            this.CopyRightLabel.Name = "CopyRightLabel";
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(236, 132);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(84, 26);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // AboutDlg
            // 
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.OKButton;
            this.ClientSize = new System.Drawing.Size(340, 172);
            this.Controls.Add(this.AppTitleLabel);
            this.Controls.Add(this.AppVersionLabel);
            this.Controls.Add(this.XmlVersionLabel);
            this.Controls.Add(this.CopyRightLabel);
            this.Controls.Add(this.OKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
