/*
 * Forwards ZMode commands from the form to one ZModeParameterSetting instance, which holds the
 * parameter and initial-value state, and adds guards before some of the calls. Imports run only
 * when the matching unsaved-changes dialog returns true. Exporting and downloading the initial
 * values run only when the response-data input check passes. Resetting a view by name picks the
 * font table, system parameter or generic default reset path. It then clears the matching file
 * name and retakes the matching kept input values.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BCP_Setting_Tool.ZMode
{
    public class ZModeView
    {
        private Form1 MainForm;
		public ZModeParameterSetting ZModeParamView { get; set; }



		public ZModeView(Form1 form)
		{
			ZModeParamView = new ZModeParameterSetting(form);
			this.MainForm = form;
		}

        /// <summary>
        /// Zモード システムパラメータインポート
        /// </summary>
        public void OnZModeParamImport()
        {
			// SaveConfigrationSysParam returns false when the user backs out of handling unsaved
			// system parameters, and the import is then skipped.
			if(ZModeParamView.SaveConfigrationSysParam())
			{
				ZModeParamView.OnZModeParamImport();
			}
        }
        /// <summary>
        /// Zモード システムパラメータエキスポート
        /// </summary>
        public void OnZModeParamExport()
        {
			ZModeParamView.OnZModeParamExport();
        }
        /// <summary>
        /// Zモード 初期値＆テーブルインポート
        /// </summary>
        public void OnZModeDefaultImport()
        {
			if(ZModeParamView.SaveConfigrationDefault())
			{
				ZModeParamView.OnZModeDefaultImport();
			}
        }
        /// <summary>
        /// Zモード 初期値＆テーブルエキスポート
        /// </summary>
        public void OnZModeDefaultExport()
        {
			// Exporting the initial values stops when the response data input check fails;
			// DownloadZModeDefaultParameter uses the same gate.
			if(!CheckInputResponseDataInput())
			{
				return;
			}
			ZModeParamView.OnZModeDefaultExport();
        }

        /// <summary>
        /// Zモード システムパラメータ ダウンロードプロトコルデータ作成
        /// </summary>
        public bool DownloadZModeParameter()
        {
			return ZModeParamView.DownloadZModeParameter();
        }

        /// <summary>
        /// Zモード 初期値＆テーブル ダウンロードプロトコルデータ作成
        /// </summary>
        public bool DownloadZModeDefaultParameter()
        {
			if(!CheckInputResponseDataInput())
			{
				return false;
			}
			return ZModeParamView.DownloadZModeDefaultParameter();
        }
        /// <summary>
        /// Zモード システムパラメータ データ読込
        /// </summary>
        public void GetZModeParameterThread(object Data)
        {
			ZModeParamView.GetZModeParameterThread(Data);
        }
        /// <summary>
        /// Zモード 初期値＆テーブル データ読込
        /// </summary>
        public void GetZModeDefaultParameterThread(object Data)
        {
			ZModeParamView.GetZModeDefaultParameterThread(Data);
        }

		public void InitializeZModeDefaultView()
		{
			ZModeParamView.InitializeZModeDefaultView();
		}

        /// <summary>
        /// View単位の値を初期値に戻す
        /// </summary>
        public void InitAllItem(string viewname)
        {
			// The view is looked up by the given name rather than taken from the active tab, but
			// the confirmation text still shows the selected tab's caption.
			ViewData workViewData = MainForm.AppConfig.GetViewDataByName(viewname);
            if (MessageBox.Show(string.Format(MainForm.AppConfig.GetDispMessage("ZModeResetViewMessage"), MainForm.TabList[MainForm.ActiveTab].SelectedTab.Text),
                MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
				// The font table is rebuilt by InitializeFontView instead of the generic default
				// reset. It counts as initial-value data, so the default file name is cleared and
				// the default values are kept again.
				if(viewname == "ZModeFontTable")
				{
					ZModeParamView.InitializeFontView(MainForm.AppConfig);
					ZModeParamView.DisplayFilename(ZModeParamView.ZModeDefaultParamViewData,"");
					SetKeepDefaultData();
				}
				else
				{
					MainForm.ViewPanelCtrl.SetDefaultViewAllItem(workViewData);
					// The system parameter view goes with the parameter file name and kept
					// parameter data; every other view goes with the initial-value file name and
					// kept default data.
					if(viewname == "ZModeSystemParameter")
					{
						ZModeParamView.DisplayFilename(ZModeParamView.ZModeParamViewData,"");
						SetKeepParameterData();
					}
					else
					{
						ZModeParamView.DisplayFilename(ZModeParamView.ZModeDefaultParamViewData,"");
						SetKeepDefaultData();
					}
				}
            }
        }
        /// <summary>
        /// 全ViewのItemを初期値に戻す
        /// </summary>
        public void InitialDefaultViewAllTab()
        {
            // Each of the four views is reset only if the configuration defines it. Unlike
            // InitAllItem, no confirmation is shown, no file name is cleared and no kept data is
            // retaken.
            ViewData workViewData;
            // ActiveTabはイベントによって変更されているため
            workViewData = MainForm.AppConfig.GetViewDataByName("ZModeInitialValue");
            if (workViewData != null)
            {
                MainForm.ViewPanelCtrl.SetDefaultViewAllItem(workViewData);
            }
            workViewData = MainForm.AppConfig.GetViewDataByName("ZModeFontTable");
            if (workViewData != null)
            {
				ZModeParamView.InitializeFontView(MainForm.AppConfig);
            }
            workViewData = MainForm.AppConfig.GetViewDataByName("ZModeDriveMapping");
            if (workViewData != null)
            {
                MainForm.ViewPanelCtrl.SetDefaultViewAllItem(workViewData);
            }
            workViewData = MainForm.AppConfig.GetViewDataByName("ZModeResponseCommand");
            if (workViewData != null)
            {
                MainForm.ViewPanelCtrl.SetDefaultViewAllItem(workViewData);
            }
        }
		/// <summary>
		/// Zモード応答データ入力チェック
		/// </summary>
		public bool CheckInputResponseDataInput()
		{
			// The result comes straight from ZModeParameterSetting and acts as the gate for both
			// default export and default download.
			return ZModeParamView.CheckInputResponseDataInput();
		}

		/// <summary>
		/// 読込時入力値を保持
		/// </summary>
		public void SetKeepParameterData()
		{
			ZModeParamView.SetKeepParameterData();
		}
		/// <summary>
		/// 読込時入力値を保持
		/// </summary>
		public void SetKeepDefaultData()
		{
			ZModeParamView.SetKeepDefaultData();
		}
		/// <summary>
		/// Zモードシステムパラメータ上書き保存ダイアログ
		/// </summary>
		public bool SaveConfigrationSysParam()
		{
			return ZModeParamView.SaveConfigrationSysParam();
		}
		/// <summary>
		/// Zモード初期値＆テーブル上書き保存ダイアログ
		/// </summary>
		public bool SaveConfigrationDefault()
		{
			return ZModeParamView.SaveConfigrationDefault();
		}

    }
}
