/*
 * Covers customised definition files (ZipCtrl export, import and initialise from the menu), a
 * definition saved with the XML editor's reader and writer, help and about, and the three expert
 * modes behind a saved password. The editor's classes are reached through the extern alias
 * "editor". Non-public members are reached through reflection: ProcessCmdKey for key chords,
 * CheckBox.OnClick, Form1.ReloadDefinition and ViewPanelControl's contextMenu field. Files written
 * under CustomFolder are deleted in finally blocks, and Tool.Fresh resets saved state around tests
 * that change it. PressKeys, Password and StartWithPassword are internal because
 * CommunicationTests uses them.
 */
extern alias editor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using BCP_Setting_Tool;
using Tests.Shared;
using XML_Editor;
using Xunit;

namespace BCPSettingTool.Tests
{
    public class CustomAndExpertTests
    {
        /// <summary>
        /// This absolute folder holds customised definition files, per the comment on
        /// EnterZipFolder. Tests create and delete files under it.
        /// </summary>
        const string CustomFolder = "/SOLVIMEX TEC/BCP Setting Tool";

        static ToolStripMenuItem Menu(Form1 form, string name)
        {
            MenuStrip bar = Ui.All(form).OfType<MenuStrip>().First();
            // Only second-level items are searched: each top menu's drop-down entries. First
            // throws if no item has that name.
            return bar.Items.Cast<ToolStripMenuItem>().SelectMany(t => t.DropDownItems.Cast<ToolStripItem>())
                .OfType<ToolStripMenuItem>().First(i => i.Name == name);
        }

        internal static void PressKeys(Form1 form, Keys keys)
        {
            // ProcessCmdKey is protected. It is called with an empty Message and the key chord, so
            // the form handles the chord as a shortcut. Ctrl+Shift+1, 2 and 3 toggle expert modes
            // 1, 2 and 3 below.
            typeof(Form1).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new Message(), keys });
        }

        /// <summary>A click on an unchecked group check box (it checks it and runs its handler).</summary>
        static void CheckGroup(CheckBox box)
        {
            Assert.False(box.Checked);
            // OnClick is invoked through reflection, so the click runs the group's handler as a
            // user's click would. The asserts on both sides prove that it changed the box.
            typeof(CheckBox).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
            Assert.True(box.Checked);
        }

        internal static Func<Form, Action> Password(string text)
        {
            // Only a PasswordDlg is handled: the first TextBox is filled and OK is pressed. Other
            // forms get null so that a later handler can take them.
            return f => f is PasswordDlg ? (Action)(() =>
            {
                Ui.All(f).OfType<TextBox>().First().Text = text;
                Ui.Click(f, "OK")();
            }) : null;
        }

        /// <summary>
        /// ZipCtrl builds its folder from the shared-documents folder ("" under Mono, so the path is
        /// relative to the current folder) and Application.ProductName (the tool's product name: the
        /// test process has no entry assembly, so Mono takes the calling one). A link from that
        /// relative path to the tool's customised-files folder, in a new current folder, gives ZipCtrl
        /// the folder it has when the tool runs from "/".
        /// </summary>
        static string EnterZipFolder(out string link)
        {
            string previous = Environment.CurrentDirectory;
            // A GUID folder name keeps separate runs from sharing or colliding on the link.
            string root = Path.Combine(Path.GetTempPath(), "bcp-zip-" + Guid.NewGuid().ToString("N"));
            link = Path.Combine(root, "SOLVIMEX TEC", "BCP Setting Tool");
            Directory.CreateDirectory(Path.GetDirectoryName(link));
            // ln -s makes link a symbolic link to CustomFolder, so ZipCtrl's relative path
            // resolves to the customised files.
            Process.Start(new ProcessStartInfo("ln", "-s \"" + CustomFolder + "\" \"" + link + "\"") { UseShellExecute = false }).WaitForExit();
            Environment.CurrentDirectory = root;
            // The previous current folder is returned so that the caller can restore it in its
            // finally block.
            return previous;
        }

        [Fact]
        public void CustomFilesExportChangeImportAndInitialise()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Directory.CreateDirectory(CustomFolder);
                string custom = Path.Combine(CustomFolder, "SP100.xm_");
                string factory = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xml", "eng", "SP100.xm_"));
                // The customised copy differs from the factory file only in the HelpAbout text.
                // The menu text then shows which file the tool read.
                File.WriteAllText(custom, factory.Replace("HelpAbout=\"About\"", "HelpAbout=\"About (exported)\""));
                string zip = Path.Combine(Path.GetTempPath(), "bcp-custom.zip");
                File.Delete(zip);
                // A file in a subfolder is left out of the archive like any other file.
                string notes = Path.Combine(CustomFolder, "notes");
                Directory.CreateDirectory(notes);
                File.WriteAllText(Path.Combine(notes, "notes.txt"), "kept apart");
                string link;
                // The folder change happens before Tool.Start, so the tool and ZipCtrl both see
                // the linked folder.
                string previous = EnterZipFolder(out link);
                try
                {
                    Form1 form = Tool.Start();
                    Assert.Equal("About (exported)", Menu(form, "HelpAbout").Text);

                    // The menu's file dialogs are not answered here (Mono's FileDialog form is not
                    // reached by Ui.WithDialogs); the menu hands the chosen name to ZipCtrl.
                    Assert.True(new ZipCtrl().ExportCustomFile(zip), "export");
                    Assert.True(File.Exists(zip), "zip");
                    using (ZipArchive archive = ZipFile.OpenRead(zip))
                    {
                        Assert.Equal(new[] { "SP100.xm_" }, archive.Entries.Select(x => x.FullName).ToArray());
                    }

                    // The customised file changes (as the XML editor saves it); the import puts the
                    // exported copy back and the window is rebuilt from it.
                    File.WriteAllText(custom, factory.Replace("HelpAbout=\"About\"", "HelpAbout=\"About (changed)\""));
                    Assert.True(new ZipCtrl().ImportCustomFile(zip), "import");
                    // ReloadDefinition is private. Invoking it rebuilds the window from the
                    // imported file, as the menu's import would.
                    typeof(Form1).GetMethod("ReloadDefinition", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                    Assert.Equal("About (exported)", Menu(form, "HelpAbout").Text);
                    Assert.Contains("About (exported)", File.ReadAllText(custom));
                    Assert.NotEmpty(form.TabList);

                    // Initialise asks first; No keeps the customised file.
                    Ui.WithDialogs(() => Menu(form, "CustomInitialize").PerformClick(), f => Ui.Click(f, "No"));
                    Assert.True(File.Exists(custom), "kept");
                    Ui.WithDialogs(() => Menu(form, "CustomInitialize").PerformClick(), f => Ui.Click(f, "Yes"));
                    Assert.False(File.Exists(custom));
                    Assert.Equal("About", Menu(form, "HelpAbout").Text);
                    form.Close();
                }
                finally
                {
                    Environment.CurrentDirectory = previous;
                    // rm removes the link itself. The files behind it are deleted on the lines
                    // that follow.
                    Process.Start(new ProcessStartInfo("rm", "\"" + link + "\"") { UseShellExecute = false }).WaitForExit();
                    File.Delete(custom);
                    File.Delete(zip);
                    Directory.Delete(notes, true);
                }
            });
        }

        /// <summary>What the tool read of the pre-installed fonts and shows of the Z-mode font table.</summary>
        static List<string> FontLists(Form1 form)
        {
            ListView table = (ListView)form.AppConfig.GetItemDataByTitle("ZModeFontList").ItemControl;
            // The pre-installed font names come first, then each Z-mode table row with its cells
            // joined by "|". Example: two names plus four rows give 6 entries.
            return form.AppConfig.OTFData.PreFontNameList.Concat(table.Items.Cast<ListViewItem>()
                .Select(x => string.Join("|", x.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text)))).ToList();
        }

        [Fact]
        public void ADefinitionSavedByTheEditorKeepsTheFontListsTheToolReads()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 factory = Tool.Start();
                List<string> lists = FontLists(factory);
                factory.Close();
                Assert.Equal(new[] { "SampleSans", "SampleSerif" }, lists.Take(2));
                Assert.Equal(6, lists.Count);       // and three convert rows and one change row

                // The editor's Save: its reader and writer on the customised copy, one text changed.
                string file = Path.Combine(CustomFolder, "SP100.xm_");
                Directory.CreateDirectory(CustomFolder);
                // The factory definition is copied from the tool assembly's folder and overwrites
                // any earlier customised copy.
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), "xml", "eng", "SP100.xm_"), file, true);
                try
                {
                    // Only FileTop changes. The tool must still read exactly the same font lists
                    // from the file the editor wrote.
                    editor::XML_Editor.PrinterInfo info = new editor::XML_Editor.PrinterConfiguration().ReadPrinterCustomConfiguration(file);
                    info.Menu.FileTop = "Edited file";
                    Assert.True(new editor::XML_Editor.SavePrinterInfo().SavePrinter(file, info));
                    Form1 form = Tool.Start();
                    // The first top-level menu item shows FileTop, which proves the edited file
                    // was loaded.
                    Assert.Equal("Edited file", Ui.All(form).OfType<MenuStrip>().First().Items[0].Text);
                    Assert.Equal(lists, FontLists(form));
                    form.Close();
                }
                finally
                {
                    File.Delete(file);
                }
            });
        }

        [Fact]
        public void HelpOpensTheLanguagesHelpFileAndAboutShowsTheVersions()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();

                // Mono's Help.ShowHelp starts the program MONO_HELP_VIEWER names with the file.
                string dir = Path.Combine(Path.GetTempPath(), "bcp-help");
                Directory.CreateDirectory(dir);
                string opened = Path.Combine(dir, "opened");
                string viewer = Path.Combine(dir, "viewer.sh");
                File.Delete(opened);
                // The viewer script writes its first argument, the help file path, into "opened".
                File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
                Process.Start(new ProcessStartInfo("chmod", "+x \"" + viewer + "\"") { UseShellExecute = false }).WaitForExit();
                string old = Environment.GetEnvironmentVariable("MONO_HELP_VIEWER");
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
                try
                {
                    Menu(form, "HelpContents").PerformClick();
                    // The loop waits at most 50 × 100 ms for the viewer to run. The extra 100 ms
                    // gives its write time to finish before the file is read.
                    for (int i = 0; i < 50 && !File.Exists(opened); i++) System.Threading.Thread.Sleep(100);
                    System.Threading.Thread.Sleep(100);
                    string file = File.ReadAllText(opened).Trim();
                    Assert.Equal("BCPSettingTool_ENG.html", Path.GetFileName(file));
                    Assert.True(File.Exists(file));
                }
                finally
                {
                    // The environment variable is restored even if the asserts fail, so later
                    // tests see the old viewer setting.
                    Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", old);
                }

                AboutInfo info = form.AppConfig.AppInfo;
                string[] shown = null;
                Ui.WithDialogs(() => Menu(form, "HelpAbout").PerformClick(), f =>
                {
                    if (!(f is AboutDlg)) return null;
                    // The dialog caption is taken first, then every Label in control order. The
                    // result must match the AppInfo fields in this order.
                    shown = new[] { f.Text }.Concat(Ui.All(f).OfType<Label>().Select(l => l.Text)).ToArray();
                    return Ui.Click(f, "OK");
                });
                Assert.Equal(new[] { info.AboutTitle, info.AppTitle, info.AppVersion, info.XmlVersion, info.CopyRight }, shown);
                form.Close();
            });
        }

        /// <summary>The tool started on save data that keeps that expert-mode password.</summary>
        internal static Form1 StartWithPassword(string password)
        {
            Tool.Fresh();
            // The password is stored encrypted by the tool's XML_Editor.Utility.EncryptString,
            // invoked through reflection from Form1's assembly. It is written without a BOM to
            // Tool.SaveFile, where Tool.Start reads it.
            UserDataXML save = new UserDataXML { Password = (string)typeof(Form1).Assembly.GetType("XML_Editor.Utility").GetMethod("EncryptString").Invoke(null, new object[] { password }) };
            using (StreamWriter sw = new StreamWriter(Tool.SaveFile(), false, new UTF8Encoding(false)))
            {
                new XmlSerializer(typeof(UserDataXML)).Serialize(sw, save);
            }
            return Tool.Start();
        }

        [Fact]
        public void EachExpertModeShowsUnlocksOrHidesTheItemsOfItsFlagBehindTheSavedPassword()
        {
            Ui.Run(() =>
            {
                Form1 form = StartWithPassword("7531");
                ApplicationConfiguration config = form.AppConfig;
                Tool.ShowView(form, "ParameterPrinter");
                Control group = config.GetItemDataByTitle("PrinterGroup").ItemControl;
                Control expert = config.GetItemDataByTitle("HeadUpSensor").ItemControl;       // Flag 4
                Control advanced = config.GetItemDataByTitle("FeedMotorCurrent").ItemControl; // Flag 64
                Control mode3 = config.GetItemDataByTitle("RibbonSaveMode").ItemControl;      // Flag 128
                Control plain = config.GetItemDataByTitle("PrintSpeed").ItemControl;

                // With no expert mode on, the items of flags 4 and 128 are hidden.
                Assert.False(expert.Visible);
                Assert.False(mode3.Visible);
                // In the plain state, checking the group enables ordinary items but not the
                // flag-64 item.
                CheckGroup((CheckBox)group);
                Assert.True(plain.Enabled);
                Assert.False(advanced.Enabled);

                // A wrong password is refused with the definition's message, the saved one switches on.
                Ui.WithDialogs(() => PressKeys(form, Keys.Control | Keys.Shift | Keys.D1),
                    Password("0000"),
                    f => f is PasswordDlg ? null : Ui.Click(f, "OK"),
                    Password("7531"));
                Assert.True(config.fExtendMode);
                Assert.True(expert.Visible);

                // Cancel leaves a mode off.
                Ui.WithDialogs(() => PressKeys(form, Keys.Control | Keys.Shift | Keys.D2), f => f is PasswordDlg ? Ui.Click(f, config.GetDispMessage("CancelButton")) : null);
                Assert.False(config.fExtendMode2);
                Ui.WithDialogs(() => PressKeys(form, Keys.Control | Keys.Shift | Keys.D2), Password("7531"));
                Assert.True(config.fExtendMode2);
                Assert.True(advanced.Enabled);

                Ui.WithDialogs(() => PressKeys(form, Keys.Control | Keys.Shift | Keys.D3), Password("7531"));
                Assert.True(config.fExtendMode3);
                Assert.True(mode3.Visible);

                // Off needs no password; each mode takes only its own items away.
                PressKeys(form, Keys.Control | Keys.Shift | Keys.D3);
                Assert.False(config.fExtendMode3);
                Assert.False(mode3.Visible);
                Assert.True(expert.Visible);
                PressKeys(form, Keys.Control | Keys.Shift | Keys.D1);
                Assert.False(config.fExtendMode);
                Assert.False(expert.Visible);
                PressKeys(form, Keys.Control | Keys.Shift | Keys.D2);
                Assert.False(config.fExtendMode2);
                // CheckGroup first asserts the box is unchecked, so switching the modes off has
                // cleared the group's check. After re-checking, the flag-64 item is disabled
                // again.
                CheckGroup((CheckBox)group);
                Assert.True(plain.Enabled);
                Assert.False(advanced.Enabled);
                form.Close();
                Tool.Fresh();
            });
        }

        [Fact]
        public void ReadsALogThroughTheFirstExpertModesList()
        {
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    ApplicationConfiguration config = form.AppConfig;
                    // contextMenu is a private field, read through reflection once the mode is on.
                    FieldInfo menuField = typeof(ViewPanelControl).GetField("contextMenu", BindingFlags.NonPublic | BindingFlags.Instance);

                    // No password is kept without save data: an empty entry switches the mode on.
                    Ui.WithDialogs(() => PressKeys(form, Keys.Control | Keys.Shift | Keys.D1), Password(""));
                    ContextMenuStrip menu = (ContextMenuStrip)menuField.GetValue(form.ViewPanelCtrl);
                    // The menu's items must be the GetLogCommandList names, in order.
                    Assert.Equal(config.GetLogCommandList.Select(c => c.Name), menu.Items.Cast<ToolStripItem>().Select(i => i.Text));

                    // The list's second entry reads the error log into the chosen file.
                    string path = Path.Combine(Path.GetTempPath(), "bcp-error.log");
                    File.Delete(path);
                    List<string> lines = new List<string>();
                    // The second menu item opens a save dialog for the error log and then runs the
                    // communication dialog.
                    Ui.WithDialogs(() => menu.Items[1].PerformClick(), Job.SaveAs(path), Job.Finished(lines));
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "GetLogTitle") }, lines);
                    Assert.StartsWith("PRINTER STAND-IN ERROR", File.ReadAllText(path));
                    form.Close();
                }
                // Tool.Fresh runs after the StandIn is disposed, so the next test starts without
                // this test's saved state.
                Tool.Fresh();
            });
        }
    }
}
