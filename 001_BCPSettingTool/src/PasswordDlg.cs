/*
 * Asks for the expert-mode password and closes with OK only when the typed text equals the
 * password passed to the constructor. The prompt comes from the first security string, and a wrong
 * entry shows the second one and keeps the dialog open. Cancel, or Escape through CancelButton,
 * closes it with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// エキスパートモードのパスワード入力ダイアログ
    /// The texts are the security strings of the definition (StringList/SecurityInfo): the first
    /// is the prompt, the second the message for a wrong entry. The entry is compared with the
    /// password the save data keeps; the dialog closes with OK only when they are equal.
    /// </summary>
    public class PasswordDlg : System.Windows.Forms.Form
    {
        private Form1 MainForm;
        private string Password;

        private System.Windows.Forms.Label PromptLabel;
        private System.Windows.Forms.TextBox PasswordText;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CancelDlgButton;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="form">メインフォーム</param>
        /// <param name="password">保存データのパスワード（平文）</param>
        public PasswordDlg(Form1 form, string password)
        {
            // The controls are created here, so this must run before the label and button texts
            // are set below.
            InitializeComponent();
            MainForm = form;
            Password = password;
            this.Text = MainForm.AppConfig.AppInfo.AppTitle;
            PromptLabel.Text = GetSecurityString(0);
            CancelDlgButton.Text = MainForm.AppConfig.GetDispMessage("CancelButton");
        }

        /// <summary>
        /// セキュリティ文字列（無ければ""）
        /// </summary>
        private string GetSecurityString(int Index)
        {
            // An index past the end of the list gives "", so with only one security string the
            // prompt shows but the wrong-entry message is blank.
            return (Index < MainForm.AppConfig.SecurityStringList.Count) ? MainForm.AppConfig.SecurityStringList[Index] : "";
        }

        /// <summary>
        /// OK：パスワードが違えばメッセージを出して入力に戻る
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            // String == compares ordinally, so case and every character must match exactly.
            if (PasswordText.Text == Password)
            {
                // Setting DialogResult on a modal form closes it, and the caller sees OK.
                this.DialogResult = DialogResult.OK;
                return;
            }
            // DialogResult stays None here, so the dialog remains open for another try.
            MessageBox.Show(GetSecurityString(1), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Selecting the wrong entry lets the next keystrokes replace it.
            PasswordText.SelectAll();
            PasswordText.Focus();
        }

        #region コントロール生成
        private void InitializeComponent()
        {
            this.PromptLabel = new System.Windows.Forms.Label();
            this.PasswordText = new System.Windows.Forms.TextBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelDlgButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PromptLabel
            // 
            this.PromptLabel.AutoSize = true;
            this.PromptLabel.Location = new System.Drawing.Point(16, 16);
            this.PromptLabel.Name = "PromptLabel";
            // 
            // PasswordText
            // 
            this.PasswordText.Location = new System.Drawing.Point(16, 40);
            this.PasswordText.Name = "PasswordText";
            this.PasswordText.PasswordChar = '●';
            this.PasswordText.Size = new System.Drawing.Size(268, 20);
            this.PasswordText.TabIndex = 0;
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(108, 76);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(84, 26);
            this.OKButton.TabIndex = 1;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CancelDlgButton
            // 
            this.CancelDlgButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelDlgButton.Location = new System.Drawing.Point(200, 76);
            this.CancelDlgButton.Name = "CancelDlgButton";
            this.CancelDlgButton.Size = new System.Drawing.Size(84, 26);
            this.CancelDlgButton.TabIndex = 2;
            this.CancelDlgButton.UseVisualStyleBackColor = true;
            // 
            // PasswordDlg
            // 
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelDlgButton;
            this.ClientSize = new System.Drawing.Size(300, 116);
            this.Controls.Add(this.PromptLabel);
            this.Controls.Add(this.PasswordText);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelDlgButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
