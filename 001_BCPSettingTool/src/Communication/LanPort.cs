using System;

namespace BCP_Setting_Tool.Communication
{
    /// <summary>
    /// LAN（TCP/IP）ポート
    /// The printer is reached at InterfaceData.DeviceName (an IPv4 address or a host name) on
    /// Option.LANPortNumber.
    /// </summary>
    public class LanPort
    {
        public string HostName { get; private set; }       // IPアドレスまたはホスト名
        public int PortNumber { get; private set; }        // ポート番号
        public string ErrorMessage = "";                   // エラー内容

        public LanPort(string HostName, int PortNumber)
        {
            this.HostName = HostName;
            this.PortNumber = PortNumber;
        }

        /// <summary>
        /// 接続
        /// </summary>
        public bool Open(int Timeout)
        {
            // TODO(P4): connect (TcpClient), resolving host names.
            return false;
        }

        /// <summary>
        /// 切断
        /// </summary>
        public void Close()
        {
            // TODO(P4)
        }

        /// <summary>
        /// 送信
        /// </summary>
        public bool Send(byte[] Data, int Offset, int Length, int Timeout)
        {
            // TODO(P4)
            return false;
        }

        /// <summary>
        /// 受信（受信したバイト数を返す。0:タイムアウト -1:切断）
        /// </summary>
        public int Receive(byte[] Buffer, int Timeout)
        {
            // TODO(P4)
            return -1;
        }

        /// <summary>
        /// 受信済みデータの破棄
        /// </summary>
        public void ClearReceiveData()
        {
            // TODO(P4)
        }
    }
}
