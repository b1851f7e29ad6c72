/*
 * Connects the E-Mode tab of the main form to EModeFileCtrl: it holds the saved settings as
 * EModeFileData and shows the current file name in a text box. Import first offers to save unsaved
 * changes, resets the controls with DefaultAllItem, and then pushes file rows into the controls.
 * Export rebuilds EModeFileData from the controls and writes it. Unsaved changes are found by
 * comparing EModeFileData with a fresh copy built from the controls. A device response tagged
 * EPARAM.TXT goes through the same import path as a file, and CreateEModeDLData produces the
 * matching send text.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

namespace BCP_Setting_Tool.EMode
{
    //=========================
    // ＥＭｏｄｅビュー
    //=========================
    public class EModeView
    {
        #region ローカル変数

        //==========
        // 構成変数
        //==========
        private Form1 MainForm;

        //================
        // ローカル変数
        //================
        private string EModeParamFileName    = "";

        /// <summary>
        /// Rows of [name, value] last imported, exported or rebuilt; SaveConfigrationDefault treats
        /// them as the saved state to compare the controls against.
        /// </summary>
        public  List<List<string>> EModeFileData       = new List<List<string>>();      // E-Mode ファイルデータ

        #endregion


        #region メソッド


        //=========================
        // Ｅ－Ｍｏｄｅビューコンストラクタ
        // 
        // [Input]  
        //     form        : メインフォーム情報
        //     
        // [Output]
        //
        //  <返却値>
        //     なし
        //     
        //=========================
        public EModeView(Form1 form) {
            MainForm = form;
        }

        //=========================
        // Ｅ－Ｍｏｄｅパラメータインポート処理
        // 
        // [Input]  
        //     なし
        //     
        // [Output]
        //
        //  <返却値>
        //     なし
        //     
        //=========================
        public void OnEModeParameterImport() {

            // Lets the user save or discard unsaved changes first; false (Cancel, or a cancelled
            // export dialog) stops the import.
            if (!SaveConfigrationDefault()) {
                return;
            }

            OpenFileDialog Dialog   = new OpenFileDialog();
            Dialog.AddExtension     = false;
            Dialog.AutoUpgradeEnabled = true;
            Dialog.CheckFileExists  = true;
            Dialog.CheckPathExists  = true;
            Dialog.Filter           = MainForm.AppConfig.GetFileFilter("EModeParameterR");
            Dialog.Multiselect      = false;

            if (Dialog.ShowDialog() == DialogResult.OK)
            {
                List<List<string>> eFileData = EModeFileCtrl.EModeImportFile(Dialog.FileName, MainForm.AppConfig.EModeFileFormat);
                // A file refused by EModeImportFile (null) leaves EModeFileData and the controls
                // as they were.
                if ((eFileData != null) && (eFileData.Count != 0) ) {
                    EModeFileData   = eFileData;

                    SetItemImportData(Dialog.FileName);
                }
            }
            Dialog.Dispose();
        }

        public void SetItemImportData(string FileName) {

            //===============================
            // ファイル情報により各項目設定
            //===============================
            DefaultAllItem();

            // DefaultAllItem runs first so that items without a row keep defaults instead of
            // earlier values. The file name is shown only on success; on failure some controls may
            // already hold file values.
            if (EModeFileCtrl.EModeGetFileItemData(MainForm.AppConfig.EModeFileFormat, EModeFileData, MainForm))
            {
                SetEModeFileName(FileName);
            }
        }

        //=========================
        // Ｅ－Ｍｏｄｅパラメータエクスポート処理
        // 
        // [Input]  
        //     なし    
        //     
        // [Output]
        //
        //  <返却値>
        //     true               : 保存した
        //     false              : 保存しない
        //     
        //=========================
        public bool OnEModeParameterExport() {

            SaveFileDialog Dialog   = new SaveFileDialog();
            Dialog.AddExtension     = false;
            Dialog.AutoUpgradeEnabled = true;
            Dialog.CheckFileExists  = false;
            Dialog.CheckPathExists  = true;
            Dialog.Filter           = MainForm.AppConfig.GetFileFilter("EModeParameterW");

            if (Dialog.ShowDialog() == DialogResult.OK)
            {
                // Refreshes EModeFileData from the controls, so afterwards it matches the screen
                // and SaveConfigrationDefault finds no difference.
                CreateEModeFileData(true);

                if (EModeFileData.Count != 0) {
                    EModeFileCtrl.EModeExportFile(Dialog.FileName, EModeFileData);
                }

                SetEModeFileName(Dialog.FileName);
                Dialog.Dispose();
                return true;
            }
            Dialog.Dispose();
            return false;
        }



        //=========================
        // EMode読み込み
        // 
        // [Input]  
        //     sData     : 応答データ
        //     
        // [Output]
        //
        //  <返却値>
        //     なし
        //     
        //=========================
        private void GetEModeParameterCompleted(string sData)
        {
            // The response must start with the EPARAM.TXT tag. The text after the first 11
            // characters (the tag plus one separator) is split into lines on CRLF. A shorter
            // response is ignored.
            if (sData.Length < 11 || sData.Substring(0, 10) != "EPARAM.TXT")
            {
                return;
            }

            string[] delimiter  = new string[] { "\r\n" };
            // CRLF splitting keeps empty parts: text "A\r\n1\r\n" left after the first 11
            // characters gives "A", "1" and "", and EModeImportData pairs only the first two into
            // one row.
            string[] arrText    = sData.Substring(11).Split(delimiter, System.StringSplitOptions.None);
            List<string> Parameter  = new List<string>();
            Parameter.AddRange(arrText);

            // Null when there are fewer than two rows or the first two names do not match the
            // format.
            EModeFileData           = EModeFileCtrl.EModeImportData(Parameter, MainForm.AppConfig.EModeFileFormat);

            SetItemImportData("");
        }



        //=========================
        // 全アイテム初期化
        // 
        // [Input]  
        //     なし
        //     
        // [Output]
        //
        //  <返却値>
        //     なし
        //     
        //=========================
        public void InitAllItem() {

            ViewData vData = MainForm.GetViewData();
            // The confirmation text is formatted with the active tab's caption; only Yes resets
            // anything.
            if (MessageBox.Show(string.Format(MainForm.AppConfig.GetDispMessage("ZModeResetViewMessage"), MainForm.TabList[MainForm.ActiveTab].SelectedTab.Text), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                MainForm.ViewPanelCtrl.SetDefaultViewAllItem(vData);
                SetEModeFileName("");
                // Rebuilds the saved state from the reset controls, so no unsaved change is
                // reported right after a reset.
                CreateEModeFileData(true);
            }
        }

        //=========================
        // 全アイテム初期化
        // 
        // [Input]  
        //     なし
        //     
        // [Output]
        //
        //  <返却値>
        //     なし
        //     
        //=========================
        private void DefaultAllItem() {

            //==================================
            // ユニット初期化（cm or inch）
            //==================================
            ItemData Unit = MainForm.AppConfig.GetItemDataByTitle("E-MODE_UnitType");
            int iUnit;
            // Remembers whether the unit combo is at index 1; a missing unit item counts as 0,
            // which also keeps the restore below from touching a null item.
            if ((Unit == null) || (((ComboBox)Unit.ItemControl).SelectedIndex != 1))
            {
                iUnit = 0;
            }
            else
            {
                iUnit = 1;
            }

            ViewData vData = MainForm.AppConfig.GetViewDataByName("EModeInitialValue");

            MainForm.ViewPanelCtrl.SetDefaultViewAllItem(vData);


            // Runs after the defaults are set and before the unit selection is put back.
            UnitConversion.ChangeUnitCreateCommand(vData);

            // Puts the unit selection back at index 1 if it was there before the reset.
            if (iUnit != 0)
            {
                ((ComboBox)Unit.ItemControl).SelectedIndex = 1;
            }
        }

        //=========================
        // リードデータ作成
        // 
        // [Input]  
        //     なし
        //     
        // [Output]
        //
        //  <返却値>
        //     なし
        //     
        //=========================
        public void CreateEModeFileData(bool fInitialSet) {

            // With fInitialSet false this only makes sure a skeleton exists and keeps the current
            // values; with true it refills values from the controls and, on failure, falls back to
            // a skeleton with empty values.
            if (EModeFileData.Count == 0)
            {
                EModeFileData   = EModeFileCtrl.EModeCreateFileData(MainForm.AppConfig.EModeFileFormat);
            }
            if (EModeFileData.Count != 0)
            {
                if ((fInitialSet) && (!EModeFileCtrl.EModeSetFileItemData(MainForm.AppConfig.EModeFileFormat, EModeFileData, MainForm)))
                {
                    EModeFileData   = EModeFileCtrl.EModeCreateFileData(MainForm.AppConfig.EModeFileFormat);
                }
            }
        }

        //=========================
        // リードデータ作成(EMode設定データ以外はファクトリ値を引用)
        // 
        // [Input]  
        //     なし
        //     
        // [Output]
        //
        //  <返却値>
        //     List<List<string>>：正常データ(List<string, string>)
        //     
        //=========================
        public List<List<string>> CreateWorkEModeFileData() {
            // This is a separate working copy. EModeFileData is not modified, which lets callers
            // compare the two.
            // Starts from empty values so only what the controls supply is filled in.
            List<List<string>> FileData = EModeFileCtrl.EModeCreateFileData(MainForm.AppConfig.EModeFileFormat);
            // A failed fill gives a skeleton with empty values instead of partly filled rows.
            if (FileData.Count != 0)
            {
                if (!EModeFileCtrl.EModeSetFileItemData(MainForm.AppConfig.EModeFileFormat, FileData, MainForm))
                {
                    FileData = EModeFileCtrl.EModeCreateFileData(MainForm.AppConfig.EModeFileFormat);
                }
            }
            return  FileData;
        }



        //=========================
        // ファイル名セット
        // 
        // [Input]  
        //     FileName        : 要求ファイル名
        //     
        // [Output]
        //
        //  <返却値>
        //     なし
        //     
        //=========================
        private void SetEModeFileName(string FileName)
        {
            // Also shown in the EModeFilename1 text box; an empty name clears it.
            EModeParamFileName = FileName;
            ((TextBox)MainForm.AppConfig.GetItemDataByTitle("EModeFilename1").ItemControl).Text = EModeParamFileName;
        }

       

        //=========================
        // EMODE送信データ作成
        // 
        // [Input]  
        //     なし
        //     
        // [Output]
        //
        //  <返却値>
        //    string          : EMODE送信データ
        //    
        //=========================
        public string CreateEModeDLData() {
            List<List<string>> LoadData = CreateWorkEModeFileData();
            string SendData = "";

            // Each name and value is followed by CRLF, so rows [A, 1] and [B, 2] become
            // "A\r\n1\r\nB\r\n2\r\n", the line layout GetEModeParameterCompleted reads after its
            // tag.
            foreach(List<string> DataList  in LoadData) {
                SendData    = SendData + DataList[0] + "\r\n";
                SendData    = SendData + DataList[1] + "\r\n";
            }
            
            return  SendData;
        }



        //=========================
        // 現状データ保存確認＋保存処理
        // 
        // [Input]  
        //     なし
        //     
        // [Output]
        //
        //  <返却値>
        //    true            : 終了要求
        //    false           : 終了しない
        //=========================
        public bool SaveConfigrationDefault() {

            List<List<string>> WorkData = CreateWorkEModeFileData();

            // 同じ場合は保存確認しない
            for ( int i=0; i<EModeFileData.Count; i++) {

                // Values are compared by row position, and the first difference triggers the
                // prompt; with no difference, or an empty EModeFileData, true is returned without
                // asking.
                if (EModeFileData[i][1] != WorkData[i][1]) {

                    DialogResult result = MessageBox.Show(MainForm.AppConfig.GetDispMessage("EModeDefaultSaveMessage"), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                    // Yes exports and returns its result (false if that dialog is cancelled), No
                    // discards changes and returns true, and Cancel returns false.
                    if (result == DialogResult.Yes) {
                        return OnEModeParameterExport();
                    } else if (result == DialogResult.Cancel) {
                        return false;
                    } else {
                        return true;
                    }
                }
            }
            return true;
        }
        #endregion

    }
}
