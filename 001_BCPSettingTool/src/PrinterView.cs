using System;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「プリンタ／インターフェイス」ビュークラス
    /// The printer model choice and the list of interfaces (AppConfig.IFList) the jobs run on.
    /// </summary>
    public class PrinterView
    {
        private Form1 MainForm;

        public PrinterView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// プリンタ一覧の初期化
        /// </summary>
        public void InitializePrinterList(ItemData Item)
        {
            // TODO(P3)
        }

        /// <summary>
        /// プリンタ選択の変更
        /// </summary>
        public void SelChangePrinter(ItemData Item)
        {
            // TODO(P3)
        }

        /// <summary>
        /// インターフェイス一覧の表示
        /// </summary>
        public void DispInterfaceList()
        {
            // TODO(P3)
        }

        /// <summary>
        /// インターフェイスのチェック状態の変更
        /// </summary>
        /// <param name="Item">インターフェイス一覧</param>
        /// <param name="Index">チェックが変わった行</param>
        public void ChangeCheckStatus(ItemData Item, int Index)
        {
            // TODO(P3)
        }

        /// <summary>
        /// インターフェイス一覧の選択変更
        /// </summary>
        public void SelChangeList(ItemData Item)
        {
            // TODO(P3)
        }

        /// <summary>
        /// インターフェイスの削除
        /// </summary>
        public void DelInterface(ItemData Item)
        {
            // TODO(P3)
        }

        /// <summary>
        /// インターフェイス一覧のインポート
        /// </summary>
        public void ImportInterface()
        {
            // TODO(P3)
        }

        /// <summary>
        /// インターフェイス一覧のエクスポート
        /// </summary>
        public void ExportInterface()
        {
            // TODO(P3)
        }
    }
}
