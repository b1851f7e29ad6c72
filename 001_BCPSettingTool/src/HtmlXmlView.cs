using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using XML_Editor;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「HTML/XML ROM作成」ビュークラス
    /// Builds a ROM file from a folder of HTML/XML sources.
    ///
    /// The ROM type ("HtmlType") picks the definition's HTML ROM entry (AppConfig.HtmlRomList,
    /// matched by ROMType): its SearchFolder names are the sub folders of the source folder whose
    /// files (with their sub folders) go into the ROM. The ROM file is FirmwareRomInfo.CreateROM's
    /// layout (header, data, footer block), so the firmware download takes it like any ROM file:
    /// header/footer Section = the entry's Section, Address = its Address, footer PCInfo = its
    /// PCInfo, footer ModelInfo = the ROM type, size = data KB + 256 (the footer block).
    /// The data is the entry's Size bytes (no fixed size when 0), unused bytes 0xFF:
    ///   0   : number of files N (4 bytes, big endian)
    ///   4   : N entries of 128 bytes: path "SearchFolder/sub/name" (UTF-8, '/' separated, zero
    ///         padded, at most 120 bytes), offset of the file from the data's start (4 bytes,
    ///         big endian), file size (4 bytes, big endian)
    ///   then: the files' bytes, one after another in entry order
    /// </summary>
    public class HtmlXmlView
    {
        private Form1 MainForm;

        // ROMに入れるファイル（フルパス、ROM内のパス）
        private List<string> SourceFiles = new List<string>();
        private List<string> RomNames = new List<string>();

        private const int ENTRY_SIZE = 128;
        private const int NAME_SIZE = 120;

        public HtmlXmlView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// ROM種別の変更
        /// The source list follows the new type's search folders.
        /// </summary>
        public void ChangeROMType(ItemData Item)
        {
            ItemData PathItem = MainForm.AppConfig.GetItemDataByTitle("HtmlSourcePath");
            if (PathItem != null && PathItem.ItemControl != null && ((TextBox)PathItem.ItemControl).Text != string.Empty)
            {
                CreateSourceList(PathItem);
            }
        }

        /// <summary>
        /// ソース一覧の作成
        /// HtmlSourceList shows the search folders found under the source folder, its label the
        /// bytes the files take against the ROM size, and the HtmlFileList list view the files
        /// (name in the ROM, size, search folder).
        /// </summary>
        public void CreateSourceList(ItemData Item)
        {
            string Root = ((TextBox)Item.ItemControl).Text;
            HtmlSourceSubFolder Rom = GetSelectRom();
            ItemData ListItem = MainForm.AppConfig.GetItemDataByTitle("HtmlSourceList");
            ListBox FolderList = (ListBox)ListItem.ItemControl;
            ListView FileList = GetFileListView();

            SourceFiles.Clear();
            RomNames.Clear();
            FolderList.Items.Clear();
            FileList.Items.Clear();
            long Total = 0;
            if (Rom != null && Directory.Exists(Root))
            {
                foreach (string Sub in Rom.SubFolder)
                {
                    string Folder = Path.Combine(Root, Sub);
                    if (!Directory.Exists(Folder))
                    {
                        continue;
                    }
                    FolderList.Items.Add(Folder);
                    List<string> Files = new List<string>(Directory.GetFiles(Folder, "*", SearchOption.AllDirectories));
                    Files.Sort(StringComparer.Ordinal);
                    foreach (string File in Files)
                    {
                        string Name = Sub + "/" + File.Substring(Folder.Length).TrimStart('/', '\\').Replace('\\', '/');
                        long Size = new FileInfo(File).Length;
                        SourceFiles.Add(File);
                        RomNames.Add(Name);
                        Total += Size;
                        ListViewItem li = new ListViewItem(Name);
                        li.SubItems.Add(Size.ToString());
                        li.SubItems.Add(Sub);
                        FileList.Items.Add(li);
                    }
                }
            }
            ListItem.ItemUnit.Text = (Rom == null) ? string.Empty
                : string.Format("{0} / {1}", Total + 4 + ENTRY_SIZE * SourceFiles.Count, Rom.Size);
            MainForm.AppConfig.GetItemDataByTitle("CreteRomFileButton").ItemControl.Enabled = SourceFiles.Count > 0;
        }

        /// <summary>
        /// ROMファイルの作成
        /// </summary>
        public void CreateRomFile()
        {
            HtmlSourceSubFolder Rom = GetSelectRom();
            if (Rom == null || SourceFiles.Count == 0)
            {
                return;
            }
            byte[] Data = CreateRomData(Rom);
            if (Data == null)
            {
                return;
            }

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = MainForm.AppConfig.GetFileFilter("Firmware");
            dlg.DefaultExt = MainForm.AppConfig.FirmData.DefExt;
            dlg.FileName = Rom.Type + "." + MainForm.AppConfig.FirmData.DefExt;
            dlg.OverwritePrompt = true;
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            FirmwareRomInfo.Header header = new FirmwareRomInfo.Header();
            FirmwareRomInfo.Footer footer = new FirmwareRomInfo.Footer();
            header.Model = string.Empty;
            header.ProductCode = string.Empty;
            header.Version = string.Empty;
            header.Section = Rom.SectionName;
            header.Address = Rom.Address;
            header.Comment = Rom.Type;
            header.AddressB = Convert.ToUInt32(Rom.Address, 16);
            header.SizeB = footer.Size = (uint)(Data.Length / 1024 + 256);
            footer.Address = header.AddressB;
            footer.Date = DateTime.Now.ToString("dd-MMM-yy", CultureInfo.InvariantCulture).ToUpper();
            footer.Model = string.Empty;
            footer.Version = string.Empty;
            footer.Section = Rom.SectionName;
            footer.PCInfo = Rom.PCInfo;
            footer.ModelInfo = Rom.Type;

            if (Utility.WriteFileBinaryData(dlg.FileName, FirmwareRomInfo.CreateROM(Data, header, footer)))
            {
                MessageBox.Show(string.Format(MainForm.AppConfig.GetDispMessage("WriteCompleteMessage"), dlg.FileName),
                                MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("FileWriteErrorMessage"),
                                MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ROMのデータ部（先頭コメントの形式）。大きすぎる場合はメッセージを出してnull
        private byte[] CreateRomData(HtmlSourceSubFolder Rom)
        {
            List<byte> Table = new List<byte>(BigEndian((uint)SourceFiles.Count));
            List<byte> Body = new List<byte>();
            int Offset = 4 + ENTRY_SIZE * SourceFiles.Count;
            for (int i = 0; i < SourceFiles.Count; i++)
            {
                byte[] Name = Encoding.UTF8.GetBytes(RomNames[i]);
                byte[] File = Utility.GetFileBinaryData(SourceFiles[i]);
                if (Name.Length > NAME_SIZE || File == null)
                {
                    MessageBox.Show(MainForm.AppConfig.GetDispMessage("FileOpenErrorMessage") + "\r\n" + RomNames[i],
                                    MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                byte[] Entry = new byte[ENTRY_SIZE];
                Array.Copy(Name, Entry, Name.Length);
                Array.Copy(BigEndian((uint)(Offset + Body.Count)), 0, Entry, NAME_SIZE, 4);
                Array.Copy(BigEndian((uint)File.Length), 0, Entry, NAME_SIZE + 4, 4);
                Table.AddRange(Entry);
                Body.AddRange(File);
            }
            Table.AddRange(Body);
            if (Rom.Size > 0)
            {
                if (Table.Count > Rom.Size)
                {
                    MessageBox.Show(string.Format(MainForm.AppConfig.GetDispMessage("HtmlRomSizeOver"), Table.Count, Rom.Size),
                                    MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                while (Table.Count < Rom.Size)
                {
                    Table.Add(0xFF);
                }
            }
            return Table.ToArray();
        }

        private static byte[] BigEndian(uint Value)
        {
            return new byte[] { (byte)(Value >> 24), (byte)(Value >> 16), (byte)(Value >> 8), (byte)Value };
        }

        // 選択中のROM種別の定義（無ければnull）
        private HtmlSourceSubFolder GetSelectRom()
        {
            ItemData Item = MainForm.AppConfig.GetItemDataByTitle("HtmlType");
            if (Item == null)
            {
                return null;
            }
            int index = ((ComboBox)Item.ItemControl).SelectedIndex;
            if (index < 0)
            {
                return null;
            }
            string Type = Item.selectItem[index].Name;
            foreach (HtmlSourceSubFolder Rom in MainForm.AppConfig.HtmlRomList)
            {
                if (Rom.Type == Type)
                {
                    return Rom;
                }
            }
            return null;
        }

        // ROMファイル一覧（DataType "HtmlFileList" のリストビュー）
        private ListView GetFileListView()
        {
            foreach (ItemData Item in MainForm.AppConfig.GetItemInView("HtmlSourceList").ItemList)
            {
                if (Item.Type == "ListView" && Item.DataType == "HtmlFileList")
                {
                    return (ListView)Item.ItemControl;
                }
            }
            return null;
        }
    }
}
