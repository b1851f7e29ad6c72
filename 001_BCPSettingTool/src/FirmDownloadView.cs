/*
 * Keeps the firmware download list of the settings form and sends the listed files to a printer. A
 * picked file's trailing footer is parsed into a DownloadFileInfo using field sizes from an
 * encrypted JSON footer definition. The file is checked against the configured sections, the
 * selected printer and the ROM generation of files already listed, then added to DLFileList, which
 * is re-sorted by section order and redrawn into the "FirmwareFileList" view. ReadDownloadFiles
 * must then load DLFileList into DLDataList, splitting some sections into parts. Only after that
 * does DownloadThread pick a per-model routine by the configured DownloadProc name and send
 * DLDataList through CommunicationPrinter.
 */
namespace BCP_Setting_Tool {
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Reflection;
    using XML_Editor;

    public class FirmDownloadView {
        public Binheader binheader;
        /// <summary>
        /// The owning form; every configuration lookup, message text and the communication dialog
        /// are reached through it.
        /// </summary>
        private Form1 MainForm;
        /// <summary>
        /// Replaced by a freshly parsed footer definition on every call to FooterSize,
        /// FooterFieldOffset or FooterFieldSize, so it holds whatever the last of those calls read.
        /// </summary>
        public BinFooter binfooter;
        private CheckBox chkDownloadMode = new CheckBox();
        /// <summary>
        /// One DownloadFileInfo per accepted file; the list view is rebuilt from this list after
        /// every add or delete, and its order is the order in which ReadDownloadFiles loads the
        /// files for sending.
        /// </summary>
        public ArrayList DLFileList = new ArrayList();
        /// <summary>
        /// Filled only by ReadDownloadFiles, with split files expanded into their parts; the
        /// download routines iterate it and most of them divide their progress share by its count,
        /// so it must be built before DownloadThread runs.
        /// </summary>
        List<DownloadData> DLDataList = new List<DownloadData>();

        /// <summary>
        /// Only stores the form; no footer definition or file is loaded until the first call that
        /// needs one.
        /// </summary>
        public FirmDownloadView(Form1 form) {
            MainForm = form;
        }

        //ファームウェアファイル一覧選択変化
        public void SelChangeList(ItemData Item) {
            // The delete button follows the selection: enabled while at least one row is selected,
            // disabled when none is. The control carried by Item must be a ListView, since the
            // cast throws InvalidCastException otherwise.
            ListView listView = (ListView)Item.ItemControl;
            ItemData itemDel = MainForm.AppConfig.GetItemDataByTitle("FirmwareDelete");
            if (listView.SelectedItems.Count > 0)
                itemDel.ItemControl.Enabled = true;
            else
                itemDel.ItemControl.Enabled = false;
        }

        //ダウンロードファイル追加
        public bool AddDownloadFile() {

            // Multiselect lets several files be picked at once; the filter string comes from the
            // "Firmware" entry of the configuration.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.AddExtension = true;
            ofd.AutoUpgradeEnabled = true;
            ofd.CheckFileExists = true;
            ofd.CheckPathExists = true;
            ofd.Filter = MainForm.AppConfig.GetFileFilter("Firmware");
            ofd.Multiselect = true;
            if (ofd.ShowDialog() == DialogResult.OK) {
                // Each picked file is checked on its own: a rejected file shows its message and is
                // left out while the rest still go through. Because an accepted file is added
                // before the next one is checked, two picks of the same section in one dialog meet
                // the replace prompt against each other.
                foreach (String FileName in ofd.FileNames) {
                    DownloadFileInfo dlInfo = CheckDownloadFile(FileName);
                    if (dlInfo != null) {
                        DLFileList.Add(dlInfo);
                        // Sorting and redrawing after every single add keeps the list view, the
                        // start button and DLFileList in step even if a later file of the same
                        // selection is rejected.
                        SortDLFileList();
                        DispDownloadFileList();
                        ShowStartDlButton();
                    }
                }
            }
            // Returns true whether the dialog was cancelled, files were rejected or files were
            // added.
            return true;
        }

        //ダウンロードファイル削除
        public bool DelDownloadFile() {
            // Row text is the full file path written by DispDownloadFileList, so the selected rows
            // are matched back to DLFileList through DownloadFileInfo.Name.
            ListView listView = (ListView)MainForm.AppConfig.GetItemDataByTitle("FirmwareFileList").ItemControl;

            if (listView.SelectedItems.Count > 0) {
                List<string> SelName = new List<string>();
                foreach (int index in listView.SelectedIndices)
                    SelName.Add(listView.Items[index].Text);
                // Matches are gathered first and removed in a second pass, because removing from
                // an ArrayList while a foreach walks it throws InvalidOperationException. Every
                // entry with a matching name is removed, including several entries for the same
                // path.
                List<DownloadFileInfo> SelFile = new List<DownloadFileInfo>();
                foreach (DownloadFileInfo dlInfo in DLFileList)
                    if (SelName.Contains(dlInfo.Name)) SelFile.Add(dlInfo);
                foreach (DownloadFileInfo dlInfo in SelFile)
                    DLFileList.Remove(dlInfo);
                // The list view is rebuilt with no selection, so the delete button is disabled
                // here instead of waiting for a selection change.
                MainForm.AppConfig.GetItemDataByTitle("FirmwareDelete").ItemControl.Enabled = false;
                DispDownloadFileList();
                ShowStartDlButton();
            }
            return true;
        }

        //ダウンロードファイルチェック
        private DownloadFileInfo CheckDownloadFile(string sFileName) {
            // The footer is the last FooterSize() bytes of the file; a file shorter than that
            // cannot hold one and is rejected with an error message before it is opened.
            FileInfo fi = new FileInfo(sFileName);
            int footerSize = FooterSize();
            if (fi.Length < footerSize) {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("DownloadFileError"), MainForm.AppConfig.AppInfo.AppTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            // Only the footer bytes are read here; the full image is loaded later by
            // ReadDownloadFiles.
            FileStream fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read);
            fs.Position = fs.Length - footerSize;
            byte[] Footer = new byte[footerSize];
            fs.Read(Footer, 0, footerSize);
            fs.Close();
            // Parsing comes first because both the model check and the duplicate check compare
            // fields of the parsed footer.
            DownloadFileInfo dlInfo = CreateDLFileInfo(sFileName, Footer);
            // The model and board check runs before the duplicate check, so the replace prompt is
            // only shown for a file that fits the configured printer.
            if (!FooterInformationCheck(dlInfo)) {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("DownloadPrinterMismatch"), MainForm.AppConfig.AppInfo.AppTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            // This check can ask the user, and on a confirmed replacement it has already removed
            // the old entry from DLFileList before returning true.
            if (!DuplicateRegistrationCheck(dlInfo))
                return null;
            return dlInfo;
        }

        //ロム世代比較
        private bool CheckROMFileGeneration(DownloadFileInfo DlInfo, bool fReplace) {
            // When replacing, entries of the new file's own section are left out, since that entry
            // is about to be removed. Example: the list holds MAIN and BOOT, both mapped to
            // "Gen-2", and a new MAIN with a different board type replaces MAIN; BOOT still
            // reports "Gen-2", so the message names the BOOT file and the add is refused.
            string ExistingGeneration, ExistingFileName;
            ExistingGeneration = GetRomListGeneration(fReplace ? DlInfo.Section : null, out ExistingFileName);
            string AddedGeneration = GetRomGeraration(DlInfo);
            // "None" on either side means no generation is known and the file passes; only two
            // known, different generations refuse it.
            if (AddedGeneration != "None" && ExistingGeneration != "None" && ExistingGeneration != AddedGeneration) {
                string msg = string.Format(MainForm.AppConfig.GetDispMessage("GenerationMismatch"), ExistingFileName, Path.GetFileName(DlInfo.Name));
                MessageBox.Show(msg, MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        //既存のダンロードファイルのロム世代を返送（除外可）
        private string GetRomListGeneration(string Exclusion, out string FileName) {
            // Walks DLFileList in order and returns the generation of the first entry outside the
            // excluded section whose section and board map to a board type, putting that entry's
            // file name in FileName. If nothing maps, it returns "None" and FileName stays empty.
            FileName = "";
            foreach (DownloadFileInfo dlInfo in DLFileList) {
                if (Exclusion == null || (dlInfo.Section != Exclusion)) {
                    string Generation = GetRomGeraration(dlInfo);
                    if (Generation != "None") {
                        FileName = Path.GetFileName(dlInfo.Name);
                        return Generation;
                    }
                }
            }
            return "None";
        }

        //ロムの世代を検索
        private string GetRomGeraration(DownloadFileInfo DlInfo) {
            // The first SectionData whose download name and PC board both equal the file's
            // supplies the generation as its BoardType; with no matching pair the string "None" is
            // returned, which every caller treats as unknown.
            foreach (SectionData sData in MainForm.AppConfig.FirmData.SectionList) {
                if (DlInfo.Section == sData.DLInfo.Name && DlInfo.PcBoard == sData.DLInfo.PcBoard) {
                    return sData.BoardType;
                }
            }
            return "None";
        }

        //フッタの先頭からのバイト数を加算
        public int FooterSize() {
            // Each footer command's CommandCode is used as the byte length of that field, so the
            // footer size is their sum; for example fields of 4, 4 and 16 bytes give 24.
            int Size = 0;

            // The definition is decrypted, parsed into binfooter and passed to DeleteDecryptFile
            // on every call. One CheckDownloadFile therefore reads it fifteen times: once here and
            // twice for each of the seven fields in CreateDLFileInfo.
            string JsonString = Utility.DecryptFile(Path.Combine(MainForm.AppConfig.ApplicationRootPath, "json", MainForm.AppConfig.FooterFileName));
            binfooter = (BinFooter)CommandDefinition.GetDefineFromJson(JsonString, typeof(BinFooter));
            Utility.DeleteDecryptFile(JsonString);

            foreach (BinFooter.CommandData Command in binfooter.Command) {
                Size += Command.CommandCode;
            }
            return Size;
        }

        //ダウンロードファイルリストソート
        private void SortDLFileList() {
            // Entries are copied out and the list cleared. Then, for each configured section in
            // SectionList order, the first remaining entry of that section is moved back, and
            // whatever is left is appended in its previous order. Example: sections BOOT, MAIN and
            // list [MAIN a, X b, BOOT c] become [BOOT c, MAIN a, X b].
            ArrayList wkDLFileList = new ArrayList();

            foreach (DownloadFileInfo dlInfo in DLFileList)
                wkDLFileList.Add(dlInfo);
            DLFileList.Clear();

            foreach (SectionData sData in MainForm.AppConfig.FirmData.SectionList) {
                for (int i = 0; i < wkDLFileList.Count; i++) {
                    DownloadFileInfo dlInfo = (DownloadFileInfo)wkDLFileList[i];
                    if (dlInfo.Section == sData.DLInfo.Name) {
                        DLFileList.Add(wkDLFileList[i]);
                        // Removing the moved entry and breaking at once keeps the index valid and
                        // moves at most one entry per section; a second entry of the same section
                        // ends up at the tail.
                        wkDLFileList.RemoveAt(i);
                        break;
                    }
                }
            }
            foreach (DownloadFileInfo Info in wkDLFileList)
                DLFileList.Add(Info);
        }

        //ダウンロードファイルリスト表示
        private void DispDownloadFileList() {
            // The view is cleared and refilled from DLFileList each time, so row order always
            // equals list order. The subitems go in as section, version, model name, address, size
            // and date, which must match the column order of the list view.
            ListView listView = (ListView)MainForm.AppConfig.GetItemDataByTitle("FirmwareFileList").ItemControl;
            listView.Items.Clear();
            foreach (DownloadFileInfo dlInfo in DLFileList) {
                ListViewItem li = new ListViewItem(dlInfo.Name);
                li.SubItems.Add(dlInfo.Section);
                li.SubItems.Add(dlInfo.Version);
                li.SubItems.Add(dlInfo.ModelName);
                li.SubItems.Add(dlInfo.Address);
                li.SubItems.Add(dlInfo.Size);
                li.SubItems.Add(dlInfo.Date);
                listView.Items.Add(li);
            }
        }

        //各プロセスのダウンロードボタン表示制御
        public void ShowStartDlButton() {
            // The start button is enabled only when at least one file is listed and
            // GetCheckInterface returns more than zero; when the layout has no item titled
            // "StartFirmwareDownload", nothing changes.
            int ifCount = MainForm.AppConfig.GetCheckInterface();
            ItemData itemButton = MainForm.AppConfig.GetItemDataByTitle("StartFirmwareDownload");
            if (itemButton != null) {
                itemButton.ItemControl.Enabled = DLFileList.Count > 0 && ifCount > 0;
            }
        }

        //ダウンロードファイル情報取得
        private DownloadFileInfo CreateDLFileInfo(string FileName, byte[] Footer) {
            // Every field except Name comes from the footer bytes alone; Name keeps the full path
            // passed in, which the delete and error paths rely on.
            DownloadFileInfo dlInfo = new DownloadFileInfo();
            dlInfo.Name = FileName;
            int Index, Value;
            Index = Value = 0;
            // Size is built from footer bytes 0 to 3 and Address from bytes 4 to 7, each shown as
            // eight hex digits. The format call written after each loop on the same line runs
            // once, after the loop ends, because the loop body is only the accumulation.
            for (; Index < 4; Index++)
                Value = Value * Footer.Length + Footer[Index]; dlInfo.Size = string.Format("{0,0:X8}", Value);
            Index = Value = 0;
            for (; Index < 4; Index++)
                Value = Value * Footer.Length + Footer[Index + 4]; dlInfo.Address = string.Format("{0,0:X8}", Value);
            // Text fields are located by name in the footer definition, cut out, decoded as ASCII
            // and trimmed of surrounding white space. A field missing from the definition gets
            // size 0 and yields an empty string.
            dlInfo.Date = CutByteToString(Footer, FooterFieldOffset("Date"), FooterFieldSize("Date")).Trim();
            dlInfo.ModelName = CutByteToString(Footer, FooterFieldOffset("ModelName"), FooterFieldSize("ModelName")).Trim();
            dlInfo.Version = CutByteToString(Footer, FooterFieldOffset("Version"), FooterFieldSize("Version")).Trim();
            dlInfo.Section = CutByteToString(Footer, FooterFieldOffset("SectionType"), FooterFieldSize("SectionType")).Trim();
            dlInfo.PcBoard = CutByteToString(Footer, FooterFieldOffset("PCBoardInformation"), FooterFieldSize("PCBoardInformation")).Trim();
            dlInfo.ModelCode = CutByteToString(Footer, FooterFieldOffset("TypeInformation"), FooterFieldSize("TypeInformation")).Trim();
            dlInfo.FixedData = CutByteToString(Footer, FooterFieldOffset("FixedData"), FooterFieldSize("FixedData")).Trim();
            return dlInfo;
        }

        // フッター定義から指定したデータの読み出し位置をバイト数で返送
        public int FooterFieldOffset(String FData) {
            // The offset is the sum of the sizes of the commands before the named one: each step
            // adds a command's size and, on reaching the name, subtracts that command's own size
            // again. Example: Size 4, Address 4, Date 14 gives Date an offset of 8. A listed name
            // absent from the definition returns the total size; a name outside the seven cases
            // returns 0.
            int Offset = 0;

            string JsonString = Utility.DecryptFile(Path.Combine(MainForm.AppConfig.ApplicationRootPath, "json", MainForm.AppConfig.FooterFileName));
            binfooter = (BinFooter)CommandDefinition.GetDefineFromJson(JsonString, typeof(BinFooter));
            Utility.DeleteDecryptFile(JsonString);

            // The seven cases differ only in the name they compare.
            switch(FData) {
            case "Date":
                foreach(BinFooter.CommandData Command in binfooter.Command) {
                    Offset += Command.CommandCode;
                    if(Command.CommandName == "Date")
                        return Offset -= Command.CommandCode;
                }
                break;
            case "ModelName":
                foreach(BinFooter.CommandData Command in binfooter.Command) {
                    Offset += Command.CommandCode;
                    if(Command.CommandName == "ModelName")
                        return Offset -= Command.CommandCode;
                }
                break;
            case "Version":
                foreach(BinFooter.CommandData Command in binfooter.Command) {
                    Offset += Command.CommandCode;
                    if(Command.CommandName == "Version")
                        return Offset -= Command.CommandCode;
                }
                break;
            case "SectionType":
                foreach(BinFooter.CommandData Command in binfooter.Command) {
                    Offset += Command.CommandCode;
                    if(Command.CommandName == "SectionType")
                        return Offset -= Command.CommandCode;
                }
                break;
            case "PCBoardInformation":
                foreach(BinFooter.CommandData Command in binfooter.Command) {
                    Offset += Command.CommandCode;
                    if(Command.CommandName == "PCBoardInformation")
                        return Offset -= Command.CommandCode;
                }
                break;
            case "TypeInformation":
                foreach(BinFooter.CommandData Command in binfooter.Command) {
                    Offset += Command.CommandCode;
                    if(Command.CommandName == "TypeInformation")
                        return Offset -= Command.CommandCode;
                }
                break;
            case "FixedData":
                foreach(BinFooter.CommandData Command in binfooter.Command) {
                    Offset += Command.CommandCode;
                    if(Command.CommandName == "FixedData")
                        return Offset -= Command.CommandCode;
                }
                break;
            }
            return Offset;
        }

        // フッター定義から指定したデータのバイト数を取得
        public int FooterFieldSize(String FData) {
            // Returns the CommandCode of the first command with the given name, which is that
            // field's byte length. If no command has that name, or the name is not one of the
            // seven cases, 0 is returned.
            int Size = 0;

            string JsonString = Utility.DecryptFile(Path.Combine(MainForm.AppConfig.ApplicationRootPath, "json", MainForm.AppConfig.FooterFileName));
            binfooter = (BinFooter)CommandDefinition.GetDefineFromJson(JsonString, typeof(BinFooter));
            Utility.DeleteDecryptFile(JsonString);

            foreach(BinFooter.CommandData Command in binfooter.Command) {
                if(Command.CommandName == FData) {
                    switch(FData) {
                    case "Date":
                        if(Command.CommandName == "Date")
                            return Command.CommandCode;
                        break;
                    case "ModelName":
                        if(Command.CommandName == "ModelName")
                            return Command.CommandCode;
                        break;
                    case "Version":
                        if(Command.CommandName == "Version")
                            return Command.CommandCode;
                        break;
                    case "SectionType":
                        Size += Command.CommandCode;
                        if(Command.CommandName == "SectionType")
                            return Command.CommandCode;
                        break;
                    case "PCBoardInformation":
                        if(Command.CommandName == "PCBoardInformation")
                            return Command.CommandCode;
                        break;
                    case "TypeInformation":
                        if(Command.CommandName == "TypeInformation")
                            return Command.CommandCode;
                        break;
                    case "FixedData":
                        if(Command.CommandName == "FixedData")
                            return Command.CommandCode;
                        break;
                    }
                }
            }
            return Size;
        }

        //ダウンロードファイルのフッタ情報チェック
        private bool FooterInformationCheck(DownloadFileInfo DLInfo) {
            // With fCheckFooter off, every parsed file is accepted whatever its model or board.
            if (!MainForm.AppConfig.FirmData.fCheckFooter) {
                return true;
            }
            // A configured section with the same name accepts the file when its ModelName and
            // PcBoard are each either empty, acting as a wildcard, or equal to the file's.
            // Example: MAIN configured with no model and board "0080" accepts a MAIN file of any
            // model on board "0080".
            foreach (SectionData sData in MainForm.AppConfig.FirmData.SectionList) {
                if (DLInfo.Section == sData.DLInfo.Name)
                    if (string.IsNullOrEmpty(sData.DLInfo.ModelName) || (sData.DLInfo.ModelName == DLInfo.ModelName))
                        if (string.IsNullOrEmpty(sData.DLInfo.PcBoard) || (sData.DLInfo.PcBoard == DLInfo.PcBoard))
                            return true;
            }
            // Free sections are matched field by field: every non-empty string property of the
            // configured DownloadFileInfo must equal the same-named property of the file, and
            // empty properties are ignored. The first free section that fully matches accepts the
            // file; if none does, the caller shows the mismatch warning. The string casts require
            // every public property of DownloadFileInfo to be a string.
            foreach (SectionData sData in MainForm.AppConfig.FirmData.FreeSectionList) {
                DownloadFileInfo wkInfo = sData.DLInfo;
                PropertyInfo[] PSrc = wkInfo.GetType().GetProperties();
                bool IsMatch = true;
                foreach (PropertyInfo pSrc in PSrc) {
                    if (!string.IsNullOrEmpty((string)pSrc.GetValue(wkInfo, null))) {
                        foreach (PropertyInfo pDes in wkInfo.GetType().GetProperties()) {
                            if (pSrc.Name == pDes.Name && (string)pSrc.GetValue(wkInfo, null) != (string)pDes.GetValue(DLInfo, null))
                                IsMatch = false;
                        }
                    }
                }
                if (IsMatch)
                    return true;
            }
            return false;
        }

        //ダウンロードファイルの登録重複チェック
        private bool DuplicateRegistrationCheck(DownloadFileInfo DLInfo) {
            // B-EP-18対応
            if (MainForm.AppConfig.SelectPrinter.Substring(0,4) == "B-EP") {
                // For a printer whose name starts with "B-EP", adding to a non-empty list asks
                // first. Yes drops the first entry before the new one goes in, and No rejects the
                // new file. This path skips the same-section and generation checks.
                if (DLFileList.Count > 0) {
                    if (MessageBox.Show(MainForm.AppConfig.GetDispMessage("BEPFirmDLFileBlockMessage"), MainForm.AppConfig.AppInfo.AppTitle,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return false;
                    DLFileList.RemoveAt(0);
                }
                return true;
            }
            // For other printers, a file whose section is already listed replaces the old entry,
            // but only after a Yes to the prompt and a generation check that leaves the old entry
            // out.
            foreach (DownloadFileInfo fInfo in DLFileList) {
                if (fInfo.Section == DLInfo.Section) {
                    // The one case kept side by side is a BOOT file of model "B-EX" or a MAIN file
                    // of model "B-EX4T1" where the two boards differ and one of them is "0080".
                    // Example: a listed MAIN on board "0080" and a new B-EX4T1 MAIN on another
                    // board get no prompt; both stay, and the loop goes on to the plain generation
                    // check.
                    if (!(((DLInfo.Section == "BOOT" && DLInfo.ModelName == "B-EX") ||
                            (DLInfo.Section == "MAIN" && DLInfo.ModelName == "B-EX4T1")) &&
                            ((fInfo.PcBoard == "0080" || DLInfo.PcBoard == "0080") &&
                            (fInfo.PcBoard != DLInfo.PcBoard)))) {
                        if (MessageBox.Show(MainForm.AppConfig.GetDispMessage("FirmDLReplaceMessage"),
                            MainForm.AppConfig.AppInfo.AppTitle,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                            return false;
                        // The generation check runs before removal, so a refused file leaves the
                        // old entry in place.
                        if (!CheckROMFileGeneration(DLInfo, true))
                            return false;
                        // The removal from DLFileList inside its own foreach is followed at once
                        // by return, so the enumeration is never resumed.
                        DLFileList.Remove(fInfo);
                        return true;
                    }
                }
            }
            // No same-section entry was replaced, so the new file is compared with every listed
            // entry.
            return CheckROMFileGeneration(DLInfo, false);
        }

        // 配列を指定バイト数で切り出し、文字列に変換
        private string CutByteToString(byte[] Source, int OffSet, int iLength) {
            // Copies iLength bytes starting at OffSet and decodes them as ASCII, where bytes above
            // 0x7F become '?'; a length of 0 gives an empty string.
            byte[] NewArray = new byte[iLength];
            for (int Index = 0; Index < iLength; Index++)
                NewArray[Index] = Source[OffSet + Index];
            return System.Text.Encoding.ASCII.GetString(NewArray);
        }


        /// <summary>
        /// Data must be the InterfaceData of the target interface, since every routine casts it.
        /// The routine is chosen by the configured DownloadProc name: "DownloadProcBEX6T" maps to
        /// DownloadProcBEX6, and any name not listed, including an empty one, falls to
        /// DownloadProcBEX.
        /// </summary>
        public void DownloadThread(Object Data) {
            switch(MainForm.AppConfig.Option.CommProc.DownloadProc) {
            case "DownloadProcBEP":
                DownloadProcBEP(Data);
                break;
            case "DownloadProcBLP":
                DownloadProcBLP(Data);
                break;
            case "DownloadProcBFP":
                DownloadProcBFP(Data);
                break;
            case "DownloadProcBA400":
                DownloadProcBA400(Data);
                break;
            case "DownloadProcBV400":
                DownloadProcBV400(Data);
                break;
            case "DownloadProcBEX6T":
                DownloadProcBEX6(Data);
                break;
            default:
                DownloadProcBEX(Data);
                break;
            }
        }

        //ダウンロード処理 BV400専用
        public void DownloadProcBV400(Object Data) {
            // The sequence runs as follows: wait for the dialog, open, change to TPCL mode unless
            // in download mode, and confirm the printer is idle. Then, for each DLData, send a
            // 13-byte slice at offset 271, wait, send the image from offset 284 through
            // DownloadProcSub, wait up to 180000 for completion, top up the progress and reopen.
            string Message;
            int timeOut;

            // Messages reach the dialog through Control.Invoke, which runs the delegate on the
            // dialog's UI thread, so the dialog is waited for before the first message is posted.
            MainForm.WaitCommDlgActive();
            CommAddMessage pMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            InterfaceData IFData = (InterfaceData)Data;
            CommunicationPrinter Comm = new CommunicationPrinter(MainForm, "FirmDownloadTitle");
            // A failed open returns at once. Later failures to change mode, confirm idle or send
            // call ErrorCancelPostProcese before returning, while failed waits and DownloadProcSub
            // failures return directly.
            if (!Comm.OpenProcess(IFData, false, false, 0))
                return;
            // The TPCL mode change and its status message run only when fDownloadMode is off.
            if (!MainForm.AppConfig.FirmData.fDownloadMode) {
                Message = MainForm.AppConfig.GetConnectionMessage(Comm.TitleID, "", MainForm.AppConfig.GetDispMessage("DisableEmulation"));
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                if (!Comm.ChangeTPCLMode()) {
                    Comm.ErrorCancelPostProcese(false);
                    return;
                }
            }
            if (!Comm.IsPrinterIdolSerialRecovery()) {
                Comm.ErrorCancelPostProcese(false);
                return;
            }
            int PerWidth;
            // Each file gets an equal integer share of 100; with 3 files PerWidth is 33 and the
            // bar ends at 99.
            PerWidth = 100 / DLDataList.Count;
            foreach (DownloadData DLData in DLDataList) {
                if (!Comm.CheckCancel())
                    return;
                // After the transfer, PerWidth - prePercent is added, where prePercent is whatever
                // DownloadProcSub left in it by ref. Example: PerWidth 50 with 47 left in
                // prePercent gives a top-up of 3.
                int prePercent = 0;
                Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "PrinterPreparingMessage");
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                // There are two sends per file: first the 13 bytes at offset 271 of the image,
                // then, after the response wait, the image from offset 284 in DownloadProcSub. The
                // same two offsets are used by the BA400, BEX, BEX6 and BFP routines.
                if (!Comm.Send(DLData.BinaryData, 271, 13, 100)) {
                    Comm.ErrorCancelPostProcese(false);
                    return;
                }
                if (!Comm.WaitResponseData(52, 10000, MainForm.AppConfig.FirmData.fDownloadMode)) {
                    return;
                }
                Message = MainForm.AppConfig.GetDispMessage("FirmDownloadTitle");
                Message += string.Format(MainForm.AppConfig.GetDispMessage("WrittingMessage"), DLData.DlFileInfo.Section);
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                // The chunk timeout handed to DownloadProcSub is 100 in download mode and 5000
                // otherwise.
                timeOut = MainForm.AppConfig.FirmData.fDownloadMode ? 100 : 5000;
                if (!Comm.DownloadProcSub(DLData.BinaryData, 284, PerWidth, ref prePercent, timeOut)) {
                    return;
                }
                Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "UpdatingMessage");
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                if (!Comm.WaitResponseData(56, 180000, MainForm.AppConfig.FirmData.fDownloadMode)) {
                    return;
                }
                Comm.UpProgressPercent(PerWidth - prePercent);
                // The connection is reopened after every file, before the next one is prepared.
                Comm.ReOpen();
            }
            Comm.CloseProcess(false, false, false);
        }

        //ダウンロード処理 BA400専用
        public void DownloadProcBA400(Object Data) {
            // Uses the same steps, offsets, codes and timeouts as DownloadProcBV400, so the two
            // stay identical only if edited together.
            string Message;
            int timeOut;

            MainForm.WaitCommDlgActive();
            CommAddMessage pMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            InterfaceData IFData = (InterfaceData)Data;
            CommunicationPrinter Comm = new CommunicationPrinter(MainForm, "FirmDownloadTitle");
            if (!Comm.OpenProcess(IFData, false, false, 0))
                return;
            if (!MainForm.AppConfig.FirmData.fDownloadMode) {
                Message = MainForm.AppConfig.GetConnectionMessage(Comm.TitleID, "", MainForm.AppConfig.GetDispMessage("DisableEmulation"));
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                if (!Comm.ChangeTPCLMode()) {
                    Comm.ErrorCancelPostProcese(false);
                    return;
                }
            }
            if (!Comm.IsPrinterIdolSerialRecovery()) {
                Comm.ErrorCancelPostProcese(false);
                return;
            }
            int PerWidth;
            // Example: 4 files give each file a share of 25.
            PerWidth = 100 / DLDataList.Count;
            foreach (DownloadData DLData in DLDataList) {
                if (!Comm.CheckCancel())
                    return;
                int prePercent = 0;
                Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "PrinterPreparingMessage");
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                if (!Comm.Send(DLData.BinaryData, 271, 13, 100)) {
                    Comm.ErrorCancelPostProcese(false);
                    return;
                }
                if (!Comm.WaitResponseData(52, 10000, MainForm.AppConfig.FirmData.fDownloadMode)) {
                    return;
                }
                Message = MainForm.AppConfig.GetDispMessage("FirmDownloadTitle");
                Message += string.Format(MainForm.AppConfig.GetDispMessage("WrittingMessage"), DLData.DlFileInfo.Section);
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                // As in the BV400 routine, the timeout drops to 100 when fDownloadMode is on.
                timeOut = MainForm.AppConfig.FirmData.fDownloadMode ? 100 : 5000;
                if (!Comm.DownloadProcSub(DLData.BinaryData, 284, PerWidth, ref prePercent, timeOut)) {
                    return;
                }
                Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "UpdatingMessage");
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                if (!Comm.WaitResponseData(56, 180000, MainForm.AppConfig.FirmData.fDownloadMode)) {
                    return;
                }
                Comm.UpProgressPercent(PerWidth - prePercent);
                Comm.ReOpen();
            }
            Comm.CloseProcess(false, false, false);
        }

        //ダウンロード処理 BEX他VMACドライバ
        public void DownloadProcBEX(Object Data) {
            // This differs from the BV400 routine: the third OpenProcess flag is true, there is no
            // TPCL change or idle check, and instead CheckBEXDownload, a LAN version query and the
            // generation check run first. It also waits 5000 after the header and always passes
            // 5000 to DownloadProcSub.
            string Message;

            MainForm.WaitCommDlgActive();
            CommAddMessage pMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            InterfaceData IFData = (InterfaceData)Data;
            CommunicationPrinter Comm = new CommunicationPrinter(MainForm, "FirmDownloadTitle");
            if (!Comm.OpenProcess(IFData, false, true, 0))
                return;
            // Fails when the listed files cannot go together over the enabled interfaces; the
            // rules are in CheckBEXDownload.
            if (!CheckBEXDownload()) {
                Comm.ErrorCancelPostProcese(false);
                return;
            }
            string dummy1 = string.Empty;
            string dummy2 = string.Empty;
            string PrinterType = string.Empty;
            // PrinterType is filled only on LAN, where CheckPrinterVersion must succeed; on every
            // other interface it stays empty.
            bool LANDevice = Comm.IFData.Name == "LAN" ? true : false;
            if (LANDevice && !Comm.CheckPrinterVersion(out dummy1, out dummy2, out PrinterType)) {
                Comm.ErrorCancelPostProcese(false);
                return;
            }
            // On a mismatch CheckPrinterGeneration has put the message in Comm.ErrorMessage before
            // returning false.
            if (!CheckPrinterGeneration(Comm)) {
                Comm.ErrorCancelPostProcese(false);
                return;
            }
            int PerWidth;
            PerWidth = 100 / DLDataList.Count;
            foreach (DownloadData DLData in DLDataList) {
                if (!Comm.CheckCancel())
                    return;
                // On LAN only, MAIN or BOOT files whose board does not fit the printer are
                // skipped. A printer type starting with "N" takes only board "0080"; any other
                // takes only boards other than "0080". The !LANDevice test must stay first,
                // because PrinterType is only filled by CheckPrinterVersion on LAN.
                if (!LANDevice || !((DLData.DlFileInfo.Section == "MAIN" || DLData.DlFileInfo.Section == "BOOT")
                    && ((PrinterType.Substring(0, 1) != "N" && DLData.DlFileInfo.PcBoard == "0080")
                        || (PrinterType.Substring(0, 1) == "N" && DLData.DlFileInfo.PcBoard != "0080")))) {
                    int prePercent = 0;
                    Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "PrinterPreparingMessage");
                    MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                    if (!Comm.Send(DLData.BinaryData, 271, 13, 100)) {
                        Comm.ErrorCancelPostProcese(false);
                        return;
                    }
                    if (!Comm.WaitResponseData(52, 5000, MainForm.AppConfig.FirmData.fDownloadMode)) {
                        return;
                    }
                    Message = MainForm.AppConfig.GetDispMessage("FirmDownloadTitle");
                    Message += string.Format(MainForm.AppConfig.GetDispMessage("WrittingMessage"), DLData.DlFileInfo.Section);
                    MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                    if (!Comm.DownloadProcSub(DLData.BinaryData, 284, PerWidth, ref prePercent, 5000)) {
                        return;
                    }
                    Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "UpdatingMessage");
                    MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                    if (!Comm.WaitResponseData(56, 180000, MainForm.AppConfig.FirmData.fDownloadMode)) {
                        return;
                    }
                    Comm.UpProgressPercent(PerWidth - prePercent);
                    // Only a file that was actually sent reopens the connection; a skipped file
                    // neither sends nor reopens.
                    Comm.ReOpen();
                }
            }
            Comm.CloseProcess(false, false, false);
        }

        //ダウンロード処理 BEX6T専用VMACドライバ
        public void DownloadProcBEX6(Object Data) {
            // This works like DownloadProcBEX without its pre-checks. It first asks the printer
            // whether MAIN goes in split parts, then sends either the whole MAIN or its parts,
            // never both.
            string Message;

            MainForm.WaitCommDlgActive();
            CommAddMessage pMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            InterfaceData IFData = (InterfaceData)Data;
            CommunicationPrinter Comm = new CommunicationPrinter(MainForm, "FirmDownloadTitle");
            if (!Comm.OpenProcess(IFData, false, true, 0))
                return;
            // The answer fixes, for the whole run, which MAIN entries are counted and sent;
            // CountDLFile and SelectSplitFile apply the same rule to it.
            bool SplitDownload = CheckSplitDownload(Comm);
            // Example: MAIN, three MAIN parts and BOOT with split on count as 4 files, so PerWidth
            // is 25.
            int PerWidth = 100 / CountDLFile(SplitDownload);
            foreach (DownloadData DLData in DLDataList) {
                if (!Comm.CheckCancel())
                    return;
                if (SelectSplitFile(DLData, SplitDownload)) {
                    int prePercent = 0;
                    Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "PrinterPreparingMessage");
                    MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                    if (!Comm.Send(DLData.BinaryData, 271, 13, 100)) {
                        Comm.ErrorCancelPostProcese(false);
                        return;
                    }
                    if (!Comm.WaitResponseData(52, 5000, MainForm.AppConfig.FirmData.fDownloadMode)) {
                        return;
                    }
                    Message = MainForm.AppConfig.GetDispMessage("FirmDownloadTitle");
                    Message += string.Format(MainForm.AppConfig.GetDispMessage("WrittingMessage"), DLData.DlFileInfo.Section);
                    MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                    if (!Comm.DownloadProcSub(DLData.BinaryData, 284, PerWidth, ref prePercent, 5000)) {
                        return;
                    }
                    Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "UpdatingMessage");
                    MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                    if (!Comm.WaitResponseData(56, 180000, MainForm.AppConfig.FirmData.fDownloadMode)) {
                        return;
                    }
                    Comm.UpProgressPercent(PerWidth - prePercent);
                    // A MAIN part gets the "PrinterResetEX6T" command and a reopen only after the
                    // last part, while every other sent file reopens at once. For example, parts
                    // 1/3 and 2/3 go back to back on the same connection.
                    if (DLData.DlFileInfo.Section.IndexOf("MAIN") >= 0 && DLData.DlFileInfo.Section.Length >= 8) {
                        if (IsMainLastBlock(DLData.DlFileInfo.Section)) {
                            Comm.Send(MainForm.AppConfig.GetCommandCode("PrinterResetEX6T"), 100);
                            Comm.ReOpen();
                        }
                    } else
                        Comm.ReOpen();
                }
            }
            Comm.CloseProcess(false, false, false);
        }

        //ロム世代比較（ディバイスの世代）
        private bool CheckPrinterGeneration(CommunicationPrinter CommPrinter) {
            // In download mode no generation query is made and the check passes.
            if (MainForm.AppConfig.FirmData.fDownloadMode)
                return true;
            string FileName;
            // "None" means no listed file has a known generation, so there is nothing to compare
            // with the printer.
            string Generation = GetRomListGeneration(null, out FileName);
            if (Generation == "None")
                return true;
            // Only the exact text "Gen-2" counts as second generation; every other board type is
            // compared as not Gen-2 against the boolean answer to the "NewGeneration" command.
            // Equal sides pass; otherwise the message is left in ErrorMessage for the caller.
            bool LocalGen2 = Generation == "Gen-2" ? true : false;
            bool PrinterGen2 = CommPrinter.SendAndReceiveResponse(MainForm.AppConfig.GetCommandCode("NewGeneration"), 100, 2000, true);
            if (LocalGen2 == PrinterGen2)
                return true;
            CommPrinter.ErrorMessage = MainForm.AppConfig.GetDispMessage("PrinterGenerationMismatch");
            return false;
        }

        //ダウンロードファイルの分割判定
        private bool CheckSplitDownload(CommunicationPrinter CommPrinter) {
            // VMACがファイル分割であるか確認
            return CommPrinter.SendAndReceiveResponse(MainForm.AppConfig.GetCommandCode("SplitDownload"), 100, 2000, true);
        }

        //送信するファイルを選択
        private bool SelectSplitFile(DownloadData DLData, bool fSplit) {
            // A part is a section that contains "MAIN" and is at least 8 characters long; plain
            // "MAIN" has 4, so it never counts as a part. With split on only the parts go, with
            // split off only the whole MAIN goes, and any other section always goes.
            if (DLData.DlFileInfo.Section == "MAIN" && fSplit)
                return false;
            if (DLData.DlFileInfo.Section.IndexOf("MAIN") >= 0 && DLData.DlFileInfo.Section.Length >= 8 && !fSplit)
                return false;
            return true;
        }

        //送信ファイル数分の分割の再計算
        private int CountDLFile(bool fSplit) {
            // Applies the same two rules as SelectSplitFile, so the count equals the number of
            // files the BEX6 loop sends.
            int Count = 0;
            foreach (DownloadData DLData in DLDataList) {
                if (!(DLData.DlFileInfo.Section == "MAIN" && fSplit))
                    if (!(DLData.DlFileInfo.Section.IndexOf("MAIN") >= 0 && DLData.DlFileInfo.Section.Length >= 8 && !fSplit))
                        Count++;
            }
            return Count;
        }

        //最終ブロック判定
        private bool IsMainLastBlock(string section) {
            // The text from index 5 must be two values split by one '/', and the block is last
            // when they are equal: a tail of "3/3" is last, "2/3" is not. Anything without exactly
            // one '/' is never last.
            if (section.IndexOf("MAIN") >= 0 && section.Length >= 8) {
                string[] BlkInfo = section.Substring(5).Split('/');
                if(BlkInfo.Length == 2 && BlkInfo[0] == BlkInfo[1])
                    return true;
            }
            return false;
        }

        //ダウンロード処理 BLP専用
        public void DownloadProcBLP(Object Data) {
            // Sends each image in raw chunks from offset 0, grouped when divideSend is set. When
            // ChangeModeProc is set, it calls ChangeDownloadModeProc before every file. Ninety of
            // each file's share is reported during the transfer and the rest after the reopen.
            string Message = string.Empty;
            MainForm.WaitCommDlgActive();
            CommAddMessage pMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            InterfaceData IFData = (InterfaceData)Data;
            CommunicationPrinter Comm = new CommunicationPrinter(MainForm, "FirmDownloadTitle");
            if (!Comm.OpenProcess(IFData, false, true, 0))
                return;
            int PerWidth;
            // Example with 2 files: PerWidth 45 during the transfer, then 100 / 2 - 45 = 5 after
            // the reopen, so each file adds 50.
            PerWidth = 90 / DLDataList.Count;
            foreach (DownloadData DLData in DLDataList) {
                if (MainForm.AppConfig.FirmData.ChangeModeProc) {
                    //ダウンロードモードダウンロードモードへの切り替え
                    Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "ChangeDownloadModeMessage");
                    MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                    if (!Comm.ChangeDownloadModeProc()) {
                        Comm.ErrorCancelPostProcese(false);
                        return;
                    }
                }
                if (!Comm.CheckCancel())
                    return;
                int prePercent = 0;
                Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "PrinterPreparingMessage");
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                int wkSize = 0;
                bool divideSend = MainForm.AppConfig.FirmData.divideSend;
                // A value of -1 keeps the 1028 case from ever firing when divideSend is off. With
                // it on, the first chunk of each file is 1028 bytes and later ones at most 1024.
                int divideCount = divideSend ? 0 : -1;
                Message = MainForm.AppConfig.GetDispMessage("FirmDownloadTitle");
                Message += string.Format(MainForm.AppConfig.GetDispMessage("WrittingMessage"), DLData.DlFileInfo.Section);
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                for (int index=0; index < DLData.BinaryData.Length;) {
                    if (!Comm.CheckCancel())
                        return;
                    do {
                        // Traced with 5000 bytes and dividedSize 2: chunks of 1028 and 1024 end
                        // the first group at 2052 and a response wait follows. Chunks of 1024 and
                        // 1024 reach 4100 and another wait follows. The last 900 bytes then end
                        // the file with no wait, since nothing remains.
                        wkSize = (divideCount == 0) ? 1028 : ((DLData.BinaryData.Length - index) > 1024) ? 1024 : (DLData.BinaryData.Length - index); // 分割送信時の最終ブロック送信量制御
                        // Without divideSend each pass of the do-block sends one chunk of at most
                        // 1024 bytes, so cancel is checked before every chunk.
                        if (!Comm.Send(DLData.BinaryData, index, wkSize, 5000)) {
                            Comm.ErrorCancelPostProcese(false);
                            return;
                        }
                        if (divideSend) {
                            Comm.FirmwareDLSendWait(20, DeviceType.DEVICE_TYPE_USB);
                        }
                        // Progress uses index before this chunk is added, so it stays below
                        // PerWidth; the top-up after the completion wait brings the file to
                        // PerWidth.
                        int curPercent = (int)(PerWidth * ((double)index / DLData.BinaryData.Length));
                        Comm.UpProgressPercent(curPercent - prePercent);
                        prePercent = curPercent;
                        if (divideSend) {
                            divideCount++;
                        }
                        index += wkSize;
                    } while (divideSend && ((divideCount % MainForm.AppConfig.FirmData.dividedSize != 0) && index < DLData.BinaryData.Length));
                    // A response wait with code 53 separates groups, never follows the last one,
                    // and a failed wait ends the run.
                    if (index < DLData.BinaryData.Length & divideSend) {
                        if (!Comm.WaitResponseData(53, 5000, false)) {
                            return;
                        } else {
                            Comm.FirmwareDLSendWait(100, DeviceType.DEVICE_TYPE_USB);
                        }
                    }
                }
                Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "UpdatingMessage");
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                if(!Comm.WaitResponseData(56, 180000, false)){
                    return;
                }
                Comm.UpProgressPercent(PerWidth - prePercent);
                // The reopen waits up to 15000 before the next file is prepared.
                Comm.ReOpen(false, 15000);
                Comm.UpProgressPercent(100 / DLDataList.Count - PerWidth);
            }
            Comm.CloseProcess(false, false, false);
        }

        //ダウンロード処理 BEP-18対応専用
        public void DownloadProcBEP(Object Data) {
            // Uses the same chunking as DownloadProcBLP but with no mode change, no wait between
            // groups and no completion wait. After the last chunk it goes straight to ReOpen with
            // 100000.
            string Message = string.Empty;
            MainForm.WaitCommDlgActive();
            CommAddMessage pMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            InterfaceData IFData = (InterfaceData)Data;
            CommunicationPrinter Comm = new CommunicationPrinter(MainForm, "FirmDownloadTitle");
            if (!Comm.OpenProcess(IFData, false, false, 0))
                return;
            int PerWidth;
            // As in the BLP routine, 90 is split across the files during the transfer and the rest
            // is added after the reopen.
            PerWidth = 90 / DLDataList.Count;
            foreach (DownloadData DLData in DLDataList) {
                if (!Comm.CheckCancel())
                    return;
                int prePercent = 0;
                Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "PrinterPreparingMessage");
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                int wkSize = 0;
                bool divideSend = MainForm.AppConfig.FirmData.divideSend;
                int divideCount = divideSend ? 0 : -1;
                Message = MainForm.AppConfig.GetDispMessage("FirmDownloadTitle");
                Message += string.Format(MainForm.AppConfig.GetDispMessage("WrittingMessage"), DLData.DlFileInfo.Section);
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                // Since nothing waits between groups here, groups only place the 1028-byte first
                // chunk and the points where cancel is checked.
                for (int index = 0; index < DLData.BinaryData.Length;) {
                    if (!Comm.CheckCancel())
                        return;
                    do {
                        wkSize = (divideCount == 0) ? 1028 : ((DLData.BinaryData.Length - index) > 1024) ? 1024 : (DLData.BinaryData.Length - index); // 分割送信時の最終ブロック送信量制御
                        if (!Comm.Send(DLData.BinaryData, index, wkSize, 5000)) {
                            Comm.ErrorCancelPostProcese(false);
                            return;
                        }
                        if (divideSend) {
                            Comm.FirmwareDLSendWait(20, DeviceType.DEVICE_TYPE_USB);
                        }
                        int curPercent = (int)(PerWidth * ((double)index / DLData.BinaryData.Length));
                        Comm.UpProgressPercent(curPercent - prePercent);
                        prePercent = curPercent;
                        if (divideSend) {
                            divideCount++;
                        }
                        index += wkSize;
                    } while (divideSend && ((divideCount % MainForm.AppConfig.FirmData.dividedSize != 0) && index < DLData.BinaryData.Length));
                }
                Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "UpdatingMessage");
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                Comm.UpProgressPercent(PerWidth - prePercent);
                Comm.ReOpen(false,100000, true);
                Comm.UpProgressPercent(100 / DLDataList.Count - PerWidth);
            }
            Comm.CloseProcess(false, false, false);
        }

        //ダウンロード処理 オフラインファームウェアダウンロード専用
        public void DownloadProcBFP(Object Data) {
            string Message;

            MainForm.WaitCommDlgActive();
            CommAddMessage pMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            InterfaceData IFData = (InterfaceData)Data;
            CommunicationPrinter Comm = new CommunicationPrinter(MainForm, "FirmDownloadTitle");
            // changeMode is on only in setting mode with fDownloadMode off, and the same value
            // goes to both OpenProcess and CloseProcess.
            bool changeMode = !MainForm.AppConfig.FirmData.fDownloadMode && MainForm.AppConfig.fSettingMode;
            // waitFinishComm simply mirrors fDownloadMode.
            bool waitFinishComm = MainForm.AppConfig.FirmData.fDownloadMode ? true : false;
            if (!Comm.OpenProcess(IFData, changeMode, waitFinishComm, 0))
                return;
            int PerWidth;
            PerWidth = 90 / DLDataList.Count;
            // Unlike the other routines, this loop does not reopen between files, shows a
            // write-complete message after each one and passes an extra true flag to
            // DownloadProcSub.
            foreach (DownloadData DLData in DLDataList) {
                if (!Comm.CheckCancel())
                    return;
                int prePercent = 0;
                Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "PrinterPreparingMessage");
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                if (!Comm.Send(DLData.BinaryData, 271, 13, 100)) {
                    Comm.ErrorCancelPostProcese(false);
                    return;
                }
                if (!Comm.WaitResponseData(52, 5000, false)) {
                    return;
                }
                Message = MainForm.AppConfig.GetDispMessage("FirmDownloadTitle");
                Message += string.Format(MainForm.AppConfig.GetDispMessage("WrittingMessage"), DLData.DlFileInfo.Section);
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                if (!Comm.DownloadProcSub(DLData.BinaryData, 284, PerWidth, ref prePercent, 5000, true)) {
                    return;
                }
                Message = MainForm.AppConfig.GetConnectionMessage("FirmDownloadTitle", "UpdatingMessage");
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                if (!Comm.WaitResponseData(56, 180000, false)) {
                    return;
                }
                Message = MainForm.AppConfig.GetDispMessage("FirmDownloadTitle");
                Message += string.Format(MainForm.AppConfig.GetDispMessage("WriteCompleteMessage"), DLData.DlFileInfo.Section);
                MainForm.CommDlg.Invoke(pMessage, new object[] { IFData.Name, IFData.DeviceName, Message });
                Comm.UpProgressPercent(PerWidth - prePercent);
            }
            Comm.CloseProcess(changeMode, false, false);
        }

        //ダウンロードファイルのバイナリ取得＆OTF分割
        public bool ReadDownloadFiles() {
            // Rebuilds DLDataList from DLFileList in list order, discarding anything left from an
            // earlier run.
            bool Result = true;
            DLDataList.Clear();
            foreach (DownloadFileInfo dlInfo in DLFileList) {
                DownloadData dlData = new DownloadData(dlInfo);
                // A file that cannot be read yields null and marks the run as failed; the message
                // below names it.
                if ((dlData.BinaryData = Utility.GetFileBinaryData(dlInfo.Name)) == null)
                    Result = false;
                // "BFP-OTF-REG", "OTF-REG" and "DBCS4" are replaced by the parts returned from
                // OTFDivideRomFile instead of being kept whole; its flag is false only for
                // "BFP-OTF-REG".
                if (dlInfo.Section == "BFP-OTF-REG" || dlInfo.Section == "OTF-REG" || dlInfo.Section == "DBCS4") {
                    List<DownloadData> OtfFile = FirmwareRomInfo.OTFDivideRomFile(dlData, (dlInfo.Section != "BFP-OTF-REG" ? true : false));
                    if (OtfFile == null)
                        Result = false;
                    else
                        DLDataList.AddRange(OtfFile);
                } else if (dlInfo.Section == "MAIN" && MainForm.AppConfig.Option.CommProc.DownloadProc == "DownloadProcBEX6T") {
                    List<DownloadData> OtfFile = FirmwareRomInfo.OTFDivideRomFile(dlData, true);
                    if (OtfFile == null)
                        Result = false;
                    else {
                        DLDataList.Add(dlData);
                        DLDataList.AddRange(OtfFile);
                    }
                } else
                    DLDataList.Add(dlData);
                // The first failure shows the error with the file path and returns false, leaving
                // DLDataList with only the entries built so far.
                if (!Result) {
                    MessageBox.Show(MainForm.AppConfig.GetDispMessage("DownloadFileError") + "\r\n" + dlData.DlFileInfo.Name,
                        MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }

        //BEX用VMACチェック
        public bool CheckBEXDownload() {
            // Passes whenever no section repeats and MAIN and BOOT boards agree. Otherwise it
            // fails with exactly one enabled interface, and with several it passes only if every
            // checked interface is LAN or FILE. With no enabled interface it passes.
            bool LanRes = CheckAllLANInterface();
            int ifCount = MainForm.AppConfig.EnableInterfaceCount();
            bool SectionRes = CheckSameSection();
            if ((ifCount == 1 && !SectionRes) || ((ifCount > 1) && !LanRes && !SectionRes))
                return false;
            return true;
        }

        //BEX用VMACの送信セクション重複チェック
        private bool CheckSameSection() {
            // Compares every entry with every entry including itself, so SecCount starts at 1 and
            // exceeds 1 only when a section is listed twice. A MAIN and a BOOT entry on different
            // boards also fail; for example MAIN on "0080" with BOOT on "0081" returns false.
            foreach (DownloadFileInfo fInfo1 in DLFileList) {
                int SecCount = 0;
                foreach (DownloadFileInfo fInfo2 in DLFileList) {
                    if (fInfo1.Section == fInfo2.Section) {
                        SecCount++;
                    }
                    if ((fInfo1.Section == "MAIN" && fInfo2.Section == "BOOT") ||
                        (fInfo1.Section == "BOOT" && fInfo2.Section == "MAIN")) {
                        if (fInfo1.PcBoard != fInfo2.PcBoard) {
                            return false;
                        }
                    }
                    if (SecCount > 1)
                        return false;
                }
            }
            return true;
        }

        //VMAC用全インターフェースLANチェック
        private bool CheckAllLANInterface() {
            // Only checked interfaces count, and any checked one named other than "LAN" or "FILE"
            // makes this false.
            foreach(InterfaceData IFData in MainForm.AppConfig.IFList) {
                if((IFData.fCheck) && (IFData.Name != "LAN") && (IFData.Name != "FILE"))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads and parses the footer like CheckDownloadFile but runs none of its model or
        /// duplicate checks. It returns the parsed info only for a BOOT file of model "BA400T"; any
        /// other file gives null without a message.
        /// </summary>
        public DownloadFileInfo CheckBA400Boot1(string sFileName) {
            FileInfo fi = new FileInfo(sFileName);
            int footerSize = FooterSize();
            if (fi.Length < footerSize) {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("DownloadFileError"),MainForm.AppConfig.AppInfo.AppTitle);
                return null;
            }
            FileStream fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read);
            fs.Position = fs.Length - footerSize;
            byte[] Footer = new byte[footerSize];
            fs.Read(Footer, 0, footerSize);
            fs.Close();
            DownloadFileInfo dlInfo = CreateDLFileInfo(sFileName, Footer);
            if (dlInfo != null && dlInfo.Section == "BOOT" && dlInfo.ModelName == "BA400T") return dlInfo;
            return null;
        }

    }
}
