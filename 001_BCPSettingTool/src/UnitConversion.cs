using System;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 単位変換（mm / inch）
    /// The unit item of a view (Flag 256, a ComboBox: index 0 mm, 1 or more inch) chooses which
    /// control each Flag 512 item shows (see SwitchUnit). Files and commands always use the mm
    /// control, so the values are carried across when the unit changes, before a command is
    /// created and after data has been read.
    /// </summary>
    public class UnitConversion
    {
        internal const decimal MM_PER_INCH = 25.4m;     // 1inch = 25.4mm

        /// <summary>
        /// 単位切替（単位アイテムの選択変更時）
        /// </summary>
        /// <param name="Item">単位アイテム（Flag 256）</param>
        /// <param name="View">単位アイテムのあるビュー</param>
        public static void ChangeUnit(ItemData Item, ViewData View)
        {
            if ((View == null) || !(Item.ItemControl is ComboBox))
            {
                return;
            }
            int iUnit = (((ComboBox)Item.ItemControl).SelectedIndex >= 1) ? 1 : 0;

            foreach (ItemData SwitchItem in View.ItemList)
            {
                if (!IsSwitchUnitItem(SwitchItem) || (SwitchItem.UnitControl.SelectUnit == iUnit))
                {
                    continue;
                }
                NumericUpDown MmCtrl = (NumericUpDown)SwitchItem.ItemControl;
                NumericUpDown InchCtrl = (NumericUpDown)SwitchItem.UnitControl.InchControl;

                if (iUnit == 0)
                {
                    // inch -> mm
                    SetMillimeterFromInch(MmCtrl, InchCtrl);
                    InchCtrl.Hide();
                    MmCtrl.Show();
                    if (SwitchItem.ItemUnit != null)
                    {
                        SwitchItem.ItemUnit.Text = SwitchItem.Unit;
                    }
                }
                else
                {
                    // mm -> inch
                    SetValue(InchCtrl, MmCtrl.Value / MM_PER_INCH);
                    MmCtrl.Hide();
                    InchCtrl.Show();
                    if ((SwitchItem.ItemUnit != null) && (SwitchItem.UnitControl.Unit.Count > 1) && (SwitchItem.UnitControl.Unit[1].Name != ""))
                    {
                        SwitchItem.ItemUnit.Text = SwitchItem.UnitControl.Unit[1].Name;
                    }
                }
                SwitchItem.UnitControl.SelectUnit = iUnit;
            }
        }

        /// <summary>
        /// コマンド作成前の変換：inch表示中の値をmmのコントロールに反映する
        /// </summary>
        /// <param name="View">対象ビュー</param>
        public static void ChangeUnitCreateCommand(ViewData View)
        {
            if (View == null)
            {
                return;
            }
            foreach (ItemData SwitchItem in View.ItemList)
            {
                if (IsSwitchUnitItem(SwitchItem) && (SwitchItem.UnitControl.SelectUnit != 0))
                {
                    SetMillimeterFromInch((NumericUpDown)SwitchItem.ItemControl, (NumericUpDown)SwitchItem.UnitControl.InchControl);
                }
            }
        }

        /// <summary>
        /// データ取得後の変換：mmのコントロールに設定された値をinch表示に反映する
        /// </summary>
        /// <param name="View">対象ビュー</param>
        public static void ChangeUnitGetData(ViewData View)
        {
            if (View == null)
            {
                return;
            }
            foreach (ItemData SwitchItem in View.ItemList)
            {
                if (IsSwitchUnitItem(SwitchItem) && (SwitchItem.UnitControl.SelectUnit != 0))
                {
                    SetValue((NumericUpDown)SwitchItem.UnitControl.InchControl, ((NumericUpDown)SwitchItem.ItemControl).Value / MM_PER_INCH);
                }
            }
        }

        /// <summary>
        /// 単位切替の対象アイテム（Flag 512でinch用コントロールがある）
        /// </summary>
        private static bool IsSwitchUnitItem(ItemData Item)
        {
            return ((Item.Flag & 512) != 0) && (Item.UnitControl != null) &&
                   (Item.ItemControl is NumericUpDown) && (Item.UnitControl.InchControl is NumericUpDown);
        }

        /// <summary>
        /// inchの値をmmのコントロールに設定する
        /// An inch value that is just the mm value rounded (not edited in inch) leaves the mm value
        /// as it is, so switching back and forth loses no precision.
        /// </summary>
        private static void SetMillimeterFromInch(NumericUpDown MmCtrl, NumericUpDown InchCtrl)
        {
            if (Math.Round(MmCtrl.Value / MM_PER_INCH, InchCtrl.DecimalPlaces, MidpointRounding.AwayFromZero) != InchCtrl.Value)
            {
                SetValue(MmCtrl, InchCtrl.Value * MM_PER_INCH);
            }
        }

        /// <summary>
        /// コントロールの小数桁で丸め、範囲内に収めて設定する
        /// </summary>
        private static void SetValue(NumericUpDown UpDown, decimal Value)
        {
            Value = Math.Round(Value, UpDown.DecimalPlaces, MidpointRounding.AwayFromZero);
            if (Value < UpDown.Minimum)
            {
                Value = UpDown.Minimum;
            }
            if (Value > UpDown.Maximum)
            {
                Value = UpDown.Maximum;
            }
            UpDown.Value = Value;
        }
    }
}
