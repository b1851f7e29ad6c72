using System;
using System.Drawing;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// ライセンス確認ダイアログ（OTFダウンロード前）
    /// The download starts only when this dialog closes with DialogResult.OK.
    /// It shows the licence agreement of the font data (message "LicenseMessage") and closes with
    /// OK when the user accepts it, with Cancel (the button, Esc or the close box) otherwise.
    /// </summary>
    public class LicenseMessageBox : Form
    {
        private Form1 MainForm;
        private TextBox LicenseText;
        private Button OKButton;
        private Button CancelBtn;

        public LicenseMessageBox(Form1 form)
        {
            MainForm = form;
            InitializeComponent();
        }

        /// <summary>
        /// コントロールの生成
        /// </summary>
        private void InitializeComponent()
        {
            ApplicationConfiguration AppConfig = MainForm.AppConfig;

            LicenseText = new TextBox();
            LicenseText.Multiline = true;
            LicenseText.ReadOnly = true;
            LicenseText.ScrollBars = ScrollBars.Vertical;
            LicenseText.Location = new Point(12, 12);
            LicenseText.Size = new Size(456, 220);
            LicenseText.Text = AppConfig.GetDispMessage("LicenseMessage").Replace("\r\n", "\n").Replace("\n", "\r\n");
            LicenseText.TabStop = false;

            OKButton = new Button();
            OKButton.Text = AppConfig.GetDispMessage("OKButton");
            OKButton.Location = new Point(282, 244);
            OKButton.Size = new Size(90, 26);
            OKButton.DialogResult = DialogResult.OK;

            CancelBtn = new Button();
            CancelBtn.Text = AppConfig.GetDispMessage("CancelButton");
            CancelBtn.Location = new Point(378, 244);
            CancelBtn.Size = new Size(90, 26);
            CancelBtn.DialogResult = DialogResult.Cancel;

            this.Text = AppConfig.GetDispMessage("LicenseTitle");
            this.ClientSize = new Size(480, 282);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.CancelButton = CancelBtn;
            this.Controls.Add(LicenseText);
            this.Controls.Add(OKButton);
            this.Controls.Add(CancelBtn);
        }
    }
}
