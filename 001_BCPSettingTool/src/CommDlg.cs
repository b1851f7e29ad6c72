/*
 * Shows the per-printer status lines, the overall progress bar and the cancel/close button of a
 * communication job, and carries the cancel flag between the user and the worker threads. While a
 * job runs (fEnd false), Cancel and any attempt to close the window only set fCancel and disable
 * the button. After EndCommunication the same button, now labelled OK, closes the form.
 * UpProgressPercent and EndCommunication move themselves onto the UI thread, while SetMessage
 * expects its caller to go through Invoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 通信中ダイアログ
    /// Shows one status line per printer (keyed by interface name and device name), one progress
    /// bar for the whole job and a cancel button. Form1.StartCommControlThread shows it modally
    /// while the worker threads run; the workers reach it through Form1.CommDlg and Invoke.
    /// </summary>
    public class CommDlg : System.Windows.Forms.Form
    {
        Form1 MainForm;
        int InterfaceCount;
        /// <summary>
        /// Set by EndCommunication; it decides whether the button and a close request end the
        /// dialog or only ask for cancellation.
        /// </summary>
        bool fEnd = false;

        /// <summary>
        /// true after the user pressed Cancel (or tried to close the dialog) while the job runs.
        /// The communication layer reads it between its steps.
        /// </summary>
        public bool fCancel = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView MessageList;
        private System.Windows.Forms.ColumnHeader InterfaceColumn;
        private System.Windows.Forms.ColumnHeader DeviceColumn;
        private System.Windows.Forms.ColumnHeader MessageColumn;
        private System.Windows.Forms.ProgressBar CommProgress;
        private System.Windows.Forms.Button CommCancelButton;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="form">メインフォーム</param>
        /// <param name="Count">通信するインターフェイスの数（進捗バーは1台100%で合計する）</param>
        public CommDlg(Form1 form, int Count)
        {
            InitializeComponent();
            MainForm = form;
            // A count below 1 is raised to 1, so the bar always has a range; for 3 interfaces the
            // maximum is 300, each printer contributing up to 100.
            InterfaceCount = (Count < 1) ? 1 : Count;
            CommProgress.Maximum = 100 * InterfaceCount;
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// 表示文字列の設定（タイトルはアプリケーション名、ボタンはメッセージファイルのキャンセル）
        /// </summary>
        private void CommDlg_Load(object sender, System.EventArgs e)
        {
            this.Text = MainForm.AppConfig.AppInfo.AppTitle;
            this.CommCancelButton.Text = MainForm.AppConfig.GetDispMessage("CancelButton");
        }

        /// <summary>
        /// メッセージ表示（インターフェイス名とデバイス名が同じ行は書き換え、無ければ行を追加）
        /// Bound to the CommAddMessage delegate and called through Invoke by the workers.
        /// </summary>
        public void SetMessage(string InterfaceName, string DeviceName, string Message)
        {
            // Rows are matched on the pair of interface and device name, so each printer keeps one
            // line that later messages overwrite; the first matching row wins.
            foreach (ListViewItem Row in MessageList.Items)
            {
                if (Row.SubItems[0].Text == InterfaceName && Row.SubItems[1].Text == DeviceName)
                {
                    Row.SubItems[2].Text = Message;
                    return;
                }
            }
            ListViewItem NewRow = new ListViewItem(InterfaceName);
            NewRow.SubItems.Add(DeviceName);
            NewRow.SubItems.Add(Message);
            MessageList.Items.Add(NewRow);
        }

        /// <summary>
        /// 進捗バーを進める（1台分を100%として加算、負の値は戻す）
        /// May be called from a worker thread.
        /// </summary>
        public void UpProgressPercent(int Percent)
        {
            if (InvokeRequired)
            {
                // Invoke waits until the UI thread has run the call, so the worker continues only
                // after the bar has moved.
                Invoke(new Action<int>(UpProgressPercent), new object[] { Percent });
                return;
            }
            int Value = CommProgress.Value + Percent;
            // The sum is clamped to the bar's range, so the ProgressBar never gets a value it
            // would reject: at 290 of 300 an increase of 20 gives 300, and at 10 a change of -20
            // gives 0.
            Value = Math.Max(CommProgress.Minimum, Math.Min(CommProgress.Maximum, Value));
            CommProgress.Value = Value;
        }

        /// <summary>
        /// 全スレッド終了の通知：キャンセルボタンを閉じるボタンにする
        /// May be called from a worker thread.
        /// </summary>
        public void EndCommunication()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(EndCommunication));
                return;
            }
            // fEnd is set before the button is enabled again, so the next click or close request
            // closes the dialog instead of cancelling.
            fEnd = true;
            CommCancelButton.Text = "OK";
            CommCancelButton.Enabled = true;
            // The end and error messages stay in the lines until the user closes the dialog.
        }

        /// <summary>
        /// キャンセル／閉じるボタン
        /// </summary>
        private void CommCancelButton_Click(object sender, EventArgs e)
        {
            if (fEnd)
            {
                // This Close passes through CommDlg_FormClosing, which lets it through because
                // fEnd is now true.
                Close();
                return;
            }
            fCancel = true;
            // Disabling the button keeps the request to a single press; the button comes back only
            // through EndCommunication.
            CommCancelButton.Enabled = false;
        }

        /// <summary>
        /// 通信中は閉じない（キャンセル要求に置き換える）
        /// </summary>
        private void CommDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!fEnd)
            {
                fCancel = true;
                CommCancelButton.Enabled = false;
                // Refusing the close keeps the dialog alive while the workers still reach it
                // through Invoke; the title bar close acts like the Cancel button.
                e.Cancel = true;
            }
        }

        #region コントロール生成
        private void InitializeComponent()
        {
            this.MessageList = new System.Windows.Forms.ListView();
            this.InterfaceColumn = new System.Windows.Forms.ColumnHeader();
            this.DeviceColumn = new System.Windows.Forms.ColumnHeader();
            this.MessageColumn = new System.Windows.Forms.ColumnHeader();
            this.CommProgress = new System.Windows.Forms.ProgressBar();
            this.CommCancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MessageList
            // 
            this.MessageList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.InterfaceColumn,
            this.DeviceColumn,
            this.MessageColumn});
            this.MessageList.FullRowSelect = true;
            this.MessageList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.MessageList.Location = new System.Drawing.Point(12, 12);
            this.MessageList.MultiSelect = false;
            this.MessageList.Name = "MessageList";
            this.MessageList.Size = new System.Drawing.Size(456, 130);
            this.MessageList.TabIndex = 0;
            this.MessageList.View = System.Windows.Forms.View.Details;
            this.InterfaceColumn.Width = 60;
            this.DeviceColumn.Width = 130;
            this.MessageColumn.Width = 260;
            // 
            // CommProgress
            // 
            this.CommProgress.Location = new System.Drawing.Point(12, 152);
            this.CommProgress.Name = "CommProgress";
            this.CommProgress.Size = new System.Drawing.Size(456, 20);
            this.CommProgress.TabIndex = 1;
            // 
            // CommCancelButton
            // 
            this.CommCancelButton.Location = new System.Drawing.Point(368, 182);
            this.CommCancelButton.Name = "CommCancelButton";
            this.CommCancelButton.Size = new System.Drawing.Size(100, 28);
            this.CommCancelButton.TabIndex = 2;
            this.CommCancelButton.Text = "Cancel";
            this.CommCancelButton.UseVisualStyleBackColor = true;
            this.CommCancelButton.Click += new System.EventHandler(this.CommCancelButton_Click);
            // 
            // CommDlg
            // 
            this.ClientSize = new System.Drawing.Size(480, 222);
            this.Controls.Add(this.MessageList);
            this.Controls.Add(this.CommProgress);
            this.Controls.Add(this.CommCancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.CommDlg_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CommDlg_FormClosing);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
