using System;

namespace BCP_Setting_Tool.EMode
{
    /// <summary>
    /// Eモードパラメータ取得完了（応答データ）
    /// </summary>
    public delegate void GetEModeParameterCompletedDelegate(string sData);
}
