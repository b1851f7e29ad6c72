/*
 * Maps the settings XML to objects for XmlSerializer. The root element BCPSettingParameter holds
 * one Header, a Security text and any number of Group elements. Each Group carries Name and Check
 * attributes and repeats Parameter elements. Every value, including Check and the version and date
 * fields, is read as a plain string, so any parsing or validation happens wherever these objects
 * are used. All types are public with implicit parameterless constructors, which XmlSerializer
 * requires to create them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// XMLのパラメータを格納する。
    /// </summary>
    [XmlRoot("BCPSettingParameter")]
    public class ParameterFile
    {
        /// <summary>
        /// ヘッダ情報
        /// </summary>
        [XmlElement("Header")]
        public HeaderElement Header { get; set; }
        /// <summary>
        /// プリンタセキュリティ機能
        /// </summary>
        [XmlElement("Security")]
        public String Security { get; set; }
        /// <summary>
        /// XMLパラメータ情報
        /// </summary>
        [XmlElement("Group")]
        public List<ParameterGroup> Group { get; set; }
    }

    /// <summary>
    /// ヘッダ情報要素
    /// </summary>
    public class HeaderElement
    {
        /// <summary>
        /// Several element names differ from their property names (OS, Model, Printer, Language,
        /// XMLVersion). Renaming a property keeps the XML unchanged, but editing an attribute
        /// string breaks reading files saved earlier.
        /// </summary>
        [XmlElement("CaptionTitle")]
        public String CaptionTitle { get; set; }
        [XmlElement("AboutTitle")]
        public String AboutTitle { get; set; }
        [XmlElement("AppVersion")]
        public String AppVersion { get; set; }
        [XmlElement("XMLVersion")]
        public String XmlVersion { get; set; }
        [XmlElement("SaveDateTime")]
        public String SaveDateTime { get; set; }
        [XmlElement("OS")]
        public String OSName { get; set; }
        [XmlElement("OSVersion")]
        public String OSVersion { get; set; }
        [XmlElement("OSLanguage")]
        public String OSLanguage { get; set; }
        [XmlElement("Model")]
        public String PrinterModel { get; set; }
        [XmlElement("Printer")]
        public String PrinterName { get; set; }
        /// <summary>
        /// The Language element holds the tool's own language and is kept apart from the OSLanguage
        /// element above.
        /// </summary>
        [XmlElement("Language")]
        public String ToolLanguage { get; set; }
    }

    /// <summary>
    /// XMLグループ要素
    /// </summary>
    public class ParameterGroup
    {
        /// <summary>
        /// XMLの属性：Name
        /// </summary>
        [XmlAttribute("Name")]
        public String GroupName { get; set; }

        /// <summary>
        /// XMLの属性：Check
        /// </summary>
        [XmlAttribute("Check")]
        public String GroupCheck { get; set; }

        /// <summary>
        /// XMLのパラメータ要素
        /// </summary>
        [XmlElement("Parameter")]
        public List<ParameterData> Parameter { get; set; }
    }
}
