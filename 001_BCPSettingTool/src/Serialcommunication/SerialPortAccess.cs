using System;

namespace Serialcommunication
{
    /// <summary>
    /// シリアルポートアクセス
    /// The port name is InterfaceData.PortName (COMn); the line settings come from the printer
    /// definition (SerialSetting).
    /// </summary>
    public class SerialPortAccess
    {
        public string PortName { get; private set; }       // ポート名
        public int BaudRate = 9600;                        // ボーレート
        public int DataBits = 8;                           // データ長
        public System.IO.Ports.Parity Parity = System.IO.Ports.Parity.None;        // パリティ
        public System.IO.Ports.StopBits StopBits = System.IO.Ports.StopBits.One;   // ストップビット
        public string ErrorMessage = "";                   // エラー内容

        public SerialPortAccess(string PortName)
        {
            this.PortName = PortName;
        }

        /// <summary>
        /// オープン
        /// </summary>
        public bool Open()
        {
            // TODO(P4): open System.IO.Ports.SerialPort with the settings above.
            return false;
        }

        /// <summary>
        /// クローズ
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
        /// 受信（受信したバイト数を返す。0:タイムアウト -1:エラー）
        /// </summary>
        public int Receive(byte[] Buffer, int Timeout)
        {
            // TODO(P4)
            return -1;
        }

        /// <summary>
        /// 受信バッファの破棄
        /// </summary>
        public void ClearReceiveData()
        {
            // TODO(P4)
        }
    }
}
