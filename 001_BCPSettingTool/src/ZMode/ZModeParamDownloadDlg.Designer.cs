namespace BCP_Setting_Tool.ZMode
{
    partial class ZModeParamDownloadDlg
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true、破棄しない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.numStartBlock = new System.Windows.Forms.NumericUpDown();
            this.chkZModeStartUp = new System.Windows.Forms.CheckBox();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numStartBlock)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "開始ブロック：";
            // 
            // numStartBlock
            // 
            this.numStartBlock.Location = new System.Drawing.Point(98, 7);
            this.numStartBlock.Name = "numStartBlock";
            this.numStartBlock.Size = new System.Drawing.Size(50, 19);
            this.numStartBlock.TabIndex = 1;
            // 
            // chkZModeStartUp
            // 
            this.chkZModeStartUp.AutoSize = true;
            this.chkZModeStartUp.Location = new System.Drawing.Point(14, 32);
            this.chkZModeStartUp.Name = "chkZModeStartUp";
            this.chkZModeStartUp.Size = new System.Drawing.Size(197, 16);
            this.chkZModeStartUp.TabIndex = 2;
            this.chkZModeStartUp.Text = "ダウンロード後にZ-MODEを起動する";
            this.chkZModeStartUp.UseVisualStyleBackColor = true;
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new System.Drawing.Point(12, 54);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(100, 23);
            this.btnDownload.TabIndex = 3;
            this.btnDownload.Text = "Download";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(118, 54);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ZModeParamDownloadDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(254, 97);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.chkZModeStartUp);
            this.Controls.Add(this.numStartBlock);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ZModeParamDownloadDlg";
            this.Text = "ZModeParamDownloadDlg";
            this.Load += new System.EventHandler(this.ZModeParamDownloadDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numStartBlock)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numStartBlock;
        private System.Windows.Forms.CheckBox chkZModeStartUp;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.Button btnCancel;
    }
}
