/*
 * Exercises the definition editor end to end. Each test copies a shipped file into the
 * customised-files folder and opens it in Form1 on the shared UI thread. It drives the tree and
 * panels by selecting nodes and setting grid cells or text boxes, then presses the form's buttons.
 * Finally it reads the file back through the editor's own readers to check what was written. Paths
 * a test creates are listed in created and deleted in Dispose; xUnit builds a new instance per
 * test, so each list covers one test. Parallel runs are disabled because the tests share one fixed
 * folder and fixed file names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using XML_Editor;
using Xunit;
using Tests.Shared;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XMLEditor.Tests
{
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// The xml and json folders are looked up beside the test assembly, so they have to be
        /// copied to the build output.
        /// </summary>
        static readonly string Root = Path.GetDirectoryName(typeof(EditorTests).Assembly.Location);
        /// <summary>
        /// A rooted path with no drive, so file calls resolve it against the root of the current
        /// drive.
        /// </summary>
        static readonly string CustomFolder = "/SOLVIMEX TEC/BCP Setting Tool";
        /// <summary>
        /// The same path can be added more than once (EditedCopy called repeatedly in one test);
        /// deleting it twice is harmless because File.Delete does not throw for an absent file.
        /// </summary>
        readonly List<string> created = new List<string>();

        public void Dispose()
        {
            // Each delete is guarded on its own, so one file still held open neither fails the
            // test nor stops the rest from being removed.
            foreach (string f in created) { try { File.Delete(f); } catch (Exception) { } }
        }

        static string FactoryDefinition()
        {
            // Sorting by name makes every run pick the same definition; First throws when the
            // folder holds no .xm_ file.
            return Directory.GetFiles(Path.Combine(Root, "xml", "eng"), "*.xm_").OrderBy(x => x).First();
        }

        /// <summary>A copy of the factory definition in the customised-files folder, as the README starts it.</summary>
        string CustomCopy(string factory)
        {
            Directory.CreateDirectory(CustomFolder);
            string target = Path.Combine(CustomFolder, Path.GetFileName(factory));
            // Overwriting replaces a copy left by an earlier run or an earlier call in the same
            // test with the factory content.
            File.Copy(factory, target, true);
            // Registered straight after the copy so Dispose removes it even if the test fails
            // later.
            created.Add(target);
            return target;
        }

        static Form1 Open(string file)
        {
            // The third argument is the file to edit; the merge test passes "MERGE" there instead
            // of a path.
            Form1 form = new Form1(SettingToolInfo.LoadSettingToolParam(), null, file);
            form.Show();
            // Lets the messages queued by Show run before the caller inspects the form.
            Ui.Pump();
            return form;
        }

        static TreeView Tree(Form1 form)
        {
            // The true argument searches nested controls; indexing throws when no control has that
            // name.
            return (TreeView)form.Controls.Find("PrinterInfoTree", true)[0];
        }

        static TreeNode Find(TreeView tree, Func<TreeNode, bool> match)
        {
            // Depth-first search with an explicit stack: with top-level nodes A and B, B is popped
            // first, so among nodes sharing a text the later branch wins. Null is returned when
            // nothing matches.
            Stack<TreeNode> todo = new Stack<TreeNode>(tree.Nodes.Cast<TreeNode>());
            while (todo.Count > 0)
            {
                TreeNode n = todo.Pop();
                if (match(n)) return n;
                foreach (TreeNode c in n.Nodes) todo.Push(c);
            }
            return null;
        }

        static T Panel<T>(Form1 form) where T : Form
        {
            // Panels are child forms held directly in Form1.Controls; Single also checks that
            // exactly one panel of that type is showing.
            return form.Controls.OfType<T>().Single();
        }

        static void Press(Form1 form, string name)
        {
            ((Button)form.Controls.Find(name, true)[0]).PerformClick();
            // Pumping after the click lets message-driven follow-ups finish before the test
            // asserts.
            Ui.Pump();
        }

        static PrinterInfo Read(string file)
        {
            // Using the editor's own reader means assertions compare against what the application
            // itself would load.
            return new PrinterConfiguration().ReadPrinterCustomConfiguration(file);
        }

        [Fact]
        public void OpensDefinitionAndShowsItsTree()
        {
            // An assertion failing inside is caught on the UI thread and rethrown by Run, wrapped
            // with the same message.
            Ui.Run(() =>
            {
                string file = CustomCopy(FactoryDefinition());
                PrinterInfo info = Read(file);
                Form1 form = Open(file);
                TreeNode root = Tree(form).Nodes[0];
                Assert.Equal(info.Root, root.Text);
                TreeNode view = root.Nodes.Cast<TreeNode>().Single(n => n.Text == "View");
                // One child per side-bar entry, plus one when OutLockContext is present: four
                // entries and a context give five nodes.
                Assert.Equal(info.OutLookBar.OutLockMenu.Count + (info.OutLookBar.OutLockContext != null ? 1 : 0), view.Nodes.Count);
                Assert.Contains(root.Nodes.Cast<TreeNode>(), n => n.Text == "Security");
                // Items hang under the side-bar entry whose text is their view's key.
                OutLookMenu leaf = info.OutLookBar.OutLockMenu.First(m => m.SubMenu.Count == 0);
                TreeNode leafNode = view.Nodes.Cast<TreeNode>().First(n => n.Text == leaf.Text);
                Assert.NotEmpty(leafNode.Nodes);
                form.Close();
            });
        }

        [Fact]
        public void EditsEveryKindOfTextAndSaveKeepsThem()
        {
            Ui.Run(() =>
            {
                string file = CustomCopy(FactoryDefinition());
                Form1 form = Open(file);
                TreeView tree = Tree(form);

                // Each section selects a node so its panel shows, then writes the first grid cell.
                // The test commits nothing itself; the reads after button1 show that the editor
                // carries every change into the file.
                tree.SelectedNode = Find(tree, n => n.Text == "Menu");
                Panel<MenuItemForm>(form).Controls.Find("SelectMenu", true).Cast<DataGridView>().First().Rows[0].Cells[0].Value = "File edited";

                tree.SelectedNode = Find(tree, n => n.Text == "Header");
                ((DataGridView)Panel<MenuItemForm>(form).Controls.Find("SelectMenu", true)[0]).Rows[0].Cells[0].Value = "Option edited";

                // Nodes are chosen by image index and child shape, not by text, so the test does
                // not depend on the wording of the definition picked.
                TreeNode leaf = Find(tree, n => n.ImageIndex == 8 && n.Nodes.Count > 0 && n.Nodes.Cast<TreeNode>().All(c => c.ImageIndex == 6));
                // The child count is kept to check that the renamed entry still holds its items
                // after reopening.
                int items = leaf.Nodes.Count;
                tree.SelectedNode = leaf;
                Ui.All(Panel<ViewNameForm>(form)).OfType<TextBox>().Single().Text = "Renamed entry";

                // The chosen item has no Select or Column entries. Its Title is kept because only
                // its Text changes, and the saved item is looked up by Title.
                TreeNode item = Find(tree, n => n.ImageIndex == 6 && ((ItemData)n.Tag).Select.Count == 0 && ((ItemData)n.Tag).Column.Count == 0);
                string itemTitle = ((ItemData)item.Tag).Title;
                tree.SelectedNode = item;
                ((TextBox)Panel<ItemForm>(form).Controls.Find("ItemTitleData", true)[0]).Text = "Item edited";

                tree.SelectedNode = Find(tree, n => n.Text == "Interface");
                ((DataGridView)Panel<MenuItemForm>(form).Controls.Find("SelectMenu", true)[0]).Rows[0].Cells[0].Value = "Column edited";

                tree.SelectedNode = Find(tree, n => n.Text == "Print speed");
                ((DataGridView)Panel<MenuItemForm>(form).Controls.Find("SelectMenu", true)[0]).Rows[0].Cells[0].Value = "Speed edited";

                tree.SelectedNode = Find(tree, n => n.Text == "Security");
                ((DataGridView)Panel<MenuItemForm>(form).Controls.Find("SelectMenu", true)[0]).Rows[0].Cells[0].Value = "Security edited";

                // Pressing button1 writes the edits to the file, as the reads below prove.
                Press(form, "button1");
                form.Close();

                PrinterInfo saved = Read(file);
                Assert.Equal("File edited", saved.Menu.FileTop);
                Assert.Equal("Option edited", saved.Header.OptionButtonTitle);
                Assert.Contains(saved.OutLookBar.OutLockMenu, m => m.Text == "Renamed entry");
                // The item is found across all views by its unchanged Title.
                Assert.Equal("Item edited", saved.View.SelectMany(v => v.Item).First(i => i.Title == itemTitle).Text);
                Assert.Equal("Column edited", saved.Interface[0].Text);
                Assert.Contains(saved.TestPrint, t => t.Select.Count > 0 && t.Select[0].Text == "Speed edited");
                // The security grid's first row lands in StringList[0].
                Assert.Equal("Security edited", saved.StringList[0]);

                // The reopened tree still hangs the renamed entry's items under it.
                Form1 again = Open(file);
                Assert.Equal(items, Find(Tree(again), n => n.Text == "Renamed entry").Nodes.Count);
                again.Close();
            });
        }

        [Fact]
        public void RenamingAParentMenuKeepsItsSubmenuViews()
        {
            Ui.Run(() =>
            {
                string file = CustomCopy(FactoryDefinition());
                Form1 form = Open(file);
                TreeView tree = Tree(form);
                // The parent must have a child of image index 9 that itself has children, so the
                // rename has views to carry along.
                TreeNode parent = Find(tree, n => n.ImageIndex == 8 && n.Nodes.Cast<TreeNode>().Any(c => c.ImageIndex == 9 && c.Nodes.Count > 0));
                TreeNode sub = parent.Nodes.Cast<TreeNode>().First(c => c.ImageIndex == 9 && c.Nodes.Count > 0);
                string subText = sub.Text;
                int subItems = sub.Nodes.Count;
                tree.SelectedNode = parent;
                Ui.All(Panel<ViewNameForm>(form)).OfType<TextBox>().Single().Text = "Parent renamed";
                // The edited name shows in red before it is saved.
                Assert.Equal(System.Drawing.Color.Red, parent.ForeColor);
                Press(form, "button1");
                // The tree is searched again instead of reusing sub, since after saving the nodes
                // need not be the same objects.
                TreeNode reloadedSub = Find(Tree(form), n => n.Text == subText && n.Parent != null && n.Parent.Text == "Parent renamed");
                Assert.Equal(subItems, reloadedSub.Nodes.Count);

                // A submenu's own rename moves its view key to "parent sub".
                tree = Tree(form);
                // The reloaded node is selected so the next rename applies to the submenu itself.
                tree.SelectedNode = reloadedSub;
                Ui.All(Panel<ViewNameForm>(form)).OfType<TextBox>().Single().Text = "Sub renamed";
                Press(form, "button1");
                Assert.Equal(subItems, Find(Tree(form), n => n.Text == "Sub renamed").Nodes.Count);
                form.Close();
            });
        }

        [Fact]
        public void RestoreBringsBackTheFactoryFile()
        {
            Ui.Run(() =>
            {
                string factory = FactoryDefinition();
                string file = CustomCopy(factory);
                Form1 form = Open(file);
                TreeView tree = Tree(form);
                tree.SelectedNode = Find(tree, n => n.Text == "Menu");
                ((DataGridView)Panel<MenuItemForm>(form).Controls.Find("SelectMenu", true)[0]).Rows[0].Cells[0].Value = "Changed";
                // Saving first gives the restore something to undo; the assertion confirms the
                // change reached the file.
                Press(form, "button1");
                Assert.Equal("Changed", Read(file).Menu.FileTop);

                // The one step answers button2's confirmation with Yes; WithDialogs asserts that
                // exactly one dialog was answered.
                Ui.WithDialogs(() => Press(form, "button2"), f => Ui.Click(f, "Yes"));
                Assert.Equal(Read(factory).Menu.FileTop, Read(file).Menu.FileTop);
                form.Close();

                // A file with no factory copy is kept, and the failure is shown.
                string other = Path.Combine(CustomFolder, "SP999.xm_");
                // The copy gets a name with no counterpart among the shipped definitions.
                File.Copy(file, other, true);
                created.Add(other);
                Form1 second = Open(other);
                // Two dialogs are expected: Yes confirms the restore, and OK dismisses the failure
                // message.
                Ui.WithDialogs(() => Press(second, "button2"), f => Ui.Click(f, "Yes"), f => Ui.Click(f, "OK"));
                // The file must still load after the failed restore.
                Assert.NotNull(Read(other));
                second.Close();
            });
        }

        /// <summary>A customised copy of the factory definition with one text replaced.</summary>
        string EditedCopy(string from, string to)
        {
            string file = CustomCopy(FactoryDefinition());
            // Every occurrence is replaced. If the text is absent the copy stays unchanged, and
            // the test then exercises only the ordinary file.
            File.WriteAllText(file, File.ReadAllText(file).Replace(from, to));
            return file;
        }

        [Fact]
        public void UnusualDefinitionsAreEditedAndSaved()
        {
            Ui.Run(() =>
            {
                // A locked table item keeps its columns when its panel closes.
                string file = EditedCopy("<Item Title=\"OTFFileList\" type=\"ListView\"", "<Item Title=\"OTFFileList\" NotEditableList=\"true\" type=\"ListView\"");
                Form1 form = Open(file);
                TreeView tree = Tree(form);
                // Selecting the item and then another node opens and closes its panel, which is
                // the moment the columns must survive.
                tree.SelectedNode = Find(tree, n => n.Tag is ItemData && ((ItemData)n.Tag).Title == "OTFFileList");
                tree.SelectedNode = Find(tree, n => n.Text == "Menu");
                Press(form, "button1");
                form.Close();
                Assert.Equal("File name", Read(file).View.SelectMany(v => v.Item).First(i => i.Title == "OTFFileList").Column[0].Text);

                // Without an item titled PrintPattern the test-print patterns keep their own texts.
                file = EditedCopy("Title=\"PrintPattern\"", "Title=\"PatternChoice\"");
                form = Open(file);
                Press(form, "button1");
                form.Close();
                Assert.Contains(Read(file).TestPrint, t => t.Pattern.Count > 0 && t.Pattern[0].Text == "Slant line");

                // Without security texts the security panel closes without writing any back.
                file = EditedCopy("String>", "Note>");
                form = Open(file);
                tree = Tree(form);
                // The test passes if opening and leaving the security panel throws nothing.
                tree.SelectedNode = Find(tree, n => n.Text == "Security");
                tree.SelectedNode = Find(tree, n => n.Text == "Menu");
                form.Close();
            });
        }

        [Fact]
        public void EditsAndSavesTheMessageFile()
        {
            Ui.Run(() =>
            {
                Directory.CreateDirectory(CustomFolder);
                // The message file keeps the fixed name it has in the shipped json folder.
                string file = Path.Combine(CustomFolder, "DispMessage.jso_");
                File.Copy(Path.Combine(Root, "json", "eng", "DispMessage.jso_"), file, true);
                created.Add(file);
                Form1 form = Open(file);
                TreeView tree = Tree(form);
                Assert.Equal("Message", tree.Nodes[0].Text);
                tree.SelectedNode = tree.Nodes[0];
                DataGridView grid = (DataGridView)Panel<MenuItemForm>(form).Controls.Find("SelectMessage", true)[0];
                // Being verbatim, the cell gets backslash r and backslash n as literal characters;
                // the assertion expects a real CR LF in the saved CommandCode.
                grid.Rows[0].Cells[1].Value = @"First line\r\nsecond line";
                Press(form, "button1");
                form.Close();

                MessageEntry saved = MessageInfo.GetCustomMessageFromJson(file);
                Assert.Equal("First line\r\nsecond line", saved.Command[0].CommandCode);
            });
        }

        [Fact]
        public void MergeLaysTheOtherTextsOverTheBase()
        {
            Ui.Run(() =>
            {
                string baseFile = CustomCopy(FactoryDefinition());
                // The other and output files go to the temp folder, not the customised-files
                // folder.
                string other = Path.Combine(Path.GetTempPath(), "other.xm_");
                string output = Path.Combine(Path.GetTempPath(), "merged.xm_");
                created.Add(other); created.Add(output);
                PrinterInfo texts = Read(baseFile);
                texts.Menu.FileTop = "Localised file";
                texts.View[0].Text = "Localised view";
                Assert.True(new SavePrinterInfo().SavePrinter(other, texts));
                // Deleting the output first means it can only exist afterwards if the merge wrote
                // it.
                File.Delete(output);

                Form1 form = null;
                MergrFile dialog = null;
                // The merge dialog opens while the constructor runs, so construction happens
                // inside WithDialogs for the steps to answer it.
                Ui.WithDialogs(() => form = new Form1(SettingToolInfo.LoadSettingToolParam(), null, "MERGE"),
                    f =>
                    {
                        if (!(f is MergrFile)) return null;
                        // The boxes are ordered by vertical position, taken as base, other and
                        // output from the top down.
                        TextBox[] boxes = Ui.All(f).OfType<TextBox>().OrderBy(b => b.Top).ToArray();
                        boxes[0].Text = baseFile; boxes[1].Text = other; boxes[2].Text = output;
                        return Ui.Click(f, "Merge");
                    },
                    f => f is MergrFile ? null : Ui.Click(f, "OK"),
                    f => { dialog = f as MergrFile; return dialog == null ? null : Ui.Click(f, "Close"); });
                // A dialog shown with ShowDialog is not disposed by its close.
                dialog.Dispose();

                // Texts come from the other file, while the view count must match the base.
                PrinterInfo merged = Read(output);
                Assert.Equal("Localised file", merged.Menu.FileTop);
                Assert.Equal("Localised view", merged.View[0].Text);
                Assert.Equal(Read(baseFile).View.Count, merged.View.Count);
                // The merge dialog ends the editor: the form closes as soon as it loads.
                form.Show();
                Ui.Pump();
                Assert.True(form.IsDisposed || !form.Visible);
            });
        }

        [Fact]
        public void AMissingFileEndsTheEditor()
        {
            Ui.Run(() =>
            {
                // The path does not exist, so the editor must end while it loads.
                Form1 form = Open("/nonexistent/Missing.xm_");
                Assert.True(form.IsDisposed || !form.Visible);
            });
        }
    }
}
