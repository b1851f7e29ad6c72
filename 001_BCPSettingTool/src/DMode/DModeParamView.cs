using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BCP_Setting_Tool.EMode;

namespace BCP_Setting_Tool.DMode
{
    //=========================
    // Ｄ－Ｍｏｄｅビュー
    // The D-mode sibling of EModeView / IModeView: the "DModeInitialValue" view, its parameter
    // file (DModeFileCtrl) and the D-mode download / get buttons. The old-style download goes
    // through ZModeDownloadView.DownloadParamThread as a DPARAM.TXT block; the old-style get reads
    // the same file back with the "DModeParameter" command.
    //=========================
    public class DModeParamView
    {
        private Form1 MainForm;
        private string DModeParamFileName = "";

        /// <summary>
        /// [項目名, 値] の並び（D-Mode ファイルデータ）
        /// </summary>
        public List<List<string>> DModeFileData = new List<List<string>>();

        public DModeParamView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// Ｄ－Ｍｏｄｅパラメータインポート
        /// </summary>
        public void OnDModeParameterImport()
        {
            // Cancel in the save prompt aborts the import.
            if (!SaveConfigrationDefault())
            {
                return;
            }
            OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.AddExtension = false;
            Dialog.AutoUpgradeEnabled = true;
            Dialog.CheckFileExists = true;
            Dialog.CheckPathExists = true;
            Dialog.Filter = MainForm.AppConfig.GetFileFilter("DModeParameterR");
            Dialog.Multiselect = false;
            if (Dialog.ShowDialog() == DialogResult.OK)
            {
                // A failed read or a file of another format gives null: the screen stays as it is.
                List<List<string>> dFileData = DModeFileCtrl.DModeImportFile(Dialog.FileName, MainForm.AppConfig.DModeFileFormat);
                if ((dFileData != null) && (dFileData.Count != 0))
                {
                    DModeFileData = dFileData;
                    SetItemImportData(Dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Ｄ－Ｍｏｄｅパラメータエクスポート
        /// </summary>
        /// <returns>true:保存した</returns>
        public bool OnDModeParameterExport()
        {
            SaveFileDialog Dialog = new SaveFileDialog();
            Dialog.AddExtension = false;
            Dialog.AutoUpgradeEnabled = true;
            Dialog.CheckFileExists = false;
            Dialog.CheckPathExists = true;
            Dialog.Filter = MainForm.AppConfig.GetFileFilter("DModeParameterW");
            if (Dialog.ShowDialog() == DialogResult.OK)
            {
                CreateDModeFileData(true);
                if (DModeFileData.Count != 0)
                {
                    DModeFileCtrl.DModeExportFile(Dialog.FileName, DModeFileData);
                }
                SetDModeFileName(Dialog.FileName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// ファイルデータを画面に設定する
        /// </summary>
        /// <param name="FileName">表示するファイル名（""：ファイル以外から）</param>
        public void SetItemImportData(string FileName)
        {
            // Items missing from the data show their defaults, not stale values.
            MainForm.ViewPanelCtrl.SetDefaultViewAllItem(MainForm.AppConfig.GetViewDataByName("DModeInitialValue"));
            if ((DModeFileData != null) && DModeFileCtrl.DModeGetFileItemData(MainForm.AppConfig.DModeFileFormat, DModeFileData, MainForm))
            {
                SetDModeFileName(FileName);
            }
        }

        /// <summary>
        /// 全アイテム初期化（確認あり）
        /// </summary>
        public void InitAllItem()
        {
            ViewData vData = MainForm.GetViewData();
            if (MessageBox.Show(string.Format(MainForm.AppConfig.GetDispMessage("ZModeResetViewMessage"), MainForm.TabList[MainForm.ActiveTab].SelectedTab.Text), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                MainForm.ViewPanelCtrl.SetDefaultViewAllItem(vData);
                SetDModeFileName("");
                CreateDModeFileData(true);
            }
        }

        /// <summary>
        /// ファイルデータを画面から作成（fInitialSet:画面の値を設定する）
        /// </summary>
        public void CreateDModeFileData(bool fInitialSet)
        {
            if (DModeFileData.Count == 0)
            {
                DModeFileData = DModeFileCtrl.DModeCreateFileData(MainForm.AppConfig.DModeFileFormat);
            }
            if ((DModeFileData.Count != 0) && fInitialSet && !DModeFileCtrl.DModeSetFileItemData(MainForm.AppConfig.DModeFileFormat, DModeFileData, MainForm))
            {
                DModeFileData = DModeFileCtrl.DModeCreateFileData(MainForm.AppConfig.DModeFileFormat);
            }
        }

        /// <summary>
        /// 画面の値から作成した作業用ファイルデータ（DModeFileDataは変えない）
        /// </summary>
        public List<List<string>> CreateWorkDModeFileData()
        {
            List<List<string>> FileData = DModeFileCtrl.DModeCreateFileData(MainForm.AppConfig.DModeFileFormat);
            if ((FileData.Count != 0) && !DModeFileCtrl.DModeSetFileItemData(MainForm.AppConfig.DModeFileFormat, FileData, MainForm))
            {
                FileData = DModeFileCtrl.DModeCreateFileData(MainForm.AppConfig.DModeFileFormat);
            }
            return FileData;
        }

        /// <summary>
        /// ダウンロードデータ（項目名、値をCR LFで区切った文字列）
        /// </summary>
        public string CreateDModeDLData()
        {
            string SendData = "";
            foreach (List<string> Row in CreateWorkDModeFileData())
            {
                SendData += Row[0] + "\r\n";
                SendData += Row[1] + "\r\n";
            }
            return SendData;
        }

        /// <summary>
        /// ダウンロード準備（DMODE_PARAM_DOWNLOADの前に呼ぶ）
        /// Like the Z-mode parameter download: the dialog asks the start block and whether the
        /// emulation starts afterwards, and the DPARAM.TXT block is left in ZModeDLView.ReadBuffer.
        /// </summary>
        /// <returns>true:ダウンロードする</returns>
        public bool DownloadDModeParameter()
        {
            // The D-mode block comes before the Z-mode ones (their default start blocks are 3 and 4
            // when D mode is present).
            ZMode.ZModeParamDownloadDlg selectdlg = new ZMode.ZModeParamDownloadDlg(MainForm.AppConfig, 2, false);
            selectdlg.ZModeStartUp = MainForm.ZModeDLView.ZModeStartUpEnabled;
            if (selectdlg.ShowDialog() == DialogResult.OK)
            {
                MainForm.ZModeDLView.ReadBuffer = MainForm.ZModeParamView.ZModeParamView.CreateZModeDownloadDataCommand((byte)ZMode.ZModeDownloadView.DownloadType.DModeInitial, MainForm.AppConfig.MaintenanceBlockSize, selectdlg.ZModeStartBlock);
                MainForm.ZModeDLView.ZModeStartUpEnabled = selectdlg.ZModeStartUp;
                MainForm.ZModeDLView.ZModeDownloadType = (int)ZMode.ZModeDownloadView.DownloadType.DModeInitial;
                return MainForm.ZModeDLView.ReadBuffer != null;
            }
            return false;
        }

        /// <summary>
        /// 現状データ保存確認＋保存処理
        /// </summary>
        /// <returns>true:続行する false:中止</returns>
        public bool SaveConfigrationDefault()
        {
            List<List<string>> WorkData = CreateWorkDModeFileData();
            for (int i = 0; (i < DModeFileData.Count) && (i < WorkData.Count); i++)
            {
                if (DModeFileData[i][1] != WorkData[i][1])
                {
                    // Yes: the export decides; No: go on without saving; Cancel: stop.
                    DialogResult result = MessageBox.Show(MainForm.AppConfig.GetDispMessage("DModeDefaultSaveMessage"), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                    if (result == DialogResult.Yes)
                    {
                        return OnDModeParameterExport();
                    }
                    return result != DialogResult.Cancel;
                }
            }
            return true;
        }

        /// <summary>
        /// Ｄ－Ｍｏｄｅパラメータ取得スレッド（ProccessNumber.DMODE_GET_PARAMETER）
        /// The reply is "DPARAM.TXT" and one separator, then the file's lines, or a text with
        /// "NO FILE" when the printer holds none.
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void GetDModeParameterThread(object Data)
        {
            MainForm.WaitCommDlgActive();
            GetDModeParameterCompletedDelegate function = new GetDModeParameterCompletedDelegate(GetDModeParameterCompleted);
            InterfaceData IFData = (InterfaceData)Data;

            CommunicationPrinter comm = new CommunicationPrinter(MainForm, "DModeGetParamTitle");
            if (!comm.OpenProcess(IFData, false, false, 5))
            {
                return;
            }
            comm.ClearSerialReciveData();
            string sData = comm.GetZModeSystemParameterData("DModeParameter");
            comm.UpProgressPercent(40);
            if (!comm.CheckCancel())
            {
                return;
            }
            bool fResult = !String.IsNullOrEmpty(sData);
            comm.CloseProcess(false, true, false, fResult, 5, false, "EndMessage");
            if (!fResult)
            {
                return;
            }
            if (sData.IndexOf("NO FILE") >= 0)
            {
                MessageBox.Show(sData, MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (sData.StartsWith("DPARAM.TXT"))
            {
                sData = sData.Substring(Math.Min(sData.Length, 11));
            }
            MainForm.Invoke(function, new object[] { sData });
        }

        /// <summary>
        /// 取得したパラメータを画面に設定する
        /// </summary>
        private void GetDModeParameterCompleted(string sData)
        {
            List<string> Lines = new List<string>(sData.Split(new string[] { "\r\n" }, StringSplitOptions.None));
            List<List<string>> FileData = DModeFileCtrl.DModeImportData(Lines, MainForm.AppConfig.DModeFileFormat);
            if (FileData != null)
            {
                DModeFileData = FileData;
                SetItemImportData("");
            }
        }

        /// <summary>
        /// ファイル名表示
        /// </summary>
        private void SetDModeFileName(string FileName)
        {
            DModeParamFileName = FileName;
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle("DModeFilename1");
            if (Item != null)
            {
                ((TextBox)Item.ItemControl).Text = DModeParamFileName;
            }
        }
    }
}
