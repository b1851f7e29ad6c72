/*
 * Holds the descriptive fields of a file to be downloaded, plus fields kept for registration, and
 * pairs a separate copy of them with a byte array for the file body. DownloadData copies the given
 * info field by field, so later reassignments on the caller's object do not reach it.
 */
using System;

namespace BCP_Setting_Tool
{
    public class DownloadFileInfo
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Size { get; set; }
        public string Date { get; set; }
        //以下、DB登録用
        public string Section { get; set; }
        public string Version { get; set; }
        public string PcBoard { get; set; }
        public string ModelName { get; set; }
        public string ModelCode { get; set; }
        public string FixedData { get; set; }

        /// <summary>
        /// Copies all ten properties; a null oldInfo throws NullReferenceException.
        /// </summary>
        public void Copy(DownloadFileInfo oldInfo)
        {
            this.Name       = oldInfo.Name;
            this.Address    = oldInfo.Address;
            this.Size       = oldInfo.Size;
            this.Date       = oldInfo.Date;
            this.Section    = oldInfo.Section;
            this.Version    = oldInfo.Version;
            this.PcBoard    = oldInfo.PcBoard;
            this.ModelName  = oldInfo.ModelName;
            this.ModelCode  = oldInfo.ModelCode;
            this.FixedData  = oldInfo.FixedData;
        }
    }
    public class DownloadData
    {
        public DownloadFileInfo DlFileInfo;
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public byte[] BinaryData;
        public DownloadData(DownloadFileInfo Info)
        {
            this.DlFileInfo = new DownloadFileInfo();
            this.DlFileInfo.Copy(Info);
        }
    }
}
