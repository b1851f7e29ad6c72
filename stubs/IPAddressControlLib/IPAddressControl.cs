// Replacement of the third-party IP address control (IPAddressControlLib) that the settings
// tool uses for its "IPAddress" items; the original is not available from NuGet. It is a small
// UserControl with the members the tool uses: Text ("a.b.c.d"), AllowInternalTab, AutoHeight,
// BorderStyle and ReadOnly.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IPAddressControlLib
{
    /// <summary>
    /// Edits a dotted IPv4 address: four number fields (0-255) separated by dots.
    /// Text gets and sets the whole address as "a.b.c.d"; it is "" while all fields are blank.
    /// </summary>
    public class IPAddressControl : UserControl
    {
        private const int FieldCount = 4;
        private const int FieldMax = 255;

        private readonly TextBox[] fields = new TextBox[FieldCount];
        private readonly Label[] dots = new Label[FieldCount - 1];
        private bool allowInternalTab;
        private bool autoHeight;
        private bool readOnly;
        private bool settingText;

        public IPAddressControl()
        {
            SuspendLayout();
            for (int i = 0; i < FieldCount; i++)
            {
                TextBox field = new TextBox();
                field.BorderStyle = BorderStyle.None;
                field.MaxLength = 3;
                field.TextAlign = HorizontalAlignment.Center;
                field.TabStop = false;
                field.Tag = i;
                field.KeyPress += Field_KeyPress;
                field.KeyDown += Field_KeyDown;
                field.TextChanged += Field_TextChanged;
                field.Leave += Field_Leave;
                fields[i] = field;
                Controls.Add(field);

                if (i < FieldCount - 1)
                {
                    Label dot = new Label();
                    dot.Text = ".";
                    dot.AutoSize = false;
                    dot.TextAlign = ContentAlignment.MiddleCenter;
                    dots[i] = dot;
                    Controls.Add(dot);
                }
            }
            BackColor = SystemColors.Window;
            base.BorderStyle = BorderStyle.Fixed3D;
            Size = new Size(130, 20);
            ResumeLayout(false);
            LayoutFields();
        }

        /// <summary>
        /// The address as "a.b.c.d" ("" when every field is blank). Setting splits the text at the
        /// dots; each part keeps its digits only and is limited to 255, missing parts stay blank.
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        public override string Text
        {
            get
            {
                bool blank = true;
                foreach (TextBox field in fields)
                {
                    if (field.Text.Length > 0)
                    {
                        blank = false;
                    }
                }
                if (blank)
                {
                    return "";
                }
                return fields[0].Text + "." + fields[1].Text + "." + fields[2].Text + "." + fields[3].Text;
            }
            set
            {
                string[] parts = (value ?? "").Split('.');
                settingText = true;
                try
                {
                    for (int i = 0; i < FieldCount; i++)
                    {
                        fields[i].Text = (i < parts.Length) ? Normalize(parts[i]) : "";
                    }
                }
                finally
                {
                    settingText = false;
                }
                base.Text = Text;
            }
        }

        /// <summary>
        /// true: the Tab key also stops at each of the four fields; false: the control is one tab
        /// stop and the fields are reached with '.', the arrow keys or the mouse.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowInternalTab
        {
            get { return allowInternalTab; }
            set
            {
                allowInternalTab = value;
                foreach (TextBox field in fields)
                {
                    field.TabStop = value;
                }
            }
        }

        /// <summary>
        /// true: the height follows the font (one text line plus the border).
        /// </summary>
        [DefaultValue(false)]
        public bool AutoHeight
        {
            get { return autoHeight; }
            set
            {
                autoHeight = value;
                if (value)
                {
                    Height = PreferredFieldHeight();
                }
            }
        }

        /// <summary>
        /// Border of the control (Fixed3D by default, like a TextBox).
        /// </summary>
        [DefaultValue(BorderStyle.Fixed3D)]
        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set
            {
                base.BorderStyle = value;
                if (autoHeight)
                {
                    Height = PreferredFieldHeight();
                }
                LayoutFields();
            }
        }

        /// <summary>
        /// true: the address can be read and copied but not changed.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                foreach (TextBox field in fields)
                {
                    field.ReadOnly = value;
                    field.BackColor = BackColor;
                }
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (autoHeight)
            {
                height = PreferredFieldHeight();
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutFields();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (autoHeight)
            {
                Height = PreferredFieldHeight();
            }
            LayoutFields();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            foreach (TextBox field in fields)
            {
                field.BackColor = BackColor;
            }
            foreach (Label dot in dots)
            {
                dot.BackColor = BackColor;
            }
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            foreach (TextBox field in fields)
            {
                field.ForeColor = ForeColor;
            }
            foreach (Label dot in dots)
            {
                dot.ForeColor = ForeColor;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            foreach (TextBox field in fields)
            {
                field.BackColor = BackColor;
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Entering the control (by Tab) starts in the first field unless a field was clicked.
            foreach (TextBox field in fields)
            {
                if (field.Focused)
                {
                    return;
                }
            }
            fields[0].Focus();
            fields[0].SelectAll();
        }

        /// <summary>
        /// Height of one text line plus the border.
        /// </summary>
        private int PreferredFieldHeight()
        {
            return fields[0].PreferredHeight + (Height - ClientSize.Height);
        }

        private void LayoutFields()
        {
            if (fields[FieldCount - 1] == null)
            {
                return;
            }
            Size client = ClientSize;
            int dotWidth = TextRenderer.MeasureText(".", Font).Width;
            int fieldWidth = Math.Max(0, (client.Width - dotWidth * (FieldCount - 1)) / FieldCount);
            int fieldHeight = fields[0].PreferredHeight;
            int top = Math.Max(0, (client.Height - fieldHeight) / 2);
            int x = 0;
            for (int i = 0; i < FieldCount; i++)
            {
                fields[i].SetBounds(x, top, fieldWidth, fieldHeight);
                x += fieldWidth;
                if (i < FieldCount - 1)
                {
                    dots[i].SetBounds(x, 0, dotWidth, client.Height);
                    x += dotWidth;
                }
            }
        }

        /// <summary>
        /// Digits of a part, limited to 255 ("" when it has none).
        /// </summary>
        private static string Normalize(string part)
        {
            string digits = "";
            foreach (char c in part.Trim())
            {
                if (c >= '0' && c <= '9')
                {
                    digits += c;
                }
            }
            if (digits.Length == 0)
            {
                return "";
            }
            if (digits.Length > 3)
            {
                digits = digits.Substring(0, 3);
            }
            int value = int.Parse(digits);
            return (value > FieldMax) ? FieldMax.ToString() : value.ToString();
        }

        private void MoveTo(int index, bool selectAll)
        {
            if (index < 0 || index >= FieldCount)
            {
                return;
            }
            fields[index].Focus();
            if (selectAll)
            {
                fields[index].SelectAll();
            }
        }

        private void Field_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox field = (TextBox)sender;
            int index = (int)field.Tag;

            if (e.KeyChar == '.' || e.KeyChar == ' ')
            {
                // A dot ends the field and goes on to the next one.
                e.Handled = true;
                if (field.Text.Length > 0 && field.SelectionLength == 0)
                {
                    MoveTo(index + 1, true);
                }
                return;
            }
            if (char.IsControl(e.KeyChar))
            {
                if (e.KeyChar == '\b' && field.SelectionStart == 0 && field.SelectionLength == 0 && index > 0)
                {
                    // Backspace at the start of a field goes back to the end of the previous one.
                    e.Handled = true;
                    MoveTo(index - 1, false);
                    fields[index - 1].SelectionStart = fields[index - 1].Text.Length;
                }
                return;
            }
            if (e.KeyChar < '0' || e.KeyChar > '9' || readOnly)
            {
                e.Handled = true;
            }
        }

        private void Field_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox field = (TextBox)sender;
            int index = (int)field.Tag;

            if (e.KeyCode == Keys.Left && field.SelectionStart == 0 && field.SelectionLength == 0 && index > 0)
            {
                e.Handled = true;
                MoveTo(index - 1, false);
                fields[index - 1].SelectionStart = fields[index - 1].Text.Length;
            }
            else if (e.KeyCode == Keys.Right && field.SelectionStart == field.Text.Length && index < FieldCount - 1)
            {
                e.Handled = true;
                MoveTo(index + 1, false);
                fields[index + 1].SelectionStart = 0;
            }
        }

        private void Field_TextChanged(object sender, EventArgs e)
        {
            if (settingText)
            {
                return;
            }
            TextBox field = (TextBox)sender;
            int index = (int)field.Tag;

            string normalized = Normalize(field.Text);
            if (normalized != field.Text)
            {
                // Pasted or typed text beyond 255 (or with other characters) is corrected at once.
                settingText = true;
                field.Text = normalized;
                field.SelectionStart = field.Text.Length;
                settingText = false;
            }
            base.Text = Text;

            // Three digits fill a field: go on to the next one.
            if (field.Focused && field.Text.Length == 3 && field.SelectionStart == 3 && index < FieldCount - 1)
            {
                MoveTo(index + 1, true);
            }
        }

        private void Field_Leave(object sender, EventArgs e)
        {
            TextBox field = (TextBox)sender;
            field.Text = Normalize(field.Text);
        }
    }
}
