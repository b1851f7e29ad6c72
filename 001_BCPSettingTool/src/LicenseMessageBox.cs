using System;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// ライセンス確認ダイアログ（OTFダウンロード前）
    /// The download starts only when this dialog closes with DialogResult.OK.
    /// </summary>
    public class LicenseMessageBox : Form
    {
        private Form1 MainForm;

        public LicenseMessageBox(Form1 form)
        {
            MainForm = form;
            // TODO(P9): licence text and the agree / cancel buttons.
        }
    }
}
