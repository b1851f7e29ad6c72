/*
 * Links the emulation settings on screen to the printer, and keeps a baseline of the S-mode
 * command text so unsaved edits can be detected. EmulationDownload or EmulationGetParamStart asks
 * the user how to proceed. It then writes ProcessType, StartUpEnabled, EmuStartMode and, for
 * downloads, DownloadData into MainForm.SModeParamView. DownloadThread or GetParamThread reads
 * those fields, mostly from its own instance, so it takes effect as chosen only when run on that
 * same object. Each thread opens the interface, stops emulation, enters setting mode, sends or
 * fetches the parameter block, optionally switches the printer's emulation, and closes. Fetched
 * text reaches the controls through MainForm.Invoke.
 */
using BCP_Setting_Tool.Communication;
using BCP_Setting_Tool.DMode;
using BCP_Setting_Tool.EMode;
using BCP_Setting_Tool.IMode;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using XML_Editor;

namespace BCP_Setting_Tool.Emulation
{
    /// <summary>
    /// Emulation画面を管理するクラス
    /// </summary>
    public class EmulationView
    {
        private Form1 MainForm;                                 // Mainフォーム
        /// <summary>
        /// Baseline command text. SaveConfigrationDefault compares it with a freshly built command
        /// to tell whether the S-mode screen has unsaved changes. It is replaced by
        /// CreateDefaultSetting, by a successful export and by an accepted import.
        /// </summary>
        private string DefaultSetting = "";                     // 起動時点でのSモードパラメータ
        /// <summary>
        /// Path of the last exported or accepted imported file, mirrored into the SModeFilename1
        /// text box.
        /// </summary>
        private string SModeParamFileName = "";                 // Sモードパラメータのファイル名
        /// <summary>
        /// Auto1 and Auto2 make ChangeEmulationMode send an auto-emulation command before the PDL
        /// setting command, and NotStart means no switch is wanted.
        /// </summary>
        public EmulationStartMode EmuStartMode = EmulationStartMode.NotStart;

        // Zモードパラメータの所得／設定用 --------------------
        public bool StartUpEnabled;                             // true:Emulation開始
        public byte[] ReadBuffer;                               // 受信データバッファ
        public int ProcessType = -1;						    // 処理種別 -1:none 0:System 1:Default 2：D 3：S 4：E 5：I
        /// <summary>
        /// Command text prepared by EmulationDownload for the chosen type. EmulationDownloadProc
        /// sends it behind a header that carries its character count.
        /// </summary>
        public string DownloadData = "";                        // ダウンロード対象コマンドデータ
        /// <summary>
        /// Set by EmulationGetParam only when the printer answers with non-empty text.
        /// GetParamThread reports the literal NOFILE as a message instead of applying it.
        /// </summary>
        public string ResponseData = "";                        // 受信データ
        //-------------------------------------------------------

        /// <summary>
        /// EmulationViewのコンストラクタ
        /// </summary>
        /// <param name="form">mainフォーム</param>
        public EmulationView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// 現在の入力データからSモード設定用コマンドデータを作成。初期値として保存
        /// </summary>
        public void CreateDefaultSetting()
        {
            SModeCommand Command = new SModeCommand();
            // Built from the current controls, so the baseline matches whatever is on screen at
            // the moment of the call.
            DefaultSetting = Command.CreateCommand(MainForm.AppConfig.SModeParam, MainForm);
        }

        /// <summary>
        /// Sモード設定取得時処理 GetSModeParameter
        /// </summary>
        /// <param name="sData">レスポンスデータ</param>
        public delegate void GetSModeParameterCompletedDelegate(string sData);
        public void DispGetParameter(string sData)
        {
            SModeCommand Command = new SModeCommand();
            // DefaultSetting is not touched here, unlike in import. Values fetched from the
            // printer that differ from the baseline therefore count as unsaved and trigger the
            // save prompt later.
            Command.DivedResponsData(sData, MainForm.AppConfig.SModeParam, MainForm);
        }

        // Zモードパラメータ取得  -----------------------------
        public delegate void GetZModeParamCompletedDelegate(string sData, int Type);
        public void ZDispGetParameter(string sData, int Type)
        {
            // Type is 0 for the system set or 1 for the default set, so the Z-mode view knows
            // which parameters the text holds.
            MainForm.ZModeParamView.ZModeParamView.SetPrinterGetParameter(sData, Type);
        }
        //-------------------------------------------------------

        /// <summary>
        /// 全アイテムの初期化
        /// </summary>
        public void InitAllItem()
        {
            ViewData data = MainForm.GetViewData();
            // The view data is captured before asking, and the active tab's title fills the
            // placeholder in the confirmation text.
            string message = string.Format(MainForm.AppConfig.GetDispMessage("ZModeResetViewMessage"), MainForm.TabList[MainForm.ActiveTab].SelectedTab.Text);
            if (MessageBox.Show(message, MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                MainForm.ViewPanelCtrl.SetDefaultViewAllItem(data);
                // Taking the baseline after the reset keeps the reset values from counting as
                // unsaved changes.
                CreateDefaultSetting();
            }
        }

        /// <summary>
        /// Sモードパラメータのエクスポート
        /// </summary>
        public bool SModeParameterExport(Form1 form)
        {
            // Returns true only when a file was chosen and written. A cancelled dialog or any
            // write exception returns false, and no message is shown.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.AddExtension = false;
            saveFileDialog.AutoUpgradeEnabled = true;
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.Filter = MainForm.AppConfig.GetFileFilter("SModeParameterW");
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Sモードパラメータの最新状態を取得
                SModeCommand Command = new SModeCommand();
                // The command text comes from the form argument, while the file filter and the
                // baseline belong to this view. SaveConfigrationDefault passes MainForm here.
                string str = Command.CreateCommand(form.AppConfig.SModeParam, form);

                try
                {
                    Encoding enc = Encoding.GetEncoding("Shift_JIS");
                    // Shift_JIS is used for both export and import. Passing false for append
                    // replaces the content of an existing file.
                    using (StreamWriter sw = new StreamWriter(saveFileDialog.FileName, false, enc))
                    {
                        sw.Write(str);
                    }
                    // The written text becomes the baseline, so the screen is unchanged from the
                    // file right after a successful save.
                    DefaultSetting = str;
                    SetSModeFileName(saveFileDialog.FileName);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Sモードパラメータのインポート
        /// </summary>
        public void SModeParameterImport()
        {
            // 現在の設定値の保存確認
            if (!SaveConfigrationDefault())
            {
                // Cancelling the save prompt, or a save that fails or is cancelled, stops the
                // import before any file is chosen.
                return;
            }
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.AddExtension = false;
            openFileDialog.AutoUpgradeEnabled = true;
            // The import dialog only accepts an existing file and a single selection.
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Filter = MainForm.AppConfig.GetFileFilter("SModeParameterR");
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            try
            {
                string str;
                Encoding enc = Encoding.GetEncoding("Shift_JIS");
                using (StreamReader sr = new StreamReader(openFileDialog.FileName, enc))
                {
                    str = sr.ReadToEnd();
                }
                // A read error or parse exception is shown below, and the baseline stays unchanged.
                if (str == null)
                {
                    return;
                }
                // ファイルの内容を画面に反映
                SModeCommand Command = new SModeCommand();
                // DivedResponsData fills the screen from the text. Only when it returns true does
                // the text become the new baseline and the file name get shown.
                if (Command.DivedResponsData(str, MainForm.AppConfig.SModeParam, MainForm))
                {
                    DefaultSetting = str;
                    SetSModeFileName(openFileDialog.FileName);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("FileOpenErrorMessage"), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// デフォルトデータの保存時サブルーチン
        /// </summary>
        /// <returns>変更が面更新の場合はtrue / 保存に失敗した場合はfalse　</returns>
        public bool SaveConfigrationDefault()
        {
            // 設定値が変更されているか確認
            SModeCommand Command = new SModeCommand();
            string data = Command.CreateCommand(MainForm.AppConfig.SModeParam, MainForm);
            // Only a difference from the baseline prompts. Yes saves through the export dialog and
            // returns that result, No returns true without saving, and Cancel returns false.
            if (data != DefaultSetting)
            {
                DialogResult Ret = MessageBox.Show(MainForm.AppConfig.GetDispMessage("SModeDefaultSaveMessage"), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                if (Ret == DialogResult.Yes)
                {
                    // 保存が成功したらtrue
                    return SModeParameterExport(MainForm);
                }
                if (Ret == DialogResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sモードファイル名の更新
        /// </summary>
        private void SetSModeFileName(string FileName)
        {
            // The item titled SModeFilename1 must exist and hold a TextBox, because its control is
            // cast directly.
            SModeParamFileName = FileName;
            ((TextBox)MainForm.AppConfig.GetItemDataByTitle("SModeFilename1").ItemControl).Text = SModeParamFileName;
        }

        /// <summary>
        /// Emulation時パラメータ設定処理
        /// </summary>
        /// <param name="Type">処理種別 0:System 1:Default 2:D 3:S 4:E 5:I</param>
        /// <param name="Emulation">設定対象エミュレーション</param>
        /// <returns>Cancel以外はTrue</returns>
        public bool EmulationDownload(int Type, string Emulation)
        {
            // Update all data
            EmulationStartDlg EmuDlg = null;
            DialogResult result;
            // Without auto switching, a Yes/No/Cancel box decides: Yes downloads and then starts
            // the emulation, and No only downloads. With auto switching, EmulationStartDlg,
            // created with true as its flag, supplies the start mode.
            if (!IsEmulationAuto(Emulation))
            {
                string title = MainForm.AppConfig.GetDispMessage("ZModeParamDownloadDlgTitle");
                string message = MainForm.AppConfig.GetDispMessage("ZModeDownloadStartMessage");
                result = MessageBox.Show(message, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            }
            else
            {
                EmuDlg = new EmulationStartDlg(MainForm, true, Emulation);
                result = EmuDlg.ShowDialog();
            }

            // Cancel from either path returns false before any shared field is changed.
            if (result != DialogResult.Cancel)
            {
                // 対象エミュレーションのデータをバッファにセット
                switch (Type)
                {
                    // Each case asks its own view for the data. A Type outside 0 to 5 matches no
                    // case and leaves DownloadData holding its previous content.
                    case 5:
                        MainForm.SModeParamView.DownloadData = MainForm.IModeParamView.CreateIModeDLData();
                        break;
                    case 4:
                        MainForm.SModeParamView.DownloadData = MainForm.EModeParamView.CreateEModeDLData();
                        break;
                    case 2:
                        MainForm.SModeParamView.DownloadData = MainForm.DModeParamView.CreateDModeDLData();
                        break;
                    case 3:
                        {
                            // Type 3 sends the same text that CreateDefaultSetting would store
                            // from the current S-mode controls.
                            SModeCommand Command = new SModeCommand();
                            MainForm.SModeParamView.DownloadData = Command.CreateCommand(MainForm.AppConfig.SModeParam, MainForm);
                        }
                        break;
                    case 0:
                        MainForm.SModeParamView.DownloadData = MainForm.ZModeParamView.ZModeParamView.GetDownloadCommand(0);
                        break;
                    case 1:
                        MainForm.SModeParamView.DownloadData = MainForm.ZModeParamView.ZModeParamView.GetDownloadCommand(1);
                        break;
                }

                // The same auto check chooses which answer sets the start mode. In the auto branch
                // EmuDlg is the dialog shown above, so its StartMode can be read.
                if (!IsEmulationAuto(Emulation))
                {
                    MainForm.SModeParamView.StartUpEnabled = (result == DialogResult.Yes);
                    MainForm.SModeParamView.EmuStartMode = (result == DialogResult.Yes) ? EmulationStartMode.Normal : EmulationStartMode.NotStart;
                }
                else
                {
                    MainForm.SModeParamView.EmuStartMode = EmuDlg.StartMode;
                    // Any start mode other than NotStart turns on the emulation switch after the
                    // transfer.
                    MainForm.SModeParamView.StartUpEnabled = (EmuDlg.StartMode == EmulationStartMode.NotStart) ? false : true;
                }
                // The threads use ProcessType to pick the progress title, the messages, the
                // command and the target emulation.
                MainForm.SModeParamView.ProcessType = Type;
                return true;
            }
            return false;
        }

        /// <summary>
        /// PDL自動切り替えの設定値取得
        /// </summary>
        /// <param name="EmulationMode">設定対象モード名</param>
        /// <returns>True:自動</returns>
        private bool IsEmulationAuto(string EmulationMode)
        {
            // Auto switching needs both the global EmulationAuto option and a true entry for this
            // emulation. A missing entry gives false.
            if (!MainForm.AppConfig.Option.EmulationAuto)
            {
                return false;
            }
            bool enable;
            // Only the first five characters of the mode name form the lookup key, so the name
            // must be at least five characters long.
            if (MainForm.AppConfig.Option.Emulations.TryGetValue(EmulationMode.Substring(0,5), out enable))
            {
                if (enable)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Emulation時パラメータ取得処理
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="Emulation"></param>
        /// <returns></returns>
        public bool EmulationGetParamStart(int Type, string Emulation)
        {
            // This is the same choice as in EmulationDownload, but no data is prepared. Yes
            // fetches and then switches to the emulation, No only fetches, and Cancel returns
            // false.
            if (!IsEmulationAuto(Emulation))
            {
                // 「通信先プリンタをZPLに変更しますか？」
                string title = MainForm.AppConfig.GetDispMessage("ZModeParamGetDlgTitle");
                string message = MainForm.AppConfig.GetDispMessage("ZModeParamGetDlgStartUpZMode");
                DialogResult result = MessageBox.Show(message, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result != DialogResult.Cancel)
                {
                    MainForm.SModeParamView.StartUpEnabled = (result == DialogResult.Yes);
                    MainForm.SModeParamView.ProcessType = Type;
                    MainForm.SModeParamView.EmuStartMode = (result == DialogResult.Yes) ? EmulationStartMode.Normal : EmulationStartMode.NotStart;
                    return true;
                }
            }
            else
            { 
                // Passes false where EmulationDownload passes true, so the dialog is opened for a
                // fetch.
                EmulationStartDlg EmuDlg = new EmulationStartDlg(MainForm, false, Emulation);
                if (EmuDlg.ShowDialog() != DialogResult.Cancel)
                {
                    MainForm.SModeParamView.EmuStartMode = EmuDlg.StartMode;
                    MainForm.SModeParamView.StartUpEnabled = (EmuDlg.StartMode == EmulationStartMode.NotStart) ? false : true;
                    MainForm.SModeParamView.ProcessType = Type;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 各Emulationパラメータ設定スレッド　DOWNLOAD
        /// </summary>
        /// <param name="Data">ドライバー情報</param>
        public void DownloadThread(Object Data)
        {
            MainForm.WaitCommDlgActive();
            // 画面のタイトル取得
            string strTitle = "";
            // ProcessType selects the message key used as the title of the communication. Any
            // other value leaves the key empty.
            switch (ProcessType)
            {
                case 5: // I
                    strTitle = "IModeSetParamTitle";
                    break;
                case 4: // E
                    strTitle = "EModeSetParamTitle";
                    break;
                case 2: // D
                    strTitle = "DModeSetParamTitle";
                    break;
                case 3: // S
                    strTitle = "SModeSetParamTitle";
                    break;
                case 0: // Z-system
                    strTitle = "ZModeSetSystemParamTitle";
                    break;
                case 1: // Z-default
                    strTitle = "ZModeSetDefaultParamTitle";
                    break;
            }
            // Data must be an InterfaceData, because the cast throws otherwise.
            InterfaceData IFData = (InterfaceData)Data;

            // 通信クラスのインスタンス作成（Emulation）
            CommunicationPrinter Communication = new CommunicationPrinter(MainForm, strTitle);

            // まずIIDLEを無効に
            if (!DisableEmulation(Communication, IFData)) { return; }
            // Reached only after the interface opened and emulation was stopped. Each later
            // failure in this method calls ErrorCancelPostProcese before leaving.
            Communication.UpProgressPercent(10);

            // 設定モードに変更
            CommunicationPrinter.ZSSResponseData ZResponseData = null;
            if (!Communication.SetSettingMode(ref ZResponseData))
            {
                Communication.ErrorCancelPostProcese(false);
                return;
            }
            Communication.UpProgressPercent(10);

            // Stays false for a ProcessType outside 0 to 5. Nothing is then sent, no switch is
            // made, and false is passed to CloseProcess.
            bool bRedyConfig = false;
            switch (ProcessType)
            {
                case 0: // Zモード：System
                case 1: // Zモード：Default
                case 2: // Dモード
                case 3: // Sモード
                case 4: // Eモード
                case 5: // Iモード
                    // 対象Emulation処理を設定
                    bRedyConfig = EmulationDownloadProc(Communication);
                    break;
            }
            Communication.UpProgressPercent(70);

            // Emurationへの切替
            if (bRedyConfig && MainForm.SModeParamView.StartUpEnabled)
            {
                // The switch runs only after a successful transfer and when StartUpEnabled is set.
                // Its result replaces the transfer result.
                bRedyConfig = ChangeEmulationMode(Communication);
            }

            // Unlike the earlier failures, a failed transfer or switch still ends through
            // CloseProcess, with the outcome passed as bRedyConfig.
            Communication.CloseProcess(true, false, false, bRedyConfig, 10, false, "EndMessage");
        }

        /// <summary>
        /// 各Emulationパラメータ設定スレッド　UPLOAD
        /// </summary>
        /// <param name="Data">ドライバー情報</param>
        public void GetParamThread(Object Data)
        {
            // The completion handlers are wrapped in delegates so that MainForm.Invoke can run
            // them on the form's thread after the connection is closed.
            GetSModeParameterCompletedDelegate Sfunction = new GetSModeParameterCompletedDelegate(DispGetParameter);
            GetZModeParamCompletedDelegate Zfunction = new GetZModeParamCompletedDelegate(ZDispGetParameter);
            DMode.GetDModeParameterCompletedDelegate Dfunction = new DMode.GetDModeParameterCompletedDelegate(GetDModeParameterCompleted);
            BCP_Setting_Tool.EMode.GetEModeParameterCompletedDelegate Efunction = new BCP_Setting_Tool.EMode.GetEModeParameterCompletedDelegate(GetEModeParameterCompleted);
            BCP_Setting_Tool.IMode.GetIModeParameterCompletedDelegate Ifunction = new BCP_Setting_Tool.IMode.GetIModeParameterCompletedDelegate(GetIModeParameterCompleted);
            MainForm.WaitCommDlgActive();

            InterfaceData IFData = (InterfaceData)Data;
            // 画面のタイトル取得
            string strTitle = "";
            switch (ProcessType)
            {
                case 5: // I
                    strTitle = "IModeGetParamTitle";
                    break;
                case 4: // E
                    strTitle = "EModeGetParamTitle";
                    break;
                case 2: // D
                    strTitle = "DModeGetParamTitle";
                    break;
                case 3: // S
                    strTitle = "SModeGetParamTitle";
                    break;
                case 0: // Z-system
                    strTitle = "ZModeGetSystemParamTitle";
                    break;
                case 1: // Z-default
                    strTitle = "ZModeGetDefaultParamTitle";
                    break;
            }
            // 通信クラスのインスタンス作成（Emulation）
            CommunicationPrinter Communication = new CommunicationPrinter(MainForm, strTitle);

            // IDLE無効化
            if (!DisableEmulation(Communication, IFData)) { return; }
            Communication.UpProgressPercent(10);

            // 設定モードに変更
            CommunicationPrinter.ZSSResponseData ZResponseData = null;
            if (!Communication.SetSettingMode(ref ZResponseData))
            {
                Communication.ErrorCancelPostProcese(false);
                return;
            }
            Communication.UpProgressPercent(20);

            // Emulation情報の取得
            bool bRedyConfig = EmulationGetParam(Communication);
            // 取得できたら、Emulationへの切替
            if (bRedyConfig)
            {
                // This progress step and the switch are reached only when the printer returned
                // non-empty text.
                Communication.UpProgressPercent(60);
                if (MainForm.SModeParamView.StartUpEnabled)
                {
                    bRedyConfig = ChangeEmulationMode(Communication);
                }
                else
                {
                    // When no switch was chosen, the thread pauses three seconds instead before
                    // closing.
                    Thread.Sleep(3000);
                }
            }
            // A failed fetch or switch takes the error path, so nothing is applied to the screen.
            if (!bRedyConfig)
            {
                Communication.ErrorCancelPostProcese(false);
                return;
            }

            // 通信終了
            Communication.UpProgressPercent(10);
            // The second flag is true exactly when no emulation switch was requested.
            Communication.CloseProcess(true, !MainForm.SModeParamView.StartUpEnabled, false, true, 10, false, "EndMessage");

            // 取得結果の画面への反映
            if (ResponseData == "NOFILE")
            {
                // The literal NOFILE from the printer is reported rather than parsed.
                MessageBox.Show("NO FILE", MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else if (ResponseData != "")
            {
                // ProcessType picks the handler. Types 0 and 1 both go to the Z-mode view,
                // together with the type so it knows which set was read.
                switch (ProcessType)
                {
                    case 5: // I
                        MainForm.Invoke(Ifunction, new object[] { ResponseData });
                        break;
                    case 4: // E
                        MainForm.Invoke(Efunction, new object[] { ResponseData });
                        break;
                    case 2: // D
                        MainForm.Invoke(Dfunction, new object[] { ResponseData });
                        break;
                    case 3: // S
                        MainForm.Invoke(Sfunction, new object[] { ResponseData });
                        break;
                    case 0: // Z-system
                    case 1: // Z-default
                        MainForm.Invoke(Zfunction, new object[] { ResponseData, ProcessType });
                        break;
                }
            }
        }

        /// <summary>
        /// ダウンロードしたDモードパラメータの取得
        /// </summary>
        /// <param name="sData">応答データ</param>
        private void GetDModeParameterCompleted(string sData)
        {
            string[] delimiter = { "\r\n" };
            // Splitting on CRLF keeps empty entries, so blank lines reach the importer in their
            // original positions.
            string[] values = sData.Split(delimiter, StringSplitOptions.None);
            // 変換処理追加 ファイル情報を入力値に変換
            List<string> list = new List<string>();
            list.AddRange(values);
            // The D-mode format definition drives the conversion. The converted data replaces the
            // view's file data before SetItemImportData is called with an empty string.
            MainForm.DModeParamView.DModeFileData = BCP_Setting_Tool.DMode.DModeFileCtrl.DModeImportData(list, MainForm.AppConfig.DModeFileFormat);
            MainForm.DModeParamView.SetItemImportData("");
        }

        /// <summary>
        /// ダウンロードしたEモードパラメータの取得
        /// </summary>
        /// <param name="sData">応答データ</param>
        private void GetEModeParameterCompleted(string sData)
        {
            string[] delimiter = { "\r\n" };
            string[] values = sData.Split(delimiter, StringSplitOptions.None);
            // 変換処理追加 ファイル情報を入力値に変換
            List<string> list = new List<string>();
            list.AddRange(values);
            // Same steps as the D-mode handler, using the E-mode view and its format definition.
            MainForm.EModeParamView.EModeFileData = BCP_Setting_Tool.EMode.EModeFileCtrl.EModeImportData(list, MainForm.AppConfig.EModeFileFormat);
            MainForm.EModeParamView.SetItemImportData("");
        }

        /// <summary>
        /// ダウンロードしたIモードパラメータの取得
        /// </summary>
        /// <param name="sData">応答データ</param>
        private void GetIModeParameterCompleted(string sData)
        {
            string[] delimiter = { "\r\n" };
            string[] values = sData.Split(delimiter, StringSplitOptions.None);
            // 変換処理追加 ファイル情報を入力値に変換
            List<string> list = new List<string>();
            list.AddRange(values);
            // Same steps as the D-mode handler, using the I-mode view and its format definition.
            MainForm.IModeParamView.IModeFileData = BCP_Setting_Tool.IMode.IModeFileCtrl.IModeImportData(list, MainForm.AppConfig.IModeFileFormat);
            MainForm.IModeParamView.SetItemImportData("");
        }

        /// <summary>
        /// Emulationモード変更
        /// </summary>
        /// <param name="CommPrinter">通信クラス</param>
        private bool ChangeEmulationMode(CommunicationPrinter CommPrinter)
        {
            // Stays None for a ProcessType outside 0 to 5.
            NewEmulationMode mode = NewEmulationMode.None;
            switch (ProcessType)
            {
                case 5: // I
                    mode = NewEmulationMode.I_MODE;
                    break;
                case 4: // E
                    mode = NewEmulationMode.E_MODE;
                    break;
                case 2: // D
                    mode = NewEmulationMode.D_MODE;
                    break;
                case 3: // S
                    mode = NewEmulationMode.S_MODE;
                    break;
                case 0: // Z-system
                case 1: // Z-default
                    mode = NewEmulationMode.Z_MODE;
                    break;
            }
            // Auto1 or Auto2 replaces the mode chosen from the type. An auto-emulation command
            // built from an empty list is sent first, and if it fails the PDL command is not sent.
            if (EmuStartMode == EmulationStartMode.Auto1 || EmuStartMode == EmulationStartMode.Auto2)
            {
                mode = (EmuStartMode == EmulationStartMode.Auto1) ? NewEmulationMode.Auto1 : NewEmulationMode.Auto2;
                if (!CommPrinter.SendAndReceiveResponse(MainForm.ParameterView.CreateAutoEmulationCommand(new List<string>()), 1000, 1000, false))
                {
                    return false;
                }
            }
            // The result of sending the PDL setting command is the result of the switch.
            return CommPrinter.SendAndReceiveResponse(MainForm.ParameterView.CreatePDLSettingCommand(mode), 1000, 1000, false);
        }

        // Emulation パラメータ設定 -----------------------------

        /// <summary>
        /// Emulaationパラメータダウンロード
        /// </summary>
        /// <param name="CommPrinter">通信クラス</param>
        private bool EmulationDownloadProc(CommunicationPrinter CommPrinter)
        {
            // 機種情報表示
            CommAddMessage Message = new CommAddMessage(MainForm.CommDlg.SetMessage);
            string sMessage = "";
            switch (ProcessType)
            {
                case 5: // I
                    sMessage = "IModeInitDataDLMessage";
                    break;
                case 4: // E
                    sMessage = "EModeInitDataDLMessage";
                    break;
                case 2: // D
                    sMessage = "DModeInitDataDLMessage";
                    break;
                case 3: // S
                    sMessage = "SModeInitDataDLMessage";
                    break;
                case 0: // Z-system
                    sMessage = "ZModeSystemParamDLMessage";
                    break;
                case 1: // Z-default
                    sMessage = "ZModeInitDataDLMessage";
                    break;
            }
            // The message key is resolved with this connection's title ID and shown beside the
            // interface name and device name.
            string sConnectMessage = MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID, sMessage);
            MainForm.CommDlg.Invoke(Message, new object[] { CommPrinter.IFData.Name, CommPrinter.IFData.DeviceName, sConnectMessage });

            // ISetter を転送（controlcode付きのコマンド文字列を起こしてから通信）
            byte[] tData = Utility.SetCommandData(MainForm.ParameterView.CreateEmulationDLCommand(ProcessType, this.DownloadData.Length) + this.DownloadData, MainForm.AppConfig.Option.ControlCode);

            // The header from CreateEmulationDLCommand carries ProcessType and the character count
            // of DownloadData, and the data itself follows it. The control-code option is applied
            // while the bytes are built. Both timeouts are 10000, ten times the 1000 used for the
            // mode switch.
            return CommPrinter.SendAndReceiveResponse(tData, 10000, 10000, false); // 完了まで待つ必要あり
        }
 
        /// <summary>
        /// Emulation用パラメータの取得
        /// </summary>
        /// <param name="CommPrinter">通信クラス</param>
        private bool EmulationGetParam(CommunicationPrinter CommPrinter)
        {
            // 機種情報表示
            CommAddMessage Message = new CommAddMessage(MainForm.CommDlg.SetMessage);
            string sMessage = MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID, " , ", MainForm.AppConfig.GetDispMessage(CommPrinter.TitleID));
            MainForm.CommDlg.Invoke(Message, new object[] { CommPrinter.IFData.Name, CommPrinter.IFData.DeviceName, sMessage });

            // パラメータダウンロード
            string AnswerData = CommPrinter.EmulationGetResponseData(ProcessType, MainForm.ParameterView.CreateEmulationGetCommand(ProcessType), 1000, 30000);
            // A null or empty answer counts as failure and leaves ResponseData as it was.
            if (AnswerData == null || AnswerData == "")
            {
                return false;
            }
            ResponseData = AnswerData;
            return true;
        }

        /// <summary>
        /// Idle停止処理
        /// </summary>
        /// <param name="CommPrinter">通信クラス</param>
        private bool DisableEmulation(CommunicationPrinter CommPrinter, InterfaceData IFData)
        {
            // If the interface does not open, false is returned without ErrorCancelPostProcese,
            // unlike the two failures below.
            if (!CommPrinter.OpenProcess(IFData, false, false, 0))
            {
                return false;
            }

            // 機種情報表示(emulation disable)
            CommAddMessage Message = new CommAddMessage(MainForm.CommDlg.SetMessage);
            string sMessage = MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID, "", MainForm.AppConfig.GetDispMessage("DisableEmulation"));
            MainForm.CommDlg.Invoke(Message, new object[] { IFData.Name, IFData.DeviceName, sMessage });

            // Emuration Stop
            if (!CommPrinter.ChangeTPCLMode())
            {
                CommPrinter.ErrorCancelPostProcese(false);
                return false;
            }
            // After the switch to TPCL mode, the printer must also pass this idle check before the
            // caller enters setting mode.
            if (!CommPrinter.IsPrinterIdolSerialRecovery())
            {
                CommPrinter.ErrorCancelPostProcese(false);
                return false;
            }
            return true;
        }
    }
}
