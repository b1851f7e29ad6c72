/*
 * Edits AppConfig.Option in a modal dialog whose controls are built in code. The constructor
 * builds the controls, and SetOption then loads them from the options. OKButton_Click checks the
 * three control-code boxes, writes every field back into the same OptionSetting object and sets
 * DialogResult to OK; Cancel leaves the options untouched. The chosen language goes only into
 * SelectLanguage, for the caller to read. Controls are laid out top to bottom with a running Top
 * coordinate that each helper advances by 30.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// オプション設定ダイアログ
    /// The user-side options of AppConfig.Option (kept in the save data): communication with
    /// several printers at once and how many, reading the parameters at start-up, the default DNS
    /// name, the control codes framing the commands, asking before a model change; and the tool's
    /// language (AppConfig.LanguageList). OK writes the options; the caller applies a new language.
    /// </summary>
    public class OptionDlg : System.Windows.Forms.Form
    {
        //コントロールコードの種類：0 ESC LF NUL、1 { | }、2 任意
        private static readonly byte[][] FixedControlCode = new byte[][]
        {
            new byte[] { 0x1B, 0x0A, 0x00 },
            new byte[] { 0x7B, 0x7C, 0x7D },
        };
        /// <summary>
        /// Index of the manual entry in ControlTypeCombo. Indices 0 and 1 pick rows of
        /// FixedControlCode, so the combo's item order must match the table.
        /// </summary>
        private const int CONTROL_CODE_MANUAL = 2;

        private ApplicationConfiguration AppConfig;

        /// <summary>
        /// 選択された言語（OKの後に呼び出し側が読む）
        /// </summary>
        public string SelectLanguage;

        private CheckBox MultiCheck;
        private NumericUpDown CountNumeric;
        private CheckBox StartupCheck;
        private TextBox DnsText;
        private ComboBox ControlTypeCombo;
        /// <summary>
        /// One box per control-code byte, each taking two hexadecimal digits.
        /// </summary>
        private TextBox[] ControlCodeText = new TextBox[3];
        private CheckBox ChangeModelCheck;
        private ComboBox LanguageCombo;
        private Button OKButton;
        private Button CancelBtn;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="appconfig">アプリケーション設定</param>
        public OptionDlg(ApplicationConfiguration appconfig)
        {
            AppConfig = appconfig;
            // Starts as the current language, so that after Cancel, or with no language selected,
            // the caller sees no change.
            SelectLanguage = AppConfig.SelectLanguage;
            InitializeComponent();
            // SetOption must come after InitializeComponent, because it writes into the controls
            // created there.
            SetOption();
        }

        /// <summary>
        /// 現在のオプションを表示する
        /// </summary>
        private void SetOption()
        {
            OptionSetting Option = AppConfig.Option;
            MultiCheck.Enabled = Option.fMultiCommunicationEnable;
            MultiCheck.Checked = Option.fMultiCommunication;
            // Maximum is at least 1, and the stored count is clamped into range before it is
            // assigned, because NumericUpDown throws on a value outside Minimum to Maximum. For
            // example, MaxConCurrent 4 with NumConCurrent 9 shows 4.
            CountNumeric.Minimum = 1;
            CountNumeric.Maximum = Math.Max(1, Option.MaxConCurrent);
            CountNumeric.Value = Math.Max(CountNumeric.Minimum, Math.Min(CountNumeric.Maximum, Option.NumConCurrent));
            CountNumeric.Enabled = MultiCheck.Enabled && MultiCheck.Checked;
            StartupCheck.Checked = Option.fGetParamStartup;
            DnsText.Text = Option.DefaultDnsName;
            for (int i = 0; i < ControlCodeText.Length; i++)
            {
                // Option.ControlCode must hold at least three bytes. Each byte is shown as two
                // uppercase hex digits, so 10 becomes "0A".
                ControlCodeText[i].Text = Option.ControlCode[i].ToString("X2");
            }
            // Setting SelectedIndex fires ControlTypeCombo_SelectedIndexChanged, which sets the
            // boxes' enabled state. For a fixed type, it also overwrites the values just shown
            // with the table codes. A type outside 0 to 2 falls back to 0.
            ControlTypeCombo.SelectedIndex = (Option.ControlCodeType >= 0 && Option.ControlCodeType <= CONTROL_CODE_MANUAL) ? Option.ControlCodeType : 0;
            ChangeModelCheck.Checked = Option.fChangeModel;

            // 言語名は選択中の言語で表示する
            foreach (Language Lang in AppConfig.LanguageList)
            {
                // The language ID is used when there is no name in the current language. If
                // several names match, the last one wins.
                string Name = Lang.LanguageID;
                foreach (LanguageName LangName in Lang.NameList)
                {
                    if (LangName.NameID == AppConfig.SelectLanguage)
                    {
                        Name = LangName.Name;
                    }
                }
                LanguageCombo.Items.Add(Name);
            }
            // FindIndex gives -1 when the current language is not listed, which leaves nothing
            // selected; OK then keeps SelectLanguage as it was.
            LanguageCombo.SelectedIndex = AppConfig.LanguageList.FindIndex(x => x.LanguageID == AppConfig.SelectLanguage);
        }

        private void MultiCheck_CheckedChanged(object sender, EventArgs e)
        {
            // The count can be edited only while multi-communication is both allowed and checked.
            CountNumeric.Enabled = MultiCheck.Enabled && MultiCheck.Checked;
        }

        /// <summary>
        /// コントロールコードの種類：固定の種類はそのコードを表示し、任意のときだけ入力できる
        /// </summary>
        private void ControlTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool fManual = (ControlTypeCombo.SelectedIndex == CONTROL_CODE_MANUAL);
            for (int i = 0; i < ControlCodeText.Length; i++)
            {
                // With no selection (-1), nothing is written, but the boxes are still disabled.
                if (!fManual && ControlTypeCombo.SelectedIndex >= 0)
                {
                    ControlCodeText[i].Text = FixedControlCode[ControlTypeCombo.SelectedIndex][i].ToString("X2");
                }
                ControlCodeText[i].Enabled = fManual;
            }
        }

        /// <summary>
        /// OK：入力を確かめてオプションに書く（16進2桁でないコードがあれば閉じない）
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            byte[] Code = new byte[ControlCodeText.Length];
            for (int i = 0; i < ControlCodeText.Length; i++)
            {
                // Hex parsing accepts one or two digits, so "A" is read as 0x0A. An empty box or a
                // non-hex character keeps the dialog open, with focus on that box.
                if (!byte.TryParse(ControlCodeText[i].Text, System.Globalization.NumberStyles.AllowHexSpecifier, null, out Code[i]))
                {
                    MessageBox.Show(this, AppConfig.GetDispMessage("OptionControlCodeError"), AppConfig.AppInfo.AppTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ControlCodeText[i].Focus();
                    return;
                }
            }

            // Nothing is written until all three codes parse, so a failed check leaves the options
            // unchanged.
            OptionSetting Option = AppConfig.Option;
            Option.fMultiCommunication = MultiCheck.Checked;
            Option.NumConCurrent = (int)CountNumeric.Value;
            Option.fGetParamStartup = StartupCheck.Checked;
            Option.DefaultDnsName = DnsText.Text;
            // For a fixed type, Code holds the table values that the boxes were set to.
            Option.ControlCodeType = ControlTypeCombo.SelectedIndex;
            Option.ControlCode = Code;
            Option.fChangeModel = ChangeModelCheck.Checked;
            if (LanguageCombo.SelectedIndex >= 0)
            {
                SelectLanguage = AppConfig.LanguageList[LanguageCombo.SelectedIndex].LanguageID;
            }
            // Setting DialogResult closes the modal dialog. OKButton has no DialogResult of its
            // own, so a failed check above keeps the dialog open.
            DialogResult = DialogResult.OK;
        }

        #region コントロール生成
        /// <summary>
        /// The control-code boxes sit on the row below the type combo, at x 200, 250 and 300, and
        /// Top then moves down 30 for that row.
        /// </summary>
        private void InitializeComponent()
        {
            int Top = 14;
            MultiCheck = AddCheckBox("OptionMultiCommunication", ref Top);
            MultiCheck.CheckedChanged += new EventHandler(MultiCheck_CheckedChanged);
            CountNumeric = new NumericUpDown();
            AddWithLabel("OptionNumConCurrent", CountNumeric, 80, ref Top);
            StartupCheck = AddCheckBox("OptionGetParamStartup", ref Top);
            DnsText = new TextBox();
            AddWithLabel("OptionDnsName", DnsText, 200, ref Top);

            ControlTypeCombo = new ComboBox();
            ControlTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            ControlTypeCombo.Items.AddRange(new object[] { "ESC LF NUL", "{ | }", AppConfig.GetDispMessage("OptionControlCodeManual") });
            ControlTypeCombo.SelectedIndexChanged += new EventHandler(ControlTypeCombo_SelectedIndexChanged);
            AddWithLabel("OptionControlCode", ControlTypeCombo, 140, ref Top);
            for (int i = 0; i < ControlCodeText.Length; i++)
            {
                ControlCodeText[i] = new TextBox();
                ControlCodeText[i].MaxLength = 2;
                ControlCodeText[i].CharacterCasing = CharacterCasing.Upper;
                ControlCodeText[i].Location = new Point(200 + i * 50, Top);
                ControlCodeText[i].Size = new Size(40, 20);
                ControlCodeText[i].Name = "ControlCode" + (i + 1);
                this.Controls.Add(ControlCodeText[i]);
            }
            Top += 30;
            ChangeModelCheck = AddCheckBox("OptionChangeModel", ref Top);
            LanguageCombo = new ComboBox();
            LanguageCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            AddWithLabel("OptionLanguage", LanguageCombo, 140, ref Top);

            OKButton = new Button();
            OKButton.Text = AppConfig.GetDispMessage("OKButton");
            OKButton.Location = new Point(190, Top + 10);
            OKButton.Size = new Size(90, 26);
            OKButton.Click += new EventHandler(OKButton_Click);
            CancelBtn = new Button();
            CancelBtn.Text = AppConfig.GetDispMessage("CancelButton");
            CancelBtn.Location = new Point(290, Top + 10);
            CancelBtn.Size = new Size(90, 26);
            CancelBtn.DialogResult = DialogResult.Cancel;
            this.Controls.Add(OKButton);
            this.Controls.Add(CancelBtn);

            this.AcceptButton = OKButton;
            this.CancelButton = CancelBtn;
            this.Text = AppConfig.GetDispMessage("OptionTitle");
            this.ClientSize = new Size(400, Top + 50);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "OptionDlg";
        }

        /// <summary>
        /// The check box is full width; the message ID also becomes the control's Name.
        /// </summary>
        private CheckBox AddCheckBox(string MessageID, ref int Top)
        {
            CheckBox Check = new CheckBox();
            Check.Text = AppConfig.GetDispMessage(MessageID);
            Check.Location = new Point(14, Top);
            Check.Size = new Size(370, 22);
            Check.Name = MessageID;
            this.Controls.Add(Check);
            Top += 30;
            return Check;
        }

        /// <summary>
        /// The label sits at x 14 and the control at x 200 on the same row. The label is placed 3
        /// lower to line up with the control's text.
        /// </summary>
        private void AddWithLabel(string MessageID, Control Ctl, int Width, ref int Top)
        {
            Label Caption = new Label();
            Caption.Text = AppConfig.GetDispMessage(MessageID);
            Caption.Location = new Point(14, Top + 3);
            Caption.Size = new Size(180, 20);
            Ctl.Location = new Point(200, Top);
            Ctl.Size = new Size(Width, 20);
            Ctl.Name = MessageID;
            this.Controls.Add(Caption);
            this.Controls.Add(Ctl);
            Top += 30;
        }
        #endregion
    }
}
