/*
 * Drives the tool's Form1 end to end against StandIn printers listening on loopback ports, or
 * against a FILE interface entry. Each test checks both the communication dialog's rows and what
 * the Printer recorded. StandIn owns a Printer and a Listener that starts in its constructor and
 * stops on Dispose. Job gives a reset tool a chosen set of checked interface entries, fires a view
 * button through reflection, and answers dialogs with Ui.WithDialogs handlers. It collects each
 * dialog row as "interface|address|message". A StandIn is normally created before the form so that
 * its port can be written into the configuration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BCP_Setting_Tool;
using PrinterStandIn;
using Tests.Shared;
using Xunit;

namespace BCPSettingTool.Tests
{
    /// <summary>
    /// A printer stand-in listening in this process on a loopback address.
    /// </summary>
    class StandIn : IDisposable
    {
        /// <summary>
        /// Tests set state on the Printer before a job (Mode, StatusQueue, FeedLength, HeadError)
        /// and read its records afterwards (OperationLog, Allocation, ErrorLog, FormatCount).
        /// </summary>
        public readonly Printer Printer = new Printer();
        public readonly Listener Listener;

        /// <summary>
        /// The tests pass port 0 and read the port in use back through Port. A second StandIn can
        /// share a port on another loopback address, as the two-printer test does with 127.0.0.2.
        /// </summary>
        public StandIn(string address = "127.0.0.1", int port = 0)
        {
            Listener = new Listener(Printer, IPAddress.Parse(address), port);
            // The listener starts here, so the printer is reachable as soon as the constructor
            // returns and before any form is started.
            Listener.Start();
        }

        public int Port { get { return Listener.Port; } }

        /// <summary>
        /// Tests close their form inside the using block, so the listener stops after the job has
        /// finished with it.
        /// </summary>
        public void Dispose() { Listener.Stop(); }
    }

    /// <summary>
    /// Runs a printer job as a user does: the tool with only the given interface entries checked,
    /// a click on the view's button, the confirmation answered, and the communication dialog's
    /// lines read when it offers OK.
    /// </summary>
    static class Job
    {
        public static Form1 Start(int lanPort, params InterfaceData[] entries)
        {
            // Tool.Fresh runs before Tool.Start so that no earlier test's saved settings reach
            // this form.
            Tool.Fresh();
            return Use(Tool.Start(), lanPort, entries);
        }

        public static Form1 Use(Form1 form, int lanPort, params InterfaceData[] entries)
        {
            form.AppConfig.Option.LANPortNumber = lanPort;
            // Every row the definition brings is unchecked, so only the entries passed here take
            // part in a job.
            foreach (InterfaceData data in form.AppConfig.IFList) data.fCheck = false;
            // A LAN entry without a port gets the definition's, as the default LAN row has it.
            foreach (InterfaceData data in entries) if (data.Name == "LAN" && data.PortName == "") data.PortName = lanPort.ToString();
            // The entries are appended after the existing rows and keep the flags they were built
            // with.
            form.AppConfig.IFList.AddRange(entries);
            return form;
        }

        /// <summary>
        /// An empty port is filled in by Use from the LAN port setting. A non-empty port, as the
        /// timeout test passes, is kept as given.
        /// </summary>
        public static InterfaceData Lan(string address = "127.0.0.1", string port = "")
        {
            return new InterfaceData("LAN", address, port, true, false);
        }

        public static void Click(Form1 form, string title)
        {
            // The item is looked up by its definition title. The cast expects that item's control
            // to be a Button.
            Button button = (Button)form.AppConfig.GetItemDataByTitle(title).ItemControl;
            // OnClick is protected, so it is invoked through reflection. This raises the button's
            // Click handlers without a shown window or a mouse event.
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>The communication dialog, once every worker has ended: its lines, then OK.</summary>
        public static Func<Form, Action> Finished(List<string> lines)
        {
            return f =>
            {
                // The handler gives no action until the form is a CommDlg that shows an OK button.
                // Until then the form is left to the other handlers.
                if (!(f is CommDlg) || !Ui.All(f).OfType<Button>().Any(b => b.Text == "OK")) return null;
                ListView list = Ui.All(f).OfType<ListView>().First();
                foreach (ListViewItem row in list.Items)
                {
                    lines.Add(row.SubItems[0].Text + "|" + row.SubItems[1].Text + "|" + row.SubItems[2].Text);
                }
                return Ui.Click(f, "OK");
            };
        }

        public static Func<Form, Action> Yes()
        {
            // This answers any form except CommDlg with Yes, which covers the confirmation box.
            // The communication dialog is left to Finished.
            return f => f is CommDlg ? null : Ui.Click(f, "Yes");
        }

        /// <summary>Clicks the button; answers the confirmation when asked; returns the dialog's lines.</summary>
        public static List<string> Run(Form1 form, string title, bool confirm = true)
        {
            List<string> lines = new List<string>();
            // Handlers are given in the order the dialogs are expected. Jobs that ask nothing
            // first, such as MaintenanceInfoGet and GetLog, are run with confirm false.
            if (confirm) Ui.WithDialogs(() => Click(form, title), Yes(), Finished(lines));
            else Ui.WithDialogs(() => Click(form, title), Finished(lines));
            return lines;
        }

        /// <summary>The file dialog of a save: types the path and saves.</summary>
        public static Func<Form, Action> SaveAs(string path)
        {
            return f =>
            {
                // The communication dialog is skipped so that a Finished handler given after this
                // one can take it.
                if (f is CommDlg) return null;
                // The file name box is the one editable combo box of the file dialog.
                Control name = Ui.All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (name == null) return null;
                // The path is typed and Save is pressed only when the returned action runs, not at
                // the moment the dialog is recognised.
                return () => { name.Text = path; Ui.Click(f, "Save")(); };
            };
        }

        public static string Text(Form1 form, string title)
        {
            return form.AppConfig.GetItemDataByTitle(title).ItemControl.Text;
        }

        public static string End(Form1 form, string titleId)
        {
            // A job that succeeds writes this EndMessage text for the given title on its row. Most
            // assertions below compare a row against it.
            return form.AppConfig.GetConnectionMessage(titleId, "EndMessage");
        }
    }

    public class CommunicationTests
    {
        [Fact]
        public void MaintenanceInformationIsReadInSettingModeAndExported()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    // This job is run with confirm false because it opens the communication dialog
                    // without asking first.
                    List<string> lines = Job.Run(form, "MaintenanceInfoGet", false);
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "GetMaintenanceTitle") }, lines);
                    Assert.Contains("Mode            : TPCL", Job.Text(form, "DiagnosticsData"));
                    Assert.Contains("Feed length     : 12.345 km", Job.Text(form, "MaintenanceData"));
                    // The operation log must hold exactly these four codes in this order, with
                    // nothing else sent.
                    Assert.Equal(new[] { "SS", "DG", "MT", "SE" }, printer.Printer.OperationLog);

                    string path = Path.Combine(Path.GetTempPath(), "bcp-maintenance.txt");
                    // The file is deleted first so that the following read can only succeed if
                    // this run wrote it.
                    File.Delete(path);
                    // The export opens only a file dialog, which SaveAs answers. No communication
                    // dialog is awaited.
                    Ui.WithDialogs(() => Job.Click(form, "MaintenanceInfoExport"), Job.SaveAs(path));
                    string saved = File.ReadAllText(path);
                    Assert.Contains("Head            : OK", saved);
                    Assert.Contains("Print length    : 6.789 km", saved);
                    form.Close();
                }
            });
        }

        [Fact]
        public void EPMaintenanceValuesAreShownInTheirFormat()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    // The first start only selects the model and closes, so the choice is saved.
                    // The second Tool.Start runs without Fresh and reads that choice back.
                    Tool.Fresh();
                    Form1 first = Tool.Start();
                    first.AppConfig.SelectPrinter = "SP-200 (300dpi)";
                    first.Close();
                    Form1 form = Job.Use(Tool.Start(), printer.Port, Job.Lan());
                    // This model has no setting mode: the printer is put in system mode by hand.
                    printer.Printer.Mode = "SYSTEM";
                    // The printer is put in SYSTEM mode by hand, together with this Destination
                    // value, before the job reads the maintenance data.
                    printer.Printer.Destination = 0;
                    List<string> lines = Job.Run(form, "MaintenanceInfoGetEP", false);
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "GetMaintenanceTitle") }, lines);
                    string text = Job.Text(form, "MaintenanceData");
                    // This view pads values to a fixed width ("    12.345 km"), unlike the
                    // setting-mode view in the first test ("12.345 km").
                    Assert.Contains("Feed length     :     12.345 km", text);
                    Assert.Contains("Print length    :      6.789 km", text);
                    Assert.Contains("Language        : JA", text);
                    form.Close();
                    // The saved model selection is reset so that later tests start on the default
                    // model.
                    Tool.Fresh();
                }
            });
        }

        [Fact]
        public void MemoryAllocationSendsTheChosenAreasAndWaitsUntilDone()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    ((ComboBox)form.AppConfig.GetItemDataByTitle("MainteTTFArea").ItemControl).SelectedIndex = 2;
                    List<string> lines = Job.Run(form, "StartAllocate");
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "MemoryAllocateTitle") }, lines);
                    Assert.Equal(new[] { 2, 0, 1, 0, 0 }, printer.Printer.Allocation);
                    // An empty StatusQueue shows that no queued status reply was left unread when
                    // the job ended.
                    Assert.Empty(printer.Printer.StatusQueue);
                    form.Close();
                }
            });
        }

        [Fact]
        public void MemoryFormatWaitsWhileThePrinterFormats()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    ((ComboBox)form.AppConfig.GetItemDataByTitle("FormatRange").ItemControl).SelectedIndex = 1;
                    List<string> lines = Job.Run(form, "StartFormat");
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "MemoryFormatTitle") }, lines);
                    // FormatCount 1 means the format command reached the printer exactly once.
                    Assert.Equal(1, printer.Printer.FormatCount);
                    Assert.Equal("0,1", printer.Printer.LastFormat);
                    Assert.Empty(printer.Printer.StatusQueue);
                    form.Close();
                }
            });
        }

        [Fact]
        public void CounterClearAndParameterClearChangeWhatThePrinterReportsNext()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    ((ComboBox)form.AppConfig.GetItemDataByTitle("ClearCounter").ItemControl).SelectedIndex = 1;
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "MaintenanceClearTitle") }, Job.Run(form, "StartCounterClear"));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "ParameterClearTitle") }, Job.Run(form, "StartParameterClear"));
                    // The maintenance read afterwards shows the effect of both clears. The
                    // parameter clear is what brings Destination to 0.
                    Job.Run(form, "MaintenanceInfoGet", false);
                    Assert.Contains("Feed length     : 12.345 km", Job.Text(form, "MaintenanceData"));
                    Assert.Contains("Print length    : 0.000 km", Job.Text(form, "MaintenanceData"));
                    Assert.Contains("Destination     : 0", Job.Text(form, "MaintenanceData"));
                    // After these jobs the printer must no longer be in setting mode.
                    Assert.False(printer.Printer.InSettingMode);
                    form.Close();
                }
            });
        }

        [Fact]
        public void HeadCheckEndsWithTheHeadErrorTextWhenThePrinterFindsOne()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    // The first run has no head error, so the row ends with the plain EndMessage.
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "HeadCheckTitle") }, Job.Run(form, "HeadCheck"));

                    printer.Printer.HeadError = true;
                    // With HeadError set, the row is the EndMessage formatted with the
                    // HeadErrorMessage text. The printer also logs "head error".
                    string headError = form.AppConfig.GetConnectionMessage("HeadCheckTitle", "EndMessage", form.AppConfig.GetDispMessage("HeadErrorMessage"));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + headError }, Job.Run(form, "HeadCheck"));
                    Assert.Equal(new[] { "head error" }, printer.Printer.ErrorLog);
                    form.Close();
                }
            });
        }

        [Fact]
        public void PrinterResetEndsAnyHalfSentCommandAndReturnsToTPCL()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "PrinterResetTitle") }, Job.Run(form, "PrinterReset"));
                    // Exactly RS then MH must reach the printer. In the file-entry case the RS
                    // line is preceded by a "\n\0" sequence.
                    Assert.Equal(new[] { "RS", "MH" }, printer.Printer.OperationLog);
                    form.Close();
                }
            });
        }

        [Fact]
        public void CommandModeChangeSetsTheModeThePrinterReportsNext()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    ((ComboBox)form.AppConfig.GetItemDataByTitle("MaintCommandMode").ItemControl).SelectedIndex = 1;
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "ChangeCommandModeTitle") }, Job.Run(form, "ChangeCommandMode"));
                    Assert.Equal("RECEIPT", printer.Printer.Mode);
                    form.Close();
                }
            });
        }

        [Fact]
        public void FactoryResetIsPressedInExpertModeOneAndWaitsForThePrinterToComeBack()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    // StartWithPassword saves "7531" as the expert-mode password before the form
                    // starts, so the key chord below can be answered with it.
                    Form1 form = Job.Use(CustomAndExpertTests.StartWithPassword("7531"), printer.Port, Job.Lan());
                    printer.Printer.FeedLength = 5;
                    // Both values are moved away from their starting values first, so the
                    // assertions after the job show that the reset restored 12345 and TPCL.
                    printer.Printer.Mode = "LABEL";
                    // The button is shown and can be pressed in expert mode 1 only.
                    Tool.ShowView(form, "ParameterPrinter");
                    Control button = form.AppConfig.GetItemDataByTitle("FactoryDefault").ItemControl;
                    Assert.False(button.Visible);
                    // The chord Ctrl+Shift+1, answered with the saved password, switches on expert
                    // mode 1. That is the only mode in which the button shows.
                    Ui.WithDialogs(() => CustomAndExpertTests.PressKeys(form, Keys.Control | Keys.Shift | Keys.D1), CustomAndExpertTests.Password("7531"));
                    Assert.True(button.Visible && button.Enabled);
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "FactoryResetTitle") }, Job.Run(form, "FactoryDefault"));
                    Assert.Equal(12345, printer.Printer.FeedLength);
                    Assert.Equal("TPCL", printer.Printer.Mode);
                    form.Close();
                }
            });
        }

        [Fact]
        public void TheLogIsReadToItsStatedLengthIntoTheChosenFile()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    string path = Path.Combine(Path.GetTempPath(), "bcp-printer.log");
                    File.Delete(path);
                    List<string> lines = new List<string>();
                    // The log job asks for a file first (SaveAs) and then runs the communication
                    // dialog (Finished). No confirmation is given.
                    Ui.WithDialogs(() => Job.Click(form, "GetLog"), Job.SaveAs(path), Job.Finished(lines));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "GetLogTitle") }, lines);
                    string log = File.ReadAllText(path);
                    Assert.StartsWith("PRINTER STAND-IN OPERATION", log);
                    // The header carries the total length as eight digits at offset 27. The
                    // assertion checks that the written file is exactly that long.
                    Assert.Equal(log.Length, int.Parse(log.Substring(27, 8)));
                    // The printer's own numbered operation records must appear in the saved file.
                    Assert.Contains("0001 SS\r\n0002 GL0\r\n", log);
                    form.Close();
                }
            });
        }

        [Fact]
        public void AnImportedLanEntryIsReachedAtItsOwnPort()
        {
            Ui.Run(() =>
            {
                using (StandIn first = new StandIn())
                using (StandIn second = new StandIn())
                {
                    // No entries are given, so Use leaves no row checked. The only job target is
                    // the row the import adds.
                    Form1 form = Job.Start(first.Port);
                    string list = Path.Combine(Path.GetTempPath(), "bcp-lan.txt");
                    // The list file holds a header section and then one "address,port" line that
                    // points at the second printer.
                    File.WriteAllText(list, "[HEADER]\r\nMulti LAN Setting\r\n[LIST]\r\n127.0.0.1," + second.Port + "\r\n");
                    Ui.WithDialogs(() => Job.Click(form, "ImportInterface"), PrinterViewTests.ChooseFile(list));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "MaintenanceClearTitle") }, Job.Run(form, "StartCounterClear"));
                    // Only the second printer is cleared. This shows the imported entry uses its
                    // own port rather than the LAN port setting, which points at the first
                    // printer.
                    Assert.Equal(0, second.Printer.FeedLength);
                    Assert.Equal(12345, first.Printer.FeedLength);
                    form.Close();
                }
            });
        }

        [Fact]
        public void TwoCheckedPrintersRunAtOnceEachOnItsOwnLine()
        {
            Ui.Run(() =>
            {
                using (StandIn one = new StandIn())
                using (StandIn two = new StandIn("127.0.0.2", one.Port))
                {
                    Form1 form = Job.Start(one.Port, Job.Lan("127.0.0.1"), Job.Lan("127.0.0.2"));
                    List<string> lines = Job.Run(form, "StartCounterClear");
                    string end = Job.End(form, "MaintenanceClearTitle");
                    // The rows are sorted before comparing because both printers run at once and
                    // either row can be added first.
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + end, "LAN|127.0.0.2|" + end }, lines.OrderBy(x => x));
                    Assert.Equal(0, one.Printer.FeedLength);
                    Assert.Equal(0, two.Printer.FeedLength);
                    form.Close();
                }
            });
        }

        [Theory]
        [InlineData("MaintenanceInfoGet", "GetMaintenanceTitle", "\u001bSS\n\0\r\n\u001bDG\n\0\r\n\u001bMT\n\0\r\n\u001bSE\n\0\r\n")]
        [InlineData("StartAllocate", "MemoryAllocateTitle", "\u001bMA;0,0,1,0,0\n\0\r\n")]
        [InlineData("StartFormat", "MemoryFormatTitle", "\u001bMF;0,0\n\0\r\n")]
        [InlineData("StartCounterClear", "MaintenanceClearTitle", "\u001bSS\n\0\r\n\u001bCC;0\n\0\r\n\u001bSE\n\0\r\n")]
        [InlineData("StartParameterClear", "ParameterClearTitle", "\u001bSS\n\0\r\n\u001bPC;0\n\0\r\n\u001bSE\n\0\r\n")]
        [InlineData("HeadCheck", "HeadCheckTitle", "\u001bHC\n\0\r\n")]
        [InlineData("PrinterReset", "PrinterResetTitle", "\n\0\u001bRS\n\0\r\n\u001bMH\n\0\r\n")]
        [InlineData("ChangeCommandMode", "ChangeCommandModeTitle", "\u001bCM;0\n\0\r\n")]
        [InlineData("FactoryDefault", "FactoryResetTitle", "\u001bSS\n\0\r\n\u001bFR\n\0\r\n\u001bSE\n\0\r\n")]
        public void IntoAFileEntryTheJobWritesItsCommandsOneALine(string button, string title, string written)
        {
            Ui.Run(() =>
            {
                string path = Path.Combine(Path.GetTempPath(), "bcp-file-entry.prn");
                File.Delete(path);
                // Port 9 only fills the LAN port setting. No LAN entry is given, so every command
                // goes to the file at path.
                Form1 form = Job.Start(9, new InterfaceData("FILE", path, "", true, false));
                // Every job except MaintenanceInfoGet asks for confirmation first.
                bool confirm = button != "MaintenanceInfoGet";
                Assert.Equal(new[] { "FILE|" + path + "|" + Job.End(form, title) }, Job.Run(form, button, confirm));
                // The whole file is compared byte for byte as ASCII, so each expected command
                // string must match exactly, including its separators.
                Assert.Equal(written, File.ReadAllText(path, Encoding.ASCII));
                form.Close();
            });
        }

        [Fact]
        public void NoPrinterListeningEndsWithTheConnectError()
        {
            Ui.Run(() =>
            {
                int port;
                // The port is taken from a StandIn that is disposed at once, so nothing is
                // listening on it when the job connects.
                using (StandIn gone = new StandIn()) port = gone.Port;
                Form1 form = Job.Start(port, Job.Lan());
                // The row carries ConnectErrorMessage instead of the EndMessage.
                Assert.Equal(new[] { "LAN|127.0.0.1|" + form.AppConfig.GetConnectionMessage("HeadCheckTitle", "ConnectErrorMessage") },
                             Job.Run(form, "HeadCheck"));
                form.Close();
            });
        }

        [Fact]
        public void CancelDuringAJobClosesAndSaysSo()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    // A large FormatPolls value keeps the format wait going long enough for Cancel
                    // to be pressed while the job is still running.
                    printer.Printer.FormatPolls = 1000;
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    List<string> lines = new List<string>();
                    // Cancel is clicked only once FormatCount is 1, that is after the format
                    // command has reached the printer. Until then this handler gives no action.
                    Func<Form, Action> cancel = f => f is CommDlg && printer.Printer.FormatCount == 1 ? Ui.Click(f, "Cancel") : null;
                    // Yes answers the confirmation, cancel stops the job, and Finished then reads
                    // the CancelMessage row.
                    Ui.WithDialogs(() => Job.Click(form, "StartFormat"), Job.Yes(), cancel, Job.Finished(lines));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + form.AppConfig.GetConnectionMessage("MemoryFormatTitle", "CancelMessage") }, lines);
                    form.Close();
                }
            });
        }

        [Fact]
        public void ModeChecksStopJobsThePrinterModeDoesNotAllow()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    // The mode error row uses " : " as the key, with ModeErrorMessage as the extra
                    // text.
                    string modeError = form.AppConfig.GetConnectionMessage("MemoryAllocateTitle", " : ", form.AppConfig.GetDispMessage("ModeErrorMessage"));
                    printer.Printer.Mode = "RECEIPT";
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + modeError }, Job.Run(form, "StartAllocate"));

                    // Outside setting mode the system-mode jobs need the printer in SYSTEM mode.
                    form.AppConfig.fSettingMode = false;
                    Job.Run(form, "StartCounterClear");
                    // In RECEIPT mode the counter clear is refused, so FeedLength keeps 12345.
                    Assert.Equal(12345, printer.Printer.FeedLength);
                    printer.Printer.Mode = "SYSTEM";
                    Job.Run(form, "StartCounterClear");
                    Assert.Equal(0, printer.Printer.FeedLength);
                    // Outside setting mode, SS is never sent, even though the clear succeeds in
                    // SYSTEM mode.
                    Assert.DoesNotContain("SS", printer.Printer.OperationLog);
                    form.Close();
                }
            });
        }

        [Fact]
        public void StatusCodesOtherThanTheExpectedOnesEndTheJobWithTheirText()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    ApplicationConfiguration config = form.AppConfig;
                    // Not idle at the start of a job with the idle check.
                    printer.Printer.StatusQueue.Enqueue("02");
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + config.GetConnectionMessage("MaintenanceClearTitle", " : ", string.Format(config.GetDispMessage("PrinterErrorMessage"), "02")) },
                                 Job.Run(form, "StartCounterClear"));
                    // More memory asked for than the printer has.
                    printer.Printer.MemoryUnits = 0;
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + config.GetConnectionMessage("MemoryAllocateTitle", " : ", config.GetDispMessage("AllocateBlockOver")) },
                                 Job.Run(form, "StartAllocate"));
                    form.Close();
                }
            });
        }

        [Fact]
        public void WaitsEndAtTheirTimeouts()
        {
            Ui.Run(() =>
            {
                // This listener accepts connections but never sends a reply, so any wait on it can
                // only end at its timeout.
                TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
                silent.Start();
                using (StandIn busy = new StandIn())
                {
                    string silentPort = ((IPEndPoint)silent.LocalEndpoint).Port.ToString();
                    Form1 form = Job.Start(9);
                    // CommunicationPrinter is used directly here, so the dialog a job would open
                    // is created and shown by hand. It is ended and closed before the form.
                    form.CommDlg = new CommDlg(form, 1);
                    form.CommDlg.Show();

                    CommunicationPrinter comm = new CommunicationPrinter(form, "HeadCheckTitle");
                    Assert.True(comm.OpenProcess(Job.Lan("127.0.0.1", silentPort)));
                    Stopwatch watch = Stopwatch.StartNew();
                    Assert.False(comm.ReceiveResponse(300));
                    // The window of 280 to 2000 ms takes the 300 ms timeout and allows for timer
                    // slack, while still failing an immediate return.
                    Assert.InRange(watch.ElapsedMilliseconds, 280, 2000);
                    comm.CloseProcess();

                    // A printer that stays busy is asked until the timeout, and its last status returned.
                    for (int i = 0; i < 1000; i++) busy.Printer.StatusQueue.Enqueue("02");
                    comm = new CommunicationPrinter(form, "HeadCheckTitle");
                    Assert.True(comm.OpenProcess(Job.Lan("127.0.0.1", busy.Port.ToString())));
                    watch.Restart();
                    Assert.Equal("02", comm.GetPrinterStatus(500, true));
                    Assert.InRange(watch.ElapsedMilliseconds, 480, 3000);
                    comm.CloseProcess();

                    form.CommDlg.EndCommunication();
                    form.CommDlg.Close();
                    form.Close();
                }
                // The silent listener is stopped only after the StandIn's using block has ended.
                silent.Stop();
            });
        }
    }
}
