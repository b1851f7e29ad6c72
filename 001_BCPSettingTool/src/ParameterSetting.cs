/*
 * Reads and writes the printer settings shown in the views whose names start with "Parameter", and
 * keeps linked screen items consistent. At construction it loads three JSON tables: set commands,
 * get commands and groups. Each GroupCheck item's title selects a group, and the group's command
 * names select command definitions. Each definition's ParameterList names the items whose screen
 * values fill the command format. CreateSetParameterCommand must run before SetParameterThread,
 * which sends the list it stored; GetParameterThread builds its commands on the UI thread through
 * Invoke and writes each reply pair back the same way. The class also exports and imports
 * parameter files, manages the bonding list grid and builds emulation commands.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using XML_Editor;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「パラメータ設定」ビュークラス
    /// Reads and writes the printer parameters shown in the "Parameter..." views and builds the
    /// commands that set them; ZModeParameterSetting extends it for the Z-mode views.
    /// </summary>
    public class ParameterSetting
    {
        /// <summary>
        /// 受信パラメータの画面への設定
        /// </summary>
        public delegate void SetReceiveParameterDelegate(string ParameterName, string Value, object Arg);

        /// <summary>
        /// Zモードシステムパラメータ取得完了
        /// </summary>
        public delegate void GetZModeParameterCompletedDelegate(string sData);

        /// <summary>
        /// Zモード初期値取得完了
        /// </summary>
        public delegate void GetZModeDefaultParameterCompletedDelegate(string sData);

        /// <summary>
        /// Shared with derived classes; gives access to AppConfig, ViewPanelCtrl and Invoke, which
        /// the worker threads use to reach the UI thread.
        /// </summary>
        protected Form1 MainForm;

        /// <summary>
        /// Each of the three tables is null when its file name is empty or the file cannot be read;
        /// every lookup below checks for null and then finds no commands or groups.
        /// </summary>
        private SetCommandEntry SetCommandTable;            // 設定コマンド（Command@SetCommand）
        private SetCommandEntry GetCommandTable;            // 取得コマンド（Command@GetCommand）
        private GroupEntry GroupTable;                      // グループ（Command@Group）
        /// <summary>
        /// Filled by CreateSetParameterCommand and left empty when building fails;
        /// SetParameterThread copies it when it starts, so a later rebuild does not change a send
        /// that is already running.
        /// </summary>
        private List<string> SendCommandList = new List<string>();  // CreateSetParameterCommandで作成した設定コマンド
        /// <summary>
        /// Read by BondingList_CellFormatting on every repaint of the grid; SetPinCodePassword
        /// changes it.
        /// </summary>
        private bool fPinCodePassword = false;              // ボンディングリストのPINコードを伏せ字で表示中

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="form">メインフォーム</param>
        public ParameterSetting(Form1 form)
        {
            MainForm = form;
            // The table files are looked up in the "json" folder under the application root.
            string JsonFolder = Path.Combine(form.AppConfig.ApplicationRootPath, "json");
            // The set and get tables share one entry type; only the command name looked up differs
            // ("GetParameter" for the get table).
            SetCommandTable = ReadCommandTable<SetCommandEntry>(JsonFolder, form.AppConfig.SetCommandFileName);
            GetCommandTable = ReadCommandTable<SetCommandEntry>(JsonFolder, form.AppConfig.GetCommandFileName);
            GroupTable = ReadCommandTable<GroupEntry>(JsonFolder, form.AppConfig.GroupFileName);
        }

        /// <summary>
        /// コマンドテーブル（DataContractのjson）の読み込み（読めなければnull）
        /// </summary>
        private static T ReadCommandTable<T>(string Folder, string FileName) where T : class
        {
            // An empty or null name returns null without touching the file system.
            if (string.IsNullOrEmpty(FileName))
            {
                return null;
            }
            try
            {
                // The stream is opened read-only and disposed when deserialization ends, including
                // when it throws.
                using (FileStream Stream = new FileStream(Path.Combine(Folder, FileName), FileMode.Open, FileAccess.Read))
                {
                    return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(Stream);
                }
            }
            catch (Exception)
            {
                // Any failure gives null: a missing file, malformed JSON or a wrong shape. A bad
                // table file therefore silently disables the commands that depend on it.
                return null;
            }
        }

        #region 通信スレッド

        // Wire format of the parameter views:
        //   set: ControlCode[0] "PS;" Name=Value;Name=Value;... ControlCode[1] ControlCode[2]
        //        one frame per command of a checked group (SetCommand table: Command is the
        //        format, {n} the value of ParameterList[n]); the printer stores each pair and
        //        answers with its positive response.
        //   get: ControlCode[0] "PG;" Name;Name;... ControlCode[1] ControlCode[2]
        //        (GetCommand table "GetParameter", {0} = the names of one set command); the
        //        printer answers "PG;" Name=Value;... with the values it holds (names it has never
        //        stored are left out).
        // Names are the item titles. Values are the item's data as SetItemData takes it, except
        // SelectItemHex (the code in hex), SelectItemBit (1 << (code - 1) in hex) and hexadecimal
        // NumericUpDown items (hex); a DateTime is "yyyy/MM/dd HH:mm:ss", the bonding list the 20
        // cells "address,PIN,..." and a CheckBox "1"/"0". A value must not contain ';'.

        /// <summary>
        /// パラメータ取得スレッド（ProccessNumber.GET_PARAMETER）
        /// The checked groups are read; with no group checked every group is read (start-up read).
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void GetParameterThread(object Data)
        {
            // Blocks until the communication dialog is up, so that progress and cancel calls made
            // below have a dialog to act on.
            MainForm.WaitCommDlgActive();
            InterfaceData IFData = (InterfaceData)Data;
            // Building the list reads CheckBox states, so it runs on the UI thread through Invoke
            // and hands the finished list back to this worker thread.
            List<string> CommandList = (List<string>)MainForm.Invoke(new Func<List<string>>(CreateGetParameterCommand));
            SetReceiveParameterDelegate ReceiveDelegate = new SetReceiveParameterDelegate(SetReceiveParameter);

            CommunicationPrinter comm = new CommunicationPrinter(MainForm, "GetParameterTitle");
            // When opening fails, the thread returns without calling CloseProcess.
            if (!comm.OpenProcess(IFData, MainForm.AppConfig.fSettingMode, MainForm.AppConfig.fIdolCheck, 5))
            {
                return;
            }
            int Percent = 0;
            for (int i = 0; i < CommandList.Count; i++)
            {
                // Each command is framed with the configured control codes before it is sent; a
                // null reply means no answer, and the remaining commands are skipped.
                string Reply = comm.GetParameterData(Utility.SetCommandData(CommandList[i], MainForm.AppConfig.Option.ControlCode));
                if (Reply == null)
                {
                    comm.ErrorCancelPostProcese();
                    return;
                }
                // Each pair is applied on the UI thread. Names the printer does not return leave
                // their items unchanged.
                foreach (KeyValuePair<string, string> Pair in ParseGetReply(Reply))
                {
                    MainForm.Invoke(ReceiveDelegate, Pair.Key, Pair.Value, null);
                }
                // Progress is spread over 90 percent in whole steps. With 7 commands the targets
                // are 12, 25, 38, 51, 64, 77 and 90, so the increments are 12, 13, 13, 13, 13, 13
                // and 13, and they always add up to 90. An empty list skips the loop, so there is
                // no division by zero.
                int Next = 90 * (i + 1) / CommandList.Count;
                comm.UpProgressPercent(Next - Percent);
                Percent = Next;
                // On cancel, the thread returns straight away without calling CloseProcess.
                if (!comm.CheckCancel())
                {
                    return;
                }
            }
            comm.CloseProcess(MainForm.AppConfig.fSettingMode, true, false, true, 5, false, "EndMessage");
        }

        /// <summary>
        /// パラメータ設定スレッド（ProccessNumber.SET_PARAMETER）
        /// Sends the commands CreateSetParameterCommand built.
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void SetParameterThread(object Data)
        {
            MainForm.WaitCommDlgActive();
            InterfaceData IFData = (InterfaceData)Data;
            // Works on a copy, so that calling CreateSetParameterCommand again while this thread
            // runs cannot change the list being sent.
            List<string> CommandList = new List<string>(SendCommandList);

            CommunicationPrinter comm = new CommunicationPrinter(MainForm, "SetParameterTitle");
            if (!comm.OpenProcess(IFData, MainForm.AppConfig.fSettingMode, MainForm.AppConfig.fIdolCheck, 5))
            {
                return;
            }
            int Percent = 0;
            for (int i = 0; i < CommandList.Count; i++)
            {
                // A false result ends the run at that command. Commands already sent stay applied
                // in the printer; the rest are not sent.
                if (!comm.SendAndReceiveResponse(Utility.SetCommandData(CommandList[i], MainForm.AppConfig.Option.ControlCode), 1000, 5000, false))
                {
                    comm.ErrorCancelPostProcese();
                    return;
                }
                // Same 90 percent progress split as in GetParameterThread.
                int Next = 90 * (i + 1) / CommandList.Count;
                comm.UpProgressPercent(Next - Percent);
                Percent = Next;
                if (!comm.CheckCancel())
                {
                    return;
                }
            }
            comm.CloseProcess(MainForm.AppConfig.fSettingMode, false, false, true, 5, false, "EndMessage");
        }

        /// <summary>
        /// 設定コマンドの作成（SET_PARAMETERの前に呼ぶ）
        /// One command per set command of each checked group, in the order of the views.
        /// </summary>
        /// <returns>true:送信するコマンドがある</returns>
        public bool CreateSetParameterCommand()
        {
            // Cleared first, so that a failed build leaves nothing from an earlier call.
            SendCommandList.Clear();
            foreach (ItemData Group in GetParameterGroupList(true))
            {
                // A group is matched by its GroupCheck title against ViewName in the group table.
                // Checked groups without an entry contribute no commands.
                GroupEntry.Group Grp = GetGroup(Group.Title);
                if (Grp == null)
                {
                    continue;
                }
                foreach (string CommandName in Grp.CommandList)
                {
                    string Command;
                    // A command name missing from the set table (or a missing table) empties the
                    // whole list and returns false, so a partial set of commands is never sent.
                    if (!CreateSetCommand(GetZModeCommandData(CommandName), out Command))
                    {
                        SendCommandList.Clear();
                        return false;
                    }
                    SendCommandList.Add(Command);
                }
            }
            // False also when the checked groups have no commands at all, so the caller sees
            // nothing to send.
            return SendCommandList.Count > 0;
        }

        /// <summary>
        /// 取得コマンドの作成（チェックされたグループ、無ければ全グループ）
        /// </summary>
        private List<string> CreateGetParameterCommand()
        {
            List<string> CommandList = new List<string>();
            // Without a "GetParameter" definition the list is empty; the thread then sends nothing
            // and goes straight to closing.
            SetCommandEntry.ZModeCommandData GetCommand = GetCommandData(GetCommandTable, "GetParameter");
            if (GetCommand == null)
            {
                return CommandList;
            }
            List<ItemData> GroupList = GetParameterGroupList(true);
            // With no group checked, every parameter group is read; this is the start-up read.
            if (GroupList.Count == 0)
            {
                GroupList = GetParameterGroupList(false);
            }
            foreach (ItemData Group in GroupList)
            {
                GroupEntry.Group Grp = GetGroup(Group.Title);
                if (Grp == null)
                {
                    continue;
                }
                foreach (string CommandName in Grp.CommandList)
                {
                    // Unlike the set path, a command name missing from the table is skipped here
                    // rather than failing the whole list.
                    SetCommandEntry.ZModeCommandData CommandData = GetZModeCommandData(CommandName);
                    if (CommandData != null)
                    {
                        // The item names of one set command are joined with ';' into placeholder
                        // {0}. For example, a ParameterList of {"A","B"} and a format of "PG;{0}"
                        // give "PG;A;B". Each set command yields its own get command.
                        CommandList.Add(string.Format(GetCommand.Command, string.Join(";", CommandData.ParameterList)));
                    }
                }
            }
            return CommandList;
        }

        /// <summary>
        /// 取得応答の分解（"PG;" Name=Value;...）
        /// </summary>
        public List<KeyValuePair<string, string>> ParseGetReply(string Reply)
        {
            List<KeyValuePair<string, string>> Result = new List<KeyValuePair<string, string>>();
            // Without a "GetParameter" definition, every reply parses to an empty list.
            SetCommandEntry.ZModeCommandData GetCommand = GetCommandData(GetCommandTable, "GetParameter");
            if (GetCommand == null)
            {
                return Result;
            }
            // MatchFormat must define a named group "Data" that holds the pair list. A reply that
            // does not match gives no pairs.
            Match Found = Regex.Match(Reply, GetCommand.MatchFormat, RegexOptions.Multiline);
            if (!Found.Success)
            {
                return Result;
            }
            foreach (string Pair in Found.Groups["Data"].Value.Split(';'))
            {
                // The text is split at the first '=' only, so a value may itself contain '='.
                // Entries with no '=' or an empty name are dropped: "A=1;B=;=3;C" gives (A,"1")
                // and (B,"").
                int Pos = Pair.IndexOf('=');
                if (Pos > 0)
                {
                    Result.Add(new KeyValuePair<string, string>(Pair.Substring(0, Pos), Pair.Substring(Pos + 1)));
                }
            }
            return Result;
        }

        /// <summary>
        /// パラメータビューのグループ（GroupCheck）の一覧
        /// </summary>
        /// <param name="fCheckedOnly">true:チェックされたグループだけ</param>
        private List<ItemData> GetParameterGroupList(bool fCheckedOnly)
        {
            List<ItemData> List = new List<ItemData>();
            foreach (ViewData View in MainForm.AppConfig.ViewList)
            {
                // The prefix check is case-sensitive. Names shorter than nine characters are
                // skipped before Substring, which would otherwise throw.
                if (View.Name.Length < 9 || View.Name.Substring(0, 9) != "Parameter")
                {
                    continue;
                }
                foreach (ItemData Item in View.ItemList)
                {
                    // The CheckBox cast happens only when fCheckedOnly is true, because of
                    // short-circuit evaluation; listing all groups never touches the controls.
                    if (Item.Type == "GroupCheck" && (!fCheckedOnly || ((CheckBox)Item.ItemControl).Checked))
                    {
                        List.Add(Item);
                    }
                }
            }
            return List;
        }

        #endregion

        #region パラメータファイル

        /// <summary>
        /// パラメータファイルへの書き出し（全パラメータビューのグループとその値）
        /// Values are kept as SetItemData takes them; items with Encrypt are written encrypted.
        /// </summary>
        public bool ExportParameterFile(string FileName)
        {
            ParameterFile File = new ParameterFile();
            File.Header = new HeaderElement();
            File.Header.CaptionTitle = MainForm.AppConfig.AppInfo.AppTitle;
            File.Header.AboutTitle = MainForm.AppConfig.AppInfo.AboutTitle;
            File.Header.AppVersion = MainForm.AppConfig.AppInfo.AppVersion;
            File.Header.XmlVersion = MainForm.AppConfig.AppInfo.XmlVersion;
            // Records the local time of saving in the same pattern used for DateTime item values.
            File.Header.SaveDateTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            File.Header.OSName = Environment.OSVersion.Platform.ToString();
            File.Header.OSVersion = Environment.OSVersion.Version.ToString();
            // The UI language is stored as its numeric LCID, not as a culture name.
            File.Header.OSLanguage = CultureInfo.CurrentUICulture.LCID.ToString();
            File.Header.PrinterModel = GetSelectModelName();
            File.Header.PrinterName = MainForm.AppConfig.SelectPrinter;
            File.Header.ToolLanguage = MainForm.AppConfig.SelectLanguage;
            File.Security = "OFF";
            File.Group = new List<ParameterGroup>();

            // All groups are written, checked or not; GroupCheck records each one's state so that
            // import can restore it.
            foreach (ItemData Group in GetParameterGroupList(false))
            {
                ParameterGroup ParamGroup = new ParameterGroup();
                ParamGroup.GroupName = Group.Title;
                ParamGroup.GroupCheck = ((CheckBox)Group.ItemControl).Checked ? "ON" : "OFF";
                ParamGroup.Parameter = new List<ParameterData>();
                GroupEntry.Group Grp = GetGroup(Group.Title);
                if (Grp != null)
                {
                    foreach (string CommandName in Grp.CommandList)
                    {
                        SetCommandEntry.ZModeCommandData CommandData = GetZModeCommandData(CommandName);
                        if (CommandData == null)
                        {
                            continue;
                        }
                        foreach (string Name in CommandData.ParameterList)
                        {
                            ItemData Item = MainForm.AppConfig.GetItemDataByTitle(Name);
                            // "None" placeholders and names without an item are left out, so the
                            // file holds only items that exist for this model.
                            if (Name == "None" || Item == null)
                            {
                                continue;
                            }
                            ParameterData Param = new ParameterData();
                            Param.Name = Name;
                            // Encrypted items are stored encrypted; ImportParameterFile decrypts
                            // them and counts a value that fails to decrypt as an error.
                            Param.Value = Item.fEncrypt ? Utility.EncryptString(GetItemValue(Item)) : GetItemValue(Item);
                            ParamGroup.Parameter.Add(Param);
                        }
                    }
                }
                File.Group.Add(ParamGroup);
            }
            // The result is whatever the file writer reports.
            return new SettingParameterFile().ExportSettingParameter(FileName, File);
        }

        /// <summary>
        /// パラメータファイルの読み込み（グループのチェックと値を画面に設定する）
        /// A file that is not a parameter file, or is one of another printer, changes nothing; a
        /// value an item does not take (out of its range or list) is named in one message after
        /// the others are set.
        /// </summary>
        public bool ImportParameterFile(string FileName)
        {
            ParameterFile File = new SettingParameterFile().ImportSettingParameter(FileName);
            // A file that cannot be read, or has no header or group list, is rejected before
            // anything on screen is changed.
            if (File == null || File.Header == null || File.Group == null)
            {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("ParameterFileErrorMessage"), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The printer name must match the selected printer exactly; a file from another
            // printer changes nothing.
            if (File.Header.PrinterName != MainForm.AppConfig.SelectPrinter)
            {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("ParameterPrinterMismatch"), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            List<string> ErrorItems = new List<string>();
            foreach (ParameterGroup ParamGroup in File.Group)
            {
                ItemData Group = MainForm.AppConfig.GetItemDataByTitle(ParamGroup.GroupName);
                // Group names the current screens do not know, or that are not GroupCheck items,
                // are skipped together with their parameters.
                if (Group == null || Group.Type != "GroupCheck")
                {
                    continue;
                }
                bool fCheck = (ParamGroup.GroupCheck == "ON");
                ((CheckBox)Group.ItemControl).Checked = fCheck;
                // The group's items are enabled or disabled to match its restored check state
                // before its values are set.
                MainForm.ViewPanelCtrl.GroupItemEnable(Group, fCheck);
                if (ParamGroup.Parameter == null)
                {
                    continue;
                }
                foreach (ParameterData Param in ParamGroup.Parameter)
                {
                    ItemData Item = MainForm.AppConfig.GetItemDataByTitle(Param.Name);
                    if (Item == null)
                    {
                        continue;
                    }
                    // A missing value is treated as an empty string, so the item decides whether
                    // it accepts empty input.
                    string Value = (Param.Value != null) ? Param.Value : "";
                    try
                    {
                        if (Item.fEncrypt)
                        {
                            Value = Utility.DecryptString(Value);
                        }
                    }
                    catch (Exception)
                    {
                        // A decrypt failure becomes null, which the next check reports as an error
                        // for that item.
                        Value = null;
                    }
                    if (Value == null || !SetParameterValue(Item, Value))
                    {
                        // Item.Name is collected for the message, even though items are looked up
                        // by title.
                        ErrorItems.Add(Item.Name);
                    }
                }
            }
            // Linked items are enabled or disabled once, after all values are in place; the set
            // button follows whether any group is still checked.
            CheckItemStatus();
            MainForm.ViewPanelCtrl.ParameterSetButtonEnable(MainForm.ViewPanelCtrl.ParameterCheckON());
            if (ErrorItems.Count > 0)
            {
                // One warning lists every rejected item, joined with ", ". The import still
                // returns true because the other values were applied.
                MessageBox.Show(string.Format(MainForm.AppConfig.GetDispMessage("ParameterValueErrorMessage"), string.Join(", ", ErrorItems)),
                    MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return true;
        }

        /// <summary>
        /// 選択中のプリンタのモデル名
        /// </summary>
        private string GetSelectModelName()
        {
            // Returns the first model whose printer list contains the selected printer, or "" when
            // none does.
            foreach (ModelData Model in MainForm.AppConfig.ModelList)
            {
                foreach (PrinterData Printer in Model.PrinterList)
                {
                    if (Printer.Name == MainForm.AppConfig.SelectPrinter)
                    {
                        return Model.Name;
                    }
                }
            }
            return "";
        }

        #endregion

        #region 画面の連動

        /// <summary>
        /// 認証方式1の変更：認証方式2～4の選択肢を認証テーブルから作り直す
        /// </summary>
        public void Authentication1()
        {
            // Changing method 1 rebuilds the choices for 2, then 3, then 4, because each handler
            // ends by calling the next level.
            InitAuthentication2(GetSelectCode("Authentication-1"));
            Authentication2();
        }

        public void Authentication2()
        {
            InitAuthentication3(GetSelectCode("Authentication-1"), GetSelectCode("Authentication-2"));
            Authentication3();
        }

        public void Authentication3()
        {
            InitAuthentication4(GetSelectCode("Authentication-1"), GetSelectCode("Authentication-2"), GetSelectCode("Authentication-3"));
        }

        /// <summary>
        /// 認証方式2の選択肢：認証テーブル（WLAN/AuthTable）で認証方式1がauth1の行のAuth2
        /// </summary>
        public void InitAuthentication2(int auth1)
        {
            // Method 2 offers the auth2 codes of the table rows whose auth1 equals the current
            // method-1 code.
            SetAuthenticationList("Authentication-2", delegate(WLANAuthentication Auth) { return Auth.auth1 == auth1; },
                delegate(WLANAuthentication Auth) { return Auth.auth2; });
        }

        public void InitAuthentication3(int auth1, int auth2)
        {
            // Method 3 is filtered by both methods 1 and 2.
            SetAuthenticationList("Authentication-3", delegate(WLANAuthentication Auth) { return Auth.auth1 == auth1 && Auth.auth2 == auth2; },
                delegate(WLANAuthentication Auth) { return Auth.auth3; });
        }

        public void InitAuthentication4(int auth1, int auth2, int auth3)
        {
            // Method 4 is filtered by methods 1, 2 and 3.
            SetAuthenticationList("Authentication-4", delegate(WLANAuthentication Auth) { return Auth.auth1 == auth1 && Auth.auth2 == auth2 && Auth.auth3 == auth3; },
                delegate(WLANAuthentication Auth) { return Auth.auth4; });
        }

        /// <summary>
        /// 認証方式のコンボボックスに、認証テーブルで使える選択肢だけを入れる（初期値、無ければ先頭を選択）
        /// </summary>
        private void SetAuthenticationList(string Title, Predicate<WLANAuthentication> Match, Converter<WLANAuthentication, int> Code)
        {
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle(Title);
            if (Item == null || Item.ItemControl == null)
            {
                return;
            }
            // Codes that are allowed for the current higher-level choices; a code repeated in
            // several rows still adds only one combo entry.
            List<int> CodeList = MainForm.AppConfig.WLANAuthList.FindAll(Match).ConvertAll(Code);
            ComboBox Combo = (ComboBox)Item.ItemControl;
            Combo.Items.Clear();
            int SelectIndex = -1;
            // Entries follow the order of Item.selectItem, not the table's order. For example, if
            // selectItem has codes 0 to 3 and the matching rows give {3,1}, the combo shows the
            // names for 1 and 3 in that order.
            foreach (SelectItem Select in Item.selectItem)
            {
                if (CodeList.Contains(Select.iCode))
                {
                    Combo.Items.Add(Select.Name);
                    if (Select.Name == Item.Default)
                    {
                        SelectIndex = Combo.Items.Count - 1;
                    }
                }
            }
            // The default is selected when it is offered, otherwise the first entry; an empty list
            // leaves index -1, so nothing is selected.
            if (SelectIndex < 0 && Combo.Items.Count > 0)
            {
                SelectIndex = 0;
            }
            Combo.SelectedIndex = SelectIndex;
        }

        /// <summary>
        /// コンボボックスの選択中のコード（未選択は-1）
        /// </summary>
        private int GetSelectCode(string Title)
        {
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle(Title);
            if (Item == null || Item.ItemControl == null)
            {
                return -1;
            }
            // Returns -1 when the item is missing, nothing is selected, or the shown name has no
            // entry in selectItem.
            SelectItem Select = FindSelectItem(Item, GetSelectName((ComboBox)Item.ItemControl));
            return (Select != null) ? Select.iCode : -1;
        }

        /// <summary>
        /// コントロールコード：手動のとき登録1～3が有効、プリセットのときはそのコードを表示
        /// </summary>
        public void SelChangeControlCode(ItemData Item)
        {
            string[] Codes = null;
            // Only index 1 and index 2 fill in a preset; any other index leaves the ControlCode
            // texts as they are.
            switch (((ComboBox)Item.ItemControl).SelectedIndex)
            {
                case 1:
                    Codes = new string[] { "1B", "0A", "00" };
                    break;
                case 2:
                    Codes = new string[] { "7B", "7C", "7D" };
                    break;
            }
            for (int i = 0; Codes != null && i < Codes.Length; i++)
            {
                // Fills ControlCode1 to ControlCode3 in order.
                SetText("ControlCode" + (i + 1), Codes[i]);
            }
            CheckItemStatus();
        }

        /// <summary>
        /// システムモードパスワード：変更するときだけ新パスワードが有効（変更しないときは消す）
        /// </summary>
        public void SelChangeSystemPassword(ItemData Item)
        {
            // Any choice other than index 1 clears the new password.
            if (((ComboBox)Item.ItemControl).SelectedIndex != 1)
            {
                SetText("NewPassword", "");
            }
            CheckItemStatus();
        }

        /// <summary>
        /// SNMPトラップ：有効のときだけ送信先IPアドレスが有効
        /// </summary>
        public void SelChangeSNMPTrap(ItemData Item)
        {
            CheckItemStatus();
        }

        /// <summary>
        /// クライアントIDの入力形式：HEXは定義の桁数、ASCIIはその半分（入力は消す）
        /// </summary>
        public void SelChangeDHCPInputType(ItemData Item)
        {
            ItemData ClientID = MainForm.AppConfig.GetItemDataByTitle("ClientID");
            if (ClientID == null || ClientID.ItemControl == null)
            {
                return;
            }
            // ASCII (index 1) halves the limit, for example from 32 to 16 characters. The text is
            // cleared on every change, so no value of the old format is left behind.
            bool fAscii = ((ComboBox)Item.ItemControl).SelectedIndex == 1;
            ((TextBox)ClientID.ItemControl).MaxLength = fAscii ? ClientID.MaxLength / 2 : ClientID.MaxLength;
            ((TextBox)ClientID.ItemControl).Text = "";
        }

        /// <summary>
        /// WEPキーの入力形式：全キーの桁数を変える（入力は消す）
        /// </summary>
        public void SelChangeInputType(ItemData Item)
        {
            // Changing the input type resizes all four keys and clears them.
            for (int i = 1; i <= 4; i++)
            {
                SetWEPKeyLength(i, true);
            }
        }

        /// <summary>
        /// WEPキーのサイズ：なしのときキーは無効、64/128bitで桁数を変える
        /// </summary>
        public void SelChangeWEPKey(ItemData Item)
        {
            // The key number comes from the title suffix, for example "WEPKeySize3" gives 3.
            // Existing text is kept when it still fits.
            SetWEPKeyLength(int.Parse(Item.Title.Substring("WEPKeySize".Length)), false);
            CheckItemStatus();
        }

        /// <summary>
        /// WEPキーの桁数（HEX:64bit 10桁/128bit 26桁、ASCII:5/13文字）
        /// </summary>
        private void SetWEPKeyLength(int No, bool fClear)
        {
            ItemData Size = MainForm.AppConfig.GetItemDataByTitle("WEPKeySize" + No);
            ItemData Key = MainForm.AppConfig.GetItemDataByTitle("WEPKey" + No);
            ItemData Input = MainForm.AppConfig.GetItemDataByTitle("WEPKeyInputType");
            if (Size == null || Key == null || Input == null || Key.ItemControl == null || Input.ItemControl == null)
            {
                return;
            }
            bool fAscii = ((ComboBox)Input.ItemControl).SelectedIndex == 1;
            // Size index 1 caps the key at 10; any other size uses the item's MaxLength. ASCII
            // then halves the cap, so index 1 with ASCII allows 5 characters.
            int Length = (((ComboBox)Size.ItemControl).SelectedIndex == 1) ? 10 : Key.MaxLength;
            TextBox Text = (TextBox)Key.ItemControl;
            Text.MaxLength = fAscii ? Length / 2 : Length;
            // Text longer than the new limit is cleared, because changing MaxLength alone does not
            // shorten existing text.
            if (fClear || Text.Text.Length > Text.MaxLength)
            {
                Text.Text = "";
            }
        }

        /// <summary>
        /// PACファイル：置き換えるときだけファイル名が有効
        /// </summary>
        public void SelChangePACFiel(ItemData Item)
        {
            // Any choice other than index 1 clears the file name.
            if (((ComboBox)Item.ItemControl).SelectedIndex != 1)
            {
                SetText("PACFile", "");
            }
            CheckItemStatus();
        }

        public void SelChangeRFIDModuleType(ItemData Item)
        {
            CheckItemStatus();
        }

        /// <summary>
        /// エラータグ：ロックのときだけパスワードの項目が有効
        /// </summary>
        public void SelChangeErrorTag(ItemData Item)
        {
            CheckItemStatus();
        }

        /// <summary>
        /// パスワードを使うときだけ新パスワードが有効
        /// </summary>
        public void SelChangeRFIDUserPassword(ItemData Item)
        {
            CheckItemStatus();
        }

        public void SelChangeWLANRegulatoryDomain(ItemData Item)
        {
            CheckItemStatus();
        }

        /// <summary>
        /// 連動する項目の有効／無効を、グループのチェックと条件（ViewPanelControl）で設定し直す
        /// Nothing is done while the panels are still being built (a control not made yet).
        /// </summary>
        private void CheckItemStatus()
        {
            foreach (ViewData View in MainForm.AppConfig.ViewList)
            {
                foreach (ItemData Item in View.ItemList)
                {
                    // Returns at the first non-Label item whose control is not built yet, so
                    // nothing is evaluated while the panels are still being created.
                    if (Item.ItemControl == null && Item.Type != "Label")
                    {
                        return;
                    }
                }
            }
            MainForm.ViewPanelCtrl.ChaekAllItemStatusFlag();
        }

        private void SetText(string Title, string Text)
        {
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle(Title);
            // Only TextBox items are changed; the password character is reset before the text is
            // replaced.
            if (Item != null && Item.ItemControl is TextBox)
            {
                Utility.ResetPasswordChar(Item);
                ((TextBox)Item.ItemControl).Text = Text;
            }
        }

        /// <summary>
        /// ボンディングリストのクリア（No.と空欄の10行）
        /// </summary>
        public void BondingAllClear(DataGridView Grid)
        {
            Grid.Rows.Clear();
            // Leaves BONDING_COUNT rows, each with its number and empty address and PIN cells, and
            // then turns masking off.
            for (int i = 0; i < BONDING_COUNT; i++)
            {
                Grid.Rows.Add((i + 1).ToString(), "", "");
            }
            SetPinCodePassword(false);
        }

        /// <summary>
        /// Row count of the bonding list; with two data cells per row, GetItemValue yields 20
        /// cells.
        /// </summary>
        internal const int BONDING_COUNT = 10;      // ボンディングリストの行数

        /// <summary>
        /// ボンディングリストの作成（カラムは定義のBondingList：No.、アドレス、PINコード）
        /// </summary>
        public void CreateBondingList(DataGridView Grid)
        {
            DataGridViewSetting Setting = MainForm.AppConfig.BondingListSetting;

            // Applies the grid settings before the columns are added.
            Utility.SetGridSetting(Grid, Setting);
            for (int i = 0; i < Setting.ColumnList.Count; i++)
            {
                DataGridViewTextBoxColumn Column = new DataGridViewTextBoxColumn();
                Column.HeaderText = Setting.ColumnList[i].Name;
                Column.Width = Setting.ColumnList[i].iWidth;
                Column.SortMode = DataGridViewColumnSortMode.NotSortable;
                // Only the first column (the row number) is read-only; no column sorts, so the row
                // order stays fixed.
                Column.ReadOnly = (i == 0);
                Grid.Columns.Add(Column);
            }
            // Attaches the PIN masking handler; the masking changes only what is displayed.
            Grid.CellFormatting += new DataGridViewCellFormattingEventHandler(BondingList_CellFormatting);
        }

        /// <summary>
        /// PINコードの伏せ字表示
        /// </summary>
        private void BondingList_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Masks only non-empty cells in column 2 (the PIN). "1234" is shown as "●●●●" while
            // the cell value stays unchanged, so GetItemValue still reads the real PIN.
            if (fPinCodePassword && e.ColumnIndex == 2 && e.Value != null && e.Value.ToString() != "")
            {
                e.Value = new string('●', e.Value.ToString().Length);
                // Marks the value as formatted, so the grid shows the mask as it is.
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// PINコードの伏せ字表示
        /// </summary>
        public void SetPinCodePassword(bool fPassword)
        {
            fPinCodePassword = fPassword;
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle("BondingList");
            if (Item != null && Item.ItemControl != null)
            {
                // Forces a repaint, so CellFormatting runs again with the new flag.
                Item.ItemControl.Invalidate();
            }
        }

        #endregion

        #region エミュレーションコマンド

        /// <summary>
        /// エミュレーションパラメータのファイル名（ProcessTypeの順）
        /// 0:Z-System 1:Z-Default 2:D 3:S 4:E 5:I. The Z and D names are those of the old-style
        /// blocks (ZModeParameterSetting.CreateZModeDownloadDataCommand).
        /// </summary>
        private static readonly string[] EmulationFileName = { "ZEBRAPRM.TXT", "ZDEFAULT.TXT", "DPARAM.TXT", "SPARAM.TXT", "EPARAM.TXT", "IPARAM.TXT" };

        /// <summary>
        /// 処理種別のファイル名（範囲外は""）
        /// </summary>
        public static string GetEmulationFileName(int ProcessType)
        {
            // An out-of-range type gives "", so the commands built from it carry an empty file
            // name.
            return (ProcessType >= 0 && ProcessType < EmulationFileName.Length) ? EmulationFileName[ProcessType] : "";
        }

        /// <summary>
        /// 自動判別エミュレーション設定コマンド
        /// "EA;" and the modes to switch between, comma separated; an empty list leaves the
        /// printer's own choice.
        /// </summary>
        public byte[] CreateAutoEmulationCommand(List<string> Emulations)
        {
            // For example, {"Z","D"} gives "EA;Z,D" and an empty list gives "EA;"; the result is
            // already framed with the control codes.
            return XML_Editor.Utility.SetCommandData("EA;" + string.Join(",", Emulations.ToArray()), MainForm.AppConfig.Option.ControlCode);
        }

        /// <summary>
        /// エミュレーション切替（PDL設定）コマンド
        /// "EM;" and the select code of the mode (0 Z, 2 S, 3 D, 4 E, 5 I, 8 auto 1, 9 auto 2):
        /// both spellings of an auto mode (AUTO_1/Auto1, AUTO_2/Auto2) have the same code.
        /// </summary>
        public byte[] CreatePDLSettingCommand(NewEmulationMode Mode)
        {
            // The enum's integer value is the select code, so aliases that share a value produce
            // the same command.
            return XML_Editor.Utility.SetCommandData("EM;" + ((int)Mode).ToString(), MainForm.AppConfig.Option.ControlCode);
        }

        /// <summary>
        /// エミュレーションパラメータダウンロードコマンド（データの前に付ける部分）
        /// "EW;" file name "," data length (characters) ","; the data follows, and the caller frames
        /// the whole with the control codes.
        /// </summary>
        /// <param name="ProcessType">0:Z-System 1:Z-Default 2:D 3:S 4:E 5:I</param>
        /// <param name="DataLength">データ長</param>
        public string CreateEmulationDLCommand(int ProcessType, int DataLength)
        {
            // For example, type 3 with length 120 gives "EW;SPARAM.TXT,120,". It is returned
            // unframed, as a string, so the caller can append the data before framing.
            return "EW;" + GetEmulationFileName(ProcessType) + "," + DataLength.ToString() + ",";
        }

        /// <summary>
        /// エミュレーションパラメータ取得コマンド
        /// "ER;" file name, framed with the control codes.
        /// </summary>
        /// <param name="ProcessType">0:Z-System 1:Z-Default 2:D 3:S 4:E 5:I</param>
        public byte[] CreateEmulationGetCommand(int ProcessType)
        {
            // For example, type 2 gives "ER;DPARAM.TXT" before framing.
            return XML_Editor.Utility.SetCommandData("ER;" + GetEmulationFileName(ProcessType), MainForm.AppConfig.Option.ControlCode);
        }

        #endregion

        #region 設定コマンドテーブル

        /// <summary>
        /// 設定コマンドの作成（パラメータ値は画面から）
        /// Command is a format whose {n} is the value of ParameterList[n] ("None": empty).
        /// </summary>
        /// <param name="CommandData">コマンド定義</param>
        /// <param name="Command">作成したコマンド</param>
        /// <returns>false:定義が無い</returns>
        protected bool CreateSetCommand(SetCommandEntry.ZModeCommandData CommandData, out string Command)
        {
            // Command is "" whenever false is returned.
            Command = "";
            if (CommandData == null)
            {
                return false;
            }
            // One value per ParameterList entry. The format must not use an index at or beyond its
            // length, or string.Format throws FormatException.
            object[] Values = new object[CommandData.ParameterList.Length];
            for (int i = 0; i < Values.Length; i++)
            {
                if (CommandData.ParameterList[i] == "None")
                {
                    Values[i] = "";
                    continue;
                }
                // An item the model's screens do not have gives an empty value.
                ItemData Item = MainForm.AppConfig.GetItemDataByTitle(CommandData.ParameterList[i]);
                // Items this model does not show, or whose control is not built, give "". The
                // others are read from the screen and converted to command form, so hex-typed
                // items are sent in hex.
                Values[i] = (Item == null || Item.ItemControl == null) ? "" : ToCommandValue(Item, GetItemValue(Item));
            }
            // For example, a format of "PS;A={0}{1}" with ParameterList {"A","None"}, where A is a
            // decimal NumericUpDown showing 12, gives "PS;A=12".
            Command = string.Format(CommandData.Command, Values);
            return true;
        }

        /// <summary>
        /// コマンド定義の取得（コマンド名）
        /// </summary>
        protected SetCommandEntry.ZModeCommandData GetZModeCommandData(string CommandName)
        {
            return GetCommandData(SetCommandTable, CommandName);
        }

        private static SetCommandEntry.ZModeCommandData GetCommandData(SetCommandEntry Table, string CommandName)
        {
            // A missing table or missing command list gives null, which callers treat as an
            // undefined command.
            if (Table == null || Table.ZModeCommand == null)
            {
                return null;
            }
            // Returns the first entry with that name; later duplicates are never used.
            foreach (SetCommandEntry.ZModeCommandData Data in Table.ZModeCommand)
            {
                if (Data.CommandName == CommandName)
                {
                    return Data;
                }
            }
            return null;
        }

        /// <summary>
        /// グループの取得（ビュー名）
        /// </summary>
        protected GroupEntry.Group GetGroup(string ViewName)
        {
            if (GroupTable == null || GroupTable.GroupList == null)
            {
                return null;
            }
            // Returns the first group whose ViewName matches; later duplicates are never used.
            foreach (GroupEntry.Group Grp in GroupTable.GroupList)
            {
                if (Grp.ViewName == ViewName)
                {
                    return Grp;
                }
            }
            return null;
        }

        /// <summary>
        /// 受信したパラメータ値を画面に設定する
        /// </summary>
        /// <param name="ParameterName">パラメータ名（アイテムのタイトル）</param>
        /// <param name="Value">値（コマンドの形）</param>
        /// <param name="Arg">（未使用：null）</param>
        protected void SetReceiveParameter(string ParameterName, string Value, object Arg)
        {
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle(ParameterName);
            // Pairs naming unknown or unbuilt items are ignored.
            if (Item == null || Item.ItemControl == null)
            {
                return;
            }
            // A value that cannot be converted back is dropped without a message, and the screen
            // keeps its old value.
            string Data = FromCommandValue(Item, Value);
            if (Data != null)
            {
                SetParameterValue(Item, Data);
            }
        }

        /// <summary>
        /// 値（SetItemDataの形）を画面に設定する。暗号化項目は伏せ字で表示する。
        /// </summary>
        /// <returns>false:項目が受け付けない値</returns>
        public bool SetParameterValue(ItemData Item, string Value)
        {
            if (Item.Type == "CheckBox")
            {
                // A check box accepts only "0" or "1"; any other value is rejected and leaves the
                // box unchanged.
                if (Value != "0" && Value != "1")
                {
                    return false;
                }
                ((CheckBox)Item.ItemControl).Checked = (Value == "1");
                return true;
            }
            if (Item.fEncrypt)
            {
                if (Item.Type == "DataGridView")
                {
                    // SetItemData masks the PIN codes (SetPinCodePassword) and resets the flag.
                    Item.fDispPasswordChar = true;
                }
                else if (Item.ItemControl is TextBox)
                {
                    // Masking is removed first so that SetItemData writes into an unmasked box; it
                    // is restored below only for a non-empty value.
                    Utility.ResetPasswordChar(Item);
                }
            }
            // SetItemData decides whether the value is in range or in the list; a rejection is
            // reported to ImportParameterFile as an error.
            if (!MainForm.ViewPanelCtrl.SetItemData(Item, Value))
            {
                if (Item.Type == "DataGridView")
                {
                    Item.fDispPasswordChar = false;
                }
                return false;
            }
            // An empty encrypted value is left unmasked.
            if (Item.fEncrypt && Item.ItemControl is TextBox && Value != "")
            {
                ((TextBox)Item.ItemControl).PasswordChar = '●';
                Item.fDispPasswordChar = true;
            }
            return true;
        }

        /// <summary>
        /// 画面の値（SetItemDataが受け付ける形）
        /// ComboBox: code (-1 none); CheckedListBox: bits (code - 1) in hex; NumericUpDown: the
        /// value in decimal; DateTime: "yyyy/MM/dd HH:mm:ss"; bonding list: the 20 cells; CheckBox:
        /// "1"/"0"; the text items: the text.
        /// </summary>
        public string GetItemValue(ItemData Item)
        {
            switch (Item.Type)
            {
                case "ComboBox":
                    {
                        // The code of the shown entry, or "-1" when nothing is selected or the
                        // name has no entry in selectItem.
                        SelectItem Select = FindSelectItem(Item, GetSelectName((ComboBox)Item.ItemControl));
                        return (Select != null) ? Select.iCode.ToString() : "-1";
                    }
                case "CheckedListBox":
                    {
                        CheckedListBox List = (CheckedListBox)Item.ItemControl;
                        int Bits = 0;
                        // A checked entry with code c sets bit c-1, limited to entries that exist
                        // in both lists. Codes 1 and 3 checked give 1|4 = "5"; codes 1 and 5 give
                        // 0x11 = "11".
                        for (int j = 0; j < Item.selectItem.Count && j < List.Items.Count; j++)
                        {
                            if (List.GetItemChecked(j))
                            {
                                Bits |= 1 << (Item.selectItem[j].iCode - 1);
                            }
                        }
                        return Bits.ToString("X");
                    }
                case "NumericUpDown":
                    // Invariant culture keeps '.' as the decimal separator whatever the user's
                    // locale is.
                    return ((NumericUpDown)Item.ItemControl).Value.ToString(CultureInfo.InvariantCulture);
                case "DateTime":
                    // The date comes from the main picker and the time from SubControl, joined
                    // with one space.
                    return ((DateTimePicker)Item.ItemControl).Value.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + " " +
                           ((DateTimePicker)Item.SubControl).Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                case "DataGridView":
                    {
                        DataGridView Grid = (DataGridView)Item.ItemControl;
                        List<string> Cells = new List<string>();
                        // Reads nothing unless the grid has the address and PIN columns. Each row
                        // adds its address, then its PIN, with empty cells as "", so 10 rows give
                        // 20 comma-separated cells.
                        for (int i = 0; i < Grid.Rows.Count && Grid.Columns.Count > 2; i++)
                        {
                            Cells.Add(Grid.Rows[i].Cells[1].Value != null ? Grid.Rows[i].Cells[1].Value.ToString() : "");
                            Cells.Add(Grid.Rows[i].Cells[2].Value != null ? Grid.Rows[i].Cells[2].Value.ToString() : "");
                        }
                        return string.Join(",", Cells);
                    }
                case "CheckBox":
                    return ((CheckBox)Item.ItemControl).Checked ? "1" : "0";
                default:
                    // Any other type returns the control's Text, or "" when the control is not
                    // built.
                    return (Item.ItemControl != null) ? Item.ItemControl.Text : "";
            }
        }

        /// <summary>
        /// 画面の値からコマンドの値へ（SelectItemHex・SelectItemBit・16進のNumericUpDown）
        /// </summary>
        public string ToCommandValue(ItemData Item, string Value)
        {
            int Code;
            // Only non-negative ComboBox codes are converted; "-1" (no selection) passes through
            // unchanged.
            if (Item.Type == "ComboBox" && int.TryParse(Value, out Code) && Code >= 0)
            {
                if (Item.ParamType == "SelectItemHex")
                {
                    // At least two hex digits: code 10 gives "0A" and code 255 gives "FF".
                    return Code.ToString("X2");
                }
                if (Item.ParamType == "SelectItemBit")
                {
                    // The code becomes a one-bit mask in hex: code 3 gives 1<<2 = "4", code 5
                    // gives 1<<4 = "10".
                    return (1 << (Code - 1)).ToString("X");
                }
            }
            // Hex NumericUpDown items send an integer value as two or more hex digits (255 gives
            // "FF"); text that is not an integer passes through unchanged.
            if (IsHexNumeric(Item) && int.TryParse(Value, out Code))
            {
                return Code.ToString("X2");
            }
            return Value;
        }

        /// <summary>
        /// コマンドの値から画面の値へ（ToCommandValueの逆、変換できなければnull）
        /// </summary>
        public string FromCommandValue(ItemData Item, string Value)
        {
            try
            {
                // Hex back to a decimal code: "0A" gives "10". Text that is not hex throws, and
                // the catch turns that into null.
                if (Item.Type == "ComboBox" && Value != "-1" && Item.ParamType == "SelectItemHex")
                {
                    return Convert.ToInt32(Value, 16).ToString();
                }
                if (Item.Type == "ComboBox" && Value != "-1" && Item.ParamType == "SelectItemBit")
                {
                    // The lowest set bit gives the code: "14" (bits 2 and 4) gives "3". A value of
                    // "0" has no bit set and gives null.
                    int Bits = Convert.ToInt32(Value, 16);
                    for (int Bit = 0; Bit < 32; Bit++)
                    {
                        if ((Bits & (1 << Bit)) != 0)
                        {
                            return (Bit + 1).ToString();
                        }
                    }
                    return null;
                }
                if (IsHexNumeric(Item))
                {
                    // Hex NumericUpDown values go back to decimal, so "FF" gives "255".
                    return Convert.ToInt32(Value, 16).ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
            // All other values are already in screen form and pass through unchanged.
            return Value;
        }

        private static bool IsHexNumeric(ItemData Item)
        {
            // An item counts as hex when the first comma-separated field of DataFormat is "1", for
            // example "1,0,255".
            return Item.Type == "NumericUpDown" && Item.DataFormat.Split(',')[0] == "1";
        }

        /// <summary>
        /// 選択中の表示名（未選択は""）
        /// </summary>
        private static string GetSelectName(ComboBox Combo)
        {
            // Returns the shown text of the selection, or "" when nothing is selected; no
            // selectItem entry has that name unless one is empty.
            return (Combo.SelectedIndex >= 0) ? Combo.Items[Combo.SelectedIndex].ToString() : "";
        }

        /// <summary>
        /// 表示名の選択肢
        /// </summary>
        private static SelectItem FindSelectItem(ItemData Item, string Name)
        {
            // Matches on the shown name and returns the first entry that has it, or null when none
            // does.
            foreach (SelectItem Select in Item.selectItem)
            {
                if (Select.Name == Name)
                {
                    return Select;
                }
            }
            return null;
        }

        #endregion
    }
}
