/*
 * Creates user character files from small images drawn at test time and checks the bytes written.
 * The Answer helpers type paths into file dialogs and press message box buttons, recording each
 * box's text in the order answered. TempFolder gives each test its own folder. Each test picks
 * images through the source selector and may change codes, kind, resolution, location or
 * confirmation. It then calls CreateGaijiFile and parses the output with ReadCommands, which walks
 * the file command by command using the control code from the options.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BCP_Setting_Tool;
using Tests.Shared;
using Xunit;

namespace BCPSettingTool.Tests
{
    /// <summary>Answers for the dialogs the views open (Mono's file dialogs and message boxes).</summary>
    static class Answer
    {
        /// <summary>Types the names into a file dialog's name box and presses its Open/Save button.</summary>
        public static Func<Form, Action> FileDialog(string names)
        {
            return f =>
            {
                // The name box is the drop-down combo box whose type is not DirComboBox. Names may
                // hold several quoted paths, as the tests pass two images at once.
                ComboBox name = Ui.All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown && !(c.GetType().Name == "DirComboBox"));
                // Matching Open or Save lets the same answer serve both open and save dialogs.
                Button ok = Ui.All(f).OfType<Button>().FirstOrDefault(b => b.Text == "Open" || b.Text == "Save");
                if (name == null || ok == null) return null;
                return () => { name.Text = names; ok.PerformClick(); };
            };
        }

        /// <summary>Presses a message box's button and keeps its text.</summary>
        public static Func<Form, Action> Message(string button, List<string> texts)
        {
            return f =>
            {
                // Forms other than MessageBoxForm, and boxes without the button, get null and
                // record nothing, so texts keeps only answered boxes in the order answered.
                if (f.GetType().Name != "MessageBoxForm") return null;
                Action click = Ui.Click(f, button);
                if (click == null) return null;
                var field = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // An empty string is kept when the private text field is missing, so indexes into
                // texts still line up with the boxes.
                texts.Add(field == null ? "" : (string)field.GetValue(f));
                return click;
            };
        }

        public static string TempFolder(string name)
        {
            // Eight hex digits of a new GUID give each test its own folder.
            string dir = Path.Combine(Path.GetTempPath(), "bcp-" + name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    public class GaijiTests
    {
        // A 24 x 24 image, white, with a black box at x 4..11, y 2..21.
        static string BoxImage(string dir, string name)
        {
            string file = Path.Combine(dir, name);
            using (Bitmap b = new Bitmap(24, 24))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Black, 4, 2, 8, 20);
                }
                // Saved as PNG, and the L image below as BMP, so both formats are read.
                b.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            return file;
        }

        // A 12 x 24 image with an L: a column x 0..1, y 0..23 and a foot x 0..11, y 22..23.
        static string LImage(string dir, string name)
        {
            string file = Path.Combine(dir, name);
            using (Bitmap b = new Bitmap(12, 24))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Black, 0, 0, 2, 24);
                    g.FillRectangle(Brushes.Black, 0, 22, 12, 2);
                }
                b.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            return file;
        }

        static T Ctl<T>(Form1 form, string title) where T : Control
        {
            return (T)form.AppConfig.GetItemDataByTitle(title).ItemControl;
        }

        /// <summary>One command of the file: the text fields and the dot bytes.</summary>
        static List<KeyValuePair<string[], byte[]>> ReadCommands(byte[] file, byte[] control)
        {
            var list = new List<KeyValuePair<string[], byte[]>>();
            int pos = 0;
            while (pos < file.Length)
            {
                // Each command starts with the first control byte.
                Assert.Equal(control[0], file[pos]);
                int start = pos + 1;
                int commas = 0, p = start;
                // Scans to just past the eighth comma, since eight comma-terminated fields precede
                // the dots.
                while (commas < 8) { if (file[p] == ',') commas++; p++; }
                // Length p - start - 1 leaves off the last comma, so Split gives exactly eight
                // fields.
                string[] fields = Encoding.ASCII.GetString(file, start, p - start - 1).Split(',');
                int width = int.Parse(fields[5]), height = int.Parse(fields[6]);
                // Each dot row is padded to whole bytes. Width 8 and height 20 give 20 bytes;
                // width 12 and height 24 give 2 * 24 = 48.
                int length = (width + 7) / 8 * height;
                byte[] dots = file.Skip(p).Take(length).ToArray();
                // The dots are followed by the second and third control bytes, after which the
                // next command begins.
                Assert.Equal(control[1], file[p + length]);
                Assert.Equal(control[2], file[p + length + 1]);
                list.Add(new KeyValuePair<string[], byte[]>(fields, dots));
                pos = p + length + 2;
            }
            return list;
        }

        [Fact]
        public void CreatesAUserCharacterFileFromTwoImagesAndRefusesACodeOutsideTheRange()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                string dir = Answer.TempFolder("gaiji");
                string a = BoxImage(dir, "a.png"), b = LImage(dir, "b.bmp");
                string output = Path.Combine(dir, "out.dat");

                // "..." of the source picks the two images; they take the codes 20 and 21.
                ItemData source = form.AppConfig.GetItemDataByTitle("GaijiSource");
                // Two quoted paths in the name box select both images.
                Ui.WithDialogs(() => form.GaijiView.SelectFileOrPath(source), Answer.FileDialog("\"" + a + "\" \"" + b + "\""));
                ListBox list = Ctl<ListBox>(form, "GaijiList");
                Assert.Equal(new[] { "20H  a.png", "21H  b.bmp" }, list.Items.Cast<string>());
                Assert.Equal(0, list.SelectedIndex);
                // The unit text shows the code and the size of the black area, 8 x 20, not the 24
                // x 24 image.
                Assert.Equal("20H  8 x 20", form.AppConfig.GetItemDataByTitle("GaijiImage").ItemUnit.Text);

                // The second one is typed a code below 20: refused, it keeps 21; then 41 is taken.
                list.SelectedIndex = 1;
                NumericUpDown code = Ctl<NumericUpDown>(form, "GaijiCode");
                Assert.Equal(0x21, (int)code.Value);
                var texts = new List<string>();
                TextBox typed = Ui.All(code).OfType<TextBox>().First();
                typed.Text = "1F";
                // GaijiCode_Leave is called directly to run the check made on leaving the field.
                // 1F is below the range 20 to FF, so the error box is answered and its text
                // recorded.
                Ui.WithDialogs(() => form.GaijiView.GaijiCode_Leave(code, EventArgs.Empty), Answer.Message("OK", texts));
                Assert.Equal(string.Format(form.AppConfig.GetDispMessage("GaijiCodeRangeError"), 0x20, 0xFF), texts[0]);
                Assert.Equal("21H  b.bmp", list.Items[1]);
                typed.Text = "41";
                form.GaijiView.GaijiCode_Leave(code, EventArgs.Empty);
                Assert.Equal("41H  b.bmp", list.Items[1]);

                Ctl<TextBox>(form, "GaijiDest").Text = output;
                Ui.WithDialogs(() => form.GaijiView.CreateGaijiFile(), Answer.Message("OK", texts));
                // The options' control code frames each command in the file.
                var commands = ReadCommands(File.ReadAllBytes(output), form.AppConfig.Option.ControlCode);
                // Field 2 is the code: 20 for the first image and the accepted 41 for the second.
                Assert.Equal(new[] { "20", "41" }, commands.Select(c => c.Key[2]));
                form.Close();
            });
        }

        [Fact]
        public void EachCharacterIsAHeaderOfCodeOffsetsAndSizeFollowedByItsDotRows()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                string dir = Answer.TempFolder("gaiji");
                string a = BoxImage(dir, "a.png"), b = LImage(dir, "b.bmp");
                string output = Path.Combine(dir, "out.dat");
                Ui.WithDialogs(() => form.GaijiView.SelectFileOrPath(form.AppConfig.GetItemDataByTitle("GaijiSource")),
                               Answer.FileDialog("\"" + a + "\" \"" + b + "\""));
                Ctl<TextBox>(form, "GaijiDest").Text = output;
                Ui.WithDialogs(() => form.GaijiView.CreateGaijiFile(), Answer.Message("OK", new List<string>()));

                byte[] file = File.ReadAllBytes(output);
                byte[] control = form.AppConfig.Option.ControlCode;
                // location, kind (cell height), code, left, top, width, height, gap (LabelGap 2)
                byte[] box = new[] { control[0] }.Concat(Encoding.ASCII.GetBytes("XD0,024,20,004,002,008,020,002,"))
                    .Concat(Enumerable.Repeat((byte)0xFF, 20)).Concat(new[] { control[1], control[2] }).ToArray();
                // The whole first command of the box image. It holds 20 bytes of 0xFF because each
                // 8-dot row of the box is fully black.
                Assert.Equal(box, file.Take(box.Length).ToArray());
                var l = ReadCommands(file, control)[1];
                // The L keeps its full 12 x 24 size at offset 0, 0, since black reaches every
                // edge.
                Assert.Equal(new[] { "XD0", "024", "21", "000", "000", "012", "024", "002" }, l.Key);
                // Two bytes a row, the leftmost dot in the top bit: 22 rows of the column, 2 of the foot.
                Assert.Equal(Enumerable.Repeat(new byte[] { 0xC0, 0x00 }, 22).SelectMany(x => x)
                             .Concat(Enumerable.Repeat(new byte[] { 0xFF, 0xF0 }, 2).SelectMany(x => x)), l.Value);
                form.Close();
            });
        }

        [Fact]
        public void KindResolutionAndLocationGoIntoTheHeaderAndTheConfirmCheckLetsCharactersBeLeftOut()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                string dir = Answer.TempFolder("gaiji");
                string black = Path.Combine(dir, "black.png");
                using (Bitmap bmp = new Bitmap(24, 24))
                {
                    // A 24 x 24 image that is black all over.
                    using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Black);
                    bmp.Save(black, System.Drawing.Imaging.ImageFormat.Png);
                }
                string box = BoxImage(dir, "box.png");
                string output = Path.Combine(dir, "out.dat");
                Ui.WithDialogs(() => form.GaijiView.SelectFileOrPath(form.AppConfig.GetItemDataByTitle("GaijiSource")),
                               Answer.FileDialog("\"" + black + "\" \"" + box + "\""));

                // 48 dots at 300 dpi: a cell of 48 * 300 / 203 = 70 dots; the images are converted again.
                Ctl<ComboBox>(form, "GaijiKind").SelectedIndex = 1;
                ItemData resolution = form.AppConfig.GetItemDataByTitle("GaijiResolution");
                ((ComboBox)resolution.ItemControl).SelectedIndex = 1;
                // Change_GaijiResolution is called directly after setting the index.
                form.GaijiView.Change_GaijiResolution(resolution);
                Ctl<ComboBox>(form, "GaijiLocation").SelectedIndex = 1;
                // 48 * 300 / 203 = 70.9, cut to 70, for both sides of the first image.
                Assert.Equal("20H  70 x 70", form.AppConfig.GetItemDataByTitle("GaijiImage").ItemUnit.Text);

                // Confirm each character: yes to the first, no to the second.
                CheckBox confirm = Ctl<CheckBox>(form, "GaijiConfirmCheck");
                confirm.Checked = true;
                // ConfirmCheck is called directly with the new state.
                form.GaijiView.ConfirmCheck(confirm.Checked);
                Ctl<TextBox>(form, "GaijiDest").Text = output;
                var texts = new List<string>();
                Ui.WithDialogs(() => form.GaijiView.CreateGaijiFile(),
                               Answer.Message("Yes", texts), Answer.Message("No", texts), Answer.Message("OK", texts));
                // texts[1] holds the second message box, the confirmation naming code 21 and
                // box.png.
                Assert.Equal(string.Format(form.AppConfig.GetDispMessage("GaijiConfirmMessage"), 0x21, "box.png"), texts[1]);

                var commands = ReadCommands(File.ReadAllBytes(output), form.AppConfig.Option.ControlCode);
                // With the box declined, only the black image's command is written.
                Assert.Single(commands);
                // Location index 1 gives XD1; the kind and both sizes are 070.
                Assert.Equal(new[] { "XD1", "070", "20", "000", "000", "070", "070", "002" }, commands[0].Key);
                // A row of 70 dots takes (70 + 7) / 8 = 9 bytes. The first 8 hold 64 dots, all
                // black, while the ninth mixes the last 6 dots with padding and is skipped.
                Assert.All(commands[0].Value.Where((x, i) => i % 9 < 8), x => Assert.Equal(0xFF, x));
                form.Close();
            });
        }
    }
}
