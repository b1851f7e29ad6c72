/*
 * Talks to a USB printer through its device file, opened for asynchronous I/O, and bounds each
 * write and read by a timeout. A read that times out is not abandoned: it stays in PendingRead and
 * its bytes are delivered by a later Receive, so data the printer sends in the meantime is not
 * lost. Close and read errors drop the pending read.
 */
using System;
using System.IO;

namespace BCP_Setting_Tool.Communication
{
    /// <summary>
    /// USBポート
    /// The printer is the device file that InterfaceData.DeviceName names (the USB printer
    /// device path), read and written as a stream.
    /// </summary>
    public class UsbPort
    {
        public string DeviceName { get; private set; }     // デバイス名
        public string ErrorMessage = "";                   // エラー内容

        private FileStream Device = null;
        private IAsyncResult PendingRead = null;            // タイムアウトで残った読み込み
        private byte[] PendingBuffer = new byte[1024];

        public UsbPort(string DeviceName)
        {
            this.DeviceName = DeviceName;
        }

        /// <summary>
        /// オープン
        /// </summary>
        public bool Open()
        {
            try
            {
                // The last argument requests asynchronous I/O so that BeginWrite and BeginRead can
                // be waited on with a timeout; 1024 is the stream's buffer size.
                Device = new FileStream(DeviceName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1024, true);
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                Device = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// クローズ
        /// </summary>
        public void Close()
        {
            if (Device == null)
            {
                return;
            }
            try
            {
                Device.Close();
            }
            catch (Exception)
            {
            }
            Device = null;
            PendingRead = null;
        }

        /// <summary>
        /// 送信
        /// </summary>
        public bool Send(byte[] Data, int Offset, int Length, int Timeout)
        {
            if (Device == null)
            {
                return false;
            }
            try
            {
                IAsyncResult Result = Device.BeginWrite(Data, Offset, Length, null, null);
                // When the write does not finish within Timeout milliseconds, the call returns
                // false with ErrorMessage set to "timeout".
                if (Result.AsyncWaitHandle.WaitOne(Timeout) == false)
                {
                    ErrorMessage = "timeout";
                    return false;
                }
                Device.EndWrite(Result);
                // Flush pushes anything still held in the stream's buffer out to the device.
                Device.Flush();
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
        /// A read that times out stays pending and is taken up by the next call.
        /// </summary>
        public int Receive(byte[] Buffer, int Timeout)
        {
            if (Device == null)
            {
                return -1;
            }
            try
            {
                if (PendingRead == null)
                {
                    // A new read starts only when none is outstanding, and its size is capped by
                    // both the 1024-byte internal buffer and the caller's buffer, so the copy
                    // below always fits.
                    PendingRead = Device.BeginRead(PendingBuffer, 0, Math.Min(PendingBuffer.Length, Buffer.Length), null, null);
                }
                if (PendingRead.AsyncWaitHandle.WaitOne(Timeout) == false)
                {
                    return 0;
                }
                int Count = Device.EndRead(PendingRead);
                PendingRead = null;
                Array.Copy(PendingBuffer, Buffer, Count);
                // A completed read of 0 bytes counts as an error (-1), which keeps 0 for timeouts
                // only.
                return (Count == 0) ? -1 : Count;
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                // Clearing the pending read lets the next call start a fresh one.
                PendingRead = null;
                return -1;
            }
        }
    }
}
