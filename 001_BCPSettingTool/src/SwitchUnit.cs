using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 単位切替（mm / inch）の情報
    /// An item with Flag 512 has two NumericUpDown controls: ItemData.ItemControl holds the value in
    /// Unit[0] (mm, the unit of files and commands) and InchControl holds it in Unit[1] (inch).
    /// Only the one of the unit chosen in the view's unit item (Flag 256) is shown.
    /// </summary>
    public class SwitchUnit
    {
        /// <summary>
        /// 単位ごとの範囲
        /// </summary>
        public class UnitRange
        {
            public string Name = "";    // 単位表示（補助ラベルの文字列）
            public decimal Min;         // 最小値
            public decimal Max;         // 最大値
            public decimal Value;       // 初期値
        }

        /// <summary>
        /// [0] mm, [1] inch
        /// </summary>
        public List<UnitRange> Unit = new List<UnitRange>();

        /// <summary>
        /// inch入力用コントロール（ViewPanelControlが作成する）
        /// </summary>
        public Control InchControl;

        /// <summary>
        /// 現在表示している単位（Unitの要素番号）
        /// </summary>
        public int SelectUnit;
    }
}
