/*
 * Runs the main window of the setting tool. The constructor loads the configuration and creates
 * every view object; Form1_Load then builds the menu, header, side bar and one TabControl per
 * side-bar or context-menu entry, moving each view panel onto whichever page shows it.
 * ChangeDefinition disposes and rebuilds all of this, with fViewCreated false meanwhile.
 * StartCommControlThread maps a ProccessNumber to a worker method and shows a modal CommDlg, while
 * a control thread runs one worker per checked interface within the concurrency limit. On closing,
 * emulation views may cancel for unsaved data, then window, column, interface and option settings
 * are serialized to XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using XML_Editor;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// メインフォーム
    /// Holds the configuration and every view object, builds the menu bar, the header, the side
    /// bar (one button and one TabControl per OutLookBar entry) and the view panels, and starts
    /// the communication worker threads with the communication dialog.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        #region 公開メンバー
        /// <summary>
        /// Loaded in the constructor; when loading fails, this and the view fields below stay as
        /// they are (the views stay null) and Form1_Load closes the window.
        /// </summary>
        public ApplicationConfiguration AppConfig;          // 設定ファイル・プリンタ定義
        /// <summary>
        /// Builds and updates the controls of every view; CreateViewPanel, the item-state calls and
        /// the get/set button enabling all go through it.
        /// </summary>
        public ViewPanelControl ViewPanelCtrl;              // コントロール描画
        public PrinterView PrinterView;                     // プリンタ・インターフェイス
        public ParameterSetting ParameterView;              // パラメータ設定
        public MaintenanceView MainteView;                  // メンテナンス
        public FirmDownloadView FirmDLView;                 // ファームウェアダウンロード
        public BasicDownloadView BasicDLView;               // BASICダウンロード
        public ZMode.ZModeDownloadView ZModeDLView;         // Zモードダウンロード
        public ZMode.ZModeView ZModeParamView;              // Zモードパラメータ
        public Emulation.EmulationView SModeParamView;      // Sモード／エミュレーション転送
        public DMode.DModeParamView DModeParamView;         // Dモードパラメータ
        public EMode.EModeView EModeParamView;              // Eモードパラメータ
        public IMode.IModeView IModeParamView;              // Iモードパラメータ
        public GaijiView GaijiView;                         // 外字作成
        public TestPrintView TestPrintView;                 // テスト印字
        public HtmlXmlView HtmlXmlView;                     // HTML/XML ROM作成
        public ToolTTFView ToolTTFView;                     // ツール（TTFローダー・ファイル送信・エミュレーション）
        public OTFView OTFView;                             // OTFダウンロード（OTFビューの無い機種はnull）
        /// <summary>
        /// Replaced on every StartCommControlThread call and disposed when its modal loop returns;
        /// the control thread reads its fCancel and calls EndCommunication on the current instance.
        /// </summary>
        public CommDlg CommDlg;                             // 通信中ダイアログ（通信処理ごとに生成）

        /// <summary>
        /// One TabControl per side-bar entry, then one per context-menu entry. ActiveTab is the
        /// index of the one shown.
        /// </summary>
        public List<TabControl> TabList = new List<TabControl>();
        /// <summary>
        /// -1 means no TabControl is shown; ShowTab sets it and ChangeDefinition resets it to -1
        /// before rebuilding.
        /// </summary>
        public int ActiveTab = -1;

        /// <summary>
        /// エミュレーション開始／終了の後の最初のパラメータ取得を示すフラグ
        /// </summary>
        public bool fFirstGetParam = false;
        #endregion

        #region ローカル変数
        /// <summary>
        /// Stays false when the constructor returned early, which makes Form1_Load report the error
        /// and close.
        /// </summary>
        private bool fStartUp = false;                      // 設定の読込に成功した
        /// <summary>
        /// True only from the end of CreateMainView until ChangeDefinition starts tearing the
        /// screen down; ProcessCmdKey and Form1_FormClosing do nothing while it is false.
        /// </summary>
        private bool fViewCreated = false;                  // 画面の構築が完了した
        private UserDataXML SaveData = null;                // 起動時のユーザーデータ
        /// <summary>
        /// Handed to PasswordDlg before an expert mode is switched on; SaveUserData writes it back
        /// encrypted when it is not empty.
        /// </summary>
        private string Password = "";                       // 保存データのパスワード（平文）
        /// <summary>
        /// Read from the save data and written back unchanged by SaveUserData.
        /// </summary>
        private string ImportFile = "";                     // 保存データのインポートファイル
        /// <summary>
        /// Reset at each communication start and set by CommDlg.Shown; the control thread and the
        /// workers block on it so nothing reports to a dialog that is not yet showing.
        /// </summary>
        private ManualResetEvent CommDlgActiveEvent = new ManualResetEvent(false);
        /// <summary>
        /// Kept in the same order as the first TabList entries; each button's Tag is the index of
        /// its TabControl.
        /// </summary>
        private List<Button> SideBarButtons = new List<Button>();

        private System.Windows.Forms.MenuStrip MenuBar;
        private System.Windows.Forms.Panel HeaderPanel;
        private System.Windows.Forms.Label PrinterNameLabel;
        private System.Windows.Forms.Label InterfaceLabel;
        private System.Windows.Forms.Button OptionButton;
        private System.Windows.Forms.Panel SideBarPanel;
        private System.Windows.Forms.Label SideBarTitle;
        private System.Windows.Forms.Panel ViewAreaPanel;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// The configuration and every view object are created here, before any panel is built,
        /// because building the controls already calls into the views.
        /// </summary>
        /// <param name="setting">設定ツールパラメータ</param>
        /// <param name="save">保存データ（無ければnull）</param>
        public Form1(SettingToolParam setting, UserDataXML save)
        {
            // Runs first so the frame controls exist even when loading fails and the form only
            // shows an error.
            InitializeComponent();
            SaveData = save;

            AppConfig = new ApplicationConfiguration();
            // Without the settings file (setting == null) nothing can be loaded either.
            if (setting == null || !AppConfig.LoadConfiguration(setting, save))
            {
                // Form1_Load shows the message and closes.
                return;
            }
            // Null Password or ImportFile values in the save data are kept as empty strings, so
            // later comparisons and the save never see null.
            if (SaveData != null)
            {
                Password = (SaveData.Password != null) ? SaveData.Password : "";
                ImportFile = (SaveData.ImportFile != null) ? SaveData.ImportFile : "";
            }
            // The views must exist before any panel is built; SetSaveDataLocation only sets window
            // bounds and the configured column widths the list views take later.
            CreateViewObjects();
            SetSaveDataLocation();
            // Set only after the configuration, the views and the saved layout are all in place.
            fStartUp = true;
        }
        #endregion

        #region 起動・終了
        /// <summary>
        /// フォームロード：画面の構築
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // fStartUp is false when the constructor returned early, so no view objects exist and
            // nothing can be built.
            if (!fStartUp)
            {
                MessageBox.Show("The setting file or the printer definition could not be read.",
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Closing inside Load also raises Form1_FormClosing, which returns at once because
                // fViewCreated is still false, so no save data is written.
                Close();
                return;
            }
            CreateMainView();
            // The start-up read runs once the window is up (the communication dialog is modal on it).
            if (AppConfig.Option.fGetParamStartup && AppConfig.EnableInterfaceCount() > 0)
            {
                // BeginInvoke queues the call, so Load finishes and the window can appear before
                // the modal communication dialog opens; null means no confirmation question is
                // asked.
                BeginInvoke(new MethodInvoker(delegate { StartCommControlThread(ProccessNumber.GET_PARAMETER, null); }));
            }
        }

        /// <summary>
        /// 終了確認（未保存のエミュレーションパラメータ）と保存データの書き込み
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Nothing to check or keep when the configuration or the screen could not be built.
            if (!fViewCreated)
            {
                return;
            }
            // Each SaveConfigration... returns false when the user cancels its save prompt.
            if (AppConfig.IsValidView("ZModeSystemParameter") && !ZModeParamView.SaveConfigrationSysParam())
            {
                // Cancelling stops the close and skips the remaining checks and the save-data
                // write; the user can try closing again.
                e.Cancel = true;
                return;
            }
            if (AppConfig.IsValidView("ZModeInitialValue") && !ZModeParamView.SaveConfigrationDefault())
            {
                e.Cancel = true;
                return;
            }
            // The S-mode check depends on the S-mode parameter list rather than on a view name.
            if (AppConfig.SModeParam.Count > 0 && !SModeParamView.SaveConfigrationDefault())
            {
                e.Cancel = true;
                return;
            }
            if (AppConfig.IsValidView("EModeInitialValue") && !EModeParamView.SaveConfigrationDefault())
            {
                e.Cancel = true;
                return;
            }
            if (AppConfig.IsValidView("IModeInitialValue") && !IModeParamView.SaveConfigrationDefault())
            {
                e.Cancel = true;
                return;
            }
            if (AppConfig.IsValidView("DModeInitialValue") && !DModeParamView.SaveConfigrationDefault())
            {
                e.Cancel = true;
                return;
            }
            // Reached only when no view vetoed the close, so every completed close writes the save
            // data.
            SaveUserData();
        }

        /// <summary>
        /// 各ビューオブジェクトの生成（パネル生成前に全て作成する）
        /// </summary>
        private void CreateViewObjects()
        {
            // New objects replace all earlier ones on each call, so after ChangeDefinition no view
            // keeps state from the previous definition.
            ViewPanelCtrl = new ViewPanelControl(this);
            PrinterView = new PrinterView(this);
            ParameterView = new ParameterSetting(this);
            MainteView = new MaintenanceView(this);
            FirmDLView = new FirmDownloadView(this);
            // These two take their ViewData from the current definition when constructed, which is
            // why they are recreated with every rebuild.
            BasicDLView = new BasicDownloadView(this, AppConfig.GetViewDataByName("DownloadBASIC"));
            ZModeDLView = new ZMode.ZModeDownloadView(this, AppConfig.GetViewDataByName("DownloadZMode"));
            ZModeParamView = new ZMode.ZModeView(this);
            SModeParamView = new Emulation.EmulationView(this);
            DModeParamView = new DMode.DModeParamView(this);
            EModeParamView = new EMode.EModeView(this);
            IModeParamView = new IMode.IModeView(this);
            GaijiView = new GaijiView(this);
            TestPrintView = new TestPrintView(this);
            HtmlXmlView = new HtmlXmlView(this);
            ToolTTFView = new ToolTTFView(this);
            // ViewPanelControl checks OTFView for null: a model without the OTF view has none.
            OTFView = AppConfig.IsValidView("DownloadOTF") ? new OTFView(this) : null;
        }

        /// <summary>
        /// 保存データのウィンドウ位置・サイズ・カラム幅を反映
        /// </summary>
        private void SetSaveDataLocation()
        {
            // No save data or no location keeps the designer's centered start position and the
            // configured column widths.
            if (SaveData == null || SaveData.Location == null)
            {
                return;
            }
            UserLocation Location = SaveData.Location;
            // A saved size of zero in either dimension counts as nothing saved and leaves the
            // start position alone.
            if (Location.WindowSize.Width > 0 && Location.WindowSize.Height > 0)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = Location.WindowLocation;
                this.Size = Location.WindowSize;
                // A window saved minimized opens in normal state instead.
                this.WindowState = (Location.WindowStat == FormWindowState.Minimized) ? FormWindowState.Normal : Location.WindowStat;
            }
            // The list views take their columns from these lists when they are built.
            SetColumnWidth(AppConfig.InterfaceColumnList, Location.IntrefaceColumn);
            SetColumnWidth(AppConfig.FirmData.ColumnList, Location.FirmwareDLColumn);
            SetColumnWidth(AppConfig.HtmlRomColumnList, Location.HtmlRomColumn);
        }

        /// <summary>
        /// Pairs widths with columns by index up to the shorter list: with 5 columns and 3 saved
        /// widths only the first 3 change, and extra saved widths are ignored; a null list changes
        /// nothing.
        /// </summary>
        private void SetColumnWidth(List<ListViewColumnData> ColumnList, List<int> WidthList)
        {
            if (WidthList == null)
            {
                return;
            }
            for (int i = 0; i < ColumnList.Count && i < WidthList.Count; i++)
            {
                ColumnList[i].iWidth = WidthList[i];
            }
        }
        #endregion

        #region 画面構築
        /// <summary>
        /// メニュー・ヘッダー・サイドバー・ビューパネルの構築
        /// </summary>
        private void CreateMainView()
        {
            // Layout is suspended for the whole build and resumed once at the end, so the many
            // control additions do not each trigger a layout pass.
            this.SuspendLayout();
            this.Text = AppConfig.AppInfo.AppTitle;
            // Menu, header and side bar come first; CreateSideBar already builds the panels of
            // every view reached through an entry.
            CreateMenu();
            CreateHeader();
            CreateSideBar();

            // Views that no side-bar or context-menu entry shows are built too: ViewPanelControl
            // walks every view of AppConfig.ViewList and expects its controls to exist.
            foreach (ViewData View in AppConfig.ViewList)
            {
                // Panels already built by CreateTabControl are skipped; the remaining ones are
                // built but placed on no page.
                if (View.ViewPanel == null)
                {
                    CreateViewPanel(View);
                }
            }

            // Parameter views start with every group unchecked; the other views start enabled.
            // Both calls also hide the expert-only items.
            foreach (ViewData View in AppConfig.ViewList)
            {
                ViewPanelCtrl.ChangeAllItemStat(View, !IsParameterView(View));
            }
            // Expert modes that are on when the window is rebuilt (ReloadDefinition) are applied
            // again; the key combinations of ProcessCmdKey switch them.
            foreach (ViewData View in AppConfig.ViewList)
            {
                if (AppConfig.fExtendMode)
                {
                    ViewPanelCtrl.ChangeExtendedMode(View);
                }
                if (AppConfig.fExtendMode2)
                {
                    ViewPanelCtrl.ChangeExtendedMode2(View);
                }
                if (AppConfig.fExtendMode3)
                {
                    ViewPanelCtrl.ChangeExtendedMode3(View);
                }
            }
            // The interface rows come from AppConfig.IFList once the list view exists.
            PrinterView.DispInterfaceList();
            // The communication buttons include "ParameterSet", so its own rule is applied last.
            ViewPanelCtrl.ParameterGetButtonEnable(AppConfig.EnableInterfaceCount() > 0);
            // Set enabling must follow the get enabling because it overrides the shared button
            // state with whether any parameter group is checked, which reflects the reset done
            // above.
            ViewPanelCtrl.ParameterSetButtonEnable(ViewPanelCtrl.ParameterCheckON());

            // The font table view needs its controls, and the saved copies of the emulation
            // screens are taken from the start values so that the unsaved-change prompts compare
            // against them.
            if (AppConfig.IsValidView("ZModeFontTable"))
            {
                ZModeParamView.InitializeZModeDefaultView();
            }
            if (AppConfig.IsValidView("ZModeSystemParameter"))
            {
                ZModeParamView.SetKeepParameterData();
            }
            if (AppConfig.IsValidView("ZModeInitialValue"))
            {
                ZModeParamView.SetKeepDefaultData();
            }
            SModeParamView.CreateDefaultSetting();
            if (AppConfig.IsValidView("DModeInitialValue"))
            {
                DModeParamView.CreateDModeFileData(true);
            }
            if (AppConfig.IsValidView("EModeInitialValue"))
            {
                EModeParamView.CreateEModeFileData(true);
            }
            if (AppConfig.IsValidView("IModeInitialValue"))
            {
                IModeParamView.CreateIModeFileData(true);
            }

            // With no entries the view area stays empty and ActiveTab stays -1.
            if (TabList.Count > 0)
            {
                // ShowTab also hosts the first page's panel and refreshes the item states and the
                // header.
                ShowTab(0);
            }
            // Called directly as well, so the header is filled even when TabList is empty.
            DispHeader();
            this.ResumeLayout(true);
            // Set last: expert-mode keys and close checks are accepted only once every panel and
            // saved copy exists.
            fViewCreated = true;
        }

        /// <summary>
        /// プリンタ・言語の変更：その定義ファイルとメッセージを読み直し、メニュー・ヘッダー・
        /// サイドバー・ビューを作り直す（読めなければ元のプリンタ・言語に戻す）
        /// </summary>
        /// <returns>false: 定義ファイルかメッセージが読めない</returns>
        public bool ChangeDefinition(string Printer, string Language)
        {
            // The old printer and language are kept so a failed load can return to them, and the
            // old view list and context menu so their controls can be disposed after AppConfig has
            // moved on.
            string OldPrinter = AppConfig.SelectPrinter;
            string OldLanguage = AppConfig.SelectLanguage;
            List<ViewData> OldViewList = AppConfig.ViewList;
            ContextMenuInfo OldContextMenu = AppConfig.ContextMenu;

            AppConfig.SelectPrinter = Printer;
            AppConfig.SelectLanguage = Language;
            bool fResult = AppConfig.LoadPrinterDefinition();
            if (!fResult)
            {
                AppConfig.SelectPrinter = OldPrinter;
                AppConfig.SelectLanguage = OldLanguage;
                // The old definition is reloaded and the screen is still rebuilt below, so the
                // window keeps working with the previous printer and language; only the return
                // value tells the caller it failed.
                AppConfig.LoadPrinterDefinition();
                MessageBox.Show(AppConfig.GetDispMessage("FileOpenErrorMessage"), AppConfig.AppInfo.AppTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The old screen goes: its panels belong to the views of the old definition.
            fViewCreated = false;
            foreach (TabControl Tab in TabList)
            {
                // Disposing a TabControl also disposes its pages and the panels currently hosted
                // on them.
                Tab.Dispose();
            }
            // This catches the panels that were placed on no page, built by the loose-view loop of
            // CreateMainView.
            foreach (ViewData View in OldViewList)
            {
                if (View.ViewPanel != null)
                {
                    View.ViewPanel.Dispose();
                }
            }
            foreach (Button Btn in SideBarButtons)
            {
                Btn.Dispose();
            }
            // The strips are detached before the old menu is disposed so no control keeps a
            // disposed menu.
            SideBarPanel.ContextMenuStrip = null;
            SideBarTitle.ContextMenuStrip = null;
            if (OldContextMenu != null)
            {
                OldContextMenu.SubMenu.Dispose();
            }
            // Reset so ShowTab does not try to hide an index of the disposed TabList.
            ActiveTab = -1;

            // Fresh view objects, then a full CreateMainView, which turns fViewCreated true again
            // only at its end.
            CreateViewObjects();
            CreateMainView();
            return fResult;
        }

        /// <summary>
        /// ビュー名が"Parameter"で始まるビュー（グループチェックで送信項目を選ぶビュー）
        /// </summary>
        private bool IsParameterView(ViewData View)
        {
            // Checks the length first so Substring cannot throw: "ParameterLAN" gives true, while
            // "Param" and "ZModeParameter" give false.
            return View.Name.Length >= 9 && View.Name.Substring(0, 9) == "Parameter";
        }

        /// <summary>
        /// メニューバーの作成（表示文字は定義ファイルのMenu要素、無い項目は作らない）
        /// </summary>
        private void CreateMenu()
        {
            // Cleared first because ChangeDefinition calls CreateMenu again on the same MenuBar.
            MenuBar.Items.Clear();
            // Each sub key is paired by index with the handler at the same position, so both
            // arrays must keep the same length and order.
            AddMenu("FileTop", new string[] { "FileImport", "FileExport", "FileExit" },
                new EventHandler[] { FileImport_Click, FileExport_Click, FileExit_Click });
            AddMenu("EditTop", new string[] { "EditAllSelect", "EditAllCancel", "EditTabSelect", "EditTabCancel" },
                new EventHandler[] { EditAllSelect_Click, EditAllCancel_Click, EditTabSelect_Click, EditTabCancel_Click });
            AddMenu("ViewTop", new string[] { "ViewAllClear", "ViewTabClear" },
                new EventHandler[] { ViewAllClear_Click, ViewTabClear_Click });
            AddMenu("CustomTop", new string[] { "CustomImport", "CustomExport", "CustomInitialize" },
                new EventHandler[] { CustomImport_Click, CustomExport_Click, CustomInitialize_Click });
            AddMenu("HelpTop", new string[] { "HelpContents", "HelpAbout" },
                new EventHandler[] { HelpContents_Click, HelpAbout_Click });
        }

        private void AddMenu(string TopKey, string[] SubKeys, EventHandler[] Handlers)
        {
            string Text;
            // A top key missing from MenuText drops the whole menu, whatever its sub entries.
            if (!AppConfig.MenuText.TryGetValue(TopKey, out Text))
            {
                return;
            }
            ToolStripMenuItem Top = new ToolStripMenuItem(Text);
            Top.Name = TopKey;
            for (int i = 0; i < SubKeys.Length; i++)
            {
                // Sub entries without text are left out, so a top menu can end up with no items.
                if (AppConfig.MenuText.TryGetValue(SubKeys[i], out Text))
                {
                    ToolStripMenuItem Sub = new ToolStripMenuItem(Text, null, Handlers[i]);
                    Sub.Name = SubKeys[i];
                    Top.DropDownItems.Add(Sub);
                }
            }
            MenuBar.Items.Add(Top);
        }

        /// <summary>
        /// ヘッダーの作成（プリンタ名・インターフェイス・オプションボタン）
        /// </summary>
        private void CreateHeader()
        {
            Header Info = AppConfig.HeaderInfo;
            Color Back;
            // An empty or unparsable color leaves the panel's current back color.
            if (GetColor(Info.BackColor, out Back))
            {
                HeaderPanel.BackColor = Back;
            }
            // The size is fixed at 12pt bold; only the font name comes from the header data,
            // falling back to the form's font when empty.
            PrinterNameLabel.Font = CreateFont(Info.PrinterNameFont, 12F, FontStyle.Bold);
            PrinterNameLabel.Visible = Info.DispPrinterName;
            InterfaceLabel.Visible = Info.DispInterface;

            // An empty title hides the button.
            OptionButton.Visible = (Info.OptionButtonTitle != "");
            OptionButton.Text = Info.OptionButtonTitle;
            OptionButton.Font = CreateFont(Info.OutionButtonFontName, Info.OptionButtonFontSize, FontStyle.Regular);
            if (Info.OptionButtonWidth > 0)
            {
                OptionButton.Width = Info.OptionButtonWidth;
            }
            // Places the button 8 pixels from the right edge: a 1000-pixel header and a 110-pixel
            // button give Left 882; the designer's right anchor keeps it there on resizes.
            OptionButton.Left = HeaderPanel.ClientSize.Width - OptionButton.Width - 8;
        }

        /// <summary>
        /// ヘッダーの表示更新（選択中のプリンタとチェックされたインターフェイス）
        /// </summary>
        public void DispHeader()
        {
            PrinterNameLabel.Text = AppConfig.SelectPrinter;
            StringBuilder Text = new StringBuilder();
            foreach (InterfaceData Data in AppConfig.IFList)
            {
                // Only checked interfaces are listed, joined by ", ", each followed by its device
                // name when one is set: LAN with "PRN1" and USB with none give "LAN PRN1, USB".
                if (Data.fCheck)
                {
                    if (Text.Length > 0)
                    {
                        Text.Append(", ");
                    }
                    Text.Append(Data.Name);
                    if (Data.DeviceName != "")
                    {
                        Text.Append(" " + Data.DeviceName);
                    }
                }
            }
            InterfaceLabel.Text = Text.ToString();
        }

        /// <summary>
        /// サイドバー（Outlookバー）の作成：エントリごとにボタンとTabControl、コンテキストメニュー
        /// </summary>
        private void CreateSideBar()
        {
            OutlookBarAndTab Bar = AppConfig.OutlookBar;
            // Zero or negative values in the bar data fall back to the designer width, a 40-pixel
            // interval and a top 8 pixels below the title.
            if (Bar.PanelWidth > 0)
            {
                SideBarPanel.Width = Bar.PanelWidth;
            }
            SideBarTitle.Text = Bar.Title;
            Font MenuFont = CreateFont(Bar.MenuFontName, Bar.MenuFontSize, FontStyle.Regular);
            int Interval = (Bar.Interval > 0) ? Bar.Interval : 40;
            int Top = (Bar.TopOffset > 0) ? Bar.TopOffset : SideBarTitle.Bottom + 8;

            // Both lists are cleared because ChangeDefinition rebuilds the bar after disposing the
            // old buttons and tabs.
            TabList.Clear();
            SideBarButtons.Clear();
            for (int i = 0; i < AppConfig.OutlookBarList.Count; i++)
            {
                OutlookBarInfo Entry = AppConfig.OutlookBarList[i];
                Button Btn = new Button();
                Btn.Text = Entry.Title;
                Btn.Font = MenuFont;
                Btn.FlatStyle = FlatStyle.Flat;
                Btn.FlatAppearance.BorderColor = Bar.FrameColor;
                // Buttons stack one interval apart, each 6 pixels shorter than the interval and 12
                // narrower than the panel: with Interval 40 and Top 36 they sit at 36, 76, 116 and
                // are 34 high.
                Btn.Location = new Point(6, Top + i * Interval);
                Btn.Size = new Size(SideBarPanel.Width - 12, Interval - 6);
                Btn.Padding = new Padding(Bar.TextOffset, 0, 0, 0);
                // TabList.Count equals i here because one TabControl is appended per button, so
                // the tag is the index of the button's own tab.
                Btn.Tag = TabList.Count;
                Btn.Click += new EventHandler(SideBarButton_Click);
                SideBarPanel.Controls.Add(Btn);
                SideBarButtons.Add(Btn);
                TabList.Add(CreateTabControl(Entry));
            }

            // The context menu's entries are offered on a right click of the side bar; each gets
            // its own TabControl, built like the others.
            if (AppConfig.ContextMenu != null && AppConfig.ContextMenu.SubInfo.Count > 0)
            {
                ContextMenuStrip Menu = AppConfig.ContextMenu.SubMenu;
                Menu.Items.Clear();
                foreach (OutlookBarInfo Entry in AppConfig.ContextMenu.SubInfo)
                {
                    ToolStripMenuItem Item = new ToolStripMenuItem(Entry.Title);
                    // Context entries continue the numbering after the buttons: with 4 buttons the
                    // first context entry gets tab index 4.
                    Item.Tag = TabList.Count;
                    Item.Click += new EventHandler(ContextMenuItem_Click);
                    Menu.Items.Add(Item);
                    TabList.Add(CreateTabControl(Entry));
                }
                SideBarPanel.ContextMenuStrip = Menu;
                SideBarTitle.ContextMenuStrip = Menu;
                // The buttons get the same menu so a right click anywhere on the bar opens it.
                foreach (Button Btn in SideBarButtons)
                {
                    Btn.ContextMenuStrip = Menu;
                }
            }
        }

        /// <summary>
        /// エントリのTabControl作成（サブエントリが無ければ1ページ、有ればサブエントリごとに1ページ）
        /// </summary>
        private TabControl CreateTabControl(OutlookBarInfo Entry)
        {
            TabControl Tab = new TabControl();
            Tab.Dock = DockStyle.Fill;
            // Hidden until ShowTab selects it; all TabControls fill the same view area on top of
            // each other.
            Tab.Visible = false;
            Tab.Font = CreateFont(AppConfig.OutlookBar.TabFontName, AppConfig.OutlookBar.TabFontSize, FontStyle.Regular);

            List<OutlookBarInfo> PageList = new List<OutlookBarInfo>();
            // An entry without sub entries becomes a single page titled with the entry's own
            // title.
            if (Entry.SubInfo.Count == 0)
            {
                PageList.Add(Entry);
            }
            else
            {
                PageList.AddRange(Entry.SubInfo);
            }
            foreach (OutlookBarInfo PageInfo in PageList)
            {
                ViewData View = AppConfig.GetViewDataByName(PageInfo.ViewName);
                // As in the XML editor (Form1.GetViewDataToMenu), an entry for "DownloadBASIC"
                // also stands for the "DownloadZMode" view of a Z-mode model.
                if (View == null && PageInfo.ViewName == "DownloadBASIC")
                {
                    View = AppConfig.GetViewDataByName("DownloadZMode");
                }
                // Entries naming a view the definition lacks get no page, so a TabControl can end
                // up with no pages.
                if (View == null)
                {
                    continue;
                }
                TabPage Page = new TabPage(PageInfo.Title);
                Page.Tag = View;
                Page.UseVisualStyleBackColor = true;
                Tab.TabPages.Add(Page);
                // A view shown by several entries gets its panel only on the first page built;
                // later pages start empty and HostSelectedView moves the panel to whichever page
                // is selected.
                if (View.ViewPanel == null)
                {
                    CreateViewPanel(View);
                    Page.Controls.Add(View.ViewPanel);
                }
            }
            Tab.SelectedIndexChanged += new EventHandler(TabControl_SelectedIndexChanged);
            // Added to the view area here; CreateSideBar appends it to TabList after this returns.
            ViewAreaPanel.Controls.Add(Tab);
            return Tab;
        }

        /// <summary>
        /// ビューパネルの作成とコントロールの一括生成
        /// </summary>
        private void CreateViewPanel(ViewData View)
        {
            // Every view panel scrolls and fills its page; it is stored in View.ViewPanel before
            // the items are created, so callers can host it right after.
            View.ViewPanel = new Panel();
            View.ViewPanel.Name = View.Name;
            View.ViewPanel.AutoScroll = true;
            View.ViewPanel.Dock = DockStyle.Fill;
            ViewPanelCtrl.CreateViewAllItem(View);
        }

        /// <summary>
        /// 指定TabControlの表示
        /// </summary>
        private void ShowTab(int Index)
        {
            // Out-of-range indexes, including any index while TabList is empty, do nothing.
            if (Index < 0 || Index >= TabList.Count)
            {
                return;
            }
            // The previous TabControl is hidden only when it differs; reselecting the active index
            // just refreshes.
            if (ActiveTab >= 0 && ActiveTab < TabList.Count && ActiveTab != Index)
            {
                TabList[ActiveTab].Visible = false;
            }
            ActiveTab = Index;
            TabList[Index].Visible = true;
            TabList[Index].BringToFront();
            for (int i = 0; i < SideBarButtons.Count; i++)
            {
                // Only the side-bar button whose Tag matches is highlighted; when a context-menu
                // tab is shown every button gets the normal color.
                SideBarButtons[i].BackColor = ((int)SideBarButtons[i].Tag == Index) ? SystemColors.Window : SystemColors.Control;
            }
            HostSelectedView(TabList[Index]);
        }

        /// <summary>
        /// 選択ページにビューパネルを載せる（同じビューを複数のエントリが表示する場合）
        /// </summary>
        private void HostSelectedView(TabControl Tab)
        {
            // A TabControl with no pages has no selected tab; then only the item states and the
            // header are refreshed.
            TabPage Page = Tab.SelectedTab;
            if (Page != null)
            {
                ViewData View = (ViewData)Page.Tag;
                // Adding the panel here also removes it from the page that held it, since a
                // control has one parent; this is how one view appears under several entries.
                if (View.ViewPanel.Parent != Page)
                {
                    Page.Controls.Add(View.ViewPanel);
                }
            }
            // パネル切り替え時の状態設定
            ViewPanelCtrl.ChaekAllItemStatusFlag();
            DispHeader();
        }

        private void SideBarButton_Click(object sender, EventArgs e)
        {
            // The Tag set in CreateSideBar is the TabList index.
            ShowTab((int)((Button)sender).Tag);
        }

        private void ContextMenuItem_Click(object sender, EventArgs e)
        {
            ShowTab((int)((ToolStripMenuItem)sender).Tag);
        }

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Pages added while the TabControls are built (not yet in TabList) are skipped.
            int Index = TabList.IndexOf((TabControl)sender);
            // Only the visible TabControl rehosts its panel; page changes in hidden ones wait
            // until ShowTab shows them.
            if (Index >= 0 && Index == ActiveTab)
            {
                HostSelectedView((TabControl)sender);
            }
        }

        /// <summary>
        /// 表示中のタブのビューデータ
        /// </summary>
        public ViewData GetViewData()
        {
            // Null when no tab is shown or the shown TabControl has no selected page.
            if (ActiveTab < 0 || ActiveTab >= TabList.Count || TabList[ActiveTab].SelectedTab == null)
            {
                return null;
            }
            return (ViewData)TabList[ActiveTab].SelectedTab.Tag;
        }

        private void SideBarPanel_Paint(object sender, PaintEventArgs e)
        {
            // The pen is disposed after each paint; the frame runs one pixel inside the panel
            // edges.
            using (Pen FramePen = new Pen(AppConfig.OutlookBar.FrameColor))
            {
                e.Graphics.DrawRectangle(FramePen, 0, 0, SideBarPanel.Width - 1, SideBarPanel.Height - 1);
            }
        }

        /// <summary>
        /// 色文字列（"#RRGGBB"・色名・"R,G,B"）の変換
        /// </summary>
        private bool GetColor(string Text, out Color Result)
        {
            // Result is Color.Empty whenever false is returned.
            Result = Color.Empty;
            if (string.IsNullOrEmpty(Text))
            {
                return false;
            }
            try
            {
                string[] Parts = Text.Split(',');
                // Exactly three comma parts are read as decimal R, G, B: "0,128,255" gives that
                // color, and a part outside 0 to 255 makes FromArgb throw, so false is returned.
                if (Parts.Length == 3)
                {
                    Result = Color.FromArgb(int.Parse(Parts[0].Trim()), int.Parse(Parts[1].Trim()), int.Parse(Parts[2].Trim()));
                }
                else
                {
                    // Any other text goes to ColorTranslator.FromHtml, which takes "#RRGGBB" and
                    // color names; an unknown text throws and returns false.
                    Result = ColorTranslator.FromHtml(Text.Trim());
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// フォント作成（名前・サイズの指定が無ければフォームのフォント）
        /// </summary>
        private Font CreateFont(string Name, float Size, FontStyle Style)
        {
            // An empty name or a non-positive size falls back to the form's font: CreateFont("",
            // 0, FontStyle.Bold) gives the form's family and size in bold.
            string FontName = string.IsNullOrEmpty(Name) ? this.Font.FontFamily.Name : Name;
            float FontSize = (Size > 0) ? Size : this.Font.Size;
            return new Font(FontName, FontSize, Style);
        }
        #endregion

        #region メニュー処理
        /// <summary>
        /// インポート：パラメータファイル、または旧バージョンのエクスポートファイル（変換して読む）
        /// </summary>
        private void FileImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();
            fd.CheckFileExists = true;
            fd.CheckPathExists = true;
            fd.Multiselect = false;
            // The two filters are joined so the dialog offers both the parameter file type and the
            // old export type.
            fd.Filter = AppConfig.GetFileFilter("ParameterFile") + "|" + AppConfig.GetFileFilter("ImportFile");
            if (fd.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            ImportParameterFile(fd.FileName);
        }

        /// <summary>
        /// パラメータファイルの読み込み（拡張子が.xml以外は旧バージョンのエクスポートファイル）
        /// An old-version file is converted with the convert table (xml\ConvertTable.xm_) into a
        /// temporary parameter file first; the BASIC encode type of the model tells which of the
        /// two old formats it is.
        /// </summary>
        public bool ImportParameterFile(string FileName)
        {
            // The extension is compared in lower case, so ".XML" is also imported directly.
            if (Path.GetExtension(FileName).ToLower() == ".xml")
            {
                return ParameterView.ImportParameterFile(FileName);
            }
            string TempFile = new ConvertParameterFile(AppConfig.SelectPrinter).ConvertOldExportFile(Path.Combine(AppConfig.ApplicationRootPath, "xml", "ConvertTable.xm_"), FileName,
                AppConfig.BASICData.encodeType == BasicEncodeType.BEP, AppConfig.WLANAuthList);
            // An empty path means the conversion failed; nothing is imported.
            if (TempFile == "")
            {
                MessageBox.Show(AppConfig.GetDispMessage("ParameterFileErrorMessage"), AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            bool fResult = ParameterView.ImportParameterFile(TempFile);
            // The temporary file is deleted whether the import succeeded or not.
            File.Delete(TempFile);
            return fResult;
        }

        /// <summary>
        /// エクスポート：全パラメータビューをパラメータファイルに書き出す
        /// </summary>
        private void FileExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog fd = new SaveFileDialog();
            fd.CheckPathExists = true;
            fd.Filter = AppConfig.GetFileFilter("ParameterFile");
            if (fd.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            // ExportParameterFile reports failure by returning false; only the message box
            // follows.
            if (!ParameterView.ExportParameterFile(fd.FileName))
            {
                MessageBox.Show(AppConfig.GetDispMessage("FileWriteErrorMessage"), AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void FileExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 全選択：全パラメータビューのグループをチェック
        /// </summary>
        private void EditAllSelect_Click(object sender, EventArgs e)
        {
            ChangeParameterGroup(null, true);
        }

        private void EditAllCancel_Click(object sender, EventArgs e)
        {
            ChangeParameterGroup(null, false);
        }

        /// <summary>
        /// タブ選択：表示中のパラメータビューのグループをチェック
        /// </summary>
        private void EditTabSelect_Click(object sender, EventArgs e)
        {
            ChangeParameterGroup(GetViewData(), true);
        }

        private void EditTabCancel_Click(object sender, EventArgs e)
        {
            ChangeParameterGroup(GetViewData(), false);
        }

        /// <summary>
        /// パラメータビューのグループチェックの一括変更（View==nullなら全パラメータビュー）
        /// </summary>
        private void ChangeParameterGroup(ViewData View, bool fCheck)
        {
            foreach (ViewData Data in AppConfig.ViewList)
            {
                // Non-parameter views are never changed: a View that is not a parameter view
                // changes nothing at all.
                if ((View == null || Data == View) && IsParameterView(Data))
                {
                    ViewPanelCtrl.ChangeAllItemStat(Data, fCheck);
                }
            }
            // The set button follows the new check state right away.
            ViewPanelCtrl.ParameterSetButtonEnable(ViewPanelCtrl.ParameterCheckON());
        }

        /// <summary>
        /// 全クリア：全パラメータビューの値を初期値に戻す
        /// </summary>
        private void ViewAllClear_Click(object sender, EventArgs e)
        {
            foreach (ViewData Data in AppConfig.ViewList)
            {
                if (IsParameterView(Data))
                {
                    ViewPanelCtrl.SetDefaultViewAllItem(Data);
                }
            }
        }

        /// <summary>
        /// タブクリア：表示中のパラメータビューの値を初期値に戻す
        /// </summary>
        private void ViewTabClear_Click(object sender, EventArgs e)
        {
            ViewData Data = GetViewData();
            // Does nothing when no page is shown or the shown view is not a parameter view.
            if (Data != null && IsParameterView(Data))
            {
                ViewPanelCtrl.SetDefaultViewAllItem(Data);
            }
        }

        /// <summary>
        /// カスタマイズファイルのインポート：zipのファイルをカスタマイズフォルダに展開して再読込
        /// </summary>
        private void CustomImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog Dlg = new OpenFileDialog();
            Dlg.Filter = AppConfig.GetFileFilter("CustomFile");
            if (Dlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            // On failure the definition is not reloaded, so the screen stays as it was.
            if (!new ZipCtrl().ImportCustomFile(Dlg.FileName))
            {
                MessageBox.Show(AppConfig.GetDispMessage("FileOpenErrorMessage"), AppConfig.AppInfo.AppTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Rebuilds the whole screen with the same printer and language so the imported files
            // take effect.
            ReloadDefinition();
        }

        /// <summary>
        /// カスタマイズファイルのエクスポート：カスタマイズフォルダの定義ファイル・メッセージファイルをzipに
        /// </summary>
        private void CustomExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog Dlg = new SaveFileDialog();
            Dlg.Filter = AppConfig.GetFileFilter("CustomFile");
            if (Dlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            if (!new ZipCtrl().ExportCustomFile(Dlg.FileName))
            {
                MessageBox.Show(AppConfig.GetDispMessage("FileWriteErrorMessage"), AppConfig.AppInfo.AppTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// カスタマイズの初期化：カスタマイズフォルダの定義ファイル・メッセージファイル（エクスポートの
        /// 対象と同じ *.xm_ / *.jso_）を削除し、工場出荷時のファイルで再読込
        /// </summary>
        private void CustomInitialize_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(AppConfig.GetDispMessage("CustomInitializeMessage"), AppConfig.AppInfo.AppTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            string Folder = AppConfig.GetCustomFolder();
            // Only files directly in the folder with the two extensions, in any letter case, are
            // deleted; subfolders and other files stay.
            if (Directory.Exists(Folder))
            {
                foreach (string File in Directory.GetFiles(Folder))
                {
                    string Extension = Path.GetExtension(File).ToLower();
                    if (Extension == ".xm_" || Extension == ".jso_")
                    {
                        System.IO.File.Delete(File);
                    }
                }
            }
            ReloadDefinition();
        }

        /// <summary>
        /// ヘルプ：選択中の言語のヘルプファイル（ツールのフォルダ）
        /// </summary>
        private void HelpContents_Click(object sender, EventArgs e)
        {
            // The help file is looked up by the selected language ID; no matching language or an
            // empty Help entry shows nothing.
            Language Lang = AppConfig.LanguageList.Find(delegate(Language l) { return l.LanguageID == AppConfig.SelectLanguage; });
            if (Lang == null || Lang.Help == "")
            {
                return;
            }
            Help.ShowHelp(this, Path.Combine(AppConfig.ApplicationRootPath, Lang.Help));
        }

        /// <summary>
        /// バージョン情報
        /// </summary>
        private void HelpAbout_Click(object sender, EventArgs e)
        {
            using (AboutDlg Dlg = new AboutDlg(AppConfig.AppInfo))
            {
                Dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// 定義ファイル・メッセージの再読込と画面の再構築（カスタマイズのインポート・初期化の後）
        /// </summary>
        private void ReloadDefinition()
        {
            ChangeDefinition(AppConfig.SelectPrinter, AppConfig.SelectLanguage);
        }

        /// <summary>
        /// エキスパートモードの切り替えキー：Ctrl+Shift+1 (fExtendMode)、Ctrl+Shift+2 (fExtendMode2)、
        /// Ctrl+Shift+3 (fExtendMode3)
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The three combinations are consumed only once the screen is built; otherwise, and
            // for every other key, normal processing runs.
            if (fViewCreated)
            {
                switch (keyData)
                {
                    case Keys.Control | Keys.Shift | Keys.D1:
                        SwitchExtendedMode(1);
                        return true;
                    case Keys.Control | Keys.Shift | Keys.D2:
                        SwitchExtendedMode(2);
                        return true;
                    case Keys.Control | Keys.Shift | Keys.D3:
                        SwitchExtendedMode(3);
                        return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// エキスパートモードの切り替え。オンにするときは保存データのパスワードを確認し、全ビューに
        /// ChangeExtendedMode(2/3)を適用する。オフにするときは全ビューの状態を起動時と同じく設定し直し、
        /// オンのまま残るモードを再び適用する。
        /// </summary>
        /// <param name="Mode">1: fExtendMode, 2: fExtendMode2, 3: fExtendMode3</param>
        private void SwitchExtendedMode(int Mode)
        {
            // fOn is the opposite of the chosen mode's current flag, so the same key turns the
            // mode on or off.
            bool fOn = !((Mode == 1) ? AppConfig.fExtendMode : (Mode == 2) ? AppConfig.fExtendMode2 : AppConfig.fExtendMode3);
            // Only switching on asks for the password; cancelling leaves every flag and view as it
            // was.
            if (fOn)
            {
                using (PasswordDlg Dlg = new PasswordDlg(this, Password))
                {
                    if (Dlg.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                }
            }
            switch (Mode)
            {
                case 1:
                    AppConfig.fExtendMode = fOn;
                    break;
                case 2:
                    AppConfig.fExtendMode2 = fOn;
                    break;
                default:
                    AppConfig.fExtendMode3 = fOn;
                    break;
            }
            // Example: turning mode 2 off while 1 and 3 are on resets each view, then applies
            // ChangeExtendedMode and ChangeExtendedMode3 again; turning mode 1 on applies only
            // ChangeExtendedMode on top of the current state.
            foreach (ViewData View in AppConfig.ViewList)
            {
                if (!fOn)
                {
                    // Hides the items of the modes that are off, unlocks by the remaining flags.
                    ViewPanelCtrl.ChangeAllItemStat(View, !IsParameterView(View));
                }
                if (AppConfig.fExtendMode && (Mode == 1 || !fOn))
                {
                    ViewPanelCtrl.ChangeExtendedMode(View);
                }
                if (AppConfig.fExtendMode2 && (Mode == 2 || !fOn))
                {
                    ViewPanelCtrl.ChangeExtendedMode2(View);
                }
                if (AppConfig.fExtendMode3 && (Mode == 3 || !fOn))
                {
                    ViewPanelCtrl.ChangeExtendedMode3(View);
                }
            }
            // Both buttons are recomputed because the reset and the mode changes alter which items
            // are checked and enabled.
            ViewPanelCtrl.ParameterGetButtonEnable(AppConfig.EnableInterfaceCount() > 0);
            ViewPanelCtrl.ParameterSetButtonEnable(ViewPanelCtrl.ParameterCheckON());
        }

        /// <summary>
        /// オプション設定（言語が変わったらその言語の定義で画面を作り直す）
        /// </summary>
        private void OptionButton_Click(object sender, EventArgs e)
        {
            using (OptionDlg Dlg = new OptionDlg(AppConfig))
            {
                // Only a changed language rebuilds the screen; other option changes cause no
                // rebuild here.
                if (Dlg.ShowDialog(this) == DialogResult.OK && Dlg.SelectLanguage != AppConfig.SelectLanguage)
                {
                    ChangeDefinition(AppConfig.SelectPrinter, Dlg.SelectLanguage);
                }
            }
        }
        #endregion

        #region 通信処理
        /// <summary>
        /// 通信処理の開始：確認メッセージ、通信中ダイアログの表示、チェックされたインターフェイス
        /// ごとのワーカースレッド起動（同時数はOption.NumConCurrent、複数台通信オフなら1台ずつ）
        /// </summary>
        /// <param name="proc">処理番号</param>
        /// <param name="message">確認メッセージID（nullなら確認しない）</param>
        public void StartCommControlThread(ProccessNumber proc, string message)
        {
            // An unknown process, or an OTF process on a model without OTFView, returns here
            // before any question is asked.
            ParameterizedThreadStart ThreadProc = GetCommThreadProc(proc);
            if (ThreadProc == null)
            {
                return;
            }
            if (message != null)
            {
                if (MessageBox.Show(AppConfig.GetDispMessage(message), AppConfig.AppInfo.AppTitle,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
            }
            // Only checked interfaces take part; with none checked, no dialog is shown.
            List<InterfaceData> CommList = AppConfig.IFList.FindAll(delegate(InterfaceData Data) { return Data.fCheck; });
            if (CommList.Count == 0)
            {
                return;
            }

            // The dialog is created before the control thread starts because that thread reads
            // CommDlg.fCancel and calls EndCommunication on it.
            CommDlg = new CommDlg(this, CommList.Count);
            // Reset before the thread starts, so no set state from an earlier run lets the thread
            // pass early.
            CommDlgActiveEvent.Reset();
            CommDlg.Shown += new EventHandler(CommDlg_Shown);

            Thread Control = new Thread(new ParameterizedThreadStart(CommControlThread));
            Control.IsBackground = true;
            // The worker method and the interface list travel as one object array, unpacked in
            // CommControlThread in the same order.
            Control.Start(new object[] { ThreadProc, CommList });

            // ShowDialog blocks this UI thread until the dialog closes; its Shown event releases
            // the waiting threads.
            CommDlg.ShowDialog(this);
            CommDlg.Dispose();
            DispHeader();
        }

        /// <summary>
        /// ワーカースレッドの先頭で呼ぶ：通信中ダイアログが表示されるまで待つ
        /// </summary>
        public void WaitCommDlgActive()
        {
            // Blocks until CommDlg_Shown; the event then stays set for the rest of the run, so
            // every worker passes.
            CommDlgActiveEvent.WaitOne();
        }

        private void CommDlg_Shown(object sender, EventArgs e)
        {
            CommDlgActiveEvent.Set();
        }

        /// <summary>
        /// ワーカースレッドの起動と終了待ち（全て終わったらダイアログに通知）
        /// </summary>
        private void CommControlThread(object Data)
        {
            ParameterizedThreadStart ThreadProc = (ParameterizedThreadStart)((object[])Data)[0];
            List<InterfaceData> CommList = (List<InterfaceData>)((object[])Data)[1];
            // Without multi-communication one interface runs at a time; otherwise NumConCurrent at
            // once, but at least 1: NumConCurrent 0 gives 1, and 3 gives 3.
            int MaxCount = AppConfig.Option.fMultiCommunication ? Math.Max(1, AppConfig.Option.NumConCurrent) : 1;
            List<Thread> Running = new List<Thread>();

            foreach (InterfaceData IFData in CommList)
            {
                // When all slots are busy, finished threads are dropped and the loop polls every
                // 100 ms until one frees.
                while (Running.Count >= MaxCount)
                {
                    Running.RemoveAll(delegate(Thread t) { return !t.IsAlive; });
                    if (Running.Count >= MaxCount)
                    {
                        Thread.Sleep(100);
                    }
                }
                // Cancel is checked only before the next worker starts; workers already running
                // are not stopped but are joined below.
                if (CommDlg.fCancel)
                {
                    break;
                }
                Thread Worker = new Thread(ThreadProc);
                Worker.IsBackground = true;
                Worker.Start(IFData);
                Running.Add(Worker);
            }
            // Waits for every started worker, so EndCommunication is reported only after all have
            // returned.
            foreach (Thread Worker in Running)
            {
                Worker.Join();
            }
            // A worker that ended before waiting must not report before the dialog exists.
            CommDlgActiveEvent.WaitOne();
            CommDlg.EndCommunication();
        }

        /// <summary>
        /// 処理番号ごとのワーカースレッド
        /// </summary>
        private ParameterizedThreadStart GetCommThreadProc(ProccessNumber proc)
        {
            // Each returned method runs on its own thread and receives one InterfaceData as its
            // object argument.
            switch (proc)
            {
                // メンテナンス
                case ProccessNumber.GET_MAINTENANCE_INFO:
                    return new ParameterizedThreadStart(MainteView.GetMaintenanceThread);
                case ProccessNumber.GET_MAINTENANCE_INFO_EP:
                    return new ParameterizedThreadStart(MainteView.GetMaintenanceEPThread);
                case ProccessNumber.MEMORY_ALOCKETE:
                    return new ParameterizedThreadStart(MainteView.MemoryAllocateThread);
                case ProccessNumber.MEMORY_FORMAT:
                    return new ParameterizedThreadStart(MainteView.MemoryFormatThread);
                case ProccessNumber.CLEAR_COUNTER:
                    return new ParameterizedThreadStart(MainteView.MaintenanceClearThread);
                case ProccessNumber.CLEAR_PARAMETER:
                    return new ParameterizedThreadStart(MainteView.ParameterClearThread);
                case ProccessNumber.HEAD_CHECK:
                    return new ParameterizedThreadStart(MainteView.HeadCheckThread);
                case ProccessNumber.PRINTER_RESET:
                    return new ParameterizedThreadStart(MainteView.PrinterResetThread);
                case ProccessNumber.COMMAND_MODE_CHANGE:
                    return new ParameterizedThreadStart(MainteView.ChangeCommandModeThread);
                case ProccessNumber.GET_LOG:
                    return new ParameterizedThreadStart(MainteView.GetLogThread);
                case ProccessNumber.FACTORY_RESET:
                    return new ParameterizedThreadStart(MainteView.FactoryResetThread);

                // パラメータ
                case ProccessNumber.GET_PARAMETER:
                    return new ParameterizedThreadStart(ParameterView.GetParameterThread);
                case ProccessNumber.SET_PARAMETER:
                    return new ParameterizedThreadStart(ParameterView.SetParameterThread);

                // ダウンロード
                case ProccessNumber.FIRMWAER_DOWNLOAD:
                    return new ParameterizedThreadStart(FirmDLView.DownloadThread);
                case ProccessNumber.BASIC_DOWNLOAD:
                    return new ParameterizedThreadStart(BasicDLView.DownloadThread);
                case ProccessNumber.ZMODE_DOWNLOAD:
                    return new ParameterizedThreadStart(ZModeDLView.DownloadThread);
                // The D-mode initial data goes through the same parameter download
                // (ZModeDownloadView.DownloadType.DModeInitial).
                case ProccessNumber.ZMODE_PARAM_DOWNLOAD:
                case ProccessNumber.DMODE_PARAM_DOWNLOAD:
                    return new ParameterizedThreadStart(ZModeDLView.DownloadParamThread);

                // Zモード パラメータ取得
                case ProccessNumber.ZMODE_GET_PARAMETER:
                    return new ParameterizedThreadStart(ZModeParamView.GetZModeParameterThread);
                case ProccessNumber.ZMODE_GET_DEFAULT_PARAMETER:
                    return new ParameterizedThreadStart(ZModeParamView.GetZModeDefaultParameterThread);
                case ProccessNumber.DMODE_GET_PARAMETER:
                    return new ParameterizedThreadStart(DModeParamView.GetDModeParameterThread);

                // エミュレーションパラメータ転送（EmulationView.ProcessTypeで種別を判定）
                // ZMODE_DOWNLOAD_NEW is the "ZModeDefaultDownloadNew" button, whose data
                // EmulationView prepares like the other new-style downloads.
                case ProccessNumber.SMODE_PARAM_DOWNLOAD:
                case ProccessNumber.ZMODE_PARAM_DOWNLOAD_NEW:
                case ProccessNumber.ZMODE_DOWNLOAD_NEW:
                case ProccessNumber.DMODE_PARAM_DOWNLOAD_NEW:
                case ProccessNumber.EMODE_PARAM_DOWNLOAD_NEW:
                case ProccessNumber.IMODE_PARAM_DOWNLOAD_NEW:
                    return new ParameterizedThreadStart(SModeParamView.DownloadThread);
                case ProccessNumber.SMODE_GET_PARAMETER:
                case ProccessNumber.ZMODE_GET_PARAMETER_NEW:
                case ProccessNumber.DMODE_GET_PARAMETER_NEW:
                case ProccessNumber.EMODE_GET_PARAMETER_NEW:
                case ProccessNumber.IMODE_GET_PARAMETER_NEW:
                    return new ParameterizedThreadStart(SModeParamView.GetParamThread);

                // エミュレーション開始／終了（ToolTTFView.NewEmulation／EmulationModeで指定）
                case ProccessNumber.EMULATION_ON:
                    return new ParameterizedThreadStart(ToolTTFView.EmulationOnThread);
                case ProccessNumber.EMULATION_OFF:
                    return new ParameterizedThreadStart(ToolTTFView.EmulationOffThread);

                // テスト印字・ファイル送信・OTF
                case ProccessNumber.TEST_PRINT:
                    return new ParameterizedThreadStart(TestPrintView.TestPrintThread);
                case ProccessNumber.FILE_SEND:
                    return new ParameterizedThreadStart(ToolTTFView.FileSendThread);
                case ProccessNumber.GET_OTF_INFO:
                    // Without an OTF view there is no worker, and StartCommControlThread returns
                    // without showing anything.
                    return (OTFView != null) ? new ParameterizedThreadStart(OTFView.GetOTFInfoThread) : null;
                case ProccessNumber.OTF_DOWNLOAD:
                    return (OTFView != null) ? new ParameterizedThreadStart(OTFView.OTFDownloadThread) : null;

                default:
                    // Any process number not listed starts nothing.
                    return null;
            }
        }
        #endregion

        #region 保存データ
        /// <summary>
        /// 保存データの書き込み（UserSaveData.LoadUserSaveDataが読むファイル）
        /// </summary>
        private void SaveUserData()
        {
            // Built fresh from the current state; of the start-up save data only the password and
            // import file are carried over, through the fields.
            UserDataXML Data = new UserDataXML();

            XML_Editor.HeaderElement Header = new XML_Editor.HeaderElement();
            Header.CaptionTitle = AppConfig.AppInfo.AppTitle;
            Header.AboutTitle = AppConfig.AppInfo.AboutTitle;
            Header.AppVersion = AppConfig.AppInfo.AppVersion;
            Header.XmlVersion = AppConfig.AppInfo.XmlVersion;
            Header.SaveDateTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            Header.OSName = Environment.OSVersion.Platform.ToString();
            Header.OSVersion = Environment.OSVersion.Version.ToString();
            Header.OSLanguage = CultureInfo.CurrentUICulture.Name;
            Header.PrinterModel = GetSelectModelName();
            Header.PrinterName = AppConfig.SelectPrinter;
            Header.ToolLanguage = AppConfig.SelectLanguage;
            Data.Header = Header;

            UserLocation Location = new UserLocation();
            // When maximized, RestoreBounds gives the normal-state bounds so the next start has a
            // usable normal size; a minimized window is saved as normal.
            Rectangle Bounds = (this.WindowState == FormWindowState.Normal) ? this.Bounds : this.RestoreBounds;
            Location.WindowLocation = Bounds.Location;
            Location.WindowSize = Bounds.Size;
            Location.WindowStat = (this.WindowState == FormWindowState.Minimized) ? FormWindowState.Normal : this.WindowState;
            // Widths come from the live list views when present, else from the configured columns,
            // matching what SetColumnWidth reads back at start.
            Location.IntrefaceColumn = GetColumnWidth("InterfaceList", AppConfig.InterfaceColumnList);
            Location.FirmwareDLColumn = GetColumnWidth("DownloadFileList", AppConfig.FirmData.ColumnList);
            Location.HtmlRomColumn = GetColumnWidth("HtmlFileList", AppConfig.HtmlRomColumnList);
            Data.Location = Location;

            Data.InterfaceList = new List<InterfaceItem>();
            foreach (InterfaceData IFData in AppConfig.IFList)
            {
                Data.InterfaceList.Add(IFData.SetInterfaceItem());
            }

            OptionSetting Option = AppConfig.Option;
            OptionData OptionData = new OptionData();
            OptionData.Multi = Option.fMultiCommunication ? "ON" : "OFF";
            OptionData.Count = Option.NumConCurrent;
            OptionData.Startup = Option.fGetParamStartup ? "ON" : "OFF";
            OptionData.DNS = Option.DefaultDnsName;
            OptionData.ControlCode = new ControlElement();
            // ControlCode is read at indexes 0 to 2, so it must hold at least three entries.
            OptionData.ControlCode.Code1 = Option.ControlCode[0];
            OptionData.ControlCode.Code2 = Option.ControlCode[1];
            OptionData.ControlCode.Code3 = Option.ControlCode[2];
            OptionData.ControlCode.SelectControl = Option.ControlCodeType;
            OptionData.fChangeModel = Option.fChangeModel;
            Data.Option = OptionData;

            // LoadUserSaveData decrypts any password that is not "", so none is written as "".
            Data.Password = (Password == "") ? "" : Utility.EncryptString(Password);
            Data.ImportFile = ImportFile;

            try
            {
                // The file goes into a fixed tool folder under the shared Documents folder and is
                // named after AboutTitle; CreateDirectory does nothing when the folder exists.
                string sFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                sFilePath += @"\TOSHIBA TEC\BCP Setting Tool\";
                Directory.CreateDirectory(sFilePath);
                string DataFile = sFilePath + AppConfig.AppInfo.AboutTitle + " Save Data.xml";
                XmlSerializer Serializer = new XmlSerializer(typeof(UserDataXML));
                // Overwrites any earlier file, in UTF-8 without a byte order mark.
                using (StreamWriter sw = new StreamWriter(DataFile, false, new UTF8Encoding(false)))
                {
                    Serializer.Serialize(sw, Data);
                }
            }
            catch (Exception)
            {
                // The tool closes anyway; the previous save data stays as it was.
            }
        }

        /// <summary>
        /// 選択中のプリンタを含むモデル名
        /// </summary>
        private string GetSelectModelName()
        {
            // The first model listing the selected printer wins; with none, the model name is
            // empty.
            foreach (ModelData Model in AppConfig.ModelList)
            {
                foreach (PrinterData Printer in Model.PrinterList)
                {
                    if (Printer.Name == AppConfig.SelectPrinter)
                    {
                        return Model.Name;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// 指定DataTypeのリストビューのカラム幅（リストビューが無ければ設定値）
        /// </summary>
        private List<int> GetColumnWidth(string DataType, List<ListViewColumnData> ColumnList)
        {
            // The first ListView item with that DataType and a created control decides; its
            // current widths are returned even when their count differs from ColumnList.
            List<int> WidthList = new List<int>();
            foreach (ViewData View in AppConfig.ViewList)
            {
                foreach (ItemData Item in View.ItemList)
                {
                    if (Item.Type == "ListView" && Item.DataType == DataType && Item.ItemControl != null)
                    {
                        foreach (ColumnHeader Column in ((ListView)Item.ItemControl).Columns)
                        {
                            WidthList.Add(Column.Width);
                        }
                        return WidthList;
                    }
                }
            }
            // With no such list view the configured widths are returned, so the saved data keeps
            // the values read at start.
            foreach (ListViewColumnData Column in ColumnList)
            {
                WidthList.Add(Column.iWidth);
            }
            return WidthList;
        }
        #endregion

        #region コントロール生成
        /// <summary>
        /// Only creates and docks the fixed frame controls; menu items, header content, side-bar
        /// buttons and tabs are added later by CreateMainView.
        /// </summary>
        private void InitializeComponent()
        {
            this.MenuBar = new System.Windows.Forms.MenuStrip();
            this.HeaderPanel = new System.Windows.Forms.Panel();
            this.PrinterNameLabel = new System.Windows.Forms.Label();
            this.InterfaceLabel = new System.Windows.Forms.Label();
            this.OptionButton = new System.Windows.Forms.Button();
            this.SideBarPanel = new System.Windows.Forms.Panel();
            this.SideBarTitle = new System.Windows.Forms.Label();
            this.ViewAreaPanel = new System.Windows.Forms.Panel();
            this.HeaderPanel.SuspendLayout();
            this.SideBarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MenuBar
            // 
            this.MenuBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.MenuBar.Name = "MenuBar";
            this.MenuBar.TabIndex = 0;
            // 
            // HeaderPanel
            // 
            this.HeaderPanel.Controls.Add(this.PrinterNameLabel);
            this.HeaderPanel.Controls.Add(this.InterfaceLabel);
            this.HeaderPanel.Controls.Add(this.OptionButton);
            this.HeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.HeaderPanel.Name = "HeaderPanel";
            this.HeaderPanel.Size = new System.Drawing.Size(1000, 44);
            this.HeaderPanel.TabIndex = 1;
            // 
            // PrinterNameLabel
            // 
            this.PrinterNameLabel.AutoSize = true;
            this.PrinterNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.PrinterNameLabel.Location = new System.Drawing.Point(12, 12);
            this.PrinterNameLabel.Name = "PrinterNameLabel";
            // 
            // InterfaceLabel
            // 
            this.InterfaceLabel.AutoSize = true;
            this.InterfaceLabel.BackColor = System.Drawing.Color.Transparent;
            this.InterfaceLabel.Location = new System.Drawing.Point(260, 16);
            this.InterfaceLabel.Name = "InterfaceLabel";
            // 
            // OptionButton
            // 
            this.OptionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.OptionButton.Location = new System.Drawing.Point(880, 8);
            this.OptionButton.Name = "OptionButton";
            this.OptionButton.Size = new System.Drawing.Size(110, 28);
            this.OptionButton.TabIndex = 2;
            this.OptionButton.UseVisualStyleBackColor = true;
            this.OptionButton.Click += new System.EventHandler(this.OptionButton_Click);
            // 
            // SideBarPanel
            // 
            this.SideBarPanel.Controls.Add(this.SideBarTitle);
            this.SideBarPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.SideBarPanel.Name = "SideBarPanel";
            this.SideBarPanel.Size = new System.Drawing.Size(160, 600);
            this.SideBarPanel.TabIndex = 3;
            this.SideBarPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.SideBarPanel_Paint);
            // 
            // SideBarTitle
            // 
            this.SideBarTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.SideBarTitle.Name = "SideBarTitle";
            this.SideBarTitle.Size = new System.Drawing.Size(160, 28);
            this.SideBarTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ViewAreaPanel
            // 
            this.ViewAreaPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ViewAreaPanel.Name = "ViewAreaPanel";
            this.ViewAreaPanel.TabIndex = 4;
            // 
            // Form1
            // The fill panel is added first: docking goes from the last added control to the
            // first, so the menu bar, then the header, then the side bar take their edges.
            // 
            this.ClientSize = new System.Drawing.Size(1000, 720);
            this.Controls.Add(this.ViewAreaPanel);
            this.Controls.Add(this.SideBarPanel);
            this.Controls.Add(this.HeaderPanel);
            this.Controls.Add(this.MenuBar);
            this.MainMenuStrip = this.MenuBar;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.HeaderPanel.ResumeLayout(false);
            this.HeaderPanel.PerformLayout();
            this.SideBarPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
