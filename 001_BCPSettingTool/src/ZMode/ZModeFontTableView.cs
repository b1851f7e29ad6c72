/*
 * Binds a set of WinForms controls, looked up by title from a ViewData, to a ZModeFontConvert that
 * holds the font table. The table is shown in a ListView and the user edits it through Add,
 * Modify, Delete, Regist and Cancel buttons. InitializeZModeDefaultView must run before the other
 * methods, because it resolves every control and wires the events. Add or Modify sets ActionFlag
 * and ZFontParam and switches to edit mode. Regist copies the control values into ZFontParam,
 * hands it to the converter and rebuilds the list. The TPCL type combo box decides which code list
 * fills the code combo box and which numeric fields are shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace BCP_Setting_Tool.ZMode
{
    public class ZModeFontTableView
    {
        /// <summary>
        /// Every list, edit, import and export call goes through this object; InitAllControls
        /// replaces it, which discards the current table.
        /// </summary>
        private ZModeFontConvert ZFontCnv;

        /// <summary>Control</summary>
        ListView listView;
        /// <summary>
        /// These control fields stay null until InitializeZModeDefaultView fetches them from
        /// viewData, so no other method may run before that call.
        /// </summary>
        Button btnAdd;
        Button btnModify;
        Button btnDelete;
        Button btnRegist;
        Button btnCancel;
        ComboBox cmbZPLType;
        NumericUpDown numZPLMinW;
        NumericUpDown numZPLMinH;
        ComboBox cmbTPCLType;
        ComboBox cmbTPCLCode;
        NumericUpDown numTPCLBMPAdjustW;
        NumericUpDown numTPCLBMPCapitalH;
        NumericUpDown numTPCLBMPDescender;
        NumericUpDown numTPCLTrueTypeAdjustW;
        NumericUpDown numTPCLTrueTypeCapitalH;
        NumericUpDown numTPCLTrueTypeDescender;
        NumericUpDown numTPCLAdjustH;
        Label lblTPCLAdjustH;
        NumericUpDown numTPCLCharSpace;
        ComboBox cmbTPCLDrive;
        TextBox txtZPLCode;
        TextBox txtZPLName;

        /// <summary>
        /// Records which button opened edit mode, so that btnRegist_Click knows whether to call Add
        /// or Modify on the converter.
        /// </summary>
        private enum Action
        {
            None,
            Add,
            Modify,
            Remove,
        }

        /// <summary>
        /// Set by the Add, Modify and Delete handlers, and reset to None after Regist or Cancel.
        /// </summary>
        private Action ActionFlag { get; set; }

        private ViewData viewData { get; set; }

        /// <summary>
        /// The row being edited. On Add it is a fresh object; on Modify it is whatever GetFontParam
        /// returns for the selected row, and that same object is then passed to Modify.
        /// </summary>
        ZModeFontConvertParam ZFontParam = new ZModeFontConvertParam();

        /// <summary>
        /// Sources for the cmbTPCLCode items, one list per TPCL type; AddNewTPCLFontCode appends
        /// codes the user typed that were not yet listed.
        /// </summary>
        List<string> TPCLBitmapFontList = new List<string>();
        List<string> TPCLGaijiFontList = new List<string>();
        List<string> TPCLOutlineFontList = new List<string>();
        List<string> TPCLTrueTypeFontList = new List<string>();

        /// <summary>
        /// The lists are filled with AddRange into this class's own List objects, so later
        /// additions do not change the appConfig lists; the controls are not bound yet.
        /// </summary>
        public ZModeFontTableView(ApplicationConfiguration appConfig, ViewData _ViewData)
        {
            ZFontCnv = new ZModeFontConvert(appConfig.ZModeFont.defaultFontList, appConfig.ZModeFont.changeFontList, 30);
            viewData = _ViewData;
            TPCLBitmapFontList.AddRange(appConfig.ZModeFont.TPCLBitmapFontList);
            TPCLGaijiFontList.AddRange(appConfig.ZModeFont.TPCLGaijiFontList);
            TPCLOutlineFontList.AddRange(appConfig.ZModeFont.TPCLOutlineFontList);
            TPCLTrueTypeFontList.AddRange(appConfig.ZModeFont.TPCLTrueTypeFontList);
        }

        public void InitializeZModeDefaultView()
        {
            // Each lookup relies on an item with that title existing; the as-cast gives null if
            // the control has another type.
            listView = viewData.GetItemDataByTitle("ZModeFontList").ItemControl as ListView;
            btnAdd = viewData.GetItemDataByTitle("ZModeFontAdd").ItemControl as Button;
            btnModify = viewData.GetItemDataByTitle("ZModeFontModify").ItemControl as Button;
            btnDelete = viewData.GetItemDataByTitle("ZModeFontDelete").ItemControl as Button;
            btnRegist = viewData.GetItemDataByTitle("ZModeFontRegist").ItemControl as Button;
            btnCancel = viewData.GetItemDataByTitle("ZModeFontCancel").ItemControl as Button;
            txtZPLCode = viewData.GetItemDataByTitle("ZFontCode").ItemControl as TextBox;
            txtZPLName = viewData.GetItemDataByTitle("ZFontName").ItemControl as TextBox;
            cmbZPLType = viewData.GetItemDataByTitle("ZFontType").ItemControl as ComboBox;
            numZPLMinW = viewData.GetItemDataByTitle("ZFontMinWidth").ItemControl as NumericUpDown;
            numZPLMinH = viewData.GetItemDataByTitle("ZFontMinHeight").ItemControl as NumericUpDown;
            cmbTPCLType = viewData.GetItemDataByTitle("TPCLFontType").ItemControl as ComboBox;
            cmbTPCLCode = viewData.GetItemDataByTitle("TPCLFontCode").ItemControl as ComboBox;
            numTPCLBMPAdjustW = viewData.GetItemDataByTitle("TPCLBMPAdjustWidth").ItemControl as NumericUpDown;
            numTPCLBMPCapitalH = viewData.GetItemDataByTitle("TPCLBMPCapHeight").ItemControl as NumericUpDown;
            numTPCLBMPDescender = viewData.GetItemDataByTitle("TPCLBMPDecender").ItemControl as NumericUpDown;
            numTPCLTrueTypeAdjustW = viewData.GetItemDataByTitle("TPCLTrueTypeAdjustWidth").ItemControl as NumericUpDown;
            numTPCLTrueTypeCapitalH = viewData.GetItemDataByTitle("TPCLTrueTypeCapHeight").ItemControl as NumericUpDown;
            numTPCLTrueTypeDescender = viewData.GetItemDataByTitle("TPCLTrueTypeDecender").ItemControl as NumericUpDown;
            numTPCLAdjustH = viewData.GetItemDataByTitle("TPCLTrueTypeAdjustHeight").ItemControl as NumericUpDown;
            // The label comes from the same item as numTPCLAdjustH, so EnableParameterControl can
            // hide both together.
            lblTPCLAdjustH = viewData.GetItemDataByTitle("TPCLTrueTypeAdjustHeight").ItemLabel;
            numTPCLCharSpace = viewData.GetItemDataByTitle("ZFontCharacterSpace").ItemControl as NumericUpDown;
            cmbTPCLDrive = viewData.GetItemDataByTitle("TPCLFontDrive").ItemControl as ComboBox;

            // ControlDataToParam never writes ZPLFontCode, so the code box is only a display of
            // the selected row's code.
            txtZPLCode.ReadOnly = true;
            // Event
            listView.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
            btnAdd.Click += new EventHandler(btnAdd_Click);
            btnModify.Click += new EventHandler(btnModify_Click);
            btnDelete.Click += new EventHandler(btnDelete_Click);
            btnRegist.Click += new EventHandler(btnRegist_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            cmbTPCLType.SelectedIndexChanged += new EventHandler(cmbTPCLType_SelectedIndexChanged);
            // Calling the handler directly fills cmbTPCLCode for the current type before any user
            // change. cmbTPCLType must already have a selected item, because the handler calls
            // SelectedItem.ToString().
            cmbTPCLType_SelectedIndexChanged(cmbTPCLType, new EventArgs());
            numTPCLTrueTypeCapitalH.ValueChanged += new EventHandler(changeTTCapH);
            // The list is filled first and the view then drops to normal mode, which disables the
            // edit fields that the handler call above enabled.
            UpdateFontListView();
            SetNormalMode();
        }

        /// <summary>
        /// Keeps the TrueType descender equal to 1000 minus the cap height; for example, a cap
        /// height of 750 gives 250. The descender box is disabled in EnableParameterControl, so
        /// this handler is how it changes while editing.
        /// </summary>
        public void changeTTCapH(object sender, EventArgs e)
        {
            numTPCLTrueTypeDescender.Value = 1000 - numTPCLTrueTypeCapitalH.Value;
        }

        /// <summary>
        /// Reloads from a new configuration: a new converter, the four code lists refilled in
        /// place, the edit fields reset, the list rebuilt and normal mode set. It needs
        /// InitializeZModeDefaultView to have bound the controls first.
        /// </summary>
        public void InitAllControls(ApplicationConfiguration appConfig)
        {
            ZFontCnv = new ZModeFontConvert(appConfig.ZModeFont.defaultFontList, appConfig.ZModeFont.changeFontList, 30);
            // FontListViewに表示するOutlineFontを切り替える
            TPCLBitmapFontList.Clear();
            TPCLBitmapFontList.AddRange(appConfig.ZModeFont.TPCLBitmapFontList);
            TPCLGaijiFontList.Clear();
            TPCLGaijiFontList.AddRange(appConfig.ZModeFont.TPCLGaijiFontList);
            TPCLOutlineFontList.Clear();
            TPCLOutlineFontList.AddRange(appConfig.ZModeFont.TPCLOutlineFontList);
            TPCLTrueTypeFontList.Clear();
            TPCLTrueTypeFontList.AddRange(appConfig.ZModeFont.TPCLTrueTypeFontList);

            InitFontEditControls();
            UpdateFontListView();
            SetNormalMode();
        }

        /// <summary>
        /// ZモードフォントテーブルコマンドデータのCreate
        /// </summary>
        /// <returns>作成されたコマンドデータを最終行までコピーした文字列</returns>
        public string CreateZModeFontTableCommand()
        {
            return ZFontCnv.Export();
        }

        /// <summary>
        /// Import完了時に、NETXconfからのデータをセットする。
        /// </summary>
        /// <param name="importData"></param>
        public void OnImport(string importData)
        {
            // Parses the text into the converter and rebuilds the list; the edit fields are left
            // as they are.
            ZFontCnv.Import(importData);
            UpdateControl();
        }

        public void OnImport(List<ZModeFontConvertParam> Convert, List<ZModeFontConvertParam> Change)
        {
            ZFontCnv.Import(Convert, Change);
            UpdateControl();
        }

        /// <summary>
        /// Modify and Delete stay disabled here; only listView_SelectedIndexChanged turns them on
        /// once a row is selected.
        /// </summary>
        private void SetNormalMode()
        {
            btnAdd.Enabled = true;
            btnModify.Enabled = false;
            btnDelete.Enabled = false;
            btnRegist.Enabled = false;
            btnCancel.Enabled = false;

            EnableParameterControl(false);
        }

        /// <summary>
        /// ListItemToControl loads the selected row into the fields. On Add, btnAdd_Click then
        /// calls InitFontEditControls, which overwrites those values with defaults.
        /// </summary>
        private void SetEditMode()
        {
            btnAdd.Enabled = false;
            btnModify.Enabled = false;
            btnDelete.Enabled = false;
            btnRegist.Enabled = true;
            btnCancel.Enabled = true;

            EnableParameterControl(true);

            ListItemToControl();
        }

        /// <summary>
        /// 描画の更新
        /// </summary>
        private void UpdateControl()
        {
            UpdateFontListView();
        }

        /// <summary>
        /// フォントリストの更新
        /// </summary>
        private void UpdateFontListView()
        {
            // Only viewData is checked here; listView must already be bound by
            // InitializeZModeDefaultView.
            if (viewData == null)
            {
                return;     // コントロール未生成
            }
            // The list is rebuilt from GetViewFontList every time. The handlers pass a ListView
            // row index straight to GetFontParam and Remove, so they rely on the row order
            // matching the converter's indexes.
            listView.Items.Clear();
            foreach (ZModeFontConvertParam param in ZFontCnv.GetViewFontList())
            {
                // The order of this array sets which column each value lands in.
                string[] item = new string[]
                {
                    param.ZPLFontCode,
                    param.ZPLFontName,
                    param.ZPLFontType,
                    param.MinimunWidth,
                    param.MinimumHeight,
                    param.TPCLFontType,
                    param.TPCLFontCode,
                    param.BMPAdjustWidth,
                    param.BMPCAPHeight,
                    param.BMPDescender,
                    param.TrueTypeCAPHeight,
                    param.TrueTypeDescender,
                    param.TrueTypeAdjustWidth,
                    param.TrueTypeAdjustHeight,
                    param.CharSpace,
                    param.TrueTypeCaraSpace,
                    param.Drive,
                };

                this.listView.Items.Add(new ListViewItem(item));
                this.listView.FullRowSelect = true;
            }
        }

        /// <summary>
        /// Copies every edit field into Param as strings; ZPLFontCode is not touched. The single
        /// character-space box feeds CharSpace for non-TrueType types and TrueTypeCaraSpace for
        /// Outline or TrueType, and the other field gets "0".
        /// </summary>
        private void ControlDataToParam(ZModeFontConvertParam Param)
        {
            Param.ZPLFontName = txtZPLName.Text;
            Param.ZPLFontType = cmbZPLType.Text;
            Param.MinimunWidth = numZPLMinW.Value.ToString();
            Param.MinimumHeight = numZPLMinH.Value.ToString();
            Param.TPCLFontType = cmbTPCLType.Text;
            // Takes the first two characters of the combo text, trims them and left-pads to width
            // 2. For example, "A1 Something" gives "A1", "B" gives "B " and "C xyz" gives "C ".
            Param.TPCLFontCode = String.Format("{0,-2}", (cmbTPCLCode.Text.Length < 2 ? cmbTPCLCode.Text.Trim() : cmbTPCLCode.Text.Substring(0, 2).Trim()));
            Param.CharSpace = IsTrueTypeFont(Param.TPCLFontType) ? "0" : numTPCLCharSpace.Value.ToString();
            Param.Drive = cmbTPCLDrive.Text;
            Param.BMPAdjustWidth = numTPCLBMPAdjustW.Value.ToString();
            Param.BMPCAPHeight = numTPCLBMPCapitalH.Value.ToString();
            Param.BMPDescender = numTPCLBMPDescender.Value.ToString();
            Param.TrueTypeAdjustWidth = numTPCLTrueTypeAdjustW.Value.ToString();
            Param.TrueTypeCAPHeight = numTPCLTrueTypeCapitalH.Value.ToString();
            Param.TrueTypeDescender = numTPCLTrueTypeDescender.Value.ToString();
            Param.TrueTypeAdjustHeight = numTPCLAdjustH.Value.ToString();
            Param.TrueTypeCaraSpace = IsTrueTypeFont(Param.TPCLFontType) ? numTPCLCharSpace.Value.ToString() : "0";
        }

        private void ListItemToControl()
        {
            // With no selection the fields keep whatever values they already held.
            if (listView.SelectedItems.Count == 0)
            {
                return;
            }
            int SelectIndex = listView.SelectedItems[0].Index;

            if (listView.SelectedItems[0].Index == -1)
            {
                return;
            }
            // Every numeric field is stored as a string and read back with Convert.ToInt32, so a
            // non-numeric value throws FormatException here.
            ZModeFontConvertParam param = ZFontCnv.GetFontParam(SelectIndex);

            txtZPLCode.Text = param.ZPLFontCode;
            txtZPLName.Text = param.ZPLFontName;
            // FindString matches a prefix, ignoring case, and returns -1 when nothing matches; a
            // SelectedIndex of -1 clears the selection.
            cmbZPLType.SelectedIndex = cmbZPLType.FindString(param.ZPLFontType);
            numZPLMinW.Value = Convert.ToInt32(param.MinimunWidth);
            numZPLMinH.Value = Convert.ToInt32(param.MinimumHeight);
            // Changing this index fires cmbTPCLType_SelectedIndexChanged, which refills
            // cmbTPCLCode and may reset the character space. That is why the code lookup and
            // numTPCLCharSpace are set after this line.
            cmbTPCLType.SelectedIndex = cmbTPCLType.FindString(param.TPCLFontType);
            // The stored code is padded to two characters, for example "B ", so the prefix match
            // picks the item whose text starts with that code.
            cmbTPCLCode.SelectedIndex = cmbTPCLCode.FindString(param.TPCLFontCode);
            numTPCLBMPAdjustW.Value = Convert.ToInt32(param.BMPAdjustWidth);
            numTPCLBMPCapitalH.Value = Convert.ToInt32(param.BMPCAPHeight);
            numTPCLBMPDescender.Value = Convert.ToInt32(param.BMPDescender);
            numTPCLTrueTypeAdjustW.Value = Convert.ToInt32(param.TrueTypeAdjustWidth);
            // This fires changeTTCapH, which recomputes the descender; the next line then sets the
            // stored descender explicitly.
            numTPCLTrueTypeCapitalH.Value = Convert.ToInt32(param.TrueTypeCAPHeight);
            numTPCLTrueTypeDescender.Value = Convert.ToInt32(param.TrueTypeDescender);
            numTPCLAdjustH.Value = Convert.ToInt32(param.TrueTypeAdjustHeight);
            numTPCLCharSpace.Value = IsTrueTypeFont(param.TPCLFontType) ? Convert.ToInt32(param.TrueTypeCaraSpace) : Convert.ToInt32(param.CharSpace);
            cmbTPCLDrive.SelectedIndex = cmbTPCLDrive.FindString(param.Drive);
        }

        /// <summary>
        /// The ListView is toggled opposite to the fields, so the selection cannot change while a
        /// row is being edited. Outline and TrueType show the TrueType fields, and every other type
        /// shows the BMP fields. The descender box ends up disabled in every case, even after being
        /// enabled above.
        /// </summary>
        private void EnableParameterControl(bool Enabled)
        {
            listView.Enabled = !Enabled;
            txtZPLCode.Enabled = Enabled;
            txtZPLName.Enabled = Enabled;
            cmbZPLType.Enabled = Enabled;
            numZPLMinW.Enabled = Enabled;
            numZPLMinH.Enabled = Enabled;
            cmbTPCLType.Enabled = Enabled;
            cmbTPCLCode.Enabled = Enabled;
            numTPCLCharSpace.Enabled = Enabled;
            cmbTPCLDrive.Enabled = Enabled;

            numTPCLBMPAdjustW.Enabled = Enabled;
            numTPCLBMPCapitalH.Enabled = Enabled;
            numTPCLBMPDescender.Enabled = Enabled;
            numTPCLAdjustH.Enabled = Enabled;
            numTPCLTrueTypeAdjustW.Enabled = Enabled;
            numTPCLTrueTypeCapitalH.Enabled = Enabled;
            numTPCLTrueTypeDescender.Enabled = Enabled;

            bool trueTypeFlag = false;
            // Needs a selected item in cmbTPCLType; a null SelectedItem would throw on ToString.
            if (cmbTPCLType.SelectedItem.ToString() == "Outline Font" || cmbTPCLType.SelectedItem.ToString() == "TrueType Font")
            {
                trueTypeFlag = true;
            }
            numTPCLBMPAdjustW.Visible = !trueTypeFlag;
            numTPCLBMPCapitalH.Visible = !trueTypeFlag;
            numTPCLBMPDescender.Visible = !trueTypeFlag;
            numTPCLTrueTypeAdjustW.Visible = trueTypeFlag;
            numTPCLTrueTypeCapitalH.Visible = trueTypeFlag;
            numTPCLTrueTypeDescender.Visible = trueTypeFlag;
            if (trueTypeFlag == false)
            {
                // For non-TrueType types the hidden descender is reset to 1000, which matches a
                // cap height of 0.
                numTPCLTrueTypeDescender.Value = 1000;     // value changeが発生
            }
            numTPCLTrueTypeDescender.Enabled = false;
            numTPCLAdjustH.Visible = trueTypeFlag;
            lblTPCLAdjustH.Visible = trueTypeFlag;
        }

        #region Button
        /// <summary>
        /// SetEditMode runs first and loads any selected row, then InitFontEditControls overwrites
        /// the fields with defaults for the new row.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            ActionFlag = Action.Add;
            ZFontParam = new ZModeFontConvertParam();
            SetEditMode();
            InitFontEditControls();
        }

        private void btnModify_Click(object sender, EventArgs e)
        {
            ActionFlag = Action.Modify;
            // This reads SelectedItems[0], so it needs a selected row; the button is only enabled
            // when listView_SelectedIndexChanged sees a selection.
            ZFontParam = ZFontCnv.GetFontParam(listView.SelectedItems[0].Index);
            SetEditMode();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            ActionFlag = Action.Remove;
            SetNormalMode();
            // The row index is read before the list is rebuilt, and the rebuild after Remove
            // re-aligns the rows with the converter.
            ZFontCnv.Remove(listView.SelectedItems[0].Index);
            UpdateFontListView();
        }

        private void btnRegist_Click(object sender, EventArgs e)
        {
            // SetNormalMode disables the fields, but their values can still be read, so
            // ControlDataToParam still copies what the user entered. Under any flag other than Add
            // or Modify, nothing is stored.
            SetNormalMode();
            ControlDataToParam(ZFontParam);
            if (ActionFlag == Action.Add)
            {
                ZFontCnv.Add(ZFontParam);
            }
            else if (ActionFlag == Action.Modify)
            {
                ZFontCnv.Modify(ZFontParam);
            }
            ActionFlag = Action.None;
            UpdateFontListView();
            // This runs after the list refresh and reads ZFontParam, so it sees the code that was
            // just registered.
            AddNewTPCLFontCode();
        }
        /// <summary>
        /// 新規でフォントパラメータを生成したとき、そのフォントコードが
        /// プルダウンの中にない場合、そのフォントコードをTPCLFontListに追加する。
        /// </summary>
        private void AddNewTPCLFontCode()
        {
            // Compares the first two characters of each item, trimmed, with the trimmed code; for
            // example, the item "A1 Something" matches the code "A1". The foreach casts each item
            // to string.
            foreach (string code in cmbTPCLCode.Items)
            {
                if ((code.Length > 2 ? code.Substring(0, 2).Trim() : code.Trim()) == ZFontParam.TPCLFontCode.Trim())
                {
                    return;     // コード存在
                }
            }

            // ここにくるのは、プルダウンに表示されていないフォントを指定した場合
            // そのフォントを指定のフォントリストに追加する
            cmbTPCLCode.Text = ZFontParam.TPCLFontCode;
            // A type outside the four known names is not stored in any list.
            switch (ZFontParam.TPCLFontType)
            {
                case "Bitmap Font":
                    TPCLBitmapFontList.Add(ZFontParam.TPCLFontCode);
                    break;
                case "GAIJI Font":
                    TPCLGaijiFontList.Add(ZFontParam.TPCLFontCode);
                    break;
                case "Outline Font":
                    TPCLOutlineFontList.Add(ZFontParam.TPCLFontCode);
                    break;
                case "TrueType Font":
                    TPCLTrueTypeFontList.Add(ZFontParam.TPCLFontCode);
                    break;
                default:
                    break;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The edited values are dropped because ControlDataToParam is not called, so
            // ZFontParam and the table stay as they were.
            ActionFlag = Action.None;
            SetNormalMode();
        }
        #endregion

        #region TreeView
        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool Enabled = listView.SelectedItems.Count != 0;
            btnModify.Enabled = Enabled;
            // Delete stays disabled for rows that the converter reports as default fonts; Modify
            // is allowed for any selected row.
            btnDelete.Enabled = Enabled ? !ZFontCnv.IsDefaultFont(ZFontCnv.GetFontParam(listView.SelectedItems[0].Index)) : false;
        }
        #endregion

        #region EditControl
        /// <summary>FontType選択時のTPCLFontCode自動切り替え</summary>
        private void cmbTPCLType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For an unknown type the code list is a single empty string, so SelectedIndex = 0
            // below still has an item. If a type's backing list is empty, no items are added and
            // setting index 0 throws ArgumentOutOfRangeException.
            string[] FontList = new string[] { "" };
            cmbTPCLCode.Items.Clear();
            cmbTPCLCode.Text = "";
            string selectItem = (sender as ComboBox).SelectedItem.ToString();
            switch (selectItem)
            {
                case "Bitmap Font":
                    FontList = TPCLBitmapFontList.ToArray();
                    break;
                case "GAIJI Font":
                    FontList = TPCLGaijiFontList.ToArray();
                    break;
                case "Outline Font":
                    FontList = TPCLOutlineFontList.ToArray();
                    break;
                case "TrueType Font":
                    FontList = TPCLTrueTypeFontList.ToArray();
                    break;
                default:
                    break;
            }
            cmbTPCLCode.Items.AddRange(FontList);
            // This runs before EnableParameterControl changes visibility, so
            // numTPCLBMPAdjustW.Visible still reflects the previous type.
            SelChangeFontType();              // 文字間は2022モード仕様：フォントを変更したときは文字間を0に戻す

            // This enables the edit fields as a side effect. Callers that run outside edit mode,
            // such as initialization, follow it with SetNormalMode.
            EnableParameterControl(true);
            // TPCLFontCodeプルダウンの幅変更
            UpdateDropDownWidth();
            cmbTPCLCode.SelectedIndex = 0;
        }

        /// <summary>Font編集用Controlの初期化/// </summary>
        private void InitFontEditControls()
        {
            // Sets defaults of 100 for the TrueType adjust width and height, and a cap height of 0
            // with a descender of 1000, which is consistent with changeTTCapH.
            txtZPLCode.Clear();
            txtZPLName.Clear();
            cmbZPLType.SelectedIndex = 0;
            numZPLMinW.Value = 0;
            numZPLMinH.Value = 0;
            cmbTPCLType.SelectedIndex = 0;
            // This uses the code items left over from the previous type. The explicit handler call
            // at the end refills them even when the type index was already 0, because then no
            // change event fires.
            cmbTPCLCode.SelectedIndex = 0;
            numTPCLBMPAdjustW.Value = 0;
            numTPCLBMPCapitalH.Value = 0;
            numTPCLBMPDescender.Value = 0;
            numTPCLTrueTypeAdjustW.Value = 100;
            numTPCLTrueTypeCapitalH.Value = 0;
            numTPCLTrueTypeDescender.Value = 1000;
            numTPCLAdjustH.Value = 100;
            numTPCLCharSpace.Value = 0;
            cmbTPCLDrive.SelectedIndex = 0;
            cmbTPCLType_SelectedIndexChanged(cmbTPCLType, new EventArgs());
        }

        private void UpdateDropDownWidth()
        {
            // Measures every item and adds 30 for padding, rounds the result and caps it at the
            // screen working-area width. The drop-down is only widened when the result is wider
            // than the box. For example, a longest item of 180.4 gives 210.4, rounded to 210; with
            // a 150-wide box, DropDownWidth becomes 210.
            Graphics g = this.cmbTPCLCode.CreateGraphics();
            float dropDownWidth = 0.0f;
            //最長項目を探す
            foreach (Object item in this.cmbTPCLCode.Items)
            {
                dropDownWidth = Math.Max(dropDownWidth, g.MeasureString(item.ToString(), this.cmbTPCLCode.Font).Width);
            }
            // padding幅を加算
            dropDownWidth += 30;
            // DropDownWidthをセット
            int dropDownWidthInt = (int)Decimal.Round((decimal)dropDownWidth, 0);
            // プルダウンが画面からはみ出ないように幅を調整
            if (dropDownWidthInt > (Screen.GetWorkingArea(cmbTPCLCode).Width))
            {
                dropDownWidthInt = Screen.GetWorkingArea(cmbTPCLCode).Width;  // プルダウン幅がモニタ幅を超える場合はモニタ幅に補正
            }
            // プルダウン幅がコンボボックス幅未満の場合はプルダウン幅の広げる必要なし
            if (dropDownWidthInt > cmbTPCLCode.Width)
            {
                this.cmbTPCLCode.DropDownWidth = dropDownWidthInt;   // プルダウン幅の補正(Proportionalの文字列の切り捨て対応)
            }

            // A Graphics object is created on each call, so it is disposed here.
            g.Dispose();
        }

        /// <summary>フォントタイプがTrueTypeフォントかどうかを判定する</summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        private bool IsTrueTypeFont(string Type)
        {
            // Outline Font counts as TrueType here, just as in EnableParameterControl's visibility
            // switch.
            if (Type == "Outline Font" ||
                Type == "TrueType Font")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// フォントタイプ選択時の文字間サイズリセット
        /// </summary>
        private void SelChangeFontType()
        {
            // Resets the character space only when the type moves between the BMP family and the
            // Outline/TrueType family, judged by the BMP field's visibility from before the
            // switch. For example, Bitmap to Outline (BMP field still visible) resets it to 0,
            // while Outline to TrueType (BMP field hidden) keeps it.
            if (cmbTPCLType.SelectedItem.ToString() == "Outline Font" ||
                cmbTPCLType.SelectedItem.ToString() == "TrueType Font")
            {
                if (numTPCLBMPAdjustW.Visible == true)
                {
                    numTPCLCharSpace.Value = 0;
                }
            }
            else
            {
                if (numTPCLBMPAdjustW.Visible == false)
                {
                    numTPCLCharSpace.Value = 0;
                }
            }
        }
        #endregion
    }
}
