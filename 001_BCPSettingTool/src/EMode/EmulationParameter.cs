/*
 * Holds the name of an E-mode data format file, and the data-contract shapes that a format
 * definition is read into. The definition is a FileFormat array of Format entries. Each entry has
 * a name, a type, a title, item titles and a Convert table that maps select codes to file codes.
 */
using System;
using System.Runtime.Serialization;

namespace BCP_Setting_Tool.EMode
{
    // Emodeのファイルフォーマットのクラス
    public class EModeParameter
    {
        public string FormatFileName = "";  // データフォーマットファイル名

    }
    [DataContract] // パラメータエリアのファイルフォーマットを受けるためのクラス
    public class FileFormatEntry
    {
        [DataMember(Name = "FileFormat")]
        public Format[] FormatData { get; set; }

        [DataContract]
        public class Format
        {
            [DataMember(Name = "Name")]
            public string ItemName { get; set; }
            [DataMember(Name = "Type")]
            public string Type { get; set; }
            [DataMember(Name = "Convert")]
            public Convert[] ConvertList { get; set; }
            [DataMember(Name = "Title")]
            public string Title { get; set; }
            [DataMember(Name = "ItemList")]
            public string[] ItemList { get; set; }  // "Convert Code Array"の項目タイトル（Dモード）
        }

        [DataContract]
        public class Convert
        {
            /// <summary>
            /// Inside FileFormatEntry the name Convert means this nested class, so System.Convert
            /// has to be written in full there.
            /// </summary>
            [DataMember(Name = "SelectCode")]
            public int SelectCode { get; set; }
            [DataMember(Name = "FileCode")]
            public string FileCode { get; set; }
        }
    }
}
