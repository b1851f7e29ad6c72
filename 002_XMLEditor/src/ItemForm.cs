/*
 * Shows one item taken from a tree node's Tag in a borderless edit window and writes the edits
 * back to that item when the window closes. The constructor reads the item from the node. Load
 * then fills the title box, the unit box and a one-column grid with either the item's choices or
 * its columns, hiding whatever the item lacks. While editing, the change handlers colour the node
 * red, and the title handler also copies the title into the node text at once. FormClosing calls
 * RestoreItemForm, which copies the boxes and grid back into the item, using the OldItem value for
 * any blank entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XML_Editor
{
	/// <summary>
	/// 項目追加ツール のフォーム定義クラス
	/// </summary>
	public class ItemForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Tree node whose Tag holds the item; its text and colour change while the user edits.
		/// </summary>
		private System.Windows.Forms.TreeNode	Node;			/// データテーブル中の対象ノードオブジェクトの参照
		private ItemData	Item;			/// 編集中の項目データ
		/// <summary>
		/// Read from the same Node.Tag as Item; RestoreItemForm takes a value from here whenever a
		/// box or cell is left blank.
		/// </summary>
		private ItemData	OldItem;		/// 編集開始時の項目データ
		/// <summary>
		/// Row of the choice equal to Item.Default, or -1 when none matches; RestoreItemForm
		/// rewrites Default only when this is 0 or more.
		/// </summary>
		private int			DefaultIndex = -1;		/// Selection初期値の行番号
		private int			ExtDefaultIndex = -1;	/// 拡張データ初期値の行番号
		/// <summary>
		/// Set only at the end of Load, so filling the boxes and grid there does not make the
		/// change handlers mark the node red.
		/// </summary>
		private bool		fLoaded = false;	/// フォームが表示された事を示すフラグ
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TextBox ItemUnitData;
		private System.Windows.Forms.Label ItemUnitText;
		private System.Windows.Forms.DataGridView SelectData;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
		private System.Windows.Forms.Label SelectTitle;
		private System.Windows.Forms.Label ItemTitleText;
		private System.Windows.Forms.TextBox ItemTitleData;
		/// <summary>
		/// TreeView 要素に登録されたタグデータから編集用項目データを生成 or 参照
		/// </summary>
		/// <param name="Node">TreeView 要素ノードオブジェクト(参照)</param>
		public ItemForm( TreeNode Node )
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			this.Node = Node;
			this.Item = (ItemData)Node.Tag;
			this.OldItem = (ItemData)Node.Tag;	/// 保存用
		}

		/// <summary>
		/// フォーム表示処理
		/// </summary>
		/// <param name="sender">イベントオブジェクト</param>
		/// <param name="e">イベント詳細情報</param>
		private void ItemForm_Load(object sender, System.EventArgs e)
		{
			// A title containing CRLF gets a multi-line box of double height so that every line
			// can be shown.
			if( this.Item.Text != null && ( -1 != this.Item.Text.IndexOf("\r\n") ) )
			{ /// 改行を含んでいる場合
				this.ItemTitleData.Multiline = true;
				this.ItemTitleData.Height *= 2;
			}
			this.ItemTitleData.Text = this.Item.Text;

			if( this.Item.Unit != null )
			{
				this.ItemUnitData.Text = this.Item.Unit;
			}
			else
			{ /// タグデータに付加単位のデータ芽がなかったら非表示にする
				this.ItemUnitText.Hide();
				this.ItemUnitData.Hide();
			}

			// The list lock takes priority over both choices and columns; only the exact string
			// "true" hides the grid.
			if( this.Item.NotEditableList != null && "true" == this.Item.NotEditableList )
			{ /// Selectionデータの編集を禁止する
				this.SelectTitle.Hide();
				this.SelectData.Hide();
			}
			else if( 0 < this.Item.Select.Count )
			{ /// Selectionがいつであったら
				this.SelectData.Rows.Clear();
				this.SelectData.Rows.Add(this.Item.Select.Count);
				// Rows match choices one to one. If several choices have the same text, the last
				// match sets the index. For example, choices A,B with Default B give DefaultIndex
				// 1.
				for(int Cnt=0; Cnt<this.Item.Select.Count; ++Cnt)
				{
					this.SelectData.Rows[Cnt].Cells[0].Value = this.Item.Select[Cnt].Text;
					if( this.Item.Select[Cnt].Text == this.Item.Default )
					{ /// Default値の位置を覚えておく
						this.DefaultIndex = Cnt;
					}
					if( ( null != this.Item.ExtendDefault ) && ( this.Item.ExtendDefault == this.Item.Select[Cnt].Text ) )
					{ /// 例外 拡張データ初期値の場合
						this.ExtDefaultIndex = Cnt;
					}
				}
			}
			else if( 0 < this.Item.Column.Count )
			{ /// テーブルデータであったら /2021/02/10
				// A table item whose name is null, empty or "None" shows only the grid, labelled
				// with Item.Title.
				if( ( null == this.Item.Text ) || ( this.Item.Text == "" ) || ( this.Item.Text == "None" ) )
				{ /// 項目が無名であったら　見出しだけにする　2022/05/09
					this.ItemTitleText.Hide();
					this.ItemTitleData.Hide();
					this.SelectTitle.Text = this.Item.Title + ":";
				}

				this.SelectData.Rows.Clear();
				this.SelectData.Rows.Add(this.Item.Column.Count);
				for(int Cnt=0; Cnt<this.Item.Column.Count; ++Cnt)
				{
					this.SelectData.Rows[Cnt].Cells[0].Value = this.Item.Column[Cnt].Text;
				}
			}
			else
			{
				this.SelectTitle.Hide();
				this.SelectData.Hide();
			}
			// The single column is kept 20 pixels narrower than the grid; SelectData_Resize
			// repeats this on every resize.
			this.SelectData.Columns[0].Width = this.SelectData.Size.Width - 20;
			this.fLoaded = true;
		}

		/// <summary>
		/// Title文字列が再入力されたら、セットされている管理データを書き換える
		/// </summary>
		/// <param name="sender">イベントオブジェクト</param>
		/// <param name="e">イベント詳細情報</param>
		private void ItemTitleData_TextChanged(object sender, System.EventArgs e)
		{
			// After Load, each change marks the node red and shows the new title in the tree at
			// once; RestoreItemForm later resets Node.Text from the stored item.
			if( this.fLoaded )
			{
				this.Node.ForeColor = Color.Red;
				this.Node.Text = this.ItemTitleData.Text;
			}
		}

		/// <summary>
		/// Unit文字列が再入力されたら、セットされている管理データを書き換える
		/// </summary>
		/// <param name="sender">イベントオブジェクト</param>
		/// <param name="e">イベント詳細情報</param>
		private void ItemUnitData_TextChanged(object sender, System.EventArgs e)
		{
			if( this.fLoaded )
			{
				this.Node.ForeColor = Color.Red;
			}
		}

		/// <summary>
		/// Seleciton内容文字列が再入力されたら、セットされている管理データを書き換える
		/// </summary>
		/// <param name="sender">イベントオブジェクト</param>
		/// <param name="e">イベント詳細情報</param>
		private void SelectData_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if( this.fLoaded )
			{
				this.Node.ForeColor = Color.Red;
			}
		}

		/// <summary>
		/// Nodeクリックなどでフォームを閉じようとした時の
		/// フォーム内データを保存する
		/// </summary>
		/// <param name="sender">イベントオブジェクト</param>
		/// <param name="e">イベント詳細情報</param>
		private void ItemForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
                	// Edits are committed whenever the form closes.
                	this.RestoreItemForm();
		}
		public void RestoreItemForm()
		{
			// Titles that were empty or "None" are left alone, so a nameless item stays nameless.
			// A cleared box falls back to OldItem.Text, and Node.Text is reset to match what is
			// stored.
			if( ( null != this.Item.Text ) && ( this.Item.Text != "" ) && (this.Item.Text != "None") )
			{ /// 元のテキストデータがなかったら何もしない
				this.Item.Text = this.ItemTitleData.Text == "" ? this.OldItem.Text : this.ItemTitleData.Text;
				this.Node.Text = this.Item.Text;
			}
			if( null != this.Item.Unit )
			{ /// 元のUnitテキストデータがなかったら何もしない
				this.Item.Unit = this.ItemUnitData.Text == "" ? this.OldItem.Unit : this.ItemUnitData.Text;
			}
			if( 0 < this.Item.Select.Count )
			{ /// Selectionデータがなかったら何もしない
				if( ( null == this.Item.NotEditableList ) || ( this.Item.NotEditableList != "true" ) )
				{ /// 装備品ウェポンなどのSelectionデータ書き換えは処理しない
					// Row Cnt maps to choice Cnt because Load added one row per choice and the
					// grid forbids adding or deleting rows; a null cell keeps the OldItem text.
					for(int Cnt=0; Cnt<this.Item.Select.Count; ++Cnt)
					{
						this.Item.Select[Cnt].Text = this.SelectData.Rows[Cnt].Cells[0].Value == null ? this.OldItem.Select[Cnt].Text : this.SelectData.Rows[Cnt].Cells[0].Value.ToString();
					}
					// Default follows its choice by position, so a rename keeps them linked:
					// choices A,B with Default B, after B is renamed to C, give Default C.
					if( 0 <= this.DefaultIndex )
					{
						this.Item.Default = this.Item.Select[this.DefaultIndex].Text;
					}
					if( 0 <= this.ExtDefaultIndex )
					{ /// 立ち絵表示データ用の初期値を書き換える
						this.Item.ExtendDefault = this.Item.Select[this.ExtDefaultIndex].Text;
					}
				}
			}
			// As in Load, the grid holds the columns only when the list is not locked and has no
			// choices.
			else if( ( 0 < this.Item.Column.Count ) && ( ( null == this.Item.NotEditableList ) || ( this.Item.NotEditableList != "true" ) ) )
			{ /// テーブルデータにであったら
				// Uses the same one-row-per-column mapping that Load built.
				for(int Cnt=0; Cnt<this.Item.Column.Count; ++Cnt)
				{
					this.Item.Column[Cnt].Text = this.SelectData.Rows[Cnt].Cells[0].Value == null ? this.OldItem.Column[Cnt].Text : this.SelectData.Rows[Cnt].Cells[0].Value.ToString();
				}
			}
		}
		/// <summary>
		/// フォームサイズが変更されたら、SelectData の横幅を更新する
		/// </summary>
		/// <param name="sender">イベントオブジェクト</param>
		/// <param name="e">イベント詳細情報</param>
		private void SelectData_Resize(object sender, System.EventArgs e)
		{
			// Runs on every size change, so the single column stays 20 pixels narrower than the
			// grid, as it is in Load.
			this.SelectData.Columns[0].Width = this.SelectData.Size.Width - 20;
		}
		/// <summary>
		/// 使用中のリソースに後始末をします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Container-owned components are released only on an explicit Dispose, not when called
			// from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで修正しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			this.ItemUnitData = new System.Windows.Forms.TextBox();
			this.ItemUnitText = new System.Windows.Forms.Label();
			this.SelectData = new System.Windows.Forms.DataGridView();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.SelectTitle = new System.Windows.Forms.Label();
			this.ItemTitleText = new System.Windows.Forms.Label();
			this.ItemTitleData = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.SelectData)).BeginInit();
			this.SuspendLayout();
			// 
			// ItemUnitData
			// 
			this.ItemUnitData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ItemUnitData.Location = new System.Drawing.Point(356, 29);
			this.ItemUnitData.Name = "ItemUnitData";
			this.ItemUnitData.Size = new System.Drawing.Size(70, 21);
			this.ItemUnitData.TabIndex = 11;
			this.ItemUnitData.TextChanged += new System.EventHandler(this.ItemUnitData_TextChanged);
			// 
			// ItemUnitText
			// 
			this.ItemUnitText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ItemUnitText.AutoSize = true;
			this.ItemUnitText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ItemUnitText.Location = new System.Drawing.Point(353, 11);
			this.ItemUnitText.Name = "ItemUnitText";
			this.ItemUnitText.Size = new System.Drawing.Size(35, 15);
			this.ItemUnitText.TabIndex = 10;
			this.ItemUnitText.Text = "Unit :";
			// 
			// SelectData
			// 
			this.SelectData.AllowUserToAddRows = false;
			this.SelectData.AllowUserToDeleteRows = false;
			this.SelectData.AllowUserToResizeColumns = false;
			this.SelectData.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			this.SelectData.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.SelectData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.SelectData.BackgroundColor = System.Drawing.SystemColors.Control;
			this.SelectData.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.SelectData.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.SelectData.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.SelectData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.SelectData.ColumnHeadersVisible = false;
			this.SelectData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1});
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.SelectData.DefaultCellStyle = dataGridViewCellStyle3;
			this.SelectData.EnableHeadersVisualStyles = false;
			this.SelectData.GridColor = System.Drawing.SystemColors.WindowText;
			this.SelectData.Location = new System.Drawing.Point(14, 98);
			this.SelectData.MultiSelect = false;
			this.SelectData.Name = "SelectData";
			this.SelectData.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.SelectData.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.SelectData.RowHeadersVisible = false;
			this.SelectData.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			this.SelectData.RowsDefaultCellStyle = dataGridViewCellStyle5;
			this.SelectData.RowTemplate.Height = 21;
			this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.SelectData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullColumnSelect;
			this.SelectData.ShowCellToolTips = false;
			this.SelectData.ShowEditingIcon = false;
			this.SelectData.ShowRowErrors = false;
			this.SelectData.Size = new System.Drawing.Size(342, 243);
			this.SelectData.TabIndex = 9;
			this.SelectData.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.SelectData_CellValueChanged);
			this.SelectData.Resize += new System.EventHandler(this.SelectData_Resize);
			// 
			// Column1
			// 
			this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Column1.Frozen = true;
			this.Column1.HeaderText = "Column1";
			this.Column1.Name = "Column1";
			this.Column1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Column1.Width = 320;
			// 
			// SelectTitle
			// 
			this.SelectTitle.AutoSize = true;
			this.SelectTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.SelectTitle.Location = new System.Drawing.Point(11, 76);
			this.SelectTitle.Name = "SelectTitle";
			this.SelectTitle.Size = new System.Drawing.Size(91, 15);
			this.SelectTitle.TabIndex = 8;
			this.SelectTitle.Text = "Selection item :";
			// 
			// ItemTitleText
			// 
			this.ItemTitleText.AutoSize = true;
			this.ItemTitleText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ItemTitleText.Location = new System.Drawing.Point(11, 11);
			this.ItemTitleText.Name = "ItemTitleText";
			this.ItemTitleText.Size = new System.Drawing.Size(36, 15);
			this.ItemTitleText.TabIndex = 7;
			this.ItemTitleText.Text = "Title :";
			// 
			// ItemTitleData
			// 
			this.ItemTitleData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ItemTitleData.Location = new System.Drawing.Point(14, 29);
			this.ItemTitleData.Name = "ItemTitleData";
			this.ItemTitleData.Size = new System.Drawing.Size(320, 21);
			this.ItemTitleData.TabIndex = 6;
			this.ItemTitleData.TextChanged += new System.EventHandler(this.ItemTitleData_TextChanged);
			// 
			// ItemForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(436, 351);
			this.ControlBox = false;
			this.Controls.Add(this.ItemUnitData);
			this.Controls.Add(this.ItemUnitText);
			this.Controls.Add(this.SelectData);
			this.Controls.Add(this.SelectTitle);
			this.Controls.Add(this.ItemTitleText);
			this.Controls.Add(this.ItemTitleData);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ItemForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ItemForm_FormClosing);
			this.Load += new System.EventHandler(this.ItemForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.SelectData)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
