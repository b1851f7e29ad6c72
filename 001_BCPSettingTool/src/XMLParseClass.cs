/*
 * Defines plain data classes for a settings tool's configuration. Most of them are public fields
 * whose initializers set the starting values, such as chunk sizes of 64, port 9100 and empty
 * lists. A few types also have behavior: InterfaceData builds an InterfaceItem with ON/OFF and
 * YES/NO strings, ViewData searches its ItemData list by control reference or by title, and
 * ItemData maps a selected display name to its numeric code through its SelectItem list. ItemData
 * holds configured values next to WinForms objects that are null on a new instance, so a ViewData
 * lookup by control only matches once those references are set. CommandVersion formats a
 * three-part version as dotted text and parses it back, falling back to 1.0.0 when a number cannot
 * be read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Serialcommunication;
using BCP_Setting_Tool.ZMode;
using System.IO.Compression;
using System.Security.Principal;
using XML_Editor;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// Aboutダイアログ
    /// </summary> 
    public class AboutInfo
    {
        public string AppTitle;	//アプリケーション名
        public string AboutTitle;	//Aboutダイアログのタイトル
        public string AppVersion;	//アプリケーションのバージョン
        public string XmlVersion;	//設定ファイルのバージョン
        public string CopyRight;	//コピーライト
    }

    /// <summary>
    /// インターフェイスデータ
    /// </summary> 
    public class InterfaceData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="InterfaceName">インターフェイス名</param>
        /// <param name="DeviceName">デバイス名</param>
        /// <param name="PortName">ポート名</param>
        /// <param name="fCheck">固定インターフェイス時のチェック状態</param>
        public InterfaceData(string InterfaceName, string DeviceName, string PortName, bool fCheck, bool fHostName)
        {
            // Each argument is stored unchanged; the fifth argument, fHostName, sets host-name
            // support and has no param entry in the doc comment above.
            this.Name = InterfaceName;
            this.DeviceName = DeviceName;
            this.PortName = PortName;
            this.fCheck = fCheck;
            this.fHostName = fHostName;
        }

        public bool fCheck;			//対応インターフェイスの有効状態
        public string Name;			//インターフェイス名
        public string DeviceName;	//デバイス名	
        public string PortName;		//ポート名
        public bool fHostName;      //ホスト名を使った発行への対応

        public InterfaceItem SetInterfaceItem()
        {
            // A new InterfaceItem is built on every call, so later edits to it do not flow back
            // into this object. True flags become "ON" and "YES", false ones "OFF" and "NO". The
            // string fields pass through as they are, so a null Name gives a null InterfaceName.
            return new InterfaceItem()
            {
                Check = fCheck ? "ON" : "OFF",
                InterfaceName = Name,
                DeviceName = DeviceName,
                Port = PortName,
                HostName = fHostName ? "YES" : "NO",
            };
        }

    }

    /// <summary>
    /// プリンタモデルデータ
    /// </summary> 
    public class ModelData
    {
        public string Name;								//モデル名（通信時に送信されるモデル名とマッチング）
        public string Default;							//選択時のプリンタ機種
        /// <summary>
        /// Starts as an empty list, so a new ModelData can be enumerated without a null check.
        /// </summary>
        public List<PrinterData> PrinterList = new List<PrinterData>();	//対応プリンタ機種
    }

    /// <summary>
    /// プリンタ機種データ
    /// </summary> 	
    public class PrinterData
    {
        public string Name;		//プリンタ名
        public string FileName;	//個別プリンタ機種ファイル名
        public string Title;	//プリンタ機種選択画面に表示されるプリンタ名

    }

    /// <summary>
    /// 外観データ
    /// </summary> 
    public class OutlookBarInfo
    {
        public OutlookBarInfo()
        {
        }

        public string ViewName;		//ビュー名	
        public string IconFile;		//アイコンファイル名
        public string Title;		//Outlookバー上のタイトル

        /// <summary>
        /// Null until assigned; the type derives from OutlookBarInfo, so a context menu entry can
        /// carry its own nested SubInfo entries.
        /// </summary>
        public ContextMenuInfo ContextMenuInfo;
        /// <summary>
        /// Child entries of the same type, which allows nesting to any depth.
        /// </summary>
        public List<OutlookBarInfo> SubInfo = new List<OutlookBarInfo>();

    }

    /// <summary>
    /// 外観データ
    /// </summary> 
    public class ContextMenuInfo : OutlookBarInfo
    {
        public ContextMenuInfo()
            : base()
        {
        }

        /// <summary>
        /// Each ContextMenuInfo creates its own ContextMenuStrip when it is constructed, so every
        /// instance, including nested ones, owns a separate WinForms menu object.
        /// </summary>
        public ContextMenuStrip SubMenu = new ContextMenuStrip();
    }

    /// <summary>
    /// OutlookBarの設定データ
    /// </summary> 
    public class OutlookBarAndTab
    {
        public string Title;		//バーのタイトル
        public int TopOffset;		//バーの位置オフセット
        public int Interval;		//メニューの間隔
        public int TextOffset;		//メニューのテキスト中央配置オフセット
        /// <summary>
        /// FromArgb with three components gives an opaque color, so the default frame is solid
        /// black.
        /// </summary>
        public Color FrameColor= Color.FromArgb(0,0,0);	//外側のフレームの色
        public string MenuFontName="";	//常時表示のフォント名
        public int MenuFontSize;	//常時表示のフォントサイズ
        public int PanelWidth;		//常時表示のパネル幅
        public int TabFontSize;		//各ビューのタブのフォントサイズ		
        public string TabFontName="";	//各ビューのタブのフォント名
        public string TabImageFile="";	//各ビューのタブのイメージファイル
    }

    /// <summary>
    /// ヘッダー情報
    /// </summary> 
    public class Header
    {
        public int OptionButtonWidth;		//オプション設定ボタンの横幅
        public int OptionButtonFontSize;	//オプション設定ボタンのフォントサイズ
        /// <summary>
        /// This flag and DispInterface both start true, so the header shows both values unless they
        /// are switched off.
        /// </summary>
        public bool DispPrinterName = true;			//作成中のプリンタ名表示の指定
        public bool DispInterface = true;			//作成中のインターフェイス表示の指定
        public string OptionButtonTitle = "";		//オプション設定ボタンのタイトル
        public string OutionButtonFontName = "";	//オプション設定ボタンのフォント名
        public string PrinterNameFont = "";		//作成中のプリンタ名のフォント名
        public string BackColor = "";			//ヘッダー部分のバック
    }


    /// <summary>
    /// 各機種ビューのカテゴリ情報
    /// </summary> 
    public class ViewData
    {
        public string Name = "";								//ビュー名
        public string Title = "";							//カテゴリ名
        /// <summary>
        /// Null on a new instance; nothing in this class creates the panel.
        /// </summary>
        public Panel ViewPanel;	                            //このカテゴリ用のパネル
        public List<ItemData> ItemList = new List<ItemData>();	//カテゴリに属する設定項目

        /// <summary>
        /// Scans ItemList in order and compares control references, not values. Passing null
        /// returns true when any item has no ItemControl assigned yet, because null equals null.
        /// </summary>
        public bool IsItemData(Control control)
        {
            foreach (ItemData itd in ItemList)
            {
                if (itd.ItemControl == control)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first item whose Title matches exactly, using ordinal, case-sensitive string
        /// equality. When no item matches it returns null, so callers must check before using the
        /// result.
        /// </summary>
        public ItemData GetItemDataByTitle(string Title)
        {
            foreach (ItemData itd in ItemList)
            {
                if (itd.Title == Title)
                {
                    return itd;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// コントロール情報
    /// </summary> 
    public class ItemData
    {
        public string Title = "";
        public string Name = "";
        public string Type = "";
        public Point Location = new Point(0, 0);
        /// <summary>
        /// Offset and CtlSize are structs that are not initialized, so they start as (0,0) and an
        /// empty size. Location is set to (0,0) explicitly.
        /// </summary>
        public Point Offset;
        public Size CtlSize;
        public string Default = "";
        public string ExtendDefault = "";
        public string DataType = "";
        public string DataFormat = "";
        public int MaxLength;
        public string ParamType = "";
        public string Event = "";
        public string EventProcess = "";
        public int Flag;
        public string Unit = "";
        public bool fEncrypt;
        public bool fDispPasswordChar;
        public bool fNoItem;
        /// <summary>
        /// Holds the name-to-code pairs that GetItemCodeBySelectItem searches when ParamType is one
        /// of the select types.
        /// </summary>
        public List<SelectItem> selectItem = new List<SelectItem>();

        public ContentAlignment TextAlignment = ContentAlignment.TopLeft;

        /// <summary>
        /// ItemLabel and ItemControl are null on a new instance; ViewData.IsItemData matches items
        /// through ItemControl.
        /// </summary>
        public Label ItemLabel;
        public Control ItemControl;

        public Control SubControl;
        public Label ItemUnit;
        public List<ListViewColumnData> columnDataList;

        //テンポラリ領域
        public string TempSaveData = "";

        public CharacterCasing CharacterCasing;
        public bool fCommunicationButton;
        public SwitchUnit UnitControl;


        /// <summary>
        /// Applies the mapping only for the three select ParamTypes; any other type returns the
        /// input unchanged. Example: with ParamType "SelectItemHex" and a selectItem entry
        /// {Name="High", iCode=2}, the value "High" returns "2".
        /// </summary>
        public string GetItemCodeBySelectItem(string value)
        {
            if ((ParamType == "SelectItem") ||
                (ParamType == "SelectItemHex") ||
                (ParamType == "SelectItemBit"))
            {
                // Linear search with exact, case-sensitive comparison; when two entries share a
                // Name, the first one wins.
                foreach (SelectItem sit in selectItem)
                {
                    if (sit.Name == value)
                    {
                        // The code is always written as a decimal string, even for SelectItemHex,
                        // so iCode 255 gives "255".
                        return sit.iCode.ToString();
                    }
                }
                // An empty string marks "no matching name". This differs from the non-select
                // branch, which returns the value as given, including null.
                return string.Empty;
            }
            else
            {
                return value;
            }
        }
    }

    /// <summary>
    /// セレクトアイテム
    /// </summary> 
    public class SelectItem
    {
        public string Name = "";
        public int iCode;
    }

    /// <summary>
    /// ファームウェアデータ
    /// </summary> 
    public class FirmwareDownloadData
    {
        public string DefExt = "";
        public bool fDownloadMode;
        public bool fDownloadModeVisible;
        public bool fCheckFooter;
        public bool fMultiDL;
        public bool divideSend;
        public bool serialDivideSend;
        /// <summary>
        /// Both chunk sizes start at 64 and are independent of each other; the matching divideSend
        /// and serialDivideSend flags start false.
        /// </summary>
        public int dividedSize = 64;
        public int serialDividedSize = 64;
        public bool ChangeModeProc;
        public List<ListViewColumnData> ColumnList = new List<ListViewColumnData>();
        /// <summary>
        /// Fully qualified, but it refers to the SectionData class declared further down in this
        /// same namespace.
        /// </summary>
        public List<BCP_Setting_Tool.SectionData> SectionList = new List<BCP_Setting_Tool.SectionData>();
        public List<BCP_Setting_Tool.SectionData> FreeSectionList = new List<BCP_Setting_Tool.SectionData>();
    }
	
		/// <summary>
    /// BASIC処理データ
    /// </summary> 
    public class BASICDownloadData
    {
        public BASICDownloadData()
        {
            // Sets BEX explicitly, so a new instance does not depend on the enum's zero value.
            encodeType = BasicEncodeType.BEX;
        }
        public BasicEncodeType encodeType { get; set; }
    }

    /// <summary>
    /// リストビューカラムデータ
    /// </summary> 
    public class ListViewColumnData
    {
        public string Name = "";
        /// <summary>
        /// A new column is 10 wide and left-positioned; Position is a plain string, not an enum.
        /// </summary>
        public int iWidth = 10;
        public string Position = "LEFT";
    }

    /// <summary>
    /// セクションデータ
    /// </summary> 
    public class SectionData
    {
        /// <summary>
        /// Each section gets its own DownloadFileInfo, so sections never share download info by
        /// default. BoardType starts as the string "None".
        /// </summary>
        public DownloadFileInfo DLInfo = new DownloadFileInfo();
        public string DispName = "";
        public string BoardType = "None";
    }


    /// <summary>
    /// オプション設定
    /// </summary>
    public class OptionSetting
    {
        public bool RebootFlag;							//USB，シリアル終了時のリセットのオン／オフフラグ
        public bool EmulationAuto;						//エミュレーション設定 オン／オフフラグ
        public bool fChangeModel;						//モデル変更時のダイアログ出力フラグ
        public bool fGetParamStartup;					//起動時にパラメータを取得
        public bool fMultiCommunicationEnable = true;	//複数台の通信オン／オフフラグ
        public bool fMultiCommunication = true;			//複数台の通信オン／オフの値
        /// <summary>
        /// MaxConCurrent and NumConCurrent both start at 10, so the chosen parallel count starts
        /// equal to the maximum.
        /// </summary>
        public int MaxConCurrent = 10;					//複数台の並列最大数
        public int NumConCurrent = 10;					//複数台の並列数の値
        public int LANPortNumber = 9100;				//TCP/IpのPort番号
        public int ControlCodeType;						//コントロールコード
        public int UsbReOpenWait = 5;					//USB再オープン待ち時間（秒）
        public bool fModeCheck;							//モード判定
        public bool fCheckESCPOSStatus;                 //ESC/POSステータス受信判定
        public string DefaultDnsName = "";				//mDNS でデフォルトで表示される名前
        /// <summary>
        /// ControlCode and WorkCode start with the same three bytes but are separate arrays, so
        /// writing into one does not change the other.
        /// </summary>
        public byte[] ControlCode = new byte[] { 0x1B, 0x0A, 0x00 };	//コントロールコード
        public byte[] WorkCode = new byte[] { 0x1B, 0x0A, 0x00 };		//ワーク用コードコマンド
        public CommunicationProcedure CommProc = new CommunicationProcedure();     //通信手順
        public List<USBInterface> USB = new List<USBInterface>();                  //USB接続マルチ通信設定
        /// <summary>
        /// Uses the default ordinal, case-sensitive comparer; reading a missing key with the
        /// indexer throws KeyNotFoundException, so TryGetValue or ContainsKey is needed for unknown
        /// emulations.
        /// </summary>
        public Dictionary<string, bool> Emulations = new Dictionary<string, bool>();//エミュレーション設定のオン／オフの対応表
    }

    /// <summary>
    /// USB接続設定
    /// </summary>
    public class USBInterface
    {
        public bool fUSBMultiCommunicationEnable;		//複数台の通信オン／オフフラグ
        public bool fUSBMultiCommunication;			//複数台の通信オン／オフの値
        public string UsbVerderProductID = "";			//USBのベンダプロダクト名
    }

    /// <summary>
       /// 通信手順設定
       /// </summary>
    public class CommunicationProcedure
    {
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public string DownloadProc = string.Empty;
    }

    /// <summary>
    /// 設定メニューの言語データ
    /// </summary>
    public class Language
    {
        public string LanguageID = "";
        public List<LanguageName> NameList = new List<LanguageName>();
        public string Help = "";
    }

    /// <summary>
    /// 設定メニューの言語－アイテム名データ
    /// </summary>
    public class LanguageName
    {
        public string NameID = "";
        public string Name = "";
    }


    /// <summary>
    /// HTMLソースのフォルダ情報
    /// </summary>
    public class HtmlSourceSubFolder
    {
        public string SectionName = "";
        /// <summary>
        /// Type is null and Size is 0 on a new instance, unlike the string fields next to them,
        /// which start empty.
        /// </summary>
        public string Type;
        public int Size;
        public string Address = "";
        public string PCInfo = "";
        public List<string> SubFolder = new List<string>();
    }

    /// <summary>
    /// テスト画像実行データ
    /// </summary>
    public class PrintPattern
    {
        /// <summary>
        /// New patterns default to TPCL_COMMAND with an empty name and file name.
        /// </summary>
        public TestPrintType Type = TestPrintType.TPCL_COMMAND;
        public string Name = "";								//表示名
        /// <summary>
        /// A fixed array of three ints, all 0; its length is set here and does not follow any other
        /// setting.
        /// </summary>
        public int[] SlantPattern = new int[3];
        public string FileName = "";
    }

    /// <summary>
    /// ファイルフィルタ
    /// </summary>
    public class FileExtFilter
    {
        public string Name = "";
        public string Filter = "";
    }

    /// <summary>
    /// CSVエディタ DataGridView設定
    /// </summary>
    public class DataGridViewSetting
    {
        public string FontName = "";		//フォント種別
        public int FontSize;			//フォントサイズ
        /// <summary>
        /// Not initialized, so it starts as FontStyle.Regular, the zero value of the flags enum.
        /// </summary>
        public FontStyle Style;		//フォントスタイル
        public int ColumnHeight;		//カラムヘッダの高さ
        public List<ListViewColumnData> ColumnList = new List<ListViewColumnData>();
    }
	
	/// <summary>
    /// テスト印刷用のシリアル通信の設定
    /// </summary>
    public class SerialSetting
    {
        public bool fEnable;
        /// <summary>
        /// All five arrays are null until assigned, and fEnable starts false.
        /// </summary>
        public string[] Default;
        public string[] BaudRate;
        public string[] DataLength;
        public string[] Parity;
        public string[] StopBit;
    }

    public class Item
    {
        public string id;
        public int Noofbytes;
    }

    /// <summary>
    /// XSコマンドパラメータクラス
    /// </summary>
    public class XSCommandParam
    {
        public int IssueCnt { get; set; }
        public int CutInterval { get; set; }
        public int Sensor { get; set; }
        public int IssueMode { get; set; }
        public int Speed { get; set; }
        public int IssueType { get; set; }
        public int Rotation { get; set; }
        public int SubSensor { get; set; }
        public int ResStatus { get; set; }

        /// <summary>
        /// Only IssueCnt, IssueMode, Speed and ResStatus get non-zero starting values. The other
        /// five are set to 0 explicitly, which is the same as their type default.
        /// </summary>
        public XSCommandParam()
        {
            IssueCnt = 1;
            CutInterval = 0;
            Sensor = 0;
            IssueMode = 12;
            Speed = 3;
            IssueType = 0;
            Rotation = 0;
            SubSensor = 0;
            ResStatus = 1;
        }
    }

    /// <summary>
    /// WLAN認証設定
    /// </summary> 
    public class WLANAuthentication
    {
        public int auth1 { get; set; }
        public int auth2 { get; set; }
        public int auth3 { get; set; }
        public int auth4 { get; set; }
        public int value { get; set; }
    }

    /// <summary>
    /// ZMode書込み文字クラス
    /// </summary>
    public class ZModeFontData
    {
        /// <summary>
        /// These two lists hold ZModeFontConvertParam entries, while the four TPCL lists below hold
        /// plain strings.
        /// </summary>
        public List<ZModeFontConvertParam> defaultFontList = new List<ZModeFontConvertParam>();
        public List<ZModeFontConvertParam> changeFontList = new List<ZModeFontConvertParam>();
        public List<string> TPCLBitmapFontList = new List<string>();
        public List<string> TPCLGaijiFontList = new List<string>();
        public List<string> TPCLOutlineFontList = new List<string>();
        public List<string> TPCLTrueTypeFontList = new List<string>();
    }

    /// <summary>
    /// ログ取得コマンドクラス
    /// </summary>
    public class GetLogCommand
    {
        public string CommandName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// LengthOffset and Length are both 0 unless set.
        /// </summary>
        public int LengthOffset { get; set; }
        public int Length { get; set; }
    }

    /// <summary>
    /// OTFファイル情報クラス
    /// </summary>
    public class OTFFileData
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// ファイル拡張子
        /// </summary>
        public int FileExtension { get; set; }

        /// <summary>
        /// レジストリタグの詳細
        /// </summary>
        public string Detail { get; set; }

        /// <summary>
        /// チェックボックス表示する
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// チェックボックスの状態を固定するか
        /// </summary>
        public bool EnableLock { get; set; }

        /// <summary>
        /// A new file starts with its checkbox shown and not locked.
        /// </summary>
        public OTFFileData()
        {
            Enable = true;
            EnableLock = false;
        }

        /// <summary>
        /// Copies six properties from otf. EnableLock is not copied, so the target keeps its own
        /// lock state. A null otf throws NullReferenceException.
        /// </summary>
        public void Copy(OTFFileData otf)
        {
            this.FileName = otf.FileName;
            this.FilePath = otf.FilePath;
            this.FileSize = otf.FileSize;
            this.FileExtension = otf.FileExtension;
            this.Detail = otf.Detail;
            this.Enable = otf.Enable;
        }
    }

    /// <summary>
    /// 疑似OpenType情報
    /// </summary>
    public class OpenTypeFont
    {
        /// <summary>
        /// Starts as an empty list on every instance.
        /// </summary>
        public List<string> PreFontNameList = new List<string>();
    }

    /// <summary>
    /// コマンドのバージョンクラス
    /// </summary>
    public class CommandVersion
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Revision { get; set; }

        /// <summary>
        /// A new instance starts at 1.0.0, which GetVersion returns as "1.0.0".
        /// </summary>
        public CommandVersion()
        {
            SetDefaultValue();
        }

        /// <summary>
        /// Shared by the constructor and by the failure path in SetVersion, so the default version
        /// is defined in one place.
        /// </summary>
        private void SetDefaultValue()
        {
            Major = 1;
            Minor = 0;
            Revision = 0;
        }

        /// <summary>
        /// No padding is applied: Major 2, Minor 10 and Revision 3 give "2.10.3".
        /// </summary>
        public string GetVersion()
        {
            return String.Format("{0}.{1}.{2}", Major, Minor, Revision);
        }

        public void SetVersion(string version)
        {
            // The Split call is outside the try block, so a null version throws here instead of
            // resetting to the default.
            string[] val = version.Split('.');

            if (val.Length < 3)
            {
                return;
            }

            // Each part is converted in turn; non-numeric or overflowing text throws, and the
            // catch below handles it.
            try 
            {
                Major = Convert.ToInt32(val[0]);
                Minor = Convert.ToInt32(val[1]);
                Revision = Convert.ToInt32(val[2]);
            } 
            catch (Exception)
            {
                // Resets all three parts even if some were already assigned. Example: for "3.x.1",
                // Major becomes 3, Minor throws, and the version ends as 1.0.0.
                SetDefaultValue();
            }
        }
    }
}
