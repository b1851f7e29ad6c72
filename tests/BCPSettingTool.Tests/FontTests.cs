/*
 * Drives the ToolSetting and DownloadOTF views of Form1 and the file-send command. Helpers write
 * test files into a shared temporary folder, tick interfaces in the PrinterSetting list and add
 * files through the font list's context menu. The enabling rules for the get and download buttons
 * are checked against the checked interfaces and files. The communication tests connect a StandIn
 * printer and compare its received data, font table and operation log with what was sent. Most
 * tests call Tool.Fresh after closing the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BCP_Setting_Tool;
using Tests.Shared;
using Xunit;

namespace BCPSettingTool.Tests
{
    /// <summary>
    /// The tools around fonts and files: the TrueType font loader, sending a file, and the
    /// OpenType font view (font information, font files, the licence agreement, the download).
    /// </summary>
    public class FontTests
    {
        /// <summary>
        /// Shared by all tests of this class; WriteFile creates it on demand and overwrites files
        /// of the same name.
        /// </summary>
        static readonly string Work = Path.Combine(Path.GetTempPath(), "bcp-fonts");

        static string WriteFile(string name, byte[] data)
        {
            Directory.CreateDirectory(Work);
            string path = Path.Combine(Work, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        static Control ItemControl(Form1 form, string view, string title)
        {
            return form.AppConfig.GetViewDataByName(view).GetItemDataByTitle(title).ItemControl;
        }

        /// <summary>Answers the (managed, under Mono) open-file dialog with a path.</summary>
        static Func<Form, Action> ChooseFile(string path)
        {
            return f =>
            {
                // Ampersands are stripped from button texts so a mnemonic such as &Open still
                // matches. Null comes back until both the button and the drop-down name box exist.
                Button ok = Ui.All(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Open");
                ComboBox name = Ui.All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (ok == null || name == null) return null;
                return () => { name.Text = path; ok.PerformClick(); };
            };
        }

        static void CheckInterface(Form1 form, string name, bool check)
        {
            ListView rows = (ListView)ItemControl(form, "PrinterSetting", "InterfaceList");
            // The row index comes from the interface's position in IFList, so the list rows must
            // follow IFList's order.
            rows.Items[form.AppConfig.IFList.FindIndex(x => x.Name == name)].Checked = check;
        }

        static void AddFontFile(Form1 form, string path)
        {
            ListView list = (ListView)ItemControl(form, "DownloadOTF", "OTFFileList");
            // Context menu item 0 adds a file through the open dialog; item 1, used further down,
            // removes the selected file.
            Ui.WithDialogs(() => list.ContextMenuStrip.Items[0].PerformClick(), ChooseFile(path));
        }

        [Fact]
        public void TheTTFLoaderButtonStartsTheLoaderProgram()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TTFLoader.log");
                // An earlier log is deleted first, so only a log written after this click can pass
                // the check.
                File.Delete(log);
                Form1 form = Tool.Start();
                Tool.ShowView(form, "ToolSetting");
                ((Button)ItemControl(form, "ToolSetting", "TTFLoader")).PerformClick();
                // Polls up to 100 times at 100 ms, about ten seconds, until the log exists.
                for (int i = 0; i < 100 && !File.Exists(log); i++) Thread.Sleep(100);
                Assert.Contains("TTFLoader stand-in started", File.ReadAllText(log));
                form.Close();
            });
        }

        [Fact]
        public void FontButtonsFollowTheInterfacesAndTheCheckedFiles()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Control get = ItemControl(form, "DownloadOTF", "StartOTFGet");
                Control start = ItemControl(form, "DownloadOTF", "StartOTFDownload");
                ListView list = (ListView)ItemControl(form, "DownloadOTF", "OTFFileList");
                Assert.False(get.Enabled);
                Assert.False(start.Enabled);

                // The FILE output can take a download but cannot answer the font information.
                CheckInterface(form, "FILE", true);
                Assert.False(get.Enabled);
                Assert.False(start.Enabled);
                AddFontFile(form, WriteFile("Alpha.otf", new byte[] { 1, 2, 3 }));
                AddFontFile(form, WriteFile("Beta.ttf", new byte[] { 4, 5 }));
                // The same path again adds no second row, so the list keeps two files.
                AddFontFile(form, Path.Combine(Work, "Alpha.otf"));
                Assert.Equal(new[] { "Alpha.otf", "Beta.ttf" }, list.Items.Cast<ListViewItem>().Select(r => r.Text));
                // Added files start checked.
                Assert.True(list.Items.Cast<ListViewItem>().All(r => r.Checked));
                Assert.True(start.Enabled);

                // Only checked files are downloaded: none checked, no download.
                list.Items[0].Checked = false;
                // One checked file is enough to keep Start enabled.
                Assert.True(start.Enabled);
                list.Items[1].Checked = false;
                Assert.False(start.Enabled);
                list.Items[1].Checked = true;

                // The information is read from exactly one printer.
                CheckInterface(form, "LAN", true);
                // With LAN and FILE both checked there are two interfaces, so Get stays disabled.
                Assert.False(get.Enabled);
                CheckInterface(form, "FILE", false);
                // Only LAN is checked now, so Get is enabled.
                Assert.True(get.Enabled);

                // Removing a file takes it off the list (and out of the download).
                list.Items[1].Selected = true;
                list.ContextMenuStrip.Items[1].PerformClick();
                Assert.Equal(new[] { "Alpha.otf" }, list.Items.Cast<ListViewItem>().Select(r => r.Text));
                // Alpha was unchecked earlier, so with Beta removed no checked file remains and
                // Start is disabled.
                Assert.False(start.Enabled);
                form.Close();
                Tool.Fresh();
            });
        }
            [Fact]
        public void AFileIsSentAsItIs()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    // Plain ASCII with CRLF line ends; the printer must receive these exact bytes.
                    byte[] data = System.Text.Encoding.ASCII.GetBytes("label data\r\nline two\r\n");
                    string file = WriteFile("send.txt", data);
                    List<string> lines = new List<string>();
                    Ui.WithDialogs(() => Job.Click(form, "SendFile"), ChooseFile(file), Job.Finished(lines));
                    Assert.Contains("LAN|127.0.0.1|" + Job.End(form, "SendFileTitle"), lines);
                    // Polls up to 50 times at 100 ms until the printer has recorded any data.
                    for (int i = 0; i < 50 && printer.Printer.ReceivedData.Count == 0; i++) Thread.Sleep(100);
                    // Single also requires that the file arrived as one recorded block.
                    Assert.Equal(data, printer.Printer.ReceivedData.Single());
                    form.Close();
                    Tool.Fresh();
                }
            });
        }

        [Fact]
        public void FontInformationIsReadAndAcceptedFontsAreDownloaded()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    ListView list = (ListView)ItemControl(form, "DownloadOTF", "OTFFileList");
                    Assert.Contains("LAN|127.0.0.1|" + Job.End(form, "GetOTFInfoTitle"), Job.Run(form, "StartOTFGet", false));
                    // After reading, the list holds only the printer's pre-installed font, its
                    // size shown with a thousands separator.
                    Assert.Equal(new[] { "SampleSans.otf|2,048|" + form.AppConfig.GetDispMessage("OTFPreInstalledFont") }, Rows(list));

                    // A font of the printer keeps its check; a file of the PC can be left out.
                    list.Items[0].Checked = false;
                    // Unchecking a printer font is undone, so the row stays checked.
                    Assert.True(list.Items[0].Checked);
                    byte[] font = { 0x4F, 0x54, 0x54, 0x4F, 1, 2, 3, 0x1B, 0x0A, 0x00, 4 };
                    AddFontFile(form, WriteFile("Alpha.otf", font));
                    AddFontFile(form, WriteFile("Beta.otf", new byte[] { 9 }));
                    // Row 2 is Beta, after SampleSans and Alpha; unchecked, it is left out of the
                    // download.
                    list.Items[2].Checked = false;

                    List<string> lines = new List<string>();
                    // The licence box is accepted with OK, and the remaining dialogs go to
                    // Job.Finished, which fills lines with the result.
                    Ui.WithDialogs(() => Job.Click(form, "StartOTFDownload"), f => f is LicenseMessageBox ? Ui.Click(f, "OK") : null, Job.Finished(lines));
                    Assert.Contains("LAN|127.0.0.1|" + Job.End(form, "OTFDownloadTitle"), lines);
                    // The font bytes reach the printer unchanged.
                    Assert.Equal(font, printer.Printer.Fonts["Alpha.otf"]);
                    Assert.False(printer.Printer.Fonts.ContainsKey("Beta.otf"));

                    // Read again, the printer lists the new font; the files of the PC stay.
                    Job.Run(form, "StartOTFGet", false);
                    // Printer rows come first, showing the new font as a printer font. The PC's
                    // rows keep the working folder in their last column.
                    Assert.Equal(new[] { "Alpha.otf|11|" + form.AppConfig.GetDispMessage("OTFPrinterFont"), "SampleSans.otf|2,048|" + form.AppConfig.GetDispMessage("OTFPreInstalledFont"),
                                         "Alpha.otf|11|" + Work, "Beta.otf|1|" + Work }, Rows(list));
                    form.Close();
                    Tool.Fresh();
                }
            });
        }

        [Fact]
        public void DecliningTheLicenceDownloadsNothing()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    AddFontFile(form, WriteFile("Gamma.otf", new byte[] { 7, 8, 9 }));
                    string text = null;
                    Ui.WithDialogs(() => Job.Click(form, "StartOTFDownload"),
                        f => f is LicenseMessageBox ? () => { text = Ui.All(f).OfType<TextBox>().Single().Text; Ui.Click(f, "Cancel")(); } : (Action)null);
                    Assert.Equal(form.AppConfig.GetDispMessage("LicenseMessage"), text);
                    // No communication dialog was opened.
                    Assert.Null(form.CommDlg);
                    Assert.Empty(printer.Printer.OperationLog);
                    // Only the pre-installed font remains on the printer.
                    Assert.Equal(new[] { "SampleSans.otf" }, printer.Printer.Fonts.Keys);
                    form.Close();
                    Tool.Fresh();
                }
            });
        }

        static string[] Rows(ListView list)
        {
            // Each row becomes its columns joined by '|', matching the expected strings above.
            return list.Items.Cast<ListViewItem>().Select(r => string.Join("|", r.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text))).ToArray();
        }
    }
}
