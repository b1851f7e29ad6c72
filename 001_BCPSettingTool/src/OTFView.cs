/*
 * Keeps the font list of the DownloadOTF view and runs the two printer jobs behind it. FileList is
 * the model, and DispFileList rebuilds the ListView from it after each change, so ListView row i
 * stands for FileList[i]; the check handler and the delete menu rely on that. GetOTFInfoThread and
 * OTFDownloadThread are thread bodies that receive the interface as an object. The first passes
 * the printer's answer through MainForm.Invoke to GetOTFInfoCompleted, which replaces the printer
 * rows and keeps the PC rows. The second sends each checked, unlocked row in list order. fDispList
 * mutes the check handler while rows are rebuilt or a locked check is put back.
 */
using BaseFunction;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using XML_Editor;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「OTFダウンロード」ビュークラス
    /// The list "OTFFileList" of the view "DownloadOTF" holds one row (OTFFileData) per font:
    ///  - the fonts the printer holds, read with "Get font information" (GET_OTF_INFO); their check
    ///    box is locked (EnableLock), and the detail column tells a font of the definition's
    ///    OpenTypeFont/PreInstalledFont list (pre-installed) from one downloaded before;
    ///  - the font files added from the PC (the list's context menu: add, delete); a checked row is
    ///    downloaded by "Start" (OTF_DOWNLOAD) once the user has accepted the licence agreement.
    ///
    /// Wire form (TPCL-style, framed by the control codes of the options):
    ///  - font information: the command "GetOTFInfo" of the command table; the printer answers one
    ///    line "file name,size" per font it holds (an empty answer: none);
    ///  - download of one font: "OD;" file name "," size, then the file's bytes as they are; the
    ///    printer answers its status ("00": stored).
    /// </summary>
    public class OTFView
    {
        /// <summary>
        /// GetItem and GetListView look controls up by these names, so they must match the view and
        /// item titles in the configuration.
        /// </summary>
        private const string VIEW_NAME = "DownloadOTF";    //OTFダウンロードビュー名
        private const string LIST_TITLE = "OTFFileList";   //フォント一覧の項目

        private Form1 MainForm;
        private List<OTFFileData> FileList = new List<OTFFileData>();  //一覧の行ごとのフォント
        private bool fDispList = false;                                 //一覧の再表示中（チェックの変更を無視する）
        /// <summary>
        /// Set once, so that calling SetDefault again neither subscribes the handler twice nor
        /// builds a second menu.
        /// </summary>
        private bool fListEvent = false;                                //一覧のイベント登録済み

        /// <summary>
        /// Signature used to hand the printer's answer back to the UI thread through
        /// MainForm.Invoke.
        /// </summary>
        private delegate void GetOTFInfoCompletedDelegate(string Info);

        public OTFView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// 一覧のフォント（表示順）
        /// </summary>
        public List<OTFFileData> OTFFileList
        {
            // Returns the field itself. GetOTFInfoCompleted replaces the field, so a reference
            // taken earlier no longer matches the display.
            get { return FileList; }
        }

        /// <summary>
        /// 初期表示
        /// </summary>
        public void SetDefault()
        {
            // Returns without touching FileList when the view or the list item is not configured.
            ListView List = GetListView();
            if (List == null)
            {
                return;
            }
            if (!fListEvent)
            {
                List.CheckBoxes = true;
                List.ItemChecked += new ItemCheckedEventHandler(List_ItemChecked);
                ContextMenuStrip Menu = new ContextMenuStrip();
                Menu.Items.Add(MainForm.AppConfig.GetDispMessage("OTFAddFileMenu"), null, new EventHandler(AddFile_Click));
                Menu.Items.Add(MainForm.AppConfig.GetDispMessage("OTFDeleteFileMenu"), null, new EventHandler(DeleteFile_Click));
                List.ContextMenuStrip = Menu;
                fListEvent = true;
            }
            // Clearing drops both the printer rows and the added PC files, so a reset starts from
            // an empty list.
            FileList.Clear();
            DispFileList();
        }

        /// <summary>
        /// ダウンロードボタンの有効／無効
        /// Enabled while an interface is checked and a font file of the PC is checked in the list.
        /// </summary>
        public void CheckDownloadButtonEnable()
        {
            ItemData Button = GetItem("StartOTFDownload");
            if (Button == null)
            {
                return;
            }
            // Printer rows are locked, so only a checked PC file enables the download.
            bool fFile = FileList.Exists(delegate(OTFFileData Data) { return !Data.EnableLock && Data.Enable; });
            Button.ItemControl.Enabled = fFile && MainForm.AppConfig.EnableInterfaceCount() > 0;
        }

        /// <summary>
        /// 取得ボタンの有効／無効
        /// Enabled while exactly one printer is checked (the FILE output cannot answer).
        /// </summary>
        public void CheckGetButtonEnabile()
        {
            ItemData Button = GetItem("StartOTFGet");
            if (Button == null)
            {
                return;
            }
            // The counts with and without the true argument must both be exactly 1. Two checked
            // interfaces, or one counted only without true, disable the button.
            Button.ItemControl.Enabled = MainForm.AppConfig.EnableInterfaceCount() == 1 &&
                                         MainForm.AppConfig.EnableInterfaceCount(true) == 1;
        }

        /// <summary>
        /// OTF情報取得スレッド（ProccessNumber.GET_OTF_INFO）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void GetOTFInfoThread(object Data)
        {
            MainForm.WaitCommDlgActive();

            GetOTFInfoCompletedDelegate Endprocess = new GetOTFInfoCompletedDelegate(GetOTFInfoCompleted);
            InterfaceData CommInterface = (InterfaceData)Data;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "GetOTFInfoTitle");

            // A failed open returns without ErrorCancelPostProcese, and GetOTFInfoCompleted is not
            // reached, so the list keeps its rows.
            if (CommPrinter.OpenProcess(CommInterface, false, MainForm.AppConfig.fIdolCheck, 5) == false)
            {
                return;
            }

            // The job continues only in a TPCL mode; otherwise it ends through the error path.
            if (CommPrinter.CheckCurrentPrintMode(PrintMode.TPCL_ALL) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            //  フォント情報の取得
            string sInfo = CommPrinter.GetDiagAndMaintenanceData("GetOTFInfo");
            // A null answer ends the job and leaves the list as it was. An empty string still
            // reaches GetOTFInfoCompleted and removes all printer rows.
            if (sInfo == null)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }
            CommPrinter.UpProgressPercent(80);

            // The connection is closed before the Invoke below. That Invoke blocks this thread
            // until GetOTFInfoCompleted has run on the UI thread.
            CommPrinter.CloseProcess(false, true, false, true, 15, false, "EndMessage");

            //  呼び出し元へ終了の通知
            MainForm.Invoke(Endprocess, new object[] { sInfo });
        }

        /// <summary>
        /// OTFダウンロードスレッド（ProccessNumber.OTF_DOWNLOAD）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void OTFDownloadThread(object Data)
        {
            MainForm.WaitCommDlgActive();

            CommAddMessage pMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            InterfaceData CommInterface = (InterfaceData)Data;
            // The send list is taken once at the start, so check changes made during the download
            // do not alter it.
            List<OTFFileData> SendList = FileList.FindAll(delegate(OTFFileData File) { return !File.EnableLock && File.Enable; });

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "OTFDownloadTitle");

            if (CommPrinter.OpenProcess(CommInterface, false, MainForm.AppConfig.fIdolCheck, 5) == false)
            {
                return;
            }

            if (CommPrinter.CheckCurrentPrintMode(PrintMode.TPCL_ALL) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            // Each font adds an integer share of 80 to the progress. With 3 fonts each adds 26, or
            // 78 in all, and with more than 80 fonts Step is 0. Math.Max prevents a division by
            // zero when the list is empty.
            int Step = 80 / Math.Max(1, SendList.Count);
            foreach (OTFFileData File in SendList)
            {
                // The whole font file is read into memory before sending. A file that can no
                // longer be read stops the job, and its name is shown in the error.
                byte[] FontData = Utility.GetFileBinaryData(File.FilePath);
                if (FontData == null)
                {
                    CommPrinter.ErrorMessage = MainForm.AppConfig.GetDispMessage("FileOpenErrorMessage") + " " + File.FileName;
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
                string Message = MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID, "OTFDownloadMessage", " " + File.FileName);
                // Shows the current font name in the communication dialog, marshalled through the
                // dialog's own Invoke.
                MainForm.CommDlg.Invoke(pMessage, new object[] { CommInterface.Name, CommInterface.DeviceName, Message });

                //  ダウンロードコマンドとフォントデータ
                byte[] Header = Utility.SetCommandData("OD;" + File.FileName + "," + FontData.Length.ToString(),
                                                       MainForm.AppConfig.Option.ControlCode);
                // The header and the font bytes go out as two sends. The header's size is
                // FontData.Length, the number of bytes actually read, not the FileSize shown in
                // the list. For example, a 2048000-byte file named A.otf gives "OD;A.otf,2048000".
                if (CommPrinter.Send(Header) == false || CommPrinter.Send(FontData) == false)
                {
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }

                //  格納の完了（ステータス）
                if (CommPrinter.GetPrinterStatus(30000, true) != "00")
                {
                    // Any status other than "00" stops the remaining fonts. Fonts sent before this
                    // point are not taken back.
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
                CommPrinter.UpProgressPercent(Step);

                //  キャンセル時の対応
                if (CommPrinter.CheckCancel() == false)
                {
                    // Cancel is checked only between fonts, so the font in progress finishes
                    // first. Returning here skips CloseProcess.
                    return;
                }
            }

            CommPrinter.CloseProcess(false, false, false, true, 10, false, "EndMessage");
        }

        /// <summary>
        /// フォント情報取得の完了：プリンタのフォントをPCのファイルの前に表示する
        /// </summary>
        /// <param name="Info">プリンタの応答（1行に "ファイル名,サイズ"）</param>
        private void GetOTFInfoCompleted(string Info)
        {
            List<OTFFileData> NewList = new List<OTFFileData>();
            // CR is stripped so that both CRLF and LF answers split into lines. For example,
            // "A.otf,1200\r\nB.otf,x" yields only A.otf, because B's size is not a number.
            foreach (string Line in Info.Replace("\r", "").Split('\n'))
            {
                string[] Field = Line.Split(',');
                long Size;
                if (Field.Length < 2 || Field[0].Trim() == "" || !long.TryParse(Field[1].Trim(), out Size))
                {
                    continue;
                }
                OTFFileData Font = new OTFFileData();
                Font.FileName = Field[0].Trim();
                Font.FilePath = "";
                Font.FileSize = Size;
                // The name without its extension is matched, so "Gothic.otf" counts as
                // pre-installed when PreFontNameList holds "Gothic".
                Font.Detail = MainForm.AppConfig.GetDispMessage(
                    MainForm.AppConfig.OTFData.PreFontNameList.Contains(Path.GetFileNameWithoutExtension(Font.FileName)) ?
                    "OTFPreInstalledFont" : "OTFPrinterFont");
                // Locking keeps the row out of the download and out of the delete menu, and a
                // click on its check is put back.
                Font.EnableLock = true;
                NewList.Add(Font);
            }
            // PCのファイルはそのまま残す
            foreach (OTFFileData File in FileList)
            {
                if (!File.EnableLock)
                {
                    // Unlocked rows are appended after the printer rows as copies; the old printer
                    // rows are dropped.
                    OTFFileData Copy = new OTFFileData();
                    Copy.Copy(File);
                    NewList.Add(Copy);
                }
            }
            FileList = NewList;
            DispFileList();
        }

        /// <summary>
        /// フォントファイルの追加（一覧のメニュー）
        /// </summary>
        private void AddFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.Filter = MainForm.AppConfig.GetFileFilter("OTFFile");
            Dialog.Multiselect = true;
            if (Dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            foreach (string Name in Dialog.FileNames)
            {
                // A path already in the list is skipped, so adding the same file twice gives one
                // row. A file of the same name from another folder is still added.
                if (FileList.Exists(delegate(OTFFileData Data) { return Data.FilePath == Name; }))
                {
                    continue;
                }
                OTFFileData File = new OTFFileData();
                File.FileName = Path.GetFileName(Name);
                File.FilePath = Name;
                File.FileSize = new FileInfo(Name).Length;
                // The folder goes into the detail column, where printer rows show their font kind
                // instead.
                File.Detail = Path.GetDirectoryName(Name);
                FileList.Add(File);
            }
            DispFileList();
        }

        /// <summary>
        /// 選択したフォントファイルの削除（プリンタのフォントは消さない）
        /// </summary>
        private void DeleteFile_Click(object sender, EventArgs e)
        {
            ListView List = GetListView();
            List<OTFFileData> Delete = new List<OTFFileData>();
            foreach (int Index in List.SelectedIndices)
            {
                // The index is checked against FileList because the list rows and FileList share
                // positions. Printer rows are never removed.
                if (Index < FileList.Count && !FileList[Index].EnableLock)
                {
                    Delete.Add(FileList[Index]);
                }
            }
            // Rows are collected first and then removed by reference, so that no index shifts
            // while SelectedIndices is being read.
            FileList.RemoveAll(delegate(OTFFileData Data) { return Delete.Contains(Data); });
            DispFileList();
        }

        /// <summary>
        /// チェックの変更（固定されたチェックは元に戻す）
        /// </summary>
        private void List_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Rebuilding the list adds checked rows, which raises this event, so the event is
            // ignored while fDispList is set.
            if (fDispList || e.Item.Index >= FileList.Count)
            {
                return;
            }
            OTFFileData File = FileList[e.Item.Index];
            if (File.EnableLock)
            {
                // Setting Checked raises ItemChecked again, and fDispList makes that nested call
                // return at once.
                fDispList = true;
                e.Item.Checked = File.Enable;
                fDispList = false;
                return;
            }
            // Only unlocked rows store the user's choice, and that choice decides what
            // OTFDownloadThread sends.
            File.Enable = e.Item.Checked;
            CheckDownloadButtonEnable();
        }

        /// <summary>
        /// 一覧の表示（ファイル名、サイズ、詳細）
        /// </summary>
        private void DispFileList()
        {
            ListView List = GetListView();
            // Each Row.Checked added below would otherwise reach List_ItemChecked and overwrite
            // Enable.
            fDispList = true;
            List.BeginUpdate();
            List.Items.Clear();
            foreach (OTFFileData File in FileList)
            {
                // The size is shown with group separators, so 1234567 becomes "1,234,567" in a
                // culture that uses commas.
                ListViewItem Row = new ListViewItem(new string[] { File.FileName, File.FileSize.ToString("#,0"), File.Detail });
                Row.Checked = File.Enable;
                List.Items.Add(Row);
            }
            List.EndUpdate();
            fDispList = false;
            MainForm.ViewPanelCtrl.OTFDownloadButtonEnable();
        }

        private ItemData GetItem(string Title)
        {
            ViewData View = MainForm.AppConfig.GetViewDataByName(VIEW_NAME);
            // Null when either the view or the item is missing.
            return (View != null) ? View.GetItemDataByTitle(Title) : null;
        }

        private ListView GetListView()
        {
            ItemData Item = GetItem(LIST_TITLE);
            // The cast has no type check, so the item named OTFFileList must be a ListView.
            return (Item != null) ? (ListView)Item.ItemControl : null;
        }
    }
}
