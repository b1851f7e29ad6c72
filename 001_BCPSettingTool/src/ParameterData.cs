using System;
using System.Xml.Serialization;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// XMLパラメータ要素（ParameterGroupの"Parameter"要素）
    /// Written as &lt;Parameter Name="..."&gt;value&lt;/Parameter&gt;.
    /// </summary>
    public class ParameterData
    {
        /// <summary>
        /// XMLの属性：Name（パラメータ定義書の項目名）
        /// </summary>
        [XmlAttribute("Name")]
        public String Name { get; set; }

        /// <summary>
        /// パラメータ値
        /// </summary>
        [XmlText()]
        public String Value { get; set; }
    }
}
