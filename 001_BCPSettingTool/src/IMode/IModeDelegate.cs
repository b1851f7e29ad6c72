using System;

namespace BCP_Setting_Tool.IMode
{
    /// <summary>
    /// Iモードパラメータ取得完了（応答データ）
    /// </summary>
    public delegate void GetIModeParameterCompletedDelegate(string sData);
}
