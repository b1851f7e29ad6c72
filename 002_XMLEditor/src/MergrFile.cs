/*
 * A dialog that merges two printer definition files into a third. The user picks a base file and
 * another file with the open dialog, and an output path with the save dialog. Merge reads both
 * inputs through one PrinterConfiguration and stops with a message if either read returns null.
 * Otherwise it saves the merged configuration through SavePrinterInfo and reports success or
 * failure. The handlers share no state except the three path text boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace XML_Editor
{
	/// <summary>
	/// Merge dialog (argument MERGE): lays the texts of another printer definition over a base
	/// definition and saves the result
	/// </summary>
	public class MergrFile : System.Windows.Forms.Form
	{
		/// <summary>
		/// The open and save dialogs share this filter, so both list *.xm_ files first.
		/// </summary>
		private const string FILE_FILTER = "Printer definition (*.xm_)|*.xm_|All files (*.*)|*.*";
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label BaseFileText;
		private System.Windows.Forms.TextBox BaseFileData;
		private System.Windows.Forms.Button BaseFileButton;
		private System.Windows.Forms.Label OtherFileText;
		private System.Windows.Forms.TextBox OtherFileData;
		private System.Windows.Forms.Button OtherFileButton;
		private System.Windows.Forms.Label OutputFileText;
		private System.Windows.Forms.TextBox OutputFileData;
		private System.Windows.Forms.Button OutputFileButton;
		private System.Windows.Forms.Button MergeButton;
		private System.Windows.Forms.Button CloseButton;
		/// <summary>
		/// Builds the dialog
		/// </summary>
		public MergrFile()
		{
			InitializeComponent();
		}

		/// <summary>
		/// "..." of the base / other file: picks an existing definition
		/// </summary>
		/// <param name="sender">Event object</param>
		/// <param name="e">Event details</param>
		private void SelectFileButton_Click(object sender, System.EventArgs e)
		{
			// Both "..." buttons use this handler, and any sender other than BaseFileButton fills
			// the other-file box.
			TextBox Target = ( sender == this.BaseFileButton ) ? this.BaseFileData : this.OtherFileData;
			using( OpenFileDialog Dlg = new OpenFileDialog() )
			{
				Dlg.Filter = FILE_FILTER;
				// Starting from the box's current text opens the dialog on the path last chosen or
				// typed.
				Dlg.FileName = Target.Text;
				if( DialogResult.OK == Dlg.ShowDialog(this) )
				{
					Target.Text = Dlg.FileName;
				}
			}
		}

		/// <summary>
		/// "..." of the output file
		/// </summary>
		/// <param name="sender">Event object</param>
		/// <param name="e">Event details</param>
		private void OutputFileButton_Click(object sender, System.EventArgs e)
		{
			this.AskOutputFile();
		}

		/// <summary>
		/// Asks for the output path; the other file's path is offered first
		/// </summary>
		/// <returns>false when cancelled</returns>
		private bool AskOutputFile()
		{
			using( SaveFileDialog Dlg = new SaveFileDialog() )
			{
				Dlg.Filter = FILE_FILTER;
				Dlg.DefaultExt = "xm_";
				// Example: if the output box is empty and the other file is C:\defs\b.xm_, the
				// dialog opens in C:\defs and proposes b.xm_, the other file itself, as the
				// output.
				string Default = this.OutputFileData.Text != "" ? this.OutputFileData.Text : this.OtherFileData.Text;
				if( Default != "" )
				{
					Dlg.InitialDirectory = Path.GetDirectoryName(Default);
					Dlg.FileName = Path.GetFileName(Default);
				}
				if( DialogResult.OK != Dlg.ShowDialog(this) )
				{
					return false;
				}
				this.OutputFileData.Text = Dlg.FileName;
				return true;
			}
		}

		/// <summary>
		/// Merge: base + other -> output
		/// </summary>
		/// <param name="sender">Event object</param>
		/// <param name="e">Event details</param>
		private void MergeButton_Click(object sender, System.EventArgs e)
		{
			// The save dialog appears only when the output box is blank, so a typed path is used
			// as it stands.
			if( this.OutputFileData.Text == "" && !this.AskOutputFile() )
			{ /// No output path: nothing to do
				return;
			}
			PrinterConfiguration PC = new PrinterConfiguration();
			// The base file is read first, and if it cannot be read the other file is never
			// opened.
			PrinterInfo Base = PC.ReadPrinterCustomConfiguration(this.BaseFileData.Text);
			if( Base == null )
			{
				MessageBox.Show(this, "Cannot read the base file.\r\n" + this.BaseFileData.Text, this.Text);
				return;
			}
			PrinterInfo Other = PC.ReadPrinterCustomConfiguration(this.OtherFileData.Text);
			if( Other == null )
			{
				MessageBox.Show(this, "Cannot read the other file.\r\n" + this.OtherFileData.Text, this.Text);
				return;
			}
			// fResult stays false both for a false return and for an exception, so the user gets
			// the same failure message in either case.
			bool fResult = false;
			try
			{
				// Structure and codes stay those of Base; the texts of Other are laid over it.
				fResult = new SavePrinterInfo().SavePrinter(this.OutputFileData.Text, PC.MergePrinterConfig(Base, Other));
			}
			catch( Exception )
			{ /// SavePrinter throws when the output file cannot be created
				fResult = false;
			}
			if( fResult )
			{
				MessageBox.Show(this, "Merge completed.\r\n" + this.OutputFileData.Text, this.Text);
			}
			else
			{
				MessageBox.Show(this, "Merge failed.\r\n" + this.OutputFileData.Text, this.Text);
			}
		}

		/// <summary>
		/// Close
		/// </summary>
		/// <param name="sender">Event object</param>
		/// <param name="e">Event details</param>
		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			// Calling Close also shuts the dialog when it is shown modeless, where the button's
			// Cancel DialogResult alone would not close it.
			this.Close();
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
			this.BaseFileText = new System.Windows.Forms.Label();
			this.BaseFileData = new System.Windows.Forms.TextBox();
			this.BaseFileButton = new System.Windows.Forms.Button();
			this.OtherFileText = new System.Windows.Forms.Label();
			this.OtherFileData = new System.Windows.Forms.TextBox();
			this.OtherFileButton = new System.Windows.Forms.Button();
			this.OutputFileText = new System.Windows.Forms.Label();
			this.OutputFileData = new System.Windows.Forms.TextBox();
			this.OutputFileButton = new System.Windows.Forms.Button();
			this.MergeButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// BaseFileText
			// 
			this.BaseFileText.AutoSize = true;
			this.BaseFileText.Location = new System.Drawing.Point(11, 11);
			this.BaseFileText.Name = "BaseFileText";
			this.BaseFileText.TabIndex = 0;
			this.BaseFileText.Text = "Base file :";
			// 
			// BaseFileData
			// 
			this.BaseFileData.Location = new System.Drawing.Point(14, 29);
			this.BaseFileData.Name = "BaseFileData";
			this.BaseFileData.Size = new System.Drawing.Size(380, 21);
			this.BaseFileData.TabIndex = 1;
			// 
			// BaseFileButton
			// 
			this.BaseFileButton.Location = new System.Drawing.Point(400, 28);
			this.BaseFileButton.Name = "BaseFileButton";
			this.BaseFileButton.Size = new System.Drawing.Size(30, 23);
			this.BaseFileButton.TabIndex = 2;
			this.BaseFileButton.Text = "...";
			this.BaseFileButton.Click += new System.EventHandler(this.SelectFileButton_Click);
			// 
			// OtherFileText
			// 
			this.OtherFileText.AutoSize = true;
			this.OtherFileText.Location = new System.Drawing.Point(11, 61);
			this.OtherFileText.Name = "OtherFileText";
			this.OtherFileText.TabIndex = 3;
			this.OtherFileText.Text = "Other file :";
			// 
			// OtherFileData
			// 
			this.OtherFileData.Location = new System.Drawing.Point(14, 79);
			this.OtherFileData.Name = "OtherFileData";
			this.OtherFileData.Size = new System.Drawing.Size(380, 21);
			this.OtherFileData.TabIndex = 4;
			// 
			// OtherFileButton
			// 
			this.OtherFileButton.Location = new System.Drawing.Point(400, 78);
			this.OtherFileButton.Name = "OtherFileButton";
			this.OtherFileButton.Size = new System.Drawing.Size(30, 23);
			this.OtherFileButton.TabIndex = 5;
			this.OtherFileButton.Text = "...";
			this.OtherFileButton.Click += new System.EventHandler(this.SelectFileButton_Click);
			// 
			// OutputFileText
			// 
			this.OutputFileText.AutoSize = true;
			this.OutputFileText.Location = new System.Drawing.Point(11, 111);
			this.OutputFileText.Name = "OutputFileText";
			this.OutputFileText.TabIndex = 6;
			this.OutputFileText.Text = "Output file :";
			// 
			// OutputFileData
			// 
			this.OutputFileData.Location = new System.Drawing.Point(14, 129);
			this.OutputFileData.Name = "OutputFileData";
			this.OutputFileData.Size = new System.Drawing.Size(380, 21);
			this.OutputFileData.TabIndex = 7;
			// 
			// OutputFileButton
			// 
			this.OutputFileButton.Location = new System.Drawing.Point(400, 128);
			this.OutputFileButton.Name = "OutputFileButton";
			this.OutputFileButton.Size = new System.Drawing.Size(30, 23);
			this.OutputFileButton.TabIndex = 8;
			this.OutputFileButton.Text = "...";
			this.OutputFileButton.Click += new System.EventHandler(this.OutputFileButton_Click);
			// 
			// MergeButton
			// 
			this.MergeButton.Location = new System.Drawing.Point(274, 170);
			this.MergeButton.Name = "MergeButton";
			this.MergeButton.Size = new System.Drawing.Size(75, 25);
			this.MergeButton.TabIndex = 9;
			this.MergeButton.Text = "Merge";
			this.MergeButton.Click += new System.EventHandler(this.MergeButton_Click);
			// 
			// CloseButton
			// 
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.Location = new System.Drawing.Point(355, 170);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(75, 25);
			this.CloseButton.TabIndex = 10;
			this.CloseButton.Text = "Close";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// MergrFile
			// 
			this.AcceptButton = this.MergeButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.CloseButton;
			this.ClientSize = new System.Drawing.Size(444, 207);
			this.Controls.Add(this.BaseFileText);
			this.Controls.Add(this.BaseFileData);
			this.Controls.Add(this.BaseFileButton);
			this.Controls.Add(this.OtherFileText);
			this.Controls.Add(this.OtherFileData);
			this.Controls.Add(this.OtherFileButton);
			this.Controls.Add(this.OutputFileText);
			this.Controls.Add(this.OutputFileData);
			this.Controls.Add(this.OutputFileButton);
			this.Controls.Add(this.MergeButton);
			this.Controls.Add(this.CloseButton);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MergrFile";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Merge";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
