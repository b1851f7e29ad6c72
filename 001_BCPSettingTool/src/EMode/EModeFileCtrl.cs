/*
 * Converts E-Mode settings between the main form's controls and a list of [name, value] rows, and
 * between those rows and a text file of alternating name and value lines. Writing goes
 * EModeCreateFileData → EModeSetFileItemData → EModeExportFile. Reading goes EModeImportFile →
 * EModeImportData → EModeGetFileItemData. Each format entry's Type picks the conversion: a combo
 * box through a code table, a NumericUpDown scaled by 1 or 10, or a TextBox. Around the control
 * access, UnitConversion is called on the EModeInitialValue view, before values are read and after
 * they are written.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using XML_Editor;


namespace BCP_Setting_Tool.EMode
{
    //-----------------
    // E-Mode ﾌｧｲﾙ制御
    //------------------
    public class EModeFileCtrl
    {
        //=========================
		// ファイルデータ作成
		// 
		// [Input]  
		//    EModeFileFormat   : なしで使用
		//    
		// [Output]
		//
		//  <返却値>
		//    作成ファイルデータ
		//    
		//=========================
        public static List<List<string>> EModeCreateFileData(FileFormatEntry FileFormat)
        {
            List<List<string>> EModeFileData   = new List<List<string>>();

            // One two-element row per format entry, in format order: the entry's ItemName and an
            // empty value, e.g. [name0, ""], [name1, ""].
            for (int i = 0; i < FileFormat.FormatData.Length; i++)
            {
                EModeFileData.Add(new List<string>());
                EModeFileData[i].Add(FileFormat.FormatData[i].ItemName);
                EModeFileData[i].Add("");
            }
            return EModeFileData;
        }

        //=========================
        // ファイルアイテム情報設定
        // 
        // [Input]  
        //    EModeFileFormat   : ファイルフォーマット
        //    EModeFileData     : 格納するファイルの読み込みデータ情報
        //    form              : メインフォーム
        //    
        // [Output]
        //
        //  <返却値>
        //    true              : 正常
        //    false             : 異常発生
        //=========================
        public static bool EModeSetFileItemData(FileFormatEntry FileFormat, List<List<string>> FileData, Form1 form)
        {
            //==================================
            // アイテムを取り出してファイルデータ作成
            //==================================
            UnitConversion.ChangeUnitCreateCommand(form.AppConfig.GetViewDataByName("EModeInitialValue"));

            // ChangeUnitCreateCommand on the EModeInitialValue view runs before any control is
            // read below, so the rows receive the values present after that call.
            foreach (FileFormatEntry.Format Format in FileFormat.FormatData)
            {
                // Entries of this type have no control; their row keeps its current value and is
                // not searched for.
                if (Format.Type == "No Setting")
                {
                    continue;
                }
                else
                {
                    int i;
                    // Linear search for the row named like this entry; i ends at FileData.Count
                    // when there is none, and with duplicate names the first row is used.
                    for (i = 0; i < FileData.Count; i++)
                    {
                        if (FileData[i][0] == Format.ItemName)
                        {
                            break;
                        }
                    }
                    // One unmatched entry fails the call; rows filled for earlier entries keep
                    // their new values.
                    if (i >= (FileData.Count))
                    {   // 不正な書式名だった場合
                        return false;
                    }

                    // Rows are matched by ItemName, controls by Title.
                    ItemData Item = form.AppConfig.GetItemDataByTitle(Format.Title);
                    // Only Convert Code Array skips the missing-control check; as no case below
                    // handles that type, such an entry leaves its row value as it was.
                    if ((Format.Type != "Convert Code Array") && (Item == null))
                    {
                        return false;
                    }

                    switch (Format.Type)
                    {
                        case "Convert Code":
                            FileData[i][1] = GetFileCode(Item, Format.ConvertList);
                            break;
                        case "Numeric":
                            FileData[i][1] = GetIntegerData(1, Item);
                            break;
                        case "Numeric-10":
                            // Weight 10 writes one decimal place as a whole number, e.g. 12.3
                            // becomes "123".
                            FileData[i][1] = GetIntegerData(10, Item);
                            break;
                        case "String":
                            FileData[i][1] = GetStringData(Item);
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
		// ファイルアイテム情報取得
		// 
		// [Input]  
        //    EModeFileFormat   : ファイルフォーマット
        //    EModeFileData     : 取得したファイルの読み込みデータ情報
		//    form              : メインフォーム
		//    
		// [Output]
		//
		//  <返却値>
        //    true              : 正常
        //    false             : 異常発生
		//=========================
        public static bool EModeGetFileItemData(FileFormatEntry FileFormat, List<List<string>> FileData, Form1 form)
        {
            //==========================
            // アイテムを取り出してファイルデータ作成
            //==========================
            foreach (List<string> Row in FileData)
            {
                // The file's rows drive this loop: unknown row names are skipped, and format
                // entries with no row leave their control unchanged.
                FileFormatEntry.Format Format = GetEModeFormatToName(Row[0], FileFormat);
                if (Format != null)
                {
                    // Item is null if no control carries Format.Title, which refuses the data.
                    // "No Setting" entries do not use it.
                    ItemData Item = form.AppConfig.GetItemDataByTitle(Format.Title);
                    if ((Format.Type != "Convert Code Array") && (Format.Type != "No Setting") && (Item == null))
                    {
                        return false;
                    }

                    // Each case reverses the matching case in EModeSetFileItemData with the same
                    // weight; unhandled types, Convert Code Array included, do nothing.
                    switch (Format.Type)
                    {
                        case "Convert Code":
                            SetFileCode(Item, Row[1], Format.ConvertList);
                            break;
                        case "Numeric":
                            SetIntegerData(1, Item, Row[1]);
                            break;
                        case "Numeric-10":
                            // "123" read back shows 12.3 on a control with decimal places and 12
                            // on one without, through integer division.
                            SetIntegerData(10, Item, Row[1]);
                            break;
                        case "String":
                            SetStringData(Item, Row[1]);
                            break;
                        case "No Setting":
                        default:
                            break;
                    }
                }
            }
            // Called once after all rows are applied and just before returning true; the early
            // false return above leaves without it.
            UnitConversion.ChangeUnitGetData(form.AppConfig.GetViewDataByName("EModeInitialValue"));
            return true;
        }
        //=========================
		// ファイルエクスポート
		// 
		// [Input]  
		//    sFileName      : ファイル名
        //    EModeFileData  : E-Modeｾﾃｨﾝｸﾞﾌｧｲﾙﾃﾞｰﾀ情報
		//    
		// [Output]
		//
		//  <返却値>
		//    true            : 正常終了
		//    false           : 異常終了
		//
		//=========================
        public static bool EModeExportFile(string sFileName, List<List<string>> FileData)
        {
            List<string> SaveData   = new List<string>();
            
            // Two lines per row, name then value, so [A, 1] and [B, ""] become A, 1, B and an
            // empty line, the layout EModeImportFile expects.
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
        //    FormatData      : E-Mode情報を参照する
		//    
		// [Output]
		//
		//  <返却値>
		//    null            : 異常終了
		//    E-Modeファイル   : 取得したE-Modeファイル
		//
		//=========================
        public static List<List<string>> EModeImportFile(string sFileName, FileFormatEntry FormatData)
        {
            List<string> ReadData = new List<string>();
            

            //==================================
            // 上記フォーマットに沿っていないエラーあり
            //==================================
            if (Utility.GetFileStringData(sFileName, ReadData)) {
                // An odd line count cannot be name/value pairs and is refused before pairing.
                if ((ReadData.Count % 2) != 0) {
                    return null;
                }

                return EModeImportData(ReadData, FormatData);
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
		//    ＥＭｏｄｅﾊﾟﾗﾒｰﾀ : 
		//=========================
        public static List<List<string>> EModeImportData(List<string> ReadData, FileFormatEntry FormatData)
        {
            List<List<string>> FileData = new List<List<string>>();
            
            // Pairs consecutive lines into rows; stopping before Count - 1 drops an unpaired last
            // line, so five lines give two rows.
            for (int i = 0; i < (ReadData.Count - 1); i += 2) {
                FileData.Add(new List<string>());
                FileData[i / 2].Add(ReadData[i]);
                FileData[i / 2].Add(ReadData[i + 1]);
            }
            // Header check: at least two rows whose names equal the first two format ItemNames in
            // order; anything else is refused with null.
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
        public static FileFormatEntry.Format GetEModeFormatToName(string Name, FileFormatEntry FormatEntry)
        {
            // First entry whose ItemName equals Name exactly, or null.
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
        public static FileFormatEntry.Format GetEModeFormatToTitle(string Title, FileFormatEntry FormatEntry)
        {
            // First entry whose Title equals Title exactly, or null.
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
            // With no selection (SelectedIndex -1) the code stays 0 and is still looked up in the
            // table.
            int iSelectCode = 0;
            if (((ComboBox)Item.ItemControl).SelectedIndex >= 0)
            {
                // SelectedIndex indexes Item.selectItem, so both lists must share the same order.
                iSelectCode = Item.selectItem[((ComboBox)Item.ItemControl).SelectedIndex].iCode;
            }
            // Maps the selected code to its file text; the first match wins and an unlisted code
            // gives "". Example: code 1 with entries (1, "X") and (2, "Y") yields "X".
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
            // Reverse of GetFileCode: an entry whose FileCode equals Data gives a code, and the
            // first selectItem with that code is selected. Later entries with the same FileCode
            // are tried if the code is absent; with no match the selection stays as it was.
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
            // Scaled by the weight and cast to int, truncating toward zero: 12.34 with weight 10
            // gives 123.4, written as "123".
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
                // With decimal places the text is parsed as decimal and divided exactly, so "123"
                // / 10 = 12.3. Without them integer division applies, so "123" gives 12 and "12.3"
                // fails to parse.
                if (((NumericUpDown)Item.ItemControl).DecimalPlaces > 0)
                {
                    ((NumericUpDown)Item.ItemControl).Value = decimal.Parse(Data) / iWeight;
                }
                else
                {
                    ((NumericUpDown)Item.ItemControl).Value = (decimal)(int.Parse(Data) / iWeight);
                }
            }
            catch (Exception) {
                // Reached on a parse failure or a value the control rejects, such as one outside
                // its Minimum and Maximum; the unweighted Default text is used instead.
                if (((NumericUpDown)Item.ItemControl).DecimalPlaces > 0)
                {
                    ((NumericUpDown)Item.ItemControl).Value = decimal.Parse(Item.Default);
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
                // A comma follows every item, null ones included, so positions survive: A, null, B
                // give "A,,B,".
                ListCode += ",";
            }
            // Removes the final comma: "A,,B," becomes "A,,B".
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
            // Pairs split values with controls by position up to the shorter count; extra values
            // or controls are ignored, and null controls skip theirs.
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
