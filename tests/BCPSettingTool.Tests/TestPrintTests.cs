/*
 * Drives the test print view through its combo boxes and numeric boxes, then checks the print
 * command the view builds and what a printer object from StandIn receives when the job runs. Items
 * are found by title in the TestPrintSetting view, and a combo choice is made by the text shown in
 * its list. Commands splits a sent byte stream back into text commands, and PatternLines reads the
 * expected pattern lines beside the test binary. Each command is compared as a whole, so the size,
 * image, and issue parts are checked together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BCP_Setting_Tool;
using PrinterStandIn;
using Tests.Shared;
using Xunit;

namespace BCPSettingTool.Tests
{
    /// <summary>
    /// The test print view: the print command it builds from the chosen resolution's data and the
    /// items, and the job that sends it.
    /// </summary>
    public class TestPrintTests
    {
        /// <summary>
        /// Looks an item up only within the TestPrintSetting view, so a title used in another view
        /// cannot be picked up by mistake.
        /// </summary>
        static ItemData Item(Form1 form, string title)
        {
            return form.AppConfig.GetViewDataByName("TestPrintSetting").GetItemDataByTitle(title);
        }

        static void Choose(Form1 form, string title, string text)
        {
            ComboBox combo = (ComboBox)Item(form, title).ItemControl;
            combo.SelectedIndex = combo.Items.IndexOf(text);
            // IndexOf gives -1 when the text is not in the list; the assert stops the test there
            // instead of letting it go on with no selection.
            Assert.NotEqual(-1, combo.SelectedIndex);
        }

        static void Set(Form1 form, string title, decimal value)
        {
            ((NumericUpDown)Item(form, title).ItemControl).Value = value;
        }

        /// <summary>The commands of a sent byte stream, each framed by ESC ... LF NUL.</summary>
        static List<string> Commands(byte[] data)
        {
            // Splits the stream into framed commands. For the bytes 1B 43 0A 00 the loop starts at
            // i = 0, stops end at 2 where 0A 00 sits, adds "C" (the one byte between ESC and the
            // terminator), and moves i to 4, the length, so the loop ends.
            List<string> list = new List<string>();
            int i = 0;
            while (i < data.Length)
            {
                // Every command must start with ESC, so any stray byte between frames fails here
                // instead of being folded into the next command.
                Assert.Equal(0x1B, data[i]);
                int end = i + 1;
                while (!(data[end] == 0x0A && data[end + 1] == 0x00)) end++;
                list.Add(Encoding.ASCII.GetString(data, i + 1, end - i - 1));
                // Skips both terminator bytes, LF and NUL, so i lands on the next ESC.
                i = end + 2;
            }
            return list;
        }

        static string[] PatternLines(string file)
        {
            // Blank lines are dropped so the pattern file's lines can be compared element by
            // element with the parsed commands, which hold no empty entries.
            return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestPrint", file)).Where(l => l.Trim() != "").ToArray();
        }

        [Fact]
        public void TestPrintsOfTwoResolutionsAndIssueModesReachThePrinter()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    // The first job runs with the defaults: 203 dpi and an issue count of 1.
                    Assert.Contains("LAN|127.0.0.1|" + Job.End(form, "TestPrintTitle"), Job.Run(form, "StartTestPrint", false));

                    Choose(form, "PrintResolution", "300 dpi");
                    Choose(form, "IssueMode", "Direct thermal");
                    Set(form, "IssueCount", 3);
                    Assert.Contains("LAN|127.0.0.1|" + Job.End(form, "TestPrintTitle"), Job.Run(form, "StartTestPrint", false));

                    // Both jobs leave one printed label each, in the order they were sent; only
                    // the resolution, issue mode, and count changed between them.
                    List<Printer.PrintedLabel> labels = printer.Printer.PrintedLabels;
                    Assert.Equal(2, labels.Count);
                    Assert.Equal("0762,1040", labels[0].Size);
                    Assert.Equal(PatternLines("Slant203.txt"), labels[0].Image);
                    Assert.Equal(1, labels[0].Count);
                    Assert.Equal(new[] { "000", "0", "12", "3", "0", "0", "0", "1" }, labels[0].Issue);
                    Assert.Equal(PatternLines("Slant300.txt"), labels[1].Image);
                    // The IssueCount of 3 set before the second job shows up as that label's
                    // count.
                    Assert.Equal(3, labels[1].Count);
                    Assert.Equal(new[] { "000", "0", "13", "3", "0", "0", "0", "1" }, labels[1].Issue);
                    form.Close();
                    // Tool.Fresh is called again after Close, as the other tests call it before
                    // Tool.Start.
                    Tool.Fresh();
                }
            });
        }

        [Fact]
        public void TheCommandTakesTheResolutionsDataAndTheItems()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                ComboBox speed = (ComboBox)Item(form, "IssueSpeed").ItemControl;

                // 203 dpi at start: its speed list with its default, its pattern file.
                Assert.Equal(new[] { "2 ips", "3 ips", "6 ips" }, speed.Items.Cast<string>());
                Assert.Equal("3 ips", speed.Text);
                // A true result means a command was built; PrintCommand then holds its bytes.
                Assert.True(form.TestPrintView.CreatePrintCommand());
                List<string> commands = Commands(form.TestPrintView.PrintCommand);
                Assert.Equal(new[] { "D0762,1040", "C" }.Concat(PatternLines("Slant203.txt")).Concat(new[] { "XS;I,0001,000,0,12,3,0,0,0,1" }), commands);

                // 300 dpi: another speed list; the items override the definition's issue values.
                Choose(form, "PrintResolution", "300 dpi");
                Assert.Equal(new[] { "2 ips", "3 ips", "4 ips" }, speed.Items.Cast<string>());
                Choose(form, "IssueSpeed", "4 ips");
                Choose(form, "PrintPattern", "Bar code");
                Choose(form, "IssueMode", "Direct thermal");
                Choose(form, "Sensor", "Transmissive");
                // Label length and width are sent in tenths of a millimetre, four digits each:
                // 50.5 becomes 0505 and 80 becomes 0800 in "D0505,0800".
                Set(form, "LabelLength", 50.5m);
                Set(form, "LabelWidth", 80m);
                Set(form, "IssueCount", 12);
                Assert.True(form.TestPrintView.CreatePrintCommand());
                commands = Commands(form.TestPrintView.PrintCommand);
                // The issue count is padded to four digits (12 becomes 0012), and the 4 after 13
                // is the chosen 4 ips in place of the default 3.
                Assert.Equal(new[] { "D0505,0800", "C" }.Concat(PatternLines("Barcode300.txt")).Concat(new[] { "XS;I,0012,000,2,13,4,0,0,0,1" }), commands);
                form.Close();
            });
        }

        [Fact]
        public void TheCutIntervalIsShownAndSentOnlyForTheCutIssue()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                Tool.ShowView(form, "TestPrintSetting");
                Control cut = Item(form, "CutInterval").ItemControl;
                // The interval starts hidden because the default issue type is not Cut.
                Assert.False(cut.Visible);

                Choose(form, "IssueType", "Cut");
                Assert.True(cut.Visible);
                Set(form, "CutInterval", 5);
                Assert.True(form.TestPrintView.CreatePrintCommand());
                // The interval of 5 is sent as the three digits 005, and the Cut type sets the
                // seventh field to 2.
                Assert.Equal("XS;I,0001,005,0,12,3,2,0,0,1", Commands(form.TestPrintView.PrintCommand).Last());

                // Another issue type hides the interval and sends none, whatever it holds.
                Choose(form, "IssueType", "Strip");
                Assert.False(cut.Visible);
                Assert.True(form.TestPrintView.CreatePrintCommand());
                // With Strip the seventh field is 1 and the interval goes out as 000 even though
                // the control still holds 5.
                Assert.Equal("XS;I,0001,000,0,12,3,1,0,0,1", Commands(form.TestPrintView.PrintCommand).Last());
                form.Close();
            });
        }

        [Fact]
        public void AMissingPatternFileStopsTheJobWithAMessage()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                // Moving the pattern file aside is what makes CreatePrintCommand fail.
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestPrint", "Slant203.txt");
                string kept = file + ".kept";
                File.Move(file, kept);
                try
                {
                    bool started = true;
                    // The error dialog is answered with OK, and started records that no command
                    // was built.
                    Ui.WithDialogs(() => started = form.TestPrintView.CreatePrintCommand(), f => Ui.Click(f, "OK"));
                    Assert.False(started);
                }
                finally
                {
                    // Done in finally so the pattern file is back even when an assert fails,
                    // because the other tests read it.
                    File.Move(kept, file);
                }
                form.Close();
            });
        }
    }
}
