using System;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「ツール」ビュークラス（TTFローダー、ファイル送信、エミュレーション開始／終了）
    /// </summary>
    public class ToolTTFView
    {
        private Form1 MainForm;

        public bool NewEmulation;                                       // true:エミュレーション種別を指定して開始
        public NewEmulationMode EmulationMode = NewEmulationMode.None;  // 開始するエミュレーション
        public string EmurationOnCommand = "";                          // 開始コマンド名（種別指定なしの場合）

        public ToolTTFView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// 自動判別エミュレーション種別の変更
        /// </summary>
        public void CheckEmulationAuto(ItemData Item)
        {
            // TODO(P8)
        }

        /// <summary>
        /// エミュレーション開始／終了スレッド（ProccessNumber.EMULATION_ON / EMULATION_OFF）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void EmulationThread(object Data)
        {
            // TODO(P8)
        }

        /// <summary>
        /// 送信ファイルの選択（FILE_SENDの前に呼ぶ）
        /// </summary>
        /// <returns>true:送信する</returns>
        public bool SelectSendFile()
        {
            // TODO(P9)
            return false;
        }

        /// <summary>
        /// ファイル送信スレッド（ProccessNumber.FILE_SEND）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void FileSendThread(object Data)
        {
            // TODO(P9)
        }

        /// <summary>
        /// TTFローダーの起動
        /// </summary>
        public void StartTTFLoader()
        {
            // TODO(P9)
        }
    }
}
