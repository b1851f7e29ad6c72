/*
 * Holds a printer's font conversion settings as two lists of rows and converts them between a
 * sectioned text format and editable objects. One list is a fixed default table; the other is a
 * table of added rows capped at MaxAdditionalCount. Import(string) splits the text into "Font
 * Convert Table" and "Font Change Table" lines and parses each comma row into a
 * ZModeFontConvertParam whose type and drive fields hold long display names. Export reverses this:
 * it turns those names back into one-letter codes and writes fixed-width rows plus padding rows.
 * Rows are matched by uid, so Modify, Remove and IsDefaultFont act on objects taken from
 * GetViewFontList, and Initialize restores the lists passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace BCP_Setting_Tool.ZMode
{
    public class ZModeFontConvertParam
    {
        /// <summary>
        /// Column positions of the fields in one comma-separated row. The member count, 16, is also
        /// the fewest fields InsertFontList accepts. ZPLFontCode has no column because it is
        /// assigned by row position instead.
        /// </summary>
        public enum Index
        {
            ZPLFontName,
            ZPLFontType,
            MinimunWidth,
            MinimumHeight,
            TPCLFontCode,
            TPCLFontType,
            BMPAdjustWidth,
            BMPCAPHeight,
            BMPDescender,
            TrueTypeCAPHeight,
            TrueTypeDescender,
            TrueTypeAdjustWidth,
            TrueTypeAdjustHeight,
            CharSpace,
            TrueTypeCaraSpace,
            Drive,
        }

        /// <summary>
        /// Because uid is XmlIgnore, each deserialized row also gets a fresh uid here. Clone is the
        /// only shown way to give two objects the same uid.
        /// </summary>
        public ZModeFontConvertParam()
        {
            uid = Guid.NewGuid();
        }

        [System.Xml.Serialization.XmlIgnore()] public Guid uid { get; set; }
        [System.Xml.Serialization.XmlAttribute("ZPLFontCode")] public string ZPLFontCode { get; set; }
        [System.Xml.Serialization.XmlAttribute("ZPLFontName")] public string ZPLFontName { get; set; }
        [System.Xml.Serialization.XmlAttribute("ZPLFontType")] public string ZPLFontType { get; set; }
        [System.Xml.Serialization.XmlAttribute("MinimunWidth")] public string MinimunWidth { get; set; }
        [System.Xml.Serialization.XmlAttribute("MinimumHeight")] public string MinimumHeight { get; set; }
        [System.Xml.Serialization.XmlAttribute("TPCLFontCode")] public string TPCLFontCode { get; set; }
        [System.Xml.Serialization.XmlAttribute("TPCLFontType")] public string TPCLFontType { get; set; }
        [System.Xml.Serialization.XmlAttribute("BMPAdjustWidth")] public string BMPAdjustWidth { get; set; }
        [System.Xml.Serialization.XmlAttribute("BMPCAPHeight")] public string BMPCAPHeight { get; set; }
        [System.Xml.Serialization.XmlAttribute("BMPDescender")] public string BMPDescender { get; set; }
        [System.Xml.Serialization.XmlAttribute("TrueTypeCAPHeight")] public string TrueTypeCAPHeight { get; set; }
        [System.Xml.Serialization.XmlAttribute("TrueTypeDescender")] public string TrueTypeDescender { get; set; }
        [System.Xml.Serialization.XmlAttribute("TrueTypeAdjustWidth")] public string TrueTypeAdjustWidth { get; set; }
        [System.Xml.Serialization.XmlAttribute("TrueTypeAdjustHeight")] public string TrueTypeAdjustHeight { get; set; }
        [System.Xml.Serialization.XmlAttribute("CharSpace")] public string CharSpace { get; set; }
        [System.Xml.Serialization.XmlAttribute("TrueTypeCaraSpace")] public string TrueTypeCaraSpace { get; set; }
        [System.Xml.Serialization.XmlAttribute("Drive")] public string Drive { get; set; }

        /// <summary>
        /// Expects the type and drive fields already in code form ("S", "B", "0"), which
        /// ViewDataToCommand supplies. Every numeric field must parse as an int, or Convert.ToInt32
        /// throws.
        /// </summary>
        public string ExportString()
        {
            // Example: MinimunWidth "5" gives "00005", CharSpace "-3" gives "-00003" and "0" gives
            // "+00000". The name is left-aligned and padded to 22 characters, and the TPCL code is
            // cut to its first two characters.
            return string.Format("{0,-22},{1},{2:D5},{3:D5},{4,-2},{5},{6:D5},{7:D5},{8:D5},{9:D4},{10:D4},{11:D3},{12:D3},{13:+00000;-00000;+00000},{14:+00000;-00000;+00000},{15}",
                ZPLFontName,
                ZPLFontType,
                Convert.ToInt32(MinimunWidth),
                Convert.ToInt32(MinimumHeight),
                (TPCLFontCode.Length < 2) ? TPCLFontCode.Trim(): TPCLFontCode.Substring(0, 2).Trim(),
                TPCLFontType,
                Convert.ToInt32(BMPAdjustWidth),
                Convert.ToInt32(BMPCAPHeight),
                Convert.ToInt32(BMPDescender),
                Convert.ToInt32(TrueTypeCAPHeight),
                Convert.ToInt32(TrueTypeDescender),
                Convert.ToInt32(TrueTypeAdjustWidth),
                Convert.ToInt32(TrueTypeAdjustHeight),
                Convert.ToInt32(CharSpace),
                Convert.ToInt32(TrueTypeCaraSpace),
                Drive);
        }

        /// <summary>
        /// Keeps the uid, so an edited clone can be passed back to Modify and still find its
        /// original row.
        /// </summary>
        public ZModeFontConvertParam Clone()
        {
            return new ZModeFontConvertParam
            {
                uid = uid,
                ZPLFontCode = ZPLFontCode,
                ZPLFontName = ZPLFontName,
                ZPLFontType = ZPLFontType,
                MinimunWidth = MinimunWidth,
                MinimumHeight = MinimumHeight,
                TPCLFontCode = TPCLFontCode,
                TPCLFontType = TPCLFontType,
                BMPAdjustWidth = BMPAdjustWidth,
                BMPCAPHeight = BMPCAPHeight,
                BMPDescender = BMPDescender,
                TrueTypeCAPHeight = TrueTypeCAPHeight,
                TrueTypeDescender = TrueTypeDescender,
                TrueTypeAdjustWidth = TrueTypeAdjustWidth,
                TrueTypeAdjustHeight = TrueTypeAdjustHeight,
                CharSpace = CharSpace,
                TrueTypeCaraSpace = TrueTypeCaraSpace,
                Drive = Drive
            };
        }

        /// <summary>
        /// Copies everything except uid and ZPLFontCode, so the target keeps its identity and the
        /// position code that decides whether it is hidden.
        /// </summary>
        public void Copy(ZModeFontConvertParam Param)
        {
            ZPLFontName = Param.ZPLFontName;
            ZPLFontType = Param.ZPLFontType;
            MinimunWidth = Param.MinimunWidth;
            MinimumHeight = Param.MinimumHeight;
            TPCLFontCode = Param.TPCLFontCode;
            TPCLFontType = Param.TPCLFontType;
            BMPAdjustWidth = Param.BMPAdjustWidth;
            BMPCAPHeight = Param.BMPCAPHeight;
            BMPDescender = Param.BMPDescender;
            TrueTypeCAPHeight = Param.TrueTypeCAPHeight;
            TrueTypeDescender = Param.TrueTypeDescender;
            TrueTypeAdjustWidth = Param.TrueTypeAdjustWidth;
            TrueTypeAdjustHeight = Param.TrueTypeAdjustHeight;
            CharSpace = Param.CharSpace;
            TrueTypeCaraSpace = Param.TrueTypeCaraSpace;
            Drive = Param.Drive;
        }
    }

    public class ZModeFontConvert
    {
        private enum ReadSection
        {
            Undefine,
            FontConvert,
            FontChange,
        };

        /// <summary>
        /// Padding rows written by Export. The convert row has a non-blank TPCL code ("ZA"), so it
        /// survives re-import. The change row's TPCL code is blank, so InsertFontList drops it when
        /// the file is read back.
        /// </summary>
        private const string ConvertDummyData = "                      ,M,00005,00009,ZA,B,00005,00007,00002,0000,0000,000,000,+00000,+00000,0\r\n";
        private const string ChangeDummyData =  "                      ,M,00000,00000,  ,B,00000,00000,00000,0000,0000,000,000,+00000,+00000,0\r\n";
        /// <summary>
        /// Upper limit on rows in AdditionalList, enforced by Add and by the list overload of
        /// Import.
        /// </summary>
        private int MaxAdditionalCount { get; set; }
        //ZPL Font Type
        private Dictionary<string, string> ZPLFontTypeConvert = new Dictionary<string, string>()
        {
            {"Scalable","S"},
            {"Bitmap Monospace","M"},
            {"Bitmap Proportional","P"},
            {"S","Scalable"},
            {"M","Bitmap Monospace"},
            {"P","Bitmap Proportional"},
        };
        //メモリ種別
        private Dictionary<string, string> ZPLDriveConvert = new Dictionary<string, string>()
        {
            {"Onboard flash memory","0"},
            {"USB memory","1"},
            {"RAM","3"},
            {"0","Onboard flash memory"},
            {"1","USB memory"},
            {"3","RAM"},
        };
        //TPCL Font Type
        private Dictionary<string, string> TPCLFontTypeConvert = new Dictionary<string, string>()
        {
            {"Bitmap Font","B"},
            {"GAIJI Font","G"},
            {"Outline Font","O"},
            {"TrueType Font","T"},
            {"B","Bitmap Font"},
            {"G","GAIJI Font"},
            {"O","Outline Font"},
            {"T","TrueType Font"},
        };
        private char[] TrimChar = new char[] { '+' };
        /// <summary>
        /// Working lists that hold the rows in display form; all edits act on these.
        /// </summary>
        private List<ZModeFontConvertParam> DefaultList = new List<ZModeFontConvertParam>();
        private List<ZModeFontConvertParam> AdditionalList = new List<ZModeFontConvertParam>();
        /// <summary>
        /// Rows passed to the constructor. Initialize re-clones them into the working lists to
        /// reset any edits.
        /// </summary>
        private List<ZModeFontConvertParam> DefaultListBackup = new List<ZModeFontConvertParam>();
        private List<ZModeFontConvertParam> AdditionalListBackup = new List<ZModeFontConvertParam>();

        public ZModeFontConvert(List<ZModeFontConvertParam> defaultList,List<ZModeFontConvertParam> changeList, int _MaxAdditionalCount)
        {
            // The limit is set before Initialize, because Import(list, list) trims to it.
            MaxAdditionalCount = _MaxAdditionalCount;
            // AddRange stores the caller's objects, not copies; Import clones them into the
            // working lists.
            DefaultListBackup.AddRange(defaultList);
            AdditionalListBackup.AddRange(changeList);
            Initialize();
        }

        /// <summary>
        /// The rows of a definition's FontChangeTable text: one row a line, with the fields of a
        /// font file's "Font Change Table" rows (read as Import reads them).
        /// </summary>
        public static List<ZModeFontConvertParam> ReadChangeTable(string Text)
        {
            // The limit of 0 has no effect here, because AddFontList itself does not check
            // MaxAdditionalCount.
            ZModeFontConvert Converter = new ZModeFontConvert(new List<ZModeFontConvertParam>(), new List<ZModeFontConvertParam>(), 0);
            List<ZModeFontConvertParam> FontList = new List<ZModeFontConvertParam>();
            // Each line is trimmed before it is parsed, so leading spaces in the name column are
            // lost. For example, a 22-character padded name comes back without its padding.
            foreach (string Line in Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A blank line has too few fields and is skipped like one of a font file.
                Converter.AddFontList(string.Empty, Line.Trim(), ref FontList);
            }
            return FontList;
        }

        public void Initialize()
        {
            Import(DefaultListBackup, AdditionalListBackup);
        }

        /// <summary>
        /// Indexes the filtered view (defaults first, then additions), not the raw lists. Past the
        /// end it returns null; a negative index is left to the caller, and Remove checks for it.
        /// </summary>
        public ZModeFontConvertParam GetFontParam(int index)
        {
            List<ZModeFontConvertParam> ViewList = GetViewFontList();
            if (ViewList.Count <= index)
            {
                return null;
            }
            return ViewList[index];
        }

        /// <summary>
        /// When either section is missing, it returns false before anything is cleared, so the
        /// current lists stay as they were. A bad number or an unknown type or drive code throws
        /// partway through, leaving the lists partly rebuilt.
        /// </summary>
        public bool Import(string ImportData)
        {
            List<string> tmpDefault;
            List<string> tmpChange;

            //読み込んだ文字列からFontConvertTableとFontChangeTableを取得
            if (!GetZModeFontFromString(ImportData, out tmpDefault, out tmpChange))
            {
                return false;
            }

            //ZModeFontConvertTableからList作成
            DefaultList.Clear();
            // Default rows are coded by position: the first ten get '0' to '9', and the 11th to
            // 17th get ':' through '@' (char 58 to 64). Those seven characters are exactly the
            // ones CommandToViewData hides, which is where Export places its padding rows.
            char c = '0';
            foreach (var font in tmpDefault)
            {
                // The counter advances even when InsertFontList skips the row, so blank or short
                // lines still use up a code.
                AddFontList((c++).ToString(), font, ref DefaultList);
            }

            //ZModeFontChangeTableからList作成
            AdditionalList.Clear();
            foreach (var font in tmpChange)
            {
                AddFontList(string.Empty, font, ref AdditionalList);
                // Reading stops once the list reaches the limit, and any later change rows are
                // ignored.
                if (AdditionalList.Count == MaxAdditionalCount)
                {
                    break;
                }
            }
            return true;

        }

        /// <summary>
        /// Always returns true. Defaults are cloned so that edits never touch the backup rows.
        /// </summary>
        public bool Import(List<ZModeFontConvertParam> defaultParam,List<ZModeFontConvertParam> changeParam)
        {
            DefaultList.Clear();
            foreach(var param in defaultParam)
            {
                DefaultList.Add(param.Clone());
            }
            AdditionalList.Clear();
            if (changeParam.Count > MaxAdditionalCount)
            {
                // This trims the caller's list in place. It is also reached from Initialize with
                // AdditionalListBackup.
                changeParam.RemoveRange(MaxAdditionalCount, changeParam.Count - MaxAdditionalCount); // Notice: Count > Index -> Error
            }
            // Cloned like the defaults, so Modify leaves the passed list (the reset values) unchanged.
            foreach (var param in changeParam)
            {
                AdditionalList.Add(param.Clone());
            }
            return true;
        }

        /// <summary>
        /// Writes both section headers with "\r\n" line endings, in the layout
        /// GetZModeFontFromString reads back.
        /// </summary>
        public string Export()
        {
            string Data = string.Empty;
            int DummyCount = 0;
            Data += "Font Convert Table\r\n";
            // Placeholder rows read back from an exported file are left out, as in the view, and
            // written anew below.
            List<ZModeFontConvertParam> ExportList = CommandToViewData(DefaultList);
            foreach (var param in ExportList)
            {
                Data += ViewDataToCommand(param).ExportString() + "\r\n";
                DummyCount++;
                //ZPL(1.48c)は10行目から挿入しないと組み込み時エラーになるのでこの処理を入れている
                if (ExportList.Count < 42)
                {
                    // Runs once, right after the 10th visible row: DummyCount goes from 10 to 17,
                    // adding seven padding rows. A re-import then codes them ':' to '@' and hides
                    // them. No padding is added with fewer than 10 rows or with 42 or more.
                    while (DummyCount > 9 && DummyCount < (17))
                    {
                        Data += ConvertDummyData;
                        ++DummyCount;
                    }
                }
            }

            Data += "Font Change Table\r\n";
            foreach (var param in AdditionalList)
            {
                Data += ViewDataToCommand(param).ExportString() + "\r\n";
            }

            // Fills the change section up to MaxAdditionalCount. For example, 3 rows with a limit
            // of 10 add 7 padding lines.
            DummyCount = AdditionalList.Count;
            while (DummyCount < MaxAdditionalCount)
            {
                Data += ChangeDummyData;
                ++DummyCount;
            }
            return Data;
        }

        /// <summary>
        /// Stores the caller's object itself, not a clone, and silently ignores the call once the
        /// limit is reached.
        /// </summary>
        public void Add(ZModeFontConvertParam Param)
        {
            if(AdditionalList.Count >= this.MaxAdditionalCount)
            {
                return;
            }

            //ZPLにはFont.txtしかなく、Font.txtがそのまま印刷されるのでフォントコードは空白
            Param.ZPLFontCode = " ";
            // The single-space code is non-null and contains none of the hidden characters, so the
            // new row shows in the view.
            AdditionalList.Add(Param);
        }

        /// <summary>
        /// Searches defaults first, then additions. A uid found in neither does nothing.
        /// </summary>
        public void Modify(ZModeFontConvertParam Param)
        {
            foreach (var param in DefaultList)
            {
                if (param.uid == Param.uid)
                {
                    param.Copy(Param);
                    return;
                }
            }
            foreach (var param in AdditionalList)
            {
                if (param.uid == Param.uid)
                {
                    param.Copy(Param);
                    return;
                }
            }
        }

        /// <summary>
        /// Only added rows can be removed. An index that points at a default row finds no uid match
        /// in AdditionalList and does nothing.
        /// </summary>
        public void Remove(int index)
        {
            if(index < 0)
            {
                return;
            }
            ZModeFontConvertParam removeParam = GetFontParam(index);
            if (removeParam == null)
            {
                return;
            }
            foreach (var param in AdditionalList)
            {
                if (param.uid == removeParam.uid)
                {
                    AdditionalList.Remove(param);
                    return;
                }
            }
        }

        /// <summary>
        /// The list is new on each call, but its items are the working objects themselves. Editing
        /// one changes the stored row directly.
        /// </summary>
        public List<ZModeFontConvertParam> GetViewFontList()
        {
            List<ZModeFontConvertParam> viewList = new List<ZModeFontConvertParam>();
            viewList.AddRange(CommandToViewData(DefaultList));
            viewList.AddRange(CommandToViewData(AdditionalList));
            return viewList;
        }

        /// <summary>
        /// A row is hidden if its code is null or contains any of the seven characters ':' to '@'.
        /// Imported change rows have code "" and added rows " ", so both stay visible.
        /// </summary>
        List<ZModeFontConvertParam> CommandToViewData(List<ZModeFontConvertParam> FontList)
        {
            Regex r = new Regex(@"[:;<=>?@]", RegexOptions.IgnoreCase);
            List<ZModeFontConvertParam> ViewList = new List<ZModeFontConvertParam>();
            foreach (var font in FontList)
            {
                if (font.ZPLFontCode != null && !r.Match(font.ZPLFontCode).Success)
                {
                    ViewList.Add(font);
                }
            }
            return ViewList;
        }

        /// <summary>
        /// Matches by uid against all default rows, hidden padding rows included.
        /// </summary>
        public bool IsDefaultFont(ZModeFontConvertParam FontParam)
        {
            foreach (var defaultParam in DefaultList)
            {
                if (FontParam.uid == defaultParam.uid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts a clone, so the stored row keeps its long names. Each lookup takes a display
        /// name such as "Scalable" and returns its code, "S".
        /// </summary>
        private ZModeFontConvertParam ViewDataToCommand(ZModeFontConvertParam FontParam)
        {
            ZModeFontConvertParam newParam = FontParam.Clone();
            newParam.ZPLFontType = ZPLFontTypeConvert[FontParam.ZPLFontType];
            newParam.TPCLFontType = TPCLFontTypeConvert[FontParam.TPCLFontType];
            newParam.Drive = ZPLDriveConvert[FontParam.Drive];
            return newParam;
        }

        private void AddFontList(string FontCode, string FontParamString, ref List<ZModeFontConvertParam> FontList)
        {
            InsertFontList(FontCode, FontParamString, ref FontList, FontList.Count);
        }

        /// <summary>
        /// Parses one comma row into display form and inserts it at Index. AddFontList passes the
        /// list's count, so the row is appended.
        /// </summary>
        private void InsertFontList(string FontCode, string FontParamString, ref List<ZModeFontConvertParam> FontList, int Index)
        {
            string[] fontparams = FontParamString.Split(',');
            // Rows with too few fields, such as blank lines, are skipped silently; extra fields
            // are ignored.
            if (fontparams.Length < Enum.GetNames(typeof(ZModeFontConvertParam.Index)).Length)
            {
                return;
            }

            // Numbers are normalized through int: "00005" becomes "5" and "+00000" becomes "0".
            // Type and drive codes become long names ("M" becomes "Bitmap Monospace"). An unknown
            // code throws KeyNotFoundException, and a non-numeric field throws FormatException.
            ZModeFontConvertParam font = new ZModeFontConvertParam()
            {
                ZPLFontCode = FontCode,
                ZPLFontName = fontparams[(int)ZModeFontConvertParam.Index.ZPLFontName],
                ZPLFontType = ZPLFontTypeConvert[fontparams[(int)ZModeFontConvertParam.Index.ZPLFontType]],
                MinimunWidth = Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.MinimunWidth]).ToString(),
                MinimumHeight = Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.MinimumHeight]).ToString(),
                TPCLFontCode = ConvertModeTPCLFontCode(fontparams[(int)ZModeFontConvertParam.Index.TPCLFontCode]),
                TPCLFontType = TPCLFontTypeConvert[fontparams[(int)ZModeFontConvertParam.Index.TPCLFontType]],
                BMPAdjustWidth = (Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.BMPAdjustWidth])).ToString(),
                BMPCAPHeight = (Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.BMPCAPHeight])).ToString(),
                BMPDescender = (Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.BMPDescender])).ToString(),
                TrueTypeCAPHeight = Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.TrueTypeCAPHeight]).ToString(),
                TrueTypeDescender = Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.TrueTypeDescender]).ToString(),
                TrueTypeAdjustWidth = (Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.TrueTypeAdjustWidth])).ToString(),
                TrueTypeAdjustHeight = (Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.TrueTypeAdjustHeight])).ToString(),
                CharSpace = Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.CharSpace]).ToString(),
                TrueTypeCaraSpace = (Convert.ToInt32(fontparams[(int)ZModeFontConvertParam.Index.TrueTypeCaraSpace])).ToString(),
                Drive = ZPLDriveConvert[fontparams[(int)ZModeFontConvertParam.Index.Drive]],
            };

            // A row whose TPCL code is blank is dropped. This is how the padding rows of the
            // change table vanish on import.
            if (font.TPCLFontCode.Trim() == string.Empty)
            {
                return;
            }
            FontList.Insert(Index, font);
        }

        /// <summary>
        /// ZModeのフォントタイプをZPLのフォントタイプに変換
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        private string ConvertZModeZPLFontType(string src)
        {
            // Each table holds both directions, so any known name or code is a key and is returned
            // unchanged. Every value is also a key, so the First branch runs only for text found
            // in neither form, and then throws InvalidOperationException.
            if (!ZPLFontTypeConvert.ContainsKey(src))
            {
                return ZPLFontTypeConvert.First(x => x.Value == src).Key;
            }
            return src;
        }

        /// <summary>
        /// ZModeのフォントコードをTPCLのフォントコードに変換
        /// ZModeのフォントコードが、特殊な文字の場合"^:"の2文字、もしくは"^X"の1文字で表現
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        private string ConvertModeTPCLFontCode(string src)
        {
            // Keeps at most two characters and trims them: "ZA" stays "ZA", "A " becomes "A", and
            // "  " becomes "", which InsertFontList then rejects.
            if (src.Length >= 2)
            {
                return src.Substring(0, 2).Trim();
            }
            return src.Trim();
        }

        /// <summary>
        /// ZModeのフォントタイプをTPCLのフォントタイプに変換
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        private string ConvertModeTPCLFontType(string src)
        {
            // Same lookup as the ZPL type: a known name or code comes back unchanged, and anything
            // else makes First throw.
            if (!TPCLFontTypeConvert.ContainsKey(src))
            {
                return TPCLFontTypeConvert.First(x => x.Value == src).Key;
            }
            return src;
        }

        /// <summary>
        /// ZModeのドライブをZPLのドライブに変換
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        private string ConvertZModeDrive(string src)
        {
            // Same lookup for the drive: "RAM" or "3" come back unchanged, and unknown text makes
            // First throw.
            if (!ZPLDriveConvert.ContainsKey(src))
            {
                return ZPLDriveConvert.First(x => x.Value == src).Key;
            }
            return src;
        }

        /// <summary>
        /// A line-based state machine. Lines before the first header are ignored, and every other
        /// line goes to whichever section was last named.
        /// </summary>
        private bool GetZModeFontFromString(string ImportData, out List<string> FontConvertTable, out List<string> FontChangeTable)
        {
            ReadSection section = ReadSection.Undefine;
            FontConvertTable = new List<string>();
            FontChangeTable = new List<string>();

            using (StringReader sr = new StringReader(ImportData))
            {
                while (sr.Peek() > -1)
                {
                    string data = sr.ReadLine();

                    // Headers must match the whole line exactly; a header with surrounding spaces
                    // is treated as a data row.
                    if (data == "Font Convert Table")
                    {
                        section = ReadSection.FontConvert;
                    }
                    else if (data == "Font Change Table")
                    {
                        section = ReadSection.FontChange;
                    }
                    else if (data == "HI String")//HI Stringセクションからは無視する
                    {
                        // Everything from the "HI String" line onward is left unread.
                        break;
                    }
                    else
                    {
                        if (section == ReadSection.FontConvert)
                        {
                            FontConvertTable.Add(data);
                        }
                        else if (section == ReadSection.FontChange)
                        {
                            FontChangeTable.Add(data);
                        }
                    }
                }
            }
            // Both sections must contain at least one line for the import to count as successful.
            if (FontConvertTable.Count == 0 || FontChangeTable.Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
