/*
 * Edits either a printer configuration file (".xm_" extension) or a custom message file, showing
 * its contents as a tree and embedding one child editing form at a time to the right of it. The
 * constructor runs the startup gates (merge mode, the single-instance mutex, the version check)
 * and sets fStartUp only if all pass. Form1_Load then either closes the form or calls StartModify,
 * which loads the file into Printer or MessageData and rebuilds the tree. Selecting a node routes
 * by its ImageIndex to a Disp method, which removes the current editor and docks a new one fed
 * from the node's Tag or from Printer. Save writes the model back and reloads it, and Restore
 * copies a stock file over it and reloads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using XML_Editor.Properties;

namespace XML_Editor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Set only when the constructor passes every startup gate; while it is false, Form1_Load
        /// closes the form instead of loading a file.
        /// </summary>
        private bool fStartUp = false;
        private SettingToolParam    SettingTool = null;
        private UserDataXML         SaveData  = null;
        /// <summary>
        /// Parsed printer configuration, set when the opened file ends in ".xm_"; while it is null,
        /// the tree, save and restore paths switch to the message-file branch.
        /// </summary>
        private PrinterInfo         Printer = null;             
        /// <summary>
        /// Message data loaded from any file that is not ".xm_"; StartModify clears it and Printer
        /// together before each load.
        /// </summary>
        private MessageEntry MessageData = null;             
        /// <summary>
        /// Embedded child editors; every Disp method calls DeleteSubView before creating one, so at
        /// most one of these fields is set at a time.
        /// </summary>
        private ViewNameForm ViewForm   = null;
        private ItemForm    ItemDataForm = null;
        private MenuItemForm MenuForm   = null;
        private string XmlFileName          = null;                 //OpenしたXMLファイルのファイル名(フルパス)
        private List<string> CustomFiles    = new List<string>();
        /// <summary>
        /// Static, so the named mutex stays referenced for the life of the process once this form
        /// has acquired it.
        /// </summary>
        private static System.Threading.Mutex mutex = null;

        /// <summary>
        /// ファイル
        /// </summary>
        /// <param name="setting">設定ツールパラメータ</param>
        /// <param name="save">保存データ</param>
        /// <param name="PrinterXmlFileName">編集するファイル名</param>
        public Form1(SettingToolParam setting, UserDataXML save,string PrinterXmlFileName)
        {
            // Must run first because VersionInfo.Text is assigned further down.
            InitializeComponent();
            SettingTool = setting;
            SaveData = save;
            if(PrinterXmlFileName != null)
            {

                // The literal "MERGE" runs the merge dialog modally inside the constructor and
                // returns with fStartUp still false, so Form1_Load closes this form once the
                // dialog has been dismissed.
                if (PrinterXmlFileName == "MERGE")
                {
                    MergrFile Form = new MergrFile();
                    Form.ShowDialog();
                    return;
                }
                // Without setting tool parameters nothing else happens, fStartUp stays false and
                // the form closes on load.
                if (SettingTool != null)
                {
                    // The named system-wide mutex keeps a single instance of the editor;
                    // WaitOne(0, false) does not block, and if another process already owns the
                    // mutex, fStartUp stays false.
                    mutex = new System.Threading.Mutex(false, "BCP Setting Tool XML Editor");

                    if (mutex.WaitOne(0, false))
                    {
                        VersionInfo.Text = SettingTool.Header.AppVersion;
                        // XML_SettingToolバージョン確認 
                        if(!CheckVersion())
                        {
                            return;
                        }
                        //　保存ファィル設定
                        if (SaveData == null)
                        {
                            SetDefaultData();
                        }
                        // Kept for StartModify at load time and reused later as the target of both
                        // save and restore.
                        XmlFileName = PrinterXmlFileName;
                        fStartUp = true;
                    }
                }
            }
        }

        /// <summary>
        /// フォームロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Closing from Load is how a failure at any constructor gate ends up shutting the
            // form.
            if(!fStartUp)
            {
                Close();
                return;
            }
            //メインファイルOpen
            StartModify(XmlFileName);
        }

        /// <summary>
        /// Loads or reloads a file. The current editor is torn down first because it refers to
        /// nodes and data from the previous load; both models are then cleared, and the extension
        /// picks the reader. For example, "printer.xm_" goes to ReadPrinterCustomConfiguration,
        /// while "DispMessage.jso_" goes to the JSON message reader. The tree is rebuilt through
        /// Invoke on the form's UI thread.
        /// </summary>
        public void StartModify(string FileName)
        {
            RemoveViewNameView();
            RemoveItemFormView();
            RemoveMenuFormView();
            PrinterConfiguration PC = new PrinterConfiguration();
            this.Printer = null;
            MessageData = null;
            // GetExtension keeps the leading dot, and == compares case-sensitively, so a file
            // ending in ".XM_" takes the message branch.
            string extension = System.IO.Path.GetExtension(FileName);
            if (extension == ".xm_")
            {
                this.Printer = PC.ReadPrinterCustomConfiguration(FileName);
                if (this.Printer == null)
                {
                    Application.Exit();
                }
            }
            else
            {
                MessageData = MessageInfo.GetCustomMessageFromJson(FileName);
                if (MessageData == null)
                {
                    Application.Exit();
                }
            }
            Invoke(new Action(()=>
            {
                CreateTreeView();
            }));
        }

        #region 画面生成
        /// <summary>
        /// ビューフォーム削除
        /// </summary>
        private void RemoveViewNameView()
        {
            // Detaches the embedded form from Controls, then closes and disposes it, then clears
            // the field so that a repeated call does nothing.
            if(ViewForm!=null)
            {
                this.Controls.Remove(ViewForm);
                ViewForm.Close();
                ViewForm.Dispose();
                ViewForm = null;
            }
        }
        /// <summary>
        /// Same teardown as RemoveViewNameView, applied to the item editor.
        /// </summary>
        private void RemoveItemFormView()
        {
            if (ItemDataForm != null)
            {
                this.Controls.Remove(ItemDataForm);
                ItemDataForm.Close();
                ItemDataForm.Dispose();
                ItemDataForm = null;
            }
        }
        /// <summary>
        /// Same teardown, applied to the form that serves menu, header, message, list and
        /// test-print nodes.
        /// </summary>
        private void RemoveMenuFormView()
        {
            if (MenuForm != null)
            {
                this.Controls.Remove(MenuForm);
                MenuForm.Close();
                MenuForm.Dispose();
                MenuForm = null;
            }
        }

        /// <summary>
        /// Returns true unconditionally, so the version gate in the constructor never stops
        /// startup.
        /// </summary>
        private bool CheckVersion()
        {
            return true;
        }

        /// <summary>
        /// Returns at once; the constructor calls it only when no save data was passed.
        /// </summary>
        private void SetDefaultData()
        {

            return;
        }

        #region TreeView生成
        /// <summary>
        /// プリンタ情報ツリービューを作成
        /// </summary>
        private void CreateTreeView()
        {

            // Clearing first means that a reload after save or restore replaces the tree instead
            // of appending a second copy.
            PrinterInfoTree.Nodes.Clear();

            // Each node's ImageIndex also marks its kind, because PrinterInfoTree_AfterSelect
            // switches on it: 1 is menu or header, 3 a column list, 4 security or messages, 5 the
            // context dialog, 6 a view item, 7 print speed, and 8 and 9 bar items.
            if (Printer != null)
            {
                PrinterInfoTree.PathSeparator = " ";
                TreeNode RootNode = new TreeNode() { Text = Printer.Root, ImageIndex = 0, SelectedImageIndex = 0 };
                // Menu and header leaves carry no Tag; their editors take data straight from
                // Printer.
                AddNode(RootNode, Resources.MENU_TITLE, 1);
                AddNode(RootNode, Resources.HEADER_TITLE, 1);
                TreeNode View = new TreeNode() { Text = Resources.VIEW_TITLE, ImageIndex = 2, SelectedImageIndex = 2 };
                AddTreeViewView(View);
                AddTreeViewContextView(View);
                View.Expand();
                RootNode.Nodes.Add(View);

                AddListView(RootNode);
                AddTestPrint(RootNode);
                // No Tag here either; DispMessageForm recognises this node by its text and edits
                // Printer.StringList.
                TreeNode Security = new TreeNode() { Text = Resources.SECURITY_ITEM_TITLE, ImageIndex = 4, SelectedImageIndex = 4 };
                RootNode.Nodes.Add(Security);

                PrinterInfoTree.Nodes.Add(RootNode);
                // Selecting the root raises AfterSelect; index 0 falls to the default case, so no
                // editor opens at startup.
                PrinterInfoTree.Nodes[0].Expand();
                PrinterInfoTree.SelectedNode = RootNode;
            }
            else
            {
                // A message file gets this single node. Index 4 routes it to DispMessageForm,
                // where the text check fails and MessageData is edited, and selecting it here
                // opens that editor right away.
                TreeNode message = new TreeNode() { Text = Resources.MESSAGE_TITLE, ImageIndex = 4, SelectedImageIndex = 4 };
                PrinterInfoTree.Nodes.Add(message);
                PrinterInfoTree.SelectedNode = message;
            }
        }

        /// <summary>
        /// Each list node carries its column list in Tag, which DispLisViewForm casts back. Empty
        /// lists are skipped so that no empty editor can be opened, but the interface list is
        /// always added.
        /// </summary>
        private void AddListView(TreeNode Node)
        {
            TreeNode ListView = new TreeNode() { Text = Resources.LISTVIEW_TITLE, ImageIndex = 2, SelectedImageIndex = 2 };
            AddNode(ListView, Resources.INTERFACE_TITLE, 3, Printer.Interface);
            if (Printer.Download.Firmware.Column.Count > 0)
            {
                AddNode(ListView, Resources.FIRMWARE_DOWNLOAD, 3, Printer.Download.Firmware.Column);
            }
            if (Printer.BasicList.Column.Count > 0)
            {
                AddNode(ListView, Resources.BASIC_DOWNLOAD, 3, Printer.BasicList.Column);
            }
            if (Printer.HtmlColumn.Count > 0)
            {
                AddNode(ListView, Resources.HTML_ROM_LIST, 3, Printer.HtmlColumn);
            }
            if (Printer.BondingList.Column.Count > 0)
            {
                AddNode(ListView, Resources.BONDING_LIST, 3, Printer.BondingList.Column);
            }
            if (Printer.ZMode.FontList.Column.Count > 0)
            {
                AddNode(ListView, Resources.Z_MODE_FONT_LIST, 3, Printer.ZMode.FontList.Column);
            }
            ListView.Expand();
            Node.Nodes.Add(ListView);

        }

        /// <summary>
        /// Adds the branch only when there are elements, with one DPI child (index 0) per element
        /// that has selections. Each DPI child holds a print-speed leaf (index 7) tagged with its
        /// TestPrintElement. If every Select list is empty, the branch is still added with no
        /// children.
        /// </summary>
        private void AddTestPrint(TreeNode Node)
        {
            if (Printer.TestPrint.Count > 0)
            {
                TreeNode TestPrint = new TreeNode() { Text = Resources.TEST_PRINT_TITLE, ImageIndex = 0, SelectedImageIndex = 0 };
                foreach (TestPrintElement element in Printer.TestPrint)
                {
                    if (element.Select.Count > 0)
                    {
                        TreeNode DPI = new TreeNode() { Text = element.DPI_Name, ImageIndex = 0, SelectedImageIndex = 0 };
                        AddNode(DPI, Resources.PRINT_SPEED_TITLE, 7, element );
                        TestPrint.Nodes.Add(DPI);
                    }
                }
                TestPrint.Expand();
                Node.Nodes.Add(TestPrint);
            }
        }

        /// <summary>
        /// ツリービューNODE
        /// </summary>
        /// <param name="ParentNode"></param>
        /// <param name="NodeText"></param>
        /// <param name="Index"></param>
        private void AddNode(TreeNode ParentNode, string NodeText, int Index, object Data = null)
        {
            // ImageIndex and SelectedImageIndex are kept equal so that the icon, and with it the
            // routing index, stays the same when the node is selected; Data becomes the Tag that
            // the editors read.
            ParentNode.Nodes.Add(new TreeNode() { Text = NodeText, ImageIndex = Index, SelectedImageIndex = Index, Tag = Data });
        }

        /// <summary>
        /// ビューツリー
        /// </summary>
        /// <param name="ViewNode"></param>
        private void AddTreeViewView(TreeNode ViewNode)
        {
            // Adds one node per bar menu (index 8) and one per submenu (index 9). A menu's items
            // come from the view whose Text equals the menu text. A submenu's key joins both texts
            // with a space, so menu "Setup" with submenu "Network" looks for a view whose Text is
            // "Setup Network".
            foreach (OutLookMenu menu in Printer.OutLookBar.OutLockMenu)
            {
                TreeNode Node = new TreeNode() { Text = menu.Text, ImageIndex = 8, SelectedImageIndex = 8 };
                AddViewAllItem(Node, menu.Text);
                Node.Tag = menu;
                foreach (OutLookMenu submenu in menu.SubMenu)
                {
                    TreeNode SubNode = new TreeNode() { Text = submenu.Text, ImageIndex = 9, SelectedImageIndex = 9 ,Tag =submenu };
                    AddViewAllItem(SubNode, menu.Text + " " + submenu.Text);
                    Node.Nodes.Add(SubNode);
                }
                ViewNode.Nodes.Add(Node);
            }
        }

        /// <summary>
        /// コンテキストツリー
        /// </summary>
        /// <param name="ViewNode"></param>
        private void AddTreeViewContextView(TreeNode ViewNode)
        {
            // The context entry is optional. Its middle nodes are labelled by ViewName and get no
            // items of their own; their children look up items with the middle menu's Text and the
            // child's Text joined by a space.
            if (Printer.OutLookBar.OutLockContext != null)
            {
                TreeNode Node = new TreeNode() { Text = Printer.OutLookBar.OutLockContext.Text, ImageIndex = 5, SelectedImageIndex = 5, Tag = Printer.OutLookBar.OutLockContext };
                foreach (OutLookMenu menu in Printer.OutLookBar.OutLockContext.SubMenu)
                {
                    TreeNode Submenu = new TreeNode() { Text = menu.ViewName, ImageIndex = 8, SelectedImageIndex = 8, Tag = menu };
                    foreach (OutLookMenu subsub in menu.SubMenu)
                    {
                        TreeNode SubNode = new TreeNode() { Text = subsub.Text, ImageIndex = 9, SelectedImageIndex = 9, Tag = subsub };
                        AddViewAllItem(SubNode, menu.Text + " " + subsub.Text);
                        Submenu.Nodes.Add(SubNode);
                    }
                    Node.Nodes.Add(Submenu);
                }
                ViewNode.Nodes.Add(Node);
            }
        }

        /// <summary>
        /// Only the first view whose Text matches exactly contributes items; if no view matches,
        /// the node is left without children.
        /// </summary>
        private void AddViewAllItem(TreeNode Node, string ViewText)
        {
            foreach (ViewData element in Printer.View)
            {
                if (element.Text == ViewText)
                {
                    foreach (ItemData Item in element.Item)
                    {
                        AddViewItem(Node, Item);
                    }
                    break;
                }
            }

        }
        private void AddViewItem(TreeNode Node, ItemData Item)
        {
            // Items with no usable label (null, empty or "None") or with NotEditableItem set to
            // "true" are listed under their Title, and only when they have columns; other items
            // are listed under their Text.
            if (Item.Text == null || Item.Text == "" || Item.Text == "None" || (Item.NotEditableItem != null && Item.NotEditableItem == "true"))
            {
                if (Item.Column.Count != 0)
                {
                    AddNode(Node, Item.Title, 6, Item);
                }
            }
            else
            {
                AddNode(Node, Item.Text, 6, Item);
            }
        }
        #endregion
        #endregion

        #region TreeViewクリック時処理
        /// <summary>
        /// ビューツリー選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrinterInfoTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Removing the editor before routing means that selecting a root, view or DPI node
            // (index 0 or 2) leaves the editor area empty.
            DeleteSubView();
            switch (e.Node.ImageIndex)
            {
                default: //Root
                    break;
                case 1://MENU
                    DispMenuForn(e.Node);
                    break;
                case 2://VIEW
                    break;
                case 3://ListView
                    DispLisViewForm(e.Node);
                    break;
                case 4://Security
                    DispMessageForm(e.Node);
                    break;
                case 5://Dialog
                    DispViewNameForm(e.Node);
                    break;
                case 6://ViewItem
                    DispItemForn(e.Node);
                    break;
                case 7://PrintSpped
                    DispTestPrintForm(e.Node);
                    break;
                case 8: //BarItem
                    DispViewNameForm(e.Node);
                    break;
                case 9: //SubBarItem
                    DispViewNameForm(e.Node);
                    break;
            }
        }
        /// <summary>
        /// TopLevel must be false before a Form can be added to Controls. The editor sits at a
        /// fixed 360,60 offset and is sized from the host's current size; for example, a 1200x800
        /// host gives an 800x690 editor. Bottom is left out of this anchor, unlike the other
        /// editors, so only the width follows resizing.
        /// </summary>
        private void DispViewNameForm(TreeNode Node)
        {
            DeleteSubView();
            ViewNameForm Form = new ViewNameForm(this, Node, GetViewData(Node)) { TopLevel = false };
            this.Controls.Add(Form);
            Form.Show();

            //位置とサイズ変更
            Form.Location = new Point(360, 60);
            Form.Size = new Size(Size.Width - 400, Size.Height - 110);
            Form.BringToFront();
            Form.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ViewForm = Form;

            ViewData View = GetViewData(Node);
        }

        /// <summary>
        /// The editor receives only the node, whose Tag holds the ItemData attached by AddViewItem.
        /// </summary>
        private void DispItemForn(TreeNode Node)
        {
            DeleteSubView();
            ItemForm Form = new ItemForm(Node) { TopLevel = false };
            this.Controls.Add(Form);
            Form.Show();

            //位置とサイズ変更
            Form.Location = new Point(360, 60);
            Form.Size = new Size(Size.Width - 400, Size.Height - 110);
            Form.BringToFront();
            Form.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ItemDataForm = Form;
        }
        /// <summary>
        /// Menu and header nodes share index 1, so the node text decides whether Printer.Header or
        /// Printer.Menu is edited.
        /// </summary>
        private void DispMenuForn(TreeNode Node)
        {
            DeleteSubView();
            MenuItemForm Form = null;
            if (Node.Text == Resources.HEADER_TITLE)
            {
                Form = new MenuItemForm(Node, Printer.Header);

            }
            else
            {
                Form = new MenuItemForm(Node, Printer.Menu);
            }
            Form.TopLevel = false;
            this.Controls.Add(Form);
            Form.Show();

            //位置とサイズ変更
            Form.Location = new Point(360, 60);
            Form.Size = new Size(Size.Width - 400, Size.Height - 110);
            Form.BringToFront();
            Form.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            MenuForm = Form;
        }
        /// <summary>
        /// Index 4 is used both for the security node of a printer file and for the single message
        /// node. The security title edits Printer.StringList; any other text edits MessageData.
        /// </summary>
        private void DispMessageForm(TreeNode Node)
        {
            DeleteSubView();
            MenuItemForm Form = null;
            if (Node.Text == Resources.SECURITY_ITEM_TITLE)
            {
                Form = new MenuItemForm(Node, Printer.StringList);
            }
            else
            {
                Form = new MenuItemForm(Node, MessageData);
            }
        
            Form.TopLevel = false;
            this.Controls.Add(Form);
            Form.Show();

            //位置とサイズ変更
            Form.Location = new Point(360, 60);
            Form.Size = new Size(Size.Width - 400, Size.Height - 110);
            Form.BringToFront();
            Form.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            MenuForm = Form;
        }

        /// <summary>
        /// Index 7 is assigned only in AddTestPrint, and always with the print-speed title, so the
        /// middle branch handles it and the Tag is the TestPrintElement attached there.
        /// </summary>
        private void DispTestPrintForm(TreeNode Node)
        {
            DeleteSubView();
            MenuItemForm Form = null;
            if (Node.Text == Resources.SECURITY_ITEM_TITLE)
            {
                Form = new MenuItemForm(Node, Printer.StringList);
            }
            else if (Node.Text == Resources.PRINT_SPEED_TITLE)
            {
                Form = new MenuItemForm(Node, (TestPrintElement)Node.Tag);
            }
            else
            {
                Form = new MenuItemForm(Node, MessageData);
            }
            Form.TopLevel = false;
            this.Controls.Add(Form);
            Form.Show();

            //位置とサイズ変更
            Form.Location = new Point(360, 60);
            Form.Size = new Size(Size.Width - 400, Size.Height - 110);
            Form.BringToFront();
            Form.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            MenuForm = Form;
        }

        private void DispLisViewForm(TreeNode Node)
        {
            // Relies on the Tag set by AddListView, the only place that creates index 3 nodes,
            // being a List<ColumnElement>.
            List <ColumnElement> columns = (List<ColumnElement>)Node.Tag;
            DeleteSubView();
            MenuItemForm Form = new MenuItemForm(Node, columns) { TopLevel = false };
            this.Controls.Add(Form);
            Form.Show();

            //位置とサイズ変更
            Form.Location = new Point(360, 60);
            Form.Size = new Size(Size.Width - 400, Size.Height - 110);
            Form.BringToFront();
            Form.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            MenuForm = Form;
        }
        /// <summary>
        /// Called at the top of every Disp method right after AfterSelect has already called it; on
        /// that second call every field is null and nothing happens.
        /// </summary>
        private void DeleteSubView()
        {
            RemoveViewNameView();
            RemoveItemFormView();
            RemoveMenuFormView();
        }

        #region VIEWデータ取得
        /// <summary>
        /// Builds a key by walking up from the node and putting each ancestor's text in front,
        /// stopping at a node titled "View" and never adding the root. For "Network" under "Setup"
        /// under "View", the key is "Setup Network". If no view's Text equals the key, the first
        /// view whose Text is longer than the node text and ends with it is returned; if neither
        /// matches, the result is null.
        /// </summary>
        private ViewData GetViewData(TreeNode Node)
        {
            string ViewKey = "";
            //１つ上親から抽出
            for (TreeNode ParentNode = Node; ParentNode.Parent != null; ParentNode = ParentNode.Parent)
            {

                if (ParentNode.Text == "View")
                {
                    break;
                }
                ViewKey = ParentNode.Text + " " + ViewKey;
            }
            ViewKey = ViewKey.Trim();
            foreach (ViewData ViewData in Printer.View)
            {
                if (ViewData.Text == ViewKey)
                {
                    return ViewData;
                }
            }
            foreach (ViewData ViewData in Printer.View)
            {
                if (ViewData.Text.Length > Node.Text.Length)
                {
                    if (ViewData.Text.Substring(ViewData.Text.Length - Node.Text.Length) == Node.Text)
                    {
                        return ViewData;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Finds the parent's view through GetViewData, then returns the first item whose Text
        /// equals the node's text, or null.
        /// </summary>
        private ItemData GetItemData(TreeNode Node)
        {
            ViewData View = GetViewData(Node.Parent);

            foreach (ItemData ItemData in View.Item)
            {
                if (ItemData.Text == Node.Text)
                {
                    return ItemData;
                }
            }
            return null;
        }
        /// <summary>
        /// Matches by displayed text: first the bar menus and their submenus, then the context
        /// menus by ViewName and their children by Text, and the first hit wins.
        /// </summary>
        private OutLookMenu GetMenu(TreeNode Node)
        {
            foreach (OutLookMenu submenu in Printer.OutLookBar.OutLockMenu)
            {
                if (submenu.Text == Node.Text)
                {
                    return submenu;
                }
                foreach (OutLookMenu Subsub in submenu.SubMenu)
                {
                    if (Subsub.Text == Node.Text)
                    {
                        return Subsub;
                    }
                }
            }
            foreach (OutLookMenu menu in Printer.OutLookBar.OutLockContext.SubMenu)
            {
                if (menu.ViewName == Node.Text)
                {
                    return menu;
                }
                foreach (OutLookMenu submenu in menu.SubMenu)
                {
                    if (submenu.Text == Node.Text)
                    {
                        return submenu;
                    }
                }
            }
            return null;
        }

        public ViewData GetViewDataToMenu(string Name, string MenuText)
        {
            // A request for "DownloadBASIC" also accepts views named "DownloadZMode". The view
            // text must be strictly longer than MenuText and end with it, and the first match in
            // Printer.View order wins.
            string AltName = Name == "DownloadBASIC" ? "DownloadZMode" : Name;
            foreach (ViewData ViewData in Printer.View)
            {
                if (ViewData.Name == Name || ViewData.Name == AltName)
                {
                    if(ViewData.Text.Length > MenuText.Length)
                    {
                        if(ViewData.Text.Substring(ViewData.Text.Length - MenuText.Length) == MenuText)
                        {
                            return ViewData;
                        }
                    }

                }
            }
            return null;
        }
        #endregion
        #endregion

        #region 下部ボタン
        /// <summary>
        /// セーブボタン押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // The editor is removed before writing. After a successful save, StartModify reloads
            // the file so that the tree shows what was stored; after a failure, the message
            // appears and the model in memory stays loaded.
            DeleteSubView();
            if (Printer != null)
            {
                if (!new SavePrinterInfo().SavePrinter(XmlFileName, Printer))
                {
                    MessageBox.Show("Saving failed.");
                    return;
                }
            }
            else
            {
                if(!MessageInfo.SaveCustomMessageJson(XmlFileName, MessageData))
                {
                    MessageBox.Show("Saving failed.");
                    return;
                }

            }
            StartModify(XmlFileName);
        }
        /// <summary>
        /// リストアボタン押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click(object sender, EventArgs e)
        {
            // Button2 (No) is the default, so pressing Enter does not restore.
            if (MessageBox.Show(Resources.RESTORE_MESSAGE, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                DeleteSubView();

                //xml\engフォルダからコピー
                try
                {
                    if (Printer != null)
                    {
                        // The stock copy is found by the edited file's name under xml\eng beneath
                        // the tool root; only the file name of XmlFileName matters, not its
                        // folder.
                        string SrcFile = Path.Combine(Utility.GetBCPSettingToolRootPath(Application.ExecutablePath), "xml\\eng", Path.GetFileName(XmlFileName));

                        // The copy overwrites the target, so a missing factory copy leaves it as it
                        // is. Any exception in this block is shown.
                        File.Copy(SrcFile, XmlFileName, true);
                        StartModify(XmlFileName);
                    }
                    else
                    {

                        // Message data is always restored to a fixed DispMessage.jso_ under the
                        // common documents folder, and that path is reloaded; XmlFileName is not
                        // updated, so Save still writes to the file opened at startup.
                        string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "SOLVIMEX TEC\\BCP Setting Tool");
                        string SrcFile = Path.Combine(Utility.GetBCPSettingToolRootPath(Application.ExecutablePath), "json\\eng", "DispMessage.jso_");
                        string Target = Path.Combine(Folder, "DispMessage.jso_");
                        File.Copy(SrcFile, Target, true);
                        StartModify(Target);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Restoring failed.");
                }
            }
        }

        #endregion
    }
}
