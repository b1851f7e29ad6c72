/*
 * Builds firmware ROM files in a temporary folder with Rom.Make and drives the DownloadFirmware
 * view of Form1 through its Add, Delete and Start buttons. Each file or message dialog is answered
 * by a small function that returns an action for the dialog it recognises and null for any other
 * form. The listing tests read the file list's rows. The reading test pulls the private DLDataList
 * by reflection to check how a large section is split. The download tests connect a StandIn
 * printer and compare what it recorded as written. Each test body runs inside Ui.Run and closes
 * its form at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BCP_Setting_Tool;
using Tests.Shared;
using Xunit;

namespace BCPSettingTool.Tests
{
    /// <summary>
    /// Firmware files made the way FirmwareRomInfo lays them out: the 288-byte header (with the LD
    /// command), the data, and the 256 KB block that ends with the footer.
    /// </summary>
    static class Rom
    {
        /// <summary>
        /// One folder is shared by every ROM these tests write, and the short-file test writes
        /// there as well; tests that use the same file name, such as sp1-main.rom, overwrite each
        /// other's file.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "bcp-firmware-tests");

        /// <summary>Writes a ROM file of KB kilobytes of data and returns its path.</summary>
        public static string Make(string name, string model, string section, string version = "1.00", string board = "P1", int kb = 4)
        {
            Directory.CreateDirectory(Folder);
            byte[] data = new byte[kb * 1024];
            // Fills the data with i * 7 cut to a byte, so it is not all zeros: at i = 37 the byte
            // is 259 - 256 = 3.
            for (int i = 0; i < data.Length; i++) data[i] = (byte)(i * 7);
            // Both sizes are in kilobytes and include the 256 KB footer block. With the default kb
            // = 4 that is 260, which the file list shows in hex as 00000104 and the printer
            // records as 260. The text address 00100000 matches the binary address 0x100000.
            FirmwareRomInfo.Header header = new FirmwareRomInfo.Header { Model = model, ProductCode = "", Version = version, Section = section, Address = "00100000", Comment = "", AddressB = 0x100000, SizeB = (uint)(kb + 256) };
            // The footer carries what the view checks and lists: model, version, section, the
            // board in PCInfo, and the date shown in the list's last column.
            FirmwareRomInfo.Footer footer = new FirmwareRomInfo.Footer { Size = (uint)(kb + 256), Address = 0x100000, Date = "26-12-01", Model = model, Version = version, Section = section, PCInfo = board, ModelInfo = "" };
            string path = Path.Combine(Folder, name);
            File.WriteAllBytes(path, FirmwareRomInfo.CreateROM(data, header, footer));
            return path;
        }
    }

    public class FirmwareTests
    {
        /// <summary>Picks a file in the open-file dialog (Mono's own form: a name box and an Open button).</summary>
        static Func<Form, Action> Pick(string path)
        {
            return f =>
            {
                // The name box is the visible drop-down combo box. Until both it and the Open
                // button are found the function yields null; once found, the action types the path
                // and presses Open.
                ComboBox name = Ui.All(f).OfType<ComboBox>().FirstOrDefault(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown);
                Action open = Ui.Click(f, "Open");
                if (name == null || open == null) return null;
                return () => { name.Text = path; open(); };
            };
        }

        /// <summary>Answers a message box with the given text by the given button (Mono's message box paints its text).</summary>
        static Func<Form, Action> Answer(string message, string button)
        {
            return f =>
            {
                // A form without the private msgbox_text field, or with different text, gets null,
                // so only a message box showing exactly this message is answered with the button.
                System.Reflection.FieldInfo text = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                return text != null && (string)text.GetValue(f) == message ? Ui.Click(f, button) : null;
            };
        }

        static ListView FileList(Form1 form)
        {
            // Controls of the view are reached through the item data registered under their
            // titles, then cast to the control type each title holds.
            return (ListView)form.AppConfig.GetItemDataByTitle("FirmwareFileList").ItemControl;
        }

        static void Click(Form1 form, string title)
        {
            ((Button)form.AppConfig.GetItemDataByTitle(title).ItemControl).PerformClick();
        }

        static string[] Row(ListViewItem item)
        {
            // Returns the text of every column. The first subitem repeats the item's own text, the
            // file path, so a row reads path, section, version, model, address, size, date.
            return item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
        }

        [Fact]
        public void AddsTwoFilesListsThemDeletesOneAndAddsItBack()
        {
            string main = Rom.Make("sp1-main.rom", "SP1", "MAIN", "2.10");
            string cg = Rom.Make("sp1-cg.rom", "SP1", "CG", "1.05");
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "DownloadFirmware");
                // CG is added before MAIN, so MAIN showing at row 0 below proves the list is
                // sorted rather than kept in the order of adding.
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(cg));
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(main));
                ListView list = FileList(form);
                // Sorted by the definition's section order: MAIN before CG.
                Assert.Equal(new[] { main, "MAIN", "2.10", "SP1", "00100000", "00000104", "26-12-01" }, Row(list.Items[0]));
                Assert.Equal(new[] { cg, "CG", "1.05", "SP1", "00100000", "00000104", "26-12-01" }, Row(list.Items[1]));
                Button delete = (Button)form.AppConfig.GetItemDataByTitle("FirmwareDelete").ItemControl;
                // The start button must be enabled exactly when GetCheckInterface counts at least
                // one checked interface, whatever the fresh settings are.
                Assert.True(((Button)form.AppConfig.GetItemDataByTitle("StartFirmwareDownload").ItemControl).Enabled
                    == (form.AppConfig.GetCheckInterface() > 0));

                list.Items[0].Selected = true;
                // Pumps messages so the selection change is handled and Delete is enabled before
                // it is checked.
                Ui.Pump();
                Assert.True(delete.Enabled);
                delete.PerformClick();
                Assert.Equal(new[] { cg }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                // With the selected row gone nothing is selected, so Delete is disabled again.
                Assert.False(delete.Enabled);

                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(main));
                // Added back, MAIN again sorts before CG.
                Assert.Equal(new[] { main, cg }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                form.Close();
            });
        }

        [Fact]
        public void RefusesAFileForAnotherModel()
        {
            // An SP2 file. SP1 files are accepted on a fresh start, so this one must be refused
            // with DownloadPrinterMismatch and never listed.
            string other = Rom.Make("sp2-main.rom", "SP2", "MAIN");
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "DownloadFirmware");
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(other), Answer(form.AppConfig.GetDispMessage("DownloadPrinterMismatch"), "OK"));
                Assert.Empty(FileList(form).Items);
                form.Close();
            });
        }
        [Fact]
        public void FooterTableGivesFirmwareRomInfoLayoutAndShortFilesAreRefused()
        {
            string shortFile = Path.Combine(Rom.Folder, "short.rom");
            Directory.CreateDirectory(Rom.Folder);
            // 200 bytes is less than even the 288-byte header, so there is no footer to read.
            File.WriteAllBytes(shortFile, new byte[200]);
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "DownloadFirmware");
                FirmDownloadView view = form.FirmDLView;
                // The view's footer size must equal FirmwareRomInfo's own constant, so the field
                // offsets below index the same block.
                Assert.Equal(FirmwareRomInfo.Footer.FOOTER_SIZE, view.FooterSize());
                // Offset and length of each field the list reads, as FirmwareRomInfo.Footer writes them.
                var fields = new Dictionary<string, int[]> {
                    { "Date", new[] { 32, 9 } }, { "ModelName", new[] { 48, 12 } }, { "Version", new[] { 64, 5 } },
                    { "SectionType", new[] { 80, 16 } }, { "PCBoardInformation", new[] { 96, 4 } },
                    { "TypeInformation", new[] { 100, 8 } }, { "FixedData", new[] { 240, 13 } } };
                // Each expected pair is offset then length, compared with the view's own table
                // entry for that field name.
                foreach (var field in fields)
                    Assert.Equal(field.Value, new[] { view.FooterFieldOffset(field.Key), view.FooterFieldSize(field.Key) });
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(shortFile), Answer(form.AppConfig.GetDispMessage("DownloadFileError"), "OK"));
                Assert.Empty(FileList(form).Items);
                form.Close();
            });
        }

        [Fact]
        public void SectionChecksFollowTheDefinition()
        {
            string main = Rom.Make("sp1-main.rom", "SP1", "MAIN", "2.10");
            string newer = Rom.Make("sp1-main-new.rom", "SP1", "MAIN", "2.20");
            // Same model, section and version as main, but board P9.
            string otherBoard = Rom.Make("sp1-main-p9.rom", "SP1", "MAIN", "2.10", "P9");
            // Model ANY with the FONT section, and below it an empty model with HTML, for the
            // free-section and model-less cases.
            string font = Rom.Make("font.rom", "ANY", "FONT");
            string html = Rom.Make("html.rom", "", "HTML");
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "DownloadFirmware");
                // The replace prompt's text is fetched once so both replace answers recognise the
                // same message box.
                string replace = form.AppConfig.GetDispMessage("FirmDLReplaceMessage");
                ListView list = FileList(form);
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(main));
                // A board the section does not name is refused like another model.
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(otherBoard), Answer(form.AppConfig.GetDispMessage("DownloadPrinterMismatch"), "OK"));
                // A second file of the same section asks first: No keeps the listed one, Yes replaces it.
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(newer), Answer(replace, "No"));
                Assert.Equal(new[] { main }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(newer), Answer(replace, "Yes"));
                Assert.Equal(new[] { newer }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                // A free section matches on its fixed data whatever the model; a section without a
                // model (the HTML ROM) takes any model. Free sections sort after the listed ones.
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(font));
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(html));
                Assert.Equal(new[] { "MAIN", "HTML", "FONT" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                form.Close();
            });
        }

        [Fact]
        public void ReadingTheFilesSplitsLargeSectionsIntoFourMegabytePieces()
        {
            // 8 MB less the 256 KB footer block: with the block the section holds two 4 MB pieces.
            string otf = Rom.Make("otf.rom", "", "OTF-REG", "1.00", "P1", 8 * 1024 - 256);
            string cg = Rom.Make("sp1-cg.rom", "SP1", "CG", "1.05");
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "DownloadFirmware");
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(otf));
                Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(cg));
                // Reading must succeed before the pieces are inspected.
                Assert.True(form.FirmDLView.ReadDownloadFiles());
                // The pieces are held in the view's private DLDataList, read here by reflection.
                List<DownloadData> pieces = (List<DownloadData>)typeof(FirmDownloadView)
                    .GetField("DLDataList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form.FirmDLView);
                // CG stays whole and comes first; the OTF-REG section becomes two entries named
                // n/2.
                Assert.Equal(new[] { "CG", "OTF-REG 1/2", "OTF-REG 2/2" }, pieces.Select(p => p.DlFileInfo.Section));
                // Skips CG, the only whole ROM, and checks just the two OTF-REG pieces.
                foreach (DownloadData piece in pieces.Skip(1))
                {
                    // Each piece is a ROM of its own: 4 MB of data, its LD command giving 4096 + 256 KB.
                    Assert.Equal(288 + 4 * 1024 * 1024 + 262144, piece.BinaryData.Length);
                    // Bytes 280 and 281 hold the LD size big-endian in kilobytes: 4352 is 0x1100,
                    // so byte 280 is 0x11 and byte 281 is 0x00.
                    Assert.Equal(4096 + 256, piece.BinaryData[280] * 256 + piece.BinaryData[281]);
                }
                // Bytes 275 to 278 hold the second piece's address big-endian: the base 0x100000
                // plus the first piece's 4 MB, 0x400000, gives 0x500000.
                Assert.Equal(0x100000 + 0x400000, (pieces[2].BinaryData[275] << 24) | (pieces[2].BinaryData[276] << 16) | (pieces[2].BinaryData[277] << 8) | pieces[2].BinaryData[278]);
                form.Close();
            });
        }

        /// <summary>Adds one file through the Add button and its file dialog.</summary>
        static void Add(Form1 form, string path)
        {
            Ui.WithDialogs(() => Click(form, "FirmwareAdd"), Pick(path));
        }

        /// <summary>
        /// Starts the download as a user does (Start, Yes) and returns the communication dialog's
        /// lines and its progress bar once every worker has ended.
        /// </summary>
        static List<string> Download(Form1 form, out int progress)
        {
            List<string> lines = new List<string>();
            // Stays -1 if the finished dialog is never answered, so a missing dialog shows up as
            // progress -1.
            int bar = -1;
            // Job.Yes answers the start confirmation. The third answer wraps Job.Finished so the
            // progress bar is read at the moment the finished dialog is answered.
            Ui.WithDialogs(() => Click(form, "StartFirmwareDownload"), Job.Yes(), f =>
            {
                Action ok = Job.Finished(lines)(f);
                if (ok != null) bar = Ui.All(f).OfType<ProgressBar>().First().Value;
                return ok;
            });
            progress = bar;
            return lines;
        }

        [Fact]
        public void DownloadsTwoFilesWithTheSampleModelsProcedure()
        {
            string main = Rom.Make("sp1-main.rom", "SP1", "MAIN", "2.10");
            string cg = Rom.Make("sp1-cg.rom", "SP1", "CG", "1.05");
            using (StandIn printer = new StandIn())
            {
                Ui.Run(() =>
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    // A fresh start selects the first model, whose download procedure is
                    // DownloadProcBEX.
                    Assert.Equal("DownloadProcBEX", form.AppConfig.Option.CommProc.DownloadProc);
                    Tool.ShowView(form, "DownloadFirmware");
                    Add(form, main);
                    Add(form, cg);
                    // With the LAN interface set by Job.Start and files listed, Start is enabled.
                    Assert.True(form.AppConfig.GetItemDataByTitle("StartFirmwareDownload").ItemControl.Enabled);
                    int progress;
                    List<string> lines = Download(form, out progress);
                    // Exactly one result line: interface, address and the end message of the
                    // firmware download.
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "FirmDownloadTitle") }, lines);
                    Assert.Equal(100, progress);
                    // Each ROM went as LD, 52, body, 56; the printer restarted after each and now
                    // reports the MAIN version.
                    Assert.Equal(new[] { "MAIN 2.10 00100000 260", "CG 1.05 00100000 260" }, printer.Printer.Written);
                    Assert.Equal("2.10", printer.Printer.FirmwareVersion);
                    form.Close();
                });
            }
        }

        [Fact]
        public void DownloadsWithTheSecondModelsProcedure()
        {
            string main = Rom.Make("sp2-main.rom", "SP2", "MAIN", "3.00");
            string cg = Rom.Make("sp2-cg.rom", "SP2", "CG", "3.01");
            using (StandIn printer = new StandIn())
            {
                printer.Printer.Model = "SP2";
                printer.Printer.Mode = "ESCPOS";
                Ui.Run(() =>
                {
                    Tool.Fresh();
                    Form1 form = Tool.Start();
                    ((ComboBox)form.AppConfig.GetItemDataByTitle("PrinterList").ItemControl).SelectedIndex = 1;
                    Ui.Pump();
                    Job.Use(form, printer.Port, Job.Lan());
                    Assert.Equal("DownloadProcBV400", form.AppConfig.Option.CommProc.DownloadProc);
                    Tool.ShowView(form, "DownloadFirmware");
                    Add(form, main);
                    Add(form, cg);
                    int progress;
                    List<string> lines = Download(form, out progress);
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "FirmDownloadTitle") }, lines);
                    Assert.Equal(100, progress);
                    // This procedure first stops the emulation.
                    Assert.Equal("TPCL", printer.Printer.Mode);
                    Assert.Equal(new[] { "MAIN 3.00 00100000 260", "CG 3.01 00100000 260" }, printer.Printer.Written);
                    form.Close();
                });
            }
        }

        [Fact]
        public void PacketProcedureWaitsFor53AfterEachGroupAnd56AtTheEnd()
        {
            string main = Rom.Make("sp1-main.rom", "SP1", "MAIN", "2.10");
            using (StandIn printer = new StandIn())
            {
                // The printer takes groups of 4, the same divided size set in FirmData below, so
                // each group gets its 53 answer.
                printer.Printer.DividedSize = 4;
                Ui.Run(() =>
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    // The procedure is switched directly in the options instead of by choosing a
                    // model.
                    form.AppConfig.Option.CommProc.DownloadProc = "DownloadProcBLP";
                    form.AppConfig.FirmData.divideSend = true;
                    form.AppConfig.FirmData.dividedSize = 4;
                    Tool.ShowView(form, "DownloadFirmware");
                    Add(form, main);
                    int progress;
                    List<string> lines = Download(form, out progress);
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "FirmDownloadTitle") }, lines);
                    Assert.Equal(100, progress);
                    // The whole file went in packets, with the header before the LD command; the
                    // printer was switched to download mode first and left it after writing.
                    Assert.Equal(new[] { "MAIN 2.10 00100000 260" }, printer.Printer.Written);
                    Assert.Contains("DM", printer.Printer.OperationLog);
                    Assert.False(printer.Printer.InDownloadMode);

                    // A printer that does not take groups never answers 53: the wait ends with the error.
                    printer.Printer.DividedSize = 0;
                    lines = Download(form, out progress);
                    // This run ends with the communication error message instead of the end
                    // message.
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + form.AppConfig.GetConnectionMessage("FirmDownloadTitle", "CommErrorMessage") }, lines);
                    // Still only the write from the first run.
                    Assert.Single(printer.Printer.Written);
                    form.Close();
                });
            }
        }

        [Fact]
        public void ChecksTheGenerationAndBoardOfTheConnectedPrinter()
        {
            string main = Rom.Make("sp1-main.rom", "SP1", "MAIN", "2.10");
            string cg = Rom.Make("sp1-cg.rom", "SP1", "CG", "1.05");
            using (StandIn printer = new StandIn())
            {
                Ui.Run(() =>
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Tool.ShowView(form, "DownloadFirmware");
                    Add(form, main);
                    Add(form, cg);
                    // The files are of the first generation; the printer answers yes to the
                    // new-generation query.
                    printer.Printer.Generation2 = true;
                    int progress;
                    List<string> lines = Download(form, out progress);
                    // The generation error follows the title after a colon separator.
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + form.AppConfig.GetConnectionMessage("FirmDownloadTitle", " : ", form.AppConfig.GetDispMessage("PrinterGenerationMismatch")) }, lines);
                    // The download is refused before any ROM is written.
                    Assert.Empty(printer.Printer.Written);
                    // A printer whose type starts with "N" takes only board "0080": MAIN (board P1)
                    // is skipped, CG goes.
                    printer.Printer.Generation2 = false;
                    printer.Printer.BoardType = "N1";
                    lines = Download(form, out progress);
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "FirmDownloadTitle") }, lines);
                    Assert.Equal(new[] { "CG 1.05 00100000 260" }, printer.Printer.Written);
                    form.Close();
                });
            }
        }
    }
}
