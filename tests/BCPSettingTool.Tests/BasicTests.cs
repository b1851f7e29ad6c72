/*
 * Tests the BASIC encoder and the DownloadBASIC view. BASICEncode turns a source or data file into
 * a buffer of block frames. Frames splits that buffer back into command text, payload and
 * checksum, so the tests can check the layout, keyword codes, block numbers and sums, and after a
 * refusal they read the encoder's last error message. The UI tests drive Form1 through grid button
 * clicks and file dialogs. Two of them send to a StandIn printer and compare its operation log,
 * allocation and stored files with the encoder's own output.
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
    /// BASIC download: the encoder's block layout, program format, rules and errors.
    /// </summary>
    public class BasicTests
    {
        /// <summary>
        /// One folder is shared by every test, and some tests reuse a file name (main.bas), so each
        /// test writes its file again just before encoding it.
        /// </summary>
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "bcp-basic");

        /// <summary>
        /// The text is written as ASCII bytes with no conversion, so a lone CR or LF in a source
        /// reaches the encoder as written; the Linefeed Error cases depend on this.
        /// </summary>
        static string Source(string name, string text)
        {
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, name);
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes(text));
            return path;
        }

        /// <summary>One block frame: LDB command, then the LP payload and its checksum.</summary>
        public class Frame
        {
            public string Ldb;
            public byte[] Payload;
            public byte CheckSum;
            /// <summary>
            /// The first 12 payload bytes hold the stored name, padded with NUL, which TrimEnd
            /// removes.
            /// </summary>
            public string Name { get { return Encoding.ASCII.GetString(Payload, 0, 12).TrimEnd('\0'); } }
            /// <summary>
            /// The data length is big-endian in payload bytes 12 and 13, so 0x03,0xF0 reads as 3 *
            /// 256 + 240 = 1008.
            /// </summary>
            public int Length { get { return Payload[12] * 256 + Payload[13]; } }
            /// <summary>
            /// Data starts after the 16-byte header and runs for Length bytes; bytes after that are
            /// block padding.
            /// </summary>
            public byte[] Data { get { return Payload.Skip(16).Take(Length).ToArray(); } }
        }

        /// <summary>Splits an encoded buffer into its frames (control codes ESC, LF, NUL).</summary>
        public static List<Frame> Frames(byte[] buffer, int blockKB)
        {
            // Each frame is ESC, command text, LF NUL, then ESC "LP;", a payload of exactly
            // blockKB * 1024 bytes, LF NUL and one checksum byte. blockKB must equal the size
            // given to the encoder or every later frame is read out of step.
            List<Frame> frames = new List<Frame>();
            int p = 0;
            while (p < buffer.Length)
            {
                // A frame that does not begin with ESC fails the test here instead of being
                // skipped.
                Assert.Equal(0x1B, buffer[p]);
                // The command text ends at the first LF NUL pair after the ESC.
                int end = p + 1;
                while (!(buffer[end] == 0x0A && buffer[end + 1] == 0x00)) end++;
                Frame f = new Frame { Ldb = Encoding.ASCII.GetString(buffer, p + 1, end - p - 1) };
                p = end + 2;
                Assert.Equal("\u001bLP;", Encoding.ASCII.GetString(buffer, p, 4));
                // The payload is always a full block, whatever the data length, so the read
                // position moves by the block size and not by Length.
                f.Payload = buffer.Skip(p + 4).Take(blockKB * 1024).ToArray();
                p += 4 + blockKB * 1024;
                Assert.Equal(new byte[] { 0x0A, 0x00 }, buffer.Skip(p).Take(2).ToArray());
                // The checksum byte comes after the closing LF NUL and is not part of the payload.
                f.CheckSum = buffer[p + 2];
                p += 3;
                frames.Add(f);
            }
            return frames;
        }

        [Fact]
        public void ProgramBecomesKeywordCodedRecordsInOneChecksummedBlock()
        {
            // The source has a blank line, a name that starts with a keyword (TOTAL) and keywords
            // after REM, so one block shows every rule at once.
            string path = Source("prog.bas", "10 PRINT CHR$(65)\r\n\r\n20 TOTAL=1:REM PRINT\r\n30 GOTO 10\r\n");
            BASICEncode encoder = new BASICEncode(1, BasicEncodeType.BEX);
            byte[] buffer;
            int used;
            // Block 7 and true (the main program) give the command "LDB;07,00"; used comes back as
            // the number of blocks the buffer holds.
            Assert.True(encoder.EncodeProgram(path, 7, true, out buffer, out used));
            Assert.Equal(1, used);

            Frame f = Frames(buffer, 1).Single();
            Assert.Equal("LDB;07,00", f.Ldb);
            Assert.Equal("PROG.BAS", f.Name);
            // Payload bytes 14 and 15 are 0xF0,0x00 for a program block.
            Assert.Equal(new byte[] { 0xF0, 0x00 }, f.Payload.Skip(14).Take(2).ToArray());
            // The rest of a program block after its data is filled with 0xFF.
            Assert.All(f.Payload.Skip(16 + f.Length), b => Assert.Equal(0xFF, b));
            // The checksum is chosen so that the payload sum plus the checksum is 0 modulo 256.
            Assert.Equal(0, (f.Payload.Sum(b => b) + f.CheckSum) % 256);

            // PRINT is statement 10, CHR$ function 24, REM statement 54, GOTO statement 51; the
            // blank line is left out; TOTAL is a name, not TO + TAL; text after REM stays as it is.
            List<byte> expected = new List<byte>();
            // Each record starts with its own byte count: 12 here is 3 leading bytes, 0x8A, the
            // space, 0xFF 0x98, "(65)" and the closing 0. Its third byte is the line number.
            // Statement n is coded 0x80 + n (PRINT 10 gives 0x8A), and function n is 0xFF followed
            // by 0x80 + n (CHR$ 24 gives 0x98).
            expected.AddRange(new byte[] { 12, 0, 10, 0x8A, (byte)' ', 0xFF, 0x98 });
            expected.AddRange(Encoding.ASCII.GetBytes("(65)"));
            expected.Add(0);
            expected.AddRange(new byte[] { 19, 0, 20 });
            expected.AddRange(Encoding.ASCII.GetBytes("TOTAL=1:"));
            // REM is statement 54, so 0x80 + 54 = 0xB6.
            expected.Add(0xB6);
            expected.AddRange(Encoding.ASCII.GetBytes(" PRINT"));
            expected.Add(0);
            // 8 bytes: 3 leading bytes, GOTO's 0x80 + 51 = 0xB3, the three characters " 10" and
            // the closing 0.
            expected.AddRange(new byte[] { 8, 0, 30, 0xB3 });
            expected.AddRange(Encoding.ASCII.GetBytes(" 10"));
            // Two zero bytes after the last record end the program data.
            expected.AddRange(new byte[] { 0, 0 });
            Assert.Equal(expected.ToArray(), f.Data);

            // The system program is kind 01.
            Assert.True(encoder.EncodeProgram(path, 0, false, out buffer, out used));
            Assert.Equal("LDB;00,01", Frames(buffer, 1).Single().Ldb);
        }

        [Fact]
        public void TheEncodeTypeChoosesTheStatementTable()
        {
            string path = Source("table.bas", "SEARCHCMDC\r\nSETPRTPARAM\r\n");
            byte[] bep, bex;
            int used;
            Assert.True(new BASICEncode(1, BasicEncodeType.BEP).EncodeProgram(path, 0, true, out bep, out used));
            Assert.True(new BASICEncode(1, BasicEncodeType.BEX).EncodeProgram(path, 0, true, out bex, out used));
            // Both tables give entry 99 the code 0xE3: SEARCHCMDC in BEP, SETPRTPARAM in the default.
            byte[] searchRaw = Encoding.ASCII.GetBytes("SEARCHCMDC");
            byte[] setRaw = Encoding.ASCII.GetBytes("SETPRTPARAM");
            // With BEP the first line becomes the 5-byte record 5,0,0,0xE3,0, and SETPRTPARAM,
            // which has no code in that table, stays as ASCII text in a record of 4 + its length.
            byte[] bepData = new byte[] { 5, 0, 0, 0xE3, 0 }.Concat(new byte[] { (byte)(4 + setRaw.Length), 0, 0 }).Concat(setRaw).Concat(new byte[] { 0, 0 }).ToArray();
            byte[] bexData = new byte[] { (byte)(4 + searchRaw.Length), 0, 0 }.Concat(searchRaw).Concat(new byte[] { 0, 5, 0, 0, 0xE3, 0, 0 }).ToArray();
            Assert.Equal(bepData, Frames(bep, 1).Single().Data);
            Assert.Equal(bexData, Frames(bex, 1).Single().Data);
        }

        [Fact]
        public void DataFilesSpanBlocksUnderTheirStoredName()
        {
            // Each byte is i * 7 cut to a byte, so the content is not uniform and a misplaced
            // block would show in the comparison.
            byte[] content = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            string path = Path.Combine(Folder, "plu.dat");
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(path, content);
            BASICEncode encoder = new BASICEncode(1, BasicEncodeType.BEX);
            byte[] buffer;
            int used;

            // 1008 data bytes fit in a 1 KB block after the 16-byte header.
            Assert.True(encoder.EncodeData(path, 5, out buffer, out used, 3));
            // 3000 data bytes need three 1 KB blocks, numbered from the given block 5 with kind 02
            // for data.
            Assert.Equal(3, used);
            List<Frame> frames = Frames(buffer, 1);
            Assert.Equal(new[] { "LDB;05,02", "LDB;06,02", "LDB;07,02" }, frames.Select(f => f.Ldb));
            Assert.All(frames, f => Assert.Equal("PLU.DAT", f.Name));
            // 1008 + 1008 + 984 = 3000.
            Assert.Equal(new[] { 1008, 1008, 984 }, frames.Select(f => f.Length));
            Assert.All(frames, f => Assert.Equal(0, (f.Payload.Sum(b => b) + f.CheckSum) % 256));
            Assert.Equal(content, frames.SelectMany(f => f.Data).ToArray());

            // Types 0-2 are the Z-mode system parameters, initial values and D-mode parameters.
            string[] names = { "ZEBRAPRM.TXT", "ZDEFAULT.TXT", "DPARAM.TXT" };
            // Types 0 to 2 store the file under a fixed name whatever its own name is; type 3
            // keeps the file's own name in upper case.
            for (byte type = 0; type < 3; type++)
            {
                Assert.True(encoder.EncodeData(path, 0, out buffer, out used, type));
                Assert.Equal(names[type], Frames(buffer, 1)[0].Name);
            }
        }

        [Theory]
        [InlineData("10 PRINT 1\rPRINT 2\r\n", "1 : Linefeed Error")]
        [InlineData("PRINT 1\r\nPRINT 2\nPRINT 3\r\n", "2 : Linefeed Error")]
        [InlineData("FOR I=1 TO 3\r\nPRINT I\r\n", "1 : FOR and NEXT Error")]
        [InlineData("PRINT 1\r\nNEXT I\r\n", "2 : FOR and NEXT Error")]
        [InlineData("FOR I=1 TO 2:FOR J=1 TO 2\r\nNEXT J,I\r\nNEXT\r\n", "3 : FOR and NEXT Error")]
        [InlineData("WHILE A\r\nWEND\r\nWEND\r\n", "3 : WHILE and WEND Error")]
        [InlineData("WHILE A<3\r\nA=A+1\r\n", "1 : WHILE and WEND Error")]
        [InlineData("PRINT 1\r\nGOTO *LOOP\r\n", "2 : Label or Line number Error")]
        [InlineData("*A\r\nPRINT 1\r\n*A\r\n", "3 : Label or Line number Error")]
        [InlineData("20 PRINT 1\r\n10 PRINT 2\r\n", "2 : Label or Line number Error")]
        [InlineData("10 GOSUB 30\r\n20 END\r\n", "1 : Label or Line number Error")]
        [InlineData("10 ON X GOTO 10,40\r\n", "1 : Label or Line number Error")]
        [InlineData("OPEN \"F\" FOR INPUT AS #1\r\n*TOP\r\nIF EOF(1) THEN *DONE ELSE GOTO *TOP\r\n*DONE\r\nCLOSE #1\r\n", "")]
        public void ASyntaxErrorIsRefusedWithItsLine(string program, string message)
        {
            string path = Source("syntax.bas", program);
            // These encoders use 4 KB blocks.
            BASICEncode encoder = new BASICEncode(4, BasicEncodeType.BEX);
            byte[] buffer;
            int used;
            // Encoding succeeds exactly when no error message is expected; each error reads as
            // "line : kind".
            Assert.Equal(message == "", encoder.EncodeProgram(path, 0, true, out buffer, out used));
            // After a successful encoding the last error message is the empty string.
            Assert.Equal(message, encoder.GetLastErrorMessage());
        }

        static string Lines(int count, Func<int, string> line)
        {
            // Every generated line ends in CR LF, so no Linefeed Error comes between a test and
            // the limit it checks.
            return string.Concat(Enumerable.Range(0, count).Select(i => line(i) + "\r\n"));
        }

        public static IEnumerable<object[]> Limits()
        {
            string longString = new string('X', 240);
            // The system program's limits; the main program takes the same source unless the limit
            // is the same for both.
            yield return new object[] { Lines(201, i => "*L" + i), "Label over 200", false };
            yield return new object[] { Lines(2001, i => "A=1"), "Line over 2000", false };
            yield return new object[] { Lines(101, i => "WHILE A:WEND"), "WHILE over 100", false };
            yield return new object[] { Lines(201, i => "FOR I=1 TO 2:NEXT"), "FOR over 200", false };
            yield return new object[] { Lines(257, i => "V" + i + "=1"), "Variable over 256", false };
            // 200 lines with 240 characters each encode to more than 43.5 KB.
            yield return new object[] { Lines(200, i => "PRINT \"" + longString + "\""), "Encoded Program size over 43.5kbyte", false };
            yield return new object[] { Lines(51, i => "DIM A" + i + "(3)"), "Array Variable over 50", true };
            // A single line of 260 characters is too long when encoded, for either program kind.
            yield return new object[] { "PRINT \"" + new string('X', 260) + "\"\r\n", "1 : Encoded Line Length Over Error", true };
        }

        [Theory]
        [MemberData(nameof(Limits))]
        public void TheSystemProgramHasSmallerLimitsThanTheMainProgram(string program, string message, bool mainRefused)
        {
            string path = Source("limit.bas", program);
            BASICEncode encoder = new BASICEncode(4, BasicEncodeType.BEX);
            byte[] buffer;
            int used;
            // false encodes the source as the system program.
            Assert.False(encoder.EncodeProgram(path, 0, false, out buffer, out used));
            Assert.Equal(message, encoder.GetLastErrorMessage());
            // Only the last two sources are refused as the main program as well.
            Assert.Equal(mainRefused, !encoder.EncodeProgram(path, 0, true, out buffer, out used));
        }

        [Fact]
        public void AFileThatCannotBeReadIsAnEncodingFailure()
        {
            BASICEncode encoder = new BASICEncode(4, BasicEncodeType.BEX);
            byte[] buffer;
            int used;
            // A missing file and an empty data file both give the same generic failure message.
            Assert.False(encoder.EncodeProgram(Path.Combine(Folder, "none.bas"), 0, true, out buffer, out used));
            Assert.Equal("Encoding failure", encoder.GetLastErrorMessage());
            Assert.False(encoder.EncodeData(Source("empty.dat", ""), 0, out buffer, out used, 3));
            Assert.Equal("Encoding failure", encoder.GetLastErrorMessage());
        }
    
        /// <summary>A click on a grid cell's button, as the grid raises it.</summary>
        public static void ClickCell(DataGridView grid, int column, int row)
        {
            // OnCellContentClick is protected, so it is called by reflection, the same way the
            // grid raises it for a click on a button cell.
            typeof(DataGridView).GetMethod("OnCellContentClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(column, row) });
            // Pumping messages lets the click's handlers and any dialog they open run before the
            // caller checks the grid.
            Ui.Pump();
        }

        /// <summary>Presses a message box's button and keeps its text.</summary>
        public static Func<Form, Action> MessageBox(string button, List<string> texts)
        {
            return f =>
            {
                // Returning null turns the form down, so other handlers passed to Ui.WithDialogs
                // can take it.
                if (f.GetType().Name != "MessageBoxForm") return null;
                Action click = Ui.Click(f, button);
                if (click == null) return null;
                var field = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // The shown text comes from a private field of the message box form; it is
                // recorded as "" if the field is absent.
                texts.Add(field == null ? "" : (string)field.GetValue(f));
                return click;
            };
        }

        [Fact]
        public void ChosenFilesShowTheirBlocksAndABadProgramIsRefusedWithItsLine()
        {
            string good = Source("good.bas", "10 PRINT 1\r\n20 GOTO 10\r\n");
            string bad = Source("bad.bas", "FOR I=1 TO 2\r\nNEXT\r\nNEXT\r\n");
            string data = Path.Combine(Folder, "data.dat");
            File.WriteAllBytes(data, new byte[5000]);
            Ui.Run(() =>
            {
                // Tool.Fresh runs before Start so the view begins with six empty rows.
                Tool.Fresh();
                Form1 form = Tool.Start();
                form.AppConfig.IFList[0].fCheck = true;
                Tool.ShowView(form, "DownloadBASIC");
                DataGridView grid = (DataGridView)form.AppConfig.GetItemDataByTitle("BasicFileList").ItemControl;
                Control start = form.AppConfig.GetItemDataByTitle("StartBASICDownload").ItemControl;
                Assert.Equal(6, grid.Rows.Count);

                Ui.WithDialogs(() => ClickCell(grid, 4, 0), ZModeTests.FileDialog(good));
                // Column 2 is the block count, column 3 the chosen path and column 4 the choose
                // button.
                Assert.Equal("1", grid[2, 0].Value.ToString());
                Assert.Equal(good, grid[3, 0].Value);
                Assert.True(start.Enabled);

                // The last row is for more data: a file there adds a row that starts after it.
                Ui.WithDialogs(() => ClickCell(grid, 4, 5), ZModeTests.FileDialog(data));
                Assert.Equal("2", grid[2, 5].Value.ToString());
                Assert.Equal(7, grid.Rows.Count);
                // Column 1 of the added row holds its start block.
                Assert.Equal("2", grid[1, 6].Value.ToString());

                List<string> texts = new List<string>();
                Ui.WithDialogs(() => ClickCell(grid, 4, 1), ZModeTests.FileDialog(bad), MessageBox("OK", texts));
                Assert.Equal(new[] { "3 : FOR and NEXT Error" }, texts);
                // A refused program leaves its row with no blocks.
                Assert.Equal("0", grid[2, 1].Value.ToString());

                // Clear removes a further data row and empties the others.
                ClickCell(grid, 5, 5);
                Assert.Equal(6, grid.Rows.Count);
                ClickCell(grid, 5, 0);
                ClickCell(grid, 5, 1);
                Assert.Equal("", grid[3, 0].Value);
                // With no file left chosen, the start button is disabled.
                Assert.False(start.Enabled);
                form.Close();
            });
        }
    
        /// <summary>The data of a file as the encoder gives it (the blocks' data joined).</summary>
        public static byte[] Encoded(string path, bool program, byte type = 3)
        {
            byte[] buffer;
            int used;
            BASICEncode encoder = new BASICEncode(4, BasicEncodeType.BEX);
            // Frames must be given the same 4 KB block size as this encoder.
            Assert.True(program ? encoder.EncodeProgram(path, 0, true, out buffer, out used) : encoder.EncodeData(path, 0, out buffer, out used, type));
            return Frames(buffer, 4).SelectMany(f => f.Data).ToArray();
        }

        [Fact]
        public void AProgramAndADataFileAreDownloadedAfterTheMemoryAllocation()
        {
            string program = Source("main.bas", "10 PRINT 1\r\n20 GOTO 10\r\n");
            string data = Path.Combine(Folder, "table.dat");
            byte[] content = Enumerable.Range(0, 5000).Select(i => (byte)(i % 251)).ToArray();
            File.WriteAllBytes(data, content);
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    ViewData view = form.AppConfig.GetViewDataByName("DownloadBASIC");
                    Tool.ShowView(form, "DownloadBASIC");
                    DataGridView grid = (DataGridView)view.GetItemDataByTitle("BasicFileList").ItemControl;
                    Ui.WithDialogs(() => ClickCell(grid, 4, 0), ZModeTests.FileDialog(program));
                    // The start block in column 1 is set to 8 before the data file is chosen.
                    grid[1, 2].Value = "8";
                    Ui.WithDialogs(() => ClickCell(grid, 4, 2), ZModeTests.FileDialog(data));
                    ((CheckBox)view.GetItemDataByTitle("BasicAllocateCheck").ItemControl).Checked = true;
                    ((ComboBox)view.GetItemDataByTitle("BasicBasicArea").ItemControl).SelectedIndex = 2;

                    List<string> lines = Job.Run(form, "StartBASICDownload");
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + Job.End(form, "BasicDownloadTitle") }, lines);
                    // Choosing index 2 of the BASIC area gives the allocation 0,0,2,0,0, which is
                    // sent as MA before any block.
                    Assert.Equal(new[] { 0, 0, 2, 0, 0 }, printer.Printer.Allocation);
                    Assert.Equal(new[] { "MA;0,0,2,0,0", "LDB;00,00", "LP;MAIN.BAS", "LDB;08,02", "LP;TABLE.DAT", "LDB;09,02", "LP;TABLE.DAT" },
                        printer.Printer.OperationLog);
                    Assert.Equal(Encoded(program, true), printer.Printer.Files["MAIN.BAS"]);
                    Assert.Equal(content, printer.Printer.Files["TABLE.DAT"]);
                    Assert.Equal(8, printer.Printer.FileBlock["TABLE.DAT"]);
                    form.Close();
                }
            });
        }

        [Fact]
        public void ABlockThePrinterRefusesEndsTheDownloadWithItsStatus()
        {
            string program = Source("main.bas", "10 PRINT 1\r\n");
            Ui.Run(() =>
            {
                using (StandIn printer = new StandIn())
                {
                    Form1 form = Job.Start(printer.Port, Job.Lan());
                    ViewData view = form.AppConfig.GetViewDataByName("DownloadBASIC");
                    DataGridView grid = (DataGridView)view.GetItemDataByTitle("BasicFileList").ItemControl;
                    Tool.ShowView(form, "DownloadBASIC");
                    Ui.WithDialogs(() => ClickCell(grid, 4, 0), ZModeTests.FileDialog(program));
                    Ui.WithDialogs(() => ClickCell(grid, 4, 1), ZModeTests.FileDialog(program));
                    // The printer reports a write error after the first block.
                    printer.Printer.StatusQueue.Enqueue("06");
                    List<string> lines = Job.Run(form, "StartBASICDownload");
                    Assert.Equal(new[] { "LAN|127.0.0.1|" + form.AppConfig.GetConnectionMessage("BasicDownloadTitle", " : ",
                        string.Format(form.AppConfig.GetDispMessage("PrinterErrorMessage"), "06")) }, lines);
                    // Only the first block reaches the printer: the refusal stops the download
                    // before the second row's file is sent.
                    Assert.Equal(new[] { "LDB;00,00", "LP;MAIN.BAS" }, printer.Printer.OperationLog);
                    form.Close();
                }
            });
        }
    }
}
