using System;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「OTFダウンロード」ビュークラス
    /// </summary>
    public class OTFView
    {
        private Form1 MainForm;

        public OTFView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// 初期表示
        /// </summary>
        public void SetDefault()
        {
            // TODO(P9)
        }

        /// <summary>
        /// ダウンロードボタンの有効／無効
        /// </summary>
        public void CheckDownloadButtonEnable()
        {
            // TODO(P9)
        }

        /// <summary>
        /// 取得ボタンの有効／無効
        /// </summary>
        public void CheckGetButtonEnabile()
        {
            // TODO(P9)
        }

        /// <summary>
        /// OTF情報取得スレッド（ProccessNumber.GET_OTF_INFO）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void GetOTFInfoThread(object Data)
        {
            // TODO(P9)
        }

        /// <summary>
        /// OTFダウンロードスレッド（ProccessNumber.OTF_DOWNLOAD）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void OTFDownloadThread(object Data)
        {
            // TODO(P9)
        }
    }
}
