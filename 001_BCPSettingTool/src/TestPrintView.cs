using System;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「テスト印字」ビュークラス
    /// </summary>
    public class TestPrintView
    {
        private Form1 MainForm;

        public TestPrintView(Form1 form)
        {
            MainForm = form;
        }

        public void ChangeIssueSpeed(ItemData Item)
        {
            // TODO(P9)
        }

        public void ChangeLabelLengthAndWidth(ItemData Item)
        {
            // TODO(P9)
        }

        public void ChangeDispCutInterval(ItemData Item)
        {
            // TODO(P9)
        }

        public void ChangeIssueMode(ItemData Item)
        {
            // TODO(P9)
        }

        /// <summary>
        /// 印字コマンドの作成（TEST_PRINTの前に呼ぶ）
        /// </summary>
        /// <returns>true:印字を開始する</returns>
        public bool CreatePrintCommand()
        {
            // TODO(P9)
            return false;
        }

        /// <summary>
        /// テスト印字スレッド（ProccessNumber.TEST_PRINT）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void TestPrintThread(object Data)
        {
            // TODO(P9)
        }
    }
}
