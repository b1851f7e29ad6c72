using System;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 通信ダイアログへのメッセージ追加（CommDlg.SetMessage）
    /// </summary>
    /// <param name="InterfaceName">インターフェイス名</param>
    /// <param name="DeviceName">デバイス名</param>
    /// <param name="Message">表示メッセージ</param>
    public delegate void CommAddMessage(string InterfaceName, string DeviceName, string Message);

    /// <summary>
    /// メンテナンス情報取得完了（MaintenanceView.GetMaintenanceCompleted）
    /// </summary>
    /// <param name="DiagData">診断情報</param>
    /// <param name="MaintenanceData">メンテナンス情報</param>
    public delegate void GetMaintCompletedDelegate(string DiagData, string MaintenanceData);
}
