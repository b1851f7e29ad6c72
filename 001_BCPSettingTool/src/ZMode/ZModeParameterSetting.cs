/*
 * Manages the Z mode system parameter and Z mode default settings screens. It fills their controls
 * from files, XML and printer replies, and turns the controls back into command text for saving,
 * change checks and download blocks. Text imports map comma-separated values onto a command's
 * parameter list by position. Default data is parsed with per-command regular expressions, and the
 * font table view handles its own part. ZModeKeepParameterData and ZModeKeepDefaultData hold the
 * last saved or loaded command text, and the SaveConfigration methods compare fresh output with
 * them before asking to save. Printer reads hand their text to the UI thread through
 * MainForm.Invoke, while downloads wrap the command text in a checksummed block kept on the
 * download view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace BCP_Setting_Tool.ZMode
{
    /// <summary>
    /// Relies on the base class for MainForm, CreateSetCommand, GetZModeCommandData, GetGroup and
    /// SetReceiveParameter; the view lists are filled only from views the application configuration
    /// reports as valid.
    /// </summary>
    public class ZModeParameterSetting : ParameterSetting
    {
        /// <summary>
        /// Always assigned by the constructor, with null view data when the ZModeFontTable view is
        /// not valid, so the calls made on it in this class do not meet a null field.
        /// </summary>
        private ZModeFontTableView ZModeFontView { get; set; }
        /// <summary>
        /// Set when the D mode format file name in the configuration is non-empty; it raises both
        /// default download start blocks by one.
        /// </summary>
        private bool fDModeEnable = false;

        /// <summary>
        /// Holds the ZModeSystemParameter view when valid, so it has zero or one entry; XML import
        /// searches it for item titles and DisplayFilename writes into it.
        /// </summary>
        public List<ViewData> ZModeParamViewData = new List<ViewData>();
        /// <summary>
        /// Holds, in this order, whichever of the initial value, font table, drive mapping and
        /// response command views are valid; the file name goes to each, and the response check
        /// scans it.
        /// </summary>
        public List<ViewData> ZModeDefaultParamViewData = new List<ViewData>();

        /// <summary>
        /// System parameter command text last exported, imported or read from the printer;
        /// SaveConfigrationSysParam compares fresh output against it.
        /// </summary>
        private string ZModeKeepParameterData = "";
        /// <summary>
        /// Snapshot of the defaults text, compared by SaveConfigrationDefault with a fresh
        /// CreateZModeDefaultData result.
        /// </summary>
        private string ZModeKeepDefaultData = "";

        //Zデフォルト（システムパラメータ）初期値のText(key)からタイトル名(value)への対応辞書
        private Dictionary<string, string> ZInitialItem = new Dictionary<string, string>()
        {
            {"BARCODE Height", "BARCODEHeight"},
            {"Module Size", "ModuleSize"},
            {"Ratio", "Ratio"},
            {"Rotation", "Rotation"},
            {"Char Gap", "CharGap"},
            {"INC/DEC", "INCDEC"},
            {"ZeroSuppress", "ZeroSuppress"},
            {"Unit", "Unit"},
            {"Rect Width", "RectWidth"},
            {"Num Line", "NumLine"},
            {"Line Margin", "LineMargin"},
            {"Align", "Align"},
            {"AdjustXPos", "AdjustXPos"},
            {"Line Width", "LineWidth"},
            {"Dens Adjust", "DensAdjust"},
            {"CharSet", "CharSet"},
            {"Home XPos", "HomeXPos"},
            {"Home YPos", "HomeYPos"},
            {"Label Shift", "LabelShift"},
            {"Rotation Mirror", "RotationMirror"},
            {"Y Offset", "YOffset"},
            {"Feed Adjust", "FeedAdjust"},
            {"Issue Count", "ZIssueCount"},
            {"Cut Interval", "ZCutInterval"},
            {"PC Save Area", "PCSaveArea"},
            {"GETCMDZB", "GETCMDZB"},
        };

        /// <summary>
        /// A view that is not valid is simply not added, so the lists can be shorter than expected;
        /// the ZModeFontTable view is fetched twice, once for the font view and once for the
        /// defaults list.
        /// </summary>
        public ZModeParameterSetting(Form1 form):base(form)
        {
            //フォントコンバートテーブルの管理クラスを登録
            if (form.AppConfig.IsValidView("ZModeFontTable"))
            {
                ZModeFontView = new ZModeFontTableView(form.AppConfig, form.AppConfig.GetViewDataByName("ZModeFontTable"));
            }
            else
            {
                ZModeFontView = new ZModeFontTableView(form.AppConfig, null);
            }
            //パラメータービュー
            if (form.AppConfig.IsValidView("ZModeSystemParameter"))
            {
                ZModeParamViewData.Add(form.AppConfig.GetViewDataByName("ZModeSystemParameter"));
            }
            //デフォルトビュー
            if (form.AppConfig.IsValidView("ZModeInitialValue"))
            {
                ZModeDefaultParamViewData.Add(form.AppConfig.GetViewDataByName("ZModeInitialValue"));
            }
            if (form.AppConfig.IsValidView("ZModeFontTable"))
            {
                ZModeDefaultParamViewData.Add(form.AppConfig.GetViewDataByName("ZModeFontTable"));
            }
            if (form.AppConfig.IsValidView("ZModeDriveMapping"))
            {
                ZModeDefaultParamViewData.Add(form.AppConfig.GetViewDataByName("ZModeDriveMapping"));
            }
            if (form.AppConfig.IsValidView("ZModeResponseCommand"))
            {
                ZModeDefaultParamViewData.Add(form.AppConfig.GetViewDataByName("ZModeResponseCommand"));
            }
            //　D/Zモードを動作させる条件（ライブラリエディターのフォルダ有り）
            if (form.AppConfig.DModeParam.FormatFileName != "")
            {
                fDModeEnable = true;
            }

        }

        /// <summary>
        /// Delegates to the font view; InitializeFontView does the same but needs the configuration
        /// passed in.
        /// </summary>
        public void InitializeZModeDefaultView()
        {
            ZModeFontView.InitializeZModeDefaultView();
        }
        public void InitializeFontView(ApplicationConfiguration AppConfig)
        {
            ZModeFontView.InitAllControls(AppConfig);
        }

        /// <summary>
        /// Returns false when the dialog is cancelled or the command cannot be built. On success
        /// the file holds exactly the text that becomes the new snapshot, so an immediate
        /// SaveConfigrationSysParam finds no change.
        /// </summary>
        public bool OnZModeParamExport()
        {
            string CommandData;

            SaveFileDialog fd = new SaveFileDialog();
            fd.AddExtension = false;
            fd.AutoUpgradeEnabled = true;
            fd.CheckFileExists = false;
            fd.CheckPathExists = true;
            fd.Filter = MainForm.AppConfig.GetFileFilter("ZModeSystemParameterW");
            // JudgeSystemParam(true) runs the unit conversion on the system parameter view before
            // the command is built from it.
            if (fd.ShowDialog() == DialogResult.OK)
            {
                //コマンドを作成してエクスポート
                if (!CreateSetCommand(GetZModeCommandData(JudgeSystemParam(true)), out CommandData))
                {
                    MessageBox.Show("Error", MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // A StreamWriter given only a path writes UTF-8 and replaces any existing file;
                // AddExtension is false, so the name is used as typed.
                using (StreamWriter writer = new StreamWriter(fd.FileName))
                {
                    writer.Write(CommandData);
                }
            }
            else
            {
                return false;
            }
            // Reached only on the OK path, where CreateSetCommand has assigned CommandData.
            ZModeKeepParameterData = CommandData;

            DisplayFilename(ZModeParamViewData, fd.FileName);

            return true;
        }
        /// <summary>
        /// Always returns the same view name; the flag only decides whether the unit conversion
        /// runs first. Export and snapshot paths pass true, while import paths pass false and
        /// convert afterwards with ChangeUnitGetData.
        /// </summary>
        private string JudgeSystemParam(bool fConvert)
        {
            string CommandName = "ZModeSystemParameter";

            if (fConvert)
                UnitConversion.ChangeUnitCreateCommand(MainForm.AppConfig.GetViewDataByName(CommandName));

            return CommandName;
        }
        /// <summary>
        /// Any UnitType selection at index 1 or above counts as inch; a missing UnitType item
        /// counts as not inch.
        /// </summary>
        private bool CheckInchUnitSet()
        {
            ItemData PrimaryItem = MainForm.AppConfig.GetItemDataByTitle("UnitType");
            if (PrimaryItem != null)
            {
                if (((ComboBox)PrimaryItem.ItemControl).SelectedIndex >= 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Writes back only index 1 or 0, so a selection above 1 read by CheckInchUnitSet comes
        /// back as 1.
        /// </summary>
        private void SetInchUnitData(bool fInch)
        {
            ItemData PrimaryItem = MainForm.AppConfig.GetItemDataByTitle("UnitType");
            if (PrimaryItem != null)
            {
                ((ComboBox)PrimaryItem.ItemControl).SelectedIndex = (fInch == true ? 1 : 0);
            }
        }

        /// <summary>
        /// File name and snapshot are updated only when the chosen import reports success; a failed
        /// text import shows no message here.
        /// </summary>
        public void OnZModeParamImport()
        {
            OpenFileDialog fd = new OpenFileDialog();
            fd.AddExtension = false;
            fd.AutoUpgradeEnabled = true;
            fd.CheckFileExists = true;
            fd.CheckPathExists = true;
            fd.Filter = MainForm.AppConfig.GetFileFilter("ZModeSystemParameterR");
            fd.Multiselect = false;

            if (fd.ShowDialog() == DialogResult.OK)
            {
                bool fResult = false;

                using (StreamReader reader = new StreamReader(fd.FileName))
                {
                    // The extension check ignores case, so ".XML" also takes the XML path; every
                    // other extension is read whole as comma-separated values.
                    if (Path.GetExtension(fd.FileName).ToLower() != ".xml")
                    {
                        fResult = ZModeParamImport(reader.ReadToEnd());
                    }
                    else
                    {
                        fResult = ZModeParamImportXMLtoString(fd.FileName);
                    }
                }

                if (fResult)
                {
                    DisplayFilename(ZModeParamViewData, fd.FileName);
                    SetKeepParameterData();
                }
            }
        }
        /// <summary>
        /// Positional import: the Nth comma-separated field goes to the Nth entry of the system
        /// parameter command's ParameterList. Example: with three parameters and data
        /// "10,20,30,40", three items are set and the loop breaks when nCheck reaches 3, so "40" is
        /// ignored; with data "10", only the first is set and the rest keep their reset values.
        /// </summary>
        private bool ZModeParamImport(string data)
        {
            //現在のインチ設定を取得
            bool fCurrentInchSet = CheckInchUnitSet();

            //すべて初期化
            MainForm.ViewPanelCtrl.SetDefaultViewAllItem(MainForm.AppConfig.GetViewDataByName("ZModeSystemParameter"));

            //ユニット設定を戻す
            SetInchUnitData(fCurrentInchSet);

            // The unit selection was read before the reset and written back after it, so the reset
            // does not change the user's unit choice. From here any exception, such as an empty
            // ParameterList, returns false with the view already reset.
            try
            {
                //パラメーターを設定
                SetCommandEntry.ZModeCommandData SysParamData = GetZModeCommandData(JudgeSystemParam(false));
                // A comma inside a value splits it into two fields and shifts every later
                // parameter by one position.
                string[] param = data.Split(',');
                int nCheck = 0;
                foreach (string sData in param)
                {
                    SetReceiveParameter(SysParamData.ParameterList[nCheck++], sData, null);

                    if (SysParamData.ParameterList.Length <= nCheck)
                        break;
                }

                //単位をビューに反映
                UnitConversion.ChangeUnitGetData(MainForm.AppConfig.GetViewDataByName("ZModeSystemParameter"));

                // The unit conversion runs only after every field is set, so it sees the complete
                // view.
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false only when the dialog is cancelled; the defaults text is built fresh and
        /// also becomes the snapshot.
        /// </summary>
        public bool OnZModeDefaultExport()
        {
            SaveFileDialog fd = new SaveFileDialog();
            fd.AddExtension = false;
            fd.AutoUpgradeEnabled = true;
            fd.CheckFileExists = false;
            fd.CheckPathExists = true;
            fd.Filter = MainForm.AppConfig.GetFileFilter("ZModeInitialValueW");

            if (fd.ShowDialog() == DialogResult.OK)
            {
                //export command data
                string CommandData = CreateZModeDefaultData();
                using (StreamWriter writer = new StreamWriter(fd.FileName))
                {
                    writer.Write(CommandData);
                }
                DisplayFilename(ZModeDefaultParamViewData, fd.FileName);
                ZModeKeepDefaultData = CommandData;
                return true;
            }
            return false;
        }
        /// <summary>
        /// The text path hands the raw file to the same routine as a printer reply, which resets
        /// the default tabs itself. The XML path resets them here first and, on failure, stops with
        /// a message, leaving the file name and snapshot unchanged.
        /// </summary>
        public void OnZModeDefaultImport()
        {
            OpenFileDialog fd = new OpenFileDialog();
            fd.AddExtension = false;
            fd.AutoUpgradeEnabled = true;
            fd.CheckFileExists = true;
            fd.CheckPathExists = true;
            fd.Filter = MainForm.AppConfig.GetFileFilter("ZModeInitialValueR");
            fd.Multiselect = false;

            if (fd.ShowDialog() == DialogResult.OK)
            {
                if (Path.GetExtension(fd.FileName).ToLower() != ".xml")
                {
                    using (StreamReader reader = new StreamReader(fd.FileName))
                    {
                        GetZModeDefaultParameterCompleted(reader.ReadToEnd());
                    }
                }
                else
                {
                    MainForm.ZModeParamView.InitialDefaultViewAllTab();
                    if (ZModeDefaultParamImportXMLtoString(fd.FileName) == false)
                    {
                        MessageBox.Show("import error", MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                DisplayFilename(ZModeDefaultParamViewData, fd.FileName);
                SetKeepDefaultData();
            }
        }

        /// <summary>
        /// XMLファイルをZ-DEFAULT用パラメータにImportする
        /// </summary>
        /// <param name="path">パスを指定する</param>
        public bool ZModeDefaultParamImportXMLtoString(string path) 
        {
            // Any exception while reading, deserializing or applying returns false, and items
            // applied before it stay in the view. DTDs are ignored and XmlResolver is null, so no
            // external resources are resolved while reading.
            try
            {
                //シリアライズするオブジェクトの型を指定する
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ZModeDefaultParam));

                using (StreamReader sr = new StreamReader(path, System.Text.Encoding.UTF8))
                using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    //XMLファイルを読み込んで、逆シリアライズする
                    ZModeDefaultParam param = (ZModeDefaultParam)serializer.Deserialize(xr);
                    ZModeDefaultParamImportXMLtoStringSub(param);
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the four parts in a fixed order; an exception in one part skips the parts after
        /// it.
        /// </summary>
        private void ZModeDefaultParamImportXMLtoStringSub(ZModeDefaultParam param)
        {
            SetInitialValueData(param.InitialValues);
            SetFontConvertTable(param);
            SetDriveMappingData(param.DriverMapping);
            SetResponseCommandData(param.ResponseCommand);
        }
        /// <summary>
        /// FontConvertTable must have a non-null entry list or the loop throws, while
        /// FontChangeTable may lack entries, in which case an empty list is passed on.
        /// </summary>
        private void SetFontConvertTable(ZModeDefaultParam Param)
        {
            List<ZModeFontConvertParam> FontConvertParam = new List<ZModeFontConvertParam>();

            foreach (var FontParam in Param.FontConvertTable.FontConvertParam)
            {
                FontConvertParam.Add(FontParam.Clone());
            }

            List<ZModeFontConvertParam> FontChangeTable = new List<ZModeFontConvertParam>();
            if (Param.FontChangeTable.FontConvertParam != null)
            {
                foreach (var FontParam in Param.FontChangeTable.FontConvertParam)
                {
                    FontChangeTable.Add(FontParam.Clone());
                }
            }

            ZModeFontView.OnImport(FontConvertParam, FontChangeTable);
        }

        /// <summary>
        /// Each of the twelve groups must be present with a non-null Item list, since none is
        /// checked for null; items apply in group order, so a name repeated in two groups ends with
        /// the later value.
        /// </summary>
        private void SetInitialValueData(ZModeDefaultParam.ZModeViewData InitVal)
        {
            foreach (var Data in InitVal.BARCODEDefault.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.FIELDDefault.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.SerializationData.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.DotMmInch.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.FieldBlockData.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.LineData.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.AdjustData.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.CodePage.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.LABELDefault.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.PrintDefault.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.SAVEAreaAllocate.Item)
            {
                SetZDefItemData(Data);
            }
            foreach (var Data in InitVal.GETCMDZBOperation.Item)
            {
                SetZDefItemData(Data);
            }
        }
        /// <summary>
        /// Only the first character of ZDrive picks the item: a ZDrive of "E:" selects the item
        /// titled "ZModeDriveE". The try wraps the whole loop, so the first failing entry silently
        /// ends the rest.
        /// </summary>
        private void SetDriveMappingData(ZModeDefaultParam.ZModeDriverMapping Drive)
        {
            try
            {
                foreach (var ZMap in Drive.Map)
                {
                    ItemData Item = MainForm.AppConfig.GetItemDataByTitle("ZModeDrive" + ZMap.ZDrive.Substring(0, 1));
                    SetSelectItemData(Item, ZMap.Text);
                }
            }
            catch (System.Exception)
            {
                //なにもしない
            }
        }
        /// <summary>
        /// Fifteen fixed response strings, each applied through SetResponseText so a missing item
        /// skips only that one. Resp and every string property must be non-null, because Text is
        /// read before the guarded call.
        /// </summary>
        private void SetResponseCommandData(ZModeDefaultParam.ZModeResponseCommand Resp)
        {
            SetResponseText("ZModeHI", Resp.HIString.Text);
            SetResponseText("ZModeHM", Resp.HMString.Text);
            SetResponseText("ZModeHS1", Resp.HSString1.Text);
            SetResponseText("ZModeHS2", Resp.HSString2.Text);
            SetResponseText("ZModeHS3", Resp.HSString3.Text);
            SetResponseText("ZModeHQMA", Resp.HQMAString.Text);
            SetResponseText("ZModeHQMI", Resp.HQMIString.Text);
            SetResponseText("ZModeHQOD", Resp.HQODString.Text);
            SetResponseText("ZModeHQPH", Resp.HQPHString.Text);
            SetResponseText("ZModeHQES", Resp.HQESString.Text);
            SetResponseText("ZModeHQHA", Resp.HQHAString.Text);
            SetResponseText("ZModeHQJT", Resp.HQJTString.Text);
            SetResponseText("ZModeHQPP", Resp.HQPPString.Text);
            SetResponseText("ZModeHQSN", Resp.HQSNString.Text);
            SetResponseText("ZModeHQUI", Resp.HQUIString.Text);
        }
        /// <summary>
        /// An unknown title or a control that is not a TextBox is ignored and leaves the control
        /// unchanged.
        /// </summary>
        private void SetResponseText(string Name, string Value)
        {
            try
            {
                ((TextBox)MainForm.AppConfig.GetItemDataByTitle(Name).ItemControl).Text = Value;
            }
            catch (System.Exception)
            {
                //なにもしない
            }
        }

        /// <summary>
        /// A name missing from ZInitialItem throws KeyNotFoundException, which ends the whole XML
        /// default import with false. Controls of other types than the three handled are skipped.
        /// </summary>
        private void SetZDefItemData(ZModeSystemParamItem Item)
        {
            ItemData data = MainForm.AppConfig.GetItemDataByTitle(ZInitialItem[Item.Name]);

            if (data == null)
                return;

            if (data.Type == "NumericUpDown")
            {
                SetNumericUpDownData(data, Item.Text);
            }
            else if (data.Type == "ComboBox")
            {
                SetSelectItemData(data, Item.Text);
            }
            else if (data.Type == "CheckBox")
            {
                SetCheckBoxData(data, Item.Text);
            }
        }
        /// <summary>
        /// Checked becomes true only for the exact text "OFF"; any other text, an empty one
        /// included, clears the box.
        /// </summary>
        private void SetCheckBoxData(ItemData Item, string Data)
        {
            try
            {
                ((CheckBox)Item.ItemControl).Checked = (Data == "OFF" ? true : false);
            }
            catch (System.Exception)
            {
                //なにもしない
            }
        }

        /// <summary>
        /// Selects the first entry whose name equals Value either as is or after conversion to wide
        /// characters, so a full-width Value such as "ＯＮ" also matches "ON". With no match it
        /// selects the last entry named like Item.Default, or index 0 if none is. An empty list
        /// makes setting index 0 throw, which is swallowed.
        /// </summary>
        private void SetSelectItemData(ItemData Item, string Value)
        {
            try
            {
                int DefIndex = 0;
                for (int nCheck = 0; nCheck < Item.selectItem.Count; nCheck++)
                {
                    //テキストが一致するかどうか確認
                    if (Item.selectItem[nCheck].Name == Value ||
                        Strings.StrConv(Item.selectItem[nCheck].Name, VbStrConv.Wide, 1041) == Value)
                    {
                        ((ComboBox)Item.ItemControl).SelectedIndex = nCheck;
                        return;
                    }
                    else
                    {
                        // A match returns at once, so the default index matters only when no entry
                        // matched.
                        if (Item.selectItem[nCheck].Name == Item.Default)
                            DefIndex = nCheck;
                    }
                }

                ((ComboBox)Item.ItemControl).SelectedIndex = DefIndex;
            }
            catch (System.Exception)
            {
                // 範囲外(空指定)による例外
                // 範囲外の値を指緤した場合は何もしない
            }
        }

        /// <summary>
        /// DataFormat is split on commas: field 1 equal to "0" marks an integer item and field 5 is
        /// the fallback when Value does not parse. For decimal items the parsed text is divided by
        /// ten, so "125" becomes 12.5, but the fallback is used as is. A value outside the
        /// control's range, or a format too short for the field read, throws and keeps the old
        /// value.
        /// </summary>
        private void SetNumericUpDownData(ItemData Item, string Value)
        {
            try
            {
                string[] Format = Item.DataFormat.Split(',');
                //プリンターの小数点表示
                if (Format[1] == "0")
                {
                    int data;
                    ((NumericUpDown)Item.ItemControl).Value = (int.TryParse(Value, out data)) ? data : int.Parse(Format[5]);
                }
                else
                {
                    double data;
                    ((NumericUpDown)Item.ItemControl).Value = (decimal)((double.TryParse(Value, out data)) ? data / 10 : double.Parse(Format[5]));
                }
            }
            catch (System.Exception)
            {
                // 範囲外(空指定)による例外
                // 範囲外の値を指緤した場合は前の値をそのまま表示
            }
        }

        /// <summary>
        /// XMLファイルをZ-MODEパラメータにImportする
        /// </summary>
        /// <param name="path">パスを指定する</param>
        public bool ZModeParamImportXMLtoString(string path)
        {
            //シリアライズするオブジェクトの型を指定する
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ZModeSystemParam));

            // Turns the XML item list into the same comma-separated text that ZModeParamImport
            // takes, so item order in the XML must follow the command's ParameterList order; names
            // only choose how each value is converted. Every failure, including a null result or a
            // failed import, ends at the single error message below.
            using (StreamReader sr = new StreamReader(path, System.Text.Encoding.UTF8))
            {
                try
                {
                    //XMLファイルを読み込んで、逆シリアライズする
                    ZModeSystemParam param;
                    using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                    {
                        param = (ZModeSystemParam)serializer.Deserialize(xr);
                    }

                    if (param != null)
                    {
                        string data = "";
                        ItemData itemdata;

                        // The matching ItemData is found by Title across the parameter views; an
                        // unmatched name keeps a fresh ItemData, and the break ends only the
                        // current view's scan.
                        foreach (var Data in param.Item)
                        {
                            itemdata = new ItemData();
                            foreach (ViewData view in ZModeParamViewData)
                            {
                                foreach (ItemData Item in view.ItemList)
                                {
                                    if (Item.Title == Data.Name)
                                    {
                                        itemdata = Item;
                                        break;
                                    }
                                }
                            }

                            // Example: a CheckBox item with "ENABLE" adds "1," and one with
                            // "DISABLE" adds "0,"; the trailing comma is trimmed before import.
                            data += GetValuetoCommand(itemdata, Data.Text) + ",";
                        }

                        if (ZModeParamImport(data.TrimEnd(',')))
                        {
                            return true;
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }

            MessageBox.Show("import error", MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
        /// <summary>
        /// Select items become their code through the item, check boxes map "DISABLE" to "0" and
        /// any other text to "1", and other parameter types pass the text through unchanged.
        /// </summary>
        private string GetValuetoCommand(ItemData item, string value)
        {
            switch (item.ParamType)
            {
                case "SelectItem":
                case "SelectItemHex":
                    return item.GetItemCodeBySelectItem(value);

                case "CheckBox":
                    if (value != "DISABLE")
                        return "1";
                    return "0";

                default:
                    break;
            }

            return value;
        }

        /// <summary>
        /// Each view in the list needs an item titled Filename whose control is a TextBox.
        /// </summary>
        public void DisplayFilename(List<ViewData> view, string filename)
        {
            foreach (ViewData Data in view)
            {
                ((TextBox)Data.GetItemDataByTitle("Filename").ItemControl).Text = filename;
            }
        }
        
        /// <summary>
        /// Each command in the group supplies a pattern whose named groups equal its parameter
        /// names. Parameters named "None" are skipped, and an empty captured group leaves that item
        /// at its reset value. MainForm.Invoke runs SetReceiveParameter on the UI thread.
        /// </summary>
        private void OnZModeDefaultImportParameter(string importdata, string viewname)
        {
            SetReceiveParameterDelegate receivedelegate = new SetReceiveParameterDelegate(SetReceiveParameter);
            GroupEntry.Group Grp = GetGroup(viewname);
            if (Grp == null)
                return;

            foreach (string SetCommand in Grp.CommandList)
            {
                SetCommandEntry.ZModeCommandData CommandData = GetZModeCommandData(SetCommand);
                MatchCollection Matches = Regex.Matches(importdata, CommandData.MatchFormat, RegexOptions.Multiline);
                foreach (Match matche in Matches)
                {
                    foreach (string ParameterData in CommandData.ParameterList)
                    {
                        if ((ParameterData != "None") && (matche.Groups[ParameterData].Value != string.Empty))
                        {
                            MainForm.Invoke(receivedelegate, ParameterData, matche.Groups[ParameterData].Value, null);
                        }
                    }
                    //サンプルセット設定として同じコマンドを複数含んでいるため、最初のセットのみ使用する
                    break;
                }
            }
        }
        /// <summary>
        /// Concatenates the set commands of the group in list order. If any command fails to build,
        /// the whole group yields an empty string rather than partial text; an unknown group also
        /// yields empty.
        /// </summary>
        private string CreateZModeDefaultViewData(string viewname)
        {
            string data = "";
            GroupEntry.Group Grp = GetGroup(viewname);
            if (Grp == null)
                return string.Empty;

            //表示位置コマンドを作成
            foreach (var SetCommand in Grp.CommandList)
            {
                string CommandData;
                if (!CreateSetCommand(GetZModeCommandData(SetCommand), out CommandData))
                    return string.Empty;

                if (CommandData != "")
                    data += CommandData;
            }

            return data;
        }
        /// <summary>
        /// The whole result is compared with ZModeKeepDefaultData, so the section order must stay
        /// stable between snapshot and check; the same text is also sent as ZDEFAULT.TXT.
        /// </summary>
        private string CreateZModeDefaultData()
        {
            string defdata = string.Empty;
            //デフォルト値設定コマンドを作成
            defdata += CreateZModeDefaultViewData("ZModeDefaultParameter");

            //ドライブメモリマッピング
            defdata += CreateZModeDefaultViewData("ZModeDriveMapping");

            //フォントコンバートテーブル取得コマンド
            defdata += ZModeFontView.CreateZModeFontTableCommand();

            //ポートから応答コマンド
            defdata += CreateZModeDefaultViewData("ZModeResponseData");

            return defdata;
        }

        /// <summary>
        /// On OK it stores the built block, the download type and the start-up choice on
        /// ZModeDLView; on cancel nothing there changes.
        /// </summary>
        public bool DownloadZModeParameter()
        {
            // The default start block goes up by one when D mode is enabled, because the D mode
            // parameter block then comes first.
            int DefaultStartBlock = fDModeEnable ? 3 : 2;
            // The dialog starts from the default block and the current start-up flag; its chosen
            // start block, not the default, goes into the LDB command.
            ZModeParamDownloadDlg selectdlg = new ZModeParamDownloadDlg(MainForm.AppConfig, DefaultStartBlock, false);
            selectdlg.ZModeStartUp = MainForm.ZModeDLView.ZModeStartUpEnabled;
            if (selectdlg.ShowDialog() == DialogResult.OK)
            {
                // Example: a MaintenanceBlockSize of 32 gives a block of 32 × 1024 = 32768 bytes
                // of name, header, text and fill before framing.
                MainForm.ZModeDLView.ReadBuffer = CreateZModeDownloadDataCommand((byte)ZModeDownloadView.DownloadType.SystemParameter, MainForm.AppConfig.MaintenanceBlockSize, selectdlg.ZModeStartBlock);
                MainForm.ZModeDLView.ZModeStartUpEnabled = selectdlg.ZModeStartUp;
                MainForm.ZModeDLView.ZModeDownloadType = (int)ZModeDownloadView.DownloadType.SystemParameter;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same flow as DownloadZModeParameter, but the block carries the defaults text under the
        /// InitAndTable type.
        /// </summary>
        public bool DownloadZModeDefaultParameter()
        {
            // The defaults block follows the system parameters block, so its default start block is
            // one higher.
            int DefaultStartBlock = fDModeEnable ? 4 : 3;
            ZModeParamDownloadDlg selectdlg = new ZModeParamDownloadDlg(MainForm.AppConfig, DefaultStartBlock, false);
            selectdlg.ZModeStartUp = MainForm.ZModeDLView.ZModeStartUpEnabled;
            if (selectdlg.ShowDialog() == DialogResult.OK)
            {
                MainForm.ZModeDLView.ReadBuffer = CreateZModeDownloadDataCommand((byte)ZModeDownloadView.DownloadType.InitAndTable, MainForm.AppConfig.MaintenanceBlockSize, selectdlg.ZModeStartBlock);
                MainForm.ZModeDLView.ZModeStartUpEnabled = selectdlg.ZModeStartUp;
                MainForm.ZModeDLView.ZModeDownloadType = (int)ZModeDownloadView.DownloadType.InitAndTable;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds one download block. Layout: the LDB start command (control code 0, "LDB;" with
        /// the start block and a block count of 2, then control codes 1 and 2), then control code 0
        /// and "LP;", a 12-byte file name, a 4-byte header, the text data, 0xFF fill up to the
        /// block size, control codes 1 and 2, and a checksum byte. DataType 0 is the system
        /// parameters, 1 the defaults and 2 the D mode parameters; any other value returns null.
        /// </summary>
        public byte[] CreateZModeDownloadDataCommand(byte DataType, int iBlockSize, int iStartBlock)
        {
            List<byte> send_buff = new List<byte>();

            // 送信コマンド作成
            // [<]LDB;xx 転送開始コマンド
            // ファイル名
            // データ長 ビッグ-エンディアン
            // データ
            // フィルド 255 までブロックサイズをALLBYTE
            // ブロックサイズが取りきれたらCHECKSUM

            string sendData = "";
            string FileName = "";
            //1024;原寸数、BlockSize;K数
            iBlockSize *= 1024;

            if (DataType == 1)
            {
                FileName = "ZDEFAULT.TXT";
                sendData = CreateZModeDefaultData();
            }
            else if (DataType == 2)
            {
                //Zモードのダウンロード時、Dモードパラメーターも受け取る
                FileName = "DPARAM.TXT";
                sendData = MainForm.DModeParamView.CreateDModeDLData();
            }
            else if (DataType == 0)
            {
                FileName = "ZEBRAPRM.TXT";
                //システムパラメーターのコマンドを作成
                CreateSetCommand(GetZModeCommandData(JudgeSystemParam(true)), out sendData);
            }
            else
            {
                return null;
            }

            // The limit counts characters, at most 32 × 1024 × 2 = 65536; empty text, as when
            // building the commands yields nothing, returns null.
            int nCommandSize = sendData.Length;
            if (nCommandSize <= 0 || nCommandSize > (32 * 1024 * 2)) //データサイズ以下のときは更新しない
                return null;

            byte[] bytename = new byte[12];
            // Length is written big-endian in two bytes: 300 characters give 0x01 and 0x2C,
            // followed by the two fixed bytes.
            byte[] bytesize = { (byte)(nCommandSize / 256), (byte)(nCommandSize % 256), 0xF0, 2 };   //size
            byte[] startcommand = { MainForm.AppConfig.Option.ControlCode[0], (byte)'L', (byte)'P', (byte)';' };

            send_buff.Clear();
            //ファイル名を置き換え
            Array.Copy(Encoding.Default.GetBytes(FileName), bytename, Math.Min(FileName.Length, 12));
            // The name goes into a zero-filled 12-byte field, cut after 12 characters;
            // "ZDEFAULT.TXT" and "ZEBRAPRM.TXT" fill it exactly, "DPARAM.TXT" leaves two zero
            // bytes.
            send_buff.AddRange(bytename);
            send_buff.AddRange(bytesize);

            send_buff.AddRange(Encoding.Default.GetBytes(sendData));

            // The fill counts from the file name on, so name, header, text and fill together make
            // exactly iBlockSize bytes.
            send_buff.AddRange(Enumerable.Repeat((byte)0xFF, iBlockSize - send_buff.Count).ToArray());

            byte CheckSum = 0;
            foreach (byte buff in send_buff.ToArray())
                CheckSum += buff;

            // Two's complement of the byte sum, so name, header, text, fill and checksum add to 0
            // modulo 256; a sum ending in 0x34 gives 0xCC. It is computed before the LP; prefix
            // and the closing control codes are added, so those bytes are outside it.
            CheckSum = (byte)(0 - CheckSum);
            send_buff.InsertRange(0, startcommand);
            send_buff.Add( MainForm.AppConfig.Option.ControlCode[1]);
            send_buff.Add( MainForm.AppConfig.Option.ControlCode[2]);
            send_buff.Add(CheckSum);

            // Two-digit fields: start block 3 gives "LDB;03,02". This frame is inserted last so it
            // ends up ahead of the LP; frame.
            string strParam = string.Format("LDB;{0:00},{1:00}", iStartBlock, 2);
            List<byte> ldbcommand = new List<byte>();
            ldbcommand.Add(MainForm.AppConfig.Option.ControlCode[0]);
            ldbcommand.AddRange(Encoding.Default.GetBytes(strParam));
            ldbcommand.Add( MainForm.AppConfig.Option.ControlCode[1]);
            ldbcommand.Add( MainForm.AppConfig.Option.ControlCode[2]);

            send_buff.InsertRange(0, ldbcommand.ToArray());
            return send_buff.ToArray();
        }
        /// <summary>
        /// Data must be an InterfaceData. If opening fails or CheckCancel returns false it returns
        /// without applying anything, and after closing, a "NO FILE" reply is shown as a warning
        /// instead of being imported.
        /// </summary>
        public void GetZModeParameterThread(object Data)
        {
            MainForm.WaitCommDlgActive();
            GetZModeParameterCompletedDelegate delegatedata = new GetZModeParameterCompletedDelegate(GetZModeParameterCompleted);
            InterfaceData InterfaceData = (InterfaceData)Data;

            CommunicationPrinter comm = new CommunicationPrinter(MainForm, "ZModeGetSystemParamTitle");
            //プリンター操作中はレディにならない
            if (comm.OpenProcess(InterfaceData, false, false, 5) != true)
            {
                return;
            }

            comm.ClearSerialReciveData();
            //データ受け取り後の処理
            string sData = comm.GetZModeSystemParameterData("ZModeParameter");
            comm.UpProgressPercent(40);
            if (!comm.CheckCancel())
                return;

            //通信正常終了・またはハンドシェイク以外のタイムアウトの場合、終了メッセージを表示する
            bool fResult = !String.IsNullOrEmpty(sData);
            comm.CloseProcess(false, true, false, fResult, 5, false, "EndMessage");
            if (!fResult)
                return;

            if (sData.IndexOf("NO FILE") >= 0)
            {
                MessageBox.Show(sData, MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (sData != string.Empty)
            {
                //先頭のファイル名の項目を削除する
                sData = sData.Replace("ZEBRAPRM.TXT,", "");

                // Removing the leading file name field makes the first remaining field line up
                // with the first parameter in the positional import.
                MainForm.Invoke(delegatedata, sData);
            }
        }
        /// <summary>
        /// Same positional mapping as ZModeParamImport, but the unit selection is not kept across
        /// the reset and exceptions are not caught here. The snapshot is built from SysParamData
        /// without running the unit conversion first.
        /// </summary>
        private void GetZModeParameterCompleted(string sData)
        {
            //すべて初期化する
            MainForm.ViewPanelCtrl.SetDefaultViewAllItem(MainForm.AppConfig.GetViewDataByName("ZModeSystemParameter"));

            //パラメーターを設定
            SetCommandEntry.ZModeCommandData SysParamData = GetZModeCommandData(JudgeSystemParam(false));
            string[] param = sData.Split(',');
            int nCheck = 0;
            foreach (string Paramdata in param)
            {
                SetReceiveParameter(SysParamData.ParameterList[nCheck++], Paramdata, null);

                if (SysParamData.ParameterList.Length <= nCheck)
                    break;
            }

            //単位をビューに反映
            UnitConversion.ChangeUnitGetData(MainForm.AppConfig.GetViewDataByName("ZModeSystemParameter"));

            //コマンドを作成して保持
            string CommandData;
            if (CreateSetCommand(SysParamData, out CommandData))
                ZModeKeepParameterData = CommandData;
        }

        /// <summary>
        /// Same sequence as GetZModeParameterThread for the defaults, except the reply is passed on
        /// whole, with no file name removed.
        /// </summary>
        public void GetZModeDefaultParameterThread(object Data)
        {
            MainForm.WaitCommDlgActive();
            GetZModeDefaultParameterCompletedDelegate delegatedata = new GetZModeDefaultParameterCompletedDelegate(GetZModeDefaultParameterCompleted);
            InterfaceData InterfaceData = (InterfaceData)Data;

            CommunicationPrinter comm = new CommunicationPrinter(MainForm, "ZModeGetDefaultParamTitle");
            //プリンター操作中はレディにならない
            if (comm.OpenProcess(InterfaceData, false, false, 5) != true)
            {
                return;
            }

            comm.ClearSerialReciveData();
            //データ受け取り後の処理
            string sData = comm.GetZModeSystemParameterData("ZModeDefaultParameter");
            comm.UpProgressPercent(40);
            if (!comm.CheckCancel())
                return;

            bool fResult = !String.IsNullOrEmpty(sData);
            comm.CloseProcess(false, true, false, fResult, 5, false, "EndMessage");
            if (!fResult)
                return;

            if (sData != string.Empty)
            {
                //ZDEFAULT-TXTが存在しなかった場合
                if (sData.IndexOf("NO FILE") >= 0)
                {
                    MessageBox.Show(sData, MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                MainForm.Invoke(delegatedata, sData);
            }
        }
        /// <summary>
        /// Resets all default tabs, then parses the same reply four times: three group imports by
        /// regular expression and the font view's own parser. The snapshot is refreshed last so it
        /// matches the imported state.
        /// </summary>
        private void GetZModeDefaultParameterCompleted(string sData)
        {
            //Z-デフォルトパラメーターを初期化
            MainForm.ZModeParamView.InitialDefaultViewAllTab();

            OnZModeDefaultImportParameter(sData, "ZModeDefaultParameter");
            ZModeFontView.OnImport(sData);
            OnZModeDefaultImportParameter(sData, "ZModeDriveMapping");
            OnZModeDefaultImportParameter(sData, "ZModeResponseData");

            SetKeepDefaultData();
        }
        /// <summary>
        /// Fails at the first response TextBox whose comma field count differs from its default's,
        /// checked only for defaults with more than one field. Example: default "0,0,0" with text
        /// "1,2" fails because 2 ≠ 3; a single-field default is never checked.
        /// </summary>
        public bool CheckInputResponseDataInput()
        {
            foreach (ViewData View in ZModeDefaultParamViewData)
            {
                if (View.Name == "ZModeResponseCommand")
                {
                    foreach (ItemData item in View.ItemList)
                    {
                        if (item.ItemControl == null) continue;

                        if (item.ItemControl.GetType() != typeof(TextBox)) continue;

                        if ((((TextBox)item.ItemControl).Text.Split(',').Length != item.Default.Split(',').Length) && (item.Default.Split(',').Length > 1))
                        {
                            MessageBox.Show(string.Format(MainForm.AppConfig.GetDispMessage("ZModeResParamCountErrorMessage"), item.ItemLabel.Text), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Runs the unit conversion, then stores the command text; if building fails, the old
        /// snapshot stays.
        /// </summary>
        public void SetKeepParameterData()
        {
            string CommandData;
            if (CreateSetCommand(GetZModeCommandData(JudgeSystemParam(true)), out CommandData))
                ZModeKeepParameterData = CommandData;
        }

        public void SetKeepDefaultData()
        {
            ZModeKeepDefaultData = CreateZModeDefaultData();
        }
        /// <summary>
        /// True lets the caller go on and false stops it. No change, a failed build or a No answer
        /// give true, Cancel gives false, and Yes gives the export result, so cancelling the save
        /// dialog also stops.
        /// </summary>
        public bool SaveConfigrationSysParam()
        {
            string CommandData;
            //コマンドを作成して比較
            if (!CreateSetCommand(GetZModeCommandData(JudgeSystemParam(true)), out CommandData))
            {
                return true;
            }

            if (ZModeKeepParameterData == CommandData)
                return true;

            DialogResult result = MessageBox.Show(MainForm.AppConfig.GetDispMessage("ZModeSysParamSaveMessage"), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);

            if (result == DialogResult.Yes)
            {
                return OnZModeParamExport();
            }
            else if (result == DialogResult.Cancel)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same contract as SaveConfigrationSysParam, with the defaults text compared directly and
        /// no build step that can fail.
        /// </summary>
        public bool SaveConfigrationDefault()
        {
            if (ZModeKeepDefaultData == CreateZModeDefaultData())
                return true;

            DialogResult result = MessageBox.Show(MainForm.AppConfig.GetDispMessage("ZModeDefaultSaveMessage"), MainForm.AppConfig.AppInfo.AppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);

            if (result == DialogResult.Yes)
            {
                return OnZModeDefaultExport();
            }
            else if (result == DialogResult.Cancel)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Type 0 gives the unit-converted system parameter commands, type 1 the defaults text, and
        /// any other value an empty string.
        /// </summary>
        public string GetDownloadCommand(byte Type)
        {
            switch (Type)
            {
                case 0:
                    {
                        string SendString = "";
                        CreateSetCommand(GetZModeCommandData(JudgeSystemParam(true)), out SendString);
                        return SendString;
                    }
                case 1:
                    {
                        //コマンドを作成
                        return CreateZModeDefaultData();
                    }
                default:
                    break;
            }
            return "";
        }
        /// <summary>
        /// Type 0 runs the positional import on MainForm.ZModeParamView.ZModeParamView and
        /// refreshes its snapshot only on success; type 1 goes through this object's default
        /// completion; other types are ignored.
        /// </summary>
        public void SetPrinterGetParameter(string sData, int Type)
        {
            if (Type == 0)
            {
                if (MainForm.ZModeParamView.ZModeParamView.ZModeParamImport(sData))
                {
                    MainForm.ZModeParamView.ZModeParamView.SetKeepParameterData();
                }
            }
            else if (Type == 1)
            {
                GetZModeDefaultParameterCompleted(sData);
            }
        }
    }
}
