using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「パラメータ設定」ビュークラス
    /// Reads and writes the printer parameters shown in the "Parameter..." views and builds the
    /// commands that set them; ZModeParameterSetting extends it for the Z-mode views.
    /// </summary>
    public class ParameterSetting
    {
        /// <summary>
        /// 受信パラメータの画面への設定
        /// </summary>
        public delegate void SetReceiveParameterDelegate(string ParameterName, string Value, object Arg);

        /// <summary>
        /// Zモードシステムパラメータ取得完了
        /// </summary>
        public delegate void GetZModeParameterCompletedDelegate(string sData);

        /// <summary>
        /// Zモード初期値取得完了
        /// </summary>
        public delegate void GetZModeDefaultParameterCompletedDelegate(string sData);

        protected Form1 MainForm;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="form">メインフォーム</param>
        public ParameterSetting(Form1 form)
        {
            MainForm = form;
            // TODO(P6): load the set-command and group tables of the selected printer.
        }

        #region 通信スレッド

        /// <summary>
        /// パラメータ取得スレッド（ProccessNumber.GET_PARAMETER）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void GetParameterThread(object Data)
        {
            // TODO(P6)
        }

        /// <summary>
        /// パラメータ設定スレッド（ProccessNumber.SET_PARAMETER）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void SetParameterThread(object Data)
        {
            // TODO(P6)
        }

        /// <summary>
        /// 設定コマンドの作成（SET_PARAMETERの前に呼ぶ）
        /// </summary>
        /// <returns>true:送信するコマンドがある</returns>
        public bool CreateSetParameterCommand()
        {
            // TODO(P6)
            return false;
        }

        #endregion

        #region 画面の連動

        public void Authentication1()
        {
            // TODO(P6)
        }

        public void Authentication2()
        {
            // TODO(P6)
        }

        public void Authentication3()
        {
            // TODO(P6)
        }

        public void InitAuthentication2(int auth1)
        {
            // TODO(P6)
        }

        public void InitAuthentication3(int auth1, int auth2)
        {
            // TODO(P6)
        }

        public void InitAuthentication4(int auth1, int auth2, int auth3)
        {
            // TODO(P6)
        }

        public void SelChangeControlCode(ItemData Item)
        {
            // TODO(P6)
        }

        public void SelChangeSystemPassword(ItemData Item)
        {
            // TODO(P6)
        }

        public void SelChangeSNMPTrap(ItemData Item)
        {
            // TODO(P6)
        }

        public void SelChangeDHCPInputType(ItemData Item)
        {
            // TODO(P6)
        }

        public void SelChangeInputType(ItemData Item)
        {
            // TODO(P6)
        }

        public void SelChangeWEPKey(ItemData Item)
        {
            // TODO(P6)
        }

        public void SelChangePACFiel(ItemData Item)
        {
            // TODO(P6)
        }

        public void SelChangeRFIDModuleType(ItemData Item)
        {
            // TODO(P6)
        }

        public void SelChangeErrorTag(ItemData Item)
        {
            // TODO(P6)
        }

        public void SelChangeRFIDUserPassword(ItemData Item)
        {
            // TODO(P6)
        }

        public void SelChangeWLANRegulatoryDomain(ItemData Item)
        {
            // TODO(P6)
        }

        /// <summary>
        /// ボンディングリストのクリア
        /// </summary>
        public void BondingAllClear(DataGridView Grid)
        {
            // TODO(P6)
        }

        /// <summary>
        /// ボンディングリストの作成
        /// </summary>
        public void CreateBondingList(DataGridView Grid)
        {
            // TODO(P6)
        }

        /// <summary>
        /// PINコードの伏せ字表示
        /// </summary>
        public void SetPinCodePassword(bool fPassword)
        {
            // TODO(P6)
        }

        #endregion

        #region エミュレーションコマンド

        /// <summary>
        /// エミュレーションパラメータのファイル名（ProcessTypeの順）
        /// 0:Z-System 1:Z-Default 2:D 3:S 4:E 5:I. The Z and D names are those of the old-style
        /// blocks (ZModeParameterSetting.CreateZModeDownloadDataCommand).
        /// </summary>
        private static readonly string[] EmulationFileName = { "ZEBRAPRM.TXT", "ZDEFAULT.TXT", "DPARAM.TXT", "SPARAM.TXT", "EPARAM.TXT", "IPARAM.TXT" };

        /// <summary>
        /// 処理種別のファイル名（範囲外は""）
        /// </summary>
        public static string GetEmulationFileName(int ProcessType)
        {
            return (ProcessType >= 0 && ProcessType < EmulationFileName.Length) ? EmulationFileName[ProcessType] : "";
        }

        /// <summary>
        /// 自動判別エミュレーション設定コマンド
        /// "EA;" and the modes to switch between, comma separated; an empty list leaves the
        /// printer's own choice.
        /// </summary>
        public byte[] CreateAutoEmulationCommand(List<string> Emulations)
        {
            return XML_Editor.Utility.SetCommandData("EA;" + string.Join(",", Emulations.ToArray()), MainForm.AppConfig.Option.ControlCode);
        }

        /// <summary>
        /// エミュレーション切替（PDL設定）コマンド
        /// "EM;" and the select code of the mode (0 Z, 2 S, 3 D, 4 E, 5 I, 8 auto 1, 9 auto 2):
        /// both spellings of an auto mode (AUTO_1/Auto1, AUTO_2/Auto2) have the same code.
        /// </summary>
        public byte[] CreatePDLSettingCommand(NewEmulationMode Mode)
        {
            return XML_Editor.Utility.SetCommandData("EM;" + ((int)Mode).ToString(), MainForm.AppConfig.Option.ControlCode);
        }

        /// <summary>
        /// エミュレーションパラメータダウンロードコマンド（データの前に付ける部分）
        /// "EW;" file name "," data length (characters) ","; the data follows, and the caller frames
        /// the whole with the control codes.
        /// </summary>
        /// <param name="ProcessType">0:Z-System 1:Z-Default 2:D 3:S 4:E 5:I</param>
        /// <param name="DataLength">データ長</param>
        public string CreateEmulationDLCommand(int ProcessType, int DataLength)
        {
            return "EW;" + GetEmulationFileName(ProcessType) + "," + DataLength.ToString() + ",";
        }

        /// <summary>
        /// エミュレーションパラメータ取得コマンド
        /// "ER;" file name, framed with the control codes.
        /// </summary>
        /// <param name="ProcessType">0:Z-System 1:Z-Default 2:D 3:S 4:E 5:I</param>
        public byte[] CreateEmulationGetCommand(int ProcessType)
        {
            return XML_Editor.Utility.SetCommandData("ER;" + GetEmulationFileName(ProcessType), MainForm.AppConfig.Option.ControlCode);
        }

        #endregion

        #region 設定コマンドテーブル

        /// <summary>
        /// 設定コマンドの作成（パラメータ値は画面から）
        /// </summary>
        /// <param name="CommandData">コマンド定義</param>
        /// <param name="Command">作成したコマンド</param>
        protected bool CreateSetCommand(SetCommandEntry.ZModeCommandData CommandData, out string Command)
        {
            // TODO(P6)
            Command = "";
            return false;
        }

        /// <summary>
        /// コマンド定義の取得（コマンド名）
        /// </summary>
        protected SetCommandEntry.ZModeCommandData GetZModeCommandData(string CommandName)
        {
            // TODO(P6)
            return null;
        }

        /// <summary>
        /// グループの取得（ビュー名）
        /// </summary>
        protected GroupEntry.Group GetGroup(string ViewName)
        {
            // TODO(P6)
            return null;
        }

        /// <summary>
        /// 受信したパラメータ値を画面に設定する
        /// </summary>
        /// <param name="ParameterName">パラメータ名（アイテムのタイトル）</param>
        /// <param name="Value">値</param>
        /// <param name="Arg">（未使用：null）</param>
        protected void SetReceiveParameter(string ParameterName, string Value, object Arg)
        {
            // TODO(P6)
        }

        #endregion
    }
}
