/*
 * Types that XmlSerializer maps onto three XML layouts. The first is the tool definition file,
 * with a header, a language list and a printer list. The second is a per-user save file holding
 * window layout, interfaces and options. The third is a standalone interface list. Each of the two
 * loaders builds a path, and Utility.DecryptFile swaps in a decrypted temporary copy when an
 * encrypted "_" file exists. The loader then deserializes the file and, after a successful read,
 * removes the temporary copy with Utility.DeleteDecryptFile. Both loaders return null instead of
 * throwing when the file is missing or malformed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Drawing;                       // Point構造体で必要
using System.Windows.Forms;                 // Form がWindow.Formsの名前空間に存在
using System.Xml;
using System.Xml.Serialization;             // XML操作で必要
using System.Resources;

namespace XML_Editor
{
    [XmlRoot("BCPSettingTool")]
    public class SettingToolParam
    {
        [XmlElement("Header")]                                      // ヘッダーエレメント
        public ToolHeader Header;

        /// <summary>
        /// Because the list is an ArrayList, XmlArrayItem tells the serializer to read each
        /// Language child under Option as a ToolLanguage. Children with any other name are skipped.
        /// </summary>
        [XmlArray("Option")]                                        // オプションエレメント
        [XmlArrayItem("Language", typeof(ToolLanguage))]            // 親タグはオプション、子タグは言語
        public ArrayList LanguageList;

        [XmlElement("PrinterList")]                                 // プリンターリストエレメント
        public ToolPrinter Printers;
    }
    public class ToolHeader                                         // ヘッダー
    {
        [XmlElement("CaptionTitle")]                                // ツールタイトル
        public string CaptionTitle;

        [XmlElement("AboutTitle")]                                  // ツールバージョン情報のウィンド表示名
        public string AboutTitle;

        [XmlElement("AppVersion")]                                  // ツールバージョン
        public string AppVersion;

        [XmlElement("XmlVersion")]                                  // XMLバージョン
        public string XmlVersion;

        [XmlElement("copyright")]                                   // ツールコピーライト
        public string copyright;

        [XmlElement("Icon")]                                        // アイコン名
        public string Icon;
    }

    public class ToolLanguage                                       // オプションタグ
    {
        [XmlAttribute("JPN")]                                       // 日本語名
        public string Japanese;

        [XmlAttribute("ENG")]                                       // 英語名
        public string English;

        /// <summary>
        /// XmlText takes the element's inner text, so in &lt;Language JPN=".."
        /// ENG=".."&gt;kw&lt;/Language&gt; the attributes fill the two names and kw fills
        /// LanguageKeyword.
        /// </summary>
        [XmlText]
        public string LanguageKeyword;
    }
    public class ToolPrinter                                        // プリンターリストエレメント
    {
        [XmlAttribute("Default")]                                   // デフォルトのプリンター
        public string DefaultPrinter;

        /// <summary>
        /// Printers are nested twice: the PrinterList element holds Model, and Model holds one
        /// Printer element per entry, each read as a PrinterList.
        /// </summary>
        [XmlArray("Model")]                                         // 親タグはプリンター、子タグはモデル名
        [XmlArrayItem("Printer", typeof(PrinterList))]
        public ArrayList Printer;
    }
    public class PrinterList                                        // プリンターリストタグ
    {
        [XmlAttribute("NAME")]                                      // リスト表示の名称
        public string Name;

        [XmlAttribute("FILE")]                                      // ファイルセット名称
        public string FileName;

        [XmlText]
        public string ModelName;
    }

    public class SettingToolInfo
    {
        public static SettingToolParam LoadSettingToolParam()      // 設定ツールパラメーター
        {
            string sBCPSettingToolXMLFile;
            string filePath;

            sBCPSettingToolXMLFile = Application.ExecutablePath;
            sBCPSettingToolXMLFile = Utility.GetBCPSettingToolRootPath(sBCPSettingToolXMLFile);
            // This name already ends in "_", so DecryptFile derives the same name. When that file
            // exists, a decrypted .tmp copy is read. Otherwise the same path comes back, the open
            // below fails and null is returned.
            sBCPSettingToolXMLFile += @"\xml\BCPSettingTool.XM_";
            filePath = Utility.DecryptFile(sBCPSettingToolXMLFile);

            SettingToolParam sttParam = new SettingToolParam();
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SettingToolParam));
                // FileMode.Open throws when the file is missing, and the catch turns that into
                // null.
                using (FileStream fs = new FileStream(filePath, FileMode.Open))
                {
                    sttParam = (SettingToolParam)serializer.Deserialize(fs);
                }
                // DeleteDecryptFile is called on both the success and failure paths so a decrypted
                // copy does not remain in the temp folder. For a path that is not .tmp it does
                // nothing.
                Utility.DeleteDecryptFile(filePath);
                return sttParam;
            }
            catch (Exception)
            {
                Utility.DeleteDecryptFile(filePath);
                return null;
            }
        }
    }
    /// <summary>
    /// Root of the per-user save file. Its interface list uses the same Interface items as
    /// InterfaceFile, so one List of InterfaceItem fits either document.
    /// </summary>
    [XmlRoot("BCPSettingToolSaveData")]
    public class UserDataXML
    {
        [XmlElement("Header")]
        public HeaderElement Header { get; set; }
        [XmlElement("Location")]
        public UserLocation Location { get; set; }
        [XmlArray("InterfaceList")]
        [XmlArrayItem("Interface")]
        public List<InterfaceItem> InterfaceList { get; set; }
        [XmlElement("Option")]
        public OptionData Option { get; set; }
        [XmlElement("Password")]
        public string Password { get; set; }
        [XmlElement("ImportFile")]
        public string ImportFile { get; set; }
    }


    public class HeaderElement
    {
        [XmlElement("CaptionTitle")]
        public string CaptionTitle { get; set; }
        [XmlElement("AboutTitle")]
        public string AboutTitle { get; set; }
        [XmlElement("AppVersion")]
        public string AppVersion { get; set; }
        [XmlElement("XMLVersion")]
        public string XmlVersion { get; set; }
        [XmlElement("SaveDateTime")]
        public string SaveDateTime { get; set; }
        [XmlElement("OS")]
        public string OSName { get; set; }
        [XmlElement("OSVersion")]
        public string OSVersion { get; set; }
        [XmlElement("OSLanguage")]
        public string OSLanguage { get; set; }
        [XmlElement("Model")]
        public string PrinterModel { get; set; }
        [XmlElement("Printer")]
        public string PrinterName { get; set; }
        [XmlElement("Language")]
        public string ToolLanguage { get; set; }
    }
    public class UserLocation
    {
        /// <summary>
        /// Point and Size are serialized through their public read-write members, which gives X and
        /// Y child elements and Width and Height child elements. FormWindowState is written by enum
        /// name, such as Maximized.
        /// </summary>
        [XmlElement("WindowLocation")]
        public System.Drawing.Point WindowLocation { get; set; }
        [XmlElement("WindowSize")]
        public System.Drawing.Size WindowSize { get; set; }
        [XmlElement("WindowStat")]
        public System.Windows.Forms.FormWindowState WindowStat { get; set; }
        /// <summary>
        /// Each column list is written as repeated Column elements holding one int each. The
        /// element name must match the save file exactly as spelled here.
        /// </summary>
        [XmlArray("IntrefaceColumn")]
        [XmlArrayItem("Column")]
        public List<int> IntrefaceColumn { get; set; }
        [XmlArray("FirmwareDLColumn")]
        [XmlArrayItem("Column")]
        public List<int> FirmwareDLColumn { get; set; }
        [XmlArray("HtmlRomColumn")]
        [XmlArrayItem("Column")]
        public List<int> HtmlRomColumn { get; set; }
    }

    [XmlRoot("BCPInterfaceData")]
    public class InterfaceFile
    {
        [XmlArray("InterfaceList")]
        [XmlArrayItem("Interface")]
        public List<InterfaceItem> InterfaceList { get; set; }
    }

    /// <summary>
    /// XmlRoot only applies when an InterfaceItem is serialized on its own. Inside a list, the
    /// XmlArrayItem name on the owning property sets the element name.
    /// </summary>
    [XmlRoot("Interface")]
    public class InterfaceItem
    {
        /// <summary>
        /// Check is kept as a raw string, so any attribute text loads without a parse error.
        /// </summary>
        [XmlAttribute("Check")]
        public string Check { get; set; }
        [XmlAttribute("DeviceName")]
        public string DeviceName { get; set; }
        [XmlAttribute("Port")]
        public string Port { get; set; }
        [XmlAttribute("HostName")]
        public string HostName { get; set; }

        [XmlText]
        public string InterfaceName { get; set; }
    }
    public class OptionData
    {
        [XmlElement("Multi")]
        public string Multi { get; set; }
        /// <summary>
        /// Count and fChangeModel are value types, so a missing element leaves them at 0 or false.
        /// Text that does not parse as an int or an XML boolean makes Deserialize throw, and the
        /// loader then returns null.
        /// </summary>
        [XmlElement("Count")]
        public int Count { get; set; }
        [XmlElement("Startup")]
        public string Startup { get; set; }
        [XmlElement("DNS")]
        public string DNS { get; set; }
        [XmlElement("ControlCode")]
        public ControlElement ControlCode { get; set; }
        [XmlElement("ChangeModel")]
        public bool fChangeModel { get; set; }
    }

    public class ControlElement
    {
        [XmlAttribute("Code1")]
        public int Code1 { get; set; }
        [XmlAttribute("Code2")]
        public int Code2 { get; set; }
        [XmlAttribute("Code3")]
        public int Code3 { get; set; }
        /// <summary>
        /// SelectControl comes from the element text, so &lt;ControlCode Code1="1" Code2="2"
        /// Code3="3"&gt;0&lt;/ControlCode&gt; sets it to 0 and fills the three attributes alongside
        /// it.
        /// </summary>
        [XmlText]
        public int SelectControl { get; set; }
    }


    public class UserSaveData
    {
        public static UserDataXML LoadUserSaveData(string AppTitle)          // XMLファイル読み込み
        {
            UserDataXML SaveData = null;
            // CommonDocuments is the all-users Documents folder, so every account on the machine
            // shares the save file. The file name is AppTitle followed by " Save Data.xml".
            string sFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            string DataFile;


            sFilePath += @"\TOSHIBA TEC\BCP Setting Tool\";

            DataFile = sFilePath + AppTitle + " Save Data.xml";
            try
            {
                // DecryptFile looks for the same name ending in ".xm_". If that file exists, a
                // decrypted .tmp copy is read. Otherwise the plain .xml is opened directly, and a
                // missing file makes the open throw into the catch.
                string filePath = Utility.DecryptFile(DataFile);
                var serializer = new XmlSerializer(typeof(UserDataXML));
                using (var fs = new FileStream(filePath, FileMode.Open))
                {
                    SaveData = (UserDataXML)serializer.Deserialize(fs);
                    // An empty Password stays empty, and any other value must be Base64 ciphertext
                    // that DecryptString accepts. A missing Password element (null) or bad
                    // ciphertext throws into the catch, so the whole load returns null.
                    if (SaveData != null)
                        SaveData.Password = SaveData.Password == "" ? "" : Utility.DecryptString(SaveData.Password);
                }

                // Only a .tmp copy is removed here; a plain save file that was read directly is
                // left in place.
                Utility.DeleteDecryptFile(filePath);
                return SaveData;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
