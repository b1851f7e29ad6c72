/*
 * Builds the Z-mode download page on top of BasicDownloadView and sends its contents to a printer.
 * The grid holds fixed rows for BASIC programs and parameter or initial data, an extra D-mode row
 * when the configuration names a D-mode format file, then an on/off row for Z-mode emulation at
 * BASIC_PROGRAM_ROW_INDEX, then a growing list of raw send-file rows. Grid events keep the on/off
 * combo and the start button in step with what the user picks. DownloadThread walks every row over
 * one CommunicationPrinter connection. DownloadParamThread sends the single row chosen by
 * ZModeDownloadType. Both rely on SystemModeBasic and EncodeBasic, which share the inherited
 * iProcCount progress counter and the ReadBuffer.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using XML_Editor;

namespace BCP_Setting_Tool.ZMode
{
    public class ZModeDownloadView : BasicDownloadView
    {
        /// <summary>
        /// Editing control of the on/off combo while it is being edited.
        /// GridView_EditingControlShowing attaches the selection handler to it, and
        /// DataGridView_CellEndEdit detaches that handler and clears this field.
        /// </summary>
        DataGridViewComboBoxEditingControl dataGridViewComboBox;
        /// <summary>
        /// Set in the constructor when a D-mode format file is configured. It adds the D-mode
        /// initial-data row and moves the on/off row from index 4 to index 5.
        /// </summary>
        private bool fDModeEnable = false;

        /// <summary>
        /// Read by DownloadParamThread. When true, emulation is switched back on after the
        /// download, and a failed reconnect then counts as a failure.
        /// </summary>
        public bool ZModeStartUpEnabled { get; set; }
        /// <summary>
        /// Holds a DownloadType value as an int. DownloadParamThread reads it and then resets it to
        /// Default, so the caller must set it again before each run.
        /// </summary>
        public int ZModeDownloadType { get; set; }

        public enum DownloadType
        {
            Default = -1,
            SystemParameter,
            InitAndTable,
            DModeInitial,
            SModeInitial,
            EModeInitial,
            IModeInitial,
        };
        public ZModeDownloadView(Form1 form, ViewData _ViewData)
            : base(form,_ViewData)
        {
            // Without D-mode, rows 0 to 3 hold the default entries, row 4 is the on/off row, and
            // send-file rows start at 5. With D-mode each of these moves down by one.
            BASIC_PROGRAM_ROW_INDEX = 4;

            ZModeStartUpEnabled = true;
            if (form.AppConfig.DModeParam.FormatFileName != "")
            {
                fDModeEnable = true;
                BASIC_PROGRAM_ROW_INDEX = 5;
                sMsgID = new string[] { "BasicMainDLMessage", "BasicSystemDLMessage",
                     "ZModeSystemParamDLMessage", "ZModeInitDataDLMessage", "DModeInitDataDLMessage",
                     "Dummy", "SendFileTitle" };
            }
            else
            {
            sMsgID = new string[] { "BasicMainDLMessage", "BasicSystemDLMessage",
                 "ZModeSystemParamDLMessage", "ZModeInitDataDLMessage",
                 "Dummy", "SendFileTitle" };
            }
            // Default makes DownloadParamThread fall back to its default title and type.
            ZModeDownloadType = (int)DownloadType.Default;
        }

        /// <summary>
        /// Rebuilds the grid from scratch. Each fixed row comes from a comma-separated display
        /// message whose fields fill the columns in order. In D-mode the key gains "-D", so
        /// "BasicListDefault1" becomes "BasicListDefault1-D".
        /// </summary>
        protected override void AddGridViewRowInitData(DataGridView Grid)
        {
            DataGridViewComboBoxCell dataGridViewComboBoxCell;

            Grid.Rows.Clear();
            string DModeSuffix = fDModeEnable ? "-D":"";

            string[] SystemDefault = MainForm.AppConfig.GetDispMessage("BasicListDefault1"+DModeSuffix).Split(',');
            string[] ErrorDefault = MainForm.AppConfig.GetDispMessage("BasicListDefault2"+ DModeSuffix).Split(',');
            string[] SaleOpenDefault = MainForm.AppConfig.GetDispMessage("BasicListDefault4"+ DModeSuffix).Split(',');
            string[] PluDefault = MainForm.AppConfig.GetDispMessage("BasicListDefault5"+ DModeSuffix).Split(',');
            string[] DModeInitDefault = MainForm.AppConfig.GetDispMessage("BasicListDefault7"+ DModeSuffix).Split(',');
            string[] SendFileDefault = MainForm.AppConfig.GetDispMessage("BasicListDefault6"+ DModeSuffix).Split(',');

            Grid.Rows.Add(SystemDefault);
            Grid.Rows.Add(ErrorDefault);
            Grid.Rows.Add(SaleOpenDefault);
            Grid.Rows.Add(PluDefault);
            // The D-mode row sits between the data rows and the on/off row, and it is the row that
            // makes DownloadThread pick data type 2 for index 4.
            if (fDModeEnable)
            {
                Grid.Rows.Add(DModeInitDefault);
            }

            // The on/off row gets its label in column 0. Column 3 becomes a combo with the items
            // None, On and Off, starting at None. SetDlStartButton and DownloadThread compare
            // against these same display texts.
            Grid.Rows.Add(new string[] { MainForm.AppConfig.GetDispMessage("ZModeOnOffLabel"), "", "", "", "", "" });
            dataGridViewComboBoxCell = new DataGridViewComboBoxCell();
            dataGridViewComboBoxCell.Items.Add(MainForm.AppConfig.GetDispMessage("ZModeOnOffNone"));
            dataGridViewComboBoxCell.Items.Add(MainForm.AppConfig.GetDispMessage("ZModeOnSetting"));
            dataGridViewComboBoxCell.Items.Add(MainForm.AppConfig.GetDispMessage("ZModeOffSetting"));
            dataGridViewComboBoxCell.Value = MainForm.AppConfig.GetDispMessage("ZModeOnOffNone");
            dataGridViewComboBox = (DataGridViewComboBoxEditingControl)Grid.EditingControl;

            // Column 3 is the only editable cell in this row. Columns 1, 2, 4 and 5 are replaced
            // with plain read-only text cells, so the row shows no start block, no size and none
            // of the cells that Grid_CellContentClick reads.
            Grid[3, BASIC_PROGRAM_ROW_INDEX].ReadOnly = false;
            ReplaceCell(Grid.Rows[BASIC_PROGRAM_ROW_INDEX], 3, dataGridViewComboBoxCell);
            ReplaceCell(Grid.Rows[BASIC_PROGRAM_ROW_INDEX], 1, new DataGridViewTextBoxCell());
            Grid[1, BASIC_PROGRAM_ROW_INDEX].ReadOnly = true;
            ReplaceCell(Grid.Rows[BASIC_PROGRAM_ROW_INDEX], 2, new DataGridViewTextBoxCell());
            Grid[2, BASIC_PROGRAM_ROW_INDEX].ReadOnly = true;
            ReplaceCell(Grid.Rows[BASIC_PROGRAM_ROW_INDEX], 4, new DataGridViewTextBoxCell());
            Grid[4, BASIC_PROGRAM_ROW_INDEX].ReadOnly = true;
            ReplaceCell(Grid.Rows[BASIC_PROGRAM_ROW_INDEX], 5, new DataGridViewTextBoxCell());
            Grid[5, BASIC_PROGRAM_ROW_INDEX].ReadOnly = true;


            // Adds the first empty send-file row directly below the on/off row.
            AddFileSendRow(Grid);

            // Each clear rebuilds the grid here, so the handlers are removed before they are added.
            Grid.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(GridView_EditingControlShowing);
            Grid.CellEnter -= new DataGridViewCellEventHandler(DataGridView_CellEnter);
            Grid.CellEndEdit -= new DataGridViewCellEventHandler(DataGridView_CellEndEdit);
            Grid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(GridView_EditingControlShowing);
            Grid.CellEnter += new DataGridViewCellEventHandler(DataGridView_CellEnter);
            Grid.CellEndEdit += new DataGridViewCellEventHandler(DataGridView_CellEndEdit);
        }

        /// <summary>
        /// Clearing rebuilds every row, which also puts the on/off combo back to None and leaves a
        /// single send row.
        /// </summary>
        public override void ClearBasicFileList(DataGridView Grid)
        {
            AddGridViewRowInitData(Grid);
            return;
        }

        /// <summary>
        /// Attaches the selection handler only when the cell being edited is the on/off combo. This
        /// lets a change of choice reach the grid without waiting for the edit to end.
        /// </summary>
        private void GridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is DataGridViewComboBoxEditingControl)
            {
                DataGridView dgv = (DataGridView)sender;

                if (dgv.CurrentCell.GetType() == typeof(DataGridViewComboBoxCell))
                {
                    dataGridViewComboBox = (DataGridViewComboBoxEditingControl)e.Control;
                    dataGridViewComboBox.SelectedIndexChanged += new EventHandler(dataGridViewComboBox_SelectedIndexChanged);
                }
            }
        }

        /// <summary>
        /// Sending F4 opens the combo's drop-down list as soon as the cell is entered, so the user
        /// needs no second click.
        /// </summary>
        private void DataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;

            if (dgv.CurrentCell.GetType() == typeof(DataGridViewComboBoxCell))
            {
                SendKeys.Send("{F4}");
            }
        }

        /// <summary>
        /// The grid reuses its editing control. Detaching here stops handlers from piling up on
        /// that control after repeated edits.
        /// </summary>
        private void DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if(dataGridViewComboBox != null)
            {
                dataGridViewComboBox.SelectedIndexChanged -= new EventHandler(dataGridViewComboBox_SelectedIndexChanged);
                dataGridViewComboBox = null;
            }
        }

        /// <summary>
        /// Writes the chosen item into column 3 of the on/off row at once. SetDlStartButton reads
        /// that cell, so it sees the new choice straight away.
        /// </summary>
        private void dataGridViewComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridView Grid = (DataGridView)viewData.GetItemDataByTitle("ZModeBasicFileList").ItemControl;

            DataGridViewComboBoxEditingControl cb = (DataGridViewComboBoxEditingControl)sender;
            Grid[3, BASIC_PROGRAM_ROW_INDEX].Value = cb.SelectedItem;

            SetDlStartButton();
         }

        /// <summary>
        /// The button is enabled in three cases: the allocate-all check box is ticked; any row
        /// other than the on/off row has a non-empty column 3; or the on/off row is set to
        /// something other than None. It exits early when there is no viewData, or when the calling
        /// control does not belong to this view.
        /// </summary>
        public override void SetDlStartButton(Control control = null)
        {
            if(viewData == null)
            {
                return;
            }
            if (control != null && viewData.IsItemData(control) == false)
            {
                return;       //フレーム内のコントロールで無い場合 
            }
            bool state = false;
            CheckBox chkAll = (CheckBox)viewData.GetItemDataByTitle("BasicAllocateCheck").ItemControl;
            if (chkAll.Checked)
            {
                state = true;
            }
            else
            {
                DataGridView Grid = (DataGridView)viewData.GetItemDataByTitle("ZModeBasicFileList").ItemControl;

                for (int i = 0; i < Grid.Rows.Count; i++)
                {
                    if (i != BASIC_PROGRAM_ROW_INDEX)
                    {
                        if (Grid[3, i].Value != null && Grid[3, i].Value.ToString() != "")
                        {
                            state = true;
                            break;
                        }

                    }
                    else if (Grid[3, BASIC_PROGRAM_ROW_INDEX].Value.ToString() != MainForm.AppConfig.GetDispMessage("ZModeOnOffNone"))
                    {
                        state = true;
                        break;

                    }

                }

            }
            // Whatever the grid holds, the button stays disabled when GetCheckInterface returns 0.
            state = MainForm.AppConfig.GetCheckInterface() != 0 ? state : false;
            viewData.GetItemDataByTitle("StartBASICDownload").ItemControl.Enabled = state;
         }

        /// <summary>
        /// Clicks on the header row (index -1) are ignored. Column 4 picks a file, and column 5
        /// clears the size and path. A row after the on/off row is removed only while more than one
        /// send row would remain. Example without D-mode: rows 0 to 6 give Count 7 &gt; 6, so the
        /// row is removed. With only row 5, Count 6 is not &gt; 6, so row 5 is just cleared.
        /// </summary>
        protected override void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            DataGridView Grid = (DataGridView)sender;
            if(e.ColumnIndex == 4)
            {
                SelectBasicFile(Grid,e.RowIndex);
            }
            else if(e.ColumnIndex == 5)
            {
                Grid[2, e.RowIndex].Value = "";
                Grid[3, e.RowIndex].Value = "";
                if (e.RowIndex >= (BASIC_PROGRAM_ROW_INDEX + 1) && Grid.Rows.Count > (BASIC_PROGRAM_ROW_INDEX + 2))
                {
                    Grid.Rows.RemoveAt(e.RowIndex);
                }

            }
            SetDlStartButton();
        }

        /// <summary>
        /// Rows 0 and 1 use the BASIC program filter, and every other row uses the send-file
        /// filter. For rows up to the on/off row, the file is encoded only to measure its block
        /// use, which goes into column 2. Row 0 is encoded as the main program.
        /// </summary>
        protected override void SelectBasicFile(DataGridView Grid, int RowIndex)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.AddExtension = true;
            ofd.AutoUpgradeEnabled = true;
            ofd.CheckFileExists = true;
            ofd.CheckPathExists = true;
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
                string[] SendFileDefault = MainForm.AppConfig.GetDispMessage("BasicListDefault6").Split(',');

                if (RowIndex < (BASIC_PROGRAM_ROW_INDEX + 1))
                {
                    // The start block is taken from column 1, which the row's default message
                    // supplies.
                    int StartBlock = int.Parse(Grid[1, RowIndex].Value.ToString());
                    if (EncodeBasic(ofd.FileName, RowIndex < 2, RowIndex == 0, StartBlock, out UseSize, 3) )
                    {
                        Grid[2, RowIndex].Value = UseSize;

                        if (RowIndex >= (BASIC_PROGRAM_ROW_INDEX + 1) && Grid.Rows.Count - 1 == RowIndex)
                        {
                            SendFileDefault[1] = (int.Parse(Grid[1, RowIndex].Value.ToString()) + int.Parse(Grid[2, RowIndex].Value.ToString())).ToString();
                            Grid.Rows.Add(SendFileDefault);
                        }
                    }
                }
                else if (Grid.Rows.Count - 1 == RowIndex)
                {
                    // Picking a file for the last send row appends a fresh empty send row.
                    AddFileSendRow(Grid);
                }
                Grid[3, RowIndex].Value = ofd.FileName;
                SetDlStartButton();
            }
        }

        /// <summary>
        /// Builds a send row from "BasicListDefault6". The row is read-only, so its path can be set
        /// only through the file dialog. Columns 1 and 2 become plain text cells.
        /// </summary>
        private void AddFileSendRow(DataGridView Grid)
        {
            string[] SendFileDefault = MainForm.AppConfig.GetDispMessage("BasicListDefault6").Split(',');

            DataGridViewRow row = new DataGridViewRow();
            row.CreateCells(Grid);
            row.SetValues(SendFileDefault);
            row.ReadOnly = true;
            ReplaceCell(row, 1, new DataGridViewTextBoxCell());
            ReplaceCell(row, 2, new DataGridViewTextBoxCell());
            Grid.Rows.Add(row);
            return;
        }
        /// <summary>
        /// The steps run in this order: open, switch emulation off, clear serial input, allocate
        /// memory, then walk the rows top to bottom. Any failed step ends the connection with an
        /// error and returns at once.
        /// </summary>
        public override void DownloadThread(object Data)
        {
            BASICEncode BASICEncode = new BASICEncode(MainForm.AppConfig.MaintenanceBlockSize, MainForm.AppConfig.BASICData.encodeType);
            MainForm.WaitCommDlgActive();
            CommAddMessage commAddMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);

            InterfaceData IFData = (InterfaceData)Data;

            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "ZModeDownloadTitle");
            if (CommPrinter.OpenProcess(IFData, false, false, 0) == false)
            {
                return;
            }
            if (SystemModeBasic(CommPrinter, false) == false)
            {
                CommPrinter.ErrorCancelPostProcese(false);
                return;
            }
            CommPrinter.ClearSerialReciveData();
            // Memory allocation runs once, before any row is sent, and uses the current
            // iProcCount.
            if (MemoryAllocate(CommPrinter, iProcCount, false) == false)
            {
                return;
            }

            DataGridView Grid = (DataGridView)viewData.GetItemDataByTitle("ZModeBasicFileList").ItemControl;

            // Rows before the on/off row are encoded and downloaded, and the connection is
            // reopened after each one. The on/off row sends the On or Off command, and None sends
            // nothing. Each later row sends its file's raw bytes.
            for (int i = 0; i < Grid.Rows.Count; i++)
            {
                if (i == BASIC_PROGRAM_ROW_INDEX)
                {
                    if (Grid[3, i].Value.ToString() == MainForm.AppConfig.GetDispMessage("ZModeOnSetting"))
                    {
                        // The result of this switch is not checked, so the loop goes on with the
                        // next row.
                        SystemModeBasic(CommPrinter, true);
                    }
                    else if (Grid[3, i].Value.ToString() == MainForm.AppConfig.GetDispMessage("ZModeOffSetting"))
                    {
                        SystemModeBasic(CommPrinter, false);
                    }
                }
                else if (i > BASIC_PROGRAM_ROW_INDEX)
                {
                    // A row whose file data comes back null is skipped without a message.
                    byte []SendData = Utility.GetFileBinaryData(Grid[3, i].Value.ToString());
                    if (SendData != null)
                    {
                        MainForm.CommDlg.Invoke(commAddMessage, new object[] { CommPrinter.IFData.Name, CommPrinter.IFData.DeviceName,
                            MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID, "SendFileMessage") });

                        CommPrinter.SendDataProc(SendData, iProcCount);
                    }
                }
                else
                {
                    if (Grid[3, i].Value != null && Grid[3, i].Value.ToString() != "")
                    {
                        // Cancellation is checked before each encoded row. A false result ends the
                        // thread at once.
                        if (CommPrinter.CheckCancel() == false)
                        {
                            return;
                        }
                        int StartBlock = int.Parse(Grid[1, i].Value.ToString());
                        string FileName = Grid[3, i].Value.ToString();
                        // Rows 2, 3 and 4 map to data types 0, 1 and 2, and all other rows to 3.
                        // Row 4 reaches this point only when the D-mode row exists, since
                        // otherwise it is the on/off row.
                        Byte DataType = 3;
                        switch (i)
                        {
                            case 2:
                                DataType = 0;
                                break;
                            case 3:
                                DataType = 1;
                                break;
                            case 4:
                                DataType = 2;
                                break;
                            default:
                                break;
                        }

                        int UseSize;
                        // The row index decides the encoding: rows 0 and 1 are BASIC programs, and
                        // row 0 is the main program. Later rows are data files of the type chosen
                        // above. Example: row 3 is encoded with EncodeData using type 1.
                        if (EncodeBasic(FileName, i < 2, i == 0, StartBlock, out UseSize, DataType) == false)
                        {
                            CommPrinter.ErrorCancelPostProcese(false);
                            return;
                        }
                        // DownloadBasic is called with the row index while this row's encoded data
                        // is still in ReadBuffer.
                        if (DownloadBasic(CommPrinter,i,iProcCount) == false)
                        {
                            return;
                        }
                        CommPrinter.ReOpen(false, 5000, false);
                    }
                }
            }

            // Reaching this point means every row went through, so the connection is closed as a
            // success.
            CommPrinter.CloseProcess(false, false, false, true, 0, false, "EndMessage");
            return;
        }

        /// <summary>
        /// This sends one parameter block chosen by ZModeDownloadType. RowIndex is the matching
        /// grid row index: 2 for system parameters, 3 for initial data and 4 for D-mode initial
        /// data.
        /// </summary>
        public void DownloadParamThread(object Data)
        {
            bool Result = true;

            // Any type without its own case falls back to row 2 and the general download title.
            int RowIndex = 2;

            BASICEncode BASICEncode = new BASICEncode(MainForm.AppConfig.MaintenanceBlockSize, MainForm.AppConfig.BASICData.encodeType);
            MainForm.WaitCommDlgActive();
            string titleID = string.Empty;
            switch (ZModeDownloadType)
            {
                case (int)DownloadType.SystemParameter:
                    titleID = "ZModeSetSystemParamTitle";
                    RowIndex = 2;
                    break;
                case (int)DownloadType.InitAndTable:
                    titleID = "ZModeSetDefaultParamTitle";
                    RowIndex = 3;
                    break;
                case (int)DownloadType.DModeInitial:
                    titleID = "DModeSetParamTitle";
                    RowIndex = 4;
                    break;
                default:
                    titleID = "ZModeDownloadTitle";
                    RowIndex = 2;
                    break;
             }

            // The reset happens before connecting, so a later call that does not set a type gets
            // the default.
            ZModeDownloadType = (int)DownloadType.Default;

            InterfaceData IFData = (InterfaceData)Data;
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, titleID);

            if (CommPrinter.OpenProcess(IFData, false, false, 10) == false)
            {
                Result = false;
            }
            // After a step fails, the later steps are skipped because each one is guarded by
            // Result. Serial input is still cleared, and CloseProcess always runs and receives the
            // final Result.
            if (Result && SystemModeBasic(CommPrinter, false) == false)
            {
                Result = false;
            }
            CommPrinter.ClearSerialReciveData();
            // The fixed count 2 goes to DownloadBasic here, where DownloadThread passes
            // iProcCount.
            if (Result && DownloadBasic(CommPrinter, RowIndex, 2) == false)
            {
                Result = false;
            }
            // When the reconnect fails, Result becomes false only if emulation was to be switched
            // back on. Example: with ZModeStartUpEnabled false, a failed ReOpen still closes as a
            // success.
            if (Result && CommPrinter.ReOpen(false, 5000, false) == true)
            {
                if (Result && ZModeStartUpEnabled)
                {
                    if (Result && SystemModeBasic(CommPrinter, true) == false)
                    {
                        Result = false;
                    }
                }

            }
            else if (ZModeStartUpEnabled)
            {
                // Without the reconnect emulation is not switched back on.
                Result = false;
            }
            CommPrinter.CloseProcess(false, false, false, Result, 50, false, "EndMessage");
        }

        /// <summary>
        /// Each call raises the shared iProcCount and takes a share of 90 percent of the progress
        /// bar. Example: iProcCount going from 1 to 2 gives Progress 45 and pestep 25, so the bar
        /// moves 25 before the command and 20 after it. Later calls take smaller steps.
        /// </summary>
        private bool SystemModeBasic(CommunicationPrinter CommPrinter, bool OnOff)
        {
            iProcCount++;
            int Progress = 90 / iProcCount;
            int pestep = 0;
            pestep = 50 / iProcCount;

            CommPrinter.UpProgressPercent(pestep);

            bool ret = false;
            CommAddMessage commAddMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            // The command bytes come from the "ZModeON" or "ZModeOFF" command code, and the log
            // shows the matching display text.
            string commandResourceStr = OnOff == true ? "ZModeON" : "ZModeOFF";
            string dispMessagStr = OnOff == true ? MainForm.AppConfig.GetDispMessage("ZModeOnSetting") : MainForm.AppConfig.GetDispMessage("ZModeOffSetting");
            MainForm.CommDlg.Invoke(commAddMessage, new object[] { CommPrinter.IFData.Name, CommPrinter.IFData.DeviceName,
                MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID, " , ", dispMessagStr) });

            if (CommPrinter.Send(MainForm.AppConfig.GetCommandCode(commandResourceStr), 500))
            {
                // After the command is sent, the printer gets 3 seconds before the reconnect,
                // which may take up to 5000. The method returns true only if both the send and the
                // reconnect succeed.
                Thread.Sleep(3000);
                if (CommPrinter.ReOpen(false, 5000, false) == true)
                {
                    ret = true;
                }
            }

            CommPrinter.UpProgressPercent(Progress - pestep);

            return (ret);

        }

        /// <summary>
        /// Encodes a file into ReadBuffer and reports the blocks used. DataType applies only to
        /// data files. On failure the encoder's message is shown and false is returned.
        /// </summary>
        protected bool EncodeBasic(string FileName, bool fBasicProgram, bool fMainProgram, int StartBlock, out int UseBlock, byte DataType = 3)
        {
            // A new encoder is made on each call from the configured block size and encoding type,
            // so no encoder state carries over between rows.
            BASICEncode BASICEncode = new BASICEncode(MainForm.AppConfig.MaintenanceBlockSize, MainForm.AppConfig.BASICData.encodeType);
            if (fBasicProgram)
            {
                // Program files are encoded with the main-program flag. DataType is passed only to
                // EncodeData below.
                if (BASICEncode.EncodeProgram(FileName, StartBlock, fMainProgram, out ReadBuffer, out UseBlock) == false)
                {
                    ShowBasicErrorMsg( BASICEncode.GetLastErrorMessage(),-1);
                    return false;
                }
            }
            else
            {
                if (BASICEncode.EncodeData(FileName, StartBlock, out ReadBuffer, out UseBlock, DataType) == false)
                {
                    ShowBasicErrorMsg(BASICEncode.GetLastErrorMessage(),-1);
                    return false;
                }
            }
            return true;

        }
    }
}
