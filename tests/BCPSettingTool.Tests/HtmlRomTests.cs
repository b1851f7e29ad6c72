/*
 * Builds HTML and WMON ROM images from a temporary source tree through the form's HtmlXmlView and
 * checks the result byte by byte. SourceFolder lays out the tree. ShowSources sets the ROM type
 * and path as a user would and rebuilds the source list. Each test then calls CreateRomFile with
 * its save dialog and message box answered in advance. Rows flattens any list view into
 * pipe-joined strings so file lists compare as arrays, and BigEndian32 reads the counts, offsets
 * and sizes the ROM stores most significant byte first.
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
    public class HtmlRomTests
    {
        // html/index.htm, html/sub/page.xml, image/logo.png, wmon/status.xml and a stray file at the top.
        static string SourceFolder()
        {
            // The list sizes follow from these contents: index.htm is 33 bytes, page.xml 28,
            // logo.png 6 and status.xml 22. readme.txt lies outside every type's folders and must
            // not appear in any list.
            string dir = Answer.TempFolder("html");
            Directory.CreateDirectory(Path.Combine(dir, "html", "sub"));
            Directory.CreateDirectory(Path.Combine(dir, "image"));
            Directory.CreateDirectory(Path.Combine(dir, "wmon"));
            File.WriteAllText(Path.Combine(dir, "html", "index.htm"), "<html><body>Printer</body></html>");
            File.WriteAllText(Path.Combine(dir, "html", "sub", "page.xml"), "<?xml version=\"1.0\"?><page/>");
            File.WriteAllBytes(Path.Combine(dir, "image", "logo.png"), new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x00, 0xFF });
            File.WriteAllText(Path.Combine(dir, "wmon", "status.xml"), "<status>ready</status>");
            File.WriteAllText(Path.Combine(dir, "readme.txt"), "not in any ROM");
            return dir;
        }

        // Picks the ROM type and the source folder the way the combo and the "..." button do.
        static void ShowSources(Form1 form, int type, string folder)
        {
            ((ComboBox)form.AppConfig.GetItemDataByTitle("HtmlType").ItemControl).SelectedIndex = type;
            ItemData path = form.AppConfig.GetItemDataByTitle("HtmlSourcePath");
            ((TextBox)path.ItemControl).Text = folder;
            // The path text is set before this call because CreateSourceList is handed the item
            // whose TextBox now holds the folder.
            form.HtmlXmlView.CreateSourceList(path);
        }

        static string[] Rows(Form1 form, string title)
        {
            // Each row becomes its subitem texts joined by '|'; the index.htm row, for example,
            // reads "html/index.htm|33|html", that is relative name, byte size and folder.
            return ((ListView)form.AppConfig.GetItemDataByTitle(title).ItemControl).Items.Cast<ListViewItem>()
                .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
        }

        static uint BigEndian32(byte[] b, int at)
        {
            // Bytes combine most significant first, so {0x00,0x00,0x05,0x00} gives 1280. A first
            // byte of 0x80 or more makes the shifted int negative, but the cast to uint keeps the
            // same bits.
            return (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);
        }

        [Fact]
        public void CreatesARomForEachTypeThatTheFirmwareDownloadListAccepts()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                string src = SourceFolder();
                string outDir = Answer.TempFolder("rom");
                Button create = (Button)form.AppConfig.GetItemDataByTitle("CreteRomFileButton").ItemControl;
                // With no source folder chosen there is nothing to pack, so the create button
                // starts disabled.
                Assert.False(create.Enabled);

                // Type 0 takes the html and image folders; wmon/status.xml and readme.txt stay out
                // of this list.
                ShowSources(form, 0, src);
                Assert.Equal(new[] { "html/index.htm|33|html", "html/sub/page.xml|28|html", "image/logo.png|6|image" }, Rows(form, "HtmlRomFileList"));
                Assert.Equal(new[] { Path.Combine(src, "html"), Path.Combine(src, "image") },
                             ((ListBox)form.AppConfig.GetItemDataByTitle("HtmlSourceList").ItemControl).Items.Cast<string>());
                Assert.True(create.Enabled);
                var texts = new List<string>();
                string html = Path.Combine(outDir, "html.rom");
                // texts collects every message shown, so texts[0] belongs to this ROM and texts[1]
                // to the WMON ROM below; the later assert depends on that order.
                Ui.WithDialogs(() => form.HtmlXmlView.CreateRomFile(), Answer.FileDialog(html), Answer.Message("OK", texts));

                // Changing the type lists the other type's folders.
                ((ComboBox)form.AppConfig.GetItemDataByTitle("HtmlType").ItemControl).SelectedIndex = 1;
                // Type 1 lists only the wmon folder, here the 22-byte status.xml.
                Assert.Equal(new[] { "wmon/status.xml|22|wmon" }, Rows(form, "HtmlRomFileList"));
                string wmon = Path.Combine(outDir, "wmon.rom");
                Ui.WithDialogs(() => form.HtmlXmlView.CreateRomFile(), Answer.FileDialog(wmon), Answer.Message("OK", texts));
                Assert.Equal(string.Format(form.AppConfig.GetDispMessage("WriteCompleteMessage"), wmon), texts[1]);

                // Both go into the firmware download list, by section, board and address.
                Ui.WithDialogs(() => form.FirmDLView.AddDownloadFile(), Answer.FileDialog("\"" + html + "\" \"" + wmon + "\""));
                string[] rows = Rows(form, "FirmwareFileList");
                Assert.Equal(2, rows.Length);
                // The columns are path, section, two empty ones, load address and size in hex.
                // 0x500 is 1280, which is 1024 KB of ROM plus 256; for WMON, 0x300 is 768, which
                // is 512 KB plus 256.
                Assert.StartsWith(html + "|HTML|||00400000|00000500|", rows[0]);
                Assert.StartsWith(wmon + "|WMON|||00500000|00000300|", rows[1]);
                form.Close();
            });
        }

        [Fact]
        public void TheRomIsHeaderThenAFileTableWithTheFilesPaddedToTheRomSizeThenTheFooterBlock()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                string src = SourceFolder();
                string rom = Path.Combine(Answer.TempFolder("rom"), "html.rom");
                ShowSources(form, 0, src);
                Ui.WithDialogs(() => form.HtmlXmlView.CreateRomFile(), Answer.FileDialog(rom), Answer.Message("OK", new List<string>()));
                byte[] b = File.ReadAllBytes(rom);
                int size = 1048576;
                // The file is a 288-byte header, then the 1 MB ROM area, then a 256 KB footer
                // block.
                Assert.Equal(288 + size + 262144, b.Length);

                // Header: start, section, address, then ESC LD; address, size (KB + 256) LF NUL ESC LP;
                Assert.Equal("BAR     ", Encoding.ASCII.GetString(b, 0, 8));
                Assert.Equal("HTML", Encoding.ASCII.GetString(b, 128, 16).Trim());
                Assert.Equal("00400000", Encoding.ASCII.GetString(b, 144, 16).Trim());
                // These 17 bytes at offset 271 hold the load address 0x00400000 in four bytes and
                // the size 0x0500 (1280) in two, both big-endian.
                Assert.Equal(new byte[] { 0x1B, (byte)'L', (byte)'D', (byte)';', 0x00, 0x40, 0x00, 0x00, (byte)',', 0x05, 0x00, 0x0A, 0x00, 0x1B, (byte)'L', (byte)'P', (byte)';' },
                             b.Skip(271).Take(17).ToArray());

                // Data: count, 128-byte entries (name, offset, size), the files, 0xFF to the ROM size.
                byte[] data = b.Skip(288).Take(size).ToArray();
                Assert.Equal(3u, BigEndian32(data, 0));
                string[] names = { "html/index.htm", "html/sub/page.xml", "image/logo.png" };
                string[] files = { Path.Combine(src, "html", "index.htm"), Path.Combine(src, "html", "sub", "page.xml"), Path.Combine(src, "image", "logo.png") };
                // The first file follows the count word and the three entries: 4 + 3 * 128 = 388.
                // The files then sit back to back at 388, 421 and 449, with no gap between them.
                uint at = 4 + 3 * 128;
                for (int i = 0; i < 3; i++)
                {
                    int entry = 4 + i * 128;
                    // Each entry holds 120 bytes of UTF-8 name padded with NUL, then the offset
                    // and the size as big-endian words.
                    Assert.Equal(names[i], Encoding.UTF8.GetString(data, entry, 120).TrimEnd('\0'));
                    byte[] content = File.ReadAllBytes(files[i]);
                    Assert.Equal(at, BigEndian32(data, entry + 120));
                    Assert.Equal((uint)content.Length, BigEndian32(data, entry + 124));
                    Assert.Equal(content, data.Skip((int)at).Take(content.Length).ToArray());
                    at += (uint)content.Length;
                }
                // From offset 455 to the end of the 1 MB area, every byte must be 0xFF.
                Assert.All(data.Skip((int)at), x => Assert.Equal(0xFF, x));

                // Footer block: zeros, then the footer in its last 256 bytes.
                byte[] block = b.Skip(288 + size).ToArray();
                Assert.All(block.Take(262144 - 256), x => Assert.Equal(0, x));
                byte[] footer = block.Skip(262144 - 256).ToArray();
                // The footer repeats the size word (1280) and the load address.
                Assert.Equal(1280u, BigEndian32(footer, 0));
                Assert.Equal(0x00400000u, BigEndian32(footer, 4));
                Assert.Equal("HTML", Encoding.ASCII.GetString(footer, 80, 16).Trim());
                Assert.Equal("P1", Encoding.ASCII.GetString(footer, 96, 4).Trim());
                Assert.Equal("HTML", Encoding.ASCII.GetString(footer, 100, 8).Trim());
                Assert.Equal("ZENLAVO LOADF", Encoding.ASCII.GetString(footer, 240, 13));
                Assert.Equal(0x58, footer[255]);
                // The checksum makes data and footer sum to zero; the header carries the sum itself.
                Assert.Equal(0, (data.Sum(x => x) + footer.Sum(x => x)) % 256);
                // The four header characters at 96 are the two hex digits of 256 minus
                // footer[254], followed by "00". If footer[254] is 0x30, they read "D000".
                Assert.Equal(string.Format("{0:X2}00", (256 - footer[254]) % 256), Encoding.ASCII.GetString(b, 96, 4));
                form.Close();
            });
        }

        [Fact]
        public void FilesLargerThanTheRomAreRefusedBeforeAnyFileIsAskedFor()
        {
            Ui.Run(() =>
            {
                Tool.Fresh();
                Form1 form = Tool.Start();
                string src = SourceFolder();
                // This 512 KB file alone fills the whole WMON ROM.
                File.WriteAllBytes(Path.Combine(src, "wmon", "big.bin"), new byte[524288]);
                ShowSources(form, 1, src);
                // The used size counts a 4-byte count word, a 128-byte entry per file and the file
                // bytes: 4 + 2 * 128 + 22 + 524288 = 524570, against the 524288 bytes a WMON ROM
                // holds.
                Assert.Equal("524570 / 524288", form.AppConfig.GetItemDataByTitle("HtmlSourceList").ItemUnit.Text);
                var texts = new List<string>();
                // Only a message answer is supplied and no file dialog, so the size check has to
                // refuse before any save dialog would open.
                Ui.WithDialogs(() => form.HtmlXmlView.CreateRomFile(), Answer.Message("OK", texts));
                Assert.Equal(string.Format(form.AppConfig.GetDispMessage("HtmlRomSizeOver"), 524570, 524288), texts[0]);
                form.Close();
            });
        }
    }
}
