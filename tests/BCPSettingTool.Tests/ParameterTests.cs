using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BCP_Setting_Tool;
using Tests.Shared;
using XML_Editor;
using Xunit;

namespace BCPSettingTool.Tests
{
    /// <summary>
    /// Reaches the command building and the receiving side of the parameter views.
    /// </summary>
    class ParameterProbe : ParameterSetting
    {
        public ParameterProbe(Form1 form) : base(form) { }

        /// <summary>
        /// CreateSetCommand builds the command for the named Z-mode command data from the current
        /// control values. The assert fails the test when it reports failure, so callers only ever
        /// get a finished command.
        /// </summary>
        public string Build(string commandName)
        {
            string command;
            Assert.True(CreateSetCommand(GetZModeCommandData(commandName), out command));
            return command;
        }

        public void Receive(string name, string value)
        {
            // The third argument is passed as null; the tests check only the control each value
            // lands in.
            SetReceiveParameter(name, value, null);
        }
    }

    static class Param
    {
        /// <summary>
        /// An unknown title gives null here, so the casting helpers below throw a
        /// NullReferenceException for it.
        /// </summary>
        public static ItemData Item(Form1 form, string title)
        {
            return form.AppConfig.GetItemDataByTitle(title);
        }

        public static ComboBox Combo(Form1 form, string title)
        {
            return (ComboBox)Item(form, title).ItemControl;
        }

        public static Control Control(Form1 form, string title)
        {
            return Item(form, title).ItemControl;
        }

        public static CheckBox Group(Form1 form, string title)
        {
            // Group items use a CheckBox as their control.
            return (CheckBox)Item(form, title).ItemControl;
        }

        public static void Menu(Form1 form, string name)
        {
            // Only the first MenuStrip is searched, and only the entries one level below its top
            // items. First throws if no entry has that Name.
            MenuStrip bar = Ui.All(form).OfType<MenuStrip>().First();
            bar.Items.OfType<ToolStripMenuItem>().SelectMany(t => t.DropDownItems.OfType<ToolStripMenuItem>()).First(m => m.Name == name).PerformClick();
            Ui.Pump();
        }

        /// <summary>The text of a message box (Mono draws it, no label holds it).</summary>
        public static string MessageText(Form box)
        {
            // The text is read by reflection from a non-public field of the box's type. If that
            // type has no such field, the method returns null.
            System.Reflection.FieldInfo text = box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return text == null ? null : (string)text.GetValue(box);
        }

        public static string Temp(string name)
        {
            // Files go to the system temp folder with a "bcp-" prefix under a fixed name, so every
            // run reuses the same path.
            return Path.Combine(Path.GetTempPath(), "bcp-" + name);
        }
    }

    public class ParameterTests
    {
        [Fact]
        public void ReadsTheStandInParametersIntoTheViews()
        {
            using (StandIn printer = new StandIn())
            {
                // These values go straight into the printer's Parameters. The get has to turn "6"
                // into the "6 ips" entry, "1" into "Enable" and the hex "1F" into 31.
                printer.Printer.Parameters["PrintSpeed"] = "6";
                printer.Printer.Parameters["IPAddress"] = "10.4.5.6";
                printer.Printer.Parameters["TrapEnable3"] = "1";
                printer.Printer.Parameters["TrapIPAddress3"] = "10.4.5.7";
                printer.Printer.Parameters["PrinterID"] = "1F";
                Ui.Run(() =>
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    // With no group checked every group is read.
                    List<string> lines = Job.Run(form, "ParameterGet", false);
                    // One output line must end with the completion text of the get.
                    Assert.Contains(lines, l => l.EndsWith(Job.End(form, "GetParameterTitle")));
                    Assert.Equal("6 ips", Param.Combo(form, "PrintSpeed").Text);
                    Assert.Equal("10.4.5.6", Param.Control(form, "IPAddress").Text);
                    Assert.Equal("Enable", Param.Combo(form, "TrapEnable3").Text);
                    Assert.Equal("10.4.5.7", Param.Control(form, "TrapIPAddress3").Text);
                    Assert.Equal(31m, ((NumericUpDown)Param.Control(form, "PrinterID")).Value);
                    // Items the printer does not hold keep their values.
                    Assert.Equal("255.255.255.0", Param.Control(form, "SubnetMask").Text);
                    form.Close();
                });
            }
        }

        [Fact]
        public void WritesChangedItemsOfTwoGroupsAndReadsThemBack()
        {
            using (StandIn printer = new StandIn())
            {
                Ui.Run(() =>
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    // Only items of checked groups are sent. For each group, the box is checked
                    // and GroupItemEnable enables its items; then the set button is enabled from
                    // ParameterCheckON.
                    Param.Group(form, "PrinterGroup").Checked = true;
                    form.ViewPanelCtrl.GroupItemEnable(Param.Item(form, "PrinterGroup"), true);
                    Param.Group(form, "WLANGroup").Checked = true;
                    form.ViewPanelCtrl.GroupItemEnable(Param.Item(form, "WLANGroup"), true);
                    form.ViewPanelCtrl.ParameterSetButtonEnable(form.ViewPanelCtrl.ParameterCheckON());
                    Param.Combo(form, "PrintSpeed").SelectedItem = "2 ips";
                    Param.Combo(form, "ControlCode").SelectedItem = "Manual";
                    Param.Control(form, "ControlCode1").Text = "5B";
                    Param.Combo(form, "WEPKeySize2").SelectedItem = "128 bit";
                    // A 128-bit WEP key is 26 hex digits.
                    Param.Control(form, "WEPKey2").Text = "0123456789ABCDEF0123456789";
                    Param.Combo(form, "Authentication-1").SelectedItem = "WPA";
                    Param.Combo(form, "Authentication-2").SelectedItem = "AES";
                    Param.Control(form, "IPAddress").Text = "10.7.7.7";      // its group is not checked
                    List<string> lines = Job.Run(form, "ParameterSet", false);
                    Assert.Contains(lines, l => l.EndsWith(Job.End(form, "SetParameterTitle")));
                    Assert.Equal("0123456789ABCDEF0123456789", printer.Printer.Parameters["WEPKey2"]);
                    // IPAddress was changed in an unchecked group, so it was never sent and the
                    // printer holds no such key.
                    Assert.False(printer.Printer.Parameters.ContainsKey("IPAddress"));

                    // ViewAllClear restores the defaults first, so any value seen after the next
                    // get can only have come from the printer.
                    Param.Menu(form, "ViewAllClear");
                    Assert.Equal("3 ips", Param.Combo(form, "PrintSpeed").Text);
                    Job.Run(form, "ParameterGet", false);
                    Assert.Equal("2 ips", Param.Combo(form, "PrintSpeed").Text);
                    Assert.Equal("Manual", Param.Combo(form, "ControlCode").Text);
                    Assert.Equal("5B", Param.Control(form, "ControlCode1").Text);
                    Assert.True(Param.Control(form, "ControlCode1").Enabled);
                    Assert.Equal("128 bit", Param.Combo(form, "WEPKeySize2").Text);
                    Assert.Equal("0123456789ABCDEF0123456789", Param.Control(form, "WEPKey2").Text);
                    // A key that is read back stays masked.
                    Assert.Equal('●', ((TextBox)Param.Control(form, "WEPKey2")).PasswordChar);
                    Assert.Equal("WPA", Param.Combo(form, "Authentication-1").Text);
                    Assert.Equal("AES", Param.Combo(form, "Authentication-2").Text);
                    // The unsent address reads back as the default.
                    Assert.Equal("192.168.10.20", Param.Control(form, "IPAddress").Text);
                    form.Close();
                });
            }
        }

        [Fact]
        public void AutoSwitchModesFromZToISurviveSetGetExportAndImport()
        {
            using (StandIn printer = new StandIn())
            {
                Ui.Run(() =>
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Param.Group(form, "EmulationGroup").Checked = true;
                    form.ViewPanelCtrl.GroupItemEnable(Param.Item(form, "EmulationGroup"), true);
                    form.ViewPanelCtrl.ParameterSetButtonEnable(form.ViewPanelCtrl.ParameterCheckON());
                    Param.Combo(form, "EmuAutoType").SelectedItem = "Auto 1";
                    CheckedListBox modes = (CheckedListBox)Param.Control(form, "EmuAutoSelect");
                    modes.SetItemChecked(0, true);                                          // Z mode, code 1: bit 0
                    modes.SetItemChecked(4, true);                                          // I mode, code 5: bit 4
                    Job.Run(form, "ParameterSet", false);
                    // Modes are sent as a hex bit mask: bits 0 and 4 give 1 + 16 = 17, written as
                    // "11".
                    Assert.Equal("11", printer.Printer.Parameters["EmuAutoSelect"]);

                    Param.Menu(form, "ViewAllClear");
                    Assert.Empty(modes.CheckedIndices);
                    Job.Run(form, "ParameterGet", false);
                    // The get decodes the mask back into the same two checked rows.
                    Assert.Equal(new[] { 0, 4 }, modes.CheckedIndices.Cast<int>());
                    string file = Param.Temp("auto-switch.xml");
                    // The mask must also survive a round trip through an exported file after the
                    // views are cleared.
                    Assert.True(form.ParameterView.ExportParameterFile(file));
                    Param.Menu(form, "ViewAllClear");
                    Assert.True(form.ImportParameterFile(file));
                    Assert.Equal(new[] { 0, 4 }, modes.CheckedIndices.Cast<int>());
                    form.Close();
                });
            }
        }

        [Fact]
        public void ExportsTheViewsClearsThemAndImportsTheFile()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                // EditAllSelect checks every group, so every item is exported.
                Param.Menu(form, "EditAllSelect");
                Param.Combo(form, "PrintSpeed").SelectedItem = "6 ips";
                Param.Control(form, "IPAddress").Text = "10.1.2.3";
                Param.Combo(form, "ControlCode").SelectedItem = "Manual";
                Param.Control(form, "ControlCode1").Text = "5E";
                Param.Combo(form, "SystemModePassword").SelectedItem = "Change";
                Param.Control(form, "NewPassword").Text = "1234";
                // SNMPGroup is unchecked after the select, which lets the import show that group
                // states come back too.
                Param.Group(form, "SNMPGroup").Checked = false;
                string file = Param.Temp("export.xml");
                Assert.True(form.ParameterView.ExportParameterFile(file));
                // The password is kept encrypted in the file.
                Assert.DoesNotContain(">1234<", File.ReadAllText(file));

                // ViewAllClear resets the values and EditAllCancel unchecks the groups; both are
                // needed so that what follows can only come from the import.
                Param.Menu(form, "ViewAllClear");
                Param.Menu(form, "EditAllCancel");
                Assert.Equal("3 ips", Param.Combo(form, "PrintSpeed").Text);
                Assert.Equal("192.168.10.20", Param.Control(form, "IPAddress").Text);

                Assert.True(form.ImportParameterFile(file));
                Assert.Equal("6 ips", Param.Combo(form, "PrintSpeed").Text);
                Assert.Equal("10.1.2.3", Param.Control(form, "IPAddress").Text);
                Assert.Equal("5E", Param.Control(form, "ControlCode1").Text);
                // ControlCode came back as Manual, so its code fields are enabled again.
                Assert.True(Param.Control(form, "ControlCode1").Enabled);
                TextBox password = (TextBox)Param.Control(form, "NewPassword");
                Assert.Equal("1234", password.Text);
                Assert.Equal('●', password.PasswordChar);
                Assert.True(Param.Group(form, "PrinterGroup").Checked);
                Assert.False(Param.Group(form, "SNMPGroup").Checked);
                // An unchecked group leaves its items disabled after import.
                Assert.False(Param.Control(form, "TrapEnable1").Enabled);
                form.Close();
            });
        }

        [Fact]
        public void ImportsAnOldVersionExportFile()
        {
            Ui.Run(() =>
            {
                // The second sample model reads the old files that carry MODEL in their header.
                Tool.Fresh();
                // Writing save data that names the second model makes the next start select it;
                // the other save fields are left unset.
                SettingToolParam setting = SettingToolInfo.LoadSettingToolParam();
                UserDataXML save = new UserDataXML();
                save.Header = new XML_Editor.HeaderElement();
                save.Header.PrinterName = "SP-200 (300dpi)";
                save.Password = "";
                XmlWrite(Tool.SaveFile(), save);
                Form1 form = Tool.Start();
                Assert.Equal("SP-200 (300dpi)", form.AppConfig.SelectPrinter);

                StringBuilder old = new StringBuilder();
                // The old format has sections: HEADER with the model code, GROUP flags, then ITEM
                // values. Secret values pass through OldEncode.
                old.AppendLine("[HEADER]").AppendLine("MODEL=SP200").AppendLine("SECURITY=0");
                old.AppendLine("[GROUP]").AppendLine("PRINTER=1").AppendLine("NETWORK=0").AppendLine("WLAN=1").AppendLine("BLUETOOTH=1");
                // SPEED 3 must read as "6 ips", FEED 25 as 2.5 and the hex PRINTERID as 31.
                old.AppendLine("[ITEM]").AppendLine("SPEED=3").AppendLine("TONE=-4").AppendLine("FEED=25").AppendLine("PRINTERID=0x1F");
                old.AppendLine("CLOCK=1").AppendLine("DATE=24,05,01").AppendLine("TIME=10,20,30");
                old.AppendLine("PASSWORD=" + OldEncode("1234")).AppendLine("IPADDRESS=\"10.9.8.7\"").AppendLine("AUTH=5");
                for (int i = 1; i <= 10; i++)
                {
                    // This builds ten bonding rows. Each address is "00" plus the row number in
                    // two hex digits, and each PIN is 1000 plus the row number, so row 10 gives
                    // "000A" and "1010".
                    old.AppendLine("BDADDR" + i + "=00" + i.ToString("X2")).AppendLine("PIN" + i + "=" + OldEncode((1000 + i).ToString()));
                }
                string file = Param.Temp("old.tsi");
                // Old files are read as Shift_JIS text.
                File.WriteAllText(file, old.ToString(), Encoding.GetEncoding("Shift_JIS"));

                Assert.True(form.ImportParameterFile(file));
                Assert.Equal("6 ips", Param.Combo(form, "PrintSpeed").Text);
                Assert.Equal(-4m, ((NumericUpDown)Param.Control(form, "PrintDarkness")).Value);
                Assert.Equal(2.5m, ((NumericUpDown)Param.Control(form, "PrinterFeedAdjust")).Value);
                Assert.Equal(31m, ((NumericUpDown)Param.Control(form, "PrinterID")).Value);
                Assert.Equal(new DateTime(2024, 5, 1), ((DateTimePicker)Param.Control(form, "PrinterClock")).Value.Date);
                Assert.Equal("1234", Param.Control(form, "NewPassword").Text);
                // NETWORK was not checked in the old file.
                Assert.False(Param.Group(form, "TCPIPGroup").Checked);
                // The address is still imported even though its group is off.
                Assert.Equal("10.9.8.7", Param.Control(form, "IPAddress").Text);
                // Authentication value 5 is the row 3,3,2,1 of the definition's table.
                Assert.Equal(new[] { "WPA", "AES", "802.1X", "PEAP" },
                    new[] { "Authentication-1", "Authentication-2", "Authentication-3", "Authentication-4" }.Select(t => Param.Combo(form, t).Text));
                DataGridView grid = (DataGridView)Param.Control(form, "BondingList");
                // Row index 9 is the tenth bonding entry.
                Assert.Equal("000A", grid.Rows[9].Cells[1].Value);
                Assert.Equal("1010", grid.Rows[9].Cells[2].Value);
                // The PIN displays as four mask characters while its value stays readable.
                Assert.Equal("●●●●", grid.Rows[9].Cells[2].FormattedValue);
                form.Close();
                // Fresh again removes the save data naming SP-200, so later tests start on the
                // first model.
                Tool.Fresh();
            });
        }

        [Fact]
        public void EditAndViewMenusWorkOnAllViewsOrTheShownTab()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Param.Menu(form, "EditAllSelect");
                // EditAllSelect checks all five groups and enables their items.
                Assert.True(new[] { "PrinterGroup", "TCPIPGroup", "SNMPGroup", "WLANGroup", "BondingGroup" }.All(g => Param.Group(form, g).Checked));
                Assert.True(Param.Control(form, "PrintSpeed").Enabled);

                // Show the network page: the tab actions touch it alone.
                int entry = form.TabList.FindIndex(t => t.TabPages.Cast<TabPage>().Any(p => ((ViewData)p.Tag).Name == "ParameterNetwork"));
                Ui.All(form).OfType<Button>().First(b => (b.Tag as int?) == entry).PerformClick();
                TabControl tabs = form.TabList[entry];
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().First(p => ((ViewData)p.Tag).Name == "ParameterNetwork");
                Ui.Pump();
                Param.Combo(form, "PrintSpeed").SelectedItem = "6 ips";
                Param.Control(form, "IPAddress").Text = "10.0.0.1";
                // ViewTabClear resets only the shown page: the address returns to its default,
                // while PrintSpeed on another page keeps "6 ips".
                Param.Menu(form, "ViewTabClear");
                Assert.Equal("192.168.10.20", Param.Control(form, "IPAddress").Text);
                Assert.Equal("6 ips", Param.Combo(form, "PrintSpeed").Text);
                // EditTabCancel likewise unchecks only this page's group and disables its items.
                Param.Menu(form, "EditTabCancel");
                Assert.False(Param.Group(form, "TCPIPGroup").Checked);
                Assert.False(Param.Control(form, "IPAddress").Enabled);
                Assert.True(Param.Group(form, "PrinterGroup").Checked);

                Param.Menu(form, "ViewAllClear");
                Assert.Equal("3 ips", Param.Combo(form, "PrintSpeed").Text);
                Param.Menu(form, "EditAllCancel");
                Assert.False(Param.Group(form, "PrinterGroup").Checked);
                Assert.False(Param.Control(form, "PrintSpeed").Enabled);
                form.Close();
            });
        }

        [Fact]
        public void ImportRejectsAFileOfTheWrongKindAndNamesValuesOutOfRange()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                string wrong = Param.Temp("wrong.xml");
                // Well-formed XML of another kind must be refused with the parameter file error.
                File.WriteAllText(wrong, "<Interface><Item>LAN</Item></Interface>");
                string message = null;
                // The dialog handler keeps the box's text for the assert that follows.
                Ui.WithDialogs(() => Assert.False(form.ImportParameterFile(wrong)),
                    f => { message = Param.MessageText(f); return Ui.Click(f, "OK"); });
                Assert.Equal(form.AppConfig.GetDispMessage("ParameterFileErrorMessage"), message);

                string file = Param.Temp("range.xml");
                Assert.True(form.ParameterView.ExportParameterFile(file));
                // These edits depend on the exact text the export writes. If that text differs,
                // Replace changes nothing and the range check goes untested.
                File.WriteAllText(file, File.ReadAllText(file).Replace("<Parameter Name=\"PrintDarkness\">0<", "<Parameter Name=\"PrintDarkness\">99<")
                    .Replace("<Parameter Name=\"PrintSpeed\">3<", "<Parameter Name=\"PrintSpeed\">4<"));
                // The import still succeeds. The out-of-range darkness is named in the message and
                // left at 0, while speed 4 is in range and applied.
                Ui.WithDialogs(() => Assert.True(form.ImportParameterFile(file)),
                    f => { message = Param.MessageText(f); return Ui.Click(f, "OK"); });
                Assert.Contains("Print darkness", message);
                Assert.Equal(0m, ((NumericUpDown)Param.Control(form, "PrintDarkness")).Value);
                Assert.Equal("4 ips", Param.Combo(form, "PrintSpeed").Text);
                form.Close();
            });
        }

        [Fact]
        public void CommandValuesFollowTheParameterType()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                // The probe uses the same form, so it builds commands from the controls this test
                // changes.
                ParameterProbe probe = new ParameterProbe(form);
                Param.Combo(form, "PrintSpeed").SelectedItem = "4 ips";                     // select: the code
                ((NumericUpDown)Param.Control(form, "PrinterID")).Value = 0x2A;             // hex number: hex
                Param.Combo(form, "CodePage").SelectedItem = "Code page 2";                 // SelectItemHex: code 26 in hex
                Param.Combo(form, "SensorType").SelectedItem = "Mark";                      // SelectItemBit: code 3 is bit 2
                ((NumericUpDown)Param.Control(form, "PrinterFeedAdjust")).Value = -2.5m;
                ((DateTimePicker)Param.Control(form, "PrinterClock")).Value = new DateTime(2025, 3, 4);
                ((DateTimePicker)Param.Item(form, "PrinterClock").SubControl).Value = new DateTime(2025, 3, 4, 5, 6, 7);
                Param.Control(form, "NewPassword").Text = "0042";
                string printer = probe.Build("SetPrinter");
                // Values follow "PS;" in the definition's order: the speed's code 4, the darkness
                // still at 0, and the feed adjust as a signed decimal.
                Assert.StartsWith("PS;PrintSpeed=4;PrintDarkness=0;PrinterFeedAdjust=-2.5;", printer);
                // PrinterID 0x2A goes out as "2A", code 26 as "1A" and bit 2 as 4. The clock joins
                // the date of one picker with the time of its SubControl as year/month/day
                // hour:minute:second.
                Assert.Contains(";PrinterID=2A;CodePage=1A;SensorType=4;PrinterClock=2025/03/04 05:06:07;", printer);
                Assert.Contains(";NewPassword=0042;", printer);

                Param.Control(form, "IPAddress").Text = "10.20.30.40";
                Assert.StartsWith("PS;IPAddress=10.20.30.40;", probe.Build("SetTCPIP"));
                DataGridView grid = (DataGridView)Param.Control(form, "BondingList");
                grid.Rows[0].Cells[1].Value = "AB01";
                grid.Rows[0].Cells[2].Value = "7777";
                // Bonding goes out as one list of 20 comma-separated fields, two for each of ten
                // rows. Only the first row is filled, so 18 empty fields follow.
                Assert.Equal("PS;BondingList=AB01,7777" + string.Concat(Enumerable.Repeat(",", 18)) + ";", probe.Build("SetBonding"));
                CheckedListBox modes = (CheckedListBox)Param.Control(form, "EmuAutoSelect");
                modes.SetItemChecked(1, true);                                              // S mode, code 2: bit 1
                modes.SetItemChecked(3, true);                                              // E mode, code 4: bit 3
                // Bits 1 and 3 give 2 + 8 = 10, sent as "A". EmuAutoType keeps its code 0.
                Assert.StartsWith("PS;EmuAutoType=0;EmuAutoSelect=A;", probe.Build("SetEmulation"));

                // The same forms read back.
                Param.Menu(form, "ViewAllClear");
                probe.Receive("PrinterID", "2A");
                // Hex "1F" is code 31, which the list shows as "Code page 3".
                probe.Receive("CodePage", "1F");
                // Mask value 2 has only bit 1 set, which is code 2, shown as "Gap".
                probe.Receive("SensorType", "2");
                probe.Receive("PrinterClock", "2025/03/04 05:06:07");
                probe.Receive("NewPassword", "0042");
                probe.Receive("BondingList", "AB01,7777" + string.Concat(Enumerable.Repeat(",", 18)));
                probe.Receive("EmuAutoSelect", "A");
                probe.Receive("IPAddress", "10.20.30.40");
                probe.Receive("PrintSpeed", "9");                                          // not in the list: unchanged
                Assert.Equal(42m, ((NumericUpDown)Param.Control(form, "PrinterID")).Value);
                Assert.Equal("Code page 3", Param.Combo(form, "CodePage").Text);
                Assert.Equal("Gap", Param.Combo(form, "SensorType").Text);
                Assert.Equal(new DateTime(2025, 3, 4), ((DateTimePicker)Param.Control(form, "PrinterClock")).Value.Date);
                Assert.Equal('●', ((TextBox)Param.Control(form, "NewPassword")).PasswordChar);
                Assert.Equal("7777", grid.Rows[0].Cells[2].Value);
                Assert.Equal("●●●●", grid.Rows[0].Cells[2].FormattedValue);
                Assert.Equal(new[] { 1, 3 }, modes.CheckedIndices.Cast<int>());
                Assert.Equal("10.20.30.40", Param.Control(form, "IPAddress").Text);
                Assert.Equal("3 ips", Param.Combo(form, "PrintSpeed").Text);
                // The "PG" prefix is dropped and the rest is split into key and value pairs in
                // order. An empty value such as "NewPassword=" is kept as an empty string.
                List<KeyValuePair<string, string>> reply = probe.ParseGetReply("PG;PrintSpeed=4;NewPassword=;IPAddress=1.2.3.4;");
                Assert.Equal(new[] { "PrintSpeed=4", "NewPassword=", "IPAddress=1.2.3.4" }, reply.Select(p => p.Key + "=" + p.Value));
                form.Close();
            });
        }

        [Fact]
        public void DependentItemsFollowTheirChoice()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                // EditAllSelect enables every item, so each enabled state below depends only on
                // its choice.
                Param.Menu(form, "EditAllSelect");
                // Control code: Manual enables the three codes, a preset shows its codes.
                Assert.False(Param.Control(form, "ControlCode1").Enabled);
                // A preset fills in its three characters as hex codes: '{' is 7B, '|' is 7C and
                // '}' is 7D.
                Param.Combo(form, "ControlCode").SelectedItem = "{ | }";
                Assert.Equal(new[] { "7B", "7C", "7D" }, new[] { 1, 2, 3 }.Select(i => Param.Control(form, "ControlCode" + i).Text));
                Param.Combo(form, "ControlCode").SelectedItem = "Manual";
                Assert.True(Param.Control(form, "ControlCode3").Enabled);
                // SNMP trap, system password, PAC file.
                Param.Combo(form, "TrapEnable2").SelectedItem = "Enable";
                Assert.True(Param.Control(form, "TrapIPAddress2").Enabled);
                Assert.False(Param.Control(form, "TrapIPAddress1").Enabled);
                Param.Combo(form, "SystemModePassword").SelectedItem = "Change";
                Assert.True(Param.Control(form, "NewPassword").Enabled);
                Param.Control(form, "NewPassword").Text = "1111";
                // Switching back to "Do not change" disables the new password and also empties it,
                // so a value typed earlier is dropped.
                Param.Combo(form, "SystemModePassword").SelectedItem = "Do not change";
                Assert.False(Param.Control(form, "NewPassword").Enabled);
                Assert.Equal("", Param.Control(form, "NewPassword").Text);
                // The authentication choices come from the definition's table.
                Assert.Equal(new[] { "None", "WEP" }, Param.Combo(form, "Authentication-2").Items.Cast<string>());
                Param.Combo(form, "Authentication-1").SelectedItem = "WPA";
                Assert.Equal(new[] { "TKIP", "AES" }, Param.Combo(form, "Authentication-2").Items.Cast<string>());
                Assert.Equal(new[] { "PSK" }, Param.Combo(form, "Authentication-3").Items.Cast<string>());
                Param.Combo(form, "Authentication-2").SelectedItem = "AES";
                Param.Combo(form, "Authentication-3").SelectedItem = "802.1X";
                Assert.Equal(new[] { "PEAP", "TLS" }, Param.Combo(form, "Authentication-4").Items.Cast<string>());
                // WEP key: the size and the input kind limit the length.
                TextBox key = (TextBox)Param.Control(form, "WEPKey1");
                Assert.False(key.Enabled);
                // A 64-bit WEP key is 10 hex digits or 5 ASCII characters, so MaxLength follows
                // the input type.
                Param.Combo(form, "WEPKeySize1").SelectedItem = "64 bit";
                Assert.True(key.Enabled);
                Assert.Equal(10, key.MaxLength);
                Param.Combo(form, "WEPKeyInputType").SelectedItem = "ASCII";
                Assert.Equal(5, key.MaxLength);
                Param.Combo(form, "ClientIDInputType").SelectedItem = "ASCII";
                Assert.Equal(16, ((TextBox)Param.Control(form, "ClientID")).MaxLength);
                // RFID: the password items need the lock choice, the new password also "Yes".
                Assert.False(Param.Control(form, "AccessPassword").Enabled);
                // AccessPassword needs Lock; RFIDNewPassword also needs UsePassword set to Yes.
                Param.Combo(form, "ErrorTagSelect").SelectedItem = "Lock";
                Assert.True(Param.Control(form, "AccessPassword").Enabled);
                Assert.False(Param.Control(form, "RFIDNewPassword").Enabled);
                Param.Combo(form, "UsePassword").SelectedItem = "Yes";
                Assert.True(Param.Control(form, "RFIDNewPassword").Enabled);
                form.Close();
            });
        }

        /// <summary>The old tool's obfuscation of a value (what ConvertParameterFile undoes).</summary>
        static string OldEncode(string text)
        {
            // Each byte is split into its high and low nibbles, and each nibble is written as its
            // hex digit moved 19 code points up. '1' (0x31) gives "FD", so "1234" becomes
            // "FDFEFFFG".
            StringBuilder result = new StringBuilder();
            foreach (byte b in Encoding.ASCII.GetBytes(text))
            {
                foreach (int nibble in new[] { b >> 4, b & 15 })
                {
                    result.Append((char)(nibble.ToString("X")[0] + 19));
                }
            }
            return result.ToString();
        }

        static void XmlWrite(string file, UserDataXML data)
        {
            // StreamWriter replaces any existing save file, so a file left by an earlier test
            // cannot mix into this one.
            using (StreamWriter writer = new StreamWriter(file))
            {
                new System.Xml.Serialization.XmlSerializer(typeof(UserDataXML)).Serialize(writer, data);
            }
        }
    }
}
