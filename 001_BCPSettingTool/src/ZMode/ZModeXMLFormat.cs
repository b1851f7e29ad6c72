/*
 * Defines the XmlSerializer mappings for two ZMode settings files: a system parameter file rooted
 * at Z-Mode_SystemParameter and an initial-value-and-table file rooted at
 * Z-Mode_InitialValueAndTable. Both begin with the same header element. The system file is a flat
 * list of item elements, each pairing a name attribute with a text value. The other file groups
 * such items into named sections and adds drive mappings, two font tables and response strings.
 * The attribute strings, not the property names, fix the element and attribute names in the file,
 * so changing one stops files already written from being read.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BCP_Setting_Tool.ZMode
{
    public class ZModeXMLParamHeader
    {
        /// <summary>
        /// Maps the header value to the element's text content, so each header field is an element
        /// whose whole content is its value.
        /// </summary>
        public class HeaderItem
        {
            [XmlText()]
            public string Text { get; set; }
        }

        [XmlElement("title")]
        public HeaderItem Title { get; set; }
        [XmlElement("version")]
        public HeaderItem Version { get; set; }
        /// <summary>
        /// The element name is spelled lunguage while the property is Language; the string must
        /// stay as it is to match existing files.
        /// </summary>
        [XmlElement("lunguage")]
        public HeaderItem Language { get; set; }
        [XmlElement("printer")]
        public HeaderItem Printer { get; set; }
        [XmlElement("date")]
        public HeaderItem Date { get; set; }
    }

	/// <summary>
	/// Zモードシステム設定Item
	/// </summary>
    public class ZModeSystemParamItem
    {
        /// <summary>
        /// The value is the element text and the key is the name attribute, so each item reads as a
        /// name/value pair.
        /// </summary>
        [XmlText()]
        public string Text { get; set; }
        [XmlAttribute("name")]
        public string Name { get; set; }
    }

	/// <summary>
	/// Zモードシステムパラメータ セクション 
	/// </summary>
    [XmlRoot("Z-Mode_SystemParameter")]
    public class ZModeSystemParam
    {
        [XmlElement("header")]
        public ZModeXMLParamHeader Header { get; set; }
        [XmlElement("item")]
        public ZModeSystemParamItem[] Item { get; set; }
    }

	[XmlRoot("Z-Mode_InitialValueAndTable")]
    public class ZModeDefaultParam
    {
		/// <summary>
		/// Zモード初期値セクション
		/// </summary>
        public class ZModeViewData
        {
			/// <summary>
			/// Each section reuses ZModeSystemParamItem, so initial-value items have the same
			/// name-attribute and text shape as the system file items.
			/// </summary>
			public class ZModeSection
			{
				[XmlElement("item")]
				public ZModeSystemParamItem[] Item { get; set; }
			}
            /// <summary>
            /// On writing, XmlSerializer emits these sections in declaration order, and a section
            /// left null is not written at all.
            /// </summary>
            [XmlElement("BARCODEDefault")]
            public ZModeSection BARCODEDefault { get;set;}
            [XmlElement("FIELDDefault")]
            public ZModeSection FIELDDefault { get; set; }
            [XmlElement("SerializationData")]
            public ZModeSection SerializationData { get; set; }
            [XmlElement("DotMmInch")]
            public ZModeSection DotMmInch { get; set; }
            [XmlElement("FieldBlockData")]
            public ZModeSection FieldBlockData { get; set; }
            [XmlElement("LineData")]
            public ZModeSection LineData { get; set; }
            [XmlElement("AdjustData")]
            public ZModeSection AdjustData { get; set; }
            [XmlElement("CodePage")]
            public ZModeSection CodePage { get; set; }
            [XmlElement("LABELDefault")]
            public ZModeSection LABELDefault { get; set; }
            [XmlElement("PrintDefault")]
            public ZModeSection PrintDefault { get; set; }
            [XmlElement("SAVEAreaAllocate")]
            public ZModeSection SAVEAreaAllocate { get; set; }
            [XmlElement("GETCMDZBOperation")]
            public ZModeSection GETCMDZBOperation { get; set; }
        }
        public class ZModeDriverMapping
        {
            public class ZModeMap
            {
                /// <summary>
                /// Each map element carries the Z-Drive attribute and holds its mapped value as
                /// text.
                /// </summary>
                [XmlAttribute("Z-Drive")]
                public string ZDrive { get; set; }
                [XmlText()]
                public string Text { get; set; }
            }
            [XmlElement("map")]
            public ZModeMap[] Map { get; set; }
        }
        /// <summary>
        /// Zモードフォントテーブルクラス
        /// </summary>
        public class ZModeFontTable
        {
            /// <summary>
            /// Holds repeated line elements plus any loose text directly inside the table element;
            /// the same type backs both FontConvertTable and FontChangeTable.
            /// </summary>
            [XmlElement("line")]
            public ZModeFontConvertParam[] FontConvertParam { get; set; }
            [XmlText()]
            public string Text { get; set; }
        }
        public class ZModeResponseCommand
        {
            public class ZModeResponseData
            {
                /// <summary>
                /// The length attribute is read as a plain string; nothing here converts it or
                /// checks it against Text.
                /// </summary>
                [XmlAttribute("length")]
                public string Length { get; set; }
                [XmlText()]
                public string Text { get; set; }
            }
            [XmlElement("HIString")]
            public ZModeResponseData HIString { get; set; }
            [XmlElement("HMString")]
            public ZModeResponseData HMString { get; set; }
            [XmlElement("HSString1")]
            public ZModeResponseData HSString1 { get; set; }
            [XmlElement("HSString2")]
            public ZModeResponseData HSString2 { get; set; }
            [XmlElement("HSString3")]
            public ZModeResponseData HSString3 { get; set; }
            [XmlElement("HQMAString")]
            public ZModeResponseData HQMAString { get; set; }
            [XmlElement("HQMIString")]
            public ZModeResponseData HQMIString { get; set; }
            [XmlElement("HQODString")]
            public ZModeResponseData HQODString { get; set; }
            [XmlElement("HQPHString")]
            public ZModeResponseData HQPHString { get; set; }
            [XmlElement("HQESString")]
            public ZModeResponseData HQESString { get; set; }
            [XmlElement("HQHAString")]
            public ZModeResponseData HQHAString { get; set; }
            [XmlElement("HQJTString")]
            public ZModeResponseData HQJTString { get; set; }
            [XmlElement("HQPPString")]
            public ZModeResponseData HQPPString { get; set; }
            [XmlElement("HQSNString")]
            public ZModeResponseData HQSNString { get; set; }
            [XmlElement("HQUIString")]
            public ZModeResponseData HQUIString { get; set; }
        }

        /// <summary>
        /// A header or section element missing from a file leaves its property null, so readers of
        /// these objects must handle null.
        /// </summary>
        [XmlElement("header")]
        public ZModeXMLParamHeader Header { get; set; }
        [XmlElement("InitialValues")]
        public ZModeViewData InitialValues { get; set; }
        [XmlElement("DriverMapping")]
        public ZModeDriverMapping DriverMapping { get; set; }
        /// <summary>
        /// Zモードフォント置換テーブルクラス
        /// </summary>
        [XmlElement("FontConvertTable")]
        public ZModeFontTable FontConvertTable { get; set; }
        [XmlElement("FontChangeTable")]
        public ZModeFontTable FontChangeTable { get; set; }
        [XmlElement("ResponseCommand")]
        public ZModeResponseCommand ResponseCommand { get; set; }
    }
}
