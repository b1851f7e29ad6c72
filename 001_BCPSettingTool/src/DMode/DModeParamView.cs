using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BCP_Setting_Tool.DMode
{
    //=========================
    // Ｄ－Ｍｏｄｅビュー
    // The D-mode sibling of EModeView / IModeView: the "DModeInitialValue" view, its parameter
    // file (DModeFileCtrl) and the D-mode download / get buttons.
    //=========================
    public class DModeParamView
    {
        private Form1 MainForm;

        /// <summary>
        /// [項目名, 値] の並び（D-Mode ファイルデータ）
        /// </summary>
        public List<List<string>> DModeFileData = new List<List<string>>();

        public DModeParamView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// Ｄ－Ｍｏｄｅパラメータインポート
        /// </summary>
        public void OnDModeParameterImport()
        {
            // TODO(P8)
        }

        /// <summary>
        /// Ｄ－Ｍｏｄｅパラメータエクスポート
        /// </summary>
        /// <returns>true:保存した</returns>
        public bool OnDModeParameterExport()
        {
            // TODO(P8)
            return false;
        }

        /// <summary>
        /// ファイルデータを画面に設定する
        /// </summary>
        /// <param name="FileName">表示するファイル名（""：ファイル以外から）</param>
        public void SetItemImportData(string FileName)
        {
            // TODO(P8)
        }

        /// <summary>
        /// 全アイテム初期化（確認あり）
        /// </summary>
        public void InitAllItem()
        {
            // TODO(P8)
        }

        /// <summary>
        /// ダウンロードデータ（項目名、値をCR LFで区切った文字列）
        /// </summary>
        public string CreateDModeDLData()
        {
            // TODO(P8)
            return "";
        }

        /// <summary>
        /// ダウンロード準備（DMODE_PARAM_DOWNLOADの前に呼ぶ）
        /// </summary>
        /// <returns>true:ダウンロードする</returns>
        public bool DownloadDModeParameter()
        {
            // TODO(P8)
            return false;
        }

        /// <summary>
        /// 現状データ保存確認＋保存処理
        /// </summary>
        /// <returns>true:続行する false:中止</returns>
        public bool SaveConfigrationDefault()
        {
            // TODO(P8)
            return false;
        }

        /// <summary>
        /// Ｄ－Ｍｏｄｅパラメータ取得スレッド（ProccessNumber.DMODE_GET_PARAMETER）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void GetDModeParameterThread(object Data)
        {
            // TODO(P8)
        }
    }
}
