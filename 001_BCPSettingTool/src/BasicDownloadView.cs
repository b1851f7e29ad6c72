/*
 * Lets the user pick BASIC program and data files in a grid, encodes each one with BASICEncode,
 * and later sends them to the printer, optionally after a printer memory allocation.
 * CreateBasicFileList builds the columns and attaches the click and formatting handlers, and
 * ClearBasicFileList fills the starting rows. SelectBasicFile encodes a chosen file to show its
 * block count and grows the extra-data rows. SetMemoryAllocateParameter reads the allocation
 * controls and counts the work into iProcCount. DownloadThread then opens the interface, calls
 * MemoryAllocate, and re-encodes and sends each row through DownloadBasic. Each encode overwrites
 * the shared ReadBuffer, which DownloadBasic sends, and every step gets 90 / iProcCount percent of
 * progress.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BaseFunction;
using XML_Editor;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「BASICダウンロード」ビュークラス
    /// The grid lists the BASIC programs and data files to encode and send; ZModeDownloadView
    /// extends it with the Z-mode rows.
    /// </summary>
    public class BasicDownloadView
    {
        /// <summary>
        /// Supplies AppConfig (messages, filters, block size), ViewPanelCtrl and CommDlg, which
        /// every method here relies on.
        /// </summary>
        protected Form1 MainForm;
        protected ViewData viewData;                // このビューのデータ（なければnull）

        /// <summary>
        /// 行番号がこれより大きい行は追加データ／ファイル送信行（ここでは4、派生クラスのコンストラクタで設定し直す）
        /// </summary>
        protected int BASIC_PROGRAM_ROW_INDEX;

        /// <summary>
        /// 行ごとのダウンロードメッセージID（派生クラスのコンストラクタで設定）
        /// </summary>
        protected string[] sMsgID;

        /// <summary>
        /// 処理数（進捗の割り当てに使う）
        /// </summary>
        protected int iProcCount;

        /// <summary>
        /// エンコード済みの送信データ
        /// </summary>
        public byte[] ReadBuffer;

        // メモリ割り当てパラメータ（SetMemoryAllocateParameterで設定）
        protected bool fAllocateMemory;             // 領域を割り当てる
        /// <summary>
        /// These hold iCode values from the selected combo items and go unchanged to
        /// MemoryAllocateCommand. TTF, Gaiji and Basic fall back to 0 when their item is missing,
        /// while Form and Graphic fall back to -1.
        /// </summary>
        protected int TTFArea;
        protected int GaijiArea;
        protected int BasicArea;
        protected int FormArea = -1;
        protected int GraphicArea = -1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="form">メインフォーム</param>
        /// <param name="_ViewData">ビューデータ（なければnull）</param>
        public BasicDownloadView(Form1 form, ViewData _ViewData)
        {
            MainForm = form;
            viewData = _ViewData;
            // 0,1:BASICプログラム 2〜4:データ（BasicListDefault1〜5）、これより後の行は追加データ
            BASIC_PROGRAM_ROW_INDEX = 4;
            // 行ごとのメッセージ：0:メイン 1:システム 2以降:データ（追加データ行も最後のIDを使う）
            sMsgID = new string[] { "BasicMainDLMessage", "BasicSystemDLMessage", "BasicDataDLMessage" };
        }

        /// <summary>
        /// ファイル一覧の初期行の設定
        /// </summary>
        protected virtual void AddGridViewRowInitData(DataGridView Grid)
        {
            // Clearing first makes repeated calls replace the list instead of appending to it.
            Grid.Rows.Clear();

            // 各行の初期値はカンマ区切り（種類,開始ブロック,使用サイズ,ファイル名,,）
            for (int i = 1; i <= BASIC_PROGRAM_ROW_INDEX + 1; i++)
            {
                // With BASIC_PROGRAM_ROW_INDEX at 4, i runs from 1 to 5, so rows 0 to 4 come from
                // BasicListDefault1 to BasicListDefault5.
                Grid.Rows.Add(MainForm.AppConfig.GetDispMessage("BasicListDefault" + i.ToString()).Split(','));
            }
            // 追加データの空き行（ファイルを選ぶと次の行が増える）
            Grid.Rows.Add(MainForm.AppConfig.GetDispMessage("BasicListDefault6").Split(','));

            // ファイル名は参照ボタンで選ぶ
            for (int i = 0; i < Grid.Rows.Count; i++)
            {
                // Column 3 is read-only on every row, so a path can only get in through
                // SelectBasicFile.
                Grid[3, i].ReadOnly = true;
            }
        }

        /// <summary>
        /// ファイル一覧のクリア
        /// </summary>
        public virtual void ClearBasicFileList(DataGridView Grid)
        {
            // Re-evaluates the start button, which turns off now that no row has a file unless the
            // allocate-all check is set.
            AddGridViewRowInitData(Grid);
            SetDlStartButton();
        }

        /// <summary>
        /// ダウンロード開始ボタンの有効／無効
        /// </summary>
        /// <remarks>
        /// 全領域割り当てがチェックされているか、ファイルの選ばれた行があれば有効。
        /// インターフェイスが選ばれていなければ無効。control=null はこのビュー内からの呼び出し。
        /// </remarks>
        public virtual void SetDlStartButton(Control control = null)
        {
            // With no view data there are no controls to look up, so the button keeps its current
            // state.
            if (viewData == null)
            {
                return;
            }
            if (control != null && viewData.IsItemData(control) == false)
            {
                return;       //フレーム内のコントロールで無い場合
            }
            bool state = false;
            // The cast assumes the view defines "BasicAllocateCheck". A missing item would fail
            // here.
            CheckBox chkAll = (CheckBox)viewData.GetItemDataByTitle("BasicAllocateCheck").ItemControl;
            if (chkAll.Checked)
            {
                state = true;
            }
            else
            {
                DataGridView Grid = (DataGridView)viewData.GetItemDataByTitle("BasicFileList").ItemControl;

                for (int i = 0; i < Grid.Rows.Count; i++)
                {
                    // A row counts as chosen only when its column 3 (the file path) holds a
                    // non-empty string.
                    if (Grid[3, i].Value != null && Grid[3, i].Value.ToString() != "")
                    {
                        state = true;
                        break;
                    }
                }
            }
            // A zero result from GetCheckInterface forces the button off even when files or
            // allocation are selected.
            state = MainForm.AppConfig.GetCheckInterface() != 0 ? state : false;
            viewData.GetItemDataByTitle("StartBASICDownload").ItemControl.Enabled = state;
        }

        /// <summary>
        /// ファイル一覧のボタン（参照／クリア）
        /// </summary>
        /// <remarks>
        /// 列4:参照 列5:クリア。クリアは追加データ行が2行以上あるときその行を削除する。
        /// </remarks>
        protected virtual void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // ヘッダのクリックは行番号-1
            if (e.RowIndex < 0)
            {
                return;
            }
            DataGridView Grid = (DataGridView)sender;
            if (e.ColumnIndex == 4)
            {
                // Column 4 is the browse button, which opens the file dialog for this row.
                SelectBasicFile(Grid, e.RowIndex);
            }
            else if (e.ColumnIndex == 5)
            {
                // Clearing both the size and the path makes the row count as empty for
                // SetDlStartButton, SetMemoryAllocateParameter and DownloadThread.
                Grid[2, e.RowIndex].Value = "";
                Grid[3, e.RowIndex].Value = "";
                // With BASIC_PROGRAM_ROW_INDEX 4, extra rows start at index 5, and removal needs
                // more than 6 rows. So at least one extra-data row always stays, and rows 0 to 4
                // are only emptied, never removed.
                if (e.RowIndex >= (BASIC_PROGRAM_ROW_INDEX + 1) && Grid.Rows.Count > (BASIC_PROGRAM_ROW_INDEX + 2))
                {
                    Grid.Rows.RemoveAt(e.RowIndex);
                }
            }
            // Runs after either button, since both change column 3.
            SetDlStartButton();
        }

        /// <summary>
        /// ファイルの選択
        /// </summary>
        /// <remarks>
        /// 選んだファイルを開始ブロックからエンコードして使用ブロック数を表示する。
        /// 最後の追加データ行に選んだときは、続きの開始ブロックで次の行を追加する。
        /// </remarks>
        protected virtual void SelectBasicFile(DataGridView Grid, int RowIndex)
        {
            // CheckFileExists and CheckPathExists make the dialog refuse names that do not exist
            // before OK returns.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.AddExtension = true;
            ofd.AutoUpgradeEnabled = true;
            ofd.CheckFileExists = true;
            ofd.CheckPathExists = true;
            // 0,1行目はBASICプログラム、それ以外はデータ
            if (RowIndex < 2)
            {
                //BASIC-PROGRAM
                ofd.Filter = MainForm.AppConfig.GetFileFilter("BASICProgram");
            }
            else
            {
                //BINARY
                ofd.Filter = MainForm.AppConfig.GetFileFilter("SendFileFilter");
            }
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                int UseSize;
                bool fResult;
                string[] SendFileDefault = MainForm.AppConfig.GetDispMessage("BasicListDefault6").Split(',');
                // Built from the same block size and encode type as in DownloadThread, so the size
                // shown here matches what the download produces.
                BASICEncode BASICEncode = new BASICEncode(MainForm.AppConfig.MaintenanceBlockSize, MainForm.AppConfig.BASICData.encodeType);

                // 列1は整数（開始ブロック）
                int StartBlock = int.Parse(Grid[1, RowIndex].Value.ToString());
                if (RowIndex < 2)
                {
                    // The third argument is true only for row 0 and false for row 1. The encoded
                    // bytes land in ReadBuffer and the block count in UseSize.
                    fResult = BASICEncode.EncodeProgram(ofd.FileName, StartBlock, RowIndex == 0, out ReadBuffer, out UseSize);
                }
                else
                {
                    // Every row from 2 on, extra-data rows included, is encoded as data, with 3 as
                    // the last argument.
                    fResult = BASICEncode.EncodeData(ofd.FileName, StartBlock, out ReadBuffer, out UseSize, 3);
                }
                if (fResult)
                {
                    // Column 2 shows the block count, which is also what the next row's start
                    // block is built from.
                    Grid[2, RowIndex].Value = UseSize;

                    // Only choosing a file in the last row of the extra-data area adds a row.
                    // Re-choosing in an earlier row changes no later start blocks.
                    if (RowIndex >= (BASIC_PROGRAM_ROW_INDEX + 1) && Grid.Rows.Count - 1 == RowIndex)
                    {
                        // Example: the last row starts at block 120 and the file uses 16 blocks,
                        // so the new row from the BasicListDefault6 template starts at 136.
                        SendFileDefault[1] = (StartBlock + UseSize).ToString();
                        // Rows.Add returns the new row's index, which is used to make its path
                        // cell read-only like the others.
                        Grid[3, Grid.Rows.Add(SendFileDefault)].ReadOnly = true;
                    }
                }
                else
                {
                    // -1 means the message is shown with no line-number prefix.
                    ShowBasicErrorMsg(BASICEncode.GetLastErrorMessage(), -1);
                }
                // 列3はダウンロード時に読むフルパス
                Grid[3, RowIndex].Value = ofd.FileName;
                // The path is stored even when encoding failed, so the button can turn on. The
                // encoding error then shows up again when DownloadThread re-encodes that row.
                SetDlStartButton();
            }
        }

        /// <summary>
        /// ダウンロードスレッド
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        /// <remarks>
        /// 順に：オープン、受信データの破棄、（TPCLモードの確認と）メモリ割り当て、ファイルのある行を上から
        /// エンコードして送信。0,1行目はプログラム、それ以外はデータ。失敗した時点でエラー終了する。
        /// </remarks>
        public virtual void DownloadThread(object Data)
        {
            MainForm.WaitCommDlgActive();

            // Data is passed as object, as a thread start routine takes it, and must be an
            // InterfaceData.
            InterfaceData IFData = (InterfaceData)Data;

            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "BasicDownloadTitle");
            // If opening fails, nothing more is done here and no allocation or send takes place.
            if (CommPrinter.OpenProcess(IFData, false, false, 0) == false)
            {
                return;
            }
            // Pending received bytes are dropped before the mode check and allocation read replies
            // from the printer.
            CommPrinter.ClearSerialReciveData();
            // fModeCheck is true, so the TPCL mode check runs even when no allocation was
            // requested. Failures inside have already run the error post-processing.
            if (MemoryAllocate(CommPrinter, iProcCount, true) == false)
            {
                return;
            }

            DataGridView Grid = (DataGridView)viewData.GetItemDataByTitle("BasicFileList").ItemControl;
            // Files are re-read and re-encoded at download time, so the encoded data reflects the
            // file on disk now, not at selection.
            BASICEncode BASICEncode = new BASICEncode(MainForm.AppConfig.MaintenanceBlockSize, MainForm.AppConfig.BASICData.encodeType);
            for (int i = 0; i < Grid.Rows.Count; i++)
            {
                // Empty rows are skipped, and so are the extra-data rows, which still add nothing
                // to iProcCount.
                if (Grid[3, i].Value == null || Grid[3, i].Value.ToString() == "")
                {
                    continue;
                }
                // Cancel is checked once per file before its encode. A false result ends the
                // thread here.
                if (CommPrinter.CheckCancel() == false)
                {
                    return;
                }
                // The start block is read again from column 1, so any edit the user made after
                // selecting the file is used.
                int StartBlock = int.Parse(Grid[1, i].Value.ToString());
                string FileName = Grid[3, i].Value.ToString();
                int UseBlock;
                bool fResult;
                if (i < 2)
                {
                    fResult = BASICEncode.EncodeProgram(FileName, StartBlock, i == 0, out ReadBuffer, out UseBlock);
                }
                else
                {
                    fResult = BASICEncode.EncodeData(FileName, StartBlock, out ReadBuffer, out UseBlock, 3);
                }
                if (fResult == false)
                {
                    // Unlike SelectBasicFile, an encoding failure here is reported through the
                    // communication error path, which ends the whole download.
                    CommPrinter.ErrorMessage = BASICEncode.GetLastErrorMessage();
                    CommPrinter.ErrorCancelPostProcese();
                    return;
                }
                // Sends the ReadBuffer just filled for row i. The row index also picks the
                // progress message.
                if (DownloadBasic(CommPrinter, i, iProcCount) == false)
                {
                    return;
                }
            }

            // The close with "EndMessage" is reached only after every non-empty row was sent.
            CommPrinter.CloseProcess(false, false, false, true, 0, false, "EndMessage");
        }

        /// <summary>
        /// ファイル一覧の作成
        /// </summary>
        /// <remarks>
        /// 列は定義のBasicList順：0:種類 1:開始ブロック 2:使用サイズ 3:ファイル名 4:参照ボタン 5:クリアボタン。
        /// 行はClearBasicFileList（AddGridViewRowInitData）で入れる。
        /// </remarks>
        public void CreateBasicFileList(DataGridView Grid)
        {
            DataGridViewSetting Setting = MainForm.AppConfig.BasicListSetting;

            // Applies the shared grid settings before the columns are added from the same
            // DataGridViewSetting.
            Utility.SetGridSetting(Grid, Setting);
            Grid.MultiSelect = false;

            for (int i = 0; i < Setting.ColumnList.Count; i++)
            {
                DataGridViewColumn Column;
                // Columns 4 and 5 become buttons, and Grid_CellFormatting supplies their captions.
                if (i == 4 || i == 5)
                {
                    // 参照／クリアボタン（文字はGrid_CellFormattingで見出しと同じにする）
                    Column = new DataGridViewButtonColumn();
                }
                else
                {
                    Column = new DataGridViewTextBoxColumn();
                    // 種類と使用サイズは入力不可（ファイル名はZモードのON/OFF選択があるので行ごとに設定）
                    Column.ReadOnly = (i == 0 || i == 2);
                }
                Column.HeaderText = Setting.ColumnList[i].Name;
                Column.Width = Setting.ColumnList[i].iWidth;
                Column.SortMode = DataGridViewColumnSortMode.NotSortable;
                // Position "RIGHT" or "CENTER" picks that alignment. Any other value aligns the
                // column left.
                Column.DefaultCellStyle.Alignment =
                    (Setting.ColumnList[i].Position == "RIGHT") ? DataGridViewContentAlignment.MiddleRight
                    : ((Setting.ColumnList[i].Position == "CENTER") ? DataGridViewContentAlignment.MiddleCenter
                    : DataGridViewContentAlignment.MiddleLeft);
                Grid.Columns.Add(Column);
            }
            // The handlers are attached here, so clicks and button captions work only on grids set
            // up through this method.
            Grid.CellContentClick += new DataGridViewCellEventHandler(Grid_CellContentClick);
            Grid.CellFormatting += new DataGridViewCellFormattingEventHandler(Grid_CellFormatting);
        }

        /// <summary>
        /// 行のセルの置き換え
        /// Mono's DataGridViewCellCollection indexer inserts the cell instead of replacing it; the
        /// displaced cell that follows it is then removed, so both runtimes end with one cell per column.
        /// </summary>
        protected static void ReplaceCell(DataGridViewRow Row, int Index, DataGridViewCell Cell)
        {
            // The count is taken before assignment so the code can tell whether the runtime
            // inserted the cell or replaced it.
            int Count = Row.Cells.Count;
            Row.Cells[Index] = Cell;
            if (Row.Cells.Count > Count)
            {
                // After an insert, the old cell sits at Index + 1. Removing it keeps each later
                // cell under its own column.
                Row.Cells.RemoveAt(Index + 1);
            }
        }

        /// <summary>
        /// ボタンの文字（列の見出し）
        /// UseColumnTextForButtonValue is not used: Mono throws when a row that is not yet in the
        /// grid is given values (ZModeDownloadView.AddFileSendRow).
        /// </summary>
        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridView Grid = (DataGridView)sender;
            // The check is per cell, not per column, so a button cell swapped in by ReplaceCell
            // gets a caption and a non-button cell in a button column does not.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && Grid[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell)
            {
                // Example: every button cell in column 4 shows column 4's header text, the browse
                // caption.
                e.Value = Grid.Columns[e.ColumnIndex].HeaderText;
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// 全領域割り当てチェックの変更
        /// </summary>
        public void BasicItemCheck(CheckBox checkbox)
        {
            // The checkbox is passed on so that SetDlStartButton ignores boxes from other views.
            SetDlStartButton(checkbox);
        }

        /// <summary>
        /// 2バイト文字保存エリアチェックの変更
        /// </summary>
        /// <remarks>
        /// チェック時は基本保存エリアの選択を外して無効にし、外したときは有効にして初期値に戻す。
        /// </remarks>
        public void RetainBasicAreaCheck(CheckBox checkbox)
        {
            // Checkboxes outside this view's frame are ignored, which lets the same handler run
            // for every view.
            if (viewData == null || viewData.IsItemData(checkbox) == false)
            {
                return;       //フレーム内のコントロールで無い場合
            }
            // 基本保存エリア
            ItemData ComboBasicArea = viewData.GetItemDataByTitle("BasicBasicArea");
            if (ComboBasicArea != null)
            {
                // Checking the box clears and disables the basic area combo, so
                // SetMemoryAllocateParameter uses the fixed code 170.
                if (checkbox.Checked == true)
                {
                    ((ComboBox)ComboBasicArea.ItemControl).SelectedIndex = -1;
                    ((ComboBox)ComboBasicArea.ItemControl).Enabled = false;
                }
                else
                {
                    ((ComboBox)ComboBasicArea.ItemControl).Enabled = true;
                    // Unchecking restores the combo's initial selection, because the selection was
                    // set to -1 while the box was checked.
                    MainForm.ViewPanelCtrl.ItemCtrlInitializeComboBox(ComboBasicArea);
                }
            }
        }

        /// <summary>
        /// 表示データの変更
        /// </summary>
        /// <remarks>
        /// メンテナンスのPCセーブエリア表示と同じ計算：総ブロック数（2バイト文字保存エリアの選択）から
        /// 各エリアのブロック数を引いた残りを"BasicPCSaveArea"に表示する（項目が無ければ表示しない）。
        /// </remarks>
        public void SelChangeDispData(Control control)
        {
            // Controls outside this view are ignored, and the PC save area text is left unchanged.
            if (viewData == null || viewData.IsItemData(control) == false)
            {
                return;       //フレーム内のコントロールで無い場合
            }

            //  PCセーブエリアサイズ(ブロック数)初期化
            int iBlock = MainForm.AppConfig.MaintenanceNumBlock;

            //  ２バイト文字保存エリア用管理ブロック数の設定
            ItemData Item = viewData.GetItemDataByTitle("Basic2ByteChar");
            if (Item != null)
            {
                // The selected two-byte area item's iCode replaces the MaintenanceNumBlock default
                // as the total block count.
                iBlock = Item.selectItem[((ComboBox)Item.ItemControl).SelectedIndex].iCode;
            }

            ItemData ComboBasicArea = viewData.GetItemDataByTitle("BasicBasicArea");
            ItemData EditPCSaveArea = viewData.GetItemDataByTitle("BasicPCSaveArea");
            ItemData CheckRetainBasicArea = viewData.GetItemDataByTitle("BasicRetainBasicArea");

            // While the two-byte area is retained, no free size is computed and the PC save field
            // is blanked.
            if ((CheckRetainBasicArea != null) && ((CheckBox)CheckRetainBasicArea.ItemControl).Checked == true)
            {
                if (ComboBasicArea != null)
                {
                    ((ComboBox)ComboBasicArea.ItemControl).SelectedIndex = -1;
                    ((ComboBox)ComboBasicArea.ItemControl).Enabled = false;
                }
                if (EditPCSaveArea != null)
                {
                    EditPCSaveArea.ItemControl.Text = "";
                }
            }
            else
            {
                // 各エリアの先頭の数値（KB）をブロック数にする
                int iPcSvBlocks = iBlock - GetAreaBlock("BasicTTFArea") - GetAreaBlock("BasicGaijiArea")
                    - GetAreaBlock("BasicBasicArea") - GetAreaBlock("BasicFormArea") - GetAreaBlock("BasicGraphicArea");

                //  表示部更新
                if (EditPCSaveArea != null)
                {
                    // Example: 256 total blocks with 4 KB blocks, TTF "64 KB" (16 blocks), Gaiji
                    // "32 KB" (8), Basic "128 KB" (32), and Form and Graphic missing (0 each).
                    // That leaves 200 blocks, shown as "800 KB (200 …)".
                    String sMessage = MainForm.AppConfig.GetDispMessage("AllocateBlock");
                    EditPCSaveArea.ItemControl.Text = string.Format("{0} KB ({1} {2})",
                        iPcSvBlocks * MainForm.AppConfig.MaintenanceBlockSize, iPcSvBlocks, sMessage);
                }
            }
        }

        /// <summary>
        /// エリアのコンボボックスの選択（"64 KB"など）のブロック数（項目が無ければ0）
        /// </summary>
        private int GetAreaBlock(string Title)
        {
            // A missing item counts as 0 blocks, so the view may omit any of the five areas.
            ItemData Item = viewData.GetItemDataByTitle(Title);
            if (Item == null)
            {
                return 0;
            }
            ComboBox Combo = (ComboBox)Item.ItemControl;
            String Area = (String)Combo.Items[Combo.SelectedIndex];
            // The number before the first space is read as KB and divided with integer division.
            // "6 KB" with 4 KB blocks gives 1 block.
            return int.Parse(Area.Split(' ')[0]) / MainForm.AppConfig.MaintenanceBlockSize;
        }

        /// <summary>
        /// メモリ割り当てパラメータの設定
        /// </summary>
        /// <param name="control">押されたボタン</param>
        /// <returns>true:このビューのボタンでダウンロードを開始する</returns>
        public bool SetMemoryAllocateParameter(Control control)
        {
            // A false result tells the caller this button belongs to another view, so this view
            // starts no download.
            if (viewData == null || viewData.IsItemData(control) == false)
            {
                return false;       //フレーム内のコントロールで無い場合
            }

            ItemData Item = viewData.GetItemDataByTitle("BasicAllocateCheck");
            // Allocation is requested only when the check exists and is ticked.
            fAllocateMemory = (Item != null) && ((CheckBox)Item.ItemControl).Checked;

            Item = viewData.GetItemDataByTitle("BasicTTFArea");
            TTFArea = (Item != null) ? Item.selectItem[((ComboBox)Item.ItemControl).SelectedIndex].iCode : 0;

            Item = viewData.GetItemDataByTitle("BasicGaijiArea");
            GaijiArea = (Item != null) ? Item.selectItem[((ComboBox)Item.ItemControl).SelectedIndex].iCode : 0;

            Item = viewData.GetItemDataByTitle("BasicBasicArea");
            if (Item != null)
            {
                ItemData CheckItem = viewData.GetItemDataByTitle("BasicRetainBasicArea");
                // A ticked retain box overrides the combo, whose selection RetainBasicAreaCheck
                // set to -1.
                if ((CheckItem != null) && ((CheckBox)CheckItem.ItemControl).Checked == true)
                {
                    // 2バイト文字保存エリアを残すときは固定のコード（メンテナンスと同じ）
                    BasicArea = 170;
                }
                else
                {
                    BasicArea = Item.selectItem[((ComboBox)Item.ItemControl).SelectedIndex].iCode;
                }
            }
            else
            {
                BasicArea = 0;
            }

            Item = viewData.GetItemDataByTitle("BasicFormArea");
            // A missing Form or Graphic item gives -1, unlike the 0 used for the other areas.
            FormArea = (Item != null) ? Item.selectItem[((ComboBox)Item.ItemControl).SelectedIndex].iCode : -1;

            Item = viewData.GetItemDataByTitle("BasicGraphicArea");
            GraphicArea = (Item != null) ? Item.selectItem[((ComboBox)Item.ItemControl).SelectedIndex].iCode : -1;

            // 処理数：割り当て＋ファイルのある行（進捗の割り当てに使う、0にはしない）
            iProcCount = fAllocateMemory ? 1 : 0;
            // The grid is found as the first DataGridView in the item list rather than by title.
            ItemData GridItem = viewData.ItemList.Find(delegate(ItemData x) { return x.ItemControl is DataGridView; });
            if (GridItem != null)
            {
                DataGridView Grid = (DataGridView)GridItem.ItemControl;
                for (int i = 0; i < Grid.Rows.Count; i++)
                {
                    if (Grid[3, i].Value != null && Grid[3, i].Value.ToString() != "")
                    {
                        // Each row with a path adds one step, and allocation adds one more.
                        iProcCount++;
                    }
                }
            }
            // Example: allocation ticked and two files gives 3. Nothing chosen gives 0, which is
            // raised to 1 so that 90 / ProcCount never divides by zero.
            iProcCount = Math.Max(1, iProcCount);
            return true;
        }

        /// <summary>
        /// メモリ割り当て
        /// </summary>
        /// <param name="CommPrinter">通信</param>
        /// <param name="ProcCount">処理数（進捗の割り当て）</param>
        /// <param name="fModeCheck">true:先にTPCLモードであることを確認する</param>
        /// <returns>false:失敗（エラー終了は済み）</returns>
        /// <remarks>
        /// "BasicAllocateCheck"がチェックされていなければ割り当てない。割り当てはメンテナンスと同じ手順：
        /// コマンド送信、割り当て開始（"55"/"02"）の確認、アイドルになるまで500ms間隔で待つ。
        /// </remarks>
        protected bool MemoryAllocate(CommunicationPrinter CommPrinter, int ProcCount, bool fModeCheck)
        {
            // The current printer mode must match one of the TPCL_ALL label modes before anything
            // is sent.
            if (fModeCheck && CommPrinter.CheckCurrentPrintMode(PrintMode.TPCL_ALL) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return false;
            }
            // No allocation requested counts as success, with nothing sent and no progress added.
            if (fAllocateMemory == false)
            {
                return true;
            }

            // This step's progress share. With ProcCount 3 it is 30: 15 after sending and 15 after
            // the wait.
            int Progress = 90 / ProcCount;
            CommAddMessage commAddMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            // Invoke runs SetMessage on the thread that owns CommDlg, since this method runs from
            // the download thread.
            MainForm.CommDlg.Invoke(commAddMessage, new object[] { CommPrinter.IFData.Name, CommPrinter.IFData.DeviceName,
                MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID, "BasicAllocateMessage") });

            if (CommPrinter.Send(CommPrinter.MemoryAllocateCommand(TTFArea, GaijiArea, BasicArea, FormArea, GraphicArea)) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return false;
            }
            CommPrinter.UpProgressPercent(Progress / 2);

            //	割り当て開始
            string sInfomation = CommPrinter.WaitStartAllocate();
            // "55" and "02" both mean the allocation started. "06" gets the block-over message,
            // and any other code is shown inside PrinterErrorMessage.
            if ((sInfomation != "55") && (sInfomation != "02"))
            {
                if (sInfomation == "06")
                {
                    CommPrinter.ErrorMessage = MainForm.AppConfig.GetDispMessage("AllocateBlockOver");
                }
                else
                {
                    CommPrinter.ErrorMessage = string.Format(MainForm.AppConfig.GetDispMessage("PrinterErrorMessage"), sInfomation);
                }
                CommPrinter.ErrorCancelPostProcese();
                return false;
            }

            //  メモリー割り当て待
            for (int i = 0; i < CommPrinter.ALLOCATE_WAIT_COUNT; i++)
            {
                // Cancel is checked before each 500 ms poll, so a cancel takes effect within about
                // half a second.
                if (CommPrinter.CheckCancel() == false)
                {
                    return false;
                }
                Thread.Sleep(500);
                // Idle means the allocation finished, which ends the wait.
                if (CommPrinter.IsPrinterIdol(out sInfomation) == true)
                {
                    break;
                }
                // While busy the printer must keep answering "55" or "02". Any other code ends
                // with an error.
                if ((sInfomation != "55") && (sInfomation != "02"))
                {
                    CommPrinter.ErrorMessage = string.Format(MainForm.AppConfig.GetDispMessage("PrinterErrorMessage"), sInfomation);
                    CommPrinter.ErrorCancelPostProcese();
                    return false;
                }
            }
            // Adding the remainder makes the two halves sum to exactly Progress. With ProcCount 8,
            // Progress is 11, so 5 is added after sending and 6 here.
            CommPrinter.UpProgressPercent(Progress - Progress / 2);
            return true;
        }

        /// <summary>
        /// 指定行のエンコード済みデータ（ReadBuffer）の送信
        /// </summary>
        /// <param name="CommPrinter">通信</param>
        /// <param name="RowIndex">行（メッセージsMsgIDの選択）</param>
        /// <param name="ProcCount">処理数（進捗の割り当て）</param>
        /// <returns>false:失敗（エラー終了は済み）</returns>
        /// <remarks>
        /// ReadBufferはブロックのフレーム（BASICEncode、またはZモードのパラメータブロック）で、そのまま送る。
        /// 送信後、プリンタが書き込みを終えてアイドル（"00"）になるのを待つ。"02"/"55"以外はエラー。
        /// </remarks>
        protected bool DownloadBasic(CommunicationPrinter CommPrinter, int RowIndex, int ProcCount)
        {
            CommAddMessage commAddMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            // The index is clamped to the last message ID. With three IDs, rows 2 and above,
            // extra-data rows included, all use "BasicDataDLMessage".
            MainForm.CommDlg.Invoke(commAddMessage, new object[] { CommPrinter.IFData.Name, CommPrinter.IFData.DeviceName,
                MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID, sMsgID[Math.Min(RowIndex, sMsgID.Length - 1)]) });

            // A null or empty buffer gets the encode-failure message before anything is sent.
            if (ReadBuffer == null || ReadBuffer.Length == 0)
            {
                CommPrinter.ErrorMessage = ErrorMessage.IDS_ENCMSG_FAIL;
                CommPrinter.ErrorCancelPostProcese();
                return false;
            }

            // 1024バイトずつ送り、進捗を送信量に合わせて進める
            int Progress = 90 / ProcCount;
            int Done = 0;
            for (int Offset = 0; Offset < ReadBuffer.Length; Offset += 1024)
            {
                int Length = Math.Min(1024, ReadBuffer.Length - Offset);
                if (CommPrinter.Send(ReadBuffer, Offset, Length, 5000) == false)
                {
                    CommPrinter.ErrorCancelPostProcese();
                    return false;
                }
                // The running total is computed in long, so Progress times the byte count cannot
                // overflow, and only the change is reported. Example: Progress 30 and 2500 bytes
                // give 12, 24, then 30, so the steps are +12, +12 and +6.
                int Now = (int)((long)Progress * (Offset + Length) / ReadBuffer.Length);
                CommPrinter.UpProgressPercent(Now - Done);
                Done = Now;
            }

            //  書き込み終了待ち
            string sInfomation = "";
            // Unlike MemoryAllocate, this loop polls first and sleeps after, and it does not check
            // for cancel.
            for (int i = 0; i < CommPrinter.ALLOCATE_WAIT_COUNT; i++)
            {
                if (CommPrinter.IsPrinterIdol(out sInfomation) == true)
                {
                    return true;
                }
                // "55" and "02" mean the printer is still writing. Any other non-idle code stops
                // the wait at once.
                if ((sInfomation != "55") && (sInfomation != "02"))
                {
                    break;
                }
                Thread.Sleep(500);
            }
            // Reached both on an unexpected code and when ALLOCATE_WAIT_COUNT polls pass without
            // idle. The message shows the last code received.
            CommPrinter.ErrorMessage = string.Format(MainForm.AppConfig.GetDispMessage("PrinterErrorMessage"), sInfomation);
            CommPrinter.ErrorCancelPostProcese();
            return false;
        }

        /// <summary>
        /// BASICエンコードエラーの表示
        /// </summary>
        /// <param name="Message">エラーメッセージ</param>
        /// <param name="Line">行番号（-1:なし）</param>
        protected void ShowBasicErrorMsg(string Message, int Line)
        {
            // 行番号はErrorMessageの書式と同じ「行 : メッセージ」
            string sMessage = (Line >= 0) ? string.Format("{0} : {1}", Line, Message) : Message;
            // The message box is modal, so SelectBasicFile goes on only after the user closes it.
            MessageBox.Show(sMessage, MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
