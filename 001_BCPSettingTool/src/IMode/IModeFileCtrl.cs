/*
 * Converts the I-mode settings between the form's controls and a list of two-element rows, each
 * holding an item name and a value, and between those rows and a text file of alternating name and
 * value lines. To export, IModeCreateFileData builds empty rows in format order,
 * IModeSetFileItemData fills them from the controls, and IModeExportFile writes them. To import,
 * IModeImportFile pairs the lines and checks the first two names against the format, then
 * IModeGetFileItemData pushes each recognised row back onto its control. The format entry's Type
 * picks the conversion: Convert Code goes through the ConvertList, Numeric through a
 * NumericUpDown, and String through a TextBox.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BCP_Setting_Tool.EMode;
using XML_Editor;

namespace BCP_Setting_Tool.IMode
{
    //-----------------
    // I-Mode ﾌｧｲﾙ制御
    // Same layout as the E-mode file: alternating lines, item name then value, mapped onto the
    // "IModeInitialValue" controls by the format JSON (AppConfig.IModeFileFormat).
    //------------------
    public class IModeFileCtrl
    {
        /// <summary>
        /// ファイルデータ作成（[項目名, ""] をフォーマット順に）
        /// </summary>
        public static List<List<string>> IModeCreateFileData(FileFormatEntry FileFormat)
        {
            // Rows follow FormatData one-to-one, so row i holds the item name of FormatData[i].
            // Each value starts empty until IModeSetFileItemData fills it, and an empty format
            // gives an empty list.
            List<List<string>> IModeFileData = new List<List<string>>();

            for (int i = 0; i < FileFormat.FormatData.Length; i++)
            {
                IModeFileData.Add(new List<string>());
                IModeFileData[i].Add(FileFormat.FormatData[i].ItemName);
                IModeFileData[i].Add("");
            }
            return IModeFileData;
        }

        /// <summary>
        /// 画面の値をファイルデータに設定する
        /// </summary>
        /// <returns>false:フォーマットの項目がファイルデータか画面にない</returns>
        public static bool IModeSetFileItemData(FileFormatEntry FileFormat, List<List<string>> FileData, Form1 form)
        {
            foreach (FileFormatEntry.Format Format in FileFormat.FormatData)
            {
                // "No Setting" rows keep what they hold (an imported value or "").
                if (Format.Type == "No Setting")
                {
                    continue;
                }
                // The row is found by item name, not by position, so rows read from a file in
                // another order still match. With duplicate names, only the first row is written.
                int i = FileData.FindIndex(delegate(List<string> Row) { return Row[0] == Format.ItemName; });
                if (i < 0)
                {   // 不正な書式名だった場合
                    // Returning false stops at the first missing item, and rows handled before it
                    // have already been overwritten.
                    return false;
                }
                // The control is found through the format's Title; ItemName is only the name
                // written in the file.
                ItemData Item = form.AppConfig.GetItemDataByTitle(Format.Title);
                if (Item == null)
                {
                    return false;
                }
                switch (Format.Type)
                {
                    case "Convert Code":
                        // A selection with no matching ConvertList entry writes an empty string.
                        FileData[i][1] = GetFileCode(Item, Format.ConvertList);
                        break;
                    case "Numeric":
                        // The cast to int drops any fraction, so a value of 12.7 is written as
                        // "12".
                        FileData[i][1] = ((int)((NumericUpDown)Item.ItemControl).Value).ToString();
                        break;
                    case "String":
                        FileData[i][1] = ((TextBox)Item.ItemControl).Text;
                        break;
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// ファイルデータを画面に設定する（フォーマットにない項目は読み飛ばす）
        /// </summary>
        public static bool IModeGetFileItemData(FileFormatEntry FileFormat, List<List<string>> FileData, Form1 form)
        {
            if (FileData == null)
            {
                return false;
            }
            foreach (List<string> Row in FileData)
            {
                // A file row whose name is not in the format is skipped. A format item that is
                // absent from the file leaves its control as it was.
                FileFormatEntry.Format Format = Array.Find(FileFormat.FormatData, delegate(FileFormatEntry.Format f) { return f.ItemName == Row[0]; });
                if (Format == null)
                {
                    continue;
                }
                ItemData Item = form.AppConfig.GetItemDataByTitle(Format.Title);
                if (Item == null)
                {
                    continue;
                }
                switch (Format.Type)
                {
                    case "Convert Code":
                        SetFileCode(Item, Row[1], Format.ConvertList);
                        break;
                    case "Numeric":
                        SetIntegerData(Item, Row[1]);
                        break;
                    case "String":
                        ((TextBox)Item.ItemControl).Text = Row[1];
                        break;
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// ファイルエクスポート
        /// </summary>
        public static bool IModeExportFile(string sFileName, List<List<string>> FileData)
        {
            List<string> SaveData = new List<string>();
            foreach (List<string> Row in FileData)
            {
                // Each row becomes two lines, name then value, which is the layout IModeImportFile
                // expects back.
                SaveData.Add(Row[0]);
                SaveData.Add(Row[1]);
            }
            return Utility.WriteFileStringArray(sFileName, SaveData);
        }

        /// <summary>
        /// ファイルインポート（null：異常）
        /// </summary>
        public static List<List<string>> IModeImportFile(string sFileName, FileFormatEntry FormatData)
        {
            List<string> ReadData = new List<string>();
            // A failed read and an odd line count both return null.
            if (Utility.GetFileStringData(sFileName, ReadData))
            {
                // An odd line count cannot be split into name/value pairs.
                if ((ReadData.Count % 2) != 0)
                {
                    return null;
                }
                return IModeImportData(ReadData, FormatData);
            }
            return null;
        }

        /// <summary>
        /// 読み込んだ行をファイルデータにする（null：異常）
        /// The first two names must be the first two names of the format: otherwise the data is a
        /// file of another format (another mode).
        /// </summary>
        public static List<List<string>> IModeImportData(List<string> ReadData, FileFormatEntry FormatData)
        {
            List<List<string>> FileData = new List<List<string>>();
            // The bound Count - 1 keeps i + 1 inside the list. A trailing unpaired line would
            // simply be left out.
            for (int i = 0; i < (ReadData.Count - 1); i += 2)
            {
                FileData.Add(new List<string> { ReadData[i], ReadData[i + 1] });
            }
            // Fewer than two rows also fails, so a one-pair file returns null even when its name
            // matches. Once two rows exist, the format must hold at least two entries for this
            // check.
            if ((FileData.Count < 2) || (FormatData.FormatData[0].ItemName != FileData[0][0]) || (FormatData.FormatData[1].ItemName != FileData[1][0]))
            {
                return null;
            }
            return FileData;
        }

        /// <summary>
        /// 選択中の項目のファイルコード（変換がなければ""）
        /// </summary>
        private static string GetFileCode(ItemData Item, FileFormatEntry.Convert[] ConvertList)
        {
            // With nothing selected (SelectedIndex -1), code 0 is looked up, so a ConvertList
            // entry with SelectCode 0 can still supply a value.
            int iSelectCode = 0;
            if (((ComboBox)Item.ItemControl).SelectedIndex >= 0)
            {
                // The selected index is used directly as an index into selectItem, so selectItem
                // must follow the ComboBox's item order.
                iSelectCode = Item.selectItem[((ComboBox)Item.ItemControl).SelectedIndex].iCode;
            }
            foreach (FileFormatEntry.Convert Convert in ConvertList)
            {
                if (Convert.SelectCode == iSelectCode)
                {
                    return Convert.FileCode;
                }
            }
            return "";
        }

        /// <summary>
        /// ファイルコードの項目を選択する
        /// </summary>
        private static void SetFileCode(ItemData Item, string Data, FileFormatEntry.Convert[] ConvertList)
        {
            // The first entry with this file code whose select code exists among the items wins.
            // If none matches, the current selection stays.
            foreach (FileFormatEntry.Convert Convert in ConvertList)
            {
                if (Convert.FileCode == Data)
                {
                    int i = Item.selectItem.FindIndex(delegate(SelectItem s) { return s.iCode == Convert.SelectCode; });
                    if (i >= 0)
                    {
                        ((ComboBox)Item.ItemControl).SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 数値設定
        /// A value that is not a number or is out of the control's range leaves the control as it
        /// is (SetItemImportData has set the defaults just before).
        /// </summary>
        private static void SetIntegerData(ItemData Item, string Data)
        {
            NumericUpDown UpDown = (NumericUpDown)Item.ItemControl;
            decimal Value;
            // decimal.TryParse uses the current culture, so the decimal separator follows the PC's
            // settings. For example, with a range of 0 to 100, "42" sets 42 while "150" is
            // ignored.
            if (decimal.TryParse(Data, out Value) && (Value >= UpDown.Minimum) && (Value <= UpDown.Maximum))
            {
                UpDown.Value = Value;
            }
        }
    }
}
