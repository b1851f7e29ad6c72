/*
 * Tests the Z-mode views by working their buttons, lists, and grids. Font table rows are added,
 * modified, deleted, and reset. Initial values and system parameters go out to and come back from
 * XML or text files, and to and from a printer object from StandIn, whose operation log records
 * the ZOF, LDB, LP, and ZON steps in order. Dialogs are answered by functions that look at each
 * opened form and return an action for it, or null when the form is not theirs; FileDialog and
 * StartBlock follow this pattern. Temporary files live in one shared folder under the temp path,
 * so exports delete their target before writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BCP_Setting_Tool;
using Tests.Shared;
using Xunit;

namespace BCPSettingTool.Tests
{
    /// <summary>
    /// Z-mode views: the font table, system parameters and initial values (files and the printer).
    /// </summary>
    public class ZModeTests
    {
        /// <summary>Types the path into Mono's file dialog and presses Open or Save.</summary>
        public static Func<Form, Action> FileDialog(string path)
        {
            return f =>
            {
                // The file name box is the drop-down combo box whose type is not DirComboBox,
                // since the folder chooser is also a drop-down combo box.
                ComboBox name = Ui.All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType().Name != "DirComboBox");
                Button ok = Ui.All(f).OfType<Button>().FirstOrDefault(b => b.Text == "Open" || b.Text == "Save");
                // Returning null tells the caller this form is not a file dialog, so another
                // handler can take it.
                if (name == null || ok == null) return null;
                return () => { name.Text = path; ok.PerformClick(); };
            };
        }

        public static string Temp(string name)
        {
            // The folder is shared by all tests and outlives a run; CreateDirectory does nothing
            // when it already exists.
            string dir = Path.Combine(Path.GetTempPath(), "bcp-zmode");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        static Control Item(Form1 form, string title)
        {
            // Unlike the helper in the test print tests, this looks the title up across all views
            // of AppConfig.
            return form.AppConfig.GetItemDataByTitle(title).ItemControl;
        }

        static void Click(Form1 form, string title)
        {
            ((Button)Item(form, title)).PerformClick();
            // Pumps after the click so the view's updates are processed before the test reads the
            // controls.
            Ui.Pump();
        }

        static List<string> FontRows(Form1 form)
        {
            // Each row reads as code:name; a change row has an empty code and so starts with ":".
            return ((ListView)Item(form, "ZModeFontList")).Items.Cast<ListViewItem>()
                .Select(x => x.SubItems[0].Text + ":" + x.SubItems[1].Text).ToList();
        }

        static void Select(Form1 form, int row)
        {
            ListView list = (ListView)Item(form, "ZModeFontList");
            // Clears the selection first so only the chosen row is selected, even if the list
            // allows several.
            list.SelectedIndices.Clear();
            list.Items[row].Selected = true;
            Ui.Pump();
        }

        [Fact]
        public void FontTableRowsAreAddedModifiedDeletedAndReset()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                // The sample definition: three convert rows and one change row (a change row has no ZPL code).
                Assert.Equal(new[] { "A:FONT A", "B:FONT B", "0:FONT 0", ":FONT C" }, FontRows(form));

                Tool.ShowView(form, "ZModeFontTable");
                Click(form, "ZModeFontAdd");
                Item(form, "ZFontName").Text = "MY FONT";
                Click(form, "ZModeFontRegist");
                List<string> rows = FontRows(form);
                // The added row comes last, at index 4, after the four rows of the sample
                // definition.
                Assert.Equal(5, rows.Count);
                Assert.EndsWith(":MY FONT", rows[4]);

                Select(form, 4);
                Click(form, "ZModeFontModify");
                Item(form, "ZFontName").Text = "RENAMED";
                Click(form, "ZModeFontRegist");
                Assert.EndsWith(":RENAMED", FontRows(form)[4]);

                // A default row cannot be deleted; an added one can.
                Select(form, 0);
                // Row 0 is one of the defaults, so Delete is disabled while it is selected; the
                // added row at 4 enables it.
                Assert.False(Item(form, "ZModeFontDelete").Enabled);
                Select(form, 4);
                Assert.True(Item(form, "ZModeFontDelete").Enabled);
                Click(form, "ZModeFontDelete");
                Assert.Equal(4, FontRows(form).Count);

                Click(form, "ZModeFontAdd");
                Item(form, "ZFontName").Text = "EXTRA";
                Click(form, "ZModeFontRegist");
                // After the delete the list holds four rows again, so EXTRA is added at index 4.
                Assert.Equal(5, FontRows(form).Count);
                // A row of the definition's change table is modified too; the reset brings it back.
                Select(form, 3);
                Click(form, "ZModeFontModify");
                Item(form, "ZFontName").Text = "CHANGED";
                Click(form, "ZModeFontRegist");
                Assert.Equal(":CHANGED", FontRows(form)[3]);
                Ui.WithDialogs(() => Click(form, "ZModeFontInitial"), f => Ui.Click(f, "Yes"));
                // Resetting after Yes also drops EXTRA, which shows the reset rebuilds the table
                // from the definition rather than restoring only edited rows.
                Assert.Equal(new[] { "A:FONT A", "B:FONT B", "0:FONT 0", ":FONT C" }, FontRows(form));
                form.Close();
            });
        }
    
        static string Section(string name, params string[] items)
        {
            // Each item is split at '=' into a name and a value: Section("DotMmInch", "Unit=mm")
            // gives <DotMmInch><item name="Unit">mm</item></DotMmInch>.
            return "<" + name + ">" + string.Concat(items.Select(x => "<item name=\"" + x.Split('=')[0] + "\">" + x.Split('=')[1] + "</item>")) + "</" + name + ">";
        }

        [Fact]
        public void InitialValuesAreImportedFromAnXmlFile()
        {
            // One font line's attributes, with {0} filled in with the font name; the ZPLFontCode
            // attribute is put in front of it for each table.
            string line = "ZPLFontName=\"{0}\" ZPLFontType=\"Scalable\" MinimunWidth=\"0\" MinimumHeight=\"0\" TPCLFontCode=\"A\" TPCLFontType=\"Outline Font\" BMPAdjustWidth=\"100\" BMPCAPHeight=\"100\" BMPDescender=\"0\" TrueTypeCAPHeight=\"800\" TrueTypeDescender=\"200\" TrueTypeAdjustWidth=\"100\" TrueTypeAdjustHeight=\"100\" CharSpace=\"0\" TrueTypeCaraSpace=\"0\" Drive=\"RAM\"";
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Z-Mode_InitialValueAndTable><InitialValues>"
                + Section("BARCODEDefault", "BARCODE Height=20", "Module Size=3", "Rotation=R")
                + Section("FIELDDefault", "Char Gap=4")
                + Section("SerializationData", "INC/DEC=Decrement")
                + Section("DotMmInch", "Unit=mm")
                + Section("FieldBlockData", "Num Line=2")
                + Section("LineData", "Line Width=3")
                + Section("AdjustData", "Dens Adjust=-5")
                + Section("CodePage", "CharSet=UK")
                + Section("LABELDefault", "Home XPos=12")
                + Section("PrintDefault", "Issue Count=7")
                + Section("SAVEAreaAllocate", "PC Save Area=256")
                + Section("GETCMDZBOperation", "GETCMDZB=Enable")
                + "</InitialValues><DriverMapping><map Z-Drive=\"B:\">RAM</map><map Z-Drive=\"E:\">USB memory</map></DriverMapping>"
                + "<FontConvertTable><line ZPLFontCode=\"0\" " + string.Format(line, "XML ONE") + " /></FontConvertTable>"
                + "<FontChangeTable><line ZPLFontCode=\" \" " + string.Format(line, "XML TWO") + " /></FontChangeTable>"
                + "<ResponseCommand><HIString length=\"3\">ABC</HIString>"
                + string.Concat("HMString,HSString1,HSString2,HSString3,HQMAString,HQMIString,HQODString,HQPHString,HQESString,HQHAString,HQJTString,HQPPString,HQSNString,HQUIString"
                    .Split(',').Select(x => "<" + x + " length=\"0\" />"))
                + "</ResponseCommand></Z-Mode_InitialValueAndTable>";
            string path = Temp("initial.xml");
            File.WriteAllText(path, xml);
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "ZModeInitialValue");
                Ui.WithDialogs(() => Click(form, "ZModeDefaultImport"), FileDialog(path));

                Assert.Equal(20m, ((NumericUpDown)Item(form, "BARCODEHeight")).Value);
                Assert.Equal(3m, ((NumericUpDown)Item(form, "ModuleSize")).Value);
                Assert.Equal("R", Item(form, "Rotation").Text);
                Assert.Equal("Decrement", Item(form, "INCDEC").Text);
                Assert.Equal("UK", Item(form, "CharSet").Text);
                Assert.Equal(256m, ((NumericUpDown)Item(form, "PCSaveArea")).Value);
                Assert.Equal("Enable", Item(form, "GETCMDZB").Text);
                Assert.Equal("RAM", Item(form, "ZModeDriveB").Text);
                Assert.Equal("USB memory", Item(form, "ZModeDriveE").Text);
                // Drive R has no map entry in the file and keeps Flash ROM, the value the reset
                // test also expects after a reset.
                Assert.Equal("Flash ROM", Item(form, "ZModeDriveR").Text);
                // The change table's code is a single space, so that row reads " :XML TWO" instead
                // of starting with ":".
                Assert.Equal(new[] { "0:XML ONE", " :XML TWO" }, FontRows(form));
                Assert.Equal("ABC", Item(form, "ZModeHI").Text);
                // Every view of the initial value file shows its name.
                foreach (string view in new[] { "ZModeInitialValue", "ZModeFontTable", "ZModeDriveMapping", "ZModeResponseCommand" })
                {
                    Assert.Equal(path, form.AppConfig.GetViewDataByName(view).GetItemDataByTitle("Filename").ItemControl.Text);
                }

                // A file that cannot be read as such XML is refused with a message.
                string bad = Temp("initial-bad.xml");
                // The file is cut off after <InitialValues>, so it cannot be read as the expected
                // XML.
                File.WriteAllText(bad, "<Z-Mode_InitialValueAndTable><InitialValues>");
                Ui.WithDialogs(() => Click(form, "ZModeDefaultImport"), FileDialog(bad), f => Ui.Click(f, "OK"));
                Assert.Equal("", form.AppConfig.GetViewDataByName("ZModeInitialValue").GetItemDataByTitle("Filename").ItemControl.Text);
                // What the refused file left on screen is not the kept state: closing asks.
                Ui.WithDialogs(() => form.Close(), f => Ui.Click(f, "No"));
            });
        }

        [Fact]
        public void AViewIsResetToItsDefaultsAfterConfirmation()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "ZModeDriveMapping");
                ComboBox drive = (ComboBox)Item(form, "ZModeDriveB");
                // Index 1 shows RAM, as the No branch below checks.
                drive.SelectedIndex = 1;
                ((ComboBox)Item(form, "ZModeDriveA")).SelectedIndex = 2;
                ((NumericUpDown)Item(form, "BARCODEHeight")).Value = 99;

                // "No" keeps the values.
                Ui.WithDialogs(() => Click(form, "ZModeDriveInitial"), f => Ui.Click(f, "No"));
                // Answering No leaves every value as set.
                Assert.Equal("RAM", drive.Text);
                Ui.WithDialogs(() => Click(form, "ZModeDriveInitial"), f => Ui.Click(f, "Yes"));
                Assert.Equal("Flash ROM", drive.Text);
                Assert.Equal("Flash ROM", Item(form, "ZModeDriveA").Text);
                // Only that view is reset.
                Assert.Equal(99m, ((NumericUpDown)Item(form, "BARCODEHeight")).Value);
                Tool.ShowView(form, "ZModeInitialValue");
                Ui.WithDialogs(() => Click(form, "ZModeDefaultInitial"), f => Ui.Click(f, "Yes"));
                Assert.Equal(10m, ((NumericUpDown)Item(form, "BARCODEHeight")).Value);
                form.Close();
            });
        }
    
        /// <summary>Whether a row of the font table has this name (the text form pads names to 22).</summary>
        static bool HasFont(Form1 form, string name)
        {
            // Compares the trimmed text after the first ':', so padding in names from the text
            // form does not matter.
            return FontRows(form).Any(x => x.Substring(x.IndexOf(':') + 1).Trim() == name);
        }

        /// <summary>Adds a font row with this name to the font table.</summary>
        static void AddFont(Form1 form, string name)
        {
            // Switches to the font table view first so Add and Register act on it, whichever view
            // was shown before.
            Tool.ShowView(form, "ZModeFontTable");
            Click(form, "ZModeFontAdd");
            Item(form, "ZFontName").Text = name;
            Click(form, "ZModeFontRegist");
        }

        [Fact]
        public void ZModeDownloadSendsItsRowsWithTheModeSwitchedOffThenOn()
        {
            string program = Temp("zmain.bas");
            // A program the encoder accepts; a FOR loop later replaces it to make the encoder
            // refuse it.
            File.WriteAllText(program, "10 PRINT 1\r\n20 GOTO 10\r\n");
            string system = Temp("zsystem.txt");
            // A system parameter line in the same form the export writes: unit, width, length,
            // media.
            File.WriteAllText(system, "0,104.0,76.2,0");
            string initial = Temp("zinitial.txt");
            File.WriteAllText(initial, "^ZD,10\r\n");
            string plain = Temp("plain.prn");
            File.WriteAllText(plain, "PLAIN DATA");
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    ViewData view = form.AppConfig.GetViewDataByName("DownloadZMode");
                    Tool.ShowView(form, "DownloadZMode");
                    DataGridView grid = (DataGridView)view.GetItemDataByTitle("ZModeBasicFileList").ItemControl;
                    // Rows: 0-1 programs, 2 system parameters, 3 initial values, 4 D mode, 5 Z on/off, 6 send file.
                    Ui.WithDialogs(() => BasicTests.ClickCell(grid, 4, 0), FileDialog(program));
                    // Picking the program file sets column 2 of row 0 to "1".
                    Assert.Equal("1", grid[2, 0].Value.ToString());
                    // Column 1 gives the block: 5 here becomes "LDB;05,02" in the log, and the 6
                    // for row 3 becomes "LDB;06,02".
                    grid[1, 2].Value = "5";
                    Ui.WithDialogs(() => BasicTests.ClickCell(grid, 4, 2), FileDialog(system));
                    grid[1, 3].Value = "6";
                    Ui.WithDialogs(() => BasicTests.ClickCell(grid, 4, 3), FileDialog(initial));
                    // Setting the Z on/off row to the ZModeOnSetting message is what adds ZON at
                    // the end of the log.
                    grid[3, 5].Value = form.AppConfig.GetDispMessage("ZModeOnSetting");
                    Ui.WithDialogs(() => BasicTests.ClickCell(grid, 4, 6), FileDialog(plain));
                    // After the send file is chosen the grid has 8 rows.
                    Assert.Equal(8, grid.Rows.Count);

                    List<string> lines = new List<string>();
                    Ui.WithDialogs(() => ClickButton(view, "StartBASICDownload"), Job.Yes(), Job.Finished(lines));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "ZModeDownloadTitle") }, lines);
                    // ZOF comes first and ZON last, with each file's LDB block before its LP name;
                    // the program goes to block 00 with 00 in place of 02.
                    Assert.Equal(new[] { "ZOF", "LDB;00,00", "LP;ZMAIN.BAS", "LDB;05,02", "LP;ZEBRAPRM.TXT", "LDB;06,02", "LP;ZDEFAULT.TXT", "ZON" },
                        printer.Printer.OperationLog);
                    Assert.True(printer.Printer.ZMode);
                    // The program is stored encoded, while the system and initial value files are
                    // stored byte for byte.
                    Assert.Equal(BasicTests.Encoded(program, true), printer.Printer.Files["ZMAIN.BAS"]);
                    Assert.Equal(File.ReadAllBytes(system), printer.Printer.Files["ZEBRAPRM.TXT"]);
                    Assert.Equal(File.ReadAllBytes(initial), printer.Printer.Files["ZDEFAULT.TXT"]);
                    // The stand-in keeps a connection's data once the tool has closed it.
                    for (int i = 0; i < 50 && printer.Printer.ReceivedData.Count == 0; i++) System.Threading.Thread.Sleep(100);
                    Assert.Equal(File.ReadAllBytes(plain), printer.Printer.ReceivedData.Single());

                    // A program the encoder refuses ends the printer's line with an error.
                    File.WriteAllText(program, "FOR I=1 TO 3\r\nPRINT I\r\n");
                    lines.Clear();
                    // The handler skips CommDlg forms and answers any other form with OK, here the
                    // encoder's error message.
                    Ui.WithDialogs(() => ClickButton(view, "StartBASICDownload"), Job.Yes(), f => f is CommDlg ? null : Ui.Click(f, "OK"), Job.Finished(lines));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + form.AppConfig.GetConnectionMessage("ZModeDownloadTitle", "CommErrorMessage") }, lines);
                    form.Close();
                }
            });
        }

        static void ClickButton(ViewData view, string title)
        {
            Button button = (Button)view.GetItemDataByTitle(title).ItemControl;
            // Calls the button's protected OnClick through reflection, raising Click without
            // PerformClick and without pumping afterward.
            typeof(Button).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>The start-block dialog of a parameter download: block, Z-mode start, Download.</summary>
        static Func<Form, Action> StartBlock(int block, bool startZMode)
        {
            return f =>
            {
                // Only the parameter download dialog is handled; other forms get null.
                if (!(f is BCP_Setting_Tool.ZMode.ZModeParamDownloadDlg)) return null;
                return () =>
                {
                    // Each lookup uses Single, so the dialog must hold exactly one NumericUpDown
                    // for the block and one CheckBox for Z-mode start.
                    Ui.All(f).OfType<NumericUpDown>().Single().Value = block;
                    Ui.All(f).OfType<CheckBox>().Single().Checked = startZMode;
                    // Presses the dialog's accept button by its text, or a button labelled
                    // Download if none is set.
                    Ui.Click(f, f.AcceptButton != null ? ((Button)f.AcceptButton).Text : "Download")();
                };
            };
        }

        [Fact]
        public void InitialValuesAreDownloadedToTheChosenBlockAndReadBack()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    AddFont(form, "SENT FONT");
                    Tool.ShowView(form, "ZModeInitialValue");
                    List<string> lines = new List<string>();
                    Ui.WithDialogs(() => Job.Click(form, "ZModeDefaultDownload"), StartBlock(9, false), Job.Finished(lines));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "ZModeSetDefaultParamTitle") }, lines);
                    // Without Z-mode start the log has no ZON, and the printer stays out of Z
                    // mode.
                    Assert.Equal(new[] { "ZOF", "LDB;09,02", "LP;ZDEFAULT.TXT" }, printer.Printer.OperationLog);
                    Assert.False(printer.Printer.ZMode);
                    Assert.Equal(9, printer.Printer.FileBlock["ZDEFAULT.TXT"]);
                    // The stored file is the text form of the initial values, with the font table
                    // under its heading and the added font in it.
                    string stored = Encoding.UTF8.GetString(printer.Printer.Files["ZDEFAULT.TXT"].ToArray());
                    Assert.Contains("Font Convert Table\r\n", stored);
                    Assert.Contains("SENT FONT", stored);

                    // Reset, then read the printer's copy back.
                    Tool.ShowView(form, "ZModeFontTable");
                    Ui.WithDialogs(() => Click(form, "ZModeFontInitial"), f => Ui.Click(f, "Yes"));
                    Assert.False(HasFont(form, "SENT FONT"));
                    Tool.ShowView(form, "ZModeInitialValue");
                    lines.Clear();
                    Ui.WithDialogs(() => Job.Click(form, "ZModeDefaultParameterGet"), Job.Finished(lines));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "ZModeGetDefaultParamTitle") }, lines);
                    // Reading back brings the downloaded font into the reset table, so its
                    // contents come from the printer's file.
                    Assert.True(HasFont(form, "SENT FONT"));
                    form.Close();
                }
            });
        }

        [Fact]
        public void ReadingInitialValuesFromAPrinterWithoutThemWarns()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Tool.ShowView(form, "ZModeInitialValue");
                    List<string> lines = new List<string>();
                    List<string> texts = new List<string>();
                    // The warning comes from the worker, before the dialog offers OK.
                    Ui.WithDialogs(() => Job.Click(form, "ZModeDefaultParameterGet"), BasicTests.MessageBox("OK", texts), Job.Finished(lines));
                    // The printer has no ZDEFAULT.TXT, so the worker shows this text and the font
                    // table keeps its four sample rows.
                    Assert.Equal(new[] { "ZDEFAULT.TXT NO FILE" }, texts);
                    Assert.Equal(new[] { "A:FONT A", "B:FONT B", "0:FONT 0", ":FONT C" }, FontRows(form));
                    form.Close();
                }
            });
        }

        [Fact]
        public void InitialValuesSurviveATextExportAndImport()
        {
            string path = Temp("initial-export.txt");
            // Deletes the file left by an earlier run so the export writes a new one.
            File.Delete(path);
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                AddFont(form, "ROUND TRIP");
                Tool.ShowView(form, "ZModeInitialValue");
                NumericUpDown height = (NumericUpDown)Item(form, "BARCODEHeight");
                height.Value = 25;
                Ui.WithDialogs(() => Click(form, "ZModeDefaultExport"), FileDialog(path));
                string text = File.ReadAllText(path);
                // The text starts with ^ZD followed by the barcode height of 25.
                Assert.StartsWith("^ZD,25,", text);
                Assert.Contains("Font Convert Table\r\n", text);
                Assert.Contains("Font Change Table\r\n", text);
                Assert.Equal(path, form.AppConfig.GetViewDataByName("ZModeFontTable").GetItemDataByTitle("Filename").ItemControl.Text);

                Tool.ShowView(form, "ZModeFontTable");
                Ui.WithDialogs(() => Click(form, "ZModeFontInitial"), f => Ui.Click(f, "Yes"));
                Assert.False(HasFont(form, "ROUND TRIP"));
                Tool.ShowView(form, "ZModeInitialValue");
                height.Value = 30;
                // The changed value is offered for saving first; "No" goes on to the import.
                Ui.WithDialogs(() => Click(form, "ZModeDefaultImport"), f => f is Form1 ? null : Ui.Click(f, "No"), FileDialog(path));
                Assert.True(HasFont(form, "ROUND TRIP"));
                // The import brings back 25 in place of the unsaved 30.
                Assert.Equal(25m, height.Value);

                // An exported table of more than ten fonts holds placeholder rows after the tenth.
                // A second export writes them once, so the eleventh font keeps its place.
                string[] tables = { "Font Convert Table\r\n", "Font Change Table\r\n" };
                // Splitting on both headings gives the text before the convert table, the convert
                // rows, and everything after the change heading.
                string[] parts = text.Split(tables, StringSplitOptions.None);
                // Builds FONT 0 to FONT 10 with seven placeholder rows in front of FONT 10, that
                // is after the tenth font.
                string fonts = string.Concat(Enumerable.Range(0, 11).Select(i => (i == 10 ? string.Concat(Enumerable.Repeat(
                    "                      ,M,00005,00009,ZA,B,00005,00007,00002,0000,0000,000,000,+00000,+00000,0\r\n", 7)) : "")
                    + "FONT " + i + ",P,00000,00000,A,B,00100,00100,00000,0800,0200,100,100,+00000,+00000,0\r\n"));
                // The change table after its heading is kept unchanged from the export.
                File.WriteAllText(path, parts[0] + "Font Convert Table\r\n" + fonts + "Font Change Table\r\n" + parts[2]);
                Ui.WithDialogs(() => Click(form, "ZModeDefaultImport"), FileDialog(path));
                Assert.Contains("A:FONT 10", FontRows(form));
                string again = Temp("initial-export-again.txt");
                File.Delete(again);
                Ui.WithDialogs(() => Click(form, "ZModeDefaultExport"), FileDialog(again));
                string[] rows = File.ReadAllText(again).Split(tables, StringSplitOptions.None)[1]
                    .Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                // 11 fonts plus 7 placeholders make 18 rows, and FONT 10 stays last at index 17
                // (10 + 7) instead of the placeholders being written twice.
                Assert.Equal(18, rows.Length);
                Assert.StartsWith("FONT 10 ", rows[17]);
                form.Close();
            });
        }

        static void SetSystemParameters(Form1 form, decimal width, decimal length, int media)
        {
            ((NumericUpDown)Item(form, "ZPrintWidth")).Value = width;
            ((NumericUpDown)Item(form, "ZLabelLength")).Value = length;
            ((ComboBox)Item(form, "ZMediaType")).SelectedIndex = media;
        }

        static string SystemParameters(Form1 form)
        {
            // Joins the shown texts, so the media type reads as its name, such as Gap, rather than
            // its index.
            return Item(form, "ZPrintWidth").Text + "," + Item(form, "ZLabelLength").Text + "," + Item(form, "ZMediaType").Text;
        }

        [Fact]
        public void SystemParametersSurviveATextExportResetAndImport()
        {
            string path = Temp("system-export.txt");
            File.Delete(path);
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "ZModeSystemParameter");
                SetSystemParameters(form, 80.5m, 50.0m, 2);
                Ui.WithDialogs(() => Click(form, "ZModeParamExport"), FileDialog(path));
                // The leading 0 is the mm unit, and media index 2 is written as 2; the import
                // shows it as Mark.
                Assert.Equal("0,80.5,50.0,2", File.ReadAllText(path));
                Assert.Equal(path, form.AppConfig.GetViewDataByName("ZModeSystemParameter").GetItemDataByTitle("Filename").ItemControl.Text);

                Ui.WithDialogs(() => Click(form, "ZModeParamInitial"), f => Ui.Click(f, "Yes"));
                Assert.Equal("104.0,76.2,Gap", SystemParameters(form));
                // The reset clears the file name as well as the values.
                Assert.Equal("", form.AppConfig.GetViewDataByName("ZModeSystemParameter").GetItemDataByTitle("Filename").ItemControl.Text);
                Ui.WithDialogs(() => Click(form, "ZModeParamImport"), FileDialog(path));
                Assert.Equal("80.5,50.0,Mark", SystemParameters(form));
                form.Close();
            });
        }

        [Fact]
        public void SystemParametersAreImportedFromAnXmlFile()
        {
            // The items are taken in the order of the command's parameters; names become codes.
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Z-Mode_SystemParameter><header><title>Z</title></header>"
                + "<item name=\"UnitType\">mm</item><item name=\"ZPrintWidth\">90.5</item>"
                + "<item name=\"ZLabelLength\">40.0</item><item name=\"ZMediaType\">Continuous</item></Z-Mode_SystemParameter>";
            string path = Temp("system.xml");
            File.WriteAllText(path, xml);
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "ZModeSystemParameter");
                Ui.WithDialogs(() => Click(form, "ZModeParamImport"), FileDialog(path));
                Assert.Equal("90.5,40.0,Continuous", SystemParameters(form));
                Assert.Equal(path, form.AppConfig.GetViewDataByName("ZModeSystemParameter").GetItemDataByTitle("Filename").ItemControl.Text);
                form.Close();
            });
        }

        [Fact]
        public void SystemParametersAreDownloadedToTheChosenBlockAndReadBack()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Tool.ShowView(form, "ZModeSystemParameter");
                    SetSystemParameters(form, 60.0m, 30.5m, 1);
                    // A width typed in inch is sent in mm.
                    ((ComboBox)Item(form, "UnitType")).SelectedIndex = 1;
                    ((NumericUpDown)form.AppConfig.GetItemDataByTitle("ZPrintWidth").UnitControl.InchControl).Value = 2.5m;
                    List<string> lines = new List<string>();
                    Ui.WithDialogs(() => Job.Click(form, "ZModeParamDownload"), StartBlock(5, true), Job.Finished(lines));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "ZModeSetSystemParamTitle") }, lines);
                    Assert.Equal(new[] { "ZOF", "LDB;05,02", "LP;ZEBRAPRM.TXT", "ZON" }, printer.Printer.OperationLog);
                    Assert.Equal(5, printer.Printer.FileBlock["ZEBRAPRM.TXT"]);
                    // 2.5 inch is sent as 63.5 mm (2.5 × 25.4), after the leading 1 for the inch
                    // unit, and media index 1 is sent as 1.
                    Assert.Equal("1,63.5,30.5,1", Encoding.UTF8.GetString(printer.Printer.Files["ZEBRAPRM.TXT"].ToArray()));

                    Ui.WithDialogs(() => Click(form, "ZModeParamInitial"), f => Ui.Click(f, "Yes"));
                    Assert.Equal("104.0,76.2,Gap", SystemParameters(form));
                    lines.Clear();
                    Ui.WithDialogs(() => Job.Click(form, "ZModeParameterGet"), Job.Finished(lines));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "ZModeGetSystemParamTitle") }, lines);
                    // Reading back restores the inch unit and shows the width as 2.5 inch again,
                    // while the mm text is 63.5.
                    Assert.Equal("inch", Item(form, "UnitType").Text);
                    Assert.Equal(2.5m, ((NumericUpDown)form.AppConfig.GetItemDataByTitle("ZPrintWidth").UnitControl.InchControl).Value);
                    Assert.Equal("63.5,30.5,Continuous", SystemParameters(form));
                    form.Close();
                }
            });
        }
    }
}
