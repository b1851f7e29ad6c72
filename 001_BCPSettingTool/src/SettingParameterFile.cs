using System;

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
            // TODO(P6): write Parameter to FileName (XmlSerializer of ParameterFile).
            return false;
        }
    }
}
