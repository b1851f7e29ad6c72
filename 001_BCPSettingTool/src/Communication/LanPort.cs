/*
 * Wraps a TCP socket to one printer with a timed connect, send and receive, and keeps the text of
 * the last failure in ErrorMessage. Open must succeed before Send and Receive do anything. Close
 * and failed opens drop the socket, after which Send returns false and Receive returns -1. Receive
 * tells a timeout (0) apart from a closed or failed connection (-1), which the caller's receive
 * loop relies on.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace BCP_Setting_Tool.Communication
{
    /// <summary>
    /// LAN（TCP/IP）ポート
    /// The printer is reached at InterfaceData.DeviceName (an IPv4 address or a host name) on
    /// the entry's InterfaceData.PortName.
    /// </summary>
    public class LanPort
    {
        public string HostName { get; private set; }       // IPアドレスまたはホスト名
        public int PortNumber { get; private set; }        // ポート番号
        public string ErrorMessage = "";                   // エラー内容

        private Socket Client = null;

        public LanPort(string HostName, int PortNumber)
        {
            this.HostName = HostName;
            this.PortNumber = PortNumber;
        }

        /// <summary>
        /// 接続（ホスト名は名前解決する）
        /// </summary>
        public bool Open(int Timeout)
        {
            try
            {
                IPAddress Address;
                if (IPAddress.TryParse(HostName, out Address) == false)
                {
                    // ホスト名：IPv4のアドレスを優先する
                    IPAddress[] List = Dns.GetHostAddresses(HostName);
                    // A host name is resolved and its first IPv4 address is taken; when there is
                    // none, the first address of any family is used.
                    Address = Array.Find(List, delegate(IPAddress a) { return a.AddressFamily == AddressFamily.InterNetwork; });
                    if (Address == null)
                    {
                        Address = List[0];
                    }
                }
                Client = new Socket(Address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                // NoDelay sends short commands at once instead of holding them back to be
                // combined.
                Client.NoDelay = true;
                IAsyncResult Result = Client.BeginConnect(new IPEndPoint(Address, PortNumber), null, null);
                // The connect runs asynchronously so that it can be bounded by Timeout
                // milliseconds; on timeout the socket is closed, which abandons the pending
                // connect.
                if (Result.AsyncWaitHandle.WaitOne(Timeout) == false)
                {
                    ErrorMessage = "timeout";
                    Close();
                    return false;
                }
                // EndConnect throws when the connection was refused or failed; the catch turns
                // that into false with the exception's message.
                Client.EndConnect(Result);
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                Close();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 切断
        /// </summary>
        public void Close()
        {
            if (Client == null)
            {
                return;
            }
            try
            {
                // Shutdown is tried only on a connected socket and its exceptions are ignored, so
                // Close also works after a failed connect.
                if (Client.Connected)
                {
                    Client.Shutdown(SocketShutdown.Both);
                }
            }
            catch (Exception)
            {
            }
            Client.Close();
            Client = null;
        }

        /// <summary>
        /// 送信
        /// </summary>
        public bool Send(byte[] Data, int Offset, int Length, int Timeout)
        {
            if (Client == null)
            {
                return false;
            }
            try
            {
                Client.SendTimeout = Timeout;
                // Socket.Send may take fewer bytes than asked, so the loop advances Offset until
                // all Length bytes are out; SendTimeout bounds each call in milliseconds.
                while (Length > 0)
                {
                    int Sent = Client.Send(Data, Offset, Length, SocketFlags.None);
                    Offset += Sent;
                    Length -= Sent;
                }
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 受信（受信したバイト数を返す。0:タイムアウト -1:切断）
        /// </summary>
        public int Receive(byte[] Buffer, int Timeout)
        {
            if (Client == null)
            {
                return -1;
            }
            try
            {
                // Poll takes microseconds, hence the factor 1000: 10000 ms becomes 10 000 000 µs,
                // and a Timeout of 0 only checks without waiting.
                if (Client.Poll(Timeout * 1000, SelectMode.SelectRead) == false)
                {
                    return 0;
                }
                // 読み込み可能で0バイトは相手の切断
                int Count = Client.Receive(Buffer);
                return (Count == 0) ? -1 : Count;
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// 受信済みデータの破棄
        /// </summary>
        public void ClearReceiveData()
        {
            byte[] Buffer = new byte[1024];
            // Reads in 1024-byte chunks with no wait while bytes are available, stopping early
            // when a read returns nothing or fails.
            while (Client != null && Client.Available > 0)
            {
                if (Receive(Buffer, 0) <= 0)
                {
                    break;
                }
            }
        }
    }
}
