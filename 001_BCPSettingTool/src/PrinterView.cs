/*
 * Runs the printer and interface view. It fills the printer combo box from every model's printer
 * list and swaps definitions when another printer is picked. It also keeps AppConfig.IFList and
 * its list view in step: rows are rebuilt from IFList in order, and check and delete actions write
 * back by row index. Imports replace or extend IFList from an interface XML or a multi-LAN file,
 * and exports write it as InterfaceFile XML. After each change to the list, the communication
 * buttons and the header are refreshed from the number of checked interfaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using XML_Editor;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「プリンタ／インターフェイス」ビュークラス
    /// The printer model choice and the list of interfaces (AppConfig.IFList) the jobs run on.
    /// The list view shows one row per interface, its columns in the order of the definition's
    /// Interface/ColumnList (interface, device name, port, host name); a row's check box decides
    /// whether the jobs talk to that interface.
    /// </summary>
    public class PrinterView
    {
        private Form1 MainForm;
        private List<string> PrinterNameList = new List<string>();  //プリンタ一覧の行ごとのプリンタ名
        /// <summary>
        /// ChangeCheckStatus returns early while this is set, so check events raised while rows are
        /// rebuilt do not write back into IFList.
        /// </summary>
        private bool fDispList = false;                              //一覧の再表示中（チェックの変更を無視する）

        public PrinterView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// プリンタ一覧の初期化
        /// </summary>
        public void InitializePrinterList(ItemData Item)
        {
            ComboBox Combo = (ComboBox)Item.ItemControl;
            Combo.Items.Clear();
            PrinterNameList.Clear();
            // Titles and names are added in pairs, so combo index i and PrinterNameList index i
            // always name the same printer.
            foreach (ModelData Model in MainForm.AppConfig.ModelList)
            {
                foreach (PrinterData Printer in Model.PrinterList)
                {
                    Combo.Items.Add(Printer.Title);
                    PrinterNameList.Add(Printer.Name);
                }
            }
            // IndexOf gives -1 when the selected printer is not in any model, which leaves the
            // combo box with no selection.
            Combo.SelectedIndex = PrinterNameList.IndexOf(MainForm.AppConfig.SelectPrinter);
        }

        /// <summary>
        /// プリンタ選択の変更
        /// Another printer loads its definition and rebuilds the main window; with the option
        /// "ask on model change" the user confirms first, and a "No" puts the list back.
        /// </summary>
        public void SelChangePrinter(ItemData Item)
        {
            ComboBox Combo = (ComboBox)Item.ItemControl;
            int Index = Combo.SelectedIndex;
            if (Index < 0 || Index >= PrinterNameList.Count || PrinterNameList[Index] == MainForm.AppConfig.SelectPrinter)
            {
                return;
            }
            // The name is taken now so the deferred call uses this choice even if the combo box
            // changes later.
            string Printer = PrinterNameList[Index];
            if (MainForm.AppConfig.Option.fChangeModel &&
                MessageBox.Show(string.Format(MainForm.AppConfig.GetDispMessage("ChangeModelMessage"), Combo.Text),
                    MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                // Answering No puts back the printer that is still loaded.
                Combo.SelectedIndex = PrinterNameList.IndexOf(MainForm.AppConfig.SelectPrinter);
                return;
            }
            // The combo box itself is disposed by the rebuild, so it runs after this event.
            MainForm.BeginInvoke(new MethodInvoker(delegate
            {
                // Only the printer changes; the current language is passed through unchanged.
                MainForm.ChangeDefinition(Printer, MainForm.AppConfig.SelectLanguage);
            }));
        }

        /// <summary>
        /// インターフェイス一覧の表示
        /// </summary>
        public void DispInterfaceList()
        {
            ItemData Item = GetInterfaceListItem();
            if (Item == null)
            {
                return;
            }
            ListView List = (ListView)Item.ItemControl;
            fDispList = true;
            // BeginUpdate stops the list from repainting once per added row.
            List.BeginUpdate();
            List.Items.Clear();
            foreach (InterfaceData Data in MainForm.AppConfig.IFList)
            {
                // The order of values follows the column order of the definition; the host-name
                // flag is shown as YES or NO.
                string[] Values = new string[] { Data.Name, Data.DeviceName, Data.PortName, Data.fHostName ? "YES" : "NO" };
                ListViewItem Row = new ListViewItem(Values[0]);
                // Only as many subitems are added as there are columns. With three columns, for
                // example, the name, device and port are shown and the host-name value is dropped.
                for (int i = 1; i < List.Columns.Count && i < Values.Length; i++)
                {
                    Row.SubItems.Add(Values[i]);
                }
                // The check box is set from the stored flag while fDispList is still true, so this
                // does not write back.
                Row.Checked = Data.fCheck;
                List.Items.Add(Row);
            }
            List.EndUpdate();
            fDispList = false;
            // The rebuilt rows have no selection, so this disables the delete button.
            SelChangeList(Item);
            ChangeInterfaceState();
        }

        /// <summary>
        /// インターフェイスのチェック状態の変更
        /// </summary>
        /// <param name="Item">インターフェイス一覧</param>
        /// <param name="Index">チェックが変わった行</param>
        public void ChangeCheckStatus(ItemData Item, int Index)
        {
            // Rows match IFList one-to-one in order, so the row index is also the IFList index.
            if (fDispList || Index < 0 || Index >= MainForm.AppConfig.IFList.Count)
            {
                return;
            }
            MainForm.AppConfig.IFList[Index].fCheck = ((ListView)Item.ItemControl).Items[Index].Checked;
            ChangeInterfaceState();
        }

        /// <summary>
        /// インターフェイス一覧の選択変更（選択行があれば削除ボタンを有効にする）
        /// </summary>
        public void SelChangeList(ItemData Item)
        {
            // The delete button is looked up by its title; if it is absent or has no control,
            // nothing changes.
            ItemData Delete = MainForm.AppConfig.GetItemDataByTitle("DelInterface");
            if (Delete != null && Delete.ItemControl != null)
            {
                Delete.ItemControl.Enabled = ((ListView)Item.ItemControl).SelectedIndices.Count > 0;
            }
        }

        /// <summary>
        /// インターフェイスの削除（一覧の選択行）
        /// </summary>
        /// <param name="Item">削除ボタン</param>
        public void DelInterface(ItemData Item)
        {
            ItemData ListItem = GetInterfaceListItem();
            if (ListItem == null)
            {
                return;
            }
            ListView List = (ListView)ListItem.ItemControl;
            List<int> Indices = new List<int>();
            foreach (int Index in List.SelectedIndices)
            {
                Indices.Add(Index);
            }
            // Removing from the highest index down keeps the lower indices valid. For selection
            // {1, 3}, index 3 goes first and then 1; going upward would remove 1 and then the
            // entry that was at 4.
            Indices.Sort();
            for (int i = Indices.Count - 1; i >= 0; i--)
            {
                // A row index beyond IFList is skipped instead of throwing.
                if (Indices[i] < MainForm.AppConfig.IFList.Count)
                {
                    MainForm.AppConfig.IFList.RemoveAt(Indices[i]);
                }
            }
            DispInterfaceList();
        }

        /// <summary>
        /// インターフェイス一覧のインポート
        /// An interface file (written by ExportInterface) replaces the list; a multi-LAN list
        /// (ImportMultiLanSetting) adds its printers as checked LAN entries. A file of neither
        /// kind leaves the list as it was.
        /// </summary>
        public void ImportInterface()
        {
            OpenFileDialog Dialog = new OpenFileDialog();
            // One dialog accepts both kinds of file.
            Dialog.Filter = JoinFilter(MainForm.AppConfig.GetFileFilter("InterfaceFile"), MainForm.AppConfig.GetFileFilter("MultiLanFile"));
            Dialog.CheckFileExists = true;
            if (Dialog.ShowDialog(MainForm) != DialogResult.OK)
            {
                return;
            }

            List<InterfaceData> IFList = MainForm.AppConfig.IFList;
            // The interface format is tried first; null means the file is some other kind.
            InterfaceFile IFFile = ReadInterfaceFile(Dialog.FileName);
            if (IFFile != null)
            {
                // An interface file replaces the whole list instead of merging with it.
                IFList.Clear();
                foreach (InterfaceItem IFItem in IFFile.InterfaceList)
                {
                    // Null device or port becomes "". Only "ON" marks an entry checked and only
                    // "YES" sets the host-name flag; any other text, or null, gives false.
                    IFList.Add(new InterfaceData(IFItem.InterfaceName, IFItem.DeviceName ?? "", IFItem.Port ?? "",
                        IFItem.Check == "ON", IFItem.HostName == "YES"));
                }
            }
            else
            {
                // The file is then read as a multi-LAN list; null means neither format, so the
                // error is shown and IFList is left untouched.
                List<InterfaceData> LanList = new ImportMultiLanSetting().ImportMultiLanList(Dialog.FileName);
                if (LanList == null)
                {
                    MessageBox.Show(MainForm.AppConfig.GetDispMessage("InterfaceImportErrorMessage"), MainForm.AppConfig.AppInfo.AppTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                foreach (InterfaceData Lan in LanList)
                {
                    // A printer already in the list is not added twice.
                    if (!IFList.Exists(x => x.Name == Lan.Name && x.DeviceName == Lan.DeviceName && x.PortName == Lan.PortName))
                    {
                        IFList.Add(Lan);
                    }
                }
            }
            DispInterfaceList();
        }

        /// <summary>
        /// インターフェイス一覧のエクスポート（InterfaceFile形式のXML）
        /// </summary>
        public void ExportInterface()
        {
            SaveFileDialog Dialog = new SaveFileDialog();
            Dialog.AddExtension = true;
            Dialog.DefaultExt = "xml";
            Dialog.Filter = MainForm.AppConfig.GetFileFilter("InterfaceFile");
            Dialog.OverwritePrompt = true;
            if (Dialog.ShowDialog(MainForm) != DialogResult.OK)
            {
                return;
            }

            // One item is written per IFList entry, in list order, so a later import restores the
            // same row order.
            InterfaceFile IFFile = new InterfaceFile();
            IFFile.InterfaceList = new List<InterfaceItem>();
            foreach (InterfaceData Data in MainForm.AppConfig.IFList)
            {
                IFFile.InterfaceList.Add(Data.SetInterfaceItem());
            }
            try
            {
                XmlSerializer Serializer = new XmlSerializer(typeof(InterfaceFile));
                // The file is overwritten (append is false) and written as UTF-8 without a
                // byte-order mark.
                using (StreamWriter sw = new StreamWriter(Dialog.FileName, false, new UTF8Encoding(false)))
                {
                    Serializer.Serialize(sw, IFFile);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("FileWriteErrorMessage"), MainForm.AppConfig.AppInfo.AppTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// インターフェイスファイルの読み込み（別の形式のファイルならnull）
        /// </summary>
        private InterfaceFile ReadInterfaceFile(string FileName)
        {
            try
            {
                XmlSerializer Serializer = new XmlSerializer(typeof(InterfaceFile));
                using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    InterfaceFile IFFile = (InterfaceFile)Serializer.Deserialize(fs);
                    // A file that parses but has no InterfaceList is treated as another format.
                    // Any exception, such as a missing file, non-XML text or a different root
                    // element, also gives null, so ImportInterface falls through to the multi-LAN
                    // reader.
                    return (IFFile.InterfaceList != null) ? IFFile : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 定義にあるファイルフィルタをつなぐ
        /// </summary>
        private string JoinFilter(string Filter1, string Filter2)
        {
            // An empty filter is dropped so no stray "|" breaks the description and pattern pairs.
            // For example, "" and "LAN|*.csv" give "LAN|*.csv".
            if (Filter1 == "" || Filter2 == "")
            {
                return Filter1 + Filter2;
            }
            return Filter1 + "|" + Filter2;
        }

        /// <summary>
        /// インターフェイス一覧の項目（DataType "InterfaceList"、無ければnull）
        /// </summary>
        private ItemData GetInterfaceListItem()
        {
            // Views and items are searched in definition order, and the first created list view
            // with DataType "InterfaceList" wins.
            foreach (ViewData View in MainForm.AppConfig.ViewList)
            {
                foreach (ItemData Item in View.ItemList)
                {
                    if (Item.Type == "ListView" && Item.DataType == "InterfaceList" && Item.ItemControl != null)
                    {
                        return Item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// チェックされたインターフェイスの数で変わる表示の更新（通信ボタン、複数台で無効の項目、ヘッダー）
        /// </summary>
        private void ChangeInterfaceState()
        {
            // Getting parameters needs at least one checked interface; the set button follows
            // ParameterCheckON.
            MainForm.ViewPanelCtrl.ParameterGetButtonEnable(MainForm.AppConfig.EnableInterfaceCount() > 0);
            MainForm.ViewPanelCtrl.ParameterSetButtonEnable(MainForm.ViewPanelCtrl.ParameterCheckON());
            MainForm.ViewPanelCtrl.ChaekAllItemStatusFlag();
            MainForm.DispHeader();
        }
    }
}
