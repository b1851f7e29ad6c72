using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// ファームウェアファイルのフッター定義（json: AppConfig.FooterFileName）
    /// {"Command":[{"CommandName":"Date","CommandCode":16}, ...]}: the fields of the footer in
    /// order, CommandCode being the byte length of each field.
    /// </summary>
    [DataContract]
    public class BinFooter
    {
        [DataMember(Name = "Command")]
        public List<CommandData> Command { get; set; }

        [DataContract]
        public class CommandData
        {
            [DataMember(Name = "CommandName")]
            public string CommandName { get; set; }     // フィールド名
            [DataMember(Name = "CommandCode")]
            public int CommandCode { get; set; }        // フィールドのバイト数
        }
    }

    /// <summary>
    /// ファームウェアファイルのヘッダー定義（フッター定義と同じ形式）
    /// </summary>
    [DataContract]
    public class Binheader
    {
        [DataMember(Name = "Command")]
        public List<BinFooter.CommandData> Command { get; set; }
    }
}
