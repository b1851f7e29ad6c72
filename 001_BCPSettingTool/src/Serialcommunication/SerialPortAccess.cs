/*
 * Wraps one System.IO.Ports serial port for the printer link. The constructor only stores the port
 * name, and SetLineSetting may replace the default 9600/8/None/One line settings. Open then builds
 * the port from the current field values, so line settings must be applied before Open. Send,
 * Receive and ClearReceiveData work on the open port and report failure by return value instead of
 * throwing, keeping the exception text in ErrorMessage; Close releases the port.
 */
using System;
using System.IO.Ports;

namespace Serialcommunication
{
    /// <summary>
    /// シリアルポートアクセス
    /// The port name is InterfaceData.PortName (COMn); the line settings come from the printer
    /// definition (SerialSetting.Default: baud rate, data length, parity, stop bits).
    /// </summary>
    public class SerialPortAccess
    {
        public string PortName { get; private set; }       // ポート名
        public int BaudRate = 9600;                        // ボーレート
        public int DataBits = 8;                           // データ長
        public System.IO.Ports.Parity Parity = System.IO.Ports.Parity.None;        // パリティ
        public System.IO.Ports.StopBits StopBits = System.IO.Ports.StopBits.One;   // ストップビット
        public string ErrorMessage = "";                   // エラー内容

        /// <summary>
        /// Null whenever no port is open: before Open, after a failed Open and after Close. Every
        /// operation checks it first.
        /// </summary>
        private SerialPort Port = null;

        public SerialPortAccess(string PortName)
        {
            this.PortName = PortName;
        }

        /// <summary>
        /// 回線設定（定義の既定値 "9600,8,NONE,1" の並び）
        /// </summary>
        public void SetLineSetting(string[] Setting)
        {
            // With fewer than four entries, all four line settings keep their current values.
            if (Setting == null || Setting.Length < 4)
            {
                return;
            }
            int.TryParse(Setting[0], out BaudRate);
            int.TryParse(Setting[1], out DataBits);
            // Parity is matched case-insensitively, and anything other than EVEN or ODD gives
            // None. For example, "9600,8,NONE,1" gives 9600 baud, 8 data bits, no parity and one
            // stop bit; stop bits are Two only for exactly "2".
            switch (Setting[2].ToUpper())
            {
                case "EVEN": Parity = System.IO.Ports.Parity.Even; break;
                case "ODD": Parity = System.IO.Ports.Parity.Odd; break;
                default: Parity = System.IO.Ports.Parity.None; break;
            }
            StopBits = (Setting[3] == "2") ? System.IO.Ports.StopBits.Two : System.IO.Ports.StopBits.One;
        }

        /// <summary>
        /// オープン
        /// </summary>
        public bool Open()
        {
            try
            {
                Port = new SerialPort(PortName, BaudRate, Parity, DataBits, StopBits);
                // No flow control is used on the line.
                Port.Handshake = Handshake.None;
                Port.Open();
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                // Clearing the field makes Send and Receive return their failure values instead of
                // touching a port that did not open.
                Port = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// クローズ
        /// </summary>
        public void Close()
        {
            if (Port == null)
            {
                return;
            }
            try
            {
                Port.Close();
            }
            catch (Exception)
            {
            }
            // Nulling the field makes a repeated Close do nothing and makes later Send and Receive
            // calls return their failure values.
            Port = null;
        }

        /// <summary>
        /// 送信
        /// </summary>
        public bool Send(byte[] Data, int Offset, int Length, int Timeout)
        {
            if (Port == null)
            {
                return false;
            }
            try
            {
                // The timeout is in milliseconds. A write that does not finish in time throws
                // TimeoutException, which the general catch below turns into false.
                Port.WriteTimeout = Timeout;
                Port.Write(Data, Offset, Length);
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 受信（受信したバイト数を返す。0:タイムアウト -1:エラー）
        /// </summary>
        public int Receive(byte[] Buffer, int Timeout)
        {
            if (Port == null)
            {
                return -1;
            }
            try
            {
                // A timeout of 0 or -1 (infinite) becomes 1 ms, so each call returns promptly.
                // Read returns whatever bytes are available up to the buffer length, which may be
                // fewer than a full reply, so callers keep reading.
                Port.ReadTimeout = Math.Max(1, Timeout);
                return Port.Read(Buffer, 0, Buffer.Length);
            }
            catch (TimeoutException)
            {
                return 0;
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// 受信バッファの破棄
        /// </summary>
        public void ClearReceiveData()
        {
            if (Port == null)
            {
                return;
            }
            try
            {
                // Drops bytes received but not yet read, so a later Receive sees only data that
                // arrives afterwards.
                Port.DiscardInBuffer();
            }
            catch (Exception)
            {
            }
        }
    }
}
