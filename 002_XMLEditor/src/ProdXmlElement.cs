using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace XML_Editor
{
    /// <summary>
    /// プリンタ定義ファイルの要素クラス群
    /// </summary>
    public class PrinterInfo
    {
        /// <summary>
        /// Starts at 0 until a definition assigns an ID.
        /// </summary>
        public int DefineID = 0;            //定義ID
        public string DModeFormatFile;
        public string EModeFormatFile;
        public string IModeFormatFile;
        public string Root { get; set; }            //カレントパス
        public string HelpFileName { get; set; }	//Helpファイル名
        /// <summary>
        /// Every element and list is created at construction, so readers never meet a null section
        /// unless one is assigned null later.
        /// </summary>
        public CommandElement Command = new CommandElement();           //Commandデータ
        public MenuElement Menu = new MenuElement();            //MENUデータ
        public HeaderViewElement Header = new HeaderViewElement();          //Header Viewデータ
        public OutLookBarElement OutLookBar = new OutLookBarElement();          //Out Looke Barデータ
        public OptionElement Option = new OptionElement();			//Optionデータ
        /// <summary>
        /// Each ViewData names a screen; OutLookMenu.ViewName refers to these by name.
        /// </summary>
        public List<ViewData> View = new List<ViewData>();				//User Viewデータ
        /// <summary>
        /// Column widths for the interface list, in the order they are shown.
        /// </summary>
        public List<ColumnElement> Interface = new List<ColumnElement>();          //Interface情報
        public MaintenanceElement Maintenance = new MaintenanceElement();       //Maintenanceデータ
        public DownloadElement Download = new DownloadElement();			//Downloadデータ
        public List<ColumnElement> HtmlColumn = new List<ColumnElement>();		//Html Folder ColumnWidth情報
        public List<HtmlRomElement> HTMLRom = new List<HtmlRomElement>();       //ROM情報
        public ListElement BasicList = new ListElement();			//Basicファイル一覧情報
        public ListElement BondingList = new ListElement();		//Bondingファイル一覧情報
        public GaijiElement Gaiji = new GaijiElement();			//外字データ
        public List<TestPrintElement> TestPrint = new List<TestPrintElement>();      //Testprintデータ
        public List<FilterElement> Filter = new List<FilterElement>(); // Filter 情報
        public List<string> StringList = new List<string>();  // 文字列リスト

        //ZMode関連
        public ZModeElement ZMode = new ZModeElement();

        //SMode関連
        public SModeElement SMode = new SModeElement();

		//NetworkSetting
		public List<AuthenticationElement> WLANAuthetication = new List<AuthenticationElement>();	//WLAN Authenticationデータ
		/// <summary>
		/// Each entry names a log command and says where the data length sits in its reply, by
		/// offset and number of digits.
		/// </summary>
		public List<GetCommandElement> DataLogging = new List<GetCommandElement>();	//Data Logging情報

    }

    //Command 要素コード
    public class CommandElement
    {
        public string TpclCommand { get; set; }		//TPCL Command
        public string Group { get; set; }		//Group
        public string GetCommand { get; set; }		//Get Command Bytes
        public string SetCommand { get; set; }		//Set Command Bytes
        public string Message { get; set; }		//Message Command Bytes
        public string Footer { get; set; }		//Footer Command
        public string CommandVersion { get; set; }   //Command Version
        public string Text { get; set; }		//説明
    }

    //Menu 要素コード
    public class MenuElement
    {
        public string FileTop { get; set; }		//Fileタイトル
        public string FileImport { get; set; }		//File - Import
        public string FileExport { get; set; }		//File - Export
        public string FileExit { get; set; }		//File - Exit
        public string EditTop { get; set; }		//Editタイトル
        public string EditAllSelect { get; set; }		//Edit -AllSelect
        public string EditAllCancel { get; set; }		//Edit -AllCancel
        public string EditTabSelect { get; set; }		//Edit -TabSelect
        public string EditTabCancel { get; set; }		//Edit -TabCancel
        public string ViewTop { get; set; }		//Viewタイトル
        public string ViewAllClear { get; set; }		//View -AllClear
        public string ViewTabClear { get; set; }		//View -TabClear
        public string CustomTop { get; set; }		//Customタイトル
        public string CustomImport { get; set; }		//Custom - Import
        public string CustomExport { get; set; }		//Custom - Export
        public string CustomInitialize { get; set; }		//Custom - Initialize
        public string HelpTop { get; set; }		//Helpタイトル
        public string HelpContents { get; set; }		//Help - Help Contents
        public string HelpAbout { get; set; }		//Help - About BCP
        public string Text { get; set; }		//説明
    }

    //HeaderView 要素コード
    public class HeaderViewElement
    {
        public string PrinterName { get; set; }		//プリンタ名
        public string Interface { get; set; }		//インターフェース選択タイトル
        public string OptionButtonTitle { get; set; }		//オプションボタンタイトル
        /// <summary>
        /// Width in pixels of the option button that carries OptionButtonTitle.
        /// </summary>
        public int OptionButtonWidth { get; set; }		//オプションボタンタイトルの幅
        public string OptionButtonFont { get; set; }		//オプションボタンフォント
        public int OptionButtonFontSize { get; set; }		//オプションボタンフォントサイズ
        public string Font { get; set; }		//バージョン表示フォント
        public string BackColor { get; set; }		//バック色
        public string Text { get; set; }		//説明
    }

    //OutLookBar 要素コード
    public class OutLookBarElement
    {
        public string Title { get; set; }		//タイトル
        public string Font { get; set; }		//フォント
        public int Size { get; set; }		//フォントサイズ
        /// <summary>
        /// The outlook bar layout values are plain integers with no range check here; 0 is the
        /// default when they are unset.
        /// </summary>
        public int TopOffset { get; set; }		//オフセット
        public int Interval { get; set; }		//インターバル
        public int TextOffset { get; set; }		//テキストオフセット
        public int PanelWidth { get; set; }		//パネル幅
        public string TabFontName { get; set; }		//Font Name
        public int TabFontSize { get; set; }		//Size
        public string TabImage { get; set; }		//画像
        public string FrameColor { get; set; }		//Frame色
        /// <summary>
        /// A single context menu, unlike OutLockMenu, which holds the full menu tree.
        /// </summary>
        public OutLookMenu OutLockContext { get; set; }		//コンテキストメニュー
        public string Text { get; set; }		//説明

        //追加
        public List<OutLookMenu> OutLockMenu = new List<OutLookMenu>();
    }

    //OutLookMenu 要素コード
    public class OutLookMenu
    {
        public string ViewName { get; set; }		//View名
        public string ICON { get; set; }		//ICON
        public string Text { get; set; }		//説明
        /// <summary>
        /// The menu is recursive, so a deeper tree needs no extra type; an empty list marks a leaf.
        /// </summary>
        public List<OutLookMenu> SubMenu = new List<OutLookMenu>();
    }

    //Option 要素コード
    public class OptionElement
    {
        //追加変更
        public string Multi { get; set; }		//複数プリンタ制御
        /// <summary>
        /// Kept as a string, like the other option flags, and parsed by whoever reads it.
        /// </summary>
        public string MaxComm { get; set; }		//ドングル判定の最大コマンド
        public string SettingMode { get; set; }		//設定モード
        public string IdolCheck { get; set; }		//アイドルチェック
        public string WLANAuthType { get; set; }		//認証暗号化モード
        public string ModeCheck { get; set; }		//モードチェック
        public string CheckESCPOSStatus { get; set; }		//ESCPOSステータスチェック

        //追加
        public bool Bluetooth { get; set; }
        public bool File { get; set; }
        /// <summary>
        /// A definition can list several USB vendor and product pairs, one per supported model.
        /// </summary>
        public List<USBElement> USB = new List<USBElement>();
        public SerialElement Serial = new SerialElement();
        public LANElement LAN = new LANElement();
        public CommunicationElement Communication = new CommunicationElement();
        /// <summary>
        /// The flags select which emulation screens apply; ZMode and SMode have matching sections
        /// on PrinterInfo.
        /// </summary>
        public Emulation Emulation = new Emulation();
    }

    //Option-USB 要素コード
    public class USBElement
    {
        public string Multi { get; set; }		//複数プリンタ制御
        public string Vender { get; set; }		//Vender Id
        public string Product { get; set; }		//Product Id
        public string Text { get; set; }		//説明
    }

    //Option-LAN 要素コード
    public class LANElement
    {
        public string Multi { get; set; }		//複数プリンタ制御
        /// <summary>
        /// Defaults to 0 until a definition sets a port.
        /// </summary>
        public int Port { get; set; }		//Port
        public string Text { get; set; }		//説明
    }
    //Option-SERIAL 要素コード
    public class SerialElement
    {
        public string Default { get; set; }		//デフォルト値
        public string BaudRate { get; set; }		//BaudRate
        public string DataLength { get; set; }		//DataLength
        public string Parity { get; set; }		//Parity
        public string StopBit { get; set; }		//StopBit
        public string Text { get; set; }		//説明
    }
    //Option-Communication 要素コード
    public class CommunicationElement
    {
        public string DownloadProc { get; set; }		//ダウンロード処理方法
        public string Text { get; set; }		//説明
    }

    //Option-Emulation 要素コード
    public class Emulation
    {
        public bool ZMode { get; set; }		//ZMode
        public bool SMode { get; set; }		//SMode
        public bool DMode { get; set; }		//DMode
        public bool EMode { get; set; }		//EMode
        public bool IMode { get; set; }		//IMode
        public bool Auto { get; set; }		//Auto
    }

    //DisplayView 要素コード
    public class ViewData
    {
        public string Name { get; set; }		//View名
        public string Title { get; set; }		//タイトル
        /// <summary>
        /// Items are shown in list order on the screen.
        /// </summary>
        public List<ItemData> Item = new List<ItemData>();		//アイテム
        public string Text { get; set; }		//説明
    }

    //DisplayView-アイテム情報
    public class ItemData
    {
        public string Title { get; set; }		//アイテム名称
        public string type { get; set; }		//表示タイプ
        /// <summary>
        /// Location, Offset and Size place the item on its view, all kept as "x,y" strings: the item
        /// sits at Location, its control is moved from there by Offset, and Size is the control's.
        /// </summary>
        public string Location { get; set; }		//表示位置
        public string Offset { get; set; }		//コントロール位置のオフセット
        public string Size { get; set; }		//コントロールサイズ
        public string DataType { get; set; }		//データタイプ
        public string Flag { get; set; }		//フラグ
        public string DataFormat { get; set; }		//保存データ形式
        public string ParamType { get; set; }		//パラメータタイプ
        public string Event { get; set; }		//Commandタイプ
        public string EventProcess { get; set; }		//Event実行タイプ
        public string Default { get; set; }		//デフォルト値
        /// <summary>
        /// A second default, used alongside Default.
        /// </summary>
        public string ExtendDefault { get; set; }		//デフォルト値
        public string Unit { get; set; }		//単位
        public string Length { get; set; }		//入力データ長
        public string CharacterCasing { get; set; }		//アルファベットタイプ
        public string Encrypt { get; set; }		//表示暗号化タイプ
        public string TextAlignment { get; set; }		//データ表示形式
        public string Communicate { get; set; }		//The InputForm
        public string NotEditableList { get; set; }		//NotEditableList
        public string NotEditableItem { get; set; }		//NotEditableItem
        /// <summary>
        /// Choices for a combo box item, each a code paired with display text; empty for other
        /// display types.
        /// </summary>
        public List<SelectListElement> Select = new List<SelectListElement>();		//ComboBox要素
        /// <summary>
        /// Grid columns for grid-type items; empty for other display types.
        /// </summary>
        public List<ColumnElement> Column = new List<ColumnElement>();		//GridView要素
        public string Text { get; set; }		//説明
    }

    //ComboBox要素コード
    public class SelectListElement
    {
        public string Code { get; set; }		//コード
        public string Text { get; set; }		//タイトル
    }

    //ColumnWidth要素コード
    public class ColumnElement
    {
        public int Width { get; set; }		//幅
        public string Position { get; set; }		//表示位置
        public string Text { get; set; }		//説明
    }

    //Maintenance 要素コード
    public class MaintenanceElement
    {
        /// <summary>
        /// BlockSize is the size of one memory block in KB, and NumBlock the number of blocks of the
        /// PC save area.
        /// </summary>
        public int BlockSize { get; set; }		//1ブロックのサイズ(KB)
        public int NumBlock { get; set; }		//総ブロック数
        public string Text { get; set; }		//説明
    }

	//Download 要素コード
    public class DownloadElement
    {
        public FirmwareElement Firmware = new FirmwareElement();
        public BasicElement Basic = new BasicElement();
        public OpenTypeFontElement OpenTypeFont = new OpenTypeFontElement();
    }

    //FirmwareCommand 要素コード
    public class FirmwareElement
    {
        public List<ColumnElement> Column = new List<ColumnElement>();		//GridView要素
        public string EXT { get; set; }		//拡張子
        public string DownloadMode { get; set; }		//ダウンロードタイプ
        public string DownloadProc { get; set; }		//ダウンロード処理方法
        public string CheckFooter { get; set; }		//フッターチェック
        public string MulutiDL { get; set; }		//複数指定
        public string DownloadModeVisible { get; set; }	//ダウンロードタイプ表示フラグ
        /// <summary>
        /// Split size and on/off flag for sending firmware in pieces, with separate values for
        /// serial links.
        /// </summary>
        public string DivideSize { get; set; }		//分割サイズ
        public string DivideSend { get; set; }		//分割送信
        public string SerialDivideSend { get; set; }		//Serial分割送信
        public string SerialDivideSize { get; set; }		//Serial分割サイズ
        /// <summary>
        /// Section and FreeSection share one element type but are kept as separate lists.
        /// </summary>
        public List<FirmSectionElement> Section = new List<FirmSectionElement>();	//ダウンロード区間
        public List<FirmSectionElement> FreeSection = new List<FirmSectionElement>();   //ダウンロード区間
    }

    //Firmware-Section 要素コード
    public class FirmSectionElement
    {
        /// <summary>
        /// The section's name (BOOT, MAIN ...), matched against the section of a firmware file.
        /// </summary>
        public string Name { get; set; }		//区間名
        public string Model { get; set; }		//対象機種
        public string PCBoard { get; set; }		//対象PCボード
        public string FixedData { get; set; }		//特定データ
        public string Board { get; set; }		//Boards
        public string Text { get; set; }		//説明
    }

    //Basic 要素コード
    public class BasicElement
    {
        public string EncodeType { get; set; }		//エンコードタイプ
        public string Text { get; set; }		//説明
    }

    //OpenTypeFont 要素コード
    public class OpenTypeFontElement
    {
        public string PreInstalledFont { get; set; }		//デフォルトインストールフォント
        public string Text { get; set; }		//説明
    }


    public class HtmlRomElement
    {
        public string ROMType { get; set; }		//ROMタイプ
        public string Section { get; set; }		//区間
        public string Address { get; set; }		//アドレス
        public string Size { get; set; }		//サイズ
        public string PreInstalledFont { get; set; }		//プリインストールフォント
        public string PCInfo { get; set; }		//PC情報
        /// <summary>
        /// Folders searched for ROM content, in list order.
        /// </summary>
        public List<string> SearchFolder = new List<string>();	//検索フォルダ
    }

    public class ListElement
    {
        public string FontName { get; set; }		//フォント名
        public string FontSize { get; set; }		//フォントサイズ
        public string FontStyle { get; set; }		//フォントスタイル
        public string ColumnHeight { get; set; }		//カラムの高さ
        public List<ColumnElement> Column = new List<ColumnElement>();			//カラム要素
    }

    //外字
    public class GaijiElement
    {
        public string GaijiWidth { get; set; }		//外字の横幅
        public string LabelGap { get; set; }		//ラベル間ギャップ
        public string Text { get; set; }		//説明
    }

    //TestPrint 要素コード
    public class TestPrintElement
    {
        public string DPI_Name { get; set; }		//DPI
        public string SpeedDefault { get; set; }		//通常時初期値
        public string SpeedText { get; set; }		//タグ名
        public List<SelectListElement> Select = new List<SelectListElement>();			//Speedリスト
        public LabelLengthWidthElement LabelLength = new LabelLengthWidthElement();		//Lavel Width/Length
        public LabelLengthWidthElement LabelWidth = new LabelLengthWidthElement();
        public XSCommandElement XSCmd = new XSCommandElement();		//XSコマンド制御情報
        public List<PrintPatternElement> Pattern = new List<PrintPatternElement>();	//Print Pattern
    }
    //XSCommand
    public class XSCommandElement
    {
        public string IssueCnt { get; set; }		//発行枚数
        public string CutInterval { get; set; }		//カットタイミング
        public string Sensor { get; set; }		//センサー設定
        public string IssueMode { get; set; }		//発行指示
        public string Speed { get; set; }		//印字速度
        public string IssueType { get; set; }		//発行指示
        public string Rotation { get; set; }		//印字方向
        public string SubSensor { get; set; }		//補助センサー設定
        public string ResStatus { get; set; }		//リプライ要求
        public string Text { get; set; }		//説明
    }
    //Length/Width
    public class LabelLengthWidthElement
    {
        public string DataFormat { get; set; }		//データ形式
        public string Text { get; set; }		//説明
    }
    //PrintPattern
    public class PrintPatternElement
    {
        public string DotPattern { get; set; }		//DotPattern ファイル名
        public string SourceFile { get; set; }		//BitmapToDotファイル名
        public string type { get; set; }		//表示タイプ
        public string Text { get; set; }		//説明
    }

    //Filter
    public class FilterElement
    {
        public string Name { get; set; }		//Filter 名称
        public string Text { get; set; }		//説明
    }

    //NetworkSetting
    //DataLogging
    public class GetCommandElement
    {
        public string CommandName { get; set; }		//項目タグ名
        public string LengthOffset { get; set; }		//データ長の位置
        public string Length { get; set; }		//データ長の桁数
        public string Text { get; set; }		//説明        
    }


    public class AuthenticationElement
    {
        public string Auth1 { get; set; }		//PCS認識コマンド
        public string Auth2 { get; set; }		//ステータス文字列
        public string Auth3 { get; set; }		//認証方式
        public string Auth4 { get; set; }		//暗号通信方式
        public string Text { get; set; }		//説明
    }

    //ZMode
    public class ZModeElement
    {
        /// <summary>
        /// Only FontList is built in the constructor; all other members use field initializers, so
        /// all of them are non-null after construction.
        /// </summary>
        public ZModeElement()
        {
            FontList = new ZModeFontListElement();
        }
        public ZModeFontListElement FontList;                                          //フォントリスト
        /// <summary>
        /// One entry per ZPL font, mapping it to a TPCL/BPL font together with width and height
        /// corrections.
        /// </summary>
        public List<ZModeFontConvertElement> FontConvert=new List<ZModeFontConvertElement>();        //フォント変換情報
        public ZModeFontChangeElement FontChange = new ZModeFontChangeElement();      //フォント切り替えコマンド情報
        public List<string> ZModeBitmapFontList=new List<string>();                      //ZMode Bitmap Font
        public List<string> ZModeGaijiList=new List<string>();                           //ZMode Gaiji Font
        public List<string> ZModeOutlineFontList=new List<string>();                     //ZMode OutlineNo
        public List<string> ZModeTrueTypeFontList=new List<string>();                    //ZMode TrueTypeNo
    }

    //ZModeFontList
    public class ZModeFontListElement
    {
        public ZModeFontListElement()
        {
        }
        public string FontName { get; set; }			                             //フォント名
        public string FontSize { get; set; }			                         //フォントサイズ
        public string FontStyle { get; set; }			                             //フォントスタイル

        public string ColumnHeight{ get; set;}			                         //カラムの高さ
        public List<ColumnElement> Column=new List<ColumnElement>();			   //カラム要素
    }

    //ZModeFontConvert
    public class ZModeFontConvertElement
    {
        public string ZPLFontCode { get; set; } 	                //ZPLフォント
        public string ZPLFontName { get; set; } 		            //ZPLフォント名
        public string ZPLFontType { get; set; } 		            //ZPLフォント表示タイプ
        /// <summary>
        /// Spelled as it stands; the name must match the data it is bound to, so renaming it
        /// changes what is read.
        /// </summary>
        public string MinimunWidth{ get; set;}	                    //最少幅
        public string MinimumHeight { get; set; }                     //MinimumCharHeight
        public string TPCLFontCode { get; set; }                      //TPCL/BPLフォント
        public string TPCLFontType { get; set; }                      //TPCL/BPLフォントタイプ
        public string BMPAdjustWidth { get; set; }                     //BMP/OFF 幅補正値
        public string BMPCAPHeight { get; set; }                     //BMP/OFF CAP 高さ
        public string BMPDescender { get; set; }                     //BMP/OFF Descender
        public string TrueTypeCAPHeight { get; set; }                     //ttf CAP 高さ
        public string TrueTypeDescender { get; set; }                     //ttf Descender
        public string TrueTypeAdjustWidth { get; set; }                   //ttf幅補正値
        public string TrueTypeAdjustHeight { get; set; }                  //ttf 高さ補正値
        /// <summary>
        /// CharSpace applies to bitmap fonts and TrueTypeCaraSpace to TrueType fonts, both for
        /// external-character spacing.
        /// </summary>
        public string CharSpace { get; set; }                          //外字対応　外字文字間
        public string TrueTypeCaraSpace { get; set; }                          //外字対応　外字文字間
        public string Drive { get; set; }                               //font格納場所

        public string Text { get; set; }			                                             //説明
    }

    //ZModeFontChange
    public class ZModeFontChangeElement
    {
        public string Text { get; set; }			                                             //説明
    }

    //SMode
    //SModePram
    public class SModeElement
    {
        /// <summary>
        /// Each parameter ties a setting command to its section and screen title.
        /// </summary>
        public List<SModeParamElement> SModeParam = new List<SModeParamElement>();
    }

    //SMode
    //SModeParam
    public class SModeParamElement
    {
        public string Command { get; set; }			                                             //設定コマンド
        public string Type { get; set; }			                                             //設定方式
        public string Section { get; set; }			                                             //設定区間
        public string Title { get; set; }			                                             //画面表記

    }
}
