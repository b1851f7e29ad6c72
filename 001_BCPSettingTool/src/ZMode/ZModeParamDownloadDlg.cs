/*
 * Modal dialog that collects a start block and a "start Z-mode after download" choice. The caller
 * reads both from ZModeStartBlock and ZModeStartUp once the result is OK. Texts come from display
 * messages, and the start-block controls are hidden when NewEmulation is true.
 */
using System;
using System.Windows.Forms;

namespace BCP_Setting_Tool.ZMode
{
    public partial class ZModeParamDownloadDlg : Form
    {
        /// <summary>
        /// Copied from the spin box only when Download is clicked, so it keeps the constructor
        /// value after a cancel.
        /// </summary>
        public int ZModeStartBlock { get; set; }
        public bool ZModeStartUp { get; set; }
        private ApplicationConfiguration AppConfig { get; set; }

        /// <summary>
        /// Must be assigned before ChangeResource runs, because that method decides from it whether
        /// the start-block controls are hidden.
        /// </summary>
        public bool fNewEmulation = true;

        public ZModeParamDownloadDlg(ApplicationConfiguration appconfig, int _ZModeStartBlock, bool NewEmulation = false)
        {
            InitializeComponent();

            AppConfig = appconfig;
            // Block indices run from 0 to MaintenanceNumBlock - 1. Setting Value above Maximum on
            // the next line throws, so the value passed in must fit this range.
            numStartBlock.Maximum = AppConfig.MaintenanceNumBlock - 1;
            numStartBlock.Value = ZModeStartBlock = _ZModeStartBlock;
            // Starts as true. The Load handler copies ZModeStartUp to the check box again, so a
            // caller can change it after construction and before the dialog is shown.
            chkZModeStartUp.Checked = ZModeStartUp = true;
            fNewEmulation = NewEmulation;
            ChangeResource();

            //フォームの中央に配置する
            this.StartPosition = FormStartPosition.CenterParent;
        }

        private void ChangeResource()
        {
            this.Text = AppConfig.GetDispMessage("ZModeParamDownloadDlgTitle");
            this.label1.Text = AppConfig.GetDispMessage("ZModeParamDownloadDlgStartBlock");
            // In the new emulation only the controls are hidden. Download still reads the spin
            // box, which keeps the value passed in.
            if (fNewEmulation)
            {
                this.label1.Hide();
                this.numStartBlock.Hide();
            }
            this.btnDownload.Text = AppConfig.GetDispMessage("ZModeParamDownloadDlgDownloadButton");
            this.btnCancel.Text = AppConfig.GetDispMessage("ZModeParamDownloadDlgCancelButton");
            this.chkZModeStartUp.Text = AppConfig.GetDispMessage("ZModeParamDownloadDlgStartUpZMode");
        }


        private void btnDownload_Click(object sender, EventArgs e)
        {
            ZModeStartBlock = (int)this.numStartBlock.Value;
            ZModeStartUp = this.chkZModeStartUp.Checked;
            // Setting DialogResult on a modal form closes it, so no Close call is needed here.
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void ZModeParamDownloadDlg_Load(object sender, EventArgs e)
        {
            chkZModeStartUp.Checked = ZModeStartUp;
        }
    }
}
