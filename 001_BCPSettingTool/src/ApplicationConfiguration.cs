/*
 * Loads and holds everything the tool needs for one session. LoadConfiguration takes the parsed
 * settings file and the optional saved user data, fills the About texts, languages and models, and
 * picks the language and printer. It then calls LoadPrinterDefinition, which resets every
 * definition-derived field with ClearDefinition and streams the printer's definition through an
 * XmlTextReader whose element handlers write straight into the public fields. After that it loads
 * the message dictionary, the command table and the D/E/I format files. The Get methods answer
 * lookups against those lists. Changing SelectPrinter or SelectLanguage has no effect until
 * LoadPrinterDefinition is called again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.Serialization.Json;
using XML_Editor;
using BCP_Setting_Tool.ZMode;
using BCP_Setting_Tool.Emulation;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// アプリケーション設定
    /// The settings file (xml\BCPSettingTool.XM_) gives the languages and the printer list; the
    /// definition of the selected printer (xml\&lt;lang&gt;\&lt;FILE&gt;.xm_, the same format the XML
    /// editor reads) gives the screens and the model data; json\&lt;lang&gt;\DispMessage.jso_ gives the
    /// texts; the json files named by the definition's Command element give the command bytes.
    /// A customised copy of a definition or of the message file in the customised-files folder
    /// (the folder the XML editor saves into) is used in place of the factory one.
    /// </summary>
    public class ApplicationConfiguration
    {
        //カスタマイズファイルのフォルダ（共有ドキュメント下）
        private const string CUSTOM_FOLDER = @"\SOLVIMEX TEC\BCP Setting Tool\";
        //メッセージファイル名
        private const string MESSAGE_FILE = "DispMessage.jso_";

        /// <summary>
        /// Set once by the constructor. The xml and json folders of the factory files are both
        /// resolved under this root.
        /// </summary>
        public string ApplicationRootPath = "";                     //インストール先
        public AboutInfo AppInfo = new AboutInfo();                 //Aboutダイアログ
        public List<Language> LanguageList = new List<Language>();  //言語一覧
        /// <summary>
        /// GetLanguageFolder lower-cases this to name the language subfolder under xml and json.
        /// When it is "", Path.Combine skips the empty part, so files are looked up directly in
        /// those two folders.
        /// </summary>
        public string SelectLanguage = "";                          //選択中の言語（"ENG"など）
        public List<ModelData> ModelList = new List<ModelData>();   //モデル一覧
        /// <summary>
        /// Matched by exact name against PrinterData.Name across all models by GetPrinterData. When
        /// it is "" or unknown, LoadPrinterDefinition returns false.
        /// </summary>
        public string SelectPrinter = "";                           //選択中のプリンタ名
        /// <summary>
        /// Taken from the Help attribute of the definition's root element, and then copied into the
        /// selected Language's Help.
        /// </summary>
        public string HelpFileName = "";                            //ヘルプファイル名

        // 定義ファイル（機種ファイル）のデータ
        public Header HeaderInfo = new Header();
        /// <summary>
        /// Filled from the attributes of the OutLookBar element. Its Menu children go into
        /// OutlookBarList rather than into this object.
        /// </summary>
        public OutlookBarAndTab OutlookBar = new OutlookBarAndTab();
        public List<OutlookBarInfo> OutlookBarList = new List<OutlookBarInfo>();   //Outlookバーの項目（SubInfoに下位項目）
        /// <summary>
        /// Each ContextMenu element replaces the previous one, so when several are present only the
        /// last is kept and linked.
        /// </summary>
        public ContextMenuInfo ContextMenu;                                        //コンテキストメニュー（無ければnull）
        /// <summary>
        /// Each Menu element's attributes are merged in by key, so a later Menu element overrides
        /// an earlier one with the same attribute name.
        /// </summary>
        public Dictionary<string, string> MenuText = new Dictionary<string, string>();  //メニューの表示文字（FileTop...HelpAbout）
        /// <summary>
        /// One entry for each ViewData element, in file order. The lookup methods scan in this
        /// order, so on duplicate names or titles the first view wins.
        /// </summary>
        public List<ViewData> ViewList = new List<ViewData>();
        /// <summary>
        /// Not touched by ClearDefinition. Only LoadConfiguration rebuilds it, so the interface
        /// list survives a change of printer made through LoadPrinterDefinition alone.
        /// </summary>
        public List<InterfaceData> IFList = new List<InterfaceData>();
        /// <summary>
        /// Mixes the user's settings, which LoadConfiguration sets and ClearDefinition leaves
        /// alone, with model settings, which ClearDefinition resets and the Option element refills.
        /// </summary>
        public OptionSetting Option = new OptionSetting();
        public Color ViewPanelTextColor = Color.Black;

        public List<ListViewColumnData> InterfaceColumnList = new List<ListViewColumnData>();
        public List<ListViewColumnData> HtmlRomColumnList = new List<ListViewColumnData>();
        public List<ListViewColumnData> ZModeFontColumnList = new List<ListViewColumnData>();
        public FirmwareDownloadData FirmData = new FirmwareDownloadData();
        public BASICDownloadData BASICData = new BASICDownloadData();
        public OpenTypeFont OTFData = new OpenTypeFont();
        public List<HtmlSourceSubFolder> HtmlRomList = new List<HtmlSourceSubFolder>();
        public DataGridViewSetting BasicListSetting = new DataGridViewSetting();
        public DataGridViewSetting BondingListSetting = new DataGridViewSetting();
        public List<TestPrintData> TestPrintList = new List<TestPrintData>();
        public List<FileExtFilter> FileFilterList = new List<FileExtFilter>();
        public List<string> SecurityStringList = new List<string>();
        public List<WLANAuthentication> WLANAuthList = new List<WLANAuthentication>();
        public string WLANAuthType = "";
        public SerialSetting Serial = new SerialSetting();
        public string GaijiWidth = "";
        public string GaijiLabelGap = "";
        /// <summary>
        /// Both values stay 0 when the Maintenance element or its attributes are missing.
        /// </summary>
        public int MaintenanceBlockSize;
        public int MaintenanceNumBlock;
        public List<GetLogCommand> GetLogCommandList = new List<GetLogCommand>();
        public ZModeFontData ZModeFont = new ZModeFontData();
        public List<SModeParameter> SModeParam = new List<SModeParameter>();
        public DMode.DModeParameter DModeParam = new DMode.DModeParameter();
        public EMode.EModeParameter EModeParam = new EMode.EModeParameter();
        public IMode.IModeParameter IModeParam = new IMode.IModeParameter();
        /// <summary>
        /// Each is null when the mode has no FormatFile or when the file cannot be read or parsed.
        /// Code that uses them must check for null.
        /// </summary>
        public EMode.FileFormatEntry DModeFileFormat;
        public EMode.FileFormatEntry EModeFileFormat;
        public EMode.FileFormatEntry IModeFileFormat;

        // Command要素が指定するjsonファイル名（json フォルダ）
        public string TPCLCommandFileName = "";     //コマンドテーブル（GetCommandCode）
        public string GroupFileName = "";
        public string GetCommandFileName = "";
        public string SetCommandFileName = "";
        public string MessageFileName = "";
        public string FooterFileName = "";          //ファームウェアのフッター定義
        /// <summary>
        /// Changed only when the Command element has a CommandVersion attribute. Otherwise it keeps
        /// the fresh instance that ClearDefinition created.
        /// </summary>
        public CommandVersion CmdVersion = new CommandVersion();

        public bool fExtendMode = false;
        public bool fExtendMode2 = false;
        public bool fExtendMode3 = false;
        /// <summary>
        /// Set by an Option/File element. It adds an unchecked FILE interface after all others when
        /// the default interface list is built.
        /// </summary>
        public bool fFILEEnable = false;
        /// <summary>
        /// Both flags come from attributes of the Option element and count as true only for
        /// true/ON/YES, in any case.
        /// </summary>
        public bool fSettingMode = false;
        public bool fIdolCheck = false;

        /// <summary>
        /// Message id mapped to display text, filled by LoadMessage. When an id appears twice, the
        /// later text replaces the earlier one.
        /// </summary>
        private Dictionary<string, string> MessageList = new Dictionary<string, string>();
        /// <summary>
        /// Command name mapped to command text, filled by LoadCommandTable. It is empty when the
        /// definition names no table or the table cannot be read.
        /// </summary>
        private Dictionary<string, string> CommandList = new Dictionary<string, string>();
        /// <summary>
        /// Interfaces kept in the order of their first appearance under Option, with no duplicates
        /// (see AddSupportInterface). This order becomes the order of the default IFList.
        /// </summary>
        private List<string> SupportInterfaceList = new List<string>();    //Optionに記述されたインターフェイス

        /// <summary>
        /// テスト印字の解像度ごとのデータ（TestPrint/&lt;解像度名&gt;）
        /// </summary>
        public class TestPrintData
        {
            /// <summary>
            /// ReadTestPrintBlock also uses this name to recognise the block's closing tag, so it
            /// must equal the XML element name exactly.
            /// </summary>
            public string Name = "";                                    //解像度名（要素名）
            public List<SelectItem> SpeedList = new List<SelectItem>();  //印字速度
            public string SpeedDefault = "";
            public string LabelLength = "";                             //ラベル長のDataFormat
            public string LabelWidth = "";                              //ラベル幅のDataFormat
            public XSCommandParam XSCommand = new XSCommandParam();
            public List<PrintPattern> PatternList = new List<PrintPattern>();
        }

        /// <summary>
        /// Only resolves the install root. Nothing is loaded until LoadConfiguration is called.
        /// </summary>
        public ApplicationConfiguration()
        {
            // Every factory xml and json path used below is built under this root.
            ApplicationRootPath = Utility.GetBCPSettingToolRootPath(Application.ExecutablePath);
        }

        #region 読み込み
        /// <summary>
        /// 設定ファイル・保存データから全設定を読み込む
        /// </summary>
        /// <param name="Setting">設定ファイル（xml\BCPSettingTool.XM_）</param>
        /// <param name="SaveData">保存データ（無ければnull）</param>
        /// <returns>false: 定義ファイルかメッセージが読めない</returns>
        public bool LoadConfiguration(SettingToolParam Setting, UserDataXML SaveData)
        {
            // Aboutダイアログ
            AppInfo = new AboutInfo();
            // A new AboutInfo is created on each call, so a dialog that was already given the
            // previous object does not see the new texts.
            AppInfo.AppTitle = Setting.Header.CaptionTitle;
            AppInfo.AboutTitle = Setting.Header.AboutTitle;
            AppInfo.AppVersion = Setting.Header.AppVersion;
            AppInfo.XmlVersion = Setting.Header.XmlVersion;
            AppInfo.CopyRight = Setting.Header.copyright;

            // 言語（テキストがキー、属性が各言語での言語名）
            LanguageList.Clear();
            // When the list is missing, no languages exist. SelectLanguage then becomes "", and
            // files are taken from the top of the xml and json folders.
            if (Setting.LanguageList != null)
            {
                foreach (ToolLanguage Tool in Setting.LanguageList)
                {
                    Language Lang = new Language();
                    Lang.LanguageID = Tool.LanguageKeyword;
                    // Only the Japanese and English display names are kept, and an attribute that
                    // is null is skipped, so NameList can be empty.
                    if (Tool.Japanese != null)
                    {
                        Lang.NameList.Add(new LanguageName() { NameID = "JPN", Name = Tool.Japanese });
                    }
                    if (Tool.English != null)
                    {
                        Lang.NameList.Add(new LanguageName() { NameID = "ENG", Name = Tool.English });
                    }
                    LanguageList.Add(Lang);
                }
            }

            // モデル（Printerのテキストが同じものを1モデルにまとめる）
            ModelList.Clear();
            if (Setting.Printers != null && Setting.Printers.Printer != null)
            {
                foreach (PrinterList Printer in Setting.Printers.Printer)
                {
                    // Printers are grouped by ModelName. For example, printers A and B of model X
                    // and printer C of model Y give two models: X holds A and B, and its Default
                    // is A, the first one listed.
                    ModelData Model = ModelList.Find(m => m.Name == Printer.ModelName);
                    if (Model == null)
                    {
                        Model = new ModelData() { Name = Printer.ModelName, Default = Printer.Name };
                        ModelList.Add(Model);
                    }
                    // The printer's Title starts out equal to its Name.
                    Model.PrinterList.Add(new PrinterData() { Name = Printer.Name, FileName = Printer.FileName, Title = Printer.Name });
                }
            }

            // 前回の言語・プリンタ（無効なら既定値）
            SelectLanguage = (LanguageList.Count > 0) ? LanguageList[0].LanguageID : "";
            // A saved language is used only when it is still in LanguageList. Otherwise the first
            // language stays selected.
            if (SaveData != null && SaveData.Header != null && LanguageList.Exists(l => l.LanguageID == SaveData.Header.ToolLanguage))
            {
                SelectLanguage = SaveData.Header.ToolLanguage;
            }
            SelectPrinter = "";
            // The printer is chosen in this order: the saved printer if it still exists, then the
            // settings file's DefaultPrinter, then the first printer of the first model. If none
            // applies, it stays "" and the load below fails.
            if (SaveData != null && SaveData.Header != null && GetPrinterData(SaveData.Header.PrinterName) != null)
            {
                SelectPrinter = SaveData.Header.PrinterName;
            }
            else if (Setting.Printers != null && GetPrinterData(Setting.Printers.DefaultPrinter) != null)
            {
                SelectPrinter = Setting.Printers.DefaultPrinter;
            }
            else if (ModelList.Count > 0 && ModelList[0].PrinterList.Count > 0)
            {
                SelectPrinter = ModelList[0].PrinterList[0].Name;
            }

            // This must run before the interface list is built, because the default list depends
            // on SupportInterfaceList, fFILEEnable and Option.LANPortNumber, which all come from
            // the definition.
            if (!LoadPrinterDefinition())
            {
                return false;
            }

            // インターフェイス一覧（保存データが無ければ機種の対応インターフェイス）
            IFList.Clear();
            // A saved interface list is taken as it is, without checking it against the interfaces
            // this model supports. Only the exact strings "ON" and "YES" turn on the check and
            // host-name flags.
            if (SaveData != null && SaveData.InterfaceList != null && SaveData.InterfaceList.Count > 0)
            {
                foreach (InterfaceItem Item in SaveData.InterfaceList)
                {
                    IFList.Add(new InterfaceData(Item.InterfaceName, Item.DeviceName ?? "", Item.Port ?? "",
                        Item.Check == "ON", Item.HostName == "YES"));
                }
            }
            else
            {
                // With no saved list, every supported interface is added unchecked, in the order
                // the Option element listed them.
                foreach (string Name in SupportInterfaceList)
                {
                    IFList.Add(CreateInterfaceData(false, Name));
                }
                if (fFILEEnable)
                {
                    IFList.Add(CreateInterfaceData(false, "FILE"));
                }
            }

            // ユーザーのオプション設定
            if (SaveData != null && SaveData.Option != null)
            {
                // These user values are applied after the definition is read, so they override the
                // model defaults that ClearDefinition and ReadOptionElement have just set.
                OptionData User = SaveData.Option;
                Option.fMultiCommunication = (User.Multi == "ON");
                // A saved count of 0 or less keeps the current NumConCurrent.
                if (User.Count > 0)
                {
                    Option.NumConCurrent = User.Count;
                }
                Option.fGetParamStartup = (User.Startup == "ON");
                Option.DefaultDnsName = User.DNS ?? "";
                if (User.ControlCode != null)
                {
                    Option.ControlCodeType = User.ControlCode.SelectControl;
                    // In the default unchecked context, each cast keeps only the low 8 bits of its
                    // code (0x11B becomes 0x1B). GetCommandCode later wraps commands with these
                    // three bytes.
                    Option.ControlCode = new byte[] { (byte)User.ControlCode.Code1, (byte)User.ControlCode.Code2, (byte)User.ControlCode.Code3 };
                }
                Option.fChangeModel = User.fChangeModel;
            }
            return true;
        }

        /// <summary>
        /// 選択中のプリンタ・言語の定義ファイル、メッセージ、コマンドテーブルを読み込む
        /// </summary>
        /// <returns>false: 定義ファイルかメッセージが読めない</returns>
        public bool LoadPrinterDefinition()
        {
            // An unknown printer returns before ClearDefinition, so the previously loaded
            // definition stays intact.
            PrinterData Printer = GetPrinterData(SelectPrinter);
            if (Printer == null)
            {
                return false;
            }
            // Every definition-derived field is reset first, so nothing from the previous printer
            // survives when the new file lacks an element. If a later step fails, the fields are
            // left partly filled.
            ClearDefinition();

            // カスタマイズされた定義ファイルを優先する
            string DefineFile = GetCustomFolder() + Printer.FileName + ".xm_";
            // The customised-files path carries no language folder, so a customised definition
            // replaces the factory one for every language.
            if (!File.Exists(DefineFile))
            {
                // For example, with SelectLanguage "ENG" and FileName "P1", the path is
                // <root>\xml\eng\P1.xm_.
                DefineFile = Path.Combine(ApplicationRootPath, "xml", GetLanguageFolder(), Printer.FileName + ".xm_");
            }
            if (!ReadPrinterDefinition(DefineFile))
            {
                return false;
            }
            // 選択言語のヘルプファイル（言語ごとの定義ファイルのルートのHelp属性）
            Language Lang = LanguageList.Find(l => l.LanguageID == SelectLanguage);
            // The help name is stored on the selected language only. Other languages keep whatever
            // help name they were last given.
            if (Lang != null)
            {
                Lang.Help = HelpFileName;
            }
            // A missing or unreadable message file makes the whole load fail, even though the
            // definition itself was read.
            if (!LoadMessage())
            {
                return false;
            }
            // A missing command table is not an error. GetCommandCode then returns empty arrays.
            LoadCommandTable();
            // The format files are read only now, because their names come from the DMode, EMode
            // and IMode elements of the definition just parsed.
            DModeFileFormat = ReadFileFormat(DModeParam.FormatFileName);
            EModeFileFormat = ReadFileFormat(EModeParam.FormatFileName);
            IModeFileFormat = ReadFileFormat(IModeParam.FormatFileName);
            return true;
        }

        /// <summary>
        /// 定義ファイルから読むデータを初期状態に戻す（ユーザー側のオプションは残す）
        /// </summary>
        private void ClearDefinition()
        {
            // This list has to mirror the definition fields. A new field filled by the parser must
            // also be reset here, or the previous printer's value is kept when the next file lacks
            // that element.
            HelpFileName = "";
            HeaderInfo = new Header();
            OutlookBar = new OutlookBarAndTab();
            OutlookBarList = new List<OutlookBarInfo>();
            ContextMenu = null;
            MenuText = new Dictionary<string, string>();
            ViewList = new List<ViewData>();
            InterfaceColumnList = new List<ListViewColumnData>();
            HtmlRomColumnList = new List<ListViewColumnData>();
            ZModeFontColumnList = new List<ListViewColumnData>();
            FirmData = new FirmwareDownloadData();
            BASICData = new BASICDownloadData();
            OTFData = new OpenTypeFont();
            HtmlRomList = new List<HtmlSourceSubFolder>();
            BasicListSetting = new DataGridViewSetting();
            BondingListSetting = new DataGridViewSetting();
            TestPrintList = new List<TestPrintData>();
            FileFilterList = new List<FileExtFilter>();
            SecurityStringList = new List<string>();
            WLANAuthList = new List<WLANAuthentication>();
            WLANAuthType = "";
            Serial = new SerialSetting();
            GaijiWidth = "";
            GaijiLabelGap = "";
            MaintenanceBlockSize = 0;
            MaintenanceNumBlock = 0;
            GetLogCommandList = new List<GetLogCommand>();
            ZModeFont = new ZModeFontData();
            SModeParam = new List<SModeParameter>();
            DModeParam = new DMode.DModeParameter();
            EModeParam = new EMode.EModeParameter();
            IModeParam = new IMode.IModeParameter();
            DModeFileFormat = EModeFileFormat = IModeFileFormat = null;
            TPCLCommandFileName = GroupFileName = GetCommandFileName = SetCommandFileName = MessageFileName = FooterFileName = "";
            CmdVersion = new CommandVersion();
            fFILEEnable = false;
            fSettingMode = false;
            fIdolCheck = false;
            SupportInterfaceList = new List<string>();

            // Optionの機種側の項目
            Option.EmulationAuto = false;
            Option.Emulations = new Dictionary<string, bool>();
            Option.fMultiCommunicationEnable = true;
            Option.MaxConCurrent = 10;
            Option.LANPortNumber = 9100;
            Option.fModeCheck = false;
            Option.fCheckESCPOSStatus = false;
            Option.CommProc = new CommunicationProcedure();
            Option.USB = new List<USBInterface>();
        }

        /// <summary>
        /// メッセージ（DispMessage.jso_）の読み込み。カスタマイズファイルを優先する
        /// </summary>
        private bool LoadMessage()
        {
            // The list is cleared first, so after a failed read GetDispMessage falls back to
            // returning the ids themselves.
            MessageList.Clear();
            // Like the definition, the customised message file has no language folder, so it is
            // used whatever language is selected.
            string MessageFile = GetCustomFolder() + MESSAGE_FILE;
            if (!File.Exists(MessageFile))
            {
                MessageFile = Path.Combine(ApplicationRootPath, "json", GetLanguageFolder(), MESSAGE_FILE);
            }
            MessageEntry Entry = MessageInfo.GetCustomMessageFromJson(MessageFile);
            // A null result or one without a Command list counts as a failure and makes
            // LoadPrinterDefinition return false.
            if (Entry == null || Entry.Command == null)
            {
                return false;
            }
            foreach (MessageEntry.CommandData Data in Entry.Command)
            {
                // The indexer is used instead of Add, so a duplicate id does not throw; the last
                // text wins.
                MessageList[Data.CommandName] = Data.CommandCode;
            }
            return true;
        }

        /// <summary>
        /// コマンドテーブル（Command@TPCLCommand が示す json フォルダのファイル）の読み込み。
        /// The table has the message file's form, the id being the command name and Msg the
        /// command text sent between the control codes, e.g.
        /// {"Message":[{"id":"HeadCheck","Msg":"HC"},{"id":"PrinterReset","Msg":"RS"}]}
        /// </summary>
        private void LoadCommandTable()
        {
            // The table is cleared first, so a printer without a table never inherits the previous
            // printer's commands.
            CommandList.Clear();
            if (TPCLCommandFileName == "")
            {
                return;
            }
            // The table is looked up directly in the json folder, with no language folder and no
            // customised copy. Any read failure just leaves the table empty.
            MessageEntry Entry = MessageInfo.GetCustomMessageFromJson(Path.Combine(ApplicationRootPath, "json", TPCLCommandFileName));
            if (Entry == null || Entry.Command == null)
            {
                return;
            }
            foreach (MessageEntry.CommandData Data in Entry.Command)
            {
                CommandList[Data.CommandName] = Data.CommandCode;
            }
        }

        /// <summary>
        /// D/E/Iモードのファイルフォーマット（json フォルダ）の読み込み
        /// </summary>
        /// <returns>フォーマット（ファイル名が空か読めない場合はnull）</returns>
        private EMode.FileFormatEntry ReadFileFormat(string FormatFileName)
        {
            // An empty name means the mode has no format file, and null is returned without
            // touching the disk.
            if (FormatFileName == "")
            {
                return null;
            }
            // DecryptFile returns the path actually read. The finally block removes that path
            // whether the parse succeeds or not.
            string JsonFile = Utility.DecryptFile(Path.Combine(ApplicationRootPath, "json", FormatFileName));
            try
            {
                // ReadAllText decodes the file as UTF-8 and drops any byte order mark. The text is
                // then handed to the serializer as UTF-16 bytes, which its JSON reader recognises.
                string json = File.ReadAllText(JsonFile, Encoding.UTF8);
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(EMode.FileFormatEntry));
                using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
                {
                    return (EMode.FileFormatEntry)serializer.ReadObject(stream);
                }
            }
            catch (Exception)
            {
                // A missing file, malformed JSON or data that does not fit FileFormatEntry all
                // give null rather than an exception.
                return null;
            }
            finally
            {
                Utility.DeleteDecryptFile(JsonFile);
            }
        }
        #endregion

        #region 定義ファイルの解析（XML EditorのPrinterConfigurationと同じ要素・属性）
        /// <summary>
        /// 定義ファイルの読み込み。最初の要素をルートとし、その子要素を振り分ける
        /// </summary>
        private bool ReadPrinterDefinition(string FileName)
        {
            // The XML is parsed from the path DecryptFile returns, and that path is deleted at the
            // end.
            string XmlFile = Utility.DecryptFile(FileName);
            bool fResult = false;
            try
            {
                using (XmlTextReader Reader = new XmlTextReader(XmlFile))
                {
                    // With the resolver set to null, the reader does not fetch external DTDs or
                    // entities that the file refers to.
                    Reader.XmlResolver = null;
                    while (Reader.Read())
                    {
                        if (Reader.NodeType == XmlNodeType.Element)
                        {
                            // The first element is taken as the root whatever its name, and its
                            // end tag is what ReadPrinterAllElement waits for.
                            string Root = Reader.Name;
                            Dictionary<string, string> Attr = ReadAttributes(Reader);
                            HelpFileName = GetValue(Attr, "Help", "");
                            // The break stops scanning once the root has been handled, so anything
                            // after the root's end is ignored.
                            fResult = ReadPrinterAllElement(Reader, Root);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from a handler ends the whole read as a failure: Convert.ToInt32
                // on a non-number, Enum.Parse on an unknown name, ParsePair on a short value, and
                // so on. Fields already filled stay filled.
                fResult = false;
            }
            // This runs after the using block has closed the reader, so the file is no longer held
            // open when it is deleted.
            Utility.DeleteDecryptFile(XmlFile);
            return fResult;
        }

        private bool ReadPrinterAllElement(XmlTextReader Reader, string RootName)
        {
            // Returns true only when the root's end tag is reached. Running out of input first
            // returns false.
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == RootName)
                {
                    return true;
                }
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                // Elements are dispatched by name at any depth, not only as direct children of the
                // root. An unknown element is skipped, but its children still pass through this
                // switch. Each handler consumes its own subtree, so the names nested inside it
                // never reach this switch.
                switch (Reader.Name)
                {
                    case "Command":
                        ReadCommandElement(Reader);
                        break;
                    case "Menu":
                        // Only the attributes are used. ReadElementText is called just to move the
                        // reader past the element's end.
                        foreach (KeyValuePair<string, string> Pair in ReadAttributes(Reader))
                        {
                            MenuText[Pair.Key] = Pair.Value;
                        }
                        ReadElementText(Reader, "Menu");
                        break;
                    case "HeaderView":
                        ReadHeaderViewElement(Reader);
                        break;
                    case "OutLookBar":
                        ReadOutLookBarElement(Reader);
                        break;
                    case "Option":
                        ReadOptionElement(Reader);
                        break;
                    case "ViewData":
                        ReadViewDataElement(Reader);
                        break;
                    case "Interface":
                        ReadColumnListParent(Reader, "Interface", InterfaceColumnList);
                        break;
                    case "Maintenance":
                        {
                            Dictionary<string, string> Attr = ReadAttributes(Reader);
                            // An attribute that is present but not numeric throws and fails the
                            // whole definition.
                            MaintenanceBlockSize = Convert.ToInt32(GetValue(Attr, "BlockSize", "0"));
                            MaintenanceNumBlock = Convert.ToInt32(GetValue(Attr, "NumBlock", "0"));
                            ReadElementText(Reader, "Maintenance");
                        }
                        break;
                    case "Download":
                        ReadDownloadElement(Reader);
                        break;
                    case "HTMLROM":
                        ReadHtmlRomElement(Reader);
                        break;
                    case "TestPrint":
                        ReadTestPrintElement(Reader);
                        break;
                    case "BondingList":
                        ReadDataGridListElement(Reader, "BondingList", BondingListSetting);
                        break;
                    case "BasicList":
                        ReadDataGridListElement(Reader, "BasicList", BasicListSetting);
                        break;
                    case "Gaiji":
                        {
                            Dictionary<string, string> Attr = ReadAttributes(Reader);
                            GaijiWidth = GetValue(Attr, "GaijiWidth", "");
                            GaijiLabelGap = GetValue(Attr, "LabelGap", "");
                            ReadElementText(Reader, "Gaiji");
                        }
                        break;
                    case "FileFilter":
                        ReadFileFilterElement(Reader);
                        break;
                    case "StringList":
                        ReadStringListElement(Reader);
                        break;
                    case "WLAN":
                        ReadWLANElement(Reader);
                        break;
                    case "DataLogging":
                        ReadDataLoggingElement(Reader);
                        break;
                    case "ZMode":
                        ReadZModeElement(Reader);
                        break;
                    case "DMode":
                        // Only the file name is stored here. LoadPrinterDefinition reads the
                        // format after the whole definition has been parsed.
                        DModeParam.FormatFileName = ReadFormatFileElement(Reader, "DMode");
                        break;
                    case "EMode":
                        EModeParam.FormatFileName = ReadFormatFileElement(Reader, "EMode");
                        break;
                    case "IMode":
                        IModeParam.FormatFileName = ReadFormatFileElement(Reader, "IMode");
                        break;
                    case "SMode":
                        ReadSModeElement(Reader);
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// 要素の属性をすべて取得する（要素上で呼ぶ）
        /// </summary>
        private Dictionary<string, string> ReadAttributes(XmlTextReader Reader)
        {
            Dictionary<string, string> Attr = new Dictionary<string, string>();
            // The indexer keeps the last value if a name repeats.
            while (Reader.MoveToNextAttribute())
            {
                Attr[Reader.Name] = Reader.Value;
            }
            // This returns the reader to the element node, so the caller's IsEmptyElement and
            // Depth checks and its next Read refer to the element, not to its last attribute.
            Reader.MoveToElement();
            return Attr;
        }

        private string GetValue(Dictionary<string, string> Attr, string Name, string Default)
        {
            string Value;
            // An attribute that is present but empty returns "" rather than Default. Passed to
            // Convert.ToInt32, that "" throws.
            return Attr.TryGetValue(Name, out Value) ? Value : Default;
        }

        /// <summary>
        /// 終了タグまで読み、最後のテキストを返す（子要素は読み飛ばす）
        /// </summary>
        private string ReadElementText(XmlTextReader Reader, string ElementName)
        {
            string Text = "";
            // An empty element has no end tag. The reader is left on it, so the caller's next Read
            // moves to the following node.
            if (Reader.IsEmptyElement)
            {
                return Text;
            }
            // Only text directly inside the element counts, and when several text nodes are split
            // by child elements the last one wins. For example, <A>x<B>y</B>z</A> gives "z". CDATA
            // content is a different node type and is not returned.
            int Depth = Reader.Depth;
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.Text && Reader.Depth == Depth + 1)
                {
                    Text = Reader.Value;
                }
                // The depth test stops a nested element with the same name from ending the scan
                // early.
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == ElementName && Reader.Depth == Depth)
                {
                    break;
                }
            }
            return Text;
        }

        /// <summary>
        /// "x,y" 形式の座標・サイズ
        /// </summary>
        private int[] ParsePair(string Value)
        {
            // For example, "12, 34" gives {12, 34}. A value with fewer than two parts throws, and
            // parts after the second are ignored.
            string[] Data = Value.Split(',');
            return new int[] { Convert.ToInt32(Data[0].Trim()), Convert.ToInt32(Data[1].Trim()) };
        }

        /// <summary>
        /// "true" / "ON" / "YES" をtrueとする
        /// </summary>
        private bool IsTrue(string Value)
        {
            // The comparison ignores case. Null or any other text, including "1", counts as false.
            return Value != null &&
                (string.Compare(Value, "true", true) == 0 || string.Compare(Value, "ON", true) == 0 || string.Compare(Value, "YES", true) == 0);
        }

        private void ReadCommandElement(XmlTextReader Reader)
        {
            Dictionary<string, string> Attr = ReadAttributes(Reader);
            // A missing TPCLCommand attribute gives "", which makes LoadCommandTable leave the
            // command table empty.
            TPCLCommandFileName = GetValue(Attr, "TPCLCommand", "");
            GroupFileName = GetValue(Attr, "Group", "");
            GetCommandFileName = GetValue(Attr, "GetCommand", "");
            SetCommandFileName = GetValue(Attr, "SetCommand", "");
            MessageFileName = GetValue(Attr, "Message", "");
            FooterFileName = GetValue(Attr, "Footer", "");
            if (Attr.ContainsKey("CommandVersion"))
            {
                CmdVersion.SetVersion(Attr["CommandVersion"]);
            }
            // Called only to move past the Command element's end.
            ReadElementText(Reader, "Command");
        }

        private void ReadHeaderViewElement(XmlTextReader Reader)
        {
            Dictionary<string, string> Attr = ReadAttributes(Reader);
            // Missing or unrecognised values mean shown. Only false/OFF/NO in any case hide the
            // item, so for example "0" still shows it.
            HeaderInfo.DispPrinterName = !Attr.ContainsKey("PrinterName") || !IsFalse(Attr["PrinterName"]);
            HeaderInfo.DispInterface = !Attr.ContainsKey("Interface") || !IsFalse(Attr["Interface"]);
            HeaderInfo.OptionButtonTitle = GetValue(Attr, "OptionButtonTitle", "");
            HeaderInfo.OutionButtonFontName = GetValue(Attr, "OptionButtonFont", "");
            HeaderInfo.OptionButtonFontSize = Convert.ToInt32(GetValue(Attr, "OptionButtonFontSize", "0"));
            HeaderInfo.OptionButtonWidth = Convert.ToInt32(GetValue(Attr, "OptionButtonWidth", "0"));
            HeaderInfo.BackColor = GetValue(Attr, "BackColor", "");
            HeaderInfo.PrinterNameFont = GetValue(Attr, "Font", "");
            ReadElementText(Reader, "HeaderView");
        }

        private bool IsFalse(string Value)
        {
            return string.Compare(Value, "false", true) == 0 || string.Compare(Value, "OFF", true) == 0 || string.Compare(Value, "NO", true) == 0;
        }

        private void ReadOutLookBarElement(XmlTextReader Reader)
        {
            Dictionary<string, string> Attr = ReadAttributes(Reader);
            OutlookBar.Title = GetValue(Attr, "Title", "");
            OutlookBar.TopOffset = Convert.ToInt32(GetValue(Attr, "TopOffset", "0"));
            OutlookBar.Interval = Convert.ToInt32(GetValue(Attr, "Interval", "0"));
            OutlookBar.TextOffset = Convert.ToInt32(GetValue(Attr, "TextOffset", "0"));
            OutlookBar.MenuFontName = GetValue(Attr, "Font", "");
            OutlookBar.MenuFontSize = Convert.ToInt32(GetValue(Attr, "Size", "0"));
            OutlookBar.PanelWidth = Convert.ToInt32(GetValue(Attr, "PanelWidth", "0"));
            OutlookBar.TabFontName = GetValue(Attr, "TabFontName", "");
            OutlookBar.TabFontSize = Convert.ToInt32(GetValue(Attr, "TabFontSize", "0"));
            OutlookBar.TabImageFile = GetValue(Attr, "TabImage", "");
            if (Attr.ContainsKey("FrameColor"))
            {
                // ColorTranslator.FromHtml takes forms such as "#RRGGBB" or a colour name. A value
                // it cannot parse makes the whole definition read fail.
                OutlookBar.FrameColor = ColorTranslator.FromHtml(Attr["FrameColor"]);
            }

            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "OutLookBar")
                {
                    break;
                }
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                // Only Menu and ContextMenu are handled at this level. Nested Menus are consumed
                // by ReadOutlookMenuElement and never reach this loop.
                if (Reader.Name == "Menu")
                {
                    OutlookBarInfo Info = new OutlookBarInfo();
                    ReadOutlookMenuElement(Reader, "Menu", Info);
                    OutlookBarList.Add(Info);
                }
                else if (Reader.Name == "ContextMenu")
                {
                    // A later ContextMenu replaces an earlier one.
                    ContextMenu = new ContextMenuInfo();
                    ReadOutlookMenuElement(Reader, "ContextMenu", ContextMenu);
                }
            }
            // コンテキストメニューは同じViewNameのバー項目に付ける
            if (ContextMenu != null)
            {
                // Only top-level bar items are searched, and every item with the matching ViewName
                // shares the same ContextMenu object.
                foreach (OutlookBarInfo Info in OutlookBarList)
                {
                    if (Info.ViewName == ContextMenu.ViewName)
                    {
                        Info.ContextMenuInfo = ContextMenu;
                    }
                }
            }
        }

        /// <summary>
        /// Outlookバーの項目（入れ子のMenuはSubInfo）
        /// </summary>
        private void ReadOutlookMenuElement(XmlTextReader Reader, string ElementName, OutlookBarInfo Info)
        {
            Dictionary<string, string> Attr = ReadAttributes(Reader);
            Info.ViewName = GetValue(Attr, "ViewName", "");
            Info.IconFile = GetValue(Attr, "ICON", "");
            // Title is reset first. An empty element then keeps "" as its title, because it
            // returns before any text is read.
            Info.Title = "";
            if (Reader.IsEmptyElement)
            {
                return;
            }
            while (Reader.Read())
            {
                switch (Reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // The recursive call consumes everything up to its own closing Menu tag,
                        // so the EndElement check below only ever sees this element's closing tag.
                        if (Reader.Name == "Menu")
                        {
                            OutlookBarInfo Sub = new OutlookBarInfo();
                            ReadOutlookMenuElement(Reader, "Menu", Sub);
                            Info.SubInfo.Add(Sub);
                        }
                        break;
                    case XmlNodeType.Text:
                        // Text of nested items is read by the recursive call, so this is the
                        // item's own text. For example, <Menu>Settings<Menu>Sub</Menu></Menu>
                        // gives the titles "Settings" and "Sub".
                        Info.Title = Reader.Value;
                        break;
                    case XmlNodeType.EndElement:
                        if (Reader.Name == ElementName)
                        {
                            return;
                        }
                        break;
                }
            }
        }

        private void ReadOptionElement(XmlTextReader Reader)
        {
            Dictionary<string, string> Attr = ReadAttributes(Reader);
            if (Attr.ContainsKey("Multi"))
            {
                // Set only when Multi is present. Otherwise multiple connections stay enabled, as
                // ClearDefinition left them.
                Option.fMultiCommunicationEnable = IsTrue(Attr["Multi"]);
            }
            // MaxComm defaults to the current value, which is 10 after ClearDefinition.
            Option.MaxConCurrent = Convert.ToInt32(GetValue(Attr, "MaxComm", Option.MaxConCurrent.ToString()));
            fSettingMode = IsTrue(GetValue(Attr, "SettingMode", ""));
            fIdolCheck = IsTrue(GetValue(Attr, "IdolCheck", ""));
            WLANAuthType = GetValue(Attr, "WLANAuthType", "");
            Option.fModeCheck = IsTrue(GetValue(Attr, "ModeCheck", ""));
            Option.fCheckESCPOSStatus = IsTrue(GetValue(Attr, "CheckESCPOSStatus", ""));
            if (Reader.IsEmptyElement)
            {
                return;
            }

            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "Option")
                {
                    return;
                }
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                string Name = Reader.Name;
                // Attributes are read for every child before the switch, so this also returns the
                // reader to the element for the ReadElementText calls below.
                Dictionary<string, string> Sub = ReadAttributes(Reader);
                switch (Name)
                {
                    case "USB":
                        {
                            USBInterface USB = new USBInterface();
                            USB.fUSBMultiCommunicationEnable = IsTrue(GetValue(Sub, "Multi", ""));
                            // Multiple USB connections start switched on whenever the model allows
                            // them.
                            USB.fUSBMultiCommunication = USB.fUSBMultiCommunicationEnable;
                            // Windowsのデバイスパスに含まれる形 "VID_xxxx&PID_xxxx"
                            USB.UsbVerderProductID = "VID_" + GetValue(Sub, "Vender", "") + "&PID_" + GetValue(Sub, "Product", "");
                            Option.USB.Add(USB);
                            AddSupportInterface("USB");
                            ReadElementText(Reader, Name);
                        }
                        break;
                    case "LAN":
                        // The port defaults to the current value, which is 9100 after
                        // ClearDefinition.
                        Option.LANPortNumber = Convert.ToInt32(GetValue(Sub, "Port", Option.LANPortNumber.ToString()));
                        AddSupportInterface("LAN");
                        ReadElementText(Reader, Name);
                        break;
                    case "File":
                        // FILE is not added to SupportInterfaceList, so the default interface list
                        // places it after every other interface.
                        fFILEEnable = true;
                        ReadElementText(Reader, Name);
                        break;
                    case "Bluetooth":
                        AddSupportInterface("Bluetooth");
                        ReadElementText(Reader, Name);
                        break;
                    case "Serial":
                        Serial.fEnable = true;
                        // Each list is split on commas without trimming. A missing attribute gives
                        // a single empty string, {""}, not an empty array.
                        Serial.Default = SplitList(GetValue(Sub, "Default", ""));
                        Serial.BaudRate = SplitList(GetValue(Sub, "BaudRate", ""));
                        Serial.DataLength = SplitList(GetValue(Sub, "DataLength", ""));
                        Serial.Parity = SplitList(GetValue(Sub, "Parity", ""));
                        Serial.StopBit = SplitList(GetValue(Sub, "StopBit", ""));
                        AddSupportInterface("Serial");
                        ReadElementText(Reader, Name);
                        break;
                    case "CommunicationProcedure":
                        Option.CommProc.DownloadProc = GetValue(Sub, "DownloadProc", "");
                        ReadElementText(Reader, Name);
                        break;
                    case "EmulationAuto":
                        // Only the exact lowercase "true" counts here, unlike IsTrue, so
                        // ZMode="True" gives false. Modes missing from the attributes get no entry
                        // at all.
                        foreach (string Mode in new string[] { "ZMode", "SMode", "DMode", "EMode", "IMode" })
                        {
                            if (Sub.ContainsKey(Mode))
                            {
                                Option.Emulations[Mode] = (Sub[Mode] == "true");
                            }
                        }
                        // The element's text also has to be the exact lowercase "true".
                        Option.EmulationAuto = (ReadElementText(Reader, Name) == "true");
                        break;
                }
            }
        }

        private void AddSupportInterface(string Name)
        {
            // Duplicates are skipped, so several USB elements still give one USB interface.
            if (!SupportInterfaceList.Contains(Name))
            {
                SupportInterfaceList.Add(Name);
            }
        }

        private string[] SplitList(string Value)
        {
            // No trimming is done: "9600, 19200" gives "9600" and " 19200".
            return Value.Split(',');
        }

        private void ReadViewDataElement(XmlTextReader Reader)
        {
            Dictionary<string, string> Attr = ReadAttributes(Reader);
            ViewData View = new ViewData();
            View.Name = GetValue(Attr, "Name", "");
            View.Title = GetValue(Attr, "Title", "");
            // Item elements anywhere before the closing ViewData tag are collected in file order.
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "ViewData")
                {
                    break;
                }
                if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "Item")
                {
                    View.ItemList.Add(ReadViewItemElement(Reader));
                }
            }
            // The view is added even when it has no items.
            ViewList.Add(View);
        }

        /// <summary>
        /// 設定項目（テキストが表示名、List子要素が選択肢、ColumnListがリストのカラム）
        /// </summary>
        private ItemData ReadViewItemElement(XmlTextReader Reader)
        {
            Dictionary<string, string> Attr = ReadAttributes(Reader);
            ItemData Item = new ItemData();
            Item.Title = GetValue(Attr, "Title", "");
            // The attribute name is lowercase "type", unlike the others.
            Item.Type = GetValue(Attr, "type", "");
            if (Attr.ContainsKey("Location"))
            {
                // Location, Offset and Size are all "x,y" pairs parsed by ParsePair. They are set
                // only when present.
                int[] Pos = ParsePair(Attr["Location"]);
                Item.Location = new Point(Pos[0], Pos[1]);
            }
            if (Attr.ContainsKey("Offset"))
            {
                int[] Pos = ParsePair(Attr["Offset"]);
                Item.Offset = new Point(Pos[0], Pos[1]);
            }
            if (Attr.ContainsKey("Size"))
            {
                int[] Size = ParsePair(Attr["Size"]);
                Item.CtlSize = new Size(Size[0], Size[1]);
            }
            Item.DataType = GetValue(Attr, "DataType", "");
            Item.DataFormat = GetValue(Attr, "DataFormat", "");
            Item.ParamType = GetValue(Attr, "ParamType", "");
            Item.Event = GetValue(Attr, "Event", "");
            Item.EventProcess = GetValue(Attr, "EventProcess", "");
            Item.Default = GetValue(Attr, "Default", "");
            Item.ExtendDefault = GetValue(Attr, "ExtendDefault", "");
            Item.Unit = GetValue(Attr, "Unit", "");
            // The Length attribute supplies MaxLength.
            Item.MaxLength = Convert.ToInt32(GetValue(Attr, "Length", "0"));
            Item.Flag = Convert.ToInt32(GetValue(Attr, "Flag", "0"));
            if (Attr.ContainsKey("CharacterCasing"))
            {
                // The name is matched without regard to case, so "upper" gives
                // CharacterCasing.Upper. An unknown name throws and fails the definition.
                Item.CharacterCasing = (CharacterCasing)Enum.Parse(typeof(CharacterCasing), Attr["CharacterCasing"], true);
            }
            Item.fEncrypt = IsTrue(GetValue(Attr, "Encrypt", ""));
            if (Attr.ContainsKey("TextAlignment"))
            {
                // TextAlignment takes ContentAlignment names such as "MiddleRight", in any case.
                Item.TextAlignment = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), Attr["TextAlignment"], true);
            }
            Item.fCommunicationButton = IsTrue(GetValue(Attr, "Communicate", ""));

            if (!Reader.IsEmptyElement)
            {
                while (Reader.Read())
                {
                    if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "Item")
                    {
                        break;
                    }
                    switch (Reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (Reader.Name == "List")
                            {
                                // List children become the item's choices, in file order.
                                Item.selectItem.Add(ReadListElement(Reader));
                            }
                            else if (Reader.Name == "ColumnList")
                            {
                                // A new list is created only when a ColumnList is present.
                                // Otherwise the item keeps whatever ItemData starts with.
                                Item.columnDataList = new List<ListViewColumnData>();
                                ReadColumnListElement(Reader, Item.columnDataList);
                            }
                            break;
                        case XmlNodeType.Text:
                            // List and ColumnList consume their own subtrees, so this is text
                            // directly inside Item. If there are several such text nodes, the last
                            // one wins.
                            Item.Name = Reader.Value;
                            break;
                    }
                }
            }
            // This must run after all attributes are read, because it uses Flag, Type, DataFormat
            // and Unit.
            Item.UnitControl = CreateSwitchUnit(Item);
            return Item;
        }

        /// <summary>
        /// mm/inch切替の項目（Flag 512 の NumericUpDown）の単位データ。
        /// Unit[0] is the item's own range (DataFormat "hex,decimals,increment,min,max,default",
        /// unit text = Unit); Unit[1] is the same range in inch, rounded to 2 decimals.
        /// </summary>
        private SwitchUnit CreateSwitchUnit(ItemData Item)
        {
            // Only NumericUpDown items with bit 512 of Flag set get unit data. All others get
            // null.
            if ((Item.Flag & 512) == 0 || Item.Type != "NumericUpDown")
            {
                return null;
            }
            // DataFormat needs at least six comma-separated parts. Fewer parts throw and fail the
            // definition, as does a non-numeric part.
            string[] Data = Item.DataFormat.Split(',');
            decimal Min = decimal.Parse(Data[3]);
            decimal Max = decimal.Parse(Data[4]);
            decimal Value = decimal.Parse(Data[5]);
            SwitchUnit Unit = new SwitchUnit();
            Unit.Unit.Add(new SwitchUnit.UnitRange() { Name = Item.Unit, Min = Min, Max = Max, Value = Value });
            // The inch range divides each value by UnitConversion.MM_PER_INCH and rounds it to 2
            // decimals. Math.Round's default rounding sends midpoints to the even digit.
            Unit.Unit.Add(new SwitchUnit.UnitRange()
            {
                Name = "inch",
                Min = Math.Round(Min / UnitConversion.MM_PER_INCH, 2),
                Max = Math.Round(Max / UnitConversion.MM_PER_INCH, 2),
                Value = Math.Round(Value / UnitConversion.MM_PER_INCH, 2)
            });
            return Unit;
        }

        /// <summary>
        /// 選択肢 &lt;List Code="n"&gt;表示名&lt;/List&gt;
        /// </summary>
        private SelectItem ReadListElement(XmlTextReader Reader)
        {
            Dictionary<string, string> Attr = ReadAttributes(Reader);
            SelectItem Select = new SelectItem();
            // Code defaults to 0 when the attribute is missing.
            Select.iCode = Convert.ToInt32(GetValue(Attr, "Code", "0"));
            Select.Name = ReadElementText(Reader, "List");
            return Select;
        }

        /// <summary>
        /// ColumnList/Column（テキストがカラム名、Width、Position）
        /// </summary>
        private void ReadColumnListElement(XmlTextReader Reader, List<ListViewColumnData> ColumnList)
        {
            // An empty ColumnList adds no columns and leaves the reader on the element.
            if (Reader.IsEmptyElement)
            {
                return;
            }
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "ColumnList")
                {
                    return;
                }
                if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "Column")
                {
                    Dictionary<string, string> Attr = ReadAttributes(Reader);
                    ListViewColumnData Column = new ListViewColumnData();
                    if (Attr.ContainsKey("Width"))
                    {
                        // Width and Position are set only when given. Otherwise they keep the
                        // values a new ListViewColumnData starts with.
                        Column.iWidth = Convert.ToInt32(Attr["Width"]);
                    }
                    Column.Position = GetValue(Attr, "Position", Column.Position);
                    Column.Name = ReadElementText(Reader, "Column");
                    ColumnList.Add(Column);
                }
            }
        }

        /// <summary>
        /// ColumnListを子に持つ要素（Interface）
        /// </summary>
        private void ReadColumnListParent(XmlTextReader Reader, string ElementName, List<ListViewColumnData> ColumnList)
        {
            if (Reader.IsEmptyElement)
            {
                return;
            }
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == ElementName)
                {
                    return;
                }
                if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "ColumnList")
                {
                    // Every ColumnList under the element appends to the same list.
                    ReadColumnListElement(Reader, ColumnList);
                }
            }
        }

        private void ReadDownloadElement(XmlTextReader Reader)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "Download")
                {
                    return;
                }
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                switch (Reader.Name)
                {
                    case "Firmware":
                        ReadFirmwareElement(Reader);
                        break;
                    case "BASIC":
                        {
                            Dictionary<string, string> Attr = ReadAttributes(Reader);
                            // IsDefined needs the exact, case-sensitive enum name. An unknown name
                            // leaves encodeType unchanged instead of throwing.
                            if (Attr.ContainsKey("EncodeType") && Enum.IsDefined(typeof(BasicEncodeType), Attr["EncodeType"]))
                            {
                                BASICData.encodeType = (BasicEncodeType)Enum.Parse(typeof(BasicEncodeType), Attr["EncodeType"]);
                            }
                            ReadElementText(Reader, "BASIC");
                        }
                        break;
                    case "OpenTypeFont":
                        while (Reader.Read())
                        {
                            if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "OpenTypeFont")
                            {
                                break;
                            }
                            if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "PreInstalledFont")
                            {
                                // The names, comma separated (the editor keeps one PreInstalledFont).
                                OTFData.PreFontNameList.AddRange(ReadElementText(Reader, "PreInstalledFont").Split(','));
                            }
                        }
                        break;
                }
            }
        }

        private void ReadFirmwareElement(XmlTextReader Reader)
        {
            Dictionary<string, string> Attr = ReadAttributes(Reader);
            FirmData.DefExt = GetValue(Attr, "EXT", "");
            FirmData.fDownloadMode = IsTrue(GetValue(Attr, "DownloadMode", ""));
            FirmData.fDownloadModeVisible = IsTrue(GetValue(Attr, "DownloadModeVisible", ""));
            FirmData.ChangeModeProc = IsTrue(GetValue(Attr, "DownloadProc", ""));
            FirmData.fCheckFooter = IsTrue(GetValue(Attr, "CheckFooter", ""));
            FirmData.fMultiDL = IsTrue(GetValue(Attr, "MulutiDL", ""));
            FirmData.divideSend = IsTrue(GetValue(Attr, "DivideSend", ""));
            // Both divide sizes default to their current value, which is whatever a new
            // FirmwareDownloadData holds.
            FirmData.dividedSize = Convert.ToInt32(GetValue(Attr, "DivideSize", FirmData.dividedSize.ToString()));
            FirmData.serialDivideSend = IsTrue(GetValue(Attr, "SerialDivideSend", ""));
            FirmData.serialDividedSize = Convert.ToInt32(GetValue(Attr, "SerialDivideSize", FirmData.serialDividedSize.ToString()));
            if (Reader.IsEmptyElement)
            {
                return;
            }

            // Records whether the reader is inside a non-empty FreeSection, so each Section is put
            // in the right list. The end tag of FreeSection clears it.
            bool fFree = false;
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement)
                {
                    if (Reader.Name == "Firmware")
                    {
                        return;
                    }
                    if (Reader.Name == "FreeSection")
                    {
                        fFree = false;
                    }
                    continue;
                }
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                switch (Reader.Name)
                {
                    case "ColumnList":
                        ReadColumnListElement(Reader, FirmData.ColumnList);
                        break;
                    case "FreeSection":
                        // An empty FreeSection has no end tag to clear the flag, so only a
                        // non-empty one sets it.
                        fFree = !Reader.IsEmptyElement;
                        break;
                    case "Section":
                        {
                            Dictionary<string, string> Sect = ReadAttributes(Reader);
                            SectionData Section = new SectionData();
                            // FreeSectionはファイルのセクション名（DLInfo.Section）と照合する
                            if (fFree)
                            {
                                // For example, <Section Name="MAIN">Main</Section> inside
                                // FreeSection gives DLInfo.Section "MAIN" and DispName "Main".
                                // Outside FreeSection, "MAIN" goes to DLInfo.Name instead.
                                Section.DLInfo.Section = GetValue(Sect, "Name", null);
                            }
                            else
                            {
                                Section.DLInfo.Name = GetValue(Sect, "Name", null);
                            }
                            Section.DLInfo.ModelName = GetValue(Sect, "Model", null);
                            Section.DLInfo.PcBoard = GetValue(Sect, "PCBoard", null);
                            Section.DLInfo.FixedData = GetValue(Sect, "FixedData", null);
                            // Board defaults to "None". Model, PCBoard and FixedData stay null
                            // when missing.
                            Section.BoardType = GetValue(Sect, "Board", "None");
                            Section.DispName = ReadElementText(Reader, "Section");
                            if (fFree)
                            {
                                FirmData.FreeSectionList.Add(Section);
                            }
                            else
                            {
                                FirmData.SectionList.Add(Section);
                            }
                        }
                        break;
                }
            }
        }

        private void ReadHtmlRomElement(XmlTextReader Reader)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "HTMLROM")
                {
                    return;
                }
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                if (Reader.Name == "ColumnList")
                {
                    ReadColumnListElement(Reader, HtmlRomColumnList);
                    continue;
                }
                // ColumnList以外の子要素はROM情報（要素名は問わない）
                string ElementName = Reader.Name;
                Dictionary<string, string> Attr = ReadAttributes(Reader);
                HtmlSourceSubFolder Html = new HtmlSourceSubFolder();
                Html.Type = GetValue(Attr, "ROMType", "");
                Html.SectionName = GetValue(Attr, "Section", "");
                Html.Address = GetValue(Attr, "Address", "");
                Html.Size = Convert.ToInt32(GetValue(Attr, "Size", "0"));
                Html.PCInfo = GetValue(Attr, "PCInfo", "");
                if (!Reader.IsEmptyElement)
                {
                    while (Reader.Read())
                    {
                        if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == ElementName)
                        {
                            break;
                        }
                        if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "SearchFolder")
                        {
                            // Each SearchFolder adds one subfolder, in file order.
                            Html.SubFolder.Add(ReadElementText(Reader, "SearchFolder"));
                        }
                    }
                }
                // The entry is added even when it has no attributes or folders.
                HtmlRomList.Add(Html);
            }
        }

        private void ReadTestPrintElement(XmlTextReader Reader)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "TestPrint")
                {
                    return;
                }
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                // 子要素は解像度ごとのブロック（要素名が解像度名）
                TestPrintData Print = new TestPrintData();
                // The element name itself is the resolution name, for example a child <R300> gives
                // Name "R300".
                Print.Name = Reader.Name;
                if (!Reader.IsEmptyElement)
                {
                    ReadTestPrintBlock(Reader, Print);
                }
                // An empty block is still added, with every field at its default.
                TestPrintList.Add(Print);
            }
        }

        private void ReadTestPrintBlock(XmlTextReader Reader, TestPrintData Print)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == Print.Name)
                {
                    return;
                }
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                Dictionary<string, string> Attr;
                switch (Reader.Name)
                {
                    case "SPEEDLIST":
                        Attr = ReadAttributes(Reader);
                        // The speed list is built from List children using the same reader as item
                        // choices, and Default keeps the chosen default as raw text.
                        Print.SpeedDefault = GetValue(Attr, "Default", "");
                        while (Reader.Read())
                        {
                            if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "SPEEDLIST")
                            {
                                break;
                            }
                            if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "List")
                            {
                                Print.SpeedList.Add(ReadListElement(Reader));
                            }
                        }
                        break;
                    case "LabelLength":
                        Print.LabelLength = GetValue(ReadAttributes(Reader), "DataFormat", "");
                        ReadElementText(Reader, "LabelLength");
                        break;
                    case "LabelWidth":
                        Print.LabelWidth = GetValue(ReadAttributes(Reader), "DataFormat", "");
                        ReadElementText(Reader, "LabelWidth");
                        break;
                    case "XSCommandParam":
                        Attr = ReadAttributes(Reader);
                        XSCommandParam XS = Print.XSCommand;
                        // Each parameter defaults to the value a new XSCommandParam holds, so a
                        // missing attribute changes nothing.
                        XS.IssueCnt = Convert.ToInt32(GetValue(Attr, "IssueCnt", XS.IssueCnt.ToString()));
                        XS.CutInterval = Convert.ToInt32(GetValue(Attr, "CutInterval", XS.CutInterval.ToString()));
                        XS.Sensor = Convert.ToInt32(GetValue(Attr, "Sensor", XS.Sensor.ToString()));
                        XS.IssueMode = Convert.ToInt32(GetValue(Attr, "IssueMode", XS.IssueMode.ToString()));
                        XS.Speed = Convert.ToInt32(GetValue(Attr, "Speed", XS.Speed.ToString()));
                        XS.IssueType = Convert.ToInt32(GetValue(Attr, "IssueType", XS.IssueType.ToString()));
                        XS.Rotation = Convert.ToInt32(GetValue(Attr, "Rotation", XS.Rotation.ToString()));
                        XS.SubSensor = Convert.ToInt32(GetValue(Attr, "SubSensor", XS.SubSensor.ToString()));
                        XS.ResStatus = Convert.ToInt32(GetValue(Attr, "ResStatus", XS.ResStatus.ToString()));
                        ReadElementText(Reader, "XSCommandParam");
                        break;
                    case "Pattern":
                        {
                            Attr = ReadAttributes(Reader);
                            PrintPattern Pattern = new PrintPattern();
                            string Type = GetValue(Attr, "type", "");
                            // The type name must match a TestPrintType exactly and is
                            // case-sensitive. An unmatched name keeps the Pattern's default Type.
                            if (Enum.IsDefined(typeof(TestPrintType), Type))
                            {
                                Pattern.Type = (TestPrintType)Enum.Parse(typeof(TestPrintType), Type);
                            }
                            // DotPattern takes priority over SourceFile. For example, with only
                            // SourceFile="a.txt" the file name is "a.txt", and with both the
                            // DotPattern value is used.
                            Pattern.FileName = GetValue(Attr, "DotPattern", GetValue(Attr, "SourceFile", ""));
                            Pattern.Name = ReadElementText(Reader, "Pattern");
                            Print.PatternList.Add(Pattern);
                        }
                        break;
                }
            }
        }

        private void ReadDataGridListElement(XmlTextReader Reader, string ElementName, DataGridViewSetting Setting)
        {
            Dictionary<string, string> Attr = ReadAttributes(Reader);
            Setting.FontName = GetValue(Attr, "FontName", "");
            Setting.FontSize = Convert.ToInt32(GetValue(Attr, "FontSize", "0"));
            if (Attr.ContainsKey("FontStyle"))
            {
                // Enum.Parse ignores case and accepts comma-separated flags, so "Bold, Italic"
                // gives both styles.
                Setting.Style = (FontStyle)Enum.Parse(typeof(FontStyle), Attr["FontStyle"], true);
            }
            Setting.ColumnHeight = Convert.ToInt32(GetValue(Attr, "ColumnHeight", "0"));
            ReadColumnListParent(Reader, ElementName, Setting.ColumnList);
        }

        private void ReadFileFilterElement(XmlTextReader Reader)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "FileFilter")
                {
                    return;
                }
                if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "Filter")
                {
                    FileExtFilter Filter = new FileExtFilter();
                    Filter.Name = GetValue(ReadAttributes(Reader), "Name", "");
                    // This text is exactly what GetFileFilter later returns for the filter's Name.
                    Filter.Filter = ReadElementText(Reader, "Filter");
                    FileFilterList.Add(Filter);
                }
            }
        }

        /// <summary>
        /// StringList/&lt;グループ&gt;/String（グループ名は問わず、順に1つのリストにする）
        /// </summary>
        private void ReadStringListElement(XmlTextReader Reader)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "StringList")
                {
                    return;
                }
                if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "String")
                {
                    // String elements at any depth are collected into one flat list. Group
                    // wrappers are ignored.
                    SecurityStringList.Add(ReadElementText(Reader, "String"));
                }
            }
        }

        private void ReadWLANElement(XmlTextReader Reader)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "WLAN")
                {
                    return;
                }
                if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "Authentication")
                {
                    Dictionary<string, string> Attr = ReadAttributes(Reader);
                    WLANAuthentication Auth = new WLANAuthentication();
                    Auth.auth1 = Convert.ToInt32(GetValue(Attr, "Auth1", "0"));
                    Auth.auth2 = Convert.ToInt32(GetValue(Attr, "Auth2", "0"));
                    Auth.auth3 = Convert.ToInt32(GetValue(Attr, "Auth3", "0"));
                    Auth.auth4 = Convert.ToInt32(GetValue(Attr, "Auth4", "0"));
                    // The element's text must be an integer. An empty element gives "", which
                    // throws and fails the definition.
                    Auth.value = Convert.ToInt32(ReadElementText(Reader, "Authentication"));
                    WLANAuthList.Add(Auth);
                }
            }
        }

        private void ReadDataLoggingElement(XmlTextReader Reader)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "DataLogging")
                {
                    return;
                }
                if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "GetCommand")
                {
                    Dictionary<string, string> Attr = ReadAttributes(Reader);
                    GetLogCommand Log = new GetLogCommand();
                    Log.CommandName = GetValue(Attr, "CommandName", "");
                    Log.LengthOffset = Convert.ToInt32(GetValue(Attr, "LengthOffset", "0"));
                    Log.Length = Convert.ToInt32(GetValue(Attr, "Length", "0"));
                    // The GetCommand text becomes the log command's Name, and CommandName comes
                    // from the attribute.
                    Log.Name = ReadElementText(Reader, "GetCommand");
                    GetLogCommandList.Add(Log);
                }
            }
        }

        private void ReadZModeElement(XmlTextReader Reader)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "ZMode")
                {
                    return;
                }
                if (Reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                switch (Reader.Name)
                {
                    case "ZModeFontList":
                        // Column lists inside ZModeFontList append to ZModeFontColumnList.
                        ReadColumnListParent(Reader, "ZModeFontList", ZModeFontColumnList);
                        break;
                    case "FontConvertTable":
                        ReadFontTableElement(Reader, "FontConvertTable", ZModeFont.defaultFontList);
                        break;
                    case "FontChangeTable":
                        // Text only, as the editor keeps it: one row a line, in the layout of a font file's rows.
                        ZModeFont.changeFontList.AddRange(ZModeFontConvert.ReadChangeTable(ReadElementText(Reader, "FontChangeTable")));
                        break;
                    case "TPCLBitmapFontList":
                        ReadFontListElement(Reader, "TPCLBitmapFontList", ZModeFont.TPCLBitmapFontList);
                        break;
                    case "TPCLGaijiFontList":
                        ReadFontListElement(Reader, "TPCLGaijiFontList", ZModeFont.TPCLGaijiFontList);
                        break;
                    case "TPCLOutlineFontList":
                        ReadFontListElement(Reader, "TPCLOutlineFontList", ZModeFont.TPCLOutlineFontList);
                        break;
                    case "TPCLTrueTypeFontList":
                        ReadFontListElement(Reader, "TPCLTrueTypeFontList", ZModeFont.TPCLTrueTypeFontList);
                        break;
                }
            }
        }

        /// <summary>
        /// フォント変換表の line 要素（属性名はZModeFontConvertParamのXmlAttribute名と同じ）
        /// </summary>
        private void ReadFontTableElement(XmlTextReader Reader, string ElementName, List<ZModeFontConvertParam> FontList)
        {
            if (Reader.IsEmptyElement)
            {
                return;
            }
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == ElementName)
                {
                    return;
                }
                if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "line")
                {
                    Dictionary<string, string> Attr = ReadAttributes(Reader);
                    ZModeFontConvertParam Param = new ZModeFontConvertParam();
                    // Every attribute is kept as raw text, with "" when it is missing.
                    Param.ZPLFontCode = GetValue(Attr, "ZPLFontCode", "");
                    Param.ZPLFontName = GetValue(Attr, "ZPLFontName", "");
                    Param.ZPLFontType = GetValue(Attr, "ZPLFontType", "");
                    Param.MinimunWidth = GetValue(Attr, "MinimunWidth", "");
                    Param.MinimumHeight = GetValue(Attr, "MinimumHeight", "");
                    Param.TPCLFontCode = GetValue(Attr, "TPCLFontCode", "");
                    Param.TPCLFontType = GetValue(Attr, "TPCLFontType", "");
                    Param.BMPAdjustWidth = GetValue(Attr, "BMPAdjustWidth", "");
                    Param.BMPCAPHeight = GetValue(Attr, "BMPCAPHeight", "");
                    Param.BMPDescender = GetValue(Attr, "BMPDescender", "");
                    Param.TrueTypeCAPHeight = GetValue(Attr, "TrueTypeCAPHeight", "");
                    Param.TrueTypeDescender = GetValue(Attr, "TrueTypeDescender", "");
                    Param.TrueTypeAdjustWidth = GetValue(Attr, "TrueTypeAdjustWidth", "");
                    Param.TrueTypeAdjustHeight = GetValue(Attr, "TrueTypeAdjustHeight", "");
                    Param.CharSpace = GetValue(Attr, "CharSpace", "");
                    Param.TrueTypeCaraSpace = GetValue(Attr, "TrueTypeCaraSpace", "");
                    Param.Drive = GetValue(Attr, "Drive", "");
                    // Called only to move past the line element's end.
                    ReadElementText(Reader, "line");
                    FontList.Add(Param);
                }
            }
        }

        /// <summary>
        /// TPCLフォント一覧（要素内のテキストを1つずつ追加）
        /// </summary>
        private void ReadFontListElement(XmlTextReader Reader, string ElementName, List<string> FontList)
        {
            if (Reader.IsEmptyElement)
            {
                return;
            }
            while (Reader.Read())
            {
                // Every text node under the element at any depth is added in order. For example,
                // <X><F>A</F><F>B</F></X> gives {"A","B"}.
                if (Reader.NodeType == XmlNodeType.Text)
                {
                    FontList.Add(Reader.Value);
                }
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == ElementName)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// DMode/EMode/IMode の FormatFile（フォーマットjsonのファイル名）
        /// </summary>
        private string ReadFormatFileElement(XmlTextReader Reader, string ElementName)
        {
            string FileName = "";
            if (Reader.IsEmptyElement)
            {
                return FileName;
            }
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == ElementName)
                {
                    break;
                }
                if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "FormatFile")
                {
                    // If several FormatFile elements appear, the last one wins. Without one, the
                    // name stays "" and ReadFileFormat returns null.
                    FileName = ReadElementText(Reader, "FormatFile");
                }
            }
            return FileName;
        }

        private void ReadSModeElement(XmlTextReader Reader)
        {
            while (Reader.Read())
            {
                if (Reader.NodeType == XmlNodeType.EndElement && Reader.Name == "SMode")
                {
                    return;
                }
                if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "Parameter")
                {
                    Dictionary<string, string> Attr = ReadAttributes(Reader);
                    SModeParameter Param = new SModeParameter();
                    Param.Command = GetValue(Attr, "Command", "");
                    Param.Type = GetValue(Attr, "type", "");
                    Param.Section = GetValue(Attr, "Section", "");
                    // The Parameter element's text becomes the title, and Command, type and
                    // Section come from its attributes.
                    Param.Title = ReadElementText(Reader, "Parameter");
                    SModeParam.Add(Param);
                }
            }
        }
        #endregion

        #region 取得
        /// <summary>
        /// メッセージIDの表示文字列（未定義のIDはそのまま返す）
        /// </summary>
        public string GetDispMessage(string MessageID)
        {
            string Message;
            // A null id returns null. An unknown id is returned unchanged, so plain text can be
            // passed where an id is expected.
            if (MessageID != null && MessageList.TryGetValue(MessageID, out Message))
            {
                return Message;
            }
            return MessageID;
        }

        /// <summary>
        /// 通信ダイアログ用メッセージ：タイトル + メッセージ
        /// </summary>
        public string GetConnectionMessage(string TitleID, string MessageID)
        {
            // Same as the three-argument form with nothing appended.
            return GetConnectionMessage(TitleID, MessageID, "");
        }

        /// <summary>
        /// 通信ダイアログ用メッセージ：タイトル + メッセージ + 追加文字列。
        /// MessageID may also be literal text such as "" or " , ", which is used as it is.
        /// </summary>
        public string GetConnectionMessage(string TitleID, string MessageID, string Message)
        {
            // For example, with TitleID "Err", MessageID "NoReply" and Message " (LAN)", the
            // result is the text of Err, then the text of NoReply, then " (LAN)", with no
            // separator added.
            return GetDispMessage(TitleID) + GetDispMessage(MessageID) + Message;
        }

        /// <summary>
        /// コマンド名の送信データ：ControlCode[0] + コマンド + ControlCode[1] + ControlCode[2]
        /// </summary>
        /// <returns>送信データ（未定義のコマンドは空）</returns>
        public byte[] GetCommandCode(string CommandName)
        {
            string Command;
            // A null or unknown name, or an empty command table, gives a zero-length array rather
            // than null.
            if (CommandName == null || !CommandList.TryGetValue(CommandName, out Command))
            {
                return new byte[0];
            }
            // The control bytes come from Option.ControlCode, which holds whatever the saved user
            // options set.
            return Utility.SetCommandData(Command, Option.ControlCode);
        }

        /// <summary>
        /// ファイルダイアログのフィルタ（未定義は空）
        /// </summary>
        public string GetFileFilter(string FilterName)
        {
            foreach (FileExtFilter Filter in FileFilterList)
            {
                // Names are matched exactly and the first match wins. An unknown name gives "".
                if (Filter.Name == FilterName)
                {
                    return Filter.Filter;
                }
            }
            return "";
        }

        /// <summary>
        /// 全ビューからタイトルの一致する最初の項目（無ければnull）
        /// </summary>
        public ItemData GetItemDataByTitle(string Title)
        {
            foreach (ViewData View in ViewList)
            {
                // Views are searched in ViewList order, so an item title used in several views
                // resolves to the first of them.
                ItemData Item = View.GetItemDataByTitle(Title);
                if (Item != null)
                {
                    return Item;
                }
            }
            return null;
        }

        /// <summary>
        /// ビューのTitle（カテゴリ名）で指定したビューの項目（無ければnull）
        /// </summary>
        public ItemData GetItemDataByTitle(string ViewTitle, string Title)
        {
            foreach (ViewData View in ViewList)
            {
                // Only the first view with a matching Title is searched. A later view with the
                // same Title is never reached.
                if (View.Title == ViewTitle)
                {
                    return View.GetItemDataByTitle(Title);
                }
            }
            return null;
        }

        /// <summary>
        /// 項目を含むビュー（無ければnull）
        /// </summary>
        public ViewData GetItemInView(string Title)
        {
            foreach (ViewData View in ViewList)
            {
                // Returns the first view in ViewList order that holds an item with this title.
                if (View.GetItemDataByTitle(Title) != null)
                {
                    return View;
                }
            }
            return null;
        }

        /// <summary>
        /// ビュー名のビュー（無ければnull）
        /// </summary>
        public ViewData GetViewDataByName(string ViewName)
        {
            foreach (ViewData View in ViewList)
            {
                if (View.Name == ViewName)
                {
                    return View;
                }
            }
            return null;
        }

        /// <summary>
        /// この機種にビューがあるか
        /// </summary>
        public bool IsValidView(string ViewName)
        {
            return GetViewDataByName(ViewName) != null;
        }

        /// <summary>
        /// チェックされているインターフェイスの数
        /// </summary>
        public int GetCheckInterface()
        {
            // FILE is counted too, which matches EnableInterfaceCount(false).
            int Count = 0;
            foreach (InterfaceData Data in IFList)
            {
                if (Data.fCheck)
                {
                    Count++;
                }
            }
            return Count;
        }

        /// <summary>
        /// 有効（チェック）なインターフェイスの数
        /// </summary>
        /// <param name="fExceptFile">true: FILEを数えない（プリンタだけ）</param>
        public int EnableInterfaceCount(bool fExceptFile = false)
        {
            int Count = 0;
            foreach (InterfaceData Data in IFList)
            {
                // With fExceptFile set, a checked FILE entry is skipped, so only checked printer
                // interfaces are counted.
                if (Data.fCheck && (!fExceptFile || Data.Name != "FILE"))
                {
                    Count++;
                }
            }
            return Count;
        }

        /// <summary>
        /// インターフェイスデータの作成（デバイス名は空、LANはポート番号）
        /// </summary>
        /// <param name="fEnable">有効（チェック）状態</param>
        /// <param name="InterfaceName">インターフェイス名（"LAN", "USB", "FILE"...）</param>
        public InterfaceData CreateInterfaceData(bool fEnable, string InterfaceName)
        {
            // Only LAN gets a port, taken from Option.LANPortNumber, which is the definition's
            // value or 9100. The host-name flag always starts false.
            string PortName = (InterfaceName == "LAN") ? Option.LANPortNumber.ToString() : "";
            return new InterfaceData(InterfaceName, "", PortName, fEnable, false);
        }

        /// <summary>
        /// プリンタ名のプリンタデータ（無ければnull）
        /// </summary>
        private PrinterData GetPrinterData(string PrinterName)
        {
            // Models are scanned in list order, and printers in each model's order. If two
            // printers share a name, the first one found is returned.
            foreach (ModelData Model in ModelList)
            {
                foreach (PrinterData Printer in Model.PrinterList)
                {
                    if (Printer.Name == PrinterName)
                    {
                        return Printer;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 言語キーのフォルダ名（"ENG" → "eng"）
        /// </summary>
        private string GetLanguageFolder()
        {
            // For example, "ENG" gives "eng", and an empty selection gives "".
            return SelectLanguage.ToLower();
        }

        /// <summary>
        /// カスタマイズファイルのフォルダ（XML Editorの保存先）
        /// </summary>
        public string GetCustomFolder()
        {
            // CUSTOM_FOLDER starts and ends with a backslash, so callers append a file name
            // directly, with no Path.Combine.
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + CUSTOM_FOLDER;
        }
        #endregion
    }
}
