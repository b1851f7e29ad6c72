/*
 * Saves and loads the parameter set as XML with XmlSerializer over the ParameterFile type, so a
 * file written by ExportSettingParameter reads back through ImportSettingParameter. Both methods
 * report failure by return value rather than by exception.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 設定パラメータファイル（BCPSettingParameter XML）の入出力
    /// </summary>
    public class SettingParameterFile
    {
        public SettingParameterFile()
        {
        }

        /// <summary>
        /// パラメータをXMLファイルに書き出す
        /// </summary>
        /// <param name="FileName">出力ファイル名</param>
        /// <param name="Parameter">パラメータ情報</param>
        /// <returns>true:正常 false:異常</returns>
        public bool ExportSettingParameter(string FileName, ParameterFile Parameter)
        {
            try
            {
                XmlSerializer Serializer = new XmlSerializer(typeof(ParameterFile));
                // An existing file is overwritten (append is false), and UTF-8 is written without
                // a byte order mark.
                using (StreamWriter Writer = new StreamWriter(FileName, false, new UTF8Encoding(false)))
                {
                    Serializer.Serialize(Writer, Parameter);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// XMLファイルからパラメータを読み込む
        /// </summary>
        /// <param name="FileName">入力ファイル名</param>
        /// <returns>パラメータ情報（パラメータファイルでなければnull）</returns>
        public ParameterFile ImportSettingParameter(string FileName)
        {
            try
            {
                XmlSerializer Serializer = new XmlSerializer(typeof(ParameterFile));
                // DTDs are ignored and no external resources are resolved while reading. Any
                // failure returns null, including a missing file, malformed XML or a root element
                // that is not a ParameterFile.
                using (StreamReader Reader = new StreamReader(FileName, Encoding.UTF8))
                using (XmlReader Xml = XmlReader.Create(Reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    return (ParameterFile)Serializer.Deserialize(Xml);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
