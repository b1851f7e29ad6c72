/*
 * Backs the maintenance view of a printer setting form. It reads selections from the item controls
 * found through AppConfig, and shows a derived PC save area size. Set*Parameter methods copy combo
 * box choices into fields on the UI thread. The matching *Thread methods, each given an
 * InterfaceData boxed as object, later read those fields to open a CommunicationPrinter session,
 * check the printer mode, send a command, poll or wait, and close. So each Set*Parameter call, or
 * SelectLogFile for logs, must run before its thread starts. Fetched maintenance text goes back to
 * the UI thread through MainForm.Invoke into GetMaintenanceCompleted, which fills the text boxes
 * and enables export.
 */
using BaseFunction;
using FileManager;
using System;
using System.Text;
using System.Threading;
using XML_Editor;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「メンテナンス」ビュークラス
    /// </summary>
    public class MaintenanceView
    {
        #region タスク命令クラス用パラメータ
        #region メンテナンスタスク用
        /// <summary>
        /// Owning form, set once in the constructor; every method reaches AppConfig, ViewPanelCtrl,
        /// Invoke and WaitCommDlgActive through it.
        /// </summary>
        private Form1 MainForm;

        /// <summary>
        /// TTFArea, GaijiArea and BasicArea hold the iCode of the selected combo entries, captured
        /// by SetMemoryAllocateParameter and read later by MemoryAllocateThread.
        /// </summary>
        private int TTFArea;

        private int GaijiArea;

        private int BasicArea;

        /// <summary>
        /// Stays -1 when the form area item does not exist; SetMemoryAllocateParameter also resets
        /// it to -1 in that case, and the value goes to MemoryAllocateCommand as is.
        /// </summary>
        private int FormArea = -1;

        private int GraphicArea = -1;

        /// <summary>
        /// Set by SetMemoryFormatParameter; MemoryFormatThread copies it and may replace it with -1
        /// for receipt modes.
        /// </summary>
        private int FormatDrive;

        /// <summary>
        /// A negative value marks an encoded range that MemoryFormatThread decodes against the
        /// printer's current mode; non-negative values are sent unchanged.
        /// </summary>
        private int FormatRange;

        /// <summary>
        /// Counter type code for CounterClearCommand, filled by SetMaintenanceClearParameter.
        /// </summary>
        private int ClearCounterType;

        /// <summary>
        /// Destination code for ParameterClearCommand, filled by SetParamClearParameter.
        /// </summary>
        private int Destination;

        /// <summary>
        /// Target path for the binary log; empty until SelectLogFile succeeds, and GetLogThread
        /// writes to it.
        /// </summary>
        private string sLogFileName = "";
        /// <summary>
        /// Name of the command code looked up with GetCommandCode in GetLogThread; SetLogCommand
        /// can replace it.
        /// </summary>
        private string sLogCommand = "GetLogData";
        /// <summary>
        /// The defaults for iLengthOffset and LogLength match SetLogCommand's optional parameters,
        /// and both go to GetLogData.
        /// </summary>
        private int iLengthOffset = 27;
        /// <summary>
        /// Mode sent by ChangeCommandModeThread until SetCommandModeParameter replaces it from the
        /// combo box.
        /// </summary>
        private int CommandMode = 10;
        private int LogLength = 8;
        #endregion

        #endregion

        #region 公開メソッド

        #region コンストラクタ
        /// <summary>
		/// インスタンス初期化
		/// </summary>
        /// <param name="form">メニューフォーム</param>
		public MaintenanceView(Form1 form)
		{
            // Only stores the form; all other fields keep their declared defaults until a Set*
            // method runs.
            MainForm = form;
        }
        #endregion

        #region 状態保存処理
        /// <summary>
        /// 保存処理
        /// </summary>
        /// <returns></returns>
        public bool SaveMaintenanceInfo()
        {
            // Returns true whether the user saves or cancels the dialog.
            System.Windows.Forms.SaveFileDialog Dialog = new System.Windows.Forms.SaveFileDialog();
            Dialog.AddExtension = true;
            Dialog.AutoUpgradeEnabled = true;
            Dialog.DefaultExt = "TXT";
            Dialog.Filter = MainForm.AppConfig.GetFileFilter("MaintenanceInfoSave");
            Dialog.OverwritePrompt = true;

            if (Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // ASCII is used when the language is JPN or ENG, or when the printer name does not
                // begin with "B-EP"; only a B-EP printer with another language gets UTF-8.
                bool fAsciiMode = false;
                if ((MainForm.AppConfig.SelectLanguage == "JPN") ||
                    (MainForm.AppConfig.SelectLanguage == "ENG") ||
                    (MainForm.AppConfig.SelectPrinter.Substring(0, 4) != "B-EP"))
                {
                    fAsciiMode = true;
                }

                // Passing false for append means an existing file is replaced; the dialog has
                // already asked before overwriting.
                System.IO.StreamWriter Writer = new System.IO.StreamWriter(Dialog.FileName, false,
                    ((fAsciiMode == true) ? System.Text.Encoding.ASCII : System.Text.Encoding.UTF8));

                // The diagnostics block is written only when the view has that item; the two
                // leading line breaks and one trailing line break surround its text.
                ItemData DiagItem = MainForm.AppConfig.GetItemDataByTitle("DiagnosticsData");
                if (DiagItem != null)
                {
                    Writer.Write("\r\n\r\n");	// ※１行目は付加しないと壊れる
                    Writer.Write(((System.Windows.Forms.TextBox)DiagItem.ItemControl).Text);
                    Writer.Write("\r\n");
                }

                // The maintenance text follows right after the diagnostics block, with no trailing
                // line break of its own.
                ItemData MainteItem = MainForm.AppConfig.GetItemDataByTitle("MaintenanceData");
                Writer.Write(((System.Windows.Forms.TextBox)MainteItem.ItemControl).Text);

                // The file content is complete on disk only after Close flushes the writer.
                Writer.Close();
            }
            return true;
        }

        /// <summary>
        /// ログファイル名の取得
        /// </summary>
        /// <returns></returns>
        public bool SelectLogFile()
        {
            // On OK the chosen path is kept for GetLogThread and true is returned; on cancel the
            // earlier path stays and false is returned.
            System.Windows.Forms.SaveFileDialog Dialog = new System.Windows.Forms.SaveFileDialog();
            Dialog.AddExtension = true;
            Dialog.AutoUpgradeEnabled = true;
            Dialog.DefaultExt = "LOG";
            Dialog.Filter = MainForm.AppConfig.GetFileFilter("LogFile");
            Dialog.OverwritePrompt = true;

            if (Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sLogFileName = Dialog.FileName;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Logコマンドの設定
        /// </summary>
        /// <param name="CommandName"></param>
        /// <param name="LengthOffset"></param>
        /// <param name="Length"></param>
        public bool SetLogCommand(string CommandName, int LengthOffset=27, int Length=8)
        {
            // A null or empty name changes nothing and returns false. Otherwise all three fields
            // are replaced, so leaving out the optional arguments restores offset 27 and length 8.
            if (string.IsNullOrEmpty(CommandName)==false)
            {
                sLogCommand = CommandName;
                iLengthOffset = LengthOffset;
                LogLength = Length;

                return true;
            }

            return false;
        }
        #endregion

        #region 表示データ変更(選択,入力)処理
        /// <summary>
        /// 表示データ変更時（選択,入力）の処理
        /// </summary>
        public void SelChangeDispData()
        {
            // Any selection or input change in the view simply recomputes the displayed PC save
            // area.
            SetPCSaveSize();
        }
        #endregion

        #region 設定可能最大レシーブサイズ計算
        /// <summary>
        /// 設定可能最大レシーブサイズを計算しコントロールに表示
        /// </summary>
        public void SetPCSaveSize()
        {
            //  PCセーブエリアサイズ(ブロック数)初期化
            int iBlock = MainForm.AppConfig.MaintenanceNumBlock;

            //  ２バイト文字保存エリア用管理ブロック数の設定
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle("Ment2ByteChar");
            // When the two-byte character item exists, the total block count comes from its
            // selected entry's iCode instead of MaintenanceNumBlock.
            if (Item != null)
            {
                iBlock = Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode;
            }

            //  ＴＴＦ開始番号保存エリアのサイズ計算
            ItemData ComboMainteTTFArea = MainForm.AppConfig.GetItemDataByTitle("MainteTTFArea");

            //  外字開始番号保存エリアのサイズ計算
            ItemData ComboMainteGaijiArea = MainForm.AppConfig.GetItemDataByTitle("MainteGaijiArea");

            //  ＢＡＳＩＣメモリ開始番号保存エリアのサイズ計算
            ItemData ComboMainteBasicArea = MainForm.AppConfig.GetItemDataByTitle("MainteBasicArea");

            //  ＰＣセーブエリア（ＰＣ格納可能ブロック数）
            ItemData EditMaintePCSaveArea = MainForm.AppConfig.GetItemDataByTitle("MaintePCSaveArea");

            //  ＰＣバッチ命令開始番号保存エリアのサイズ計算
            ItemData ComboStartAllocate = MainForm.AppConfig.GetItemDataByTitle("StartAllocate");

            //  フォーム開始番号保存エリアのサイズ計算
            ItemData ComboMainteFormArea = MainForm.AppConfig.GetItemDataByTitle("MainteFormArea");

            //  グラフィック保存エリアのサイズ計算
            ItemData ComboMainteGraphicArea = MainForm.AppConfig.GetItemDataByTitle("MainteGraphicArea");

            ItemData CheckMainteRetainBasicArea = MainForm.AppConfig.GetItemDataByTitle("MainteRetainBasicArea");

            // With the retain checkbox checked, the basic area combo is cleared and disabled and
            // the PC save text is blanked. No block arithmetic is done in that case.
            if ((CheckMainteRetainBasicArea != null) && ((System.Windows.Forms.CheckBox)CheckMainteRetainBasicArea.ItemControl).Checked == true)
            {
                ((System.Windows.Forms.ComboBox)ComboMainteBasicArea.ItemControl).SelectedIndex = -1;
                ((System.Windows.Forms.ComboBox)ComboMainteBasicArea.ItemControl).Enabled = false;
                EditMaintePCSaveArea.ItemControl.Text = "";
            }
            else
            {
                // Each area is read from the display text at the combo's selected index; a missing
                // item leaves an empty string, which counts as zero blocks below.
                String TTF = string.Empty;
                if (ComboMainteTTFArea != null)
                {
                    TTF = (String)((System.Windows.Forms.ComboBox)ComboMainteTTFArea.ItemControl).Items[((System.Windows.Forms.ComboBox)ComboMainteTTFArea.ItemControl).SelectedIndex];
                }

                String Gaiji = string.Empty;
                if (ComboMainteGaijiArea != null)
                {
                    Gaiji = (String)((System.Windows.Forms.ComboBox)ComboMainteGaijiArea.ItemControl).Items[((System.Windows.Forms.ComboBox)ComboMainteGaijiArea.ItemControl).SelectedIndex];
                }

                String Basic = string.Empty;
                if (ComboMainteBasicArea != null)
                {
                    Basic = (String)((System.Windows.Forms.ComboBox)ComboMainteBasicArea.ItemControl).Items[((System.Windows.Forms.ComboBox)ComboMainteBasicArea.ItemControl).SelectedIndex];
                }

                String Form = string.Empty;
                if (ComboMainteFormArea != null)
                {
                    Form = (String)((System.Windows.Forms.ComboBox)ComboMainteFormArea.ItemControl).Items[((System.Windows.Forms.ComboBox)ComboMainteFormArea.ItemControl).SelectedIndex];
                }

                String Graphic = string.Empty;
                if (ComboMainteGraphicArea != null)
                {
                    Graphic = (String)((System.Windows.Forms.ComboBox)ComboMainteGraphicArea.ItemControl).Items[((System.Windows.Forms.ComboBox)ComboMainteGraphicArea.ItemControl).SelectedIndex];
                }

                int iTTF = 0;
                int iGaiji = 0;
                int iBasic = 0;
                int iForm = 0;
                int iGraphic = 0;

                if (TTF != string.Empty)
                {
                    // The first space-separated token is parsed as an integer and divided by
                    // MaintenanceBlockSize with integer division. For example, text beginning "512
                    // " with a block size of 64 gives 8 blocks, and 100 with 64 gives 1.
                    iTTF = int.Parse(TTF.Split(' ')[0]) / MainForm.AppConfig.MaintenanceBlockSize;
                }

                if (Gaiji != string.Empty)
                {
                    iGaiji = int.Parse(Gaiji.Split(' ')[0]) / MainForm.AppConfig.MaintenanceBlockSize;
                }

                if (Basic != string.Empty)
                {
                    iBasic = int.Parse(Basic.Split(' ')[0]) / MainForm.AppConfig.MaintenanceBlockSize;
                }

                if (Form != string.Empty)
                {
                    iForm = int.Parse(Form.Split(' ')[0]) / MainForm.AppConfig.MaintenanceBlockSize;
                }

                if (Graphic != string.Empty)
                {
                    iGraphic = int.Parse(Graphic.Split(' ')[0]) / MainForm.AppConfig.MaintenanceBlockSize;
                }

                // Remaining blocks are the total minus every area. For example, 40 total with TTF
                // 8, Gaiji 4 and the rest 0 gives 28.
                int iPcSvBlocks = iBlock - iTTF - iGaiji - iBasic - iForm - iGraphic;

                //  表示部更新
                EditMaintePCSaveArea.ItemControl.Text = string.Format("{0} KB ({1} {2})",
                    iPcSvBlocks * MainForm.AppConfig.MaintenanceBlockSize, iPcSvBlocks, MainForm.AppConfig.GetDispMessage("AllocateBlock"));
            }
        }
        #endregion

        #region メンテ情報タスク命令

        /// <summary>
        /// メンテ情報取得Threadキック
        /// </summary>
        /// <param name="Data">通信するインターフェイス（InterfaceData）</param>
        public void GetMaintenanceThread(object Data)
        {
            // Each thread entry first calls WaitCommDlgActive before it creates its printer
            // session.
            MainForm.WaitCommDlgActive();

            // The delegate lets the worker thread hand both strings to GetMaintenanceCompleted on
            // the form's thread.
            GetMaintCompletedDelegate Endprocess = new GetMaintCompletedDelegate(GetMaintenanceCompleted);
            // Data must be an InterfaceData; any other object makes this cast throw
            // InvalidCastException.
            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "GetMaintenanceTitle");

            // If opening fails the method just returns; no error post-processing is called here.
            if (CommPrinter.OpenProcess(CommInterface, MainForm.AppConfig.fSettingMode,
                                        MainForm.AppConfig.fIdolCheck, 5) == false)
            {
                return;
            }


            // The SYSTEM mode check is skipped when AppConfig is in setting mode.
            if (MainForm.AppConfig.fSettingMode == false)
            {
                if (CommPrinter.CheckCurrentPrintMode(PrintMode.SYSTEM) == false)
                {
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
            }

            //  プリンタ診断情報を取得する
            string sGetDiagData = CommPrinter.GetDiagAndMaintenanceData("GetDiagData");
            // The two 40-step increments together give the same 80 that the EP variant adds in one
            // call.
            CommPrinter.UpProgressPercent(40);

            //  キャンセル時の対応
            if (CommPrinter.CheckCancel() == false)
            {
                // On cancel the method returns at once, without closing or notifying the form.
                return;
            }

            //  メンテナンス情報を取得する
            string sGetMaintData = CommPrinter.GetDiagAndMaintenanceData("GetMaintenanceData");
            CommPrinter.UpProgressPercent(40);

            // The fetch aborts only when both reads fail; if one of them succeeds, that result
            // still reaches the form and the failed one is passed as null.
            if ((sGetDiagData == null) && (sGetMaintData == null))
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            //  通信クローズの実行
            CommPrinter.CloseProcess(MainForm.AppConfig.fSettingMode, true, false, true, 5,
                                        false, "EndMessage");

            //  呼び出し元へ終了の通知
            MainForm.Invoke(Endprocess, new object[] { sGetDiagData, sGetMaintData });

            return;
        }

        /// <summary>
        /// 2バイト文字保存エリア対応チェックボックスのチェック状態により
        /// 基本保存エリアのコンボボックスの有効、非有効を切り替える
        /// </summary>
        /// <param name="checkbox"></param>
        public void RetainBasicAreaCheck(System.Windows.Forms.CheckBox checkbox)
        {
            // 基本保存エリア
            ItemData ComboMainteBasicArea = MainForm.AppConfig.GetItemDataByTitle("MainteBasicArea");
            // Matches the checked branch of SetPCSaveSize. Unchecking re-enables the basic area
            // combo and lets ViewPanelCtrl reset its contents.
            if (ComboMainteBasicArea != null)
            {
                if (checkbox.Checked == true)
                {
                    ((System.Windows.Forms.ComboBox)ComboMainteBasicArea.ItemControl).SelectedIndex = -1;
                    ((System.Windows.Forms.ComboBox)ComboMainteBasicArea.ItemControl).Enabled = false;
                }
                else
                {
                    ((System.Windows.Forms.ComboBox)ComboMainteBasicArea.ItemControl).Enabled = true;
                    MainForm.ViewPanelCtrl.ItemCtrlInitializeComboBox(ComboMainteBasicArea);
                }
            }
        }


        /// <summary>
        /// メンテ情報取得Threadキック
        /// </summary>
        /// <param name="Data">通信するインターフェイス（InterfaceData）</param>
        public void GetMaintenanceEPThread(object Data)
        {
            // EP-series variant: it reads one Z-mode system parameter set instead of separate
            // diagnostics and maintenance data, so it passes null for diagnostics and leaves that
            // text box untouched.
            MainForm.WaitCommDlgActive();

            GetMaintCompletedDelegate Endprocess = new GetMaintCompletedDelegate(GetMaintenanceCompleted);
            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "GetMaintenanceTitle");

            if (CommPrinter.OpenProcess(CommInterface, MainForm.AppConfig.fSettingMode,
                                        MainForm.AppConfig.fIdolCheck, 5) == false)
            {
                return;
            }


            if (MainForm.AppConfig.fSettingMode == false)
            {
                if (CommPrinter.CheckCurrentPrintMode(PrintMode.SYSTEM) == false)
                {
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
            }

            //  メンテナンス情報を取得する
            string sGetMaintData = CommPrinter.GetZModeSystemParameterData("MaintenanceInfoEP");
            CommPrinter.UpProgressPercent(80);

            // A null reply is the only failure check before conversion; the reply is otherwise
            // trusted to have enough fields for ConvertMainteDispMessage.
            if (sGetMaintData == null)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            //  表示データに合わせた文字列に変更する
            string sConvertData = ConvertMainteDispMessage(CommPrinter, sGetMaintData);

            //  通信クローズの実行
            CommPrinter.CloseProcess(MainForm.AppConfig.fSettingMode, true, false, true, 5,
                                        false, "EndMessage");

            //  呼び出し元へ終了の通知
            MainForm.Invoke(Endprocess, new object[] { null, sConvertData });

            return;
        }

        /// <summary>
        /// メンテナンスデータのEPシリーズでの文字列への変換
        /// </summary>
        /// <param name="sGetData"></param>
        private string ConvertMainteDispMessage(CommunicationPrinter CommPrinter, string sGetData)
        {
            // Ten spaces, used as the pad source for right-aligning numeric fields to width 10.
            string sSpace = "          ";

            string sDispFormat = MainForm.AppConfig.GetDispMessage("MaintenanceInfoFormat");
            // The reply is split into fields, which are then edited in place and used as the
            // format arguments.
            string[] sValue = CommPrinter.GetReceiveParameter(sGetData);

            // Every field before index JM_OSI is an integer scaled by 1/1000 and shown with three
            // decimals, left-padded to 10 characters. For example, "12345" becomes "12.345", then
            // "    12.345". Text already 10 or more long is left as is.
            for (int i = 0; i < (int)MaintenanceEP.JM_OSI; i++)
            {
                sValue[i] = (int.Parse(sValue[i]) / 1000.0 ).ToString("F3");
                if (sValue[i].Length < 10)
                {
                    sValue[i] = sSpace.Substring(0, 10 - sValue[i].Length) + sValue[i];
                }
            }

            // 言語の変換 0: 日本語 1:英語
            sValue[(int)MaintenanceEP.Language] = (sValue[(int)MaintenanceEP.Language] == "0") ? "JA" : "QM";

            // The MaintenanceInfoFormat message must not use a placeholder index beyond the field
            // count, or string.Format throws FormatException.
            return string.Format(sDispFormat, sValue);
        }

        /// <summary>
        /// メンテ情報取得完了時の処理
        /// </summary>
        /// <param name="DiagData">診断情報</param>
        /// <param name="MaintenanceData">メンテナンス情報</param>
        private void GetMaintenanceCompleted(string DiagData, string MaintenanceData)
        {
            // Runs on the UI thread through Invoke. A null DiagData leaves the diagnostics box as
            // it was, which is how the EP path keeps it unchanged.
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle("DiagnosticsData");
            if ((Item != null) && (DiagData != null))
            {
                ((System.Windows.Forms.TextBox)Item.ItemControl).Text = DiagData;
            }

            Item = MainForm.AppConfig.GetItemDataByTitle("MaintenanceData");
            ((System.Windows.Forms.TextBox)Item.ItemControl).Text = MaintenanceData;

            //  保存ボタンを有効にする
            Item = MainForm.AppConfig.GetItemDataByTitle("MaintenanceInfoExport");
            ((System.Windows.Forms.Button)Item.ItemControl).Enabled = true;
        }

        #endregion

        #region メモリ割り当てタスク命令

        /// <summary>
        /// メモリ割り当てパラメータ取得
        /// </summary>
        public void SetMemoryAllocateParameter()
        {
            // A missing TTF, Gaiji or Basic item keeps that field's previous value, while a
            // missing form or graphic item sets it to -1.
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle("MainteTTFArea");
            if (Item != null)
            {
                TTFArea = Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode;
            }

            Item = MainForm.AppConfig.GetItemDataByTitle("MainteGaijiArea");
            if (Item != null)
            {
                GaijiArea = Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode;
            }

            Item = MainForm.AppConfig.GetItemDataByTitle("MainteBasicArea");
            if (Item != null)
            {
                ItemData CheckItem = MainForm.AppConfig.GetItemDataByTitle("MainteRetainBasicArea");
                if ((CheckItem != null) && ((System.Windows.Forms.CheckBox)CheckItem.ItemControl).Checked == true)
                {
                    // With the retain checkbox checked, a fixed 170 is used no matter what the
                    // combo shows, since SetPCSaveSize clears that combo in this state.
                    BasicArea = 170;
                }
                else
                {
                    BasicArea = Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode;
                }
            }

            Item = MainForm.AppConfig.GetItemDataByTitle("MainteFormArea");
            FormArea = (Item != null) ? Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode : -1;

            Item = MainForm.AppConfig.GetItemDataByTitle("MainteGraphicArea");
            GraphicArea = (Item != null) ? Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode : -1;
        }

        /// <summary>
        /// メモリ割り当てThreadキック
        /// </summary>
        public void MemoryAllocateThread(object Data)
        {
            // Sends the area values stored by SetMemoryAllocateParameter, so that method has to
            // run on the UI thread before this thread starts.
            MainForm.WaitCommDlgActive();

            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "MemoryAllocateTitle");

            // This overload is called with the interface alone, unlike the maintenance fetch,
            // which also passes the setting mode and idle check flags.
            if (CommPrinter.OpenProcess(CommInterface) == false)
            {
                return;
            }

            // Allocation is allowed only when the printer reports one of the TPCL_ALL modes.
            if (CommPrinter.CheckCurrentPrintMode(PrintMode.TPCL_ALL) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            //  実行コマンド
            if (CommPrinter.Send(CommPrinter.MemoryAllocateCommand(TTFArea, GaijiArea, BasicArea, FormArea, GraphicArea)) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(10);

            //  プリンタ情報の取得を要求する
            string sInfomation = "00";

            //	割り当て開始
            sInfomation = CommPrinter.WaitStartAllocate();

            //	待機中かコマンド待機中以外なら終了
            if ((sInfomation != "55") && (sInfomation != "02"))
            {
                if (sInfomation == "06")
                {
                    CommPrinter.ErrorMessage = MainForm.AppConfig.GetDispMessage("AllocateBlockOver");
                }
                else
                {
                    CommPrinter.ErrorMessage = string.Format(MainForm.AppConfig.GetDispMessage("PrinterErrorMessage"), sInfomation);
                }
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            //  メモリー割り当て待
            for (int i = 0; i < CommPrinter.ALLOCATE_WAIT_COUNT; i++)
            {
                //  キャンセル時の対応
                if (CommPrinter.CheckCancel() == false)
                {
                    return;
                }

                // Sleeping before each poll gives the printer time between status requests; cancel
                // is checked before each sleep.
                Thread.Sleep(500);

                if (CommPrinter.IsPrinterIdol(out sInfomation) == true)
                {
                    break;
                }

                //  エラーの場合は、中断へ
                if ((sInfomation != "55") && (sInfomation != "02"))
                {
                    CommPrinter.ErrorMessage = string.Format(MainForm.AppConfig.GetDispMessage("PrinterErrorMessage"), sInfomation);
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }

                //  待機を継続する場合は、プログレスバーを進める
                CommPrinter.UpProgressPercent(1);
            }

            CommPrinter.CloseProcess();

            return;
        }
        #endregion

        #region メモリフォーマットタスク命令

        /// <summary>
        /// メモリフォーマットThreadキック
        /// </summary>
        /// <param name="Data"></param>
        public void MemoryFormatThread(object Data)
        {
            MainForm.WaitCommDlgActive();

            //  フォーマットパラメータ取得
            int iFormat = FormatRange;
            int iDrive = FormatDrive;

            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "MemoryFormatTitle");

            if (CommPrinter.OpenProcess(CommInterface) == false)
            {
                return;
            }

            PrintMode iCurrentMode;
            // The out overload also reports the current mode, which drives the decoding below;
            // TPCL_ALL, RECEIPT and RECEIPT1 are accepted.
            if (CommPrinter.CheckCurrentPrintMode(PrintMode.TPCL_ALL | PrintMode.RECEIPT | PrintMode.RECEIPT1, out iCurrentMode, false) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            //  エラーチェック
            if (iFormat < 0)
            {
                bool bFormatOK = true;

                iFormat = -iFormat;

                // For the FILE interface the printer is not queried, so the mode is inferred from
                // the value: below 200 and not 112 counts as TPCL or label mode, anything else as
                // receipt mode.
                if (CommInterface.Name == "FILE")
                {
                    iCurrentMode = (iFormat < 200) && (iFormat != 112) ?
                                                   PrintMode.TPCL | PrintMode.TPCL1 | PrintMode.LABEL : PrintMode.RECEIPT | PrintMode.RECEIPT1;
                }
                // TPCL and label bits are tested first, so a mode with both kinds of bits set is
                // decoded as TPCL. There, 112 gives 12.
                if (((int)iCurrentMode & ((int)PrintMode.TPCL | (int)PrintMode.TPCL1 | (int)PrintMode.LABEL)) > 0)
                {
                    if (iFormat < 200)
                    {
                        iFormat -= 100;
                    }
                    else
                    {
                        bFormatOK = false;
                    }
                }
                else if (((int)iCurrentMode & ((int)PrintMode.RECEIPT | (int)PrintMode.RECEIPT1)) > 0)
                {
                    // Receipt formats send drive -1 instead of the selected drive.
                    iDrive = -1;

                    //  １１２は２１１に置換えておく
                    if (iFormat == 112)
                    {
                        // After this substitution, 112 in receipt mode ends up as 11.
                        iFormat = 211;
                    }

                    if (iFormat < 200)
                    {
                        bFormatOK = false;
                    }
                    else
                    {
                        iFormat -= 200;
                    }
                }
                else
                {
                    // A mode with none of the tested bits cannot be decoded, so it is rejected.
                    bFormatOK = false;
                }

                if (bFormatOK == false)
                {
                    // Every rejected combination ends with the same ModeErrorMessage and an error
                    // close.
                    CommPrinter.ErrorMessage = MainForm.AppConfig.GetDispMessage("ModeErrorMessage");
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
            }

            //  実行コマンド
            if (CommPrinter.Send(CommPrinter.MemoryFormatCommand(iDrive, iFormat)) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(10);

            //  プリンタ情報（フォーマットがアイドルに戻るまでの時間が不明なため、途中、アイドル中でも待機）の取得を要求する
            System.Threading.Thread.Sleep(500);

            // Up to 10 checks 100 ms apart, leaving as soon as IsPrinterIdol returns false. After
            // about one second it moves on either way.
            for (int i = 0; i < 10; i++)
            {
                //	メモリフォーマット命令待機中ならループ中止
                if (CommPrinter.IsPrinterIdol() == false)
                {
                    break;
                }

                System.Threading.Thread.Sleep(100);
            }

            //  メモリーフォーマット待
            for (int i = 0; i < 70; i++)
            {
                //  キャンセル時の対応
                if (CommPrinter.CheckCancel() == false)
                {
                    return;
                }

                System.Threading.Thread.Sleep(500);

                if (CommPrinter.IsPrinterIdol() == true)
                {
                    break;
                }

                //  待機を継続する場合は、プログレスバーを進める
                CommPrinter.UpProgressPercent(1);
            }

            CommPrinter.CloseProcess();

            return;
        }
        /// <summary>
        /// メモリーフォーマットパラメータ取得
        /// </summary>
        public void SetMemoryFormatParameter()
        {
            // Both values are the iCode of the selected entry; FormatRange may be negative, which
            // MemoryFormatThread decodes.
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle("FormatDrive");
            FormatDrive = Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode;

            Item = MainForm.AppConfig.GetItemDataByTitle("FormatRange");
            FormatRange = Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode;
        }

        #endregion

        #region パラメーターのクリアタスク命令
        /// <summary>
        /// カウンタークリアThreadキック
        /// </summary>
        public void MaintenanceClearThread(object Data)
        {
            // Sends CounterClearCommand with the type stored by SetMaintenanceClearParameter, then
            // waits for one reply through ReceiveResponse. Progress moves 10 after sending and 70
            // after the reply.
            MainForm.WaitCommDlgActive();

            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "MaintenanceClearTitle");

            if (CommPrinter.OpenProcess(CommInterface, MainForm.AppConfig.fSettingMode, MainForm.AppConfig.fIdolCheck, 5) == false)
            {
                return;
            }

            if (MainForm.AppConfig.fSettingMode == false)
            {
                if (CommPrinter.CheckCurrentPrintMode(PrintMode.SYSTEM) == false)
                {
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
            }

            //  クリア要求データ送信
            //  実行コマンド
            if (CommPrinter.Send(CommPrinter.CounterClearCommand(ClearCounterType)) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(10);

            //  キャンセル時の対応
            if (CommPrinter.CheckCancel() == false)
            {
                return;
            }

            // A missing or failed reply is handled as an error after the clear command has already
            // been sent.
            if (CommPrinter.ReceiveResponse() == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(70);

            //  通信クローズの実行
            CommPrinter.CloseProcess(MainForm.AppConfig.fSettingMode, false, false, true, 5,
                                        false, "EndMessage");

            return;
        }

        /// <summary>
        /// カウンタークリアパラメータ取得
        /// </summary>
        public void SetMaintenanceClearParameter()
        {
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle("ClearCounter");
            ClearCounterType = Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode;
        }

        /// <summary>
        /// Fパラメータクリアパラメータ取得
        /// </summary>
        public void SetParamClearParameter()
        {
            // 設置国、言語切替の取得
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle(MainForm.AppConfig.GetViewDataByName("MaintenanceSetting").Title, "Destination");
            Destination = Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode;
        }
        #endregion

        #region コマンドモード変更

        /// <summary>
        /// コマンドモード変更パラメータ取得
        /// </summary>
        public void SetCommandModeParameter()
        {
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle("MaintCommandMode");
            // Replaces the default mode of 10 that ChangeCommandModeThread would otherwise send.
            CommandMode = Item.selectItem[((System.Windows.Forms.ComboBox)Item.ItemControl).SelectedIndex].iCode;
        }

        #endregion

        #region パラメータデータ初期化タスク命令
        /// <summary>
        /// パラメータクリアThreadキック
        /// </summary>
        public void ParameterClearThread(object Data)
        {
            // Same open, check, send, reply and close sequence as MaintenanceClearThread, but it
            // sends ParameterClearCommand with the Destination stored by SetParamClearParameter.
            MainForm.WaitCommDlgActive();

            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "ParameterClearTitle");

            if (CommPrinter.OpenProcess(CommInterface, MainForm.AppConfig.fSettingMode, MainForm.AppConfig.fIdolCheck, 5) == false)
            {
                return;
            }

            if (MainForm.AppConfig.fSettingMode == false)
            {
                if (CommPrinter.CheckCurrentPrintMode(PrintMode.SYSTEM) == false)
                {
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
            }

            //  クリア要求データ送信
            //  実行コマンド
            if (CommPrinter.Send(CommPrinter.ParameterClearCommand(Destination)) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(10);

            //  キャンセル時の対応
            if (CommPrinter.CheckCancel() == false)
            {
                return;
            }

            if (CommPrinter.ReceiveResponse() == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(70);

            //  通信クローズの実行
            CommPrinter.CloseProcess(MainForm.AppConfig.fSettingMode, false, false, true, 5,
                                        false, "EndMessage");

            return;
        }
        #endregion

        #region ヘッドチェックタスク命令

        /// <summary>
        /// ヘッドチェックThreadキック
        /// </summary>
        public void HeadCheckThread(object Data)
        {
            // Needs a TPCL_ALL mode. After the head check command it reads one status: "00" is
            // success, "17" ends with HeadErrorMessage as the end message, and any other code is
            // an error.
            MainForm.WaitCommDlgActive();

            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "HeadCheckTitle");

            if (CommPrinter.OpenProcess(CommInterface) == false)
            {
                return;
            }

            if (CommPrinter.CheckCurrentPrintMode(PrintMode.TPCL_ALL) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            //  実行コマンド
            if (CommPrinter.Send(MainForm.AppConfig.GetCommandCode("HeadCheck")) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(10);

            //  キャンセル時の対応
            if (CommPrinter.CheckCancel() == false)
            {
                return;
            }

            //  プリンタ情報の取得を要求する
            string sInfomation = CommPrinter.GetPrinterStatus(20000, true);

            if (sInfomation == "17")
            {
                // Status "17" is not sent through ErrorCancelPostProcese; it is reported as a
                // finished run whose end message carries the head error text.
                CommPrinter.PostProcese(MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID,
                                    "EndMessage", MainForm.AppConfig.GetDispMessage("HeadErrorMessage")), false);
                return;
            }
            else if (sInfomation != "00")
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(70);

            // Closes with all three flags false, unlike the maintenance threads, which pass the
            // setting mode here.
            CommPrinter.CloseProcess(false, false, false);

            return;
        }
        #endregion

        #region プリンタリセットタスク命令

        /// <summary>
        /// プリンタリセットThreadキック
        /// </summary>
        public void PrinterResetThread(object Data)
        {
            // Opens without the setting mode and idle check flags. It sends two control bytes,
            // then the reset command, and does not wait for any reply.
            MainForm.WaitCommDlgActive();

            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "PrinterResetTitle");

            if (CommPrinter.OpenProcess(CommInterface, false, false) == false)
            {
                return;
            }

            //  キャンセルコマンド送信
            byte[] ControlCode = new byte[2];
            // Bytes at index 1 and 2 of Option.ControlCode are sent, so that array must hold at
            // least three entries.
            ControlCode[0] = MainForm.AppConfig.Option.ControlCode[1];
            ControlCode[1] = MainForm.AppConfig.Option.ControlCode[2];
            if (CommPrinter.Send(ControlCode, 0, 2) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            //  実行コマンド
            if (CommPrinter.Send(MainForm.AppConfig.GetCommandCode("PrinterReset")) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(10);

            //  キャンセル時の対応
            if (CommPrinter.CheckCancel() == false)
            {
                return;
            }

            // In setting mode, a ChangeTPCLModeHiSpeed command is also sent; its result is not
            // checked.
            if (MainForm.AppConfig.fSettingMode == true)
            {
                //  通常状態のリセット確認のため、高速TPCLモードに戻す
                CommPrinter.Send(MainForm.AppConfig.GetCommandCode("ChangeTPCLModeHiSpeed"));
            }

            CommPrinter.UpProgressPercent(70);

            CommPrinter.CloseProcess(false, false, false, true, 5,
                                        false, "EndMessage");

            return;
        }
        #endregion

        #region 通信コマンドモード変更タスク命令

        /// <summary>
        /// コマンドモード変更Threadキック
        /// </summary>
        public void ChangeCommandModeThread(object Data)
        {
            // Accepts TPCL_ALL, ESCPOS, RECEIPT and RECEIPT1 modes, sends ModeChangeCommand with
            // the stored CommandMode, and closes without reading a reply.
            MainForm.WaitCommDlgActive();

            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "ChangeCommandModeTitle");

            if (CommPrinter.OpenProcess(CommInterface, false, false) == false)
            {
                return;
            }

            if (CommPrinter.CheckCurrentPrintMode(PrintMode.TPCL_ALL | PrintMode.ESCPOS | PrintMode.RECEIPT | PrintMode.RECEIPT1) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            //  実行コマンド
            if (CommPrinter.Send(CommPrinter.ModeChangeCommand(CommandMode)) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.CloseProcess(false, false, false, true, 5,
                                        false, "EndMessage");

            return;
        }
        #endregion
        #region ログ情報取得タスク命令

        /// <summary>
        /// ログ情報取得Threadキック
        /// </summary>
        public void GetLogThread(object Data)
        {
            // Opens with the idle check off and 0 in place of the 5 used elsewhere. It sends the
            // command named by sLogCommand and reads the log using the stored offset and length.
            MainForm.WaitCommDlgActive();

            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "GetLogTitle");

            if (CommPrinter.OpenProcess(CommInterface, MainForm.AppConfig.fSettingMode, false, 0) == false)
            {
                return;
            }


            if (MainForm.AppConfig.fSettingMode == false)
            {
                //  システムモードの判定
                if (CommPrinter.CheckCurrentPrintMode(PrintMode.SYSTEM) == false)
                {
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
            }

            //  ログを取得する
            if (CommPrinter.Send(MainForm.AppConfig.GetCommandCode(sLogCommand)) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            byte[] Log = CommPrinter.GetLogData(iLengthOffset, LogLength);
            // A null log ends the thread here without closing the session or writing any file.
            if (Log == null)
            {
                return;
            }
            // The bytes are written to the path chosen by SelectLogFile before the session closes,
            // so that dialog must have succeeded first.
            Utility.WriteFileBinaryData(sLogFileName, Log);

            //  通信クローズの実行
            CommPrinter.CloseProcess(MainForm.AppConfig.fSettingMode, false, false, true, 0,
                                        false, "EndMessage");

            return;
        }
        #endregion

        #region プリンタ初期化タスク命令

        /// <summary>
        /// プリンタ初期化Threadキック
        /// </summary>
        public void FactoryResetThread(object Data)
        {
            // After the factory reset command, waits for the printer to answer again; an answer
            // closes normally, while no answer within the loop ends in an error close.
            MainForm.WaitCommDlgActive();

            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "FactoryResetTitle");

            if (CommPrinter.OpenProcess(CommInterface, MainForm.AppConfig.fSettingMode, MainForm.AppConfig.fIdolCheck, 5) == false)
            {
                return;
            }

            if (MainForm.AppConfig.fSettingMode == false)
            {
                if (CommPrinter.CheckCurrentPrintMode(PrintMode.SYSTEM) == false)
                {
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
            }

            //  実行コマンド
            if (CommPrinter.Send(MainForm.AppConfig.GetCommandCode("FactoryReset")) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            // Up to 240 passes, each with a ReceiveResponse(100) attempt, a cancel check and a 650
            // ms sleep, so at least about 156 s in sleeps before giving up.
            for (int i = 0; i < 240; i++)
            {
                //  プリンタ起動を待つ
                if (CommPrinter.ReceiveResponse(100) == true)
                {
                    //  通信クローズの実行
                    CommPrinter.CloseProcess(MainForm.AppConfig.fSettingMode, false, false, true, 5,
                                                false, "EndMessage");
                    return;
                }

                //  キャンセル時の対応
                if (CommPrinter.CheckCancel() == false)
                {
                    return;
                }

                Thread.Sleep(650);

                //  3回に1回、プログレスバーを進める
                CommPrinter.UpProgressPercent((i % 3 == 2) ? 1 : 0);
            }

            // Reached only when the loop runs out without any response.
            CommPrinter.ErrorCancelPostProcese();

            return;
        }
        #endregion

        #region コマンドモード変更

        public void SelChange2ByteChar(ItemData Item)
        {
        }

        #endregion

        #endregion
    }

}
