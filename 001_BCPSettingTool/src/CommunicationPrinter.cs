/*
 * Drives one printer job over LAN, USB, serial or a FILE output. It opens the interface named in
 * IFData, switches the printer into setting mode when asked, sends commands and data, parses
 * replies and reports progress and status lines to MainForm.CommDlg. Callers use OpenProcess, then
 * the command and data members, then CloseProcess. OpenProcess, WaitResponseData, GetLogData,
 * DownloadProcSub and CheckCancel end the job themselves on failure through EndProcess, which
 * leaves setting mode if it was entered, closes the port and shows the final message. Incoming
 * bytes collect in ReceiveData, from which ReceiveReply cuts one reply at a time and GetLogData
 * takes length-prefixed blocks.
 */
using System;
using System.Threading;
using XML_Editor;
using BaseFunction;
using BCP_Setting_Tool.Communication;
using FileManager;
using Serialcommunication;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// プリンタ通信クラス
    /// One instance serves one job on one interface (one worker thread): it opens the interface,
    /// talks to the printer, reports progress and messages to the communication dialog
    /// (MainForm.CommDlg) and closes. Members whose result is false/null make the caller stop.
    /// A command is ControlCode[0] + text + ControlCode[1] + ControlCode[2] (the fixed ones from
    /// the definition's command table through GetCommandCode); the printer answers ACK, NAK or
    /// STX text ETX (status "00"/"02"/"55"/..., the mode as a PrintMode name, information text),
    /// and the log as raw bytes carrying their total length. On FILE nothing is received: the
    /// checks pass and reads give empty data.
    /// </summary>
    public class CommunicationPrinter
    {
        /// <summary>
        /// 設定モード移行時の応答（SetSettingMode）
        /// </summary>
        public class ZSSResponseData
        {
            /// <summary>
            /// Receives the setting-mode reply text, which is empty on FILE.
            /// </summary>
            public string ResponseData = "";    // 応答データ
        }

        /// <summary>
        /// メモリ割り当て完了待ちの回数（500ms間隔）
        /// </summary>
        public readonly int ALLOCATE_WAIT_COUNT = 80;

        /// <summary>
        /// Used only for the LAN connect in OpenPort.
        /// </summary>
        private const int CONNECT_TIMEOUT = 5000;                  // 接続タイムアウト（ms）
        /// <summary>
        /// Replaces a timeout of 0 or less in Send and ReceiveReply, and bounds the internal status
        /// and mode requests.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 10000;                 // 送受信の既定タイムアウト（ms）
        private const byte STX = 0x02;                             // 応答データの開始
        private const byte ETX = 0x03;                             // 応答データの終了
        private const byte ACK = 0x06;                             // 肯定応答
        private const byte NAK = 0x15;                             // 否定応答
        /// <summary>
        /// DownloadProcSub sends firmware in blocks of this size and checks for cancellation before
        /// each block.
        /// </summary>
        private const int DOWNLOAD_BLOCK_SIZE = 1024;              // ファームウェア本体の送信ブロック（バイト）

        private Form1 MainForm;
        /// <summary>
        /// Selects the port object that every send, receive and close goes to. OpenPort sets it
        /// before opening, so it keeps the last type even after a failed open.
        /// </summary>
        private DeviceType Device = DeviceType.DEVICE_TYPE_LAN;   // オープン中のデバイス
        private LanPort Lan;                                       // LAN
        private UsbPort Usb;                                       // USB
        private SerialPortAccess Serial;                           // シリアル
        private FilePort FileDevice;                               // FILE
        /// <summary>
        /// True only between a successful OpenPort and ClosePort; sends, receives and the FILE
        /// shortcuts all check it.
        /// </summary>
        private bool fOpen = false;                                // オープン中
        /// <summary>
        /// Set only after the printer acknowledged SettingModeStart, so EndProcess sends
        /// SettingModeEnd only to a printer that actually entered setting mode.
        /// </summary>
        private bool fInSettingMode = false;                       // OpenProcess/ReOpenで設定モードに移行した
        /// <summary>
        /// Holds bytes read from the port but not yet consumed. A read may bring part of a reply or
        /// several replies, and whatever is left stays here for the next ReceiveReply or
        /// GetLogData. OpenPort and ClearSerialReciveData empty it.
        /// </summary>
        private System.Collections.Generic.List<byte> ReceiveData = new System.Collections.Generic.List<byte>();   // 受信済みで未処理のデータ

        /// <summary>
        /// 処理のタイトル（メッセージID）
        /// </summary>
        public string TitleID { get; private set; }

        /// <summary>
        /// 通信中のインターフェイス（OpenProcessで設定）
        /// </summary>
        public InterfaceData IFData { get; set; }

        /// <summary>
        /// エラー終了時に表示するメッセージ（未設定なら既定のメッセージ）
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="form">メインフォーム</param>
        /// <param name="TitleID">処理のタイトル（メッセージID）</param>
        public CommunicationPrinter(Form1 form, string TitleID)
        {
            MainForm = form;
            this.TitleID = TitleID;
            // Empty means ErrorCancelPostProcese shows the title's CommErrorMessage.
            ErrorMessage = "";
        }

        #region オープン／クローズ

        /// <summary>
        /// 通信開始
        /// </summary>
        /// <param name="IFData">インターフェイス</param>
        /// <param name="fSettingMode">true:設定モードに移行する</param>
        /// <param name="fIdolCheck">true:アイドル状態を確認する</param>
        /// <param name="iProgress">進捗（％）</param>
        /// <returns>false:失敗（エラー表示とクローズは済み）</returns>
        public bool OpenProcess(InterfaceData IFData, bool fSettingMode = false, bool fIdolCheck = false, int iProgress = 0)
        {
            // IFData must be set before ShowMessage, which finds the dialog line by its interface
            // and device names.
            this.IFData = IFData;
            ShowMessage(MainForm.AppConfig.GetConnectionMessage(TitleID, "PrinterPreparingMessage"));

            if (OpenPort() == false)
            {
                // The failed open ends the job here without leaving setting mode, since none was
                // entered.
                EndProcess(MainForm.AppConfig.GetConnectionMessage(TitleID, "ConnectErrorMessage"), false);
                return false;
            }

            //  アイドル確認（動作中のプリンタには設定しない）
            if (fIdolCheck == true)
            {
                string Status;
                if (IsPrinterIdol(out Status) == false)
                {
                    // An empty status means no reply; ErrorMessage is then left as it was and the
                    // generic communication error is shown. A status such as "02" is shown through
                    // the PrinterErrorMessage format.
                    if (Status != "")
                    {
                        ErrorMessage = string.Format(MainForm.AppConfig.GetDispMessage("PrinterErrorMessage"), Status);
                    }
                    ErrorCancelPostProcese(false);
                    return false;
                }
            }

            //  設定モードへの移行
            if (fSettingMode == true)
            {
                if (RequestAcknowledge("SettingModeStart", DEFAULT_TIMEOUT) == false)
                {
                    ErrorCancelPostProcese(false);
                    return false;
                }
                // Recorded only after the acknowledgement, so a later EndProcess with fSettingMode
                // true sends SettingModeEnd.
                fInSettingMode = true;
            }

            // Progress is added only on success; on failure the dialog line carries the error
            // instead.
            UpProgressPercent(iProgress);
            return true;
        }

        /// <summary>
        /// 通信終了
        /// </summary>
        /// <param name="fSettingMode">true:設定モードを解除する</param>
        /// <param name="fReset">読み込みのみの処理の終了</param>
        /// <param name="fWait">（常にfalse）</param>
        /// <param name="fResult">処理結果</param>
        /// <param name="iProgress">進捗（％）</param>
        /// <param name="fOption">（常にfalse）</param>
        /// <param name="MessageID">終了メッセージID</param>
        public void CloseProcess(bool fSettingMode = false, bool fReset = false, bool fWait = false, bool fResult = true, int iProgress = 0, bool fOption = false, string MessageID = "EndMessage")
        {
            // fReset, fWait and fOption change nothing on the connection: the callers show no
            // meaning for them beyond the read-only end (fReset).
            UpProgressPercent(iProgress);
            // Progress has already been added, so the bar moves even when the job ends in error;
            // with fResult false the job ends through ErrorCancelPostProcese and shows
            // ErrorMessage or the default error text instead of MessageID.
            if (fResult == true)
            {
                EndProcess(MainForm.AppConfig.GetConnectionMessage(TitleID, MessageID), fSettingMode);
            }
            else
            {
                ErrorCancelPostProcese(fSettingMode);
            }
        }

        /// <summary>
        /// 再接続（プリンタの再起動後）
        /// </summary>
        /// <param name="fSettingMode">true:設定モードに移行する</param>
        /// <param name="Timeout">再接続を試みる時間（ms）</param>
        /// <param name="fIdolCheck">true:アイドル状態を確認する</param>
        public bool ReOpen(bool fSettingMode = false, int Timeout = 0, bool fIdolCheck = false)
        {
            // The old port is closed first, and a new port object is made on each try, every 500
            // ms, until Timeout milliseconds have passed; with Timeout 0 exactly one attempt is
            // made. ReOpen shows no message and leaves failure handling to the caller.
            ClosePort();
            DateTime Limit = DateTime.Now.AddMilliseconds(Timeout);
            while (OpenPort() == false)
            {
                if (DateTime.Now >= Limit)
                {
                    return false;
                }
                Thread.Sleep(500);
            }
            // The status is discarded here, so a busy printer and a silent one both give false.
            if (fIdolCheck == true && IsPrinterIdol() == false)
            {
                return false;
            }
            if (fSettingMode == true)
            {
                if (RequestAcknowledge("SettingModeStart", DEFAULT_TIMEOUT) == false)
                {
                    return false;
                }
                fInSettingMode = true;
            }
            return true;
        }

        /// <summary>
        /// エラー終了（エラーメッセージ表示とクローズ）
        /// </summary>
        /// <param name="fSettingMode">true:設定モードを解除する</param>
        public void ErrorCancelPostProcese(bool fSettingMode = true)
        {
            string Message;
            // An ErrorMessage set by an earlier check, such as printer status or mode, is passed
            // with the separator to the connection message; otherwise the title's generic
            // communication error is used.
            if (string.IsNullOrEmpty(ErrorMessage))
            {
                Message = MainForm.AppConfig.GetConnectionMessage(TitleID, "CommErrorMessage");
            }
            else
            {
                Message = MainForm.AppConfig.GetConnectionMessage(TitleID, " : ", ErrorMessage);
            }
            EndProcess(Message, fSettingMode);
        }

        /// <summary>
        /// 指定メッセージでの終了
        /// </summary>
        /// <param name="Message">終了メッセージ</param>
        /// <param name="fSettingMode">true:設定モードを解除する</param>
        public void PostProcese(string Message, bool fSettingMode)
        {
            EndProcess(Message, fSettingMode);
        }

        /// <summary>
        /// キャンセル確認
        /// </summary>
        /// <returns>false:キャンセルされた（クローズは済み）</returns>
        public bool CheckCancel()
        {
            if (MainForm.CommDlg.fCancel == false)
            {
                return true;
            }
            // fSettingMode is true here, so cancellation also leaves setting mode if it was
            // entered.
            EndProcess(MainForm.AppConfig.GetConnectionMessage(TitleID, "CancelMessage"), true);
            return false;
        }

        /// <summary>
        /// 進捗を進める
        /// </summary>
        /// <param name="Percent">加算する％</param>
        public void UpProgressPercent(int Percent)
        {
            // Percent is added to the bar, not set on it, so callers pass only the difference from
            // what they have already reported.
            MainForm.CommDlg.UpProgressPercent(Percent);
        }

        #endregion

        #region 送受信

        /// <summary>
        /// 送信
        /// </summary>
        public bool Send(byte[] Data, int Timeout = 0)
        {
            // On FILE the whole command goes to FilePort.Send(byte[]) as one entry; a closed FILE
            // port gives false without that call.
            if (Device == DeviceType.DEVICE_TYPE_FILE)
            {
                // FILE：コマンド１つを１行に出力
                return fOpen && FileDevice.Send(Data);
            }
            return Send(Data, 0, Data.Length, Timeout);
        }

        /// <summary>
        /// 送信（範囲指定）
        /// </summary>
        public bool Send(byte[] Data, int Offset, int Length, int Timeout = 0)
        {
            if (fOpen == false)
            {
                return false;
            }
            // A timeout of 0 or less becomes DEFAULT_TIMEOUT, 10 s.
            if (Timeout <= 0)
            {
                Timeout = DEFAULT_TIMEOUT;
            }
            switch (Device)
            {
                case DeviceType.DEVICE_TYPE_LAN:
                    return Lan.Send(Data, Offset, Length, Timeout);
                case DeviceType.DEVICE_TYPE_USB:
                    return Usb.Send(Data, Offset, Length, Timeout);
                case DeviceType.DEVICE_TYPE_SERIAL:
                    return Serial.Send(Data, Offset, Length, Timeout);
                default:
                    // FILE takes the range write with no timeout.
                    return FileDevice.Send(Data, Offset, Length);
            }
        }

        /// <summary>
        /// 送信と応答受信
        /// </summary>
        /// <param name="Data">送信データ</param>
        /// <param name="SendTimeout">送信タイムアウト（ms）</param>
        /// <param name="ReceiveTimeout">受信タイムアウト（ms）</param>
        /// <param name="fQuery">true:問い合わせ（否定応答はエラーにしない）</param>
        public bool SendAndReceiveResponse(byte[] Data, int SendTimeout, int ReceiveTimeout, bool fQuery)
        {
            if (Send(Data, SendTimeout) == false)
            {
                return false;
            }
            // On FILE the reply is empty, and IsAcknowledge returns whether the port is open.
            return IsAcknowledge(ReceiveReply(ReceiveTimeout));
        }

        /// <summary>
        /// 応答受信
        /// </summary>
        public bool ReceiveResponse(int Timeout = 0)
        {
            return IsAcknowledge(ReceiveReply(Timeout));
        }

        /// <summary>
        /// ファイルデータの送信
        /// </summary>
        /// <param name="Data">送信データ</param>
        /// <param name="ProcCount">処理数（進捗は90%をこの数で分けた分を送信量に合わせて進める）</param>
        public bool SendDataProc(byte[] Data, int ProcCount)
        {
            // ProcCount splits 90 % of one interface's bar among several transfers. For ProcCount
            // 3 and 10 000 bytes, Progress is 30. After the 4096-byte chunk Now is 30×4096/10000 =
            // 12, after 8192 it is 24, and at the end it is 30. The increments are therefore 12,
            // 12 and 6, which add up to exactly Progress.
            int Progress = 90 / ProcCount;
            int Done = 0;
            for (int Offset = 0; Offset < Data.Length; Offset += SEND_DATA_SIZE)
            {
                int Length = Math.Min(SEND_DATA_SIZE, Data.Length - Offset);
                if (Send(Data, Offset, Length, 5000) == false)
                {
                    return false;
                }
                // The product is taken as long so that Progress times the byte count does not
                // overflow int for large files.
                int Now = (int)((long)Progress * (Offset + Length) / Data.Length);
                UpProgressPercent(Now - Done);
                Done = Now;
            }
            return true;
        }

        /// <summary>
        /// SendDataProcの１回の送信サイズ
        /// </summary>
        private const int SEND_DATA_SIZE = 4096;

        /// <summary>
        /// 受信データの破棄
        /// </summary>
        /// <remarks>
        /// 受信済みで未処理のデータと、ポートに届いている未読のデータを捨てる（USB・FILEは受信済みのみ）。
        /// </remarks>
        public void ClearSerialReciveData()
        {
            // The buffered bytes are cleared even when the port is closed, because they live here
            // and not in the port.
            ReceiveData.Clear();
            if (fOpen == false)
            {
                return;
            }
            switch (Device)
            {
                // USB has no drain here; a read left pending by an earlier timeout stays and may
                // still deliver bytes.
                case DeviceType.DEVICE_TYPE_LAN: Lan.ClearReceiveData(); break;
                case DeviceType.DEVICE_TYPE_SERIAL: Serial.ClearReceiveData(); break;
                default: break;
            }
        }

        #endregion

        #region 状態確認

        /// <summary>
        /// 現在のプリンタモードの確認
        /// </summary>
        public bool CheckCurrentPrintMode(PrintMode Mode)
        {
            PrintMode CurrentMode;
            return CheckCurrentPrintMode(Mode, out CurrentMode, true);
        }

        /// <summary>
        /// 現在のプリンタモードの確認（現在のモードを返す）
        /// </summary>
        public bool CheckCurrentPrintMode(PrintMode Mode, out PrintMode CurrentMode, bool fErrorMessage)
        {
            // CurrentMode starts as the requested mode, and the caller gets that value when no
            // check is made or the reply is unusable.
            CurrentMode = Mode;
            // FILE：プリンタが無いので確認しない。モード判定なしの機種も同じ
            if (Device == DeviceType.DEVICE_TYPE_FILE || MainForm.AppConfig.Option.fModeCheck == false)
            {
                return true;
            }
            string Reply = Request("PrintModeRequest", DEFAULT_TIMEOUT);
            // The reply must be exactly a PrintMode member name; a missing reply or any other text
            // fails without setting ErrorMessage.
            if (Reply == null || Enum.IsDefined(typeof(PrintMode), Reply) == false)
            {
                return false;
            }
            CurrentMode = (PrintMode)Enum.Parse(typeof(PrintMode), Reply);
            // The test is a bit overlap, so Mode may combine several acceptable modes and any one
            // of them passes.
            if ((CurrentMode & Mode) == 0)
            {
                if (fErrorMessage == true)
                {
                    ErrorMessage = MainForm.AppConfig.GetDispMessage("ModeErrorMessage");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// アイドル確認
        /// </summary>
        public bool IsPrinterIdol()
        {
            string Status;
            return IsPrinterIdol(out Status);
        }

        /// <summary>
        /// アイドル確認（ステータスを返す）
        /// </summary>
        public bool IsPrinterIdol(out string Status)
        {
            Status = GetStatus();
            // Only "00" counts as idle; "" means no reply.
            return Status == "00";
        }

        /// <summary>
        /// アイドル確認（シリアル復旧付き）
        /// </summary>
        public bool IsPrinterIdolSerialRecovery()
        {
            string Status;
            // The serial retry happens only when there was no reply at all; a printer that
            // answered with a non-idle status is not asked again.
            if (IsPrinterIdol(out Status) == false && Status == "" && Device == DeviceType.DEVICE_TYPE_SERIAL)
            {
                // シリアル：応答が無ければ回線を開き直して（受信途中のデータを捨てて）もう一度確認する
                ClosePort();
                // Reopening discards partly received bytes, because OpenPort clears ReceiveData.
                // If the reopen fails, Status stays "" and false is returned without a message.
                if (OpenPort() == true)
                {
                    IsPrinterIdol(out Status);
                }
            }
            if (Status == "00")
            {
                return true;
            }
            if (Status != "")
            {
                // With no reply, ErrorMessage is left unchanged.
                ErrorMessage = string.Format(MainForm.AppConfig.GetDispMessage("PrinterErrorMessage"), Status);
            }
            return false;
        }

        /// <summary>
        /// メモリ割り当て開始の応答待ち
        /// </summary>
        /// <returns>ステータス（"55"/"02":開始 "06":ブロック超過）</returns>
        public string WaitStartAllocate()
        {
            // FILE：割り当て開始とみなす
            if (Device == DeviceType.DEVICE_TYPE_FILE)
            {
                // FILE has no printer to wait for, so the allocation-start status is returned at
                // once.
                return "55";
            }
            // 割り当て開始（待機中"00"以外）まで100ms間隔で確認する
            string Status = "";
            DateTime Limit = DateTime.Now.AddMilliseconds(DEFAULT_TIMEOUT);
            do
            {
                // The loop runs at least once and stops at the first status other than "00", which
                // includes "" for no reply; if the printer stays at "00" for 10 s, "00" is
                // returned.
                Status = GetStatus();
                if (Status != "00")
                {
                    break;
                }
                Thread.Sleep(100);
            } while (DateTime.Now < Limit);
            return Status;
        }

        /// <summary>
        /// プリンタステータス取得
        /// </summary>
        public string GetPrinterStatus(int Timeout, bool fWait)
        {
            // fWait：動作中（"02"）の間はTimeoutまで待つ
            string Status = GetStatus();
            DateTime Limit = DateTime.Now.AddMilliseconds(Timeout);
            // With fWait false the first status is returned. Otherwise "02" is read again every
            // 100 ms until it changes or Timeout ms pass, and the last status read is returned.
            while (fWait == true && Status == "02" && DateTime.Now < Limit)
            {
                Thread.Sleep(100);
                Status = GetStatus();
            }
            return Status;
        }

        /// <summary>
        /// バージョン確認
        /// </summary>
        public bool CheckPrinterVersion(out string Model, out string Version, out string Type)
        {
            // 応答は「機種,バージョン,タイプ」（タイプの先頭が"N"のプリンタは基板"0080"用のファイルだけを受け付ける）
            Model = "";
            Version = "";
            Type = "";
            string Reply = Request("VersionRequest", DEFAULT_TIMEOUT);
            if (Reply == null)
            {
                return false;
            }
            string[] Items = Reply.Split(',');
            // Needs at least three comma-separated fields with a non-blank third; extra fields are
            // ignored. For "A , 1.0 ,B" the outputs are "A", "1.0" and "B". On FILE the empty
            // reply fails this check.
            if (Items.Length < 3 || Items[2].Trim() == "")
            {
                return false;
            }
            Model = Items[0].Trim();
            Version = Items[1].Trim();
            Type = Items[2].Trim();
            return true;
        }

        /// <summary>
        /// 指定応答コードの待ち受け
        /// </summary>
        /// <param name="Code">待つ応答コード（52:LDコマンド受付 53:分割ブロック受信 56:ROM書き込み完了）</param>
        /// <param name="Timeout">待ち時間（ms）</param>
        /// <param name="fDownloadMode">ダウンロードモードのプリンタ（応答は同じコードで返る）</param>
        /// <returns>false:タイムアウト・切断（エラー表示とクローズは済み）</returns>
        public bool WaitResponseData(int Code, int Timeout, bool fDownloadMode)
        {
            // FILE：プリンタが無いので応答を待たない
            if (Device == DeviceType.DEVICE_TYPE_FILE)
            {
                // On FILE this succeeds only when the output is open.
                return fOpen;
            }
            // 応答コードは２桁の数字（STX "52" ETX）。待っているコード以外の応答（前の段階の応答など）は読み捨てる
            string Expected = Code.ToString("D2");
            DateTime Limit = DateTime.Now.AddMilliseconds(Timeout);
            while (true)
            {
                // The remaining time is recomputed each round, so replies that are read past do
                // not stretch the total wait beyond Timeout.
                int Rest = (int)(Limit - DateTime.Now).TotalMilliseconds;
                string Reply = (Rest > 0) ? ReceiveReply(Rest) : null;
                if (Reply == null)
                {
                    // A timeout or disconnect ends the job here without leaving setting mode.
                    ErrorCancelPostProcese(false);
                    return false;
                }
                // The reply is trimmed before comparing; ACK, NAK and other codes are read past.
                if (Reply.Trim() == Expected)
                {
                    return true;
                }
            }
        }

        #endregion

        #region モード切替

        /// <summary>
        /// TPCLモードへの切替（エミュレーション停止）
        /// </summary>
        public bool ChangeTPCLMode()
        {
            return RequestAcknowledge("ChangeTPCLMode", DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// ダウンロードモードへの切替
        /// </summary>
        public bool ChangeDownloadModeProc()
        {
            return RequestAcknowledge("ChangeDownloadMode", DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// 設定モードへの切替
        /// </summary>
        public bool SetSettingMode(ref ZSSResponseData Response)
        {
            // The reply is kept for the caller; CloseProcess(true, ...) leaves the setting mode.
            string Reply = Request("SettingModeStart", DEFAULT_TIMEOUT);
            // The command goes through Request so that its reply text is kept; a NAK or no reply
            // returns false and leaves Response unchanged.
            if (IsAcknowledge(Reply) == false)
            {
                return false;
            }
            fInSettingMode = true;
            Response = new ZSSResponseData();
            Response.ResponseData = Reply;
            return true;
        }

        #endregion

        #region データ取得

        /// <summary>
        /// 診断情報／メンテナンス情報の取得
        /// </summary>
        public string GetDiagAndMaintenanceData(string CommandName)
        {
            return Request(CommandName, DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// Zモードシステムパラメータ等の取得
        /// </summary>
        public string GetZModeSystemParameterData(string CommandName)
        {
            return Request(CommandName, DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// パラメータの取得（取得コマンドを送り、応答の文字列を返す。失敗はnull）
        /// </summary>
        public string GetParameterData(byte[] Command)
        {
            if (Send(Command) == false)
            {
                return null;
            }
            string Reply = ReceiveReply(DEFAULT_TIMEOUT);
            // Returns the reply text on success; on FILE that text is empty because nothing is
            // read.
            return IsAcknowledge(Reply) ? Reply : null;
        }

        /// <summary>
        /// 受信パラメータの分解
        /// </summary>
        public string[] GetReceiveParameter(string Data)
        {
            // Only the ends are trimmed: " a, b " gives "a" and " b".
            return Data.Trim().Split(',');
        }

        /// <summary>
        /// ログデータ取得
        /// </summary>
        /// <param name="LengthOffset">データ長の位置</param>
        /// <param name="Length">データ長の桁数</param>
        public byte[] GetLogData(int LengthOffset, int Length)
        {
            // FILE：受信データなし
            if (Device == DeviceType.DEVICE_TYPE_FILE)
            {
                return new byte[0];
            }
            // データ長の桁まで受信してから、全体の長さまで受信する
            int Total;
            // The first ReceiveBytes waits for the header up to and including the length digits.
            // These ASCII digits give the total length, counted from the first buffered byte,
            // which is then received in full. For LengthOffset 4, Length 6 and digits "000120", 10
            // bytes are awaited, then 120, and the first 120 bytes are returned. Bytes beyond
            // Total stay buffered.
            if (ReceiveBytes(LengthOffset + Length, DEFAULT_TIMEOUT) == false ||
                int.TryParse(System.Text.Encoding.ASCII.GetString(ReceiveData.ToArray(), LengthOffset, Length), out Total) == false ||
                ReceiveBytes(Total, DEFAULT_TIMEOUT) == false)
            {
                // A timeout or non-numeric length ends the job and leaves setting mode (the
                // default argument is true); null tells the caller to stop.
                ErrorCancelPostProcese();
                return null;
            }
            byte[] Log = ReceiveData.GetRange(0, Total).ToArray();
            ReceiveData.RemoveRange(0, Total);
            return Log;
        }

        /// <summary>
        /// エミュレーションパラメータの取得
        /// </summary>
        /// <returns>パラメータ（"NOFILE":ファイルなし null/"":失敗）</returns>
        public string EmulationGetResponseData(int ProcessType, byte[] Command, int SendTimeout, int ReceiveTimeout)
        {
            // The printer answers STX file name "," file text ETX, or STX file name " NO FILE" ETX.
            if (Send(Command, SendTimeout) == false)
            {
                return null;
            }
            string Reply = ReceiveReply(ReceiveTimeout);
            // A NAK or no reply gives null. On FILE the reply is empty, falls through every test
            // and returns "".
            if (Reply == null || Reply == ((char)NAK).ToString())
            {
                return null;
            }
            string FileName = ParameterSetting.GetEmulationFileName(ProcessType);
            // With a file name of "X", the reply "X,abc" gives "abc", a reply containing "NO FILE"
            // gives "NOFILE", and any other reply is returned whole.
            if (Reply.StartsWith(FileName + ","))
            {
                return Reply.Substring(FileName.Length + 1);
            }
            if (Reply.IndexOf("NO FILE") >= 0)
            {
                return "NOFILE";
            }
            return Reply;
        }

        #endregion

        #region ファームウェアダウンロード

        /// <summary>
        /// ファームウェア本体の送信
        /// </summary>
        /// <param name="Data">ファイルのデータ</param>
        /// <param name="Offset">送信を始める位置（LDコマンドの後の ESC LP;）</param>
        /// <param name="PerWidth">このファイルの進捗の幅（％）</param>
        /// <param name="prePercent">加算済みの進捗（％）</param>
        /// <param name="Timeout">ブロック１つの送信タイムアウト（ms）</param>
        /// <param name="fWaitFinish">送信の完了を待つ（ここの送信は全て完了まで待つ）</param>
        /// <returns>false:失敗・キャンセル（エラー表示とクローズは済み）</returns>
        public bool DownloadProcSub(byte[] Data, int Offset, int PerWidth, ref int prePercent, int Timeout, bool fWaitFinish = false)
        {
            // 1024バイトずつ送信し、送った割合で進捗を進める
            for (int Index = Offset; Index < Data.Length; )
            {
                // When CheckCancel returns false it has already ended the job.
                if (CheckCancel() == false)
                {
                    return false;
                }
                // The last block is shorter: 2500 bytes sent from Offset 0 go as 1024, 1024 and
                // 452.
                int Size = Math.Min(DOWNLOAD_BLOCK_SIZE, Data.Length - Index);
                if (Send(Data, Index, Size, Timeout) == false)
                {
                    ErrorCancelPostProcese(false);
                    return false;
                }
                Index += Size;
                // curPercent is the share of PerWidth for the bytes sent since Offset, and only
                // the difference from prePercent is added. With Offset 16, 2064 bytes and PerWidth
                // 40, the first block gives 20 and the second 40. prePercent is passed by
                // reference, so the caller sees how much has been reported.
                int curPercent = (int)(PerWidth * ((double)(Index - Offset) / (Data.Length - Offset)));
                UpProgressPercent(curPercent - prePercent);
                prePercent = curPercent;
            }
            return true;
        }

        /// <summary>
        /// 送信間隔の待ち（指定デバイスの場合）
        /// </summary>
        public void FirmwareDLSendWait(int Wait, DeviceType Type)
        {
            // Sleeps only when the open interface is of the given type, so callers can pace data
            // for that interface type alone.
            if (Device == Type)
            {
                Thread.Sleep(Wait);
            }
        }

        #endregion

        #region コマンド作成

        /// <summary>
        /// メモリ割り当てコマンド
        /// </summary>
        public byte[] MemoryAllocateCommand(int TTF, int Gaiji, int Basic, int Form, int Graphic)
        {
            // MA;TTF,外字,BASIC[,フォーム[,グラフィック]]（無い領域(-1)は付けない）
            string Command = string.Format("MA;{0},{1},{2}", TTF, Gaiji, Basic);
            // Areas are dropped from the end, because Graphic is added only after Form. TTF 1,
            // Gaiji 2, Basic 3, Form -1 and Graphic 5 give "MA;1,2,3", while Form 4 and Graphic -1
            // give "MA;1,2,3,4".
            if (Form >= 0)
            {
                Command += "," + Form;
                if (Graphic >= 0)
                {
                    Command += "," + Graphic;
                }
            }
            return Utility.SetCommandData(Command, MainForm.AppConfig.Option.ControlCode);
        }

        /// <summary>
        /// メモリフォーマットコマンド
        /// </summary>
        public byte[] MemoryFormatCommand(int Drive, int Format)
        {
            // MF;ドライブ,範囲（レシートモードはドライブ(-1)なしで MF;範囲）
            string Command = (Drive < 0) ? string.Format("MF;{0}", Format) : string.Format("MF;{0},{1}", Drive, Format);
            // Drive -1 with Format 2 gives "MF;2"; Drive 0 with Format 2 gives "MF;0,2".
            return Utility.SetCommandData(Command, MainForm.AppConfig.Option.ControlCode);
        }

        /// <summary>
        /// カウンタクリアコマンド
        /// </summary>
        public byte[] CounterClearCommand(int Type)
        {
            return Utility.SetCommandData("CC;" + Type, MainForm.AppConfig.Option.ControlCode);
        }

        /// <summary>
        /// パラメータクリアコマンド
        /// </summary>
        public byte[] ParameterClearCommand(int Destination)
        {
            return Utility.SetCommandData("PC;" + Destination, MainForm.AppConfig.Option.ControlCode);
        }

        /// <summary>
        /// コマンドモード変更コマンド
        /// </summary>
        public byte[] ModeChangeCommand(int Mode)
        {
            return Utility.SetCommandData("CM;" + Mode, MainForm.AppConfig.Option.ControlCode);
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// IFDataのインターフェイスを開く（LAN:デバイス名とエントリのポート番号、USB:デバイス名、
        /// シリアル:ポート名と定義の回線設定、FILE:デバイス名のファイル）
        /// </summary>
        private bool OpenPort()
        {
            // A fresh connection starts with an empty buffer, so nothing from an earlier
            // connection is taken for a reply.
            ReceiveData.Clear();
            // The interface name selects the port; every name other than LAN, USB and FILE is
            // treated as a serial port named by IFData.PortName.
            switch (IFData.Name)
            {
                case "LAN":
                    Device = DeviceType.DEVICE_TYPE_LAN;
                    // The entry's own port (the default LAN row holds the definition's); an entry
                    // whose port is no number gets port 0, which fails to connect.
                    int Port;
                    int.TryParse(IFData.PortName, out Port);
                    Lan = new LanPort(IFData.DeviceName, Port);
                    fOpen = Lan.Open(CONNECT_TIMEOUT);
                    break;
                case "USB":
                    Device = DeviceType.DEVICE_TYPE_USB;
                    Usb = new UsbPort(IFData.DeviceName);
                    fOpen = Usb.Open();
                    break;
                case "FILE":
                    Device = DeviceType.DEVICE_TYPE_FILE;
                    FileDevice = new FilePort(MainForm, IFData.DeviceName);
                    fOpen = FileDevice.Open();
                    break;
                default:
                    Device = DeviceType.DEVICE_TYPE_SERIAL;
                    Serial = new SerialPortAccess(IFData.PortName);
                    // Every serial port gets the definition's default line settings.
                    Serial.SetLineSetting(MainForm.AppConfig.Serial.Default);
                    fOpen = Serial.Open();
                    break;
            }
            return fOpen;
        }

        /// <summary>
        /// インターフェイスを閉じる
        /// </summary>
        private void ClosePort()
        {
            if (fOpen == false)
            {
                return;
            }
            // fOpen is cleared before closing, so a second call does nothing and later sends fail.
            fOpen = false;
            switch (Device)
            {
                case DeviceType.DEVICE_TYPE_LAN: Lan.Close(); break;
                case DeviceType.DEVICE_TYPE_USB: Usb.Close(); break;
                case DeviceType.DEVICE_TYPE_SERIAL: Serial.Close(); break;
                default: FileDevice.Close(); break;
            }
        }

        /// <summary>
        /// 終了処理：設定モードの解除（指定され、移行していた場合）、クローズ、メッセージ表示
        /// </summary>
        private void EndProcess(string Message, bool fSettingMode)
        {
            // SettingModeEnd is sent only when it was asked for, setting mode was entered and the
            // port is still open; its result is ignored because the job ends either way.
            if (fSettingMode == true && fInSettingMode == true && fOpen == true)
            {
                RequestAcknowledge("SettingModeEnd", DEFAULT_TIMEOUT);
            }
            // Cleared in every case, so a later EndProcess on the same object does not send
            // SettingModeEnd again.
            fInSettingMode = false;
            ClosePort();
            ShowMessage(Message);
        }

        /// <summary>
        /// 通信中ダイアログの自分の行にメッセージを表示する
        /// </summary>
        private void ShowMessage(string Message)
        {
            // Invoke runs SetMessage on the UI thread and waits for it, since SetMessage does not
            // marshal itself.
            MainForm.CommDlg.Invoke(new CommAddMessage(MainForm.CommDlg.SetMessage),
                                    new object[] { IFData.Name, IFData.DeviceName, Message });
        }

        /// <summary>
        /// ステータス要求（"00":待機中 "02":動作中 "55":割り当て中 ...、""：応答なし。FILEは"00"）
        /// </summary>
        private string GetStatus()
        {
            if (Device == DeviceType.DEVICE_TYPE_FILE)
            {
                return "00";
            }
            string Reply = Request("StatusRequest", DEFAULT_TIMEOUT);
            // The reply is trimmed; a missing reply becomes "", which the idle checks treat as no
            // answer.
            return (Reply == null) ? "" : Reply.Trim();
        }

        /// <summary>
        /// コマンド名のコマンドを送信し、応答を受信する
        /// </summary>
        /// <returns>応答（STX～ETXの文字列、ACK/NAKは１文字）null:送信失敗・応答なし</returns>
        private string Request(string CommandName, int Timeout)
        {
            // GetCommandCode supplies the bytes of the named command from the definition.
            if (Send(MainForm.AppConfig.GetCommandCode(CommandName)) == false)
            {
                return null;
            }
            return ReceiveReply(Timeout);
        }

        /// <summary>
        /// コマンド名のコマンドを送信し、肯定応答を待つ
        /// </summary>
        private bool RequestAcknowledge(string CommandName, int Timeout)
        {
            return IsAcknowledge(Request(CommandName, Timeout));
        }

        /// <summary>
        /// 肯定応答か（FILEは常に肯定）
        /// </summary>
        private bool IsAcknowledge(string Reply)
        {
            if (Device == DeviceType.DEVICE_TYPE_FILE)
            {
                return fOpen;
            }
            // Anything other than no reply or a single NAK counts as positive, including STX…ETX
            // text.
            return Reply != null && Reply != ((char)NAK).ToString();
        }

        /// <summary>
        /// 応答１つの受信：ACK、NAK、または STX データ ETX（データを文字列で返す）。
        /// 応答の前の他のバイトは読み捨てる。
        /// </summary>
        /// <param name="Timeout">タイムアウト（ms、0は既定値）</param>
        /// <returns>応答 null:タイムアウト・切断（FILEは空文字列）</returns>
        private string ReceiveReply(int Timeout)
        {
            if (Device == DeviceType.DEVICE_TYPE_FILE)
            {
                // FILE gives "" while open, so replies look positive even though nothing is read.
                return fOpen ? "" : null;
            }
            DateTime Limit = DateTime.Now.AddMilliseconds((Timeout <= 0) ? DEFAULT_TIMEOUT : Timeout);
            while (true)
            {
                // Bytes before the first ACK, NAK or STX are dropped. For the buffer 41 02 30 30
                // 03, 41 is dropped, ETX is then found at index 3, "00" is returned and those four
                // bytes are removed.
                while (ReceiveData.Count > 0 && ReceiveData[0] != STX && ReceiveData[0] != ACK && ReceiveData[0] != NAK)
                {
                    ReceiveData.RemoveAt(0);
                }
                // An ACK or NAK at the front is returned as a one-character string.
                if (ReceiveData.Count > 0 && ReceiveData[0] != STX)
                {
                    string Reply = ((char)ReceiveData[0]).ToString();
                    ReceiveData.RemoveAt(0);
                    return Reply;
                }
                // When ETX is found, End is at least 1 because index 0 holds STX, and STX ETX
                // gives an empty string. While no ETX has arrived, more bytes are read.
                int End = ReceiveData.IndexOf(ETX);
                if (End > 0)
                {
                    string Reply = System.Text.Encoding.Default.GetString(ReceiveData.ToArray(), 1, End - 1);
                    ReceiveData.RemoveRange(0, End + 1);
                    return Reply;
                }
                // Each round waits only for the time left before Limit, so the whole reply is
                // bounded by Timeout.
                int Rest = (int)(Limit - DateTime.Now).TotalMilliseconds;
                if (Rest <= 0 || ReceiveMore(Rest) == false)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 受信済みデータがCountバイトになるまで受信する
        /// </summary>
        private bool ReceiveBytes(int Count, int Timeout)
        {
            // Each ReceiveMore waits up to Timeout for the next chunk, so Timeout bounds the gap
            // between chunks rather than the whole transfer.
            while (ReceiveData.Count < Count)
            {
                if (ReceiveMore(Timeout) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Timeoutまで待って受信したデータを受信済みデータに加える
        /// </summary>
        /// <returns>false:タイムアウト・切断</returns>
        private bool ReceiveMore(int Timeout)
        {
            if (fOpen == false)
            {
                return false;
            }
            // One read takes at most 4096 bytes; a USB read brings at most 1024.
            byte[] Buffer = new byte[4096];
            int Count;
            switch (Device)
            {
                case DeviceType.DEVICE_TYPE_LAN: Count = Lan.Receive(Buffer, Timeout); break;
                case DeviceType.DEVICE_TYPE_USB: Count = Usb.Receive(Buffer, Timeout); break;
                case DeviceType.DEVICE_TYPE_SERIAL: Count = Serial.Receive(Buffer, Timeout); break;
                default: Count = 0; break;
            }
            // A timeout (0) and a disconnect (-1) both give false here, and FILE always ends here.
            if (Count <= 0)
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                ReceiveData.Add(Buffer[i]);
            }
            return true;
        }

        #endregion
    }
}
