using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BCP_Setting_Tool.EMode;

namespace BCP_Setting_Tool.IMode
{
    //-----------------
    // I-Mode ﾌｧｲﾙ制御
    // Same layout as the E-mode file: alternating lines, item name then value.
    //------------------
    public class IModeFileCtrl
    {
        /// <summary>
        /// ファイルデータ作成（[項目名, ""] をフォーマット順に）
        /// </summary>
        public static List<List<string>> IModeCreateFileData(FileFormatEntry FileFormat)
        {
            // TODO(P8)
            return new List<List<string>>();
        }

        /// <summary>
        /// 画面の値をファイルデータに設定する
        /// </summary>
        public static bool IModeSetFileItemData(FileFormatEntry FileFormat, List<List<string>> FileData, Form1 form)
        {
            // TODO(P8)
            return false;
        }

        /// <summary>
        /// ファイルデータを画面に設定する
        /// </summary>
        public static bool IModeGetFileItemData(FileFormatEntry FileFormat, List<List<string>> FileData, Form1 form)
        {
            // TODO(P8)
            return false;
        }

        /// <summary>
        /// ファイルエクスポート
        /// </summary>
        public static bool IModeExportFile(string sFileName, List<List<string>> FileData)
        {
            // TODO(P8)
            return false;
        }

        /// <summary>
        /// ファイルインポート（null：異常）
        /// </summary>
        public static List<List<string>> IModeImportFile(string sFileName, FileFormatEntry FormatData)
        {
            // TODO(P8)
            return null;
        }

        /// <summary>
        /// 読み込んだ行をファイルデータにする（null：異常）
        /// </summary>
        public static List<List<string>> IModeImportData(List<string> ReadData, FileFormatEntry FormatData)
        {
            // TODO(P8)
            return null;
        }
    }
}
