using System;
using System.Runtime.Serialization;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 設定コマンドの定義（json）
    /// Each command names the screen items it carries, in order (ParameterList, "None" for a slot
    /// with no item) and the regular expression that finds it in a reply (MatchFormat, one named
    /// group per parameter).
    /// </summary>
    [DataContract]
    public class SetCommandEntry
    {
        [DataMember(Name = "ZModeCommand")]
        public ZModeCommandData[] ZModeCommand { get; set; }

        [DataContract]
        public class ZModeCommandData
        {
            [DataMember(Name = "CommandName")]
            public string CommandName { get; set; }         // コマンド名
            [DataMember(Name = "Command")]
            public string Command { get; set; }             // コマンド書式
            [DataMember(Name = "ParameterList")]
            public string[] ParameterList { get; set; }     // パラメータ（アイテムのタイトル）
            [DataMember(Name = "MatchFormat")]
            public string MatchFormat { get; set; }         // 応答の照合書式（正規表現）
        }
    }

    /// <summary>
    /// ビューごとの設定コマンドのグループ（json）
    /// </summary>
    [DataContract]
    public class GroupEntry
    {
        [DataMember(Name = "Group")]
        public Group[] GroupList { get; set; }

        [DataContract]
        public class Group
        {
            [DataMember(Name = "ViewName")]
            public string ViewName { get; set; }            // ビュー名
            [DataMember(Name = "CommandList")]
            public string[] CommandList { get; set; }       // コマンド名（SetCommandEntry）
        }
    }
}
