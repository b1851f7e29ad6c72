/*
 * Holds the name of the D-mode data format file and declares the callback type that receives a
 * D-mode parameter reply.
 */
using System;

namespace BCP_Setting_Tool.DMode
{
    // Dmodeのファイルフォーマットのクラス
    public class DModeParameter
    {
        public string FormatFileName = "";  // データフォーマットファイル名（空ならDモードなし）
    }

    /// <summary>
    /// Dモードパラメータ取得完了（応答データ）
    /// </summary>
    public delegate void GetDModeParameterCompletedDelegate(string sData);
}
