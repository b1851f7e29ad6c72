/*
 * Shows one editable list of display strings in a grid and writes the edits back into the model
 * object it was constructed with. Each constructor stores one kind of source plus an "Old"
 * reference used as the fallback when a cell is empty. On Load, SelectMenu is filled for menus,
 * header, columns, security messages or speed lists, while SelectMessage is used only for message
 * commands. When the form closes, RestoreMenuItemForm copies the grid text back into the same
 * source, row by row, in the same row order the loader used. Message command codes are shown with
 * real line breaks escaped as the literal text \r\n and unescaped again on save.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace XML_Editor
{
	///**************************
	///		メニュー設定
	///**************************
	public partial class MenuItemForm : Form
	{
		/// <summary>
		/// Tree node for the edited item; its text is used as the title by the last three
		/// constructors, and it turns red once a SelectMenu cell changes after loading.
		/// </summary>
		private TreeNode Node;
		/// <summary>
		/// The Old* fields are read only when a grid cell's value is null, so that an empty cell
		/// keeps the value the source had before.
		/// </summary>
		private readonly List<ColumnElement> Column = new List<ColumnElement>();
		private readonly List<ColumnElement> OldColumn = new List<ColumnElement>();
		private readonly List<string> SequrityMessage = new List<string>();
		private readonly List<string> OldSequrityMessage = new List<string>();
		private MenuElement MenuItem;
		private MenuElement OldMenuItem;
		private HeaderViewElement Header;
		private HeaderViewElement OldHeader;
		private MessageEntry MessageData;
		private MessageEntry OldMessageData;
		private TestPrintElement TestPrint;
		private TestPrintElement OldTestPrint;
		/// <summary>
		/// Stays false while the grid is being filled on Load, so the CellValueChanged events
		/// raised by that filling do not mark Node as modified.
		/// </summary>
		private bool fLoaded;
		public MenuItemForm(TreeNode node,MenuElement menu)
		{
			InitializeComponent();
			Node=node;
			MenuItem=menu;
			OldMenuItem=menu;
			// The title label uses a resource string here, while the list-based constructors below
			// use Node.Text instead.
			ItemTitleText.Text=Properties.Resources.MENU_TITLE+" :";
		}
		public MenuItemForm(TreeNode node,HeaderViewElement Header)
		{
			InitializeComponent();
			Node=node;
			this.Header=Header;
			OldHeader=Header;
			ItemTitleText.Text=Properties.Resources.HEADER_TITLE+" :";
		}
		public MenuItemForm(TreeNode node,MessageEntry mes)
		{
			InitializeComponent();
			Node=node;
			MessageData=mes;
			OldMessageData=mes;
			ItemTitleText.Text=Properties.Resources.MESSAGE_TITLE+" :";
		}
		public MenuItemForm(TreeNode node,List<ColumnElement> col)
		{
			InitializeComponent();
			Node=node;
			Column=col;
			OldColumn=col;
			ItemTitleText.Text=Node.Text+" :";
		}
		public MenuItemForm(TreeNode node,List<string> SeqMessage)
		{
			InitializeComponent();
			Node=node;
			SequrityMessage=SeqMessage;
			OldSequrityMessage=SeqMessage;
			ItemTitleText.Text=Node.Text+" :";
		}
		public MenuItemForm(TreeNode node,TestPrintElement Test)
		{
			InitializeComponent();
			Node=node;
			TestPrint=Test;
			OldTestPrint=Test;
			ItemTitleText.Text=Node.Text+" :";
		}
		///**************************
		///		メニューアイテム設定値読み込み処理
		///**************************
		private void MenuItemForm_Load(object sender, EventArgs e)
		{
			// Only one source is expected to be set; a non-null MessageData takes precedence and
			// selects the two-column grid, otherwise the first match in the order menu, header,
			// columns, security messages, speed list is loaded.
			if(MessageData==null)
			{
				SelectMessage.Hide();
				// The 20-pixel margin is repeated in SelectMenu_Resize so the single column keeps
				// filling the grid.
				SelectMenu.Columns[0].Width=SelectMenu.Size.Width-20;
				if(MenuItem!=null) SetMenuItemData();
				else if(Header!=null) SetHeaderItemData();
				else if(Column.Count>0) SetListViewColumn();
				else if(SequrityMessage.Count>0) SetSequrityMessageData();
				else if(TestPrint!=null) SetSpeedList();
			}
			else
			{
				SelectMenu.Hide();
				// Column 0 holds the fixed-width row number and column 1 takes the rest; the
				// 70-pixel margin matches SelectMessage_Resize.
				SelectMessage.Columns[0].Width=36;
				SelectMessage.Columns[1].Width=SelectMessage.Size.Width-70;
				SetMessageData();
			}
			// Set last, after every row has been filled.
			fLoaded=true;
		}
		private void SetMenuItemData()
		{
			SelectMenu.Rows.Clear();
			// Exactly 19 rows; each index is tied to one MenuElement field, and
			// RestoreMenuItemData must read back the same indices.
			SelectMenu.Rows.Add(19);
			//ファイル
			SelectMenu.Rows[0].Cells[0].Value=MenuItem.FileTop;
			SelectMenu.Rows[1].Cells[0].Value=MenuItem.FileImport;
			SelectMenu.Rows[2].Cells[0].Value=MenuItem.FileExport;
			SelectMenu.Rows[3].Cells[0].Value=MenuItem.FileExit;
			//編集
			SelectMenu.Rows[4].Cells[0].Value=MenuItem.EditTop;
			SelectMenu.Rows[5].Cells[0].Value=MenuItem.EditAllSelect;
			SelectMenu.Rows[6].Cells[0].Value=MenuItem.EditAllCancel;
			SelectMenu.Rows[7].Cells[0].Value=MenuItem.EditTabSelect;
			SelectMenu.Rows[8].Cells[0].Value=MenuItem.EditTabCancel;
			//表示
			SelectMenu.Rows[9].Cells[0].Value=MenuItem.ViewTop;
			SelectMenu.Rows[10].Cells[0].Value=MenuItem.ViewAllClear;
			SelectMenu.Rows[11].Cells[0].Value=MenuItem.ViewTabClear;
			//カスタマイズ
			SelectMenu.Rows[12].Cells[0].Value=MenuItem.CustomTop;
			SelectMenu.Rows[13].Cells[0].Value=MenuItem.CustomImport;
			SelectMenu.Rows[14].Cells[0].Value=MenuItem.CustomExport;
			SelectMenu.Rows[15].Cells[0].Value=MenuItem.CustomInitialize;
			//ヘルプ
			SelectMenu.Rows[16].Cells[0].Value=MenuItem.HelpTop;
			SelectMenu.Rows[17].Cells[0].Value=MenuItem.HelpContents;
			SelectMenu.Rows[18].Cells[0].Value=MenuItem.HelpAbout;
		}
		private void SetHeaderItemData()
		{
			SelectMenu.Rows.Clear();
			SelectMenu.Rows.Add(1);
			SelectMenu.Rows[0].Cells[0].Value=Header.OptionButtonTitle;
		}
		private void SetSequrityMessageData()
		{
			SelectMenu.Rows.Clear();
			for(int i=0;i<SequrityMessage.Count;i++)
			{
				SelectMenu.Rows.Add();
				SelectMenu.Rows[i].Cells[0].Value=SequrityMessage[i];
			}
		}
		private void SetSpeedList()
		{
			SelectMenu.Rows.Clear();
			for(int i=0;i<TestPrint.Select.Count;i++)
			{
				SelectMenu.Rows.Add();
				SelectMenu.Rows[i].Cells[0].Value=TestPrint.Select[i].Text;
			}
		}
		private void SetMessageData()
		{
			SelectMenu.Rows.Clear();
			// One row per command: column 0 shows the 1-based number (i=0 gives "1"), column 1 the
			// escaped command code.
			for(int i=0;i<MessageData.Command.Length;i++)
			{
				SelectMessage.Rows.Add();
				SelectMessage.Rows[i].Cells[0].Value=(i+1).ToString();
				SelectMessage.Rows[i].Cells[1].Value=GetEditData(i);
			}
			SelectMessage.Columns[0].ReadOnly=true;
		}
		private void SetListViewColumn()
		{
			SelectMenu.Rows.Clear();
			for(int i=0;i<Column.Count;i++)
			{
				SelectMenu.Rows.Add();
				SelectMenu.Rows[i].Cells[0].Value=Column[i].Text;
			}
		}
		private void MenuItemForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Every close writes the grid back, so there is no separate save step.
			RestoreMenuItemForm();
		}
		/// <summary>
		/// Picks the same source as Load, with MessageData checked last instead of first; it is
		/// public so the edits can also be written back without closing the form.
		/// </summary>
		public void RestoreMenuItemForm()
		{
			if(MenuItem!=null) RestoreMenuItemData();
			else if(Header!=null) RestoreHeaderItemData();
			else if(Column.Count>0) RestoreListViewColumn();
			else if(SequrityMessage.Count>0) RestoreSequrityData();
			else if(TestPrint!=null) RestoreSpeedList();
			else if(MessageData!=null) RestoreMessageData();
		}
		private void RestoreSequrityData()
		{
			for(int i=0;i<SequrityMessage.Count;i++)
			{
				// The grid has one row per list entry from loading, so row i matches entry i.
				SequrityMessage[i]=SelectMenu.Rows[i].Cells[0].Value==null?OldSequrityMessage[i]:SelectMenu.Rows[i].Cells[0].Value.ToString();
			}
		}
		private void RestoreSpeedList()
		{
			for(int i=0;i<TestPrint.Select.Count;i++)
			{
				// The default speed is compared with this row's text before that text is
				// overwritten on the next line; swapping the two steps would make the match fail.
				if(TestPrint.SpeedDefault==TestPrint.Select[i].Text)
					TestPrint.SpeedDefault=SelectMenu.Rows[i].Cells[0].Value==null?OldTestPrint.SpeedDefault:SelectMenu.Rows[i].Cells[0].Value.ToString();
				TestPrint.Select[i].Text=SelectMenu.Rows[i].Cells[0].Value==null?OldTestPrint.Select[i].Text:SelectMenu.Rows[i].Cells[0].Value.ToString();
			}
		}
		private void RestoreMessageData()
		{
			for(int i=0;i<MessageData.Command.Length;i++)
			{
				MessageData.Command[i].CommandCode=SelectMessage.Rows[i].Cells[1].Value==null?OldMessageData.Command[i].CommandCode:
					GetMergeData(i,SelectMessage.Rows[i].Cells[1].Value.ToString());
				// Redisplays the stored code in escaped form so the grid matches what was saved.
				SelectMessage.Rows[i].Cells[1].Value=GetEditData(i);
			}
		}
		private void RestoreListViewColumn()
		{
			for(int i=0;i<Column.Count;i++)
			{
				Column[i].Text=SelectMenu.Rows[i].Cells[0].Value==null?OldColumn[i].Text:SelectMenu.Rows[i].Cells[0].Value.ToString();
			}
		}
		private void RestoreMenuItemData()
		{
			// Row indices must match those used in SetMenuItemData.
			MenuItem.FileTop=SelectMenu.Rows[0].Cells[0].Value==null?OldMenuItem.FileTop:SelectMenu.Rows[0].Cells[0].Value.ToString();
			MenuItem.FileImport=SelectMenu.Rows[1].Cells[0].Value==null?OldMenuItem.FileImport:SelectMenu.Rows[1].Cells[0].Value.ToString();
			MenuItem.FileExport=SelectMenu.Rows[2].Cells[0].Value==null?OldMenuItem.FileExport:SelectMenu.Rows[2].Cells[0].Value.ToString();
			MenuItem.FileExit=SelectMenu.Rows[3].Cells[0].Value==null?OldMenuItem.FileExit:SelectMenu.Rows[3].Cells[0].Value.ToString();
			MenuItem.EditTop=SelectMenu.Rows[4].Cells[0].Value==null?OldMenuItem.EditTop:SelectMenu.Rows[4].Cells[0].Value.ToString();
			MenuItem.EditAllSelect=SelectMenu.Rows[5].Cells[0].Value==null?OldMenuItem.EditAllSelect:SelectMenu.Rows[5].Cells[0].Value.ToString();
			MenuItem.EditAllCancel=SelectMenu.Rows[6].Cells[0].Value==null?OldMenuItem.EditAllCancel:SelectMenu.Rows[6].Cells[0].Value.ToString();
			MenuItem.EditTabSelect=SelectMenu.Rows[7].Cells[0].Value==null?OldMenuItem.EditTabSelect:SelectMenu.Rows[7].Cells[0].Value.ToString();
			MenuItem.EditTabCancel=SelectMenu.Rows[8].Cells[0].Value==null?OldMenuItem.EditTabCancel:SelectMenu.Rows[8].Cells[0].Value.ToString();
			MenuItem.ViewTop=SelectMenu.Rows[9].Cells[0].Value==null?OldMenuItem.ViewTop:SelectMenu.Rows[9].Cells[0].Value.ToString();
			MenuItem.ViewAllClear=SelectMenu.Rows[10].Cells[0].Value==null?OldMenuItem.ViewAllClear:SelectMenu.Rows[10].Cells[0].Value.ToString();
			MenuItem.ViewTabClear=SelectMenu.Rows[11].Cells[0].Value==null?OldMenuItem.ViewTabClear:SelectMenu.Rows[11].Cells[0].Value.ToString();
			MenuItem.CustomTop=SelectMenu.Rows[12].Cells[0].Value==null?OldMenuItem.CustomTop:SelectMenu.Rows[12].Cells[0].Value.ToString();
			MenuItem.CustomImport=SelectMenu.Rows[13].Cells[0].Value==null?OldMenuItem.CustomImport:SelectMenu.Rows[13].Cells[0].Value.ToString();
			MenuItem.CustomExport=SelectMenu.Rows[14].Cells[0].Value==null?OldMenuItem.CustomExport:SelectMenu.Rows[14].Cells[0].Value.ToString();
			MenuItem.CustomInitialize=SelectMenu.Rows[15].Cells[0].Value==null?OldMenuItem.CustomInitialize:SelectMenu.Rows[15].Cells[0].Value.ToString();
			MenuItem.HelpTop=SelectMenu.Rows[16].Cells[0].Value==null?OldMenuItem.HelpTop:SelectMenu.Rows[16].Cells[0].Value.ToString();
			MenuItem.HelpContents=SelectMenu.Rows[17].Cells[0].Value==null?OldMenuItem.HelpContents:SelectMenu.Rows[17].Cells[0].Value.ToString();
			MenuItem.HelpAbout=SelectMenu.Rows[18].Cells[0].Value==null?OldMenuItem.HelpAbout:SelectMenu.Rows[18].Cells[0].Value.ToString();
		}
		private void RestoreHeaderItemData()
		{
			Header.OptionButtonTitle=SelectMenu.Rows[0].Cells[0].Value==null?OldHeader.OptionButtonTitle:SelectMenu.Rows[0].Cells[0].Value.ToString();
		}
		private void SelectMenu_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Red marks the tree node as edited; changes made before fLoaded is set are ignored.
			if(fLoaded)Node.ForeColor=Color.Red;
		}
		private void SelectMenu_Resize(object sender, EventArgs e)
		{
			SelectMenu.Columns[0].Width=SelectMenu.Size.Width-20;
		}
		private void SelectMessage_Resize(object sender, EventArgs e)
		{
			SelectMessage.Columns[1].Width=SelectMessage.Size.Width-70;;
		}
		private string GetEditData(int Index)
		{
			try
			{
				// Names shorter than 16 characters make Substring throw, and the catch below shows
				// the whole code. For a name starting with "BasicListDefault" and code
				// "Hi\r\nYou,1,2", only "Hi\r\nYou" is shown, with the break escaped.
				if(MessageData.Command[Index].CommandName.Substring(0,16)=="BasicListDefault")
				{
					return ChangeReturnCode(MessageData.Command[Index].CommandCode.Split(',')[0],false);
				}
				else
					return ChangeReturnCode(MessageData.Command[Index].CommandCode,false);
			}
			catch(Exception)
			{
				return ChangeReturnCode(MessageData.Command[Index].CommandCode,false);
			}
		}
		/// <summary>
		/// With fRevers false, each real CR-LF pair becomes the four characters \r\n so it fits in
		/// a single-line cell; true turns them back. If Replace throws, for example on null, Data
		/// is returned as it came in.
		/// </summary>
		private string ChangeReturnCode(string Data,bool fRevers)
		{
			try
			{
				if(fRevers)
					return Data.Replace("\\r\\n","\r\n");
				else
					return Data.Replace("\r\n","\\r\\n");
			}
			catch(Exception)
			{
				return Data;
			}
		}
		private string GetMergeData(int Index,string EditData)
		{
			try
			{
				// Edited text for a "BasicListDefault" command replaces only the first
				// comma-separated field of the old code.
				if(MessageData.Command[Index].CommandName.Substring(0,16)=="BasicListDefault")
				{
					string[] Data=OldMessageData.Command[Index].CommandCode.Split(',');
					// Commas are removed from the edit so the field count stays the same: old
					// "A,1,2" edited to "B,C" becomes "BC,1,2".
					Data[0]=EditData.Replace(",","");
					// Unescaping is applied after the join, so it covers the whole rebuilt code.
					return ChangeReturnCode(string.Join(",",Data),true);
				}
				else
					return ChangeReturnCode(EditData,true);
			}
			catch(Exception)
			{
				return ChangeReturnCode(EditData,true);
			}
		}
	}
}
