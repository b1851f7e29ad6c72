using System;
using System.Drawing;
using System.Windows.Forms;
using BCP_Setting_Tool;

namespace XML_Editor
{
    /// <summary>
    /// Utility の BCP Setting Tool 側の追加分。
    /// The shared Utility class lives in 002_XMLEditor/src/Utility.cs (linked into this project);
    /// the members here use BCP Setting Tool types (ItemData), which the XML editor does not
    /// compile, so they are kept in this part of the same partial class.
    /// </summary>
    partial class Utility
    {
        /// <summary>
        /// ResetPasswordChar      暗号化項目の伏せ字表示を解除する（初期値に戻す前に呼ぶ）。
        /// An encrypted item that shows a stored value as '●' gets a plain text box again, and the
        /// hidden value kept while the box had focus is dropped.
        /// </summary>
        /// <param name="Item">対象のItemData（TextBoxのアイテム）</param>
        public static void ResetPasswordChar(ItemData Item)
        {
            if (!Item.fEncrypt)
            {
                return;
            }
            ((TextBox)Item.ItemControl).PasswordChar = '\0';
            Item.fDispPasswordChar = false;
            Item.TempSaveData = "";
        }

        /// <summary>
        /// SetGridSetting      一覧グリッドに定義の表示設定（フォント・見出しの高さ）を当て、列を空にする。
        /// The grid's rows are fixed by the tool, so adding, deleting and reordering are turned off.
        /// </summary>
        /// <param name="Grid">対象のグリッド</param>
        /// <param name="Setting">定義ファイルの一覧設定（BasicList、BondingList）</param>
        public static void SetGridSetting(DataGridView Grid, DataGridViewSetting Setting)
        {
            Grid.Columns.Clear();
            if (Setting.FontName != "" && Setting.FontSize > 0)
            {
                Grid.Font = new Font(Setting.FontName, Setting.FontSize, Setting.Style);
            }
            if (Setting.ColumnHeight > 0)
            {
                Grid.ColumnHeadersHeight = Setting.ColumnHeight;
            }
            Grid.AllowUserToAddRows = false;
            Grid.AllowUserToDeleteRows = false;
            Grid.AllowUserToOrderColumns = false;
            Grid.RowHeadersVisible = false;
        }
    }
}
