using System;
using BCP_Setting_Tool;

namespace FileManager
{
    /// <summary>
    /// FILEインターフェイス（プリンタへ送るデータをファイルに出力する）
    /// The output file is InterfaceData.DeviceName, written through FileOutput: a whole command
    /// makes one line, a slice of a buffer is written as it is. Nothing can be received: mode and
    /// status checks pass without a printer.
    /// </summary>
    public class FilePort
    {
        public string FileName { get; private set; }       // 出力ファイル名
        public string ErrorMessage = "";                   // エラー内容

        private FileOutput Output;

        public FilePort(Form1 form, string FileName)
        {
            this.FileName = FileName;
            Output = new FileOutput(form);
        }

        /// <summary>
        /// 出力ファイルのオープン
        /// </summary>
        public bool Open()
        {
            if (Output.Open(FileName) == false)
            {
                ErrorMessage = Output.ErrorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// クローズ
        /// </summary>
        public void Close()
        {
            Output.Close();
        }

        /// <summary>
        /// 出力（コマンド１つを１行に）
        /// </summary>
        public bool Send(byte[] Data)
        {
            if (Output.Write(Data) == false)
            {
                ErrorMessage = Output.ErrorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 出力（範囲指定、そのまま）
        /// </summary>
        public bool Send(byte[] Data, int Offset, int Length)
        {
            if (Output.Write(Data, Offset, Length) == false)
            {
                ErrorMessage = Output.ErrorMessage;
                return false;
            }
            return true;
        }
    }
}
