/*
 * Wraps one FileStream for writing output files, turning exceptions into false results and a
 * localized ErrorMessage taken from the main form's configuration. Open must succeed before Write
 * or Close, since both use the stream it creates, and Open overwrites any existing file.
 */
using System;
using System.IO;
using System.Text;

namespace BCP_Setting_Tool
{
    class FileOutput
    {
        /// <summary>
        /// Null until Open succeeds; calling Write or Close before that throws inside their try
        /// blocks and returns false.
        /// </summary>
        FileStream fs;
        public Form1 MainForn;
        /// <summary>
        /// Holds the text of the last open or write failure; Close failures never set it and
        /// success never clears it.
        /// </summary>
        public string ErrorMessage = "";

        public FileOutput(Form1 form)            
        {
            MainForn = form;
        }
        //----ファイルオープン
        public bool Open(string sFileName)
        {
            try
            {
                fs = new FileStream(sFileName, FileMode.Create, FileAccess.Write);
            }
            catch (System.Exception)
            {
                ErrorMessage = MainForn.AppConfig.GetDispMessage("FileOpenErrorMessage");
                return false;
            }
            return true;
        }
        //-----ファイルクローズ
        public bool Close()
        {
            try
            {
                fs.Close();
                fs.Dispose();
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }
        

        //-----ファイルライト
        public bool Write(byte[] sendData)
        {
            try
            {
                fs.Write(sendData, 0, sendData.Length);
                // Appends CR LF after each record, so this overload writes line-terminated data.
                fs.Write(Encoding.ASCII.GetBytes("\r\n"), 0, 2);
            }
            catch (System.Exception)
            {
                ErrorMessage = MainForn.AppConfig.GetDispMessage("FileWriteErrorMessage");
                return false;
            }
            return true;

        }
        /// <summary>
        /// Writes the given slice as is, with no line ending added.
        /// </summary>
        public bool Write(byte[] sendData, int iOffset, int iLength)
        {
            try
            {
                fs.Write(sendData, iOffset, iLength);
            }
            catch (System.Exception)
            {
                ErrorMessage = MainForn.AppConfig.GetDispMessage("FileWriteErrorMessage");
                return false;
            }
            return true;

        }

         //-----ファイルリード(未サポート)
        public bool Read(byte[] readBuffer)
        {
            // Reads nothing; readBuffer is left untouched and true is returned.
            return true;
        }
    }
}
