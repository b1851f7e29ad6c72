using System;
using System.IO;
using System.Runtime.Serialization.Json;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// jsonで書かれた定義ファイルの読み込み
    /// </summary>
    public class CommandDefinition
    {
        /// <summary>
        /// 定義ファイルを読み込み、指定した型（DataContract）のオブジェクトを作成する
        /// </summary>
        /// <param name="FileName">jsonファイル名（フルパス）</param>
        /// <param name="DefineType">作成する型（例：BinFooter）</param>
        /// <returns>作成したオブジェクト（読み込めない場合はnull）</returns>
        public static object GetDefineFromJson(string FileName, Type DefineType)
        {
            try
            {
                using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    return new DataContractJsonSerializer(DefineType).ReadObject(fs);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
