/*
 * Drives the tool's main form from a fresh start: each test calls Tool.Fresh, opens the form with
 * Tool.Start, acts on controls looked up by item title through AppConfig, and checks both the
 * configuration objects and the controls. Dialogs that a click opens are answered by handlers of
 * type Func<Form, Action>, which look at a shown form and return the action to run on it, or null
 * when the form is not theirs. ChooseFile, Answer and Options build such handlers, and OpenOptions
 * presses the option button with them. Every test closes its form and calls Tool.Fresh again at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BCP_Setting_Tool;
using Tests.Shared;
using XML_Editor;
using Xunit;

namespace BCPSettingTool.Tests
{
    /// <summary>
    /// The printer view's jobs (model and language choice, the interface list, the options) from
    /// the tool's start, driven through the controls the definition builds.
    /// </summary>
    public class PrinterViewTests
    {
        /// <summary>
        /// One folder under the temp path is shared by all tests that write import or export files.
        /// </summary>
        static readonly string Work = Path.Combine(Path.GetTempPath(), "bcp-printer-view");

        /// <summary>
        /// Creates the folder on demand and overwrites any file of the same name, so reruns reuse
        /// names such as lan.txt.
        /// </summary>
        static string WriteFile(string name, string text)
        {
            Directory.CreateDirectory(Work);
            string path = Path.Combine(Work, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The lookup goes through AppConfig on every call, so after a view rebuild it yields the
        /// new control rather than the disposed one.
        /// </summary>
        static Control ItemControl(Form1 form, string title)
        {
            return form.AppConfig.GetItemDataByTitle(title).ItemControl;
        }

        /// <summary>
        /// Throws InvalidCastException if the titled item's control is not a Button.
        /// </summary>
        static void Click(Form1 form, string title)
        {
            ((Button)ItemControl(form, title)).PerformClick();
        }

        /// <summary>Answers the (managed, under Mono) file dialog with a path.</summary>
        internal static Func<Form, Action> ChooseFile(string path)
        {
            return f =>
            {
                // Ampersands are stripped because mnemonic markers such as "&Open" stay in Text;
                // accepting Open or Save lets one handler serve both import and export.
                Button ok = Ui.All(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save");
                // The file name box is taken to be the first combo box the user can type into.
                ComboBox name = Ui.All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                // A form lacking either control gets no action, so the handler only acts on a form
                // shaped like a file dialog.
                if (ok == null || name == null) return null;
                // The path goes into the name box before OK is pressed, so the dialog reads it
                // when it accepts.
                return () => { name.Text = path; ok.PerformClick(); };
            };
        }

        /// <summary>Answers a message box (not the option dialog, which has an OK button too).</summary>
        static Func<Form, Action> Answer(string button)
        {
            return f => f is OptionDlg ? null : Ui.Click(f, button);
        }

        /// <summary>Fills the option dialog and presses OK.</summary>
        static Func<Form, Action> Options(Action<OptionDlg> fill)
        {
            // The lambda has no type of its own, so null is cast to Action to give the conditional
            // one; the fill runs before OK so the dialog checks the filled values.
            return f => f is OptionDlg ? () => { fill((OptionDlg)f); Ui.Click(f, "OK")(); } : (Action)null;
        }

        static T Find<T>(Form f, string name) where T : Control
        {
            // First throws InvalidOperationException when no control has that name.
            return Ui.All(f).OfType<T>().First(c => c.Name == name);
        }

        static void OpenOptions(Form1 form, params Func<Form, Action>[] steps)
        {
            // The option button is found by control name, not through an item title.
            Button option = Ui.All(form).OfType<Button>().First(b => b.Name == "OptionButton");
            Ui.WithDialogs(() => option.PerformClick(), steps);
        }

        [Fact]
        public void SwitchingModelAndLanguageRebuildsTheViews()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                ApplicationConfiguration config = form.AppConfig;
                // ParameterRFID is valid for the first model and not the second, so its validity
                // shows which model's views are built.
                Assert.True(config.IsValidView("ParameterRFID"));
                ComboBox printers = (ComboBox)ItemControl(form, "PrinterList");
                Assert.Equal(new[] { "SP-100 (203dpi)", "SP-200 (300dpi)" }, printers.Items.Cast<string>());

                printers.SelectedIndex = 1;
                Ui.Pump();
                Assert.Equal("SP-200 (300dpi)", config.SelectPrinter);
                Assert.False(config.IsValidView("ParameterRFID"));
                // The old combo box is disposed, so the list must be fetched again through
                // ItemControl before it is used.
                Assert.True(printers.IsDisposed);
                Assert.Equal(1, ((ComboBox)ItemControl(form, "PrinterList")).SelectedIndex);

                ((ComboBox)ItemControl(form, "PrinterList")).SelectedIndex = 0;
                Ui.Pump();
                Assert.Equal("SP-100 (203dpi)", config.SelectPrinter);
                Assert.True(config.IsValidView("ParameterRFID"));

                // The language list shows the names in the current language.
                OpenOptions(form, Options(d =>
                {
                    ComboBox languages = Find<ComboBox>(d, "OptionLanguage");
                    // The names appear in the current language, English; index 1 is Japanese.
                    Assert.Equal(new[] { "English", "Japanese" }, languages.Items.Cast<string>());
                    languages.SelectedIndex = 1;
                }));
                // Choosing Japanese stores the code "JPN" and relabels the menu, messages and view
                // buttons.
                Assert.Equal("JPN", config.SelectLanguage);
                Assert.Equal("ファイル", form.MainMenuStrip.Items[0].Text);
                Assert.Equal("キャンセル", config.GetDispMessage("CancelButton"));
                Assert.Contains(Ui.All(form).OfType<Button>(), b => b.Text == "プリンタ");

                OpenOptions(form, Options(d => Find<ComboBox>(d, "OptionLanguage").SelectedIndex = 0));
                Assert.Equal("ENG", config.SelectLanguage);
                Assert.Equal("File", form.MainMenuStrip.Items[0].Text);
                form.Close();
                Tool.Fresh();
            });
        }

        [Fact]
        public void ImportsAMultiLanListThenChecksAndDeletesRows()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                List<InterfaceData> list = form.AppConfig.IFList;
                ListView rows = (ListView)ItemControl(form, "InterfaceList");
                int before = list.Count;
                Assert.Equal(before, rows.Items.Count);

                // Header, then one "host,port" line per printer; both entries are imported
                // checked, with fHostName false for the address and true for the name.
                string lan = WriteFile("lan.txt", "[HEADER]\r\nMulti LAN Setting\r\n[LIST]\r\n127.0.0.1,9100\r\nprinter-b.local,9100\r\n");
                Ui.WithDialogs(() => Click(form, "ImportInterface"), ChooseFile(lan));
                Assert.Equal(before + 2, list.Count);
                Assert.Equal(list.Count, rows.Items.Count);
                InterfaceData local = list[before];
                Assert.Equal(new object[] { "LAN", "127.0.0.1", "9100", true, false }, new object[] { local.Name, local.DeviceName, local.PortName, local.fCheck, local.fHostName });
                Assert.True(list[before + 1].fHostName);
                // The fourth column shows the host name flag as "YES".
                Assert.Equal(new[] { "LAN", "printer-b.local", "9100", "YES" }, rows.Items[before + 1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Assert.True(rows.Items[before].Checked);
                // A count of 2 shows that the fresh start has no checked rows besides the two
                // imported ones.
                Assert.Equal(2, form.AppConfig.GetCheckInterface());

                // Unchecking a row writes through to the entry's fCheck.
                rows.Items[before + 1].Checked = false;
                Assert.False(list[before + 1].fCheck);
                Assert.Equal(1, form.AppConfig.GetCheckInterface());

                // Deletion stays disabled until a row is selected.
                Assert.False(ItemControl(form, "DelInterface").Enabled);
                rows.Items[before].Selected = true;
                Assert.True(ItemControl(form, "DelInterface").Enabled);
                Click(form, "DelInterface");
                Assert.Equal(before + 1, list.Count);
                Assert.DoesNotContain(list, x => x.DeviceName == "127.0.0.1");
                Assert.Equal(list.Count, rows.Items.Count);
                // The count drops to 0 because the deleted row was the only one still checked.
                Assert.Equal(0, form.AppConfig.GetCheckInterface());

                // A line without "host,port" rejects the whole list.
                string bad = WriteFile("bad.txt", "[HEADER]\r\nMulti LAN Setting\r\n[LIST]\r\n127.0.0.1,9100\r\nno port here\r\n");
                // The error message box is answered with OK, and the list keeps its earlier
                // length.
                Ui.WithDialogs(() => Click(form, "ImportInterface"), ChooseFile(bad), Answer("OK"));
                Assert.Equal(before + 1, list.Count);
                form.Close();
                Tool.Fresh();
            });
        }

        [Fact]
        public void ExportsTheInterfaceListAndImportsItBack()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                List<InterfaceData> list = form.AppConfig.IFList;
                ListView rows = (ListView)ItemControl(form, "InterfaceList");
                // Row 1 is checked so the export carries a checked flag to compare after the
                // import.
                rows.Items[1].Checked = true;
                // Builds a text of each entry's fields so the lists can be compared by value.
                Func<string> text = () => string.Join(";", list.Select(x => x.Name + "," + x.DeviceName + "," + x.PortName + "," + x.fCheck));
                string exported = text();

                string file = Path.Combine(Work, "interfaces.xml");
                // File.Delete throws when the folder is missing, though not when only the file is,
                // so the folder is made first.
                Directory.CreateDirectory(Work);
                // Deleting first means the check below reads a freshly written file.
                File.Delete(file);
                Ui.WithDialogs(() => Click(form, "ExportInterface"), ChooseFile(file));
                Assert.Contains("<BCPInterfaceData", File.ReadAllText(file));

                rows.Items[0].Selected = true;
                Click(form, "DelInterface");
                Assert.NotEqual(exported, text());
                Ui.WithDialogs(() => Click(form, "ImportInterface"), ChooseFile(file));
                // Equality with the export shows the import replaces the list rather than
                // appending to it.
                Assert.Equal(exported, text());
                Assert.True(rows.Items[1].Checked);

                // An XML file of another kind (here a save data file) is refused.
                string other = WriteFile("other.xml", "<?xml version=\"1.0\"?><BCPSettingToolSaveData><InterfaceList /></BCPSettingToolSaveData>");
                // The refusal message is answered with OK; the list stays as it was.
                Ui.WithDialogs(() => Click(form, "ImportInterface"), ChooseFile(other), Answer("OK"));
                Assert.Equal(exported, text());
                form.Close();
                Tool.Fresh();
            });
        }

        [Fact]
        public void OptionsAndInterfaceListAreAsLeftAfterARestart()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                // A control code that is not two hex digits keeps the dialog open.
                OpenOptions(form,
                    Options(d =>
                    {
                        // The dialog stays open after the bad code, so these values are still in
                        // it when the second fill corrects the codes.
                        Find<CheckBox>(d, "OptionMultiCommunication").Checked = false;
                        Find<NumericUpDown>(d, "OptionNumConCurrent").Value = 3;
                        Find<CheckBox>(d, "OptionGetParamStartup").Checked = true;
                        Find<TextBox>(d, "OptionDnsName").Text = "printer-a";
                        Find<ComboBox>(d, "OptionControlCode").SelectedIndex = 2;
                        Find<TextBox>(d, "ControlCode1").Text = "ZZ";
                        Find<CheckBox>(d, "OptionChangeModel").Checked = true;
                    }),
                    Answer("OK"),
                    Options(d =>
                    {
                        Find<TextBox>(d, "ControlCode1").Text = "7E";
                        Find<TextBox>(d, "ControlCode2").Text = "0D";
                    }));
                OptionSetting option = form.AppConfig.Option;
                // The third code box was left empty and is stored as 0x00.
                Assert.Equal(new byte[] { 0x7E, 0x0D, 0x00 }, option.ControlCode);
                ListView rows = (ListView)ItemControl(form, "InterfaceList");
                // Row 1 is checked, then row 0 is deleted, so the checked entry moves to index 0.
                rows.Items[1].Checked = true;
                rows.Items[0].Selected = true;
                Click(form, "DelInterface");
                string left = string.Join(";", form.AppConfig.IFList.Select(x => x.Name + "," + x.PortName + "," + x.fCheck));
                form.Close();

                // The start-up read runs on the checked interface; its dialog is closed when it ends.
                Form1 again = null;
                // fGetParamStartup was set, so the restart runs a read whose dialog this handler
                // ends.
                Ui.WithDialogs(() => again = Tool.Start(), Job.Finished(new List<string>()));
                option = again.AppConfig.Option;
                // Values in order: multi-communication, concurrent count, read at start, DNS name,
                // control code type, model-change prompt.
                Assert.Equal(new object[] { false, 3, true, "printer-a", 2, true },
                    new object[] { option.fMultiCommunication, option.NumConCurrent, option.fGetParamStartup, option.DefaultDnsName, option.ControlCodeType, option.fChangeModel });
                Assert.Equal(new byte[] { 0x7E, 0x0D, 0x00 }, option.ControlCode);
                Assert.Equal(left, string.Join(";", again.AppConfig.IFList.Select(x => x.Name + "," + x.PortName + "," + x.fCheck)));
                // The entry that was row 1 is now row 0 and is still checked.
                Assert.True(((ListView)ItemControl(again, "InterfaceList")).Items[0].Checked);
                again.Close();
                Tool.Fresh();
            });
        }

        [Fact]
        public void CheckCountsLeaveOutTheFileEntryAndGateTheItemsForOnePrinter()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                ApplicationConfiguration config = form.AppConfig;
                ListView rows = (ListView)ItemControl(form, "InterfaceList");
                // Indexes are found by name so the test does not rely on the list's order.
                int file = config.IFList.FindIndex(x => x.Name == "FILE");
                int lan = config.IFList.FindIndex(x => x.Name == "LAN");
                Label header = Ui.All(form).OfType<Label>().First(l => l.Name == "InterfaceLabel");

                rows.Items[file].Checked = true;
                Assert.Equal(1, config.GetCheckInterface());
                // With only FILE checked the plain count is 1, while passing true leaves FILE out
                // and gives 0.
                Assert.Equal(1, config.EnableInterfaceCount());
                Assert.Equal(0, config.EnableInterfaceCount(true));
                Assert.True(ItemControl(form, "ParameterGet").Enabled);
                // With one checked interface the header shows its name.
                Assert.Equal("FILE", header.Text);

                // Items with flag 8 (here the gateway) are for one printer at a time.
                ((CheckBox)ItemControl(form, "TCPIPGroup")).Checked = true;
                rows.Items[lan].Checked = true;
                // FILE and LAN are both checked: the count without FILE is 1, yet Gateway is
                // disabled, so the gate counts FILE too.
                Assert.Equal(1, config.EnableInterfaceCount(true));
                Assert.False(ItemControl(form, "Gateway").Enabled);
                rows.Items[file].Checked = false;
                // With LAN alone checked, Gateway is enabled again and the header follows to LAN.
                Assert.True(ItemControl(form, "Gateway").Enabled);
                Assert.Equal("LAN", header.Text);

                rows.Items[lan].Checked = false;
                // No interface is checked, so ParameterGet is disabled.
                Assert.False(ItemControl(form, "ParameterGet").Enabled);
                form.Close();
                Tool.Fresh();
            });
        }

        [Fact]
        public void TheExpertModeBringsBackADeletedFileEntryChecked()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                List<InterfaceData> list = form.AppConfig.IFList;
                ListView rows = (ListView)ItemControl(form, "InterfaceList");
                rows.Items[list.FindIndex(x => x.Name == "FILE")].Selected = true;
                Click(form, "DelInterface");
                Assert.DoesNotContain(list, x => x.Name == "FILE");

                // Switching the PrinterSetting view's extended mode appends the deleted FILE entry
                // at the end of the list, checked.
                form.ViewPanelCtrl.ChangeExtendedMode(form.AppConfig.GetViewDataByName("PrinterSetting"));
                Assert.True(list.Last().Name == "FILE" && list.Last().fCheck);
                Assert.Equal("FILE", rows.Items[rows.Items.Count - 1].Text);
                Assert.True(rows.Items[rows.Items.Count - 1].Checked);
                form.Close();
                Tool.Fresh();
            });
        }

        [Fact]
        public void TheModelChangeIsAskedFirstWhenTheOptionSaysSo()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                // The option is set directly so the prompt appears without going through the
                // dialog.
                form.AppConfig.Option.fChangeModel = true;
                ComboBox printers = (ComboBox)ItemControl(form, "PrinterList");
                // Answering No keeps the first model and puts the combo box back to index 0.
                Ui.WithDialogs(() => printers.SelectedIndex = 1, Answer("No"));
                Ui.Pump();
                Assert.Equal("SP-100 (203dpi)", form.AppConfig.SelectPrinter);
                Assert.Equal(0, printers.SelectedIndex);

                // Answering Yes lets the change go through.
                Ui.WithDialogs(() => printers.SelectedIndex = 1, Answer("Yes"));
                Ui.Pump();
                Assert.Equal("SP-200 (300dpi)", form.AppConfig.SelectPrinter);
                form.Close();
                Tool.Fresh();
            });
        }
    }
}
