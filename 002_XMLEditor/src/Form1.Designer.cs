namespace XML_Editor
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.VersionInfo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.PrinterInfoTree = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // VersionInfo
            // 
            resources.ApplyResources(this.VersionInfo, "VersionInfo");
            this.VersionInfo.Name = "VersionInfo";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // PrinterInfoTree
            // 
            resources.ApplyResources(this.PrinterInfoTree, "PrinterInfoTree");
            this.PrinterInfoTree.BackColor = System.Drawing.SystemColors.Control;
            this.PrinterInfoTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PrinterInfoTree.ImageList = this.imageList1;
            this.PrinterInfoTree.LineColor = System.Drawing.Color.White;
            this.PrinterInfoTree.Name = "PrinterInfoTree";
            this.PrinterInfoTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.PrinterInfoTree_AfterSelect);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Print_16x.png");
            this.imageList1.Images.SetKeyName(1, "MenuItem_16x.png");
            this.imageList1.Images.SetKeyName(2, "View_16x.png");
            this.imageList1.Images.SetKeyName(3, "ListView_16x.png");
            this.imageList1.Images.SetKeyName(4, "Message_16x.png");
            this.imageList1.Images.SetKeyName(5, "Dialog_16x.png");
            this.imageList1.Images.SetKeyName(6, "Control_16x.png");
            this.imageList1.Images.SetKeyName(7, "Control_16x.png");
            this.imageList1.Images.SetKeyName(8, "Dialog_16x.png");
            this.imageList1.Images.SetKeyName(9, "Dialog_16x.png");
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // Form1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.PrinterInfoTree);
            this.Controls.Add(this.VersionInfo);
            this.Controls.Add(this.label1);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.Name = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label VersionInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TreeView PrinterInfoTree;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
    }
}
