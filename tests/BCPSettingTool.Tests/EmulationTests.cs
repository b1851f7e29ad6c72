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
    /// Emulation parameters (S, D, E, I modes): their files, the transfers to the printer stand-in
    /// and emulation on/off.
    /// </summary>
    public class EmulationTests
    {
        /// <summary>
        /// All tests share this one folder and its fixed file names, so TempFile deletes any
        /// leftover file before a test relies on it.
        /// </summary>
        static readonly string Work = Path.Combine(Path.GetTempPath(), "emulation-tests");

        /// <summary>
        /// Returns a path in Work. With lines, it writes them joined by CRLF plus a final CRLF, so
        /// File.ReadAllLines gives back exactly the lines passed in. With no lines, the file is
        /// left absent, so an export target starts missing. For example, ("a.txt", "E_SPEED", "H")
        /// writes "E_SPEED\r\nH\r\n".
        /// </summary>
        static string TempFile(string name, params string[] lines)
        {
            // The folder must exist before File.Delete, which throws for a missing directory but
            // not for a missing file.
            Directory.CreateDirectory(Work);
            string path = Path.Combine(Work, name);
            File.Delete(path);
            if (lines.Length > 0) File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n");
            return path;
        }

        /// <summary>
        /// Items are found by their title in the form's AppConfig; every read or write of a screen
        /// value in these tests goes through the control returned here.
        /// </summary>
        static Control ItemControl(Form1 form, string title) { return form.AppConfig.GetItemDataByTitle(title).ItemControl; }
        /// <summary>
        /// Button.PerformClick does nothing unless the button can be selected, which is why each
        /// test shows the view that holds the item before pressing it.
        /// </summary>
        static void Press(Form1 form, string title) { ((Button)ItemControl(form, title)).PerformClick(); }

        /// <summary>Answers a file dialog with that path.</summary>
        static Func<Form, Action> FileDialog(string path)
        {
            // The answerer claims a form only when it finds both a file name box and an Open or
            // Save button; otherwise it returns null, so message boxes and other dialogs are not
            // mistaken for the file dialog.
            return f =>
            {
                // The exact type check skips controls derived from ComboBox, and the DropDown
                // style picks the editable name box over the drop-down lists of the same dialog.
                ComboBox name = Ui.All(f).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                // Open is tried before Save, so one answerer serves both import and export
                // dialogs.
                Action ok = Ui.Click(f, "Open") ?? Ui.Click(f, "Save");
                if (name == null || ok == null) return null;
                return () => { name.Text = path; ok(); };
            };
        }

        /// <summary>
        /// Passes on Ui.Click's result, which can be null when the form has no such button, as the
        /// check in FileDialog shows.
        /// </summary>
        static Func<Form, Action> Answer(string button) { return f => Ui.Click(f, button); }

        /// <summary>
        /// Each section is written as a tag, the section's character count and its text. For
        /// example, SFrame("SP:4\r\n", "DK:20\r\n") gives "CA,6,SP:4\r\n,SB,7,DK:20\r\n", which is
        /// 24 characters, before PAFrame wraps it.
        /// </summary>
        static string SFrame(string ca, string sb)
        {
            return PAFrame("CA," + ca.Length + "," + ca + ",SB," + sb.Length + "," + sb);
        }

        /// <summary>
        /// The body length is counted in characters, so the 24-character body above becomes a
        /// leading 0x12 character, then "PA,24," and then the body; this equals the byte count only
        /// while the text is single-byte.
        /// </summary>
        static string PAFrame(string body) { return (char)0x12 + "PA," + body.Length + "," + body; }

        // ---- jobs: files of each mode ------------------------------------------------------

        [Fact]
        public void EModeFileIsImportedChangedAndExported()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "EModeInitialValue");
                // Five name and value pairs, one for each row the E format lists, including
                // E_VERSION, which has no control on the screen.
                string input = TempFile("e-in.txt", "E_SPEED", "H", "E_DARKNESS", "20", "E_LENGTH", "500", "E_NAME", "SHOP", "E_VERSION", "1.0");
                Ui.WithDialogs(() => Press(form, "EModeImport"), FileDialog(input));
                Assert.Equal("High", ItemControl(form, "EModeSpeed").Text);
                Assert.Equal(20m, ((NumericUpDown)ItemControl(form, "EModeDarkness")).Value);
                // E_LENGTH 500 is kept in tenths of a millimetre and shown as 50.0 mm.
                Assert.Equal(50.0m, ((NumericUpDown)ItemControl(form, "EModeLabelLength")).Value);
                Assert.Equal("SHOP", ItemControl(form, "EModeName").Text);
                Assert.Equal(input, ItemControl(form, "EModeFilename1").Text);

                ((NumericUpDown)ItemControl(form, "EModeDarkness")).Value = 25;
                string output = TempFile("e-out.txt");
                Ui.WithDialogs(() => Press(form, "EModeExport"), FileDialog(output));
                // Only the darkness changed, so the other rows come back exactly as imported,
                // including E_VERSION, whose value was kept from the file.
                Assert.Equal(new[] { "E_SPEED", "H", "E_DARKNESS", "25", "E_LENGTH", "500", "E_NAME", "SHOP", "E_VERSION", "1.0" }, File.ReadAllLines(output));
                // A successful export also makes the file name box show the file just written.
                Assert.Equal(output, ItemControl(form, "EModeFilename1").Text);

                // The reset asks for confirmation first; "Yes" puts the initial values back and
                // clears the file name.
                Ui.WithDialogs(() => Press(form, "EModeInitial"), Answer("Yes"));
                Assert.Equal("Low", ItemControl(form, "EModeSpeed").Text);
                Assert.Equal("", ItemControl(form, "EModeFilename1").Text);

                // A file row whose item no view holds refuses the file.
                form.AppConfig.EModeFileFormat.FormatData.First(x => x.ItemName == "E_NAME").Title = "NoSuchItem";
                // The same file imported cleanly above, so this refusal comes only from the
                // renamed Title in the running form's format.
                Ui.WithDialogs(() => Press(form, "EModeImport"), Answer("No"), FileDialog(input));
                Assert.Equal("", ItemControl(form, "EModeFilename1").Text);

                // E_VERSION ("No Setting") keeps the imported value, which the screen does not hold,
                // so closing asks whether to save.
                Ui.WithDialogs(() => form.Close(), Answer("No"));
            });
        }

        [Fact]
        public void IModeFileIsImportedChangedExportedAndReset()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "IModeInitialValue");
                // Three pairs with the I-specific host row; "M" is expected to show as "Middle".
                string input = TempFile("i-in.txt", "I_SPEED", "M", "I_DARKNESS", "5", "I_HOST", "host-a");
                Ui.WithDialogs(() => Press(form, "IModeImport"), FileDialog(input));
                Assert.Equal("Middle", ItemControl(form, "IModeSpeed").Text);
                Assert.Equal(5m, ((NumericUpDown)ItemControl(form, "IModeDarkness")).Value);
                Assert.Equal("host-a", ItemControl(form, "IModeHost").Text);

                ItemControl(form, "IModeHost").Text = "host-b";
                string output = TempFile("i-out.txt");
                Ui.WithDialogs(() => Press(form, "IModeExport"), FileDialog(output));
                // The edited host text goes out as typed, and the unchanged rows keep their
                // imported values.
                Assert.Equal(new[] { "I_SPEED", "M", "I_DARKNESS", "5", "I_HOST", "host-b" }, File.ReadAllLines(output));

                Ui.WithDialogs(() => Press(form, "IModeInitial"), Answer("Yes"));
                Assert.Equal("Low", ItemControl(form, "IModeSpeed").Text);
                Assert.Equal("", ItemControl(form, "IModeHost").Text);
                Assert.Equal("", ItemControl(form, "IModeFilename1").Text);
                // No answerer is given: after the reset, closing is expected to raise no save
                // prompt.
                form.Close();
            });
        }

        [Fact]
        public void DModeFileIsImportedChangedExportedAndReset()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "DModeInitialValue");
                // D_OPTION holds two comma-separated flags; as the next asserts show, the first
                // drives the cutter and the second the peeler, so "1,0" means cutter On and peeler
                // Off.
                string input = TempFile("d-in.txt", "D_SPEED", "M", "D_DARKNESS", "12", "D_OPTION", "1,0");
                Ui.WithDialogs(() => Press(form, "DModeImport"), FileDialog(input));
                Assert.Equal("Middle", ItemControl(form, "DModeSpeed").Text);
                Assert.Equal(12m, ((NumericUpDown)ItemControl(form, "DModeDarkness")).Value);
                Assert.Equal("On", ItemControl(form, "DModeCutter").Text);
                Assert.Equal("Off", ItemControl(form, "DModePeeler").Text);
                Assert.Equal(input, ItemControl(form, "DModeFilename1").Text);

                ((ComboBox)ItemControl(form, "DModePeeler")).SelectedIndex = 1;
                string output = TempFile("d-out.txt");
                Ui.WithDialogs(() => Press(form, "DModeExport"), FileDialog(output));
                // Setting the peeler to index 1 turns the second flag from 0 to 1, so "1,0" is
                // exported as "1,1".
                Assert.Equal(new[] { "D_SPEED", "M", "D_DARKNESS", "12", "D_OPTION", "1,1" }, File.ReadAllLines(output));

                Ui.WithDialogs(() => Press(form, "DModeInitial"), Answer("Yes"));
                Assert.Equal("Low", ItemControl(form, "DModeSpeed").Text);
                Assert.Equal("Off", ItemControl(form, "DModeCutter").Text);
                Assert.Equal("", ItemControl(form, "DModeFilename1").Text);

                // A file row whose item no view holds refuses the file.
                form.AppConfig.DModeFileFormat.FormatData.First(x => x.ItemName == "D_DARKNESS").Title = "NoSuchItem";
                // As in the E test, the renamed D_DARKNESS row alone makes the unchanged input
                // file fail.
                Ui.WithDialogs(() => Press(form, "DModeImport"), Answer("No"), FileDialog(input));
                Assert.Equal("", ItemControl(form, "DModeFilename1").Text);
                Ui.WithDialogs(() => form.Close(), Answer("No"));
            });
        }

        [Fact]
        public void SModeFileIsImportedChangedExportedAndReset()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "SModeInitialValue");
                string input = TempFile("s-in.txt");
                // The frame is written in Shift_JIS and read back in the same encoding at export,
                // so both sides agree on the characters.
                File.WriteAllText(input, SFrame("SP:4\r\nCS:42\r\n", "SL:600\r\nDK:20\r\n"), Encoding.GetEncoding("Shift_JIS"));
                Ui.WithDialogs(() => Press(form, "SModeImport"), FileDialog(input));
                Assert.Equal("4 ips", ItemControl(form, "SModeSpeed").Text);
                Assert.Equal("UK", ItemControl(form, "SModeCharSet").Text);     // 0x42 - 10 = 56
                // SL:600 from the frame shows as 10 on the sleep control.
                Assert.Equal(10m, ((NumericUpDown)ItemControl(form, "SModeSleep")).Value);
                Assert.Equal(20m, ((NumericUpDown)ItemControl(form, "SModeDarkness")).Value);
                Assert.Equal(input, ItemControl(form, "SModeFilename1").Text);

                ((NumericUpDown)ItemControl(form, "SModeDarkness")).Value = 21;
                string output = TempFile("s-out.txt");
                Ui.WithDialogs(() => Press(form, "SModeExport"), FileDialog(output));
                // The whole export is compared as one string, so both the section lengths and the
                // PA length must be recomputed for the changed DK value.
                Assert.Equal(SFrame("SP:4\r\nCS:42\r\n", "SL:600\r\nDK:21\r\n"), File.ReadAllText(output, Encoding.GetEncoding("Shift_JIS")));

                Ui.WithDialogs(() => Press(form, "SModeInitial"), Answer("Yes"));
                // After the reset, speed and darkness return to the initial values, 2 ips and 15.
                Assert.Equal("2 ips", ItemControl(form, "SModeSpeed").Text);
                Assert.Equal(15m, ((NumericUpDown)ItemControl(form, "SModeDarkness")).Value);
                form.Close();
            });
        }

        [Fact]
        public void AFileOfAnotherModeIsRefusedAndTheScreenKept()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "EModeInitialValue");
                ((NumericUpDown)ItemControl(form, "EModeDarkness")).Value = 3;
                string other = TempFile("i-file.txt", "I_SPEED", "H", "I_DARKNESS", "30", "I_HOST", "x");
                // The changed screen is offered for saving first ("No": go on without saving).
                Ui.WithDialogs(() => Press(form, "EModeImport"), Answer("No"), FileDialog(other));
                // The screen keeps the locally set 3, speed stays at Low and no file name is
                // recorded.
                Assert.Equal(3m, ((NumericUpDown)ItemControl(form, "EModeDarkness")).Value);
                Assert.Equal("Low", ItemControl(form, "EModeSpeed").Text);
                Assert.Equal("", ItemControl(form, "EModeFilename1").Text);
                // The darkness is still changed from the initial value, so closing offers to save
                // and "No" declines.
                Ui.WithDialogs(() => form.Close(), Answer("No"));
            });
        }

        // ---- rules of the file formats -------------------------------------------------------

        [Fact]
        public void NameValueFilesNeedPairsAndIgnoreNamesTheFormatLacks()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "EModeInitialValue");
                // Three lines leave a name without a value, so the file is refused and nothing on
                // the screen changes.
                string odd = TempFile("e-odd.txt", "E_SPEED", "H", "E_DARKNESS");
                Ui.WithDialogs(() => Press(form, "EModeImport"), FileDialog(odd));
                Assert.Equal("Low", ItemControl(form, "EModeSpeed").Text);
                Assert.Equal("", ItemControl(form, "EModeFilename1").Text);

                // E_COLOUR is not in the format and is skipped, and the file lacks E_LENGTH,
                // E_NAME and E_VERSION, yet it is accepted.
                string extra = TempFile("e-extra.txt", "E_SPEED", "M", "E_DARKNESS", "7", "E_COLOUR", "red");
                Ui.WithDialogs(() => Press(form, "EModeImport"), FileDialog(extra));
                Assert.Equal("Middle", ItemControl(form, "EModeSpeed").Text);
                Assert.Equal(7m, ((NumericUpDown)ItemControl(form, "EModeDarkness")).Value);
                // The accepted file's path is recorded even though some of its names were skipped.
                Assert.Equal(extra, ItemControl(form, "EModeFilename1").Text);
                Ui.WithDialogs(() => form.Close(), Answer("No"));
            });
        }

        [Fact]
        public void LabelLengthIsShownInTheChosenUnitAndKeptInTenthsOfAMillimetre()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "EModeInitialValue");
                string input = TempFile("e-unit.txt", "E_SPEED", "L", "E_DARKNESS", "10", "E_LENGTH", "500", "E_NAME", "A", "E_VERSION", "2");
                Ui.WithDialogs(() => Press(form, "EModeImport"), FileDialog(input));
                ((ComboBox)ItemControl(form, "E-MODE_UnitType")).SelectedIndex = 1;     // inch
                // The inch value has a control of its own, shown in place of the mm one.
                Assert.Equal(1.97m, ((NumericUpDown)form.AppConfig.GetItemDataByTitle("EModeLabelLength").UnitControl.InchControl).Value);

                string output = TempFile("e-unit-out.txt");
                Ui.WithDialogs(() => Press(form, "EModeExport"), FileDialog(output));
                // The unit choice affects only the display: 500 tenths is 50.0 mm, and 50.0 / 25.4
                // ≈ 1.9685, which shows as 1.97 inch, while the export still writes 500.
                Assert.Equal(new[] { "E_SPEED", "L", "E_DARKNESS", "10", "E_LENGTH", "500", "E_NAME", "A", "E_VERSION", "2" }, File.ReadAllLines(output));
                Ui.WithDialogs(() => form.Close(), Answer("No"));
            });
        }

        [Fact]
        public void SModeFramesWithAWrongLengthAreRefusedAndOneSectionIsEnough()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "SModeInitialValue");
                string input = TempFile("s-bad.txt");
                // The CRLF appended after the frame makes the file longer than the PA length
                // states, so the import is refused, speed stays at "2 ips" and no file name is
                // recorded.
                File.WriteAllText(input, SFrame("SP:4\r\n", "DK:20\r\n") + "\r\n");
                Ui.WithDialogs(() => Press(form, "SModeImport"), FileDialog(input));
                Assert.Equal("2 ips", ItemControl(form, "SModeSpeed").Text);
                Assert.Equal("", ItemControl(form, "SModeFilename1").Text);

                // An export leaves out a section without lines.
                File.WriteAllText(input, PAFrame("CA,6,SP:4\r\n"));
                // The body "CA,6,SP:4\r\n" is 11 characters, so the frame starts "PA,11,", and a
                // file with only the CA section is accepted.
                Ui.WithDialogs(() => Press(form, "SModeImport"), FileDialog(input));
                Assert.Equal("4 ips", ItemControl(form, "SModeSpeed").Text);
                Assert.Equal(input, ItemControl(form, "SModeFilename1").Text);
                Ui.WithDialogs(() => form.Close(), Answer("No"));
            });
        }

        // ---- jobs: transfers to the printer stand-in, emulation on/off ----------------------

        /// <summary>The emulation start dialog (auto-switching models) or the Yes/No/Cancel box.</summary>
        static Func<Form, Action> Start(string choice)
        {
            // A CommDlg is passed over with null so that it stays for Job.Finished, which Transfer
            // lists next to gather the dialog's lines; any other form gets the chosen button
            // clicked.
            return f => f is CommDlg ? null : Ui.Click(f, choice);
        }

        /// <summary>Clicks the button, answers how the emulation starts, returns the dialog's lines.</summary>
        static List<string> Transfer(Form1 form, string title, string choice)
        {
            List<string> lines = new List<string>();
            // The answerers are given in this order: the mode question first, then the job's
            // dialog that fills lines.
            Ui.WithDialogs(() => Job.Click(form, title), Start(choice), Job.Finished(lines));
            Ui.Pump();
            return lines;
        }

        static string FileText(StandIn printer, string name)
        {
            return Encoding.UTF8.GetString(printer.Printer.Files[name].ToArray());
        }

        [Fact]
        public void SModeParametersAreSentStartedAndReadBack()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Tool.ShowView(form, "SModeInitialValue");
                    ((NumericUpDown)ItemControl(form, "SModeDarkness")).Value = 22;
                    List<string> lines = Transfer(form, "SModeDownload", "Start in S mode");
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "SModeSetParamTitle") }, lines);
                    // The sent file uses the same framed format as an S export, holding the
                    // initial values plus the darkness of 22 set above.
                    Assert.Equal(SFrame("SP:2\r\nCS:41\r\n", "SL:300\r\nDK:22\r\n"), FileText(printer, "SPARAM.TXT"));
                    Assert.Equal(2, printer.Printer.Emulation);

                    ((NumericUpDown)ItemControl(form, "SModeDarkness")).Value = 1;
                    Transfer(form, "SModeParameterGet", "Do not start");
                    // The local value of 1 is replaced by the 22 stored on the printer.
                    Assert.Equal(22m, ((NumericUpDown)ItemControl(form, "SModeDarkness")).Value);
                    // The Get with "Do not start" leaves the emulation at -1, the same value
                    // EmulationIsSwitchedOff checks after switching off, and the printer is out of
                    // setting mode.
                    Assert.Equal(-1, printer.Printer.Emulation);
                    Assert.False(printer.Printer.InSettingMode);
                    Ui.WithDialogs(() => form.Close(), Answer("No"));
                }
            });
        }

        [Fact]
        public void DModeParametersAreSentWithoutStartAndReadBack()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Tool.ShowView(form, "DModeInitialValue");
                    ((ComboBox)ItemControl(form, "DModeSpeed")).SelectedIndex = 2;
                    ((ComboBox)ItemControl(form, "DModeCutter")).SelectedIndex = 1;
                    Transfer(form, "DModeDownloadNew", "Do not start");
                    // Speed index 2 is sent as "H", and cutter index 1 becomes the first flag of
                    // D_OPTION; the darkness keeps its initial 10.
                    Assert.Equal("D_SPEED\r\nH\r\nD_DARKNESS\r\n10\r\nD_OPTION\r\n1,0\r\n", FileText(printer, "DPARAM.TXT"));
                    Assert.Equal(-1, printer.Printer.Emulation);

                    Ui.WithDialogs(() => Press(form, "DModeInitial"), Answer("Yes"));
                    // The reset changed the screen, and the Get restores High and On from the
                    // DPARAM.TXT file sent above.
                    Transfer(form, "DModeParameterGetNew", "Do not start");
                    Assert.Equal("High", ItemControl(form, "DModeSpeed").Text);
                    Assert.Equal("On", ItemControl(form, "DModeCutter").Text);
                    form.Close();
                }
            });
        }

        [Fact]
        public void EModeParametersAreSentInAutoModeAndReadBack()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Tool.ShowView(form, "EModeInitialValue");
                    ItemControl(form, "EModeName").Text = "LINE 2";
                    Transfer(form, "EModeDownloadNew", "Start in auto mode 1");
                    // E_LENGTH 762 is the initial value in tenths of a millimetre, and E_VERSION,
                    // which has no screen value, is sent as an empty line.
                    Assert.Equal("E_SPEED\r\nL\r\nE_DARKNESS\r\n10\r\nE_LENGTH\r\n762\r\nE_NAME\r\nLINE 2\r\nE_VERSION\r\n\r\n", FileText(printer, "EPARAM.TXT"));
                    Assert.Equal(8, printer.Printer.Emulation);
                    // Starting in an auto mode adds "EA;" to the operation log, as the switch-on
                    // test shows for Auto 2.
                    Assert.Contains("EA;", printer.Printer.OperationLog);

                    ItemControl(form, "EModeName").Text = "";
                    ((ComboBox)ItemControl(form, "E-MODE_UnitType")).SelectedIndex = 1;     // inch
                    Transfer(form, "EModeParameterGetNew", "Start in auto mode 2");
                    Assert.Equal("LINE 2", ItemControl(form, "EModeName").Text);
                    // The Get refreshes the view while the main form is disabled; the inch box is usable after.
                    Assert.True(form.AppConfig.GetItemDataByTitle("EModeLabelLength").UnitControl.InchControl.Enabled);
                    // Auto mode 2 gives 9 here, the same value the switch-on test gets for Auto 2.
                    Assert.Equal(9, printer.Printer.Emulation);
                    // What was read back is the kept state: closing asks nothing.
                    form.Close();
                }
            });
        }

        [Fact]
        public void IModeParametersAreReadAsNoFileThenSentAndReadBack()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Tool.ShowView(form, "IModeInitialValue");
                    // Nothing stored yet: the printer says so and the screen stays.
                    List<string> lines = new List<string>();
                    // The extra OK answerer handles the message that reports no stored file, and
                    // the host box stays as it was.
                    Ui.WithDialogs(() => Job.Click(form, "IModeParameterGetNew"), Start("Do not start"), f => f is CommDlg ? null : Ui.Click(f, "OK"), Job.Finished(lines));
                    ItemControl(form, "IModeHost").Text = "host-1";
                    Transfer(form, "IModeDownloadNew", "Start in I mode");
                    Assert.Equal("I_SPEED\r\nL\r\nI_DARKNESS\r\n10\r\nI_HOST\r\nhost-1\r\n", FileText(printer, "IPARAM.TXT"));
                    Assert.Equal(5, printer.Printer.Emulation);

                    ItemControl(form, "IModeHost").Text = "";
                    Transfer(form, "IModeParameterGetNew", "Do not start");
                    // The host cleared above comes back as host-1 from the file just sent.
                    Assert.Equal("host-1", ItemControl(form, "IModeHost").Text);
                    // What was read back is the kept state: closing asks nothing.
                    form.Close();
                }
            });
        }

        [Fact]
        public void ZModeInitialValuesAreSentAndReadBackInTheNewStyle()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    // Without auto switching the start is asked with Yes / No / Cancel.
                    form.AppConfig.Option.EmulationAuto = false;
                    Tool.ShowView(form, "ZModeInitialValue");
                    ((NumericUpDown)ItemControl(form, "CharGap")).Value = 7;
                    Transfer(form, "ZModeDefaultDownloadNew", "Yes");
                    // Only the stored name is checked for the Z file; its content is not compared.
                    Assert.Contains("ZDEFAULT.TXT", printer.Printer.Files.Keys);
                    Assert.Equal(0, printer.Printer.Emulation);

                    ((NumericUpDown)ItemControl(form, "CharGap")).Value = 0;
                    Transfer(form, "ZModeDefaultParameterGetNew", "No");
                    // The 0 set locally is replaced by the 7 sent before.
                    Assert.Equal(7m, ((NumericUpDown)ItemControl(form, "CharGap")).Value);
                    // What was read back is the kept state: closing asks nothing.
                    form.Close();
                }
            });
        }

        [Fact]
        public void EmulationIsSwitchedOnForTheChosenOneAndForAuto()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Tool.ShowView(form, "ToolSetting");
                    ((ComboBox)ItemControl(form, "EmulationType")).SelectedIndex = 3;     // E mode
                    // The false argument is passed through to Job.Run as given, and the returned
                    // lines are the job dialog's.
                    List<string> lines = Job.Run(form, "EmulationON", false);
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "EmulationOnTitle") }, lines);
                    Assert.Equal(4, printer.Printer.Emulation);
                    // A plain emulation switch is logged as exactly three entries between "SS" and
                    // "SE", with the number after "EM;".
                    Assert.Equal(new[] { "SS", "EM;4", "SE" }, printer.Printer.OperationLog);

                    ((ComboBox)ItemControl(form, "EmulationType")).SelectedIndex = 6;     // Auto 2
                    Job.Run(form, "EmulationON", false);
                    Assert.Equal(9, printer.Printer.Emulation);
                    // The first job's three entries are skipped; for Auto 2, "EA;" comes before
                    // "EM;9" inside the same SS/SE pair.
                    Assert.Equal(new[] { "SS", "EA;", "EM;9", "SE" }, printer.Printer.OperationLog.Skip(3));
                    Assert.False(printer.Printer.InSettingMode);
                    form.Close();
                }
            });
        }

        [Fact]
        public void EmulationIsSwitchedOff()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    // The emulation is set before the form starts, so switching off has a value to
                    // change.
                    printer.Printer.Emulation = 2;
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Tool.ShowView(form, "ToolSetting");
                    List<string> lines = Job.Run(form, "EmulationOFF", false);
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "EmulationOffTitle") }, lines);
                    // After switching off, the emulation reads -1.
                    Assert.Equal(-1, printer.Printer.Emulation);
                    form.Close();
                }
            });
        }
    }
}
