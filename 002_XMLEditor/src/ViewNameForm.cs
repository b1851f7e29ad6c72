using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XML_Editor
{
	/// <summary>
	/// View name editor: the caption of a side-bar menu, submenu or context menu entry
	/// </summary>
	public class ViewNameForm : System.Windows.Forms.Form
	{
		private Form1		EditorForm;		/// Owner editor (view lookup)
		private System.Windows.Forms.TreeNode	Node;			/// Tree node being edited
		private OutLookMenu	MenuData;		/// Menu data being edited (Node.Tag)
		private ViewData	View;			/// View keyed by this menu, may be null
		private string		OldText;		/// Caption at the start of editing
		private bool		fContext = false;	/// Context menu entry: the caption is ViewName
		private bool		fLoaded = false;	/// Set once the form has been shown
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label ViewNameText;
		private System.Windows.Forms.TextBox ViewNameData;
		/// <summary>
		/// Keeps the node, its menu data and the matching view
		/// </summary>
		/// <param name="owner">Editor form</param>
		/// <param name="node">TreeView node (Tag is an OutLookMenu)</param>
		/// <param name="view">View whose key is this menu's text, or null</param>
		public ViewNameForm( Form1 owner, TreeNode node, ViewData view )
		{
			InitializeComponent();
			this.EditorForm = owner;
			this.Node = node;
			this.View = view;
			this.MenuData = (OutLookMenu)node.Tag;
			// An image-8 node directly under the ContextMenu root (image 5) shows ViewName; every
			// other menu node shows Text (Form1.AddTreeViewContextView).
			this.fContext = ( 8 == node.ImageIndex ) && ( null != node.Parent ) && ( 5 == node.Parent.ImageIndex );
			this.OldText = this.fContext ? this.MenuData.ViewName : this.MenuData.Text;	/// kept as fallback
		}

		/// <summary>
		/// Form load: shows the caption
		/// </summary>
		/// <param name="sender">Event object</param>
		/// <param name="e">Event details</param>
		private void ViewNameForm_Load(object sender, System.EventArgs e)
		{
			this.ViewNameData.Text = this.OldText;
			// Set last so that filling the box does not turn the node red.
			this.fLoaded = true;
		}

		/// <summary>
		/// Caption changed: marks the node and updates its label
		/// </summary>
		/// <param name="sender">Event object</param>
		/// <param name="e">Event details</param>
		private void ViewNameData_TextChanged(object sender, System.EventArgs e)
		{
			if( this.fLoaded )
			{
				this.Node.ForeColor = Color.Red;
				// The tree label changes while typing; the menu data is written only on close.
				this.Node.Text = this.ViewNameData.Text;
			}
		}

		/// <summary>
		/// Closing (another node selected, Save, reload): writes the caption back
		/// </summary>
		/// <param name="sender">Event object</param>
		/// <param name="e">Event details</param>
		private void ViewNameForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			this.RestoreViewName();
		}
		public void RestoreViewName()
		{
			string NewText = this.ViewNameData.Text == "" ? this.OldText : this.ViewNameData.Text;
			this.Node.Text = NewText;
			if( this.fContext )
			{ /// Context entry: ViewName is only the caption, no view key uses it
				this.MenuData.ViewName = NewText;
				return;
			}
			this.MenuData.Text = NewText;
			if( NewText == this.OldText )
			{ /// Unchanged: the view keys stay as they are
				return;
			}
			// Items are attached only when ViewData.Text equals the menu key ("menu" or
			// "menu sub"), so the keys follow the renamed caption.
			TreeNode ParentNode = this.Node.Parent;
			if( 9 == this.Node.ImageIndex && null != ParentNode )
			{ /// Submenu or context sub-entry: key is "<parent Text> <new text>"
				OutLookMenu ParentMenu = (OutLookMenu)ParentNode.Tag;
				// Under the ContextMenu the tree path holds ViewName, so Form1's lookup can only
				// guess by suffix; the view named by this entry with this caption is the right one.
				ViewData SubView = this.EditorForm.GetViewDataToMenu(this.MenuData.ViewName, this.OldText);
				if( null != SubView )
				{
					SubView.Text = ParentMenu.Text + " " + NewText;
				}
			}
			else if( 8 == this.Node.ImageIndex )
			{
				if( 0 == this.MenuData.SubMenu.Count )
				{ /// Leaf menu: key is the menu text
					if( null != this.View )
					{
						this.View.Text = NewText;
					}
				}
				else
				{ /// Parent menu: every submenu key starts with the menu text
					foreach( OutLookMenu Sub in this.MenuData.SubMenu )
					{
						ViewData SubView = this.EditorForm.GetViewDataToMenu(Sub.ViewName, Sub.Text);
						if( null != SubView )
						{
							SubView.Text = NewText + " " + Sub.Text;
						}
					}
				}
			}
		}
		/// <summary>
		/// Releases the resources in use.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component designer code
		/// <summary>
		/// Builds the controls (no resx).
		/// </summary>
		private void InitializeComponent()
		{
			this.ViewNameText = new System.Windows.Forms.Label();
			this.ViewNameData = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// ViewNameText
			// 
			this.ViewNameText.AutoSize = true;
			this.ViewNameText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ViewNameText.Location = new System.Drawing.Point(11, 11);
			this.ViewNameText.Name = "ViewNameText";
			this.ViewNameText.Size = new System.Drawing.Size(36, 15);
			this.ViewNameText.TabIndex = 1;
			this.ViewNameText.Text = "Title :";
			// 
			// ViewNameData
			// 
			this.ViewNameData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ViewNameData.Location = new System.Drawing.Point(14, 29);
			this.ViewNameData.Name = "ViewNameData";
			this.ViewNameData.Size = new System.Drawing.Size(320, 21);
			this.ViewNameData.TabIndex = 0;
			this.ViewNameData.TextChanged += new System.EventHandler(this.ViewNameData_TextChanged);
			// 
			// ViewNameForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(436, 351);
			this.ControlBox = false;
			this.Controls.Add(this.ViewNameData);
			this.Controls.Add(this.ViewNameText);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ViewNameForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ViewNameForm_FormClosing);
			this.Load += new System.EventHandler(this.ViewNameForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
