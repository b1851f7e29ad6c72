/*
 * Keeps an IMode parameter table in memory as rows of strings and moves it between files, the
 * form's controls and a download text. Import first offers to save unsaved edits. It then reads a
 * file, resets the screen to the IModeInitialValue defaults and pushes the rows onto the controls.
 * Export pulls the controls back into the rows and writes them out. The stored rows are also the
 * baseline that SaveConfigrationDefault compares with the screen, so the import, reset and export
 * paths all refresh them. IModeFileCtrl does the reading, writing and row-to-control mapping,
 * using the format in AppConfig.IModeFileFormat.
 */
using System.Windows.Forms;
using System.Collections.Generic;

namespace BCP_Setting_Tool.IMode
{
    public class IModeParameter
    {
        public string FormatFileName = "";
    }
    public class IModeView
    {
        private Form1 MainForm;
        private string IModeParamFileName = "";
        /// <summary>
        /// Each row is one parameter: column 1 holds the value that SaveConfigrationDefault
        /// compares and that is sent as the second download line, and column 0 is sent first. An
        /// empty list means nothing has been loaded or built yet.
        /// </summary>
        public List<List<string>> IModeFileData = new List<List<string>>();

        public IModeView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// WAGUIMODEパラメータインポート
        /// </summary>
        public void OnIModeParameterImport()
        {
			// The import stops here if the user cancels the unsaved-changes prompt, or chooses to
			// save and then cancels the save dialog.
			if(!SaveConfigrationDefault())
			{
				return;
			}
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.AddExtension = false;
            dlg.AutoUpgradeEnabled = true;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Filter = MainForm.AppConfig.GetFileFilter("IModeParameterR");
            dlg.Multiselect = false;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                List<List<string>> _FileData = IModeFileCtrl.IModeImportFile(dlg.FileName, MainForm.AppConfig.IModeFileFormat);
                // A null or empty read result leaves the current rows and the screen as they were.
                if (_FileData != null && _FileData.Count != 0)
                {
                    IModeFileData = _FileData;
                    SetItemImportData(dlg.FileName);
                }
            }
        }
        /// <summary>
        /// WAGUIMODEパラメータ コンバータ
        /// </summary>
        /// <param name="FileName"></param>
        public void SetItemImportData(string FileName)
        {
            // すべてデフォルトセット
            DefaultAllItem();
            // Defaults are applied before the mapping, so it starts from the IModeInitialValue
            // values rather than the previous screen. The file name is shown only when mapping the
            // rows onto the controls succeeds.
            if (IModeFileCtrl.IModeGetFileItemData(MainForm.AppConfig.IModeFileFormat, IModeFileData, MainForm))
            {
                SetIModeFileName(FileName);
            }
        }
        /// <summary>
        /// WAGUIMODEパラメータ エキスポート
        /// </summary>
        public bool OnIModeParameterExport()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.AddExtension = false;
            dlg.AutoUpgradeEnabled = true;
            dlg.CheckFileExists = false;
            dlg.CheckPathExists = true;
            dlg.Filter = MainForm.AppConfig.GetFileFilter("IModeParameterW");
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Refreshes the stored rows from the screen, so afterwards the baseline matches
                // the screen and SaveConfigrationDefault no longer prompts.
                CreateIModeFileData(true);
                if (IModeFileData.Count != 0)
                {
                    IModeFileCtrl.IModeExportFile(dlg.FileName, IModeFileData);
                }
                // The file name is recorded even when no rows were written.
                SetIModeFileName(dlg.FileName);
                return true;
            }
            // Reached when the save dialog is cancelled; SaveConfigrationDefault passes this false
            // on, which aborts an import.
            return false;
        }
        /// <summary>
        /// 初期値ロード＆全項目再ロード
        /// </summary>
        public void InitAllItem()
        {
            ViewData workViewData = MainForm.GetViewData();
            if (MessageBox.Show(string.Format(MainForm.AppConfig.GetDispMessage("ZModeResetViewMessage"), MainForm.TabList[MainForm.ActiveTab].SelectedTab.Text),
                MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // Resets the view currently shown, then rebuilds the stored rows from the reset
                // screen so the reset is not later reported as an unsaved change.
                MainForm.ViewPanelCtrl.SetDefaultViewAllItem(workViewData);
                SetIModeFileName("");
                CreateIModeFileData(true);
            }
        }
        /// <summary>
        /// すべてデフォルトView
        /// </summary>
        private void DefaultAllItem()
        {
            MainForm.ViewPanelCtrl.SetDefaultViewAllItem(MainForm.AppConfig.GetViewDataByName("IModeInitialValue"));
        }
        /// <summary>
        /// IModeFileData作成
        /// </summary>
        public void CreateIModeFileData(bool fInitialSet)
        {
            // With no existing rows, a blank template is built from the configured format; when
            // fInitialSet is false, nothing else happens.
            if (IModeFileData.Count == 0)
            {
                IModeFileData = IModeFileCtrl.IModeCreateFileData(MainForm.AppConfig.IModeFileFormat);
            }
            if (IModeFileData.Count != 0)
            {
                if (fInitialSet && !IModeFileCtrl.IModeSetFileItemData(MainForm.AppConfig.IModeFileFormat, IModeFileData, MainForm))
                {
                    // If reading the controls into the rows fails, the rows are replaced by a
                    // fresh blank template.
                    IModeFileData = IModeFileCtrl.IModeCreateFileData(MainForm.AppConfig.IModeFileFormat);
                }
            }
        }
        /// <summary>
        /// IModeFileDataを画面より作成
        /// </summary>
        public List<List<string>> CreateWorkIModeFileData()
        {
            // Builds a separate list from the screen without touching IModeFileData, so it can be
            // compared or sent without moving the baseline.
            List<List<string>> FileData = IModeFileCtrl.IModeCreateFileData(MainForm.AppConfig.IModeFileFormat);
            if (FileData.Count != 0)
            {
                if (!IModeFileCtrl.IModeSetFileItemData(MainForm.AppConfig.IModeFileFormat, FileData, MainForm))
                {
                    FileData = IModeFileCtrl.IModeCreateFileData(MainForm.AppConfig.IModeFileFormat);
                }
            }
            return FileData;
        }
        /// <summary>
        /// IModeパラメータファイル名格納
        /// </summary>
        /// <param name="FileName"></param>
        private void SetIModeFileName(string FileName)
        {
            IModeParamFileName = FileName;
            ((TextBox)MainForm.AppConfig.GetItemDataByTitle("IModeFilename1").ItemControl).Text = IModeParamFileName;
        }

        /// <summary>
        /// ダウンロードプロトコルを新規作成
        /// </summary>
        public string CreateIModeDLData()
        {
            List<List<string>> FileData = CreateWorkIModeFileData();
            string DLData = "";
            foreach (List<string> line in FileData)
            {
                // Each row gives two CRLF-terminated lines, column 0 then column 1, so every row
                // needs at least two entries. For example, rows [A,1] and [B,2] yield A CRLF 1
                // CRLF B CRLF 2 CRLF.
                DLData += line[0] + "\r\n";
                DLData += line[1] + "\r\n";
            }
            return DLData;
        }

        /// <summary>
        /// デフォルトパラメータ確認
        /// </summary>
        public bool SaveConfigrationDefault()
        {
			List<List<string>> workIModeData = CreateWorkIModeFileData();
			// Walks the stored rows by index against the fresh screen copy and compares only
			// column 1, so both lists must follow the same format row order. With no stored rows
			// it returns true without asking.
			for (int i=0;i<IModeFileData.Count;i++)
			{
				// Only the first differing row triggers the prompt. Yes returns the export result,
				// Cancel returns false, and No returns true, discarding the edits.
				if(IModeFileData[i][1] != workIModeData[i][1])
				{
					DialogResult dr = MessageBox.Show(MainForm.AppConfig.GetDispMessage("IModeDefaultSaveMessage"), 
						MainForm.AppConfig.AppInfo.AppTitle,MessageBoxButtons.YesNoCancel,MessageBoxIcon.Warning);
					if(dr == DialogResult.Yes)
					{
						return OnIModeParameterExport();
					}
					else if(dr == DialogResult.Cancel)
					{
						return false;
					}
					return true;
				}
			}
            return true;
        }
    }
}
