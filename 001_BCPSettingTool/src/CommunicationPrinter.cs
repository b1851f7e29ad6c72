using System;
using System.Threading;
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
    /// </summary>
    public class CommunicationPrinter
    {
        /// <summary>
        /// 設定モード移行時の応答（SetSettingMode）
        /// </summary>
        public class ZSSResponseData
        {
            public string ResponseData = "";    // 応答データ
        }

        /// <summary>
        /// メモリ割り当て完了待ちの回数（500ms間隔）
        /// </summary>
        public readonly int ALLOCATE_WAIT_COUNT = 80;

        private Form1 MainForm;
        private DeviceType Device = DeviceType.DEVICE_TYPE_LAN;   // オープン中のデバイス
        private LanPort Lan;                                       // LAN
        private SerialPortAccess Serial;                           // シリアル
        private FilePort FileDevice;                               // FILE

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
            // TODO(P4): open the interface (LAN/serial/USB/FILE), report errors to the dialog.
            this.IFData = IFData;
            return false;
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
            // TODO(P4): leave setting mode if asked, close the port, show the end message.
        }

        /// <summary>
        /// 再接続（プリンタの再起動後）
        /// </summary>
        /// <param name="fSettingMode">true:設定モードに移行する</param>
        /// <param name="Timeout">再接続を試みる時間（ms）</param>
        /// <param name="fIdolCheck">true:アイドル状態を確認する</param>
        public bool ReOpen(bool fSettingMode = false, int Timeout = 0, bool fIdolCheck = false)
        {
            // TODO(P4): close and reconnect until Timeout.
            return false;
        }

        /// <summary>
        /// エラー終了（エラーメッセージ表示とクローズ）
        /// </summary>
        /// <param name="fSettingMode">true:設定モードを解除する</param>
        public void ErrorCancelPostProcese(bool fSettingMode = true)
        {
            // TODO(P4): show ErrorMessage (or the default error text) and close.
        }

        /// <summary>
        /// 指定メッセージでの終了
        /// </summary>
        /// <param name="Message">終了メッセージ</param>
        /// <param name="fSettingMode">true:設定モードを解除する</param>
        public void PostProcese(string Message, bool fSettingMode)
        {
            // TODO(P4): show Message and close.
        }

        /// <summary>
        /// キャンセル確認
        /// </summary>
        /// <returns>false:キャンセルされた（クローズは済み）</returns>
        public bool CheckCancel()
        {
            // TODO(P4): ask the dialog whether the user cancelled; close when so.
            return false;
        }

        /// <summary>
        /// 進捗を進める
        /// </summary>
        /// <param name="Percent">加算する％</param>
        public void UpProgressPercent(int Percent)
        {
            // TODO(P4): add Percent to the dialog's progress bar.
        }

        #endregion

        #region 送受信

        /// <summary>
        /// 送信
        /// </summary>
        public bool Send(byte[] Data, int Timeout = 0)
        {
            // TODO(P4)
            return false;
        }

        /// <summary>
        /// 送信（範囲指定）
        /// </summary>
        public bool Send(byte[] Data, int Offset, int Length, int Timeout = 0)
        {
            // TODO(P4)
            return false;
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
            // TODO(P4)
            return false;
        }

        /// <summary>
        /// 応答受信
        /// </summary>
        public bool ReceiveResponse(int Timeout = 0)
        {
            // TODO(P4)
            return false;
        }

        /// <summary>
        /// ファイルデータの送信
        /// </summary>
        public bool SendDataProc(byte[] Data, int ProcCount)
        {
            // TODO(P7): send a whole user file, moving the progress bar.
            return false;
        }

        /// <summary>
        /// 受信データの破棄
        /// </summary>
        public void ClearSerialReciveData()
        {
            // TODO(P7): drop pending received data.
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
            // TODO(P4): ask the printer for its mode and compare it with Mode (FILE: true).
            CurrentMode = 0;
            return false;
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
            // TODO(P4)
            Status = "";
            return false;
        }

        /// <summary>
        /// アイドル確認（シリアル復旧付き）
        /// </summary>
        public bool IsPrinterIdolSerialRecovery()
        {
            // TODO(P5)
            return false;
        }

        /// <summary>
        /// メモリ割り当て開始の応答待ち
        /// </summary>
        /// <returns>ステータス（"55"/"02":開始 "06":ブロック超過）</returns>
        public string WaitStartAllocate()
        {
            // TODO(P4)
            return "";
        }

        /// <summary>
        /// プリンタステータス取得
        /// </summary>
        public string GetPrinterStatus(int Timeout, bool fWait)
        {
            // TODO(P4)
            return "";
        }

        /// <summary>
        /// バージョン確認
        /// </summary>
        public bool CheckPrinterVersion(out string Model, out string Version, out string Type)
        {
            // TODO(P5)
            Model = "";
            Version = "";
            Type = "";
            return false;
        }

        /// <summary>
        /// 指定応答コードの待ち受け
        /// </summary>
        public bool WaitResponseData(int Code, int Timeout, bool fDownloadMode)
        {
            // TODO(P5)
            return false;
        }

        #endregion

        #region モード切替

        /// <summary>
        /// TPCLモードへの切替（エミュレーション停止）
        /// </summary>
        public bool ChangeTPCLMode()
        {
            // TODO(P5)
            return false;
        }

        /// <summary>
        /// ダウンロードモードへの切替
        /// </summary>
        public bool ChangeDownloadModeProc()
        {
            // TODO(P5)
            return false;
        }

        /// <summary>
        /// 設定モードへの切替
        /// </summary>
        public bool SetSettingMode(ref ZSSResponseData Response)
        {
            // TODO(P8)
            return false;
        }

        #endregion

        #region データ取得

        /// <summary>
        /// 診断情報／メンテナンス情報の取得
        /// </summary>
        public string GetDiagAndMaintenanceData(string CommandName)
        {
            // TODO(P4)
            return null;
        }

        /// <summary>
        /// Zモードシステムパラメータ等の取得
        /// </summary>
        public string GetZModeSystemParameterData(string CommandName)
        {
            // TODO(P4)
            return null;
        }

        /// <summary>
        /// パラメータの取得（取得コマンドを送り、応答の文字列を返す。失敗はnull）
        /// </summary>
        public string GetParameterData(byte[] Command)
        {
            // TODO(P6): after P4 lands (send Command, return the reply text).
            return null;
        }

        /// <summary>
        /// 受信パラメータの分解
        /// </summary>
        public string[] GetReceiveParameter(string Data)
        {
            // TODO(P4)
            return null;
        }

        /// <summary>
        /// ログデータ取得
        /// </summary>
        /// <param name="LengthOffset">データ長の位置</param>
        /// <param name="Length">データ長の桁数</param>
        public byte[] GetLogData(int LengthOffset, int Length)
        {
            // TODO(P4)
            return null;
        }

        /// <summary>
        /// エミュレーションパラメータの取得
        /// </summary>
        /// <returns>パラメータ（"NOFILE":ファイルなし null/"":失敗）</returns>
        public string EmulationGetResponseData(int ProcessType, byte[] Command, int SendTimeout, int ReceiveTimeout)
        {
            // TODO(P8)
            return null;
        }

        #endregion

        #region ファームウェアダウンロード

        /// <summary>
        /// ファームウェア本体の送信
        /// </summary>
        public bool DownloadProcSub(byte[] Data, int Offset, int PerWidth, ref int prePercent, int Timeout, bool fWaitFinish = false)
        {
            // TODO(P5)
            return false;
        }

        /// <summary>
        /// 送信間隔の待ち（指定デバイスの場合）
        /// </summary>
        public void FirmwareDLSendWait(int Wait, DeviceType Type)
        {
            // TODO(P5): sleep Wait ms when the open device is Type.
        }

        #endregion

        #region コマンド作成

        /// <summary>
        /// メモリ割り当てコマンド
        /// </summary>
        public byte[] MemoryAllocateCommand(int TTF, int Gaiji, int Basic, int Form, int Graphic)
        {
            // TODO(P4)
            return null;
        }

        /// <summary>
        /// メモリフォーマットコマンド
        /// </summary>
        public byte[] MemoryFormatCommand(int Drive, int Format)
        {
            // TODO(P4)
            return null;
        }

        /// <summary>
        /// カウンタクリアコマンド
        /// </summary>
        public byte[] CounterClearCommand(int Type)
        {
            // TODO(P4)
            return null;
        }

        /// <summary>
        /// パラメータクリアコマンド
        /// </summary>
        public byte[] CounterParameterCommand(int Destination)
        {
            // TODO(P4)
            return null;
        }

        /// <summary>
        /// コマンドモード変更コマンド
        /// </summary>
        public byte[] ModeChangeCommand(int Mode)
        {
            // TODO(P4)
            return null;
        }

        #endregion
    }
}
