/*
 * Starts the setting tool the way its entry point does and checks the main window. Tool finds the
 * per-user save file from the title in the tool's parameters. Fresh deletes that file so a start
 * uses the sample data alone. Start builds and shows Form1 from the loaded parameters and save
 * data, and ShowView opens a view through the side bar or context menu before selecting its tab.
 * Every test shares that one save file, so the assembly attribute turns off parallel test runs.
 * MainWindowTests covers the views built at start, save data written on close and read at the next
 * start, and the configuration's name lookups.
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

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BCPSettingTool.Tests
{
    /// <summary>
    /// Starts the tool the way Program.Main does and gives the tests its window.
    /// </summary>
    static class Tool
    {
        /// <summary>
        /// Every test writes its save data into this single folder.
        /// </summary>
        public static readonly string SaveFolder = "/TOSHIBA TEC/BCP Setting Tool";

        public static string SaveFile()
        {
            // The file name is the AboutTitle from the tool's parameters plus " Save Data.xml".
            // Start passes the same title to LoadUserSaveData.
            return Path.Combine(SaveFolder, SettingToolInfo.LoadSettingToolParam().Header.AboutTitle + " Save Data.xml");
        }

        /// <summary>Removes the save data so that a test starts from the sample data alone.</summary>
        public static void Fresh()
        {
            // The folder is created first because File.Delete throws when the folder is missing,
            // though not when only the file is absent.
            Directory.CreateDirectory(SaveFolder);
            File.Delete(SaveFile());
        }

        public static Form1 Start()
        {
            SettingToolParam setting = SettingToolInfo.LoadSettingToolParam();
            // Save data is looked up by the same AboutTitle, so a file left by an earlier test
            // changes the model and window position this start begins with.
            Form1 form = new Form1(setting, UserSaveData.LoadUserSaveData(setting.Header.AboutTitle));
            form.Show();
            Ui.Pump();
            return form;
        }

        /// <summary>Shows the page of the view as a user does: its side-bar or context-menu entry, then its tab.</summary>
        public static void ShowView(Form1 form, string viewName)
        {
            for (int i = 0; i < form.TabList.Count; i++)
            {
                // Each TabControl in TabList belongs to one side-bar or context-menu entry, and
                // its pages carry their ViewData in Tag. The loop index i is that entry's number.
                TabPage page = form.TabList[i].TabPages.Cast<TabPage>().FirstOrDefault(x => ((ViewData)x.Tag).Name == viewName);
                if (page == null)
                {
                    continue;
                }
                // Side-bar buttons carry their entry number as an int Tag; the type check skips
                // buttons whose Tag is anything else.
                Button side = Ui.All(form).OfType<Button>().FirstOrDefault(b => b.Tag is int && (int)b.Tag == i);
                if (side != null)
                {
                    side.PerformClick();
                }
                else
                {
                    // An entry with no side-bar button is reached through the context menu, whose
                    // items are tagged the same way. First throws if no item matches.
                    form.AppConfig.ContextMenu.SubMenu.Items.Cast<ToolStripItem>().First(x => (int)x.Tag == i).PerformClick();
                }
                // Clicking the entry only shows its TabControl, so the wanted page is selected
                // afterwards.
                form.TabList[i].SelectedTab = page;
                Ui.Pump();
                return;
            }
            // A view name that no page carries fails the test here.
            throw new ArgumentException(viewName);
        }
    }

    public class MainWindowTests
    {
        [Fact]
        public void OpensOnTheFirstModelWithEverySideBarEntryAndView()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                ApplicationConfiguration config = form.AppConfig;
                Assert.Equal("SP-100 (203dpi)", config.SelectPrinter);
                // Each side-bar entry and each context-menu entry gets its own TabControl, so the
                // counts must match. A missing context menu adds none.
                int entries = config.OutlookBarList.Count + (config.ContextMenu == null ? 0 : config.ContextMenu.SubInfo.Count);
                Assert.Equal(entries, form.TabList.Count);
                for (int i = 0; i < form.TabList.Count; i++)
                {
                    TabControl tab = form.TabList[i];
                    Assert.NotEmpty(tab.TabPages);
                    foreach (TabPage page in tab.TabPages)
                    {
                        tab.SelectedTab = page;
                        ViewData view = (ViewData)page.Tag;
                        Assert.NotEmpty(view.ViewPanel.Controls);
                        // Every item of the definition got its control, at its place.
                        foreach (ItemData item in view.ItemList.Where(x => x.ItemControl != null))
                        {
                            // A control inside a GroupBox has the box as its parent, so its
                            // grandparent is compared with the view panel instead.
                            Assert.Same(view.ViewPanel, item.ItemControl.Parent is GroupBox ? item.ItemControl.Parent.Parent : item.ItemControl.Parent);
                        }
                    }
                }
                // The side bar switches the shown entry; GetViewData follows the selected page.
                Button second = Ui.All(form).OfType<Button>().First(b => b.Text == config.OutlookBarList[1].Title);
                // Clicking the second side-bar entry must make TabList[1] the active and visible
                // one.
                second.PerformClick();
                Assert.Equal(1, form.ActiveTab);
                Assert.True(form.TabList[1].Visible);
                Assert.Same(form.TabList[1].SelectedTab.Tag, form.GetViewData());
                form.Close();
            });
        }

        [Fact]
        public void ClosingWritesTheSaveDataThatTheNextStartReads()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                form.Location = new System.Drawing.Point(40, 30);
                // fCheck marks an interface as chosen; closing must keep that choice, and the next
                // start finds it again by name.
                form.AppConfig.IFList[0].fCheck = true;
                string checkedName = form.AppConfig.IFList[0].Name;
                form.Close();
                Assert.True(File.Exists(Tool.SaveFile()));

                UserDataXML saved = UserSaveData.LoadUserSaveData(SettingToolInfo.LoadSettingToolParam().Header.AboutTitle);
                Assert.Equal(new System.Drawing.Point(40, 30), saved.Location.WindowLocation);
                Assert.Equal("SP-100 (203dpi)", saved.Header.PrinterName);

                Form1 again = Tool.Start();
                Assert.Equal(new System.Drawing.Point(40, 30), again.Location);
                Assert.True(again.AppConfig.IFList.First(x => x.Name == checkedName).fCheck);
                Assert.Equal(1, again.AppConfig.GetCheckInterface());
                again.Close();
                // The save file is removed again so that later tests do not start at this window
                // position.
                Tool.Fresh();
            });
        }

        [Fact]
        public void LookupsAnswerFromTheFilesAndFailOnUnknownNames()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                ApplicationConfiguration config = form.AppConfig;

                ItemData item = config.GetItemDataByTitle("BasicAllocateCheck");
                Assert.NotNull(item);
                // The item must belong to one of the two download views.
                Assert.Contains(item, config.GetViewDataByName("DownloadZMode").ItemList.Concat(config.GetViewDataByName("DownloadBASIC").ItemList));
                Assert.Null(config.GetItemDataByTitle("NoSuchItem"));

                Assert.Equal("ZModeSystemParameter", config.GetViewDataByName("ZModeSystemParameter").Name);
                Assert.True(config.IsValidView("ZModeSystemParameter"));
                Assert.Null(config.GetViewDataByName("NoSuchView"));
                Assert.False(config.IsValidView("NoSuchView"));

                Assert.NotEqual("FirmDownloadTitle", config.GetDispMessage("FirmDownloadTitle"));
                // An unknown message key comes back as the key itself, an unknown filter as an
                // empty string, and an unknown command (below) as an empty array.
                Assert.Equal("NoSuchMessage", config.GetDispMessage("NoSuchMessage"));
                Assert.Contains("|", config.GetFileFilter("Firmware"));
                Assert.Equal("", config.GetFileFilter("NoSuchFilter"));

                // A command comes back framed by the control codes of the options.
                byte[] code = config.GetCommandCode("HeadCheck");
                // The first byte is the options' first control code, and the byte before the last
                // is the second.
                Assert.Equal(config.Option.ControlCode[0], code[0]);
                Assert.Equal(config.Option.ControlCode[1], code[code.Length - 2]);
                Assert.Empty(config.GetCommandCode("NoSuchCommand"));
                form.Close();
            });
        }
    }
}
