using System;

namespace FileManager
{
    /// <summary>
    /// FILEインターフェイス（プリンタへ送るデータをファイルに出力する）
    /// Nothing can be received: mode and status checks pass without a printer.
    /// </summary>
    public class FilePort
    {
        public string FileName { get; private set; }       // 出力ファイル名
        public string ErrorMessage = "";                   // エラー内容

        public FilePort(string FileName)
        {
            this.FileName = FileName;
        }

        /// <summary>
        /// 出力ファイルのオープン
        /// </summary>
        public bool Open()
        {
            // TODO(P4): create the output file (BCP_Setting_Tool.FileOutput).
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
        /// 出力
        /// </summary>
        public bool Send(byte[] Data, int Offset, int Length)
        {
            // TODO(P4)
            return false;
        }
    }
}
