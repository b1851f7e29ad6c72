using BaseFunction;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using XML_Editor;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「テスト印字」ビュークラス
    /// The test print view ("TestPrintSetting") prints one label job with the data of the chosen
    /// resolution (AppConfig.TestPrintList, the definition's TestPrint/&lt;resolution&gt; blocks):
    /// its speed list, the ranges of the label length and width, its XSCommandParam (the issue
    /// parameters; the items of the view override them) and its patterns.
    ///
    /// The print command (PrintCommand) is a TPCL-style label issue, every command framed by the
    /// control codes of the options (ControlCode[0] + command + ControlCode[1] + ControlCode[2]):
    ///   1. "D" llll "," wwww                 label size: length and width in 0.1 mm, 4 digits each
    ///   2. "C"                               clear the image buffer
    ///   3. the lines of the pattern file     one command per non-empty line, as written
    ///   4. "XS;I," IssueCnt(4 digits) "," CutInterval(3 digits) "," Sensor "," IssueMode ","
    ///      Speed "," IssueType "," Rotation "," SubSensor "," ResStatus
    ///                                        issue: the XSCommandParam fields in their order
    /// The pattern file (PrintPattern.FileName, type TPCL_COMMAND) holds the drawing commands of
    /// the pattern for that resolution; it lies in the TestPrint folder of the tool. The cut
    /// interval counts only for the cut issue type (otherwise 0). With ResStatus 1 the printer
    /// answers a status after the issue, and the job waits for it.
    /// </summary>
    public class TestPrintView
    {
        private const string VIEW_NAME = "TestPrintSetting";   //テスト印字ビュー名
        private const string PATTERN_FOLDER = "TestPrint";      //パターンファイルのフォルダ
        private const int ISSUE_TYPE_CUT = 2;                   //発行種別：カット（IssueTypeのコード）

        private Form1 MainForm;
        private XSCommandParam PrintParam = new XSCommandParam();   //発行パラメータ（選択中の解像度）

        /// <summary>
        /// 送信する印字コマンド（CreatePrintCommandで作成）
        /// </summary>
        public byte[] PrintCommand { get; private set; }
        private bool fStatusResponse = false;                       //発行後にステータス応答を待つ

        public TestPrintView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// 解像度の変更：印字速度の一覧をその解像度のものにする
        /// </summary>
        public void ChangeIssueSpeed(ItemData Item)
        {
            ApplicationConfiguration.TestPrintData Print = GetPrintData(Item);
            ItemData Speed = GetItem("IssueSpeed");
            if (Print == null || Speed == null)
            {
                return;
            }
            Speed.selectItem = new List<SelectItem>(Print.SpeedList);
            Speed.Default = Print.SpeedDefault;
            MainForm.ViewPanelCtrl.ItemCtrlInitializeComboBox(Speed);

            // The issue parameters that no item of the view sets come with the resolution.
            PrintParam.Rotation = Print.XSCommand.Rotation;
            PrintParam.SubSensor = Print.XSCommand.SubSensor;
            PrintParam.ResStatus = Print.XSCommand.ResStatus;
        }

        /// <summary>
        /// 解像度の変更：ラベル長・ラベル幅の範囲と初期値をその解像度のものにする
        /// </summary>
        public void ChangeLabelLengthAndWidth(ItemData Item)
        {
            ApplicationConfiguration.TestPrintData Print = GetPrintData(Item);
            if (Print == null)
            {
                return;
            }
            SetNumericFormat(GetItem("LabelLength"), Print.LabelLength);
            SetNumericFormat(GetItem("LabelWidth"), Print.LabelWidth);
        }

        /// <summary>
        /// 発行種別の変更：カット間隔はカット発行の時だけ表示する
        /// </summary>
        public void ChangeDispCutInterval(ItemData Item)
        {
            int Index = ((ComboBox)Item.ItemControl).SelectedIndex;
            if (Index < 0 || Index >= Item.selectItem.Count)
            {
                return;
            }
            PrintParam.IssueType = Item.selectItem[Index].iCode;

            ItemData Cut = GetItem("CutInterval");
            if (Cut == null)
            {
                return;
            }
            bool fVisible = (PrintParam.IssueType == ISSUE_TYPE_CUT);
            Cut.ItemControl.Visible = fVisible;
            if (Cut.ItemLabel != null)
            {
                Cut.ItemLabel.Visible = fVisible;
            }
            if (Cut.ItemUnit != null)
            {
                Cut.ItemUnit.Visible = fVisible;
            }
        }

        /// <summary>
        /// 発行モードの変更
        /// </summary>
        public void ChangeIssueMode(ItemData Item)
        {
            int Index = ((ComboBox)Item.ItemControl).SelectedIndex;
            if (Index < 0 || Index >= Item.selectItem.Count)
            {
                return;
            }
            PrintParam.IssueMode = Item.selectItem[Index].iCode;
        }

        /// <summary>
        /// 印字コマンドの作成（TEST_PRINTの前に呼ぶ）
        /// </summary>
        /// <returns>true:印字を開始する</returns>
        public bool CreatePrintCommand()
        {
            ItemData Resolution = GetItem("PrintResolution");
            ApplicationConfiguration.TestPrintData Print = (Resolution != null) ? GetPrintData(Resolution) : null;
            if (Print == null)
            {
                return false;
            }

            // 印字パターン（パターンの選択コードがパターン一覧の番号）
            PrintPattern Pattern = null;
            ItemData PatternItem = GetItem("PrintPattern");
            int PatternIndex = (PatternItem != null) ? GetSelectCode(PatternItem, 0) : 0;
            if (PatternIndex >= 0 && PatternIndex < Print.PatternList.Count)
            {
                Pattern = Print.PatternList[PatternIndex];
            }
            List<string> PatternLines = new List<string>();
            if (Pattern == null ||
                !Utility.GetFileStringData(Path.Combine(MainForm.AppConfig.ApplicationRootPath, PATTERN_FOLDER, Pattern.FileName), PatternLines))
            {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("FileOpenErrorMessage"), MainForm.AppConfig.AppInfo.AppTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // 発行パラメータ：ビューの項目の値、項目の無いものは定義の値
            XSCommandParam XS = new XSCommandParam();
            XS.IssueMode = PrintParam.IssueMode;
            XS.IssueType = PrintParam.IssueType;
            XS.Rotation = PrintParam.Rotation;
            XS.SubSensor = PrintParam.SubSensor;
            XS.ResStatus = PrintParam.ResStatus;
            XS.IssueCnt = (int)GetNumericValue(GetItem("IssueCount"), Print.XSCommand.IssueCnt);
            XS.CutInterval = (XS.IssueType == ISSUE_TYPE_CUT) ? (int)GetNumericValue(GetItem("CutInterval"), Print.XSCommand.CutInterval) : 0;
            XS.Sensor = GetSelectCode(GetItem("Sensor"), Print.XSCommand.Sensor);
            XS.Speed = GetSelectCode(GetItem("IssueSpeed"), Print.XSCommand.Speed);
            int Length = (int)Math.Round(GetNumericValue(GetItem("LabelLength"), 0) * 10);
            int Width = (int)Math.Round(GetNumericValue(GetItem("LabelWidth"), 0) * 10);

            byte[] ControlCode = MainForm.AppConfig.Option.ControlCode;
            List<byte> Command = new List<byte>();
            Command.AddRange(Utility.SetCommandData("D" + Length.ToString("D4") + "," + Width.ToString("D4"), ControlCode));
            Command.AddRange(Utility.SetCommandData("C", ControlCode));
            foreach (string Line in PatternLines)
            {
                if (Line.Trim().Length > 0)
                {
                    Command.AddRange(Utility.SetCommandData(Line.Trim(), ControlCode));
                }
            }
            Command.AddRange(Utility.SetCommandData(string.Format("XS;I,{0:D4},{1:D3},{2},{3},{4},{5},{6},{7},{8}",
                XS.IssueCnt, XS.CutInterval, XS.Sensor, XS.IssueMode, XS.Speed, XS.IssueType,
                XS.Rotation, XS.SubSensor, XS.ResStatus), ControlCode));
            PrintCommand = Command.ToArray();
            fStatusResponse = (XS.ResStatus == 1);
            return true;
        }

        /// <summary>
        /// テスト印字スレッド（ProccessNumber.TEST_PRINT）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void TestPrintThread(object Data)
        {
            MainForm.WaitCommDlgActive();

            InterfaceData CommInterface = (InterfaceData)Data;
            byte[] Command = PrintCommand;
            bool fWaitStatus = fStatusResponse;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "TestPrintTitle");

            if (CommPrinter.OpenProcess(CommInterface) == false)
            {
                return;
            }

            if (CommPrinter.CheckCurrentPrintMode(PrintMode.TPCL_ALL) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            //  印字コマンド
            if (CommPrinter.Send(Command) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(40);

            //  キャンセル時の対応
            if (CommPrinter.CheckCancel() == false)
            {
                return;
            }

            //  発行後のステータス応答（ステータス応答ありの場合）
            if (fWaitStatus)
            {
                if (CommPrinter.GetPrinterStatus(20000, true) != "00")
                {
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
            }

            CommPrinter.UpProgressPercent(50);

            CommPrinter.CloseProcess(false, false, false, true, 10, false, "EndMessage");
        }

        /// <summary>
        /// テスト印字ビューの項目（無ければnull）
        /// </summary>
        private ItemData GetItem(string Title)
        {
            ViewData View = MainForm.AppConfig.GetViewDataByName(VIEW_NAME);
            return (View != null) ? View.GetItemDataByTitle(Title) : null;
        }

        /// <summary>
        /// 解像度の項目で選択されている解像度のデータ（選択コードがTestPrintListの番号、無ければnull）
        /// </summary>
        private ApplicationConfiguration.TestPrintData GetPrintData(ItemData Resolution)
        {
            int Code = GetSelectCode(Resolution, -1);
            if (Code < 0 || Code >= MainForm.AppConfig.TestPrintList.Count)
            {
                return null;
            }
            return MainForm.AppConfig.TestPrintList[Code];
        }

        /// <summary>
        /// コンボボックスの選択コード（項目が無い・未選択ならDefault）
        /// </summary>
        private int GetSelectCode(ItemData Item, int Default)
        {
            if (Item == null)
            {
                return Default;
            }
            int Index = ((ComboBox)Item.ItemControl).SelectedIndex;
            if (Index < 0 || Index >= Item.selectItem.Count)
            {
                return Default;
            }
            return Item.selectItem[Index].iCode;
        }

        /// <summary>
        /// NumericUpDownの値（項目が無ければDefault）
        /// </summary>
        private decimal GetNumericValue(ItemData Item, decimal Default)
        {
            return (Item != null) ? ((NumericUpDown)Item.ItemControl).Value : Default;
        }

        /// <summary>
        /// NumericUpDownの書式（範囲・初期値）の変更
        /// </summary>
        private void SetNumericFormat(ItemData Item, string DataFormat)
        {
            if (Item == null || DataFormat == "")
            {
                return;
            }
            Item.DataFormat = DataFormat;
            MainForm.ViewPanelCtrl.ItemInitializeNumericUpDown(Item);
        }
    }
}
