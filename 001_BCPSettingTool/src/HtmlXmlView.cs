using System;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「HTML/XML ROM作成」ビュークラス
    /// Builds a ROM file from a folder of HTML/XML sources.
    /// </summary>
    public class HtmlXmlView
    {
        private Form1 MainForm;

        public HtmlXmlView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// ROM種別の変更
        /// </summary>
        public void ChangeROMType(ItemData Item)
        {
            // TODO(P10)
        }

        /// <summary>
        /// ソース一覧の作成
        /// </summary>
        public void CreateSourceList(ItemData Item)
        {
            // TODO(P10)
        }

        /// <summary>
        /// ROMファイルの作成
        /// </summary>
        public void CreateRomFile()
        {
            // TODO(P10)
        }
    }
}
