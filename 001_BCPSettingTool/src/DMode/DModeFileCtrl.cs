/*
 * Converts D-Mode settings between the main form's controls and a list of [name, value] rows, and
 * between those rows and a text file of alternating name and value lines. Writing goes
 * DModeCreateFileData (skeleton) → DModeSetFileItemData (values read from controls) →
 * DModeExportFile. Reading goes DModeImportFile → DModeImportData (pairing and header check) →
 * DModeGetFileItemData (values pushed into controls). Each format entry's Type picks the
 * conversion: a combo box through a code table, a NumericUpDown scaled by a weight, a TextBox, or
 * a comma-joined group of combo boxes. All members are static and share no state; controls are
 * found through form.AppConfig by title.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using System.Xml.Serialization;
using BCP_Setting_Tool.EMode;
using XML_Editor;


namespace BCP_Setting_Tool.DMode
{
    //-----------------
    // D-Mode ﾌｧｲﾙ制御
    //------------------
    public class DModeFileCtrl
    {
        //=========================
		// ファイルデータ作成
		// 
		// [Input]  
		//    DModeFileFormat   : なしで使用
		//    
		// [Output]
		//
		//  <返却値>
		//    作成ファイルデータ
		//    
		//=========================
        public static List<List<string>> DModeCreateFileData(FileFormatEntry FileFormat)
        {
            List<List<string>> DModeFileData = new List<List<string>>();

            // Builds the skeleton that DModeSetFileItemData fills and DModeExportFile writes: one
            // two-element row per format entry, in format order, holding the entry's ItemName and
            // an empty value. With three entries the result is [name0, ""], [name1, ""], [name2,
            // ""].
            for (int i = 0; i < FileFormat.FormatData.Length; i++)
            {
                DModeFileData.Add(new List<string>());
                DModeFileData[i].Add(FileFormat.FormatData[i].ItemName);
                DModeFileData[i].Add("");
            }
            return DModeFileData;
        }

        //=========================
        // ファイルアイテム情報設定
        // 
        // [Input]  
        //    DModeFileFormat   : ファイルフォーマット
        //    DModeFileData     : 格納するファイルの読み込みデータ情報
        //    form              : メインフォーム
        //    
        // [Output]
        //
        //  <返却値>
        //    true              : 正常
        //    false             : 異常発生
        //=========================
        public static bool DModeSetFileItemData(FileFormatEntry FileFormat, List<List<string>> FileData, Form1 form)
        {
            //==================================
            // アイテムを取り出してファイルデータ作成
            //==================================
            foreach (FileFormatEntry.Format Format in FileFormat.FormatData)
            {
                // This type has no control behind it, so its row keeps whatever value it already
                // holds (empty in a fresh skeleton), and no row lookup is done.
                if (Format.Type == "No Setting")
                {
                    continue;
                }

                int i;
                // Linear search for the row whose first element equals this entry's ItemName; i
                // ends at FileData.Count when none matches, and with duplicate names the first row
                // is used.
                for (i = 0; i < FileData.Count; i++)
                {
                    if (FileData[i][0] == Format.ItemName)
                    {
                        break;
                    }
                }
                // A format entry with no matching row fails the whole call; rows already written
                // for earlier entries keep their new values.
                if (i >= (FileData.Count))
                {   // 不正な書式名だった場合
                    return false;
                }

                // Controls are looked up by Title, while rows are matched by ItemName; ItemName is
                // the key written to the file, Title the key of the on-screen item.
                ItemData Item  = form.AppConfig.GetItemDataByTitle(Format.Title);

                // Array entries look up their own list of titles below, so only they may lack a
                // control under Format.Title; any other type without one fails the call.
                if ((Format.Type != "Convert Code Array") && (Item == null))
                {
                    return false;
                }


                // The value goes into column 1 of the matched row and column 0 keeps the name; an
                // unrecognised type leaves the value untouched.
                switch (Format.Type)
                {
                    case "Convert Code":
                        FileData[i][1] = GetFileCode(Item, Format.ConvertList);
                        break;
                    case "Numeric":
                        FileData[i][1] = GetIntegerData(1, Item);
                        break;
                    case "Numeric-100":
                        // Weight 100 writes the control value as a whole number, e.g. 1.25 becomes
                        // "125".
                        FileData[i][1] = GetIntegerData(100, Item);
                        break;
                    case "String":
                        FileData[i][1] = GetStringData(Item);
                        break;
                    case "Convert Code Array":
                        List<ItemData> ItemList = new List<ItemData>();
                        // A title with no control adds null to the list, which GetStringArrayData
                        // writes as an empty slot between commas.
                        foreach (string TitleName in Format.ItemList)
                        {
                            ItemList.Add(form.AppConfig.GetItemDataByTitle(TitleName));
                        }
                        FileData[i][1] = GetStringArrayData(ItemList, Format.ConvertList);
                        break;
                    case "No Setting":
                    default:
                        break;
                }
            }
            return true;
        }
        //=========================
		// ファイルアイテム情報取得
		// 
		// [Input]  
        //    DModeFileFormat   : ファイルフォーマット
        //    DModeFileData     : 取得したファイルの読み込みデータ情報
		//    form              : メインフォーム
		//    
		// [Output]
		//
		//  <返却値>
        //    true              : 正常
        //    false             : 異常発生
		//=========================
        public static bool DModeGetFileItemData(FileFormatEntry FileFormat, List<List<string>> FileData, Form1 form)
        {
            //==========================
            // アイテムを取り出してファイルデータ作成
            //==========================
            foreach (List<string> Row in FileData)
            {
                // The file's rows drive this loop: a row whose name has no format entry is
                // skipped, and a format entry with no row leaves its control as it was.
                FileFormatEntry.Format Format = GetDModeFormatToName(Row[0], FileFormat);
                if (Format != null)
                {
                    // Item is null if no control carries Format.Title, which refuses the data.
                    // Array and "No Setting" entries do not use it.
                    ItemData Item   = form.AppConfig.GetItemDataByTitle(Format.Title);

                    if ((Format.Type != "Convert Code Array") && (Format.Type != "No Setting") && (Item == null))
                    {
                        return false;
                    }


                    // Each case is the reverse of the matching case in DModeSetFileItemData and
                    // uses the same weight, so "125" with weight 100 shows 1.25 again on a control
                    // with decimal places.
                    switch (Format.Type)
                    {
                        case "Convert Code":
                            SetFileCode(Item, Row[1], Format.ConvertList);
                            break;
                        case "Numeric":
                            SetIntegerData(1, Item, Row[1]);
                            break;
                        case "Numeric-100":
                            SetIntegerData(100, Item, Row[1]);
                            break;
                        case "String":
                            SetStringData(Item, Row[1]);
                            break;
                        case "Convert Code Array" :
                            List<ItemData>  ItemList = new List<ItemData>();
                            foreach (string TitleName in Format.ItemList)
                            {
                                ItemList.Add(form.AppConfig.GetItemDataByTitle(TitleName));
                            }
                            // The comma-separated value is spread over the looked-up controls in
                            // Format.ItemList order.
                            SetStringArrayData(ItemList, Row[1], Format.ConvertList);
                            break;
                        case "No Setting":
                        default:
                            break;
                    }
                }
            }
            return true;
        }
        //=========================
		// ファイルエクスポート
		// 
		// [Input]  
		//    sFileName      : ファイル名
        //    DModeFileData  : Ｄ－Ｍｏｄｅｾﾃｨﾝｸﾞﾌｧｲﾙﾃﾞｰﾀ情報
		//    
		// [Output]
		//
		//  <返却値>
		//    true            : 正常終了
		//    false           : 異常終了
		//
		//=========================
        public static bool DModeExportFile(string sFileName, List<List<string>> FileData)
        {
            List<string> SaveData   = new List<string>();
            
            // Flattens each row into two lines, name then value, so rows [A, 1] and [B, ""] become
            // the lines A, 1, B and an empty line; DModeImportFile reads this layout back.
            foreach(List<string> Row in FileData) {
                SaveData.Add(Row[0]);
                SaveData.Add(Row[1]);
            }

            // Returns whatever Utility.WriteFileStringArray reports.
            return Utility.WriteFileStringArray(sFileName, SaveData);
        }

        //=========================
		// ファイルインポート
		// 
		// [Input]  
        //    sFileName       : インポートファイル名
        //    FormatData      : Ｄ－Ｍｏｄｅ情報を参照する
		//    
		// [Output]
		//
		//  <返却値>
		//    null            : 異常終了
		//    Ｄ－Ｍｏｄｅﾌｧｲﾙ   : 取得したＤ－Ｍｏｄｅﾌｧｲﾙ
		//
		//=========================
        public static List<List<string>> DModeImportFile(string sFileName, FileFormatEntry FormatData)
        {
            List<string> ReadData = new List<string>();


            //==================================
            // 上記フォーマットに沿っていないエラーあり
            //==================================
            if (Utility.GetFileStringData(sFileName, ReadData)) {
                // The file must hold name/value pairs, so an odd line count is rejected before any
                // pairing.
                if ((ReadData.Count % 2) != 0) {
                    return null;
                }

                return DModeImportData(ReadData, FormatData);
            }
            // Also null when Utility.GetFileStringData reports failure.
            return null;
        }

        //=========================
		// パラメータ取得
		// 
		// [Input]  
		//    ReadData	    : 読み込みﾊﾟﾗﾒｰﾀ
		//    FormatData    : 機種固有ﾊﾟﾗﾒｰﾀ 
		//    
		// [Output]
		//
		//  <返却値>
		//    null            : 異常終了
		//    Ｄ－Ｍｏｄｅﾊﾟﾗﾒｰﾀ : 
		//=========================
        public static List<List<string>> DModeImportData(List<string> ReadData, FileFormatEntry FormatData)
        {
            List<List<string>> FileData = new List<List<string>>();

            // Pairs consecutive lines into rows; i stops before Count - 1, so an unpaired last
            // line is dropped, e.g. five lines give two rows.
            for (int i = 0; i < (ReadData.Count - 1); i += 2)
            {
                FileData.Add(new List<string>());
                FileData[i / 2].Add(ReadData[i]);
                FileData[i / 2].Add(ReadData[i + 1]);
            }
            // Works as a signature check: there must be at least two rows and their names must
            // equal the first two format ItemNames in order, otherwise the data is refused with
            // null.
            if ((FileData.Count < 2) || (FormatData.FormatData[0].ItemName != FileData[0][0]) || (FormatData.FormatData[1].ItemName != FileData[1][0]))
            {
                return null;
            }

            return FileData;
        }

        //=========================
        // 書式情報取得(名称検索)
        // 
        // [Input]  
        //     Name         : 項目名(オリジナル名称)
        //     FormatEntry  : ｴﾝﾄﾘｰ
        //     
        // [Output]
        //
        //  <返却値>
        //     書式情報
        //     
        //=========================
        public static FileFormatEntry.Format GetDModeFormatToName(string Name, FileFormatEntry FormatEntry)
        {
            // Returns the first entry whose ItemName equals Name exactly (ordinal, case-sensitive
            // string equality), or null.
            foreach (FileFormatEntry.Format Item in FormatEntry.FormatData)
            {
                if (Item.ItemName == Name)
                {
                    return Item;
                }
            }
            return null;
        }

        //=========================
        // 書式情報取得(タイトル検索)
        // 
        // [Input]  
        //     Title        : 項目名(タイトル)
        //     FormatEntry  : ｴﾝﾄﾘｰ
        //     
        // [Output]
        //
        //  <返却値>
        //     書式情報
        //     
        //=========================
        public static FileFormatEntry.Format GetDModeFormatToTitle(string Title, FileFormatEntry FormatEntry)
        {
            // Same search keyed on Title instead of ItemName; first match or null.
            foreach (FileFormatEntry.Format Item in FormatEntry.FormatData)
            {
                if (Item.Title == Title)
                {
                    return Item;
                }
            }
            return null;
        }

        //=========================
        // ファイルコード取得
        // 
        // [Input]  
        //    Item          : 対象のItemData
        //    ConvertList   : 書式情報
        //    
        // [Output]
        //
        //  <返却値>
        //    取得したファイルコード
        //    
        //=========================
        private static string GetFileCode(ItemData Item, FileFormatEntry.Convert[] ConvertList)
        {
            // With no selection (SelectedIndex -1) the code stays 0 and is looked up in the table
            // like any other code.
            int iSelectCode = 0;
            if (((ComboBox)Item.ItemControl).SelectedIndex >= 0)
            {
                // SelectedIndex indexes Item.selectItem directly, so the combo box items and
                // selectItem must be in the same order.
                iSelectCode = Item.selectItem[((ComboBox)Item.ItemControl).SelectedIndex].iCode;
            }
            // Translates the selected item's code into the text written to the file; the first
            // match wins and an unlisted code gives an empty string. Example: code 2 with entries
            // (1, "A") and (2, "B") yields "B".
            foreach (FileFormatEntry.Convert Convert in ConvertList)
            {
                if (Convert.SelectCode == iSelectCode)
                {
                    return Convert.FileCode;
                }
            }
            return "";
        }
        //=========================
        // ファイルコード設定
        // 
        // [Input]  
        //    Item          : 対象のItemData
        //    Data          : 設定データ
        //    ConvertList   : 書式情報
        //    
        // [Output]
        //
        //  <返却値>
        //    なし
        //    
        //=========================
        private static void SetFileCode(ItemData Item, string Data, FileFormatEntry.Convert[] ConvertList)
        {
            if (((ComboBox)Item.ItemControl).SelectedIndex >= 0)
            {
                string FileCode = ((ComboBox)Item.ItemControl).Items[((ComboBox)Item.ItemControl).SelectedIndex].ToString();
            }
            // Reverse of GetFileCode: finds an entry whose FileCode equals Data, then the first
            // selectItem with that entry's code, and selects its index. If the code is not in
            // selectItem, later entries with the same FileCode are tried; if nothing matches, the
            // selection is left unchanged.
            foreach (FileFormatEntry.Convert Convert in ConvertList)
            {
                if (Convert.FileCode == Data)
                {
                    for (int i = 0; i < Item.selectItem.Count; i++)
                    {
                        if (Convert.SelectCode == Item.selectItem[i].iCode)
                        {
                            ((ComboBox)Item.ItemControl).SelectedIndex = i;
                            return;
                        }
                    }
                }
            }
            return;
        }

        //=========================
        // 数値取得
        // 
        // [Input]  
        //    iWeight          : アップダウンコントロール値に対する重み
        //    Item             : 対象のItemData
        //    
        // [Output]
        //
        //  <返却値>
        //    取得した数値
        //    
        //=========================
        private static string GetIntegerData(int iWeight, ItemData Item)
        {
            // Multiplies by the weight and casts to int, which truncates toward zero: 1.259 with
            // weight 100 gives 125.9, written as "125".
            return ((int)(((NumericUpDown)Item.ItemControl).Value * iWeight)).ToString();
        }
        //=========================
        // 数値設定
        // 
        // [Input]  
        //    iWeight          : アップダウンコントロールに対する重み
        //    Item             : 対象のItemData
        //    Data             : 設定データ
        //    
        // [Output]
        //
        //  <返却値>
        //    なし
        //    
        //=========================
        private static void SetIntegerData(int iWeight, ItemData Item, string Data)
        {
            try {
                // With decimal places the text is parsed as double and divided by the weight, so
                // "125" with weight 100 becomes 1.25. Without them int.Parse and integer division
                // are used, so "125" becomes 1 and text such as "1.5" fails to parse.
                if (((NumericUpDown)Item.ItemControl).DecimalPlaces > 0)
                {
                    ((NumericUpDown)Item.ItemControl).Value = (decimal)(double.Parse(Data) / iWeight);
                }
                else
                {
                    ((NumericUpDown)Item.ItemControl).Value = (decimal)(int.Parse(Data) / iWeight);
                }
            }
            catch (Exception) {
                // Reached when Data does not parse or the control rejects the value, e.g. one
                // outside its Minimum and Maximum; the item's Default text is then parsed without
                // any weight and assigned instead.
                if (((NumericUpDown)Item.ItemControl).DecimalPlaces > 0)
                {
                    ((NumericUpDown)Item.ItemControl).Value = (decimal)double.Parse(Item.Default);
                }
                else
                {
                    ((NumericUpDown)Item.ItemControl).Value = int.Parse(Item.Default);
                }
            }
        }


        //=========================
        // 文字列取得
        // 
        // [Input]  
        //     Item         : 対象のItemData
        //     
        // [Output]
        //
        //  <返却値>
        //     取得した文字列
        //     
        //=========================
        private static string GetStringData(ItemData Item)
        {
            return ((TextBox)Item.ItemControl).Text;
        }
        //=========================
        // 文字列設定
        // 
        // [Input]  
        //     Item         : 対象のItemData
        //     Data         : 設定データ
        //     
        // [Output]
        //
        //  <返却値>
        //     なし
        //     
        //=========================
        private static void SetStringData(ItemData Item, string Data)
        {
            ((TextBox)Item.ItemControl).Text = Data;
        }

        //=========================
        // 配列コード取得
        // 
        // [Input]  
        //     ItemList     : 対象のItemDataのリスト
        //     ConvertList  : 書式情報
        //     
        // [Output]
        //
        //  <返却値>
        //     取得した文字列
        //     
        //=========================
        private static string GetStringArrayData(List<ItemData> ItemList, FileFormatEntry.Convert[] ConvertList)
        {
            string ListCode = "";
            foreach (ItemData Item in ItemList)
            {
                if (Item != null)
                {
                    ListCode += GetFileCode(Item, ConvertList);
                }
                // The comma is added after every item, null ones included, so positions are kept:
                // items A, null, B give "A,,B,".
                ListCode += ",";
            }
            // Drops the trailing comma, so "A,,B," becomes "A,,B".
            return ListCode.Substring(0, (ListCode.Length - 1));
        }
        //=========================
        // 配列コード設定
        // 
        // [Input]  
        //     ItemList     : 対象のItemDataのリスト
        //     Data         : 設定データ
        //     ConvertList  : 書式情報
        //     
        // [Output]
        //
        //  <返却値>
        //     なし
        //     
        //=========================
        private static void SetStringArrayData(List<ItemData> ItemList, string Data, FileFormatEntry.Convert[] ConvertList)
        {
            string[] ListCode = Data.Split(',');
            // Values and controls are paired by position and the shorter list sets the count, so
            // extra values or extra controls are ignored. Example: "A,,B" gives "A", "" and "B";
            // null controls skip their value.
            for (int i = 0; ((i < ItemList.Count) && (i < ListCode.Length)); i++)
            {
                if (ItemList[i] != null)
                {
                    SetFileCode(ItemList[i], ListCode[i], ConvertList);
                }
            }
        }
    }
}
