using System;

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
            // TODO(P5): read FileName and deserialize it into DefineType (DataContract json).
            return null;
        }
    }
}
