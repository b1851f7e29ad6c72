namespace BCP_Setting_Tool
{
	using IPAddressControlLib;
	using System;
	using System.IO;
	using System.IO.Compression;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Text.RegularExpressions;
	using XML_Editor;

	///************************************************************************************/
	/// <summary>コントロール描画メソッド定義</summary>
	///************************************************************************************/
	public class ViewPanelControl
	{
		/// <summary>
		/// Owning form through which every view, AppConfig setting and communication thread in this
		/// class is reached; the constructor stores it, and every other member depends on it.
		/// </summary>
		private Form1 MainForm;
		/// <summary>
		/// Popup of log commands for the GetLog button. ChangeExtendedMode builds it for
		/// non-Parameter panels, and button_Click shows it only in fExtendMode when it holds at
		/// least one entry; until then it is null and GetLog takes the single-command path.
		/// </summary>
		private ContextMenuStrip contextMenu;
		/// <summary>
		/// Last SelectedIndex seen for the HtmlType combo, so HtmlXmlView.ChangeROMType runs only
		/// when the index really changes. Starting at -1 makes the first selection count as a
		/// change, even index 0. The value is held per instance, not per item.
		/// </summary>
		private int oldHtmlTypeIndex = -1;

		///********************************************************************************/
		/// <summary>コンストラクタ処理（絶対に必要）</summary>
		///********************************************************************************/
		public ViewPanelControl(Form1 form)
		{
			MainForm = form;
		}

		///********************************************************************************/
		/// <summary>コントロールの一括生成</summary>
		///********************************************************************************/
		public bool CreateViewAllItem(ViewData PanelData)
		{
			// Items are built in ItemList order. The group logic in GroupCheck_Click,
			// ChaekAllItemStatusFlag and GroupItemEnable relies on this order: every item after a
			// GroupCheck belongs to it until the next GroupCheck.
			foreach (ItemData Item in PanelData.ItemList) 
			{
				// An item whose Type matches no case keeps fResult true and gets no control, so
				// the loop simply moves on.
				bool fResult = true;

				// ControlTypeにより生成を作ることを分ける
				switch (Item.Type) 
				{
					case "GroupCheck":		// グループ（チェックボックス付き）
						fResult = CreateItemGroupCheck(Item, PanelData.ViewPanel);
						break;
					case "Group":			// グループ
						fResult = CreateItemGroup(Item, PanelData.ViewPanel);
						break;
					case "Label":			// テキストラベル
						fResult = CreateItemLabel(Item, PanelData.ViewPanel);
						break;
					case "ComboBox":		// コンボボックス
						fResult = CreateItemComboBox(Item, PanelData.ViewPanel);
						break;
					case "CheckedListBox":	// チェックボックス付きリスト
						fResult = CreateItemCheckListBox(Item, PanelData.ViewPanel);
						break;
					case "NumericUpDown":	// 数値倍からしボタン
						fResult = CreateItemNumericUpDown(Item, PanelData.ViewPanel);
						break;
					case "MaskedTextBox":	// 書式付きテキスト
						fResult = CreateItemMaskedTextBox(Item, PanelData.ViewPanel);
						break;
					case "IPAddress":
						fResult = CreateItemIPAddress(Item, PanelData.ViewPanel);
						break;
					case "TextBox":			// テキスト書式なし
						fResult = CreateItemTextBox(Item, PanelData.ViewPanel);
						break;
					case "PathName":		// パス指定
						fResult = CreateItemPathName(Item, PanelData.ViewPanel);
						break;
					case "FileName":		// ファイル名指定
						fResult = CreateItemFileName(Item, PanelData.ViewPanel);
						break;
					case "CheckBox":		// チェックボックス（エキスパートモードでも表示）
						fResult = CreateItemCheckBox(Item, PanelData.ViewPanel);
						break;
					case "ListBox":			// リストボックス
						fResult = CreateItemListBox(Item, PanelData.ViewPanel);
						break;
					case "ListView":		// リストビュー
						fResult = CreateItemListView(Item, PanelData.ViewPanel);
						break;
					case "DateTime":		// 日時コントロール
						fResult = CreateItemDateTime(Item, PanelData.ViewPanel);
						break;
					case "Button":			// ボタン
						fResult = CreateItemButton(Item, PanelData.ViewPanel);
						break;
					case "DataGridView":	// データグリッドビュー
						fResult = CreateDataGridView(Item, PanelData.ViewPanel);
						break;
					case "ImagePanel":		// イメージ表示パネル
						fResult = CreatImagePanel(Item, PanelData.ViewPanel);
						break;
				}
				// The first creator that reports failure ends the build with false;
				// SetDefaultViewAllItem then does not run for this panel.
				if (!fResult) 
				{
					return(false);
				}
			}
			// Defaults are applied only after every control exists, because SetDefaultViewAllItem
			// casts ItemControl and SubControl for each item type.
			SetDefaultViewAllItem(PanelData);
			return(true);
		}
		///********************************************************************************/
		/// <summary>イメージ表示用パネルコントロールの生成</summary>
		///********************************************************************************/
		private bool CreatImagePanel(ItemData itemData, Panel ViewPanel)
		{
			// The title label sits at Location and the image panel at Location plus Offset; for
			// example Location (10, 20) with Offset (0, 20) puts the title at (10, 20) and the
			// panel at (10, 40).
			if (!CreateItemLabel(itemData, ViewPanel))
			{
				return(false);
			}

			// パネルコントロールの基本情報を設定
			PanelEx ImagePanel	= new PanelEx();
			ImagePanel.Location	= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ImagePanel.Size		= new Size(itemData.CtlSize.Width, itemData.CtlSize.Height);
			ImagePanel.BackColor	= Color.LightGray;
			ImagePanel.BorderStyle	= BorderStyle.FixedSingle;
			// The panel draws nothing itself: GaijiView.ImgPanel_Paint does all painting, and
			// PanelEx's buffering styles apply to those repaints.
			ImagePanel.Paint		+= new PaintEventHandler(MainForm.GaijiView.ImgPanel_Paint);

			itemData.ItemControl = ImagePanel;
			ViewPanel.Controls.Add(itemData.ItemControl);

			// ImagePanel下にコントロールを追加
			if (itemData.Title == "GaijiImage")
			{
				// Only the GaijiImage panel gets an extra label on its title row, starting 50 px
				// right of the title and 16 px high, stored in ItemUnit for GaijiView to write
				// into. With CtlSize.Width 200 it spans from Location.X + 50 to Location.X + 200.
				Label CodeLabel			= new Label();
				CodeLabel.Location		= new Point(itemData.Location.X + 50, itemData.Location.Y);
				CodeLabel.Size			= new Size(itemData.CtlSize.Width - 50, 16);
				CodeLabel.TextAlign		= ContentAlignment.MiddleCenter;
				CodeLabel.Text			= string.Empty;

				itemData.ItemUnit		= CodeLabel;

				ViewPanel.Controls.Add(CodeLabel);
			}

			return(true);
		}
		///********************************************************************************/
		/// <summary>コントロール描画・チェックボックス付きグループボックスの生成</summary>
		///********************************************************************************/
		private bool CreateItemGroupCheck(ItemData itemData, Panel ViewPanel)
		{
			// For a GroupCheck the checkbox itself carries the Name text and becomes ItemControl,
			// so no separate label is made; the transparent group frame becomes SubControl.
			if (!CreateItemCheckBox(itemData, ViewPanel)) 
			{
				return(false);
			}
			GroupBox subControl		= new GroupBox();
			subControl.Location		= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			subControl.Size			= new Size(itemData.CtlSize.Width, itemData.CtlSize.Height);
			subControl.BackColor	= System.Drawing.Color.Transparent;

			itemData.SubControl = subControl;
			ViewPanel.Controls.Add(itemData.SubControl);
			// Click, not CheckedChanged, drives the group: GroupCheck_Click updates the items that
			// follow. Setting Checked from code raises no Click, so ChangeAllItemStat can set the
			// box without re-running the group update; the checkBox_CheckedChanged handler added
			// by CreateItemCheckBox still fires but only acts for the titles it lists.
			itemData.ItemControl.Click += new EventHandler(this.GroupCheck_Click);
			return(true);
		}
		///********************************************************************************/
		/// <summary>コントロール描画・グループボックスの生成</summary>
		///********************************************************************************/
		private bool CreateItemGroup(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}

			// A plain Group has a caption and a frame in SubControl but no ItemControl of its own;
			// ChangeAllItemStat skips type Group when setting Enabled.
			GroupBox subControl	= new GroupBox();
			subControl.Location	= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			subControl.Size		= new Size(itemData.CtlSize.Width, itemData.CtlSize.Height);
			subControl.BackColor	= System.Drawing.Color.Transparent;

			itemData.SubControl = subControl;
			ViewPanel.Controls.Add(itemData.SubControl);
			return(true);
		}

		private bool CreateItemLabel(ItemData itemData, Panel ViewPanel)
		{
			// A Name of exactly "None" leaves ItemLabel unset and still reports success, so code
			// reading ItemLabel has to allow null, as the state methods do.
			if (itemData.Name == "None") return(true);

			itemData.ItemLabel		= new Label();
			// The caption uses Location without Offset; the input controls add Offset, which is
			// how a label and its control sit side by side.
			itemData.ItemLabel.Location = itemData.Location;
			itemData.ItemLabel.Text	= itemData.Name;
			itemData.ItemLabel.ForeColor= MainForm.AppConfig.ViewPanelTextColor;
			itemData.ItemLabel.BackColor = System.Drawing.Color.Transparent;
			itemData.ItemLabel.AutoSize = true;
			itemData.ItemLabel.Parent = ViewPanel;
			// Any alignment other than TopLeft turns AutoSize off so TextAlign can position the
			// text inside the label's default fixed size; with AutoSize on the label shrinks to
			// its text and alignment has no visible effect.
			if (itemData.TextAlignment != ContentAlignment.TopLeft) 
			{
				itemData.ItemLabel.AutoSize = false;
				itemData.ItemLabel.TextAlign = itemData.TextAlignment;
			}
			ViewPanel.Controls.Add(itemData.ItemLabel);
			return(true);
		}

		private bool CreateItemComboBox(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}
			// Control position example: Location (10, 20) and Offset (120, 0) give a combo at
			// (130, 20), to the right of its caption at (10, 20).
			ComboBox ctl				= new ComboBox();
			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.Size					= itemData.CtlSize;
			// DropDownList restricts the combo to its listed entries, which SetComboBoxData relies
			// on when it selects by name.
			ctl.DropDownStyle			= ComboBoxStyle.DropDownList;
			ctl.FlatStyle				= FlatStyle.Popup;
			itemData.ItemControl	= ctl;
			// The list is filled before the Flag 16 handlers are attached, so the initial
			// SelectedIndex chosen by SetItemList does not reach combo_SelectedIndexChanged during
			// construction.
			ItemCtrlInitializeComboBox(itemData);			// リスト等の初期登録
			// Flag bit 16 opts the combo into change notifications; without it a selection changes
			// nothing else in the UI.
			if ((itemData.Flag & 16) != 0) 
			{
				ctl.SelectedIndexChanged	+= new EventHandler(this.combo_SelectedIndexChanged);
				ctl.SelectionChangeCommitted += new EventHandler(this.combo_SelectedChangeCommitted);
			}
			// TPCLFontCode becomes an editable drop-down limited to two typed characters; this
			// happens after the list was filled, so its preset entries stay selectable.
			if (itemData.Title == "TPCLFontCode") 
			{
				ctl.DropDownStyle = ComboBoxStyle.DropDown;
				ctl.MaxLength = 2;
			}
			// Flag bit 1 disables the combo from the start; ChangeAllItemStat and CheckItemEnable
			// also keep a ComboBox with this bit disabled.
			if ((itemData.Flag & 1) != 0) 
			{
				ctl.Enabled = false;
			}
			ViewPanel.Controls.Add(itemData.ItemControl);
			return(true);
		}

		/// <summary>
		/// Routes a selection change to the view that owns the item, chosen by Title; titles with
		/// no case only reach the unit conversion step at the end. It fires for selections set by
		/// code too, such as SetComboBoxData, SetItemList on reset or the expert defaults, once the
		/// Flag 16 handler is attached.
		/// </summary>
		private void combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			ItemData Item = GetItemDataByMainControl((Control)sender);
			// A sender that matches no item's ItemControl in AppConfig.ViewList gives null and is
			// ignored.
			if (Item == null)
			{
				return;
			}
			int index = ((ComboBox)sender).SelectedIndex;

			switch (Item.Title)
			{
				case "PrinterList":
					MainForm.PrinterView.SelChangePrinter(Item);
					break;
				case "Authentication-1":
					MainForm.ParameterView.Authentication1();
					break;
                case "Authentication-2":
                    MainForm.ParameterView.Authentication2();
                    break;
                case "Authentication-3":
                    MainForm.ParameterView.Authentication3();
                    break;
                case "ControlCode":
					MainForm.ParameterView.SelChangeControlCode(Item);
					break;
				case "SystemModePassword":
					MainForm.ParameterView.SelChangeSystemPassword(Item);
					break;
				case "TrapEnable1":
				case "TrapEnable2":
				case "TrapEnable3":
				case "TrapEnable4":
				case "TrapEnable5":
				case "TrapEnable6":
				case "TrapEnable7":
				case "TrapEnable8":
				case "TrapEnable9":
				case "TrapEnable10":
					// All ten trap combos share one handler, which receives the item so it can
					// tell them apart.
					MainForm.ParameterView.SelChangeSNMPTrap(Item);
					break;
				case "ClientIDInputType":
					MainForm.ParameterView.SelChangeDHCPInputType(Item);
					break;
				case "WEPKeyInputType":
					MainForm.ParameterView.SelChangeInputType(Item);
					break;
				case "WEPKeySize1":
				case "WEPKeySize2":
				case "WEPKeySize3":
				case "WEPKeySize4":
					MainForm.ParameterView.SelChangeWEPKey(Item);
					break;
				case "DeletePACFile":
					MainForm.ParameterView.SelChangePACFiel(Item);
					break;
				case "ModuleType":
					MainForm.ParameterView.SelChangeRFIDModuleType(Item);
					break;
				case "ErrorTagSelect":
					MainForm.ParameterView.SelChangeErrorTag(Item);
					break;
				case "UsePassword":
					MainForm.ParameterView.SelChangeRFIDUserPassword(Item);
					break;
				case "MainteGraphicArea":
				case "MainteGaijiArea":
				case "MainteBasicArea":
				case "MainteTTFArea":
				case "MainteFormArea":
					MainForm.MainteView.SelChangeDispData();
					break;
				case "BasicGraphicArea":
				case "BasicTTFArea":
				case "BasicFormArea":
				case "BasicGaijiArea":
				case "BasicBasicArea":
					// The Basic area combos refresh both the BASIC and Z mode download views with
					// the same control; Basic2ByteChar below refreshes only BasicDLView.
					MainForm.BasicDLView.SelChangeDispData(Item.ItemControl);
					MainForm.ZModeDLView.SelChangeDispData(Item.ItemControl);
					break;
				case "HtmlType":
					// Example: selecting index 1 twice in a row calls ChangeROMType once. The
					// stored index is updated whether or not the call was made.
					if (this.oldHtmlTypeIndex != index)
					{
						MainForm.HtmlXmlView.ChangeROMType(Item);
					}
					this.oldHtmlTypeIndex = index;
					break;
				case "PrintResolution":
					// A resolution change first adjusts the issue speed and then the label length
					// and width, in that order.
					MainForm.TestPrintView.ChangeIssueSpeed(Item);
					MainForm.TestPrintView.ChangeLabelLengthAndWidth(Item);
					break;
				case "IssueType":
					MainForm.TestPrintView.ChangeDispCutInterval(Item);
					break;
				case "GaijiType":
					MainForm.GaijiView.ChangeGaijiType(Item);
					break;
				case "GaijiLocation":
					MainForm.GaijiView.ChangeGaijiLocation(Item);
					break;
				case "GaijiKind":
					MainForm.GaijiView.ChangeGaijiKind(Item);
					break;
				case "WLANRegulatoryDomain":
					MainForm.ParameterView.SelChangeWLANRegulatoryDomain(Item);
					break;
				case "Ment2ByteChar":
					MainForm.MainteView.SelChangeDispData();
					break;
				case "Basic2ByteChar":
					MainForm.BasicDLView.SelChangeDispData(Item.ItemControl);
					break;
				case "EmuAutoType":
					MainForm.ToolTTFView.CheckEmulationAuto(Item);
					break;
				case "IssueMode":
					MainForm.TestPrintView.ChangeIssueMode(Item);
					break;
				default:
					break;
			}

			// Flag bit 256 converts the item's unit after every selection change, using the item
			// with the same Title from AppConfig.GetItemInView; this runs after the Title-specific
			// handler above.
			if ((Item.Flag & 256) != 0)
			{
				UnitConversion.ChangeUnit(Item, MainForm.AppConfig.GetItemInView(Item.Title));
			}
		}

		/// <summary>
		/// SelectionChangeCommitted is raised only for a choice the user makes, not for
		/// SelectedIndex set by code, so GaijiResolution reacts to user picks only.
		/// </summary>
		private void combo_SelectedChangeCommitted(object sender, EventArgs e)
		{
			ItemData Item = GetItemDataByMainControl((Control)sender);

			if (Item == null)
			{
				return;
			}

			if (Item.Title == "GaijiResolution")
			{
				MainForm.GaijiView.Change_GaijiResolution(Item);
			}
		}

		private bool CreateItemCheckListBox(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}
			// The list is left empty here; SetDefaultViewAllItem fills it afterwards through
			// ItemCtrlInitializeComboBox, whose ItemListCheckBox data type casts ItemControl to
			// CheckedListBox.
			CheckedListBox ctl			= new CheckedListBox();
			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.Size					= itemData.CtlSize;
			ctl.ForeColor				= Color.FromArgb(0, 0,0);
			// CheckOnClick toggles an entry on its first click, which is the case
			// checkedList_ItemCheck is written for.
			ctl.CheckOnClick			= true;
			ctl.HorizontalScrollbar		= true;
			if ((itemData.Flag & 16) != 0) 
			{
				// Only items with Flag bit 16 get the check limiter, and it acts only for the
				// EmuAutoSelect item.
				ctl.ItemCheck			+= new ItemCheckEventHandler(this.checkedList_ItemCheck);
			}
			itemData.ItemControl	= ctl;
			ViewPanel.Controls.Add(itemData.ItemControl);
			return(true);
		}

		/// <summary>Numeric Up Downの表示・位置・初期値の設定</summary>
		private bool CreateItemNumericUpDown(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}
			// NumericUpDownEx pads its shown text with leading zeros to PadCount characters.
			NumericUpDownEx ctl			= new NumericUpDownEx();

			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.Size					= itemData.CtlSize;
			itemData.ItemControl	= ctl;
			// Formatting runs while PadCount is still 0, so the first text is unpadded; padding
			// applies to later text updates once PadCount is set below. A DataFormat with fewer
			// than six comma fields throws here.
			ItemInitializeNumericUpDown(itemData);			// 初期値の設定

            // ガイジＮＯ欄Leave設定
            if (itemData.Title == "GaijiCode") {
                // GaijiView checks the code field each time focus leaves it.
                ctl.Leave += new EventHandler(MainForm.GaijiView.GaijiCode_Leave);
            }

            // With MaxLength 4 a value of 12 shows as 0012; with MaxLength 0 nothing is padded.
            ctl.PadCount = itemData.MaxLength;				// 上位桁をゼロパディングする為に格納しておく

			if ((itemData.Flag & 1) != 0) 
			{
				ctl.Enabled = false;
			}
			ViewPanel.Controls.Add(ctl);
			// The inch box copies ItemControl's location, size and Enabled, so it has to be made
			// after the main box is placed and its Flag 1 state applied.
			SetInchUnitControl(itemData, ViewPanel);
			// The result is CreateItemUnit's, which adds the unit caption to the right of the box.
			return(CreateItemUnit(itemData, ViewPanel));
		}
		
		/// <summary>
		/// For items with Flag bit 512 and a UnitControl, adds a second spin box at the same
		/// position and size as the main one and hands it to UnitControl.InchControl; it starts
		/// hidden. Items without both conditions get nothing.
		/// </summary>
		private void SetInchUnitControl(ItemData Item, Panel ViewPanel)
		{
			if ((Item.Flag & 512) == 0 || Item.UnitControl == null)
			{
				return;
			}
			NumericUpDownEx InchCtrl = new NumericUpDownEx();

			InchCtrl.Location	= Item.ItemControl.Location;
			InchCtrl.Size		= Item.ItemControl.Size;
			// InchControl must be stored before ItemInitializeNumericUpDownInchCtrl runs, since
			// that method reads it back from UnitControl to format it.
			Item.UnitControl.InchControl = InchCtrl;
			// The inch control takes the item's own state (EnabledChanged also comes when a parent is enabled again).
			InchCtrl.Enabled = Item.ItemControl.Enabled;
			Item.ItemControl.EnabledChanged += delegate { InchCtrl.Enabled = Item.ItemControl.Enabled; };
			// Formats it as a two-decimal box stepping by 0.01 within Unit[1]'s Min and Max; see
			// ItemInitializeNumericUpDownInchCtrl for the built format string.
			ItemInitializeNumericUpDownInchCtrl(Item);
			InchCtrl.PadCount = Item.MaxLength;
			Item.UnitControl.InchControl.Hide();
			ViewPanel.Controls.Add(InchCtrl);
		}
		///********************************************************************************/
		/// <summary>Mask付TextBoxの表示・位置・初期値の設定</summary>
		///********************************************************************************/
		private bool CreateItemMaskedTextBox(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}
			// TextBoxEx keeps DataFormat to veto pasted text, while typed text is vetted by
			// MaskTextKeyPress through CheckMaskText; both treat a match of DataFormat as
			// forbidden.
			TextBoxEx ctl			= new TextBoxEx(itemData.DataFormat);
			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.Size					= itemData.CtlSize;
			ctl.MaxLength				= itemData.MaxLength;
			// Text is set before KeyPress is attached, and KeyPress fires only for keystrokes, so
			// the default value is never filtered.
			ctl.Text					= itemData.Default;
			ctl.KeyPress				+= new KeyPressEventHandler(this.MaskTextKeyPress);
			
			itemData.ItemControl	= ctl;
			// Encrypted items show masked text; the Enter and Leave pair clears the mask for
			// editing and restores the old value if the user leaves the box empty.
			if (itemData.fEncrypt) 
			{
				ctl.Leave			+= new EventHandler(MaskTextBox_Leave);
				ctl.Enter			+= new EventHandler(MaskTextBox_Enter);
			}
			// The item's own casing is applied first and then overridden to upper case by the two
			// checks below.
			ctl.CharacterCasing			= itemData.CharacterCasing;
			if (itemData.ParamType == "PasswordString") 
			{
				ctl.CharacterCasing = CharacterCasing.Upper;
			}
			// The pattern WEPKey[0-9]$ needs a digit as the last character right after WEPKey:
			// WEPKey3 matches, while WEPKeySize3 and WEPKeyInputType do not.
			if (itemData.Title == "ClientID" || Regex.IsMatch(itemData.Title, "WEPKey[0-9]$")) 
			{
				ctl.CharacterCasing = CharacterCasing.Upper;
			}
			// Flag bit 1 disables the box here, whereas CreateItemTextBox and CreateItemFileName
			// make their boxes read-only instead.
			if ((itemData.Flag & 1) != 0) 
			{
				ctl.Enabled = false;
			}
			ViewPanel.Controls.Add(ctl);
			return(true);
		}

		/// <summary>
		/// On entering a box whose text is still masked, the masked value is saved in TempSaveData
		/// and the box is emptied and unmasked, so the user types a new value in clear text instead
		/// of editing hidden characters.
		/// </summary>
		private void MaskTextBox_Enter(object sender, EventArgs e)
		{
			ItemData Item				= GetItemDataByMainControl((Control)sender);
			if (Item.fEncrypt && Item.fDispPasswordChar) 
			{
				Item.TempSaveData			= ((TextBox)Item.ItemControl).Text;
				((TextBox)Item.ItemControl).PasswordChar	= '\0';
				((TextBox)Item.ItemControl).Text			= "";
			}
		}

		/// <summary>
		/// Leaving the box empty restores the saved value and the mask, so passing through without
		/// typing changes nothing. If text was typed it is kept and fDispPasswordChar goes false,
		/// so later Enter and Leave events no longer clear or restore it.
		/// </summary>
		private void MaskTextBox_Leave(object sender, EventArgs e)
		{
			ItemData Item				= GetItemDataByMainControl((Control)sender);
			if (Item.fEncrypt && Item.fDispPasswordChar) 
			{
				if (((TextBox)Item.ItemControl).Text == "") 
				{
					((TextBox)Item.ItemControl).PasswordChar = '●';
					((TextBox)Item.ItemControl).Text	= Item.TempSaveData;
					Item.TempSaveData = "";
				} 
				else 
				{
					Item.TempSaveData = "";
					Item.fDispPasswordChar = false;
				}
			}
		}
		///********************************************************************************/
		/// <summary>IPAddressの表示・位置・初期値の設定</summary>
		///********************************************************************************/
		private bool CreateItemIPAddress(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}
			IPAddressControl ctl		= new IPAddressControl();
			ctl.AllowInternalTab		= false;
			ctl.AutoHeight				= true;
			ctl.BackColor				= System.Drawing.SystemColors.Window;
			ctl.BorderStyle				= BorderStyle.Fixed3D;
			ctl.Cursor					= Cursors.IBeam;
			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.MinimumSize				= itemData.CtlSize;
			// Every IP address control gets this same Name; lookups here go through ItemData, not
			// the control name.
			ctl.Name					= "ipAddressControl1";
			ctl.ReadOnly				= false;
			ctl.Size					= itemData.CtlSize;
			// Default is applied here and again on every reset; SetIPAddressData later accepts
			// only four dotted octets of 0 to 255.
			ctl.Text					= itemData.Default;

			itemData.ItemControl	= ctl;
			ViewPanel.Controls.Add(ctl);
			return(true);
		}
		///********************************************************************************/
		/// <summary>TextBoxの表示・位置・初期値の設定</summary>
		///********************************************************************************/
		private bool CreateItemTextBox(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}
			TextBox ctl					= new TextBox();

			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.Size					= itemData.CtlSize;
			ctl.Text					= itemData.Default;
			// A MaxLength of 0 leaves the TextBox default limit in place; SetTextData also treats
			// 0 as no limit.
			if (itemData.MaxLength != 0) 
			{
				ctl.MaxLength = itemData.MaxLength;
			}
			// The maintenance and diagnostics dump boxes become scrollable multi-line views in a
			// fixed-width font, where each character takes the same width.
			if (itemData.Title == "MaintenanceData" || itemData.Title == "DiagnosticsData") 
			{
				ctl.Font = new Font("MS Gothic", 10);
				ctl.Multiline = true;
				ctl.BackColor = Color.White;
				ctl.ScrollBars = ScrollBars.Both;
			}
			// Flag bit 1 gives a read-only box that can still be focused, selected and copied
			// from.
			if ((itemData.Flag & 1) != 0)
			{
				ctl.ReadOnly = true;
			}
			if (itemData.fEncrypt) 
			{
				ctl.Leave			+= new EventHandler(MaskTextBox_Leave);
				ctl.Enter			+= new EventHandler(MaskTextBox_Enter);
			}

			itemData.ItemControl	= ctl;
			ViewPanel.Controls.Add(ctl);
			return(CreateItemUnit(itemData, ViewPanel));
		}
		///********************************************************************************/
		/// <summary>ListBoxの表示・位置・初期値の設定</summary>
		///********************************************************************************/
		private bool CreateItemListBox(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}
			ListBox ctl					= new ListBox();

			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.Size					= itemData.CtlSize;

			itemData.ItemControl	= ctl;
			ViewPanel.Controls.Add(ctl);
			if (itemData.Title == "HtmlSourceList") 
			{
				// HtmlSourceList gets a directory label 2 px under the list; with Location.Y 10,
				// Offset.Y 0 and height 100 it sits at y 112. It is stored in ItemUnit, and
				// SetDefaultViewAllItem empties it on reset.
				Label DirLabel = new Label();
				DirLabel.Location = new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y
													+ itemData.CtlSize.Height + 2);
				DirLabel.AutoSize = true;
				DirLabel.Text = string.Empty;

				itemData.ItemUnit = DirLabel;
				ViewPanel.Controls.Add(DirLabel);
			}
			else if (itemData.Title == "GaijiList")
			{
				// GaijiList gets a 50 px right-aligned label on the title row that ends at
				// Location.X + CtlSize.Width; with Location.X 10 and width 200 it spans x 160 to
				// 210.
				Label CodeLabel = new Label();
				CodeLabel.Location = new Point(itemData.Location.X + itemData.CtlSize.Width - 50
												, itemData.Location.Y);
				CodeLabel.Size = new Size(50, 16);
				CodeLabel.TextAlign = ContentAlignment.MiddleRight;
				CodeLabel.Text = string.Empty;

				itemData.ItemUnit = CodeLabel;
				ViewPanel.Controls.Add(CodeLabel);

				// Selecting an entry of this list is handled wholly by GaijiView.
				ctl.SelectedIndexChanged += new EventHandler(MainForm.GaijiView.List_SelectedIndexChanged);
			}
			return (true);
		}

		/// <summary>
		/// A path box plus a "..." button 2 px to its right. The button is SubControl, not
		/// ItemControl, so button_Click finds this item through GetItemDataBySubControl and opens
		/// SelcetFileName unless the title has its own case.
		/// </summary>
		private bool CreateItemFileName(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}
			TextBox ctl					= new TextBox();

			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.Size					= itemData.CtlSize;
			if ((itemData.Flag & 1) != 0)
			{
				ctl.ReadOnly = true;
			}
			itemData.ItemControl	= ctl;
			ViewPanel.Controls.Add(ctl);

			Button subControl			= new Button();
			// Example: Location.X 10, Offset.X 120 and width 200 put the button at x 332, level
			// with the box.
			subControl.Location			= new Point(itemData.Location.X + itemData.Offset.X + itemData.CtlSize.Width + 2, itemData.Location.Y + itemData.Offset.Y);
			subControl.Size				= new Size(28, 20);
			subControl.FlatStyle		= FlatStyle.Popup;
			subControl.Text				= "...";
			subControl.Click			+= new EventHandler(this.button_Click);
			itemData.SubControl		= subControl;
			ViewPanel.Controls.Add(subControl);
			return(true);
		}

		/// <summary>
		/// Same layout as CreateItemFileName, without the read-only flag; for HtmlSourcePath the
		/// button opens a folder picker and rebuilds the HTML source list.
		/// </summary>
		private bool CreateItemPathName(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}
			TextBox ctl					= new TextBox();

			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.Size					= itemData.CtlSize;
			itemData.ItemControl	= ctl;
			ViewPanel.Controls.Add(ctl);

			Button subControl			= new Button();
			subControl.Location			= new Point(itemData.Location.X + itemData.Offset.X + itemData.CtlSize.Width + 2, itemData.Location.Y + itemData.Offset.Y);
			subControl.Size				= new Size(28, 20);
			subControl.FlatStyle		= FlatStyle.Popup;
			subControl.Text				= "...";
			subControl.Click			+= new EventHandler(this.button_Click);
			itemData.SubControl		= subControl;
			ViewPanel.Controls.Add(subControl);
			return(true);
		}

		private bool CreateItemCheckBox(ItemData itemData, Panel ViewPanel)
		{
            // The checkbox sits at Location itself (Offset unused) with Name as its text, so it
            // needs no separate label; it serves both CheckBox items and the first half of a
            // GroupCheck.
            CheckBox ctl = new CheckBox
            {
                Location = new Point(itemData.Location.X, itemData.Location.Y),
                Text = itemData.Name,
                AutoSize = true,
                ForeColor = MainForm.AppConfig.ViewPanelTextColor,
                BackColor = System.Drawing.Color.Transparent
            };
            if (!string.IsNullOrEmpty(itemData.Default)) 
			{
				ctl.Checked = Convert.ToBoolean(itemData.Default);
			}
			// The handler is attached after the first Checked assignment and the second assignment
			// sets the same value, so normally no CheckedChanged fires here. Even if one did,
			// ItemControl is assigned only afterwards, so checkBox_CheckedChanged would find no
			// item for this box and return. An empty Default means unchecked; any other text goes
			// through Convert.ToBoolean.
			ctl.CheckedChanged				+= new EventHandler(this.checkBox_CheckedChanged);
			ctl.Checked = itemData.Default != string.Empty && Convert.ToBoolean(itemData.Default);
			itemData.ItemControl	= ctl;
			ViewPanel.Controls.Add(ctl);

			// DLDownloadModeCheckBox is shown only when FirmData allows it and
			// OTFCheckOverWriteWithCJK starts hidden; ChangeExtendedMode later makes the former
			// visible on non-Parameter panels.
			switch (itemData.Title) 
			{
				case "DLDownloadModeCheckBox":
					ctl.Visible = MainForm.AppConfig.FirmData.fDownloadModeVisible;
					break;
				case "OTFCheckOverWriteWithCJK":
					ctl.Visible = false;
					break;
				default:
					break;
			}
			return(true);
		}

		///********************************************************************************/
		/// <summary>ListViewの表示・位置・初期値の設定</summary>
		///********************************************************************************/
		private bool CreateItemListView(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}

			ListView ctl				= new ListView();
	
			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.Size					= new Size(itemData.CtlSize.Width, itemData.CtlSize.Height);
			// Details view with full-row selection shows one row per entry with configured
			// columns, and the non-clickable header means column clicks do nothing.
			ctl.View					= View.Details;
			ctl.HeaderStyle				= ColumnHeaderStyle.Nonclickable;	// ヘッター部の表示・クリックの動作設定
			ctl.FullRowSelect			= true;
			// Handlers are attached before InitializeListView, which only sets columns and clears
			// rows, so a new empty list raises no selection or check events during setup.
			ctl.SelectedIndexChanged	+= new EventHandler(this.listView_SelectedIndexChanged);
			ctl.ItemChecked				+= new ItemCheckedEventHandler(this.listView_ItemChecked);
			itemData.ItemControl	= ctl;
			InitializeListView(itemData);									// リスト内容の初期設定

			ViewPanel.Controls.Add(ctl);
			return(true);
		}

		///********************************************************************************/
		/// <summary>DataGridViewの表示・位置・初期値の設定</summary>
		///********************************************************************************/
		private bool CreateDataGridView(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel)) 
			{
				return(false);
			}
			DataGridView ctl			= new DataGridView();

			ctl.Location				= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			ctl.Size					= new Size(itemData.CtlSize.Width, itemData.CtlSize.Height);
			// User resizing of headers and rows is switched off, so the layout built by the owning
			// view's Create method stays fixed.
			ctl.ColumnHeadersHeightSizeMode		= DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			ctl.RowHeadersWidthSizeMode			= DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			ctl.AllowUserToResizeRows			= false;
			itemData.ItemControl	= ctl;
			InitializeDataGridView(itemData);								// Gridの初期設定

			ViewPanel.Controls.Add(ctl);
			return(true);
		}

		///********************************************************************************/
		/// <summary>ListViewの Check Boxオンオフ社の動作処理</summary>
		///********************************************************************************/
		public void listView_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Only the interface list reacts; the changed row's index is passed on so PrinterView
			// can update the entry for that row.
			ItemData Item = GetItemDataByMainControl((Control)sender);
			if (Item == null)
			{
				return;
			}
			if (Item.DataType == "InterfaceList") 
			{
				MainForm.PrinterView.ChangeCheckStatus(Item, e.Item.Index);
			}
		}

		///********************************************************************************/
		/// <summary>日時選択用パネルコントロールの生成</summary>
		///********************************************************************************/
		private bool CreateItemDateTime(ItemData itemData, Panel ViewPanel)
		{
			if (!CreateItemLabel(itemData, ViewPanel))
			{
				return(false);
			}
			// Date and time use two pickers: ItemControl shows the long date, and SubControl, 10
			// px to its right with the same size, shows the time with spin buttons. SetDateTime
			// writes the two halves of a value string into them separately.
			DateTimePicker dateObj		= new DateTimePicker();
			dateObj.Location			= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			dateObj.Size				= itemData.CtlSize;
			dateObj.Format				= DateTimePickerFormat.Long;
			itemData.ItemControl	= dateObj;
			ViewPanel.Controls.Add(dateObj);

			DateTimePicker timeObj		= new DateTimePicker();
			timeObj.Location			= new Point(itemData.Location.X + itemData.Offset.X + itemData.CtlSize.Width + 10, itemData.Location.Y + itemData.Offset.Y);
			timeObj.Size				= itemData.CtlSize;
			timeObj.Format				= DateTimePickerFormat.Time;
			timeObj.ShowUpDown			= true;

			itemData.SubControl		= timeObj;
			ViewPanel.Controls.Add(timeObj);
			return(true);
		}
		///********************************************************************************/
		/// <summary>ボタン用パネルコントロールの生成</summary>
		///********************************************************************************/
		private bool CreateItemButton(ItemData itemData, Panel ViewPanel)
		{
			// Buttons take Name as caption and may grow beyond CtlSize because AutoSize is on;
			// every button, whatever its title, routes clicks through button_Click.
			Button btn				= new Button();

			btn.Location			= new Point(itemData.Location.X + itemData.Offset.X, itemData.Location.Y + itemData.Offset.Y);
			btn.Size				= itemData.CtlSize;
			btn.Text				= itemData.Name;
			btn.AutoSize			= true;
			btn.FlatStyle			= FlatStyle.Popup;
			// These five titles start disabled; SetDefaultViewAllItem disables them again on each
			// reset.
			if (itemData.Title == "FirmwareDelete" || itemData.Title == "StartFirmwareDownload" ||
				itemData.Title == "MaintenanceInfoExport" || itemData.Title == "DelInterface" || 
				itemData.Title == "CreteRomFileButton") 
			{
				btn.Enabled = false;
			}
			if (itemData.Title == "FactoryDefault") 
			{
				btn.Visible = false;
			}
			btn.Click				+= new EventHandler(this.button_Click);
			itemData.ItemControl	= btn;
			ViewPanel.Controls.Add(itemData.ItemControl);
			return(true);
		}
		///********************************************************************************/
		/// <summary>ComboBoxの登録処理</summary>
		///********************************************************************************/
		public bool ItemCtrlInitializeComboBox(ItemData itemData)
		{
			// Fills a list control according to DataType: ItemList types fill a ComboBox from
			// selectItem, except three authentication titles that ParameterView sets up itself;
			// PrinterList is filled by PrinterView; ItemListCheckBox fills a CheckedListBox. Other
			// types leave the control untouched and still return true. It runs at creation and on
			// every reset, and the fills done here start by clearing the list.
			switch (itemData.DataType)
			{
				case "ItemList":
				case "ItemListPrintRes":
					switch (itemData.Title)
					{
						case "Authentication-2":
							this.MainForm.ParameterView.InitAuthentication2(1);
							break;
						case "Authentication-3":
							this.MainForm.ParameterView.InitAuthentication3(1, 0);
							break;
						case "Authentication-4":
							this.MainForm.ParameterView.InitAuthentication4(1, 0, 0);
							break;
						default:
							if (!SetItemList(itemData))
							{
								return(false);
							}
							break;
					}
					break;
				case "PrinterList":
					MainForm.PrinterView.InitializePrinterList(itemData);	// リスト等の初期登録
					break;
				case "ItemListCheckBox":
					if (!SetItemListCheckBox(itemData))
					{
						return(false);
					}
					break;
				default:
					break;
			}
			return(true);
		}
		///********************************************************************************/
		/// <summary>NumericUpdwonの表示書式の設定</summary>
		///********************************************************************************/
		public bool ItemInitializeNumericUpDown(ItemData itemData)
		{
			// The item's DataFormat string drives the whole setup; see NumericUpDownSetFormat for
			// its six fields.
			return NumericUpDownSetFormat((NumericUpDown)itemData.ItemControl, itemData.DataFormat);
		}
		///********************************************************************************/
		/// <summary>NumericUpdwonの表示書式の設定</summary>
		///********************************************************************************/
		private bool NumericUpDownSetFormat(NumericUpDown UpDown, string Format)
		{
			// Format holds six comma fields: hex flag, decimal places, increment, minimum, maximum
			// and value. Field 0 "1" reads fields 2 to 5 as hexadecimal integers and ignores field
			// 1; otherwise field 1 "0" parses them as whole decimals, and any other count parses
			// them as doubles with that many places.
			string[] Data = Format.Split(',');

			if (Data[0] == "1") //Hexadecimal Data Disp
			{
				// Example "1,0,1,0,FF,A": Increment 1, Minimum 0, Maximum 255, Value 10, and the
				// text is forced to two hex digits, "0A".
				UpDown.Hexadecimal = true;
				UpDown.DecimalPlaces = 0;
				UpDown.Increment	= Convert.ToInt32(Data[2], 16);
				// Minimum and Maximum are set before Value because NumericUpDown throws
				// ArgumentOutOfRangeException for a Value outside its current range.
				UpDown.Minimum		= Convert.ToInt32(Data[3], 16);
				UpDown.Maximum		= Convert.ToInt32(Data[4], 16);
				UpDown.Value		= Convert.ToInt32(Data[5], 16);
				UpDown.Text			= ((int)UpDown.Value).ToString("X2");
			}
			else
			{
				UpDown.Hexadecimal = false;
				if (Data[1] == "0")
				{
					// Example "0,0,5,0,100,50": no decimals, step 5, range 0 to 100, Value and
					// text 50.
					UpDown.DecimalPlaces = 0;
					UpDown.Increment = decimal.Parse(Data[2]);
					UpDown.Minimum = decimal.Parse(Data[3]);
					UpDown.Maximum = decimal.Parse(Data[4]);
					UpDown.Value = decimal.Parse(Data[5]);
					UpDown.Text = UpDown.Value.ToString();
				}
				else
				{
					// Example "0,2,0.01,0,10,1.5": two decimal places, step 0.01, range 0 to 10
					// and Value 1.50. Double.Parse uses the current culture, so the number text
					// has to use its decimal separator.
					UpDown.DecimalPlaces	= Int32.Parse(Data[1]);
					UpDown.Increment		= (Decimal)(Double.Parse(Data[2]));
					UpDown.Minimum			= (Decimal)(Double.Parse(Data[3]));
					UpDown.Maximum			= (Decimal)(Double.Parse(Data[4]));
					UpDown.Value			= (Decimal)(Double.Parse(Data[5]));
					UpDown.Text = UpDown.Value.ToString();				// 桁上部が切れるため追加
				}
			}
			return(true);
		}

        /// <summary>
        /// インチ入力用NumericUpDownコントロールのデータ型設定
        /// </summary>
        public bool ItemInitializeNumericUpDownInchCtrl(ItemData Item)
        {
            // Returns false without formatting when the item has no inch control. Otherwise it
            // builds a decimal format from Unit[1]: Min 0, Max 10 and Value 2.5 give
            // "0,2,0.01,0,10,2.5", a two-decimal box stepping by 0.01.
            if ((Item.Flag & 512) == 0 || Item.UnitControl == null)
            {
                return false;
            }
            string FormatData = "0,2,0.01," + Item.UnitControl.Unit[1].Min.ToString() + "," + Item.UnitControl.Unit[1].Max.ToString() + "," + Item.UnitControl.Unit[1].Value.ToString();
            return NumericUpDownSetFormat((NumericUpDown)Item.UnitControl.InchControl, FormatData);
        }

        ///********************************************************************************/
        /// <summary>DataGridViewの登録処理</summary>
        ///********************************************************************************/
        public bool ItemInitializeDataGridView(ItemData itemData)
		{
			// Empties a grid on reset by handing it to the view that owns it, chosen by Title;
			// grids with other titles keep their rows, and the result is always true.
			DataGridView ctl = (DataGridView)itemData.ItemControl;
			if (itemData.Title == "BondingList") 
			{
				MainForm.ParameterView.BondingAllClear(ctl);
			}
			else if (itemData.Title == "BasicFileList") 
			{
				MainForm.BasicDLView.ClearBasicFileList(ctl);
			}
			else if (itemData.Title == "ZModeBasicFileList")
			{
				MainForm.ZModeDLView.ClearBasicFileList(ctl);
			}
			return(true);
		}

		///********************************************************************************/
		/// <summary>補助ラベルの表示・位置の設定</summary>
		///********************************************************************************/
		private bool CreateItemUnit(ItemData itemData, Panel ViewPanel)
		{
			// An empty Unit adds no caption and leaves ItemUnit as it was.
			if (itemData.Unit == "")
			{
				return(true);
			}
			itemData.ItemUnit		= new Label();
			// The caption goes 10 px right of the control and 4 px below its top; a control at x
			// 130 with width 60 puts it at x 200.
			itemData.ItemUnit.Location = new Point(itemData.Location.X + itemData.Offset.X + itemData.CtlSize.Width + 10,
														itemData.Location.Y + itemData.Offset.Y + 4);
			itemData.ItemUnit.Text	= itemData.Unit;
			itemData.ItemUnit.ForeColor= MainForm.AppConfig.ViewPanelTextColor;
			itemData.ItemUnit.BackColor = System.Drawing.Color.Transparent;
			itemData.ItemUnit.AutoSize = true;
			ViewPanel.Controls.Add(itemData.ItemUnit);
			return(true);
		}

		///********************************************************************************/
		/// <summary>リストビュー コントロールの初期値の設定（カラム及び内容）</summary>
		///********************************************************************************/
		private void InitializeListView(ItemData itemData)
		{
			// Rebuilds columns from configuration at creation and on each reset. DownloadFileList
			// and HtmlFileList also clear their rows, DownloadFileList also emptying
			// FirmDLView.DLFileList so the list and its rows stay in step, while InterfaceList and
			// ZModeFontList keep their rows.
			ListView ctl				= (ListView)itemData.ItemControl;
			switch (itemData.DataType)
			{
				case "DownloadFileList":
					ctl.Columns.Clear();
					ctl.Items.Clear();
					this.MainForm.FirmDLView.DLFileList.Clear();
					for (int i = 0; i < MainForm.AppConfig.FirmData.ColumnList.Count; i++) 
					{
						ctl.Columns.Add(
							MainForm.AppConfig.FirmData.ColumnList[i].Name,
							MainForm.AppConfig.FirmData.ColumnList[i].iWidth);
					}
					break;
				case "InterfaceList":
					ctl.Columns.Clear();
					for (int i = 0; i < MainForm.AppConfig.InterfaceColumnList.Count; i++) 
					{
						ctl.Columns.Add(
							MainForm.AppConfig.InterfaceColumnList[i].Name,
							MainForm.AppConfig.InterfaceColumnList[i].iWidth);
					}
					// Interface rows carry checkboxes, whose changes reach listView_ItemChecked.
					ctl.CheckBoxes = true;
					break;
				case "HtmlFileList":
					ctl.Columns.Clear();
					ctl.Items.Clear();
					for (int i = 0; i < MainForm.AppConfig.HtmlRomColumnList.Count; i++) 
					{
						// Position selects the alignment: exactly RIGHT or CENTER, while anything
						// else, including lower case, gives Left.
						HorizontalAlignment Align = 
							(MainForm.AppConfig.HtmlRomColumnList[i].Position == "RIGHT") ? HorizontalAlignment.Right
							: ((MainForm.AppConfig.HtmlRomColumnList[i].Position == "CENTER") ? HorizontalAlignment.Center
							: HorizontalAlignment.Left);
						ctl.Columns.Add(
							MainForm.AppConfig.HtmlRomColumnList[i].Name,
							MainForm.AppConfig.HtmlRomColumnList[i].iWidth, Align);
					}
					break;
				case "ZModeFontList":
					ctl.Columns.Clear();
					for (int i = 0; i < MainForm.AppConfig.ZModeFontColumnList.Count; i++)
					{
						ctl.Columns.Add(
							MainForm.AppConfig.ZModeFontColumnList[i].Name,
							MainForm.AppConfig.ZModeFontColumnList[i].iWidth);
					}
					break;
				default:
					// Column情報をiniファイルから取得し、上記以外のリストを表示する
					ctl.Columns.Clear();
					// Lists with no known DataType take their columns from their own
					// columnDataList; without one they end up with no columns.
					if (itemData.columnDataList != null)
					{
						for (int i = 0; i < itemData.columnDataList.Count; i++)
						{
							HorizontalAlignment Align =
								(itemData.columnDataList[i].Position == "RIGHT") ? HorizontalAlignment.Right
								: ((itemData.columnDataList[i].Position == "CENTER") ? HorizontalAlignment.Center
								: HorizontalAlignment.Left);
							ctl.Columns.Add(
								itemData.columnDataList[i].Name,
								itemData.columnDataList[i].iWidth, Align);
						}
					}
					break;
			}
		}
		///********************************************************************************/
		/// <summary>リストの初期値の設定（カラム及び内容）</summary>
		///********************************************************************************/
		private bool InitializeDataGridView(ItemData itemData)
		{
			// Lets the owning view create the grid's columns and rows, chosen by DataType, whereas
			// resets through ItemInitializeDataGridView are chosen by Title.
			switch (itemData.DataType)
			{
				case "BondingList":
					MainForm.ParameterView.CreateBondingList((DataGridView)itemData.ItemControl);
					break;
				case "BasicFile":
					MainForm.BasicDLView.CreateBasicFileList((DataGridView)itemData.ItemControl);
					break;
				case "ZModeBasicFile":
					MainForm.ZModeDLView.CreateBasicFileList((DataGridView)itemData.ItemControl);
					break;
				default:
					break;
			}

			return(true);
		}
		///********************************************************************************/
		/// <summary>ComboBoxの種類の設定と初期値の設定</summary>
		///********************************************************************************/
		private bool SetItemList(ItemData itemData)
		{
			// Rebuilds the combo from selectItem and selects the entry whose Name equals Default.
			// Clearing the items drops the old selection, so with no matching name nothing is
			// selected; with duplicate names the last match wins. Example: names Off and On with
			// Default On give SelectedIndex 1.
			ComboBox ctl = (ComboBox)itemData.ItemControl;
			ctl.Items.Clear();
			for (int i = 0; i < itemData.selectItem.Count; i++)
			{
				ctl.Items.Add(itemData.selectItem[i].Name);
				if (itemData.selectItem[i].Name == itemData.Default)
				{
					// On resets the Flag 16 handler is already attached, so this selection raises
					// combo_SelectedIndexChanged and dependent views react to the default.
					ctl.SelectedIndex = i;
				}
			}
            return (true);
		}
		///********************************************************************************/
		/// <summary>CheckBox付ComboBoxの種類の設定と初期値の設定</summary>
		///********************************************************************************/
		private bool SetItemListCheckBox(ItemData itemData)
		{
			// Every entry starts checked unless ExtendDefault is exactly "false"; the entry named
			// Default is also selected, which is separate from its check state.
			CheckedListBox ctl = (CheckedListBox)itemData.ItemControl;
			ctl.Items.Clear();
			ctl.SelectedIndex = -1;

			for (int i = 0; i < itemData.selectItem.Count; i++)
			{
				ctl.Items.Add(itemData.selectItem[i].Name, itemData.ExtendDefault == "false" ? CheckState.Unchecked : CheckState.Checked);
				if (itemData.selectItem[i].Name == itemData.Default)
				{
					ctl.SelectedIndex = i;
				}
			}
            return (true);
		}

        ///********************************************************************************/
        /// <summary>オンラインモードでパネルのコントロールの状態を制御</summary>
        /// 	IF	BOOL	fEnable			true:制御可	false:制御不可
        /// 　具体的には「GroupCheckの値」&「エキスパートモードか」&「IF数」により表示可を決める
        ///********************************************************************************/
        public void ChangeAllItemStat(ViewData viewData, bool fEnable)
		{
			// 指定パネルデータ内のコントロール数が分だけ繰り返し処理
			foreach (ItemData Item in viewData.ItemList) 
			{
				// Flag bits 4 and 128 control visibility: bit 4 needs fExtendMode, bit 128 needs
				// fExtendMode3, and a hidden item skips the rest of the loop. Example: Flag 132
				// (128 + 4) stays visible only when both modes are on.
				if ((Item.Flag & (4 | 128)) != 0)
				{
					if ((((Item.Flag & 4) != 0) && !MainForm.AppConfig.fExtendMode) ||
						(((Item.Flag & 128) != 0) && !MainForm.AppConfig.fExtendMode3))
					{
						Item.ItemControl.Hide();
						if (Item.ItemLabel!= null) 
						{
							Item.ItemLabel.Hide();
						}
						if (Item.ItemUnit != null) 
						{
							Item.ItemUnit.Hide();
						}
						if (Item.SubControl != null)
						{
							Item.SubControl.Hide();
						}
						continue;
					}
					else
					{
						// Items that pass are shown together with their caption, unit label and
						// sub-control, undoing a hide from an earlier call.
						Item.ItemControl.Show();
						if (Item.ItemLabel != null)
						{
							Item.ItemLabel.Show();
						}
						if (Item.ItemUnit != null)
						{
							Item.ItemUnit.Show();
						}
						if (Item.SubControl != null)
						{
							Item.SubControl.Show();
						}
					}
				}
				// Enabled starts from the caller's fEnable and each rule below can only turn it
				// off: bit 2 needs fExtendMode, bit 64 needs fExtendMode2, bit 8 needs
				// GetCheckInterface() to be 1 or less, a ComboBox with bit 1 stays off, and so
				// does an item marked fNoItem. Example: Flag 10 (8 + 2) with fExtendMode on but
				// GetCheckInterface() returning 2 ends disabled.
				bool fItemEnable = fEnable;
				if ((Item.Flag & 2) != 0 && !MainForm.AppConfig.fExtendMode) 
				{
					fItemEnable = false;
				}
				if ((Item.Flag & 64) != 0 && !MainForm.AppConfig.fExtendMode2) 
				{
					fItemEnable = false;
				}
				if ((Item.Flag & 8) != 0 && MainForm.AppConfig.GetCheckInterface() > 1) 
				{
					fItemEnable = false;
				}
				if (Item.Type == "ComboBox" && (Item.Flag & 1) != 0) 
				{
					fItemEnable = false;
				}
				if (Item.fNoItem)
				{
					fItemEnable = false;
				}
				// Dependencies on other combos come last; CheckItemAntherCheck returns a false
				// input unchanged, so it adds nothing once the item is already off.
				fItemEnable = CheckItemAntherCheck(Item, fItemEnable);

				// For a GroupCheck the result becomes the box's Checked state, not its Enabled
				// state, so a group loaded as disabled shows unticked; no Click is raised, so
				// GroupCheck_Click does not run from here.
				if (Item.Type == "GroupCheck") 
				{
					((CheckBox)Item.ItemControl).Checked = fItemEnable;
					continue;
				}
				// Buttons, groups and labels keep whatever Enabled state they had.
				if (Item.Type == "Button" || Item.Type == "Group" || Item.Type == "Label") 
				{
					continue;
				}
				Item.ItemControl.Enabled = fItemEnable;
				// Only FileName and DateTime sub-controls follow the item here; PathName buttons
				// keep their state.
				if (Item.Type == "FileName" || Item.Type == "DateTime") 
				{
					Item.SubControl.Enabled = fItemEnable;
				}
				// Grid cells follow Enabled: white when on, SystemColors.Control when off, as
				// GroupCheck_Click and GroupItemEnable also set them.
				if (Item.Type == "DataGridView") 
				{
					((DataGridView)Item.ItemControl).DefaultCellStyle.BackColor = Item.ItemControl.Enabled ? Color.White : SystemColors.Control;
				}
			}
		}

		///********************************************************************************/
		/// <summary>オフラインモードでパネルのコントロールの状態を制御</summary>
		///		IF	viewData		ViewData	制御するパネルのデータ
		///********************************************************************************/
		public void ChangeExtendedMode(ViewData viewData)
		{
			foreach (ItemData Item in viewData.ItemList) 
			{
				// Panels whose Name begins with the nine characters Parameter get the expert-mode
				// treatment; every other panel goes to the else branch for visibility and the log
				// menu.
				if (viewData.Name.Length >= 9 && viewData.Name.Substring(0, 9) == "Parameter") 
				{
					bool fEnable = false;
					// Items with Flag bit 4 become visible, and a GroupCheck also gets its frame
					// shown. Other flagged items are shown with fEnable still false, so they start
					// disabled while their captions and units are enabled; ChaekAllItemStatusFlag
					// at the end re-derives Enabled for items that follow a GroupCheck.
					if ((Item.Flag & 4) != 0) 
					{
						if (Item.Type == "GroupCheck") 
						{
							fEnable = ((CheckBox)Item.ItemControl).Checked;
							Item.ItemControl.Visible = true;
							Item.ItemControl.Enabled = true;	//Check Boxは「有効」にしておかないと、チェック状態が取得出来ない
							Item.SubControl.Visible = true;
						} 
						else 
						{
							Item.ItemControl.Visible = true;
							Item.ItemControl.Enabled = fEnable;

							if (Item.SubControl != null)
							{
								Item.SubControl.Visible = true;
								Item.SubControl.Enabled = fEnable;
							}
							if (Item.ItemLabel != null)
							{
								Item.ItemLabel.Visible = true;
								Item.ItemLabel.Enabled = true;
							}
							if (Item.ItemUnit != null)
							{
								Item.ItemUnit.Visible = true;
								Item.ItemUnit.Enabled = true;
							}
						}
					}
					else 
					{
						// Expert-only combos (bit 2) with entries get an expert default: Default
						// becomes ExtendDefault, or the first selectItem name when ExtendDefault
						// is empty. That value is selected only when nothing is selected yet, so
						// an existing selection stays.
						if (Item.ItemControl != null && Item.Type == "ComboBox"
							&& (Item.Flag & 2) != 0
							&& ((ComboBox)Item.ItemControl).Items.Count > 0) 
						{
							if (Item.ExtendDefault != "") 
							{
								Item.Default = Item.ExtendDefault;
							} 
							else 
							{
								Item.Default = Item.selectItem[0].Name;
							}
							if (((ComboBox)Item.ItemControl).SelectedIndex < 0) 
							{
								if (Item.ExtendDefault != "") 
								{
									((ComboBox)Item.ItemControl).SelectedItem = Item.ExtendDefault;
								} 
								else 
								{
									((ComboBox)Item.ItemControl).SelectedIndex = 0;
								}
							}
						}
						fEnable = false;
					}
				} 
				else 
				{
					if ((Item.Flag & 4) != 0) 
					{
						Item.ItemControl.Visible = true;
					}
					if (Item.Title == "DLDownloadModeCheckBox") 
					{
						Item.ItemControl.Visible = true;
					}
					// A new popup is built from GetLogCommandList for each item of a non-Parameter
					// panel, so the field ends up holding the last one built; all its entries
					// route to GetLogButton_Click, which matches on the menu text.
					contextMenu = new ContextMenuStrip();
					foreach (GetLogCommand getLogCommand in MainForm.AppConfig.GetLogCommandList)
					{
						ToolStripMenuItem menu = new ToolStripMenuItem();
						menu.Text = getLogCommand.Name;
						menu.Click += new EventHandler(GetLogButton_Click);
						contextMenu.Items.Add(menu);
					}
				}
			}
			// IFリストでFILE用のデータがなければ、作成する
			bool fFILEEnable = false;
			// If AppConfig.IFList has no interface named FILE, one is added with fFILEEnable set
			// and the interface list view is redrawn; a later call finds it and adds nothing.
			foreach (InterfaceData ifData in MainForm.AppConfig.IFList) 
			{
				if (ifData.Name == "FILE") 
				{
					fFILEEnable = true;
					break;
				}
			}
			if (!fFILEEnable) 
			{
				MainForm.AppConfig.fFILEEnable = true;
				MainForm.AppConfig.IFList.Add(MainForm.AppConfig.CreateInterfaceData(MainForm.AppConfig.fFILEEnable, "FILE"));
				MainForm.PrinterView.DispInterfaceList();
			}
			// Group enable states are then recomputed across every panel, not just viewData.
			ChaekAllItemStatusFlag();
		}

		///********************************************************************************/
		/// <summary>オフラインモードでパネルのコントロールの状態を制御（高度機能用）</summary>
		///		IF	viewData		ViewData	制御するパネルのデータ
		///********************************************************************************/
		public void ChangeExtendedMode2(ViewData viewData)
		{
			foreach (ItemData Item in viewData.ItemList) 
			{
				// Applies the same expert default as ChangeExtendedMode, but to Parameter-panel
				// ComboBoxes with Flag bit 64 and at least one entry; visibility is not touched.
				if (viewData.Name.Length >= 9 && viewData.Name.Substring(0, 9) == "Parameter" && Item.ItemControl != null
					&& Item.Type == "ComboBox" && (Item.Flag & 64) != 0
					&& ((ComboBox)Item.ItemControl).Items.Count > 0) 
				{
					if (Item.ExtendDefault != "") 
					{
						Item.Default = Item.ExtendDefault;
					} 
					else 
					{
						Item.Default = Item.selectItem[0].Name;
					}
					if (((ComboBox)Item.ItemControl).SelectedIndex < 0) 
					{
						if (Item.ExtendDefault != "") 
						{
							((ComboBox)Item.ItemControl).SelectedItem = Item.ExtendDefault;
						} 
						else 
						{
							((ComboBox)Item.ItemControl).SelectedIndex = 0;
						}
					}
				}
			}
			ChaekAllItemStatusFlag();
		}

		///********************************************************************************/
		/// <summary>オフラインモードでパネルのコントロールの状態を制御（EM-6*4）</summary>
		///		IF	viewData		ViewData	制御するパネルのデータ
		///********************************************************************************/
		public void ChangeExtendedMode3(ViewData viewData)
		{
			foreach (ItemData Item in viewData.ItemList) 
			{
				// Counterpart of the bit 4 branch of ChangeExtendedMode for Flag bit 128: flagged
				// items on Parameter panels are shown and non-GroupCheck ones disabled until
				// ChaekAllItemStatusFlag recomputes them. It sets no combo defaults, builds no log
				// menu and leaves the FILE interface alone.
				if (viewData.Name.Length >= 9 && viewData.Name.Substring(0, 9) == "Parameter") 
				{
					bool fEnable = false;
					if ((Item.Flag & 128) != 0) 
					{
						if (Item.Type == "GroupCheck") 
						{
							fEnable = ((CheckBox)Item.ItemControl).Checked;
							Item.ItemControl.Visible = true;
							Item.ItemControl.Enabled = true;
							Item.SubControl.Visible = true;
						} 
						else 
						{
							Item.ItemControl.Visible = true;
							Item.ItemControl.Enabled = fEnable;

							if (Item.SubControl != null)
							{
								Item.SubControl.Visible = true;
								Item.SubControl.Enabled = fEnable;
							}
							if (Item.ItemLabel != null)
							{
								Item.ItemLabel.Visible = true;
								Item.ItemLabel.Enabled = true;
							}
							if (Item.ItemUnit != null)
							{
								Item.ItemUnit.Visible = true;
								Item.ItemUnit.Enabled = true;
							}
						}
					}
				}
			}
			ChaekAllItemStatusFlag();
		}

		///********************************************************************************/
		/// <summary>Parameter Setボタンの有効無効の制御</summary>
		///********************************************************************************/
		public void ParameterSetButtonEnable(bool fEnable)
		{
			// 指定パネルデータ内のコントロール数が分だけ繰り返し処理
			foreach (ViewData Panel in MainForm.AppConfig.ViewList) 
			{
				// Panels whose name is shorter than nine characters are searched as well as those
				// starting with Parameter; in each, only the first ParameterSet button found is
				// switched.
				if (Panel.Name.Length < 9 || Panel.Name.Substring(0, 9) == "Parameter") 
				{
					// ボタンの一致するボタンを探す
					foreach (ItemData Item in Panel.ItemList) 
					{
						if (Item.Type == "Button" && Item.Title == "ParameterSet") 
						{
							Item.ItemControl.Enabled = fEnable;
							break;
						}
					}
				}
			}
		}

		///********************************************************************************/
		/// <summary>Parameter Getボタンの有効無効の制御</summary>
		///********************************************************************************/
		public void ParameterGetButtonEnable(bool fEnable)
		{
			try
			{
				// Switches every button marked fCommunicationButton on all panels. Disabling is
				// direct, but enabling the firmware and BASIC start buttons is left to their
				// views, which decide from their own state, and the two OTF buttons are always
				// handed to OTFView's check methods. An exception ends the whole loop silently, so
				// buttons after that point keep their state.
				foreach (ViewData Panel in MainForm.AppConfig.ViewList) 
				{
					foreach (ItemData Item in Panel.ItemList) 
					{
						if (Item.Type == "Button" && Item.fCommunicationButton) 
						{
							if (Item.Title == "StartFirmwareDownload") 
							{
								if (!fEnable)
								{
									Item.ItemControl.Enabled = fEnable;
								}
								else
								{
									MainForm.FirmDLView.ShowStartDlButton();
								}
							} 
							else if (Item.Title == "StartBASICDownload") 
							{
								if (!fEnable) 
								{
									Item.ItemControl.Enabled = fEnable;
								} 
								else 
								{
									// 実行ボタンを有効化する時にそれぞれの状態を判定して、表示非表示を切り替える
									MainForm.BasicDLView.SetDlStartButton(Item.ItemControl);
									// The same start button is passed to both the BASIC and Z mode
									// download views, each setting it from its own state.
									MainForm.ZModeDLView.SetDlStartButton(Item.ItemControl);
								}
							} 
							else if (Item.Title == "StartOTFGet") 
							{
								MainForm.OTFView.CheckDownloadButtonEnable();
							} 
							else if (Item.Title == "StartOTFDownload") 
							{
								MainForm.OTFView.CheckGetButtonEnabile();
							} 
							else 
							{
								Item.ItemControl.Enabled = fEnable;
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		///********************************************************************************/
		/// <summary>OTFDownload Button Enable Contorlメソッド</summary>
		///********************************************************************************/
		public void OTFDownloadButtonEnable()
		{
			// Does nothing until OTFView exists; otherwise both OTF buttons are re-evaluated by
			// OTFView.
			if (MainForm.OTFView != null) 
			{
				MainForm.OTFView.CheckGetButtonEnabile();
				MainForm.OTFView.CheckDownloadButtonEnable();
			}
		}

		///********************************************************************************/
		/// <summary>GroupCheck ON時の動作処理(グループBox</summary>
		///********************************************************************************/
		private void GroupCheck_Click(object sender, EventArgs e)
		{
			bool fView = false;
			bool fFind = false;

			// Finds the clicked GroupCheck by scanning ViewList in order, then updates each
			// following non-Label item until the next GroupCheck. The scan stops after the first
			// panel in which at least one item was updated; finally the ParameterSet buttons are
			// enabled only if an interface is enabled and some GroupCheck is ticked.
			CheckBox chkControl			= (CheckBox)sender;
			// 全データを探して指定したチェックボックスを含むデータを探す
			foreach (ViewData Panel in MainForm.AppConfig.ViewList) 
			{
				foreach (ItemData Item in Panel.ItemList) 
				{
					if (Item.ItemControl == chkControl) 
					{
						fFind = true;
					} 
					else if (Item.Type == "GroupCheck") 
					{
						fFind = false;
					} 
					else if (fFind && Item.Type != "Label") 
					{
						fView = true;
						// Example: ticking the box enables a following TrapIPAddress2 only while
						// the TrapEnable2 combo is not on index 0; unticking disables every
						// following item.
						Item.ItemControl.Enabled = CheckItemEnable(Item, chkControl.Checked);
						if (Item.SubControl != null) 
						{
							Item.SubControl.Enabled = CheckItemEnable(Item, chkControl.Checked);
						}
						if (Item.Type == "DataGridView") 
						{
							((DataGridView)Item.ItemControl).DefaultCellStyle.BackColor = Item.ItemControl.Enabled ? Color.White : SystemColors.Control;
						}
					}
				}
				if (fView) 
				{
					break;
				}
			}
			ParameterSetButtonEnable(ParameterCheckON());
		}
		///********************************************************************************/
		/// <summary>nameControl 内のコントロールの値で、fChecked値に基づき、許可、不許可設定を行います。</summary>
		///********************************************************************************/
		private bool CheckItemEnable(ItemData Item, bool fChecked)
		{
			// Applies, in order, the same vetoes as ChangeAllItemStat (unticked group, fNoItem,
			// bits 2, 64 and 8, a ComboBox with bit 1) and then the cross-item rules; any veto
			// returns false at once. Example: fChecked true, Flag 64 and fExtendMode2 off give
			// false without looking at other items.
			if (!fChecked)
			{
				return(false);
			}
			if (Item.fNoItem)
			{
				return(false);
			}
			// エキスパートビュー専用かのチェック
			if ((Item.Flag & 2) != 0 && !MainForm.AppConfig.fExtendMode) 
			{
				return(false);
			}
			// 高度機能専用かチェック
			if ((Item.Flag & 64) != 0 && !MainForm.AppConfig.fExtendMode2) 
			{
				return(false);
			}
			// ネット以外の場合の処理
			if ((Item.Flag & 8) != 0 && MainForm.AppConfig.GetCheckInterface() > 1) 
			{
				return(false);
			}
			if (Item.Type == "ComboBox" && (Item.Flag & 1) != 0) 
			{
				return(false);
			}
			return(CheckItemAntherCheck(Item, fChecked));
		}
		///********************************************************************************/
		/// <summary>指定コントロールが条件設定により、Enableにするかチェックするメソッド</summary>
		///********************************************************************************/
		private bool CheckItemAntherCheck(ItemData Item, bool fChecked)
		{
			// Ties an item's enabled state to the selection in another combo, found by Title
			// through AppConfig.GetItemDataByTitle; other titles keep fChecked. A false input
			// returns at once, so the lookups run only for items that would otherwise be enabled,
			// and the named combos must exist and be built because their ItemControl is cast
			// directly.
			if (!fChecked)
			{
				return(fChecked);
			}
			switch (Item.Title)
			{
				case "ControlCode1":	// Control Code登録１
				case "ControlCode2":	// Control Code登録２
				case "ControlCode3":	// Control Code登録３
					// ControlCode1 to 3 are enabled only when the ControlCode combo is on its
					// fourth entry, index 3.
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("ControlCode").ItemControl).SelectedIndex == 3;
				case "NewPassword":		// システムモードパスワード新パスワード
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("SystemModePassword").ItemControl).SelectedIndex == 1;
				case "TrapIPAddress1":	// SNMPトラップ送信先IPアドレス1
					// Each trap address pairs by number with its TrapEnable combo; index 0 there
					// disables the address.
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("TrapEnable1").ItemControl).SelectedIndex != 0;
				case "TrapIPAddress2":	// SNMPトラップ送信先IPアドレス2
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("TrapEnable2").ItemControl).SelectedIndex != 0;
				case "TrapIPAddress3":	// SNMPトラップ送信先IPアドレス3
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("TrapEnable3").ItemControl).SelectedIndex != 0;
				case "TrapIPAddress4":	// SNMPトラップ送信先IPアドレス4
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("TrapEnable4").ItemControl).SelectedIndex != 0;
				case "TrapIPAddress5":	// SNMPトラップ送信先IPアドレス5
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("TrapEnable5").ItemControl).SelectedIndex != 0;
				case "TrapIPAddress6":	// SNMPトラップ送信先IPアドレス6
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("TrapEnable6").ItemControl).SelectedIndex != 0;
				case "TrapIPAddress7":	// SNMPトラップ送信先IPアドレス7
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("TrapEnable7").ItemControl).SelectedIndex != 0;
				case "TrapIPAddress8":	// SNMPトラップ送信先IPアドレス8
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("TrapEnable8").ItemControl).SelectedIndex != 0;
				case "TrapIPAddress9":	// SNMPトラップ送信先IPアドレス9
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("TrapEnable9").ItemControl).SelectedIndex != 0;
				case "TrapIPAddress10":	// SNMPトラップ送信先IPアドレス10
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("TrapEnable10").ItemControl).SelectedIndex != 0;
				case "WEPKey1":			// 無線LANの暗号化
					// Each WEP key pairs by number with its WEPKeySize combo; index 0 there
					// disables the key.
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("WEPKeySize1").ItemControl).SelectedIndex != 0;
				case "WEPKey2":			// 無線LANの暗号化
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("WEPKeySize2").ItemControl).SelectedIndex != 0;
				case "WEPKey3":			// 無線LANの暗号化
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("WEPKeySize3").ItemControl).SelectedIndex != 0;
				case "WEPKey4":			// 無線LANの暗号化
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("WEPKeySize4").ItemControl).SelectedIndex != 0;
				case "PACFile":		// PACファイル
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("DeletePACFile").ItemControl).SelectedIndex == 1;
				case "UsePassword":
				case "AccessPassword":
				case "AutoUnlock":
					// UsePassword, AccessPassword and AutoUnlock need ErrorTagSelect on index 2;
					// RFIDNewPassword also needs UsePassword on index 1. Example: ErrorTagSelect 2
					// and UsePassword 0 enable UsePassword itself but not RFIDNewPassword.
					return ((ComboBox)MainForm.AppConfig.GetItemDataByTitle("ErrorTagSelect").ItemControl).SelectedIndex == 2;
				case "RFIDNewPassword":
					ItemData errorData = MainForm.AppConfig.GetItemDataByTitle("ErrorTagSelect");
					ItemData useData = MainForm.AppConfig.GetItemDataByTitle("UsePassword");
					if (((ComboBox)errorData.ItemControl).SelectedIndex != 2 ||
						((ComboBox)useData.ItemControl).SelectedIndex != 1)
					{
						return false;
					}
					return true;
				default:
					break;
			}
			return fChecked;
		}
		///********************************************************************************/
		/// <summary>各コントロールのFlagを見て、表示されているモードにより、有効、無効を設定する（パネル切り替え時にコールされます）</summary>
		///********************************************************************************/
		public void ChaekAllItemStatusFlag()
		{
			// 全データを探して指定したチェックボックスを含むデータを探す
			foreach (ViewData Panel in MainForm.AppConfig.ViewList) 
			{
				// Each panel keeps its own group state: items before the panel's first GroupCheck
				// are left alone, and each later non-Label item takes CheckItemEnable for the
				// nearest GroupCheck above it; Buttons after a GroupCheck are switched too.
				bool fFind = false;
				bool fCheck = false;
				foreach (ItemData Item in Panel.ItemList) 
				{
					if (Item.Type == "GroupCheck") 
					{
						fCheck = ((CheckBox)Item.ItemControl).Checked;
						fFind = true;
					} 
					else if (fFind && Item.Type != "Label") 
					{
						bool fEnable = CheckItemEnable(Item, fCheck);
						Item.ItemControl.Enabled = fEnable;
						if (Item.SubControl != null) 
						{
							Item.SubControl.Enabled = fEnable;
						}
					}
				}
			}
		}
		
		/// <summary>Parameterに変更があるかチェックする処理</summary>
		public bool ParameterCheckON()
		{
			// ParameterSet is enabled only with at least one enabled interface and at least one
			// ticked GroupCheck on a Parameter panel, or on a panel with a name shorter than nine
			// characters; with no enabled interface the ticks are not even read.
			if (MainForm.AppConfig.EnableInterfaceCount(true) < 1)
			{
				return false;
			}
			foreach (ViewData Panel in MainForm.AppConfig.ViewList) 
			{
				if (Panel.Name.Length < 9 || Panel.Name.Substring(0, 9) == "Parameter") 
				{
					foreach (ItemData Item in Panel.ItemList) 
					{
						if (Item.Type == "GroupCheck" && ((CheckBox)Item.ItemControl).CheckState == CheckState.Checked) 
						{
							return(true);
						}
					}
				}
			}

			return(false);
		}
		///********************************************************************************/
		/// <summary>ViewPanelのFontColor,BackColor,初期Valueを適用する</summary>
		///		IF	PanelData			PanelData			処理対象のViewPanel
		///********************************************************************************/
		public bool SetDefaultViewAllItem(ViewData PanelData)
		{
			// Resets one panel to its configured defaults; the OTF download panel first lets
			// OTFView reset its own state.
			if (PanelData.Name == "DownloadOTF" && MainForm.OTFView != null) 
			{
				MainForm.OTFView.SetDefault();
			}

			// Each item's fNoItem is cleared, lifting that veto in CheckItemEnable until other
			// code sets it again.
			foreach (ItemData Item in PanelData.ItemList) 
			{
				bool fResult = true;

				// ControlTypeにより生成を作ることを分ける
				Item.fNoItem = false;
				switch (Item.Type) 
				{

					case "ComboBox":
						// List controls are refilled, so a reset re-selects Default and, where
						// Flag 16 handlers exist, runs their change handlers.
						ItemCtrlInitializeComboBox(Item);			// リスト等の初期登録
						break;
					case "CheckedListBox":
						ItemCtrlInitializeComboBox(Item);				// リスト等の初期登録
						break;
					case "NumericUpDown":
						ItemInitializeNumericUpDown(Item);				// 初期値の設定
						break;
					case "DataGridView":
						ItemInitializeDataGridView(Item);				// Gridの初期設定
						break;
					// The IP control takes Default directly as text, without the octet check
					// SetIPAddressData applies.
					case "IPAddress":
						((IPAddressControl)Item.ItemControl).Text = Item.Default;
						break;
					case "FileName":
						((TextBox)Item.ItemControl).Text = Item.Default;
						break;
						// 引数が文字列の場合
					case "DateTime":
						((DateTimePicker)Item.ItemControl).Value = System.DateTime.Now;
						// Both pickers reset to the current time; SetDateTime overwrites them when
						// a value arrives.
						if (Item.SubControl != null)
						{
							((DateTimePicker)Item.SubControl).Value = System.DateTime.Now;
						}
						break;
					case "MaskedTextBox":
						Utility.ResetPasswordChar(Item);
						((TextBox)Item.ItemControl).Text = Item.Default;
						break;
					case "PathName":
					case "TextBox":
						Utility.ResetPasswordChar(Item);
                        ((TextBox)Item.ItemControl).Text = Item.Default;
						break;
						// 引数がリストビュー
					case "ListView":
						// A list view reset rebuilds columns and, for download and HTML lists,
						// clears rows exactly as at creation.
						InitializeListView(Item);				// リスト内容の初期設定
						break;
						// 引数が文字列の場合
					case "ListBox":
						((ListBox)Item.ItemControl).Items.Clear();
						if (Item.Title == "HtmlSourceList")
						{
							Item.ItemUnit.Text = string.Empty;
						}
						break;
					case "Button":
						if (Item.Title == "FirmwareDelete" || Item.Title == "StartFirmwareDownload" ||
								Item.Title == "MaintenanceInfoExport" || Item.Title == "DelInterface" ||
								Item.Title == "CreteRomFileButton") 
						{
							Item.ItemControl.Enabled = false;
						}
						break;
						// 引数がBOOL値
					case "CheckBox":
						((CheckBox)Item.ItemControl).Checked = (Item.Default != string.Empty) ? Convert.ToBoolean(Item.Default): false;
						// DLDownloadModeCheckBox takes its state from FirmData.fDownloadMode
						// instead of Default; the CheckedChanged this may raise writes the same
						// value back through checkBox_CheckedChanged.
						if (Item.Title == "DLDownloadModeCheckBox") 
						{
							((CheckBox)Item.ItemControl).Checked = MainForm.AppConfig.FirmData.fDownloadMode;
						}
						break;
					case "Label":
						Item.ItemLabel.Text = Item.Name;
						break;
					default:
						break;
				}
				if(!fResult)
				{
					return(false);
				}
			}
			return(true);
		}

		///********************************************************************************/
		/// <summary>指定コントロールにData（文字列）をセットする処理</summary>
		///********************************************************************************/
		public bool SetItemData(ItemData Item, string Value)
		{
			try
			{
				// Writes a value string into the item's control by Type and reports whether it was
				// accepted. Types without a setter here return true and change nothing, and any
				// exception from a setter becomes false instead of reaching the caller.
				switch (Item.Type)
				{
					case "ComboBox":
						return SetComboBoxData(Item, Value);
					case "CheckedListBox":
						return SetCheckedListBoxData(Item, Value);
					case "NumericUpDown":
						return SetNumericUpDownData(Item, Value);
					case "MaskedTextBox":
						return SetMaskedTextData(Item, Value);
					case "IPAddress":
						return SetIPAddressData(Item, Value);
					case "TextBox":
						return SetTextData(Item, Value);
					case "FileName":
						return SetFileNameData(Item, Value);
					case "DateTime":
						return SetDateTime(Item, Value);
					case "DataGridView":
						return SetDataGridView(Item, Value);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
		///********************************************************************************/
		/// <summary>指定コントロール（ComboBox）にDataをセットする</summary>
		///********************************************************************************/
		private bool SetComboBoxData(ItemData Item, string Value)
		{
			string sItem = "";

			int index;
			// Value is an item code, not an index: -1 clears the selection, and any other value
			// must equal some selectItem's iCode, whose Name is then looked up among the combo's
			// entries. Example: selectItem Off=0 and On=5 with Value "5" select the entry named
			// On. Non-numeric text, values below -1 and codes with no match return false.
			if (!int.TryParse(Value, out index))
			{
				return false;
			}
			if (index < -1)
			{
				return false;
			}

			if (index == -1)
			{
				((ComboBox)Item.ItemControl).SelectedIndex = index;
				return true;
			} 
			else
			{
				// If several entries share the code, the last one's name is used.
				for (int j = 0; j < Item.selectItem.Count; j++)
				{
					if (Item.selectItem[j].iCode == index)
					{
						sItem = Item.selectItem[j].Name;
					}
				}
			}
			if (string.IsNullOrEmpty(sItem))
			{
				return false;
			}
			// A name missing from the combo's entries leaves the selection as it was, yet the
			// method still returns true.
			for (int j = 0; j < ((ComboBox)Item.ItemControl).Items.Count; j++)
			{
				if (((ComboBox)Item.ItemControl).Items[j].ToString() == sItem)
				{
					((ComboBox)Item.ItemControl).SelectedIndex = j;  
					break;
				}
			}
			return true;
		}
		///********************************************************************************/
		/// <summary>指定コントロール（CheckedListBox）にDataをセットする</summary>
		///********************************************************************************/
		private bool SetCheckedListBoxData(ItemData Item, string Value)
		{
			int iChecked ;
			// Value is a hexadecimal bit mask, and the entry with code n is checked when bit n-1
			// is set. Example: Value "5" (binary 101) with codes 1, 2 and 3 checks the first and
			// third entries and unchecks the second. Entries are matched by position in
			// selectItem, the same order SetItemListCheckBox used to fill the list; non-hex text
			// throws, which SetItemData turns into false.
			for (int j = 0; j < Item.selectItem.Count; j++)
			{
				iChecked = ((1 << (Item.selectItem[j].iCode - 1)) & Int32.Parse(Value, System.Globalization.NumberStyles.AllowHexSpecifier));
				((CheckedListBox)Item.ItemControl).SetItemChecked(j, (iChecked > 0));
			}
			return true;
		}
		///********************************************************************************/
		/// <summary>指定コントロール（NumericUpDown）にDataをセットする</summary>
		///********************************************************************************/
		private bool SetNumericUpDownData(ItemData Item, string Value)
		{
			try
			{
				// The value is parsed by the item's DataFormat: field 0 "1" uses Convert.ToInt32,
				// which reads decimal text, so a hex box given "255" shows FF; field 1 "0" parses
				// an integer; anything else a double. A value outside Minimum and Maximum throws
				// in the Value setter, giving false and leaving the old value.
				string[] Data = Item.DataFormat.Split(',');

				if (Data[0] == "1")
				{
					((NumericUpDown)Item.ItemControl).Value = Convert.ToInt32(Value);
				}
				else if (Data[1] == "0")
				{
					((NumericUpDown)Item.ItemControl).Value = int.Parse(Value);
				}
				else
				{
					((NumericUpDown)Item.ItemControl).Value = (decimal)Double.Parse(Value);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
        }
        ///********************************************************************************/
        /// <summary>指定コントロール（MaskedTextBox）にDataをセットする</summary>
        ///********************************************************************************/
        private bool SetMaskedTextData(ItemData Item, string Value)
		{
			// The whole string must pass CheckMaskText, the same test applied to each typed key.
			if (!CheckMaskText(Item, Value)) 
			{
				return(false);
			}
			((TextBox)Item.ItemControl).Text = Value;
			return true;
		}
		///********************************************************************************/
		/// <summary>指定コントロール（IPAddress）にDataをセットする</summary>
		///********************************************************************************/
		private bool SetIPAddressData(ItemData Item, string Value)
		{
			try
			{
				// Each octet allows 0 to 255, with leading zeros only up to three digits: 7, 07,
				// 007, 199 and 255 pass, while 256 and 0007 fail, and exactly four dotted octets
				// are required.
				string subField = "(0?[0-9]?[0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])";
				if (!Regex.IsMatch(Value, "^(" + subField + "\\.){3}" + subField + "$")) 
				{
					return(false);
				}
				((IPAddressControl)Item.ItemControl).Text = Value;
			}
			catch (Exception)
			{
				return(false);
			}
			return(true);
		}
		///********************************************************************************/
		/// <summary>指定コントロール（TextBox）にDataをセットする</summary>
		///********************************************************************************/
		private bool SetTextData(ItemData Item, string Value)
		{
			// Accepted when MaxLength is 0, whatever the value, even empty; otherwise the value
			// must be non-empty and no longer than MaxLength. Example: MaxLength 8 accepts
			// "ABCDEFGH" and rejects both "" and a nine-character string.
			if ((!string.IsNullOrEmpty(Value) && Value.Length <= Item.MaxLength) || Item.MaxLength == 0) 
			{
				((TextBox)Item.ItemControl).Text = Value;
				return(true);
			}
			return(false);
		}
		///********************************************************************************/
		/// <summary>指定コントロール（FileName）にDataをセットする</summary>
		///********************************************************************************/
		private bool SetFileNameData(ItemData Item, string Value)
		{
			// An empty value is accepted and leaves the box unchanged.
			if (string.IsNullOrEmpty(Value))
			{
				return(true);
			}
			string sRoot = System.IO.Path.GetPathRoot(Value);
			// The path is split on the directory separator and every part except the root must be
			// free of characters invalid in file names. Example on Windows: for C:\data\log.txt
			// the root C:\ trimmed to C: is skipped, since its colon would fail, while data and
			// log.txt pass; a part containing ? rejects the whole value.
			string[] sFile = Value.Split(System.IO.Path.DirectorySeparatorChar);

			foreach (string str in sFile) 
			{
				char[] buf = System.IO.Path.GetInvalidFileNameChars();
				if (str == System.IO.Path.GetPathRoot(Value).Trim(System.IO.Path.DirectorySeparatorChar)) 
				{
					continue;
				}
				if (str.IndexOfAny(buf) > -1)
				{
					return(false);
				}
			}
			((TextBox)Item.ItemControl).Text = Value;
			return(true);
		}
		///********************************************************************************/
		/// <summary>指定コントロール（DateTime）にDataをセットする</summary>
		///********************************************************************************/
		private bool SetDateTime(ItemData Item, string Value)
		{
			if (string.IsNullOrEmpty(Value))
			{
				return(true);
			}
			// Value is a date, a space, a time and optionally AM or PM. Both first parts must
			// parse or nothing changes, and the result is true in every case; a value with only
			// one part is ignored.
			string[] sItem = Value.Split(' ');
			DateTime Data;
			if (sItem.Length >= 2) 
			{
				if (DateTime.TryParse(sItem[0], out Data) && DateTime.TryParse(sItem[1], out Data)) 
				{	// 時刻の設定
					// Value, not Text: Mono's DateTimePicker parses Text only in its display format.
					((DateTimePicker)Item.ItemControl).Value = DateTime.Parse(sItem[0]);
				
					if (sItem.Length >= 3) 
					{	// 12/24の設定
						// With AM or PM as the third part, it is appended to the time text given
						// to SubControl; any other third part is dropped.
						if (sItem[2] == "AM" || sItem[2] == "PM") 
						{
							((DateTimePicker)Item.SubControl).Text = sItem[1] + " " + sItem[2];
						}
						else 
						{
							((DateTimePicker)Item.SubControl).Text = sItem[1];
						}
					} 
					else 
					{
						((DateTimePicker)Item.SubControl).Text = sItem[1];
					}
				}
			}
			return(true);
		}

		///********************************************************************************/
		/// <summary>指定コントロール（DataGridView）にDataをセットする</summary>
		///********************************************************************************/
		private	bool SetDataGridView(ItemData Item, string Value)
		{
			DataGridView ctl = (DataGridView)Item.ItemControl;
			// Only the BondingList grid is written; other grids return true unchanged.
			if (Item.Title == "BondingList") 
			{
				// BondingListのデータのとき
				string[] sItem = Value.Split(',');
				// Value must hold exactly two comma fields per bonding row, 2 × BONDING_COUNT in
				// all, filling cells 1 and 2 of each row in turn; any other field count writes no
				// cells. The grid must already have BONDING_COUNT rows.
				if (sItem.Length == 2 * ParameterSetting.BONDING_COUNT) 
				{
					int j = 0;
					for (int i = 0; i < ParameterSetting.BONDING_COUNT; i++) 
					{
						ctl.Rows[i].Cells[1].Value = sItem[j];
						j++;
						ctl.Rows[i].Cells[2].Value = sItem[j];
						j++;
						// When the first field is the twelve-asterisk masked text, the loop stops
						// after filling row 0.
						if (sItem[0] == "************") 
						{
							break;
						}
					}
				}
				// A pending masked display turns PIN code masking on through ParameterView, and
				// clearing the flag makes that happen once.
				if (Item.fDispPasswordChar) 
				{
					MainForm.ParameterView.SetPinCodePassword(true);
					Item.fDispPasswordChar = false;
				}
			}
			return(true);
		}

		///********************************************************************************/
		/// <summary>リストビューのリスト選択時の処理</summary>
		///********************************************************************************/
		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selection in the firmware file list or the interface list is forwarded to its view;
			// other list views ignore it.
			ItemData Item				= GetItemDataByMainControl((Control)sender);
			if (Item == null) 
			{
				return;
			}
			switch (Item.DataType)
			{
				case "DownloadFileList":
					MainForm.FirmDLView.SelChangeList(Item);
					break;
				case "InterfaceList":
					MainForm.PrinterView.SelChangeList(Item);
					break;
			}
		}

		///********************************************************************************/
		/// <summary>コントロールからItemDataを取得する処理</summary>
		///********************************************************************************/
		private ItemData GetItemDataByMainControl(Control control)
		{
			// 全データを探して指定したコントロールを含むデータを探す
			foreach (ViewData Panel in MainForm.AppConfig.ViewList) 
			{
				// Linear search over every item of every panel for the one whose ItemControl is
				// the given control; the first match is returned, or null if none. Captions, unit
				// labels and sub-controls never match here; GetItemDataBySubControl covers
				// sub-controls.
				foreach (ItemData Item in Panel.ItemList) 
				{
					if (Item.ItemControl == control) 
					{
						return(Item);
					}
				}
			}
			return(null);
		}
		///********************************************************************************/
		/// <summary>ボタンクリック時の処理</summary>
		///********************************************************************************/
		private void button_Click(object sender, EventArgs e)
		{
			// A button is looked up first as an item's ItemControl, for plain Button items, and
			// failing that as a SubControl, for the "..." buttons. Plain buttons dispatch on
			// Title, and many cases let a view prepare a command and start the communication
			// thread only when that preparation returns true.
			ItemData Item = GetItemDataByMainControl((Control)sender);
			if (Item != null) 
			{
				switch (Item.Title)
				{
					case "DelInterface":
						MainForm.PrinterView.DelInterface(Item);
						break;
					case "ImportInterface":
						MainForm.PrinterView.ImportInterface();
						break;
					case "ExportInterface":
						MainForm.PrinterView.ExportInterface();
						break;
					case "MaintenanceInfoExport":
						MainForm.MainteView.SaveMaintenanceInfo();
						break;
					case "FirmwareAdd":
						MainForm.FirmDLView.AddDownloadFile();
						break;
					case "FirmwareDelete":
						MainForm.FirmDLView.DelDownloadFile();
						break;
					case "TTFLoader":
						MainForm.ToolTTFView.StartTTFLoader();
						break;
					case "ParameterGet":
						MainForm.StartCommControlThread(ProccessNumber.GET_PARAMETER, null);
						break;
					case "MaintenanceInfoGet":
						MainForm.StartCommControlThread(ProccessNumber.GET_MAINTENANCE_INFO, null);
						break;
					case "CreteRomFileButton":
						MainForm.HtmlXmlView.CreateRomFile();
						break;
					case "CreteGaijiFileButton":
						MainForm.GaijiView.CreateGaijiFile();
						break;
					case "ParameterSet":
						// ParameterSet sends only when CreateSetParameterCommand succeeds, whereas
						// ParameterGet above starts reading at once.
						if (MainForm.ParameterView.CreateSetParameterCommand()) 
						{
							MainForm.StartCommControlThread(ProccessNumber.SET_PARAMETER, null);
						}
						break;
					case "StartAllocate":
						MainForm.MainteView.SetMemoryAllocateParameter();
						MainForm.StartCommControlThread(ProccessNumber.MEMORY_ALOCKETE, "MemoryAllocateMessage");
						break;
					case "StartFormat":
						MainForm.MainteView.SetMemoryFormatParameter();
						MainForm.StartCommControlThread(ProccessNumber.MEMORY_FORMAT, "MemoryFormatMessage");
						break;
					case "StartCounterClear":
						MainForm.MainteView.SetMaintenanceClearParameter();
						MainForm.StartCommControlThread(ProccessNumber.CLEAR_COUNTER, "MaintenanceClearMessage");
						break;
					case "StartParameterClear":
						MainForm.MainteView.SetParamClearParameter();
						MainForm.StartCommControlThread(ProccessNumber.CLEAR_PARAMETER, "ParameterClearMessage");
						break;
					case "HeadCheck":
						MainForm.StartCommControlThread(ProccessNumber.HEAD_CHECK, "HeadCheckMessage");
						break;
					case "PrinterReset":
						MainForm.StartCommControlThread(ProccessNumber.PRINTER_RESET, "ResetMessage");
						break;
					case "GetLog":
						// In fExtendMode with a non-empty log menu, the menu opens at the button's
						// right edge with y = button height - menu height; a 30 px button and an
						// 80 px menu give y -50, so the menu's bottom lines up with the button's
						// bottom. Otherwise, once a file is chosen, the command named GetLogData
						// is loaded and a GET_LOG thread started.
						if (MainForm.AppConfig.fExtendMode && contextMenu != null && contextMenu.Items.Count > 0)
						{
							Button btn = (Button)sender;
							contextMenu.Show(btn, new Point(btn.Width, btn.Height - contextMenu.Height));
						}
						else
						{
							if (MainForm.MainteView.SelectLogFile())
							{
								foreach (GetLogCommand getLogCommand in MainForm.AppConfig.GetLogCommandList)
								{
									if (getLogCommand.CommandName == "GetLogData")
									{
										MainForm.MainteView.SetLogCommand(getLogCommand.CommandName, getLogCommand.LengthOffset, getLogCommand.Length);
									}
								}
								MainForm.StartCommControlThread(ProccessNumber.GET_LOG, null);
							}
						}
						break;
					case "FactoryDefault":
						MainForm.StartCommControlThread(ProccessNumber.FACTORY_RESET, "FactpryResetMessage");
						break;
					case "StartFirmwareDownload":
						if (MainForm.FirmDLView.ReadDownloadFiles()) 
						{
							// The message key for the download thread depends on the first four
							// characters of the selected printer name.
							MainForm.StartCommControlThread(ProccessNumber.FIRMWAER_DOWNLOAD , (MainForm.AppConfig.SelectPrinter.Substring(0, 4) == "B-EP")?
								"BEPStartDLMessage": "FirmDownloadMessage");
						}
						break;
					case "StartBASICDownload":
						// Both download views are asked with the same button, and each that
						// accepts starts its own thread, so one click can start two downloads.
						if (MainForm.BasicDLView.SetMemoryAllocateParameter(Item.ItemControl)) 
						{
							MainForm.StartCommControlThread(ProccessNumber.BASIC_DOWNLOAD, "BasicDownloadMessage");
						}
						if (MainForm.ZModeDLView.SetMemoryAllocateParameter(Item.ItemControl)) 
						{
							MainForm.StartCommControlThread(ProccessNumber.ZMODE_DOWNLOAD, "BasicDownloadMessage");
						}
						break;
					case "StartTestPrint":
						if (MainForm.TestPrintView.CreatePrintCommand()) 
						{
							MainForm.StartCommControlThread(ProccessNumber.TEST_PRINT, null);
						}
						break;
					case "SendFile":
						if (MainForm.ToolTTFView.SelectSendFile()) 
						{
							MainForm.StartCommControlThread(ProccessNumber.FILE_SEND, null);
						}
						break;
					case "StartOTFGet":
						MainForm.StartCommControlThread(ProccessNumber.GET_OTF_INFO, null);
						break;
					case "StartOTFDownload":
						// OTF download starts only after the licence dialog is closed with OK.
						LicenseMessageBox licenseMessage = new LicenseMessageBox(MainForm);
						if (licenseMessage.ShowDialog() == DialogResult.OK)
						{
							MainForm.StartCommControlThread(ProccessNumber.OTF_DOWNLOAD, null);
						}
						break;
					case "ZModeParamExport":		// Z Mode パラメーターエクスポートボタン
						MainForm.ZModeParamView.OnZModeParamExport();
						break;
					case "ZModeParamImport":		// Z Mode パラメーターインポートボタン
						MainForm.ZModeParamView.OnZModeParamImport();
						break;
					case "ZModeDefaultExport":		// Z Mode システム初期値エクスポートボタン
						MainForm.ZModeParamView.OnZModeDefaultExport();
						break;
					case "ZModeDefaultImport":		// Z Mode システム初期値インポートボタン
						MainForm.ZModeParamView.OnZModeDefaultImport();
						break;
					case "ZModeParamDownload":		// Z Mode パラメーターダウンロードボタン
						if (MainForm.ZModeParamView.DownloadZModeParameter()) 
						{
							MainForm.StartCommControlThread(ProccessNumber.ZMODE_PARAM_DOWNLOAD, null);
						}
						break;
					case "ZModeDefaultDownload":	// Z Mode システム初期値ダウンロードボタン
						if (MainForm.ZModeParamView.DownloadZModeDefaultParameter()) 
						{
							MainForm.StartCommControlThread(ProccessNumber.ZMODE_PARAM_DOWNLOAD, null);
						}
						break;
					case "ZModeParameterGet":		// Z Mode パラメーター取得ボタン
						if (MainForm.ZModeParamView.SaveConfigrationSysParam()) {
							MainForm.StartCommControlThread(ProccessNumber.ZMODE_GET_PARAMETER, null);
						}
						break;
					case "ZModeDefaultParameterGet":	// Z Modeシステム初期値取得ボタン
						if (MainForm.ZModeParamView.SaveConfigrationDefault()) 
						{
							MainForm.StartCommControlThread(ProccessNumber.ZMODE_GET_DEFAULT_PARAMETER, null);
						}
						break;
					case "ZModeParamInitial":		// Z Mode システムデフォルト値設定ボタン
						MainForm.ZModeParamView.InitAllItem("ZModeSystemParameter");
						break;
					case "ZModeDefaultInitial":		// Z Mode システム初期値デフォルト値設定ボタン
						MainForm.ZModeParamView.InitAllItem("ZModeInitialValue");
						break;
					case "ZModeFontInitial":		// Z Mode システム文字設定デフォルト値設定ボタン
						MainForm.ZModeParamView.InitAllItem("ZModeFontTable");
						break;
					case "ZModeDriveInitial":		// Z Mode システムドライブ設定デフォルト値設定ボタン
						MainForm.ZModeParamView.InitAllItem("ZModeDriveMapping");
						break;
					case "ZModeResponseInitial":	// Z Mode システム応答制御設定デフォルト値設定ボタン
						MainForm.ZModeParamView.InitAllItem("ZModeResponseCommand");
						break;
					// 機能No.220015:D/E/Iモード用パラメータダウンロード機能追加
					case "DModeImport":		// D Mode パラメーターインポートボタン
						MainForm.DModeParamView.OnDModeParameterImport();
						break;
					case "DModeExport":		// D Mode パラメーターエクスポートボタン
						MainForm.DModeParamView.OnDModeParameterExport();
						break;
					case "DModeDownload":		// D Mode パラメーターダウンロードボタン
						if (MainForm.DModeParamView.DownloadDModeParameter())
						{
							MainForm.StartCommControlThread(ProccessNumber.DMODE_PARAM_DOWNLOAD, null);
						}
						break;
					case "DModeParameterGet":	// D Mode パラメーター取得ボタン
						if (MainForm.DModeParamView.SaveConfigrationDefault())
						{
							MainForm.StartCommControlThread(ProccessNumber.DMODE_GET_PARAMETER, null);
						}
						break;
					case "DModeInitial":		// D Mode　システムデフォルト値設定ボタン
						MainForm.DModeParamView.InitAllItem();
						break;
					case "EModeImport":		// E Mode パラメーターインポートボタン
						MainForm.EModeParamView.OnEModeParameterImport();
						break;
					case "EModeExport":		// E Mode パラメーターエクスポートボタン
						MainForm.EModeParamView.OnEModeParameterExport();
						break;
					case "EModeInitial":		// E Mode　システムデフォルト値設定ボタン
						MainForm.EModeParamView.InitAllItem();
						break;
					case "IModeImport":		// I Mode パラメーターインポートボタン
						MainForm.IModeParamView.OnIModeParameterImport();
						break;
					case "IModeExport":		// I Mode パラメーターエクスポートボタン
						MainForm.IModeParamView.OnIModeParameterExport();
						break;
					case "IModeInitial":		// I Mode　システムデフォルト値設定ボタン
						MainForm.IModeParamView.InitAllItem();
						break;
					case "ChangeCommandMode":
						MainForm.MainteView.SetCommandModeParameter();
						MainForm.StartCommControlThread(ProccessNumber.COMMAND_MODE_CHANGE, "CommandModeChangeMessage");
						break;
					// EpsonPJLモード設定情報取得機能
					case "MaintenanceInfoGetEP":
						MainForm.StartCommControlThread(ProccessNumber.GET_MAINTENANCE_INFO_EP, null);
						break;

					case "EmulationON":
						MainForm.fFirstGetParam = true;
                        // The emulation combo is looked up as EmulationType, then EmuAutoType. If
                        // one exists, the code of its selected entry picks NewEmulationMode, an
                        // unknown code leaves the mode None, and EmurationOnCommand stays empty;
                        // if neither exists the fixed command ZModeON is sent instead.
                        ItemData emulationItem = MainForm.AppConfig.GetItemDataByTitle("EmulationType");
                        emulationItem = emulationItem == null ? MainForm.AppConfig.GetItemDataByTitle("EmuAutoType") : emulationItem;
						string EmurationOnCommand = "";
                        MainForm.ToolTTFView.NewEmulation = false;
                        MainForm.ToolTTFView.EmulationMode = NewEmulationMode.None;
                        if (emulationItem != null)
						{
                            MainForm.ToolTTFView.NewEmulation = true;
                            switch (emulationItem.selectItem[((ComboBox)emulationItem.ItemControl).SelectedIndex].iCode)
							{
								case (int)NewEmulationMode.Z_MODE:
									MainForm.ToolTTFView.EmulationMode = NewEmulationMode.Z_MODE;
									break;
								case (int)NewEmulationMode.S_MODE:
									MainForm.ToolTTFView.EmulationMode = NewEmulationMode.S_MODE;
									break;
								case (int)NewEmulationMode.D_MODE:
									MainForm.ToolTTFView.EmulationMode = NewEmulationMode.D_MODE;
									break;
								case (int)NewEmulationMode.E_MODE:
									MainForm.ToolTTFView.EmulationMode = NewEmulationMode.E_MODE;
									break;
								case (int)NewEmulationMode.I_MODE:
									MainForm.ToolTTFView.EmulationMode = NewEmulationMode.I_MODE;
									break;
								case (int)NewEmulationMode.AUTO_1:
									MainForm.ToolTTFView.EmulationMode = NewEmulationMode.AUTO_1;
									break;
								case (int)NewEmulationMode.AUTO_2:
									MainForm.ToolTTFView.EmulationMode = NewEmulationMode.AUTO_2;
									break;
                                default:
                                    break;
                            }
                        }
						else
						{
							EmurationOnCommand = "ZModeON";
						}
						MainForm.ToolTTFView.EmurationOnCommand = EmurationOnCommand;
						MainForm.StartCommControlThread(ProccessNumber.EMULATION_ON, null);
						break;
					case "EmulationOFF":
						MainForm.fFirstGetParam = true;
						MainForm.ToolTTFView.NewEmulation = false;
						MainForm.ToolTTFView.EmulationMode = NewEmulationMode.None;
						MainForm.StartCommControlThread(ProccessNumber.EMULATION_OFF, null);
						break;
					case "SModeImport":			// S Mode パラメーターインポートボタン
						MainForm.SModeParamView.SModeParameterImport();
						break;
					case "SModeExport":			// S Mode パラメーターエクスポートボタン
						MainForm.SModeParamView.SModeParameterExport(MainForm);
						break;
					case "SModeDownload":		// S Mode パラメーターダウンロードボタン
						// The number and settings title key are passed unchanged to
						// SModeParamView, and the thread starts only if it returns true; the other
						// New buttons below follow the same pattern with their own number and key.
						if (MainForm.SModeParamView.EmulationDownload(3, "SModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.SMODE_PARAM_DOWNLOAD, null);
						}
						break;
					case "SModeParameterGet":		// S Mode パラメーター取得ボタン
						if (MainForm.SModeParamView.EmulationGetParamStart(3, "SModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.SMODE_GET_PARAMETER, null);
						}
						break;
					case "SModeInitial":		// S Mode システムデフォルト値設定ボタン
						MainForm.SModeParamView.InitAllItem();
						break;

					case "ZModeParamDownloadNew":		// Z Mode パラメーターダウンロードボタン（New）
						if (MainForm.SModeParamView.EmulationDownload(0, "ZModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.ZMODE_PARAM_DOWNLOAD_NEW, null);
						}
						break;
					case "ZModeDefaultDownloadNew":	// Z Mode システム初期値ダウンロードボタン（New）
						// The Z mode default download needs the response data check to pass before
						// EmulationDownload is even called.
						if (MainForm.ZModeParamView.CheckInputResponseDataInput()
							&& MainForm.SModeParamView.EmulationDownload(1, "ZModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.ZMODE_DOWNLOAD_NEW, null);
						}
						break;
					case "ZModeParameterGetNew":		// Z Mode パラメーター取得ボタン（New）
						if (MainForm.SModeParamView.EmulationGetParamStart(0, "ZModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.ZMODE_GET_PARAMETER_NEW, null);
						}
						break;
					case "ZModeDefaultParameterGetNew":	// Z Modeシステム初期値取得ボタン（New）
						if (MainForm.SModeParamView.EmulationGetParamStart(1, "ZModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.ZMODE_GET_PARAMETER_NEW, null);
						}
						break;
					case "DModeDownloadNew":		// D Mode パラメーターダウンロードボタン（New）
						if (MainForm.SModeParamView.EmulationDownload(2, "DModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.DMODE_PARAM_DOWNLOAD_NEW, null);
						}
						break;
					case "DModeParameterGetNew":	// D Mode パラメーター取得ボタン（New）
						if (MainForm.SModeParamView.EmulationGetParamStart(2, "DModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.DMODE_GET_PARAMETER_NEW, null);
						}
						break;
					case "EModeDownloadNew":		// E Mode パラメーターダウンロードボタン（New）
						if (MainForm.SModeParamView.EmulationDownload(4, "EModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.EMODE_PARAM_DOWNLOAD_NEW, null);
						}
						break;
					case "EModeParameterGetNew":	// E Mode パラメーター取得ボタン（New）
						if (MainForm.SModeParamView.EmulationGetParamStart(4, "EModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.EMODE_GET_PARAMETER_NEW, null);
						}
						break;
					case "IModeDownloadNew":		// I Mode パラメーターダウンロードボタン（New）
						if (MainForm.SModeParamView.EmulationDownload(5, "IModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.IMODE_PARAM_DOWNLOAD_NEW, null);
						}
						break;
					case "IModeParameterGetNew":	// I Mode パラメーター取得ボタン（New）
						if (MainForm.SModeParamView.EmulationGetParamStart(5, "IModeSettingTitle"))
						{
							MainForm.StartCommControlThread(ProccessNumber.IMODE_GET_PARAMETER_NEW, null);
						}
						break;

					default:
						break;
				}
			}
			else
			{
				// A "..." button: HtmlSourcePath opens a folder picker and rebuilds the source
				// list only when a folder was chosen, GaijiSource and GaijiDest go to GaijiView,
				// and any other title goes to SelcetFileName, which acts only for FileName items.
				ItemData DirItem = GetItemDataBySubControl((Control)sender);
				if (DirItem != null)
				{
					switch (DirItem.Title)
					{
						case "HtmlSourcePath":
							if (SelectPathName(DirItem)) 
							{
								MainForm.HtmlXmlView.CreateSourceList(DirItem);
							}
							break;
						case "GaijiSource":
							MainForm.GaijiView.SelectFileOrPath(DirItem);
							break;
						case "GaijiDest":
							MainForm.GaijiView.SelectOutputFile(DirItem);
							break;
						default:
							SelcetFileName(DirItem);
							break;
					}
				}
			}
		}
		private void GetLogButton_Click(object sender, EventArgs e)
		{
			// The clicked menu text is matched against each GetLogCommand's Name; after the user
			// picks a file, every matching entry loads its command and starts a GET_LOG thread, so
			// duplicate names start more than one.
			ToolStripMenuItem menu = (ToolStripMenuItem)sender;
			if (MainForm.MainteView.SelectLogFile())
			{
				foreach (GetLogCommand getLogCommand in MainForm.AppConfig.GetLogCommandList)
				{
					if (getLogCommand.Name == menu.Text)
					{
						MainForm.MainteView.SetLogCommand(getLogCommand.CommandName, getLogCommand.LengthOffset, getLogCommand.Length);
						MainForm.StartCommControlThread(ProccessNumber.GET_LOG, null);
					}
				}
			}
		}
		///********************************************************************************/
		/// <summary>コントロールからItemDataを取得する処理</summary>
		///********************************************************************************/
		private ItemData GetItemDataBySubControl(Control control)
		{
			// 全データを探して指定したコントロールを含むデータを探す
			foreach (ViewData Panel in MainForm.AppConfig.ViewList) 
			{
				// Same linear search as GetItemDataByMainControl but on SubControl, used for the
				// "..." buttons of FileName and PathName items.
				foreach (ItemData Item in Panel.ItemList) 
				{
					if (Item.SubControl == control) 
					{
						return(Item);
					}
				}
			}
			return(null);
		}


		///********************************************************************************/
		/// <summary>チェックボックスのトリガーのcheckChanged時の処理</summary>
		///********************************************************************************/
		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			// Runs for every CheckBox and GroupCheck box, including changes made by code; titles
			// without a case do nothing.
			ItemData Item				= GetItemDataByMainControl((Control)sender);
			if (Item == null) 
			{
				return;
			}
			switch (Item.Title)
			{
				case "BasicAllocateCheck":
					MainForm.BasicDLView.BasicItemCheck((CheckBox)Item.ItemControl);
					MainForm.ZModeDLView.BasicItemCheck((CheckBox)Item.ItemControl);
					break;
				case "GaijiConfirmCheck":
					MainForm.GaijiView.ConfirmCheck(((CheckBox)Item.ItemControl).Checked);
					break;
				case "DLDownloadModeCheckBox":
					// The state is stored in FirmData.fDownloadMode, which SetDefaultViewAllItem
					// reads back on reset.
					MainForm.AppConfig.FirmData.fDownloadMode = ((CheckBox)Item.ItemControl).Checked;
					break;
				case "MainteRetainBasicArea":
					MainForm.MainteView.RetainBasicAreaCheck((CheckBox)Item.ItemControl);
					break;
				case "BasicRetainBasicArea":
					MainForm.BasicDLView.RetainBasicAreaCheck((CheckBox)Item.ItemControl);
					MainForm.ZModeDLView.RetainBasicAreaCheck((CheckBox)Item.ItemControl);
					break;
				default:
					break;
			}
		}

		///********************************************************************************/
		/// <summary>指定コントロールからファイル名を取得する處理</summary>
		///********************************************************************************/
		public bool SelcetFileName(ItemData Item)
		{
			// Only FileName items open the dialog; other types return false at once.
			if (Item.Type != "FileName") 
			{
				return false;
			}
			// The dialog allows one existing file of any type; on OK its full path replaces the
			// box text, and on Cancel the text stays and false is returned.
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.AddExtension = false;
			dlg.AutoUpgradeEnabled = true;
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			dlg.Filter = "All files (*.*)|*.*";
			dlg.Multiselect = false;
			if (dlg.ShowDialog() == DialogResult.OK) 
			{
				((TextBox)Item.ItemControl).Text = dlg.FileName;
				return true;
			}
			return false;
		}
		///********************************************************************************/
		/// <summary>指定コントロールからパス名を取得する處理</summary>
		///********************************************************************************/
		public bool SelectPathName(ItemData Item)
		{
			// Opens a folder picker owned by MainForm; on OK the chosen folder replaces the item's
			// text, and true tells the caller to rebuild dependent lists.
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			if (dlg.ShowDialog(MainForm) == DialogResult.OK) 
			{
				((TextBox)Item.ItemControl).Text = dlg.SelectedPath;
				return true;
			}
			return false;
		}
		///********************************************************************************/
		/// <summary>Mask付MaskedTextBoxの入力処理</summary>
		///********************************************************************************/
		///		Input	sender					object
		///		Input	e						Key Operand
		///********************************************************************************/
		private void MaskTextKeyPress( object sender	/* This object*/
									, KeyPressEventArgs e		/* for Key Operand	*/
									 )
		{
			// Each typed character is vetted on its own through CheckMaskText and swallowed by
			// setting Handled when rejected; Backspace (0x8) always passes so text can be deleted.
			// The length check there compares a single character against Item.MaxLength, while
			// TextBox.MaxLength caps the whole text.
			ItemData Item				= GetItemDataByMainControl((Control)sender);
			if (Item != null) 
			{
				if (!CheckMaskText(Item, e.KeyChar.ToString()) && e.KeyChar != 0x8)
				{
					e.Handled = true;
				}
			}
		}
		///********************************************************************************/
		/// <summary>Mask文字列チェック処理</summary>
		/// 
		/// 1.	指定コントロールのValueが正規表現と一致するかどうか
		/// 2.	記号も入力可能
		///********************************************************************************/
		private bool CheckMaskText(ItemData Item, string value)
		{
			// ClientID and WEPKey items whose input-type combo is not on index 0 accept only
			// printable ASCII, since the class [^ -~] finds any character outside space to tilde,
			// up to the box's MaxLength, and skip the DataFormat test; on index 0 they fall
			// through to the general rules below.
			if (Item.Title == "ClientID") 
			{
				ItemData itemData = MainForm.AppConfig.GetItemDataByTitle("ClientIDInputType");
				if (itemData != null && ((ComboBox)itemData.ItemControl).SelectedIndex != 0) 
				{
					if (!string.IsNullOrEmpty(value)) 
					{
						// Example: with the input type on index 1, typing é is refused while A or
						// ~ is accepted, as long as the text still fits MaxLength.
						if (Regex.IsMatch(value, "[^ -~]") || ((TextBox)Item.ItemControl).MaxLength < value.Length) 
						{
							return false;
						}
					}
					return true;
				}
			} 
			else if(Regex.IsMatch(Item.Title, "WEPKey[0-9]$"))
			{
				ItemData itemData = MainForm.AppConfig.GetItemDataByTitle("WEPKeyInputType");
				if (itemData != null &&  ((ComboBox)itemData.ItemControl).SelectedIndex != 0) 
				{
					if(Regex.IsMatch(value, "[^ -~]") || ((TextBox)Item.ItemControl).MaxLength < value.Length) 
					{
						return false;
					}
					return true;
				}
			}
			// General rules: empty always passes, and text longer than Item.MaxLength fails.
			if (string.IsNullOrEmpty(value)) 
			{
				return true;
			}
			if (Item.MaxLength < value.Length) 
			{
				return(false);
			}
			// A match means rejection, so DataFormat describes forbidden text. Example with a
			// DataFormat of [^0-9]: "12" passes, while "1a" contains a match and is refused.
			if (Regex.IsMatch(value, Item.DataFormat)) 
			{
				return(false);
			}
			return(true);
		}
		///********************************************************************************/
		/// <summary>指定グループ内のコントロールの有効無効を設定する處理</summary>
		///********************************************************************************/
		/// <param name="Item">指定コントロールItemData</param> 
		/// <param name="fCheck">グループ内のコントロールを操作するかのBOOL値</param> 
		public bool GroupItemEnable(ItemData Item, bool fCheck)
		{
			// Counterpart of GroupCheck_Click for code that changes a group's tick: starting after
			// the item with the same Title, it sets each following non-Label item's Enabled by
			// CheckItemEnable(item, fCheck) until the next GroupCheck or the end of that panel. It
			// returns true in every case, including when the title is not found.
			bool fView = false;
			// 全データを探して指定したチェックボックスを含むデータを探す
			foreach (ViewData Panel in MainForm.AppConfig.ViewList) 
			{
				foreach (ItemData Data in Panel.ItemList) 
				{
					if (Item.Title == Data.Title) 
					{
						fView = true;
					} 
					else 
					{
						if (Data.Type == "GroupCheck") 
						{
							if (fView) 
							{
								return(true);
							}
						}
						if (fView && Data.Type != "Label") 
						{
							Data.ItemControl.Enabled = CheckItemEnable(Data, fCheck);
							if (Data.SubControl != null) 
							{
								Data.SubControl.Enabled = CheckItemEnable(Data, fCheck);
							}
							if (Data.Type == "DataGridView") 
							{
								((DataGridView)Data.ItemControl).DefaultCellStyle.BackColor = Data.ItemControl.Enabled ? Color.White : SystemColors.Control;
							}
						}
					}
				}
				if (fView) 
				{
					return(true);
				}
			}
			return(true);
		}
        /// <summary>
        /// CheckedListBox.CheckOnClick=trueのときだけ有効
        /// クリック直前の状態判定
        /// </summary>
        private void checkedList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            CheckedListBox List = (CheckedListBox)sender;
            ItemData AutoData = MainForm.AppConfig.GetItemDataByTitle("EmuAutoSelect");   // モード自動切替え選択リスト
            // Any other CheckedListBox with the Flag 16 handler returns here unchanged.
            if (AutoData == null || AutoData.ItemControl != sender)
            {
                return;
            }
            // ItemCheck fires before the change, so CheckedItems still holds the old count and
            // EmuAutoSelect's MaxLength acts as the limit. Example with MaxLength 2: with one
            // entry checked a second check passes; with two checked, checking a third is turned
            // back; unchecking always passes.
            if (AutoData.MaxLength > List.CheckedItems.Count) // 選択上限未満なら何もしない
            {
                return;
            }

            if ((e.NewValue == CheckState.Checked) && (e.CurrentValue != CheckState.Checked))
            {
                e.NewValue = CheckState.Unchecked; // 選択上限以上になっていたらクリック前の状態(チェック無し)に戻す
            }
        }

        #region Private Class PanelEx
        ///********************************************************************************/
        /// <summary>イメージ表示用のコントロールをControlから派生definition</summary>
        ///********************************************************************************/
        private class PanelEx : System.Windows.Forms.Panel
        {
			/// <summary>
			/// All painting goes through OnPaint into an off-screen buffer, and background erasing
			/// happens inside WM_PAINT, so the Paint handler attached by CreatImagePanel redraws
			/// the whole image in one step.
			/// </summary>
			public PanelEx()
			{
				//Set Double Buffer Style
				this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			
				//Override OnPaint Method
				this.SetStyle(ControlStyles.UserPaint, true);

				//Set All Painting in WM_PAINT
				this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			}
		}
		#endregion

        #region Private Class TextBoxEx

        /// <summary>
        /// TextBox that refuses a paste when the clipboard text contains a match of m_DataFormat,
        /// the same forbidden-text rule CheckMaskText applies to typed keys; pastes without text,
        /// or with text that does not match, go through. Pasted text never raises KeyPress, so this
        /// is the only content check it gets.
        /// </summary>
        internal class TextBoxEx : TextBox
		{
			public string m_DataFormat { get; set; }

            public TextBoxEx(string MaskText)
            {
                m_DataFormat = MaskText;
            }

			private const int WM_PASTE = 770;
			private const int WM_CONTEXTMENU = 123;

			[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags= System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
			protected override void WndProc(ref Message message)
			{
				// In a standard edit box both Ctrl+V and the context menu's Paste arrive as
				// WM_PASTE, and returning before base.WndProc cancels the whole paste; every other
				// message reaches the base handler.
				if (message.Msg == WM_PASTE)
				{
					System.Windows.Forms.IDataObject o = System.Windows.Forms.Clipboard.GetDataObject();
					if (o != null && o.GetDataPresent(System.Windows.Forms.DataFormats.Text))
					{
						if (Regex.IsMatch((String)o.GetData(DataFormats.Text), m_DataFormat))
						{
							return;
						}
					}
				}
				base.WndProc(ref message);
			}
		}
		#endregion

		#region NumericUpDownExのPublics Class
		/// <summary>
		/// NumericUpDown that left-pads its shown text with zeros to PadCount characters. Text is
		/// virtual, so the base class's own text updates also go through the padding setter.
		/// Example: PadCount 3 and Value 7 show as 007, while PadCount 0 leaves the text as it is.
		/// </summary>
		private class NumericUpDownEx : NumericUpDown
		{
			/// <summary>
			/// Padding width, copied from ItemData.MaxLength after the first format has run.
			/// </summary>
			public int PadCount;
			public override string Text
			{
				get
				{
					return base.Text;
				}
				set
				{
					//用意したパンチングのゼロを「0～」の先頭に返す（パディング数はソースコード化しているので必要に応じて変更）
					base.Text = value.PadLeft(PadCount, '0');
				}
			}
			protected override void UpdateEditText()
			{
				// An empty text is first refilled from Value, padded by the setter, before the
				// base formatting runs.
				if (string.IsNullOrEmpty(Text))
				{
					Text = Value.ToString();
				}
				base.UpdateEditText();
			}
			/// <summary>
			/// A key in the box is the user's edit. Mono leaves ChangingText set when code sets the
			/// text it already shows, and would take the edit that follows for its own.
			/// </summary>
			protected override void OnTextBoxKeyDown(object source, KeyEventArgs e)
			{
				ChangingText = false;
				base.OnTextBoxKeyDown(source, e);
			}

		}
		#endregion

	}

}
