using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace PrinterStandIn
{
    /// <summary>
    /// The printer's state and its answers. Handle looks up the command name (the frame text up
    /// to ';') in Commands and calls that command's handler with the rest of the text (the label
    /// size and drawing commands, whose numbers follow the name, are matched by ImageCommand); a handler
    /// returns the bytes to send back, or null when the command has no answer. Answers are
    /// ACK (0x06), NAK (0x15, unknown command or bad arguments) or STX text ETX; the log is sent
    /// as raw bytes with its total length as 8 digits at offset 27.
    /// A later command is added as one more entry in Commands and one handler method.
    /// </summary>
    public partial class Printer
    {
        public const byte STX = 0x02, ETX = 0x03, ACK = 0x06, NAK = 0x15;

        // --- state (initial values; FactoryReset returns to them) ---
        public string Mode = "TPCL";            // current command mode (a PrintMode name of the tool)
        public bool InSettingMode = false;      // setting mode reports the mode SYSTEM
        public bool HeadError = false;          // the head check finds a broken head
        public int MemoryUnits = 256;           // memory size in 64 KB units
        public int[] Allocation = { 0, 0, 1, 0, 0 };   // TTF, gaiji, BASIC, form, graphic (64 KB units)
        public int FormatCount = 0;             // formats done
        public string LastFormat = "";          // arguments of the last format
        public long FeedLength = 12345;         // counters in metres
        public long PrintLength = 6789;
        public int Destination = 1;             // parameter: destination (0 = Japanese, else English)
        public string JmOsi = "1";              // parameter: JM/OSI
        public int RestartMilliseconds = 1000;  // time to restart after a factory reset
        public int FormatPolls = 3;             // status requests that see a format running
        public readonly List<string> OperationLog = new List<string>();
        public readonly List<string> ErrorLog = new List<string>();
        public bool ZMode = false;              // the Z mode (emulation) is on
        // Files written to the BASIC area by block downloads, by the name in their block header,
        // and the block each starts at. A block that does not follow the file's last one starts it anew.
        public readonly Dictionary<string, List<byte>> Files = new Dictionary<string, List<byte>>();
        public readonly Dictionary<string, int> FileBlock = new Dictionary<string, int>();
        private readonly Dictionary<string, int> LastBlock = new Dictionary<string, int>();
        private int LoadBlock = -1, LoadKind = -1;     // announced by LDB for the next LP block
        // Bytes that came outside any frame (a plain file sent as it is).

        // Test print, file send and OpenType fonts.
        public string LabelSize = "";           // label size of the last D command (length,width in 0.1 mm)
        public readonly List<string> ImageBuffer = new List<string>();     // drawing commands since the last C
        public readonly List<PrintedLabel> PrintedLabels = new List<PrintedLabel>();
        public readonly List<byte[]> ReceivedData = new List<byte[]>();    // bytes outside frames, one entry per connection
        public readonly SortedDictionary<string, byte[]> Fonts = new SortedDictionary<string, byte[]>
        {
            { "SampleSans.otf", new byte[2048] },   // a font the printer comes with
        };
        private string PendingFont = null;      // a font download whose data is still coming
        private List<byte> PendingData = null;
        private int PendingSize = 0;

        /// <summary>One issue (XS): the label size, the drawing commands and the issue parameters.</summary>
        public class PrintedLabel
        {
            public string Size;
            public List<string> Image;
            public int Count;
            public string[] Issue;              // cut interval, sensor, issue mode, speed, issue type, rotation, sub sensor, status response
        }
        // Printer parameters by name (the tool's item titles), as the last "PS" wrote them.
        public readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();

        // Status answers still to come (one per status request), then "00".
        public readonly Queue<string> StatusQueue = new Queue<string>();
        private readonly Dictionary<string, Func<string, byte[]>> Commands;

        public Printer()
        {
            Commands = new Dictionary<string, Func<string, byte[]>>
            {
                { "ST", StatusRequest },
                { "MD", PrintModeRequest },
                { "SS", SettingModeStart },
                { "SE", SettingModeEnd },
                { "DG", GetDiagData },
                { "MT", GetMaintenanceData },
                { "ME", MaintenanceInfoEP },
                { "MA", MemoryAllocate },
                { "MF", MemoryFormat },
                { "CC", CounterClear },
                { "PC", ParameterClear },
                { "CM", ModeChange },
                { "HC", HeadCheck },
                { "RS", PrinterReset },
                { "MH", ChangeTPCLModeHiSpeed },
                { "FR", FactoryReset },
                { "GL0", GetLogData },
                { "GL1", GetErrorLog },
                { "LDB", LoadBlockStart },
                { "ZON", ZModeOn },
                { "ZOF", ZModeOff },
                { "ZP", ZModeParameter },
                { "ZD", ZModeDefaultParameter },
                { "C", ClearImage },
                { "XS", Issue },
                { "OI", GetFontInfo },
                { "OD", FontDownload },
                { "PS", SetParameter },
                { "PG", GetParameter },
            };
            AddFirmwareCommands();
            AddEmulationCommands();
        }

        /// <summary>Answers one command frame (the text between the control codes).</summary>
        public byte[] Handle(string Text)
        {
            lock (this)
            {
                int Semi = Text.IndexOf(';');
                string Name = (Semi < 0) ? Text : Text.Substring(0, Semi);
                string Args = (Semi < 0) ? "" : Text.Substring(Semi + 1);
                Func<string, byte[]> Handler;
                if (!Commands.TryGetValue(Name, out Handler) && !ImageCommand(Text, out Handler))
                {
                    ErrorLog.Add("unknown command " + Text);
                    return new byte[] { NAK };
                }
                if (Name != "ST" && Name != "MD")
                {
                    OperationLog.Add(Text);
                }
                try
                {
                    return Handler(Args);
                }
                catch (FormatException)
                {
                    ErrorLog.Add("bad arguments " + Text);
                    return new byte[] { NAK };
                }
            }
        }

        /// <summary>
        /// The label size "D" followed by its numbers, and the drawing commands (lines LC, texts
        /// PC/RC, bar codes XB/RB; the field number follows the name), which go to the image buffer.
        /// </summary>
        bool ImageCommand(string Text, out Func<string, byte[]> Handler)
        {
            Handler = null;
            if (Text.Length > 1 && Text[0] == 'D' && char.IsDigit(Text[1]))
            {
                Handler = delegate(string a) { LabelSize = Text.Substring(1); return null; };
            }
            else if (Text.Length > 2 && Array.IndexOf(new[] { "LC", "PC", "RC", "XB", "RB" }, Text.Substring(0, 2)) >= 0)
            {
                Handler = delegate(string a) { ImageBuffer.Add(Text); return null; };
            }
            return Handler != null;
        }

        /// <summary>True while a command (a font download) waits for its data bytes.</summary>
        public bool DataPending
        {
            get { lock (this) { return PendingFont != null; } }
        }

        /// <summary>Takes the announced data bytes from Buffer; returns how many it took.</summary>
        public int TakeData(byte[] Buffer, int Offset, int Count)
        {
            lock (this)
            {
                int Take = Math.Min(Count, PendingSize - PendingData.Count);
                for (int i = 0; i < Take; i++)
                {
                    PendingData.Add(Buffer[Offset + i]);
                }
                if (PendingData.Count == PendingSize)
                {
                    Fonts[PendingFont] = PendingData.ToArray();
                    PendingFont = null;
                    PendingData = null;
                }
                return Take;
            }
        }

        /// <summary>Keeps the bytes a connection sent outside command frames (a file sent as it is).</summary>
        public void StoreReceivedData(byte[] Data)
        {
            lock (this)
            {
                ReceivedData.Add(Data);
            }
        }

        // --- answers ---
        static byte[] Ack() { return new byte[] { ACK }; }

        static byte[] Text(string s)
        {
            byte[] Body = Encoding.UTF8.GetBytes(s);
            byte[] Answer = new byte[Body.Length + 2];
            Answer[0] = STX;
            Body.CopyTo(Answer, 1);
            Answer[Answer.Length - 1] = ETX;
            return Answer;
        }

        static int[] Numbers(string Args)
        {
            return Array.ConvertAll(Args.Split(','), int.Parse);
        }

        // --- status and modes ---
        byte[] StatusRequest(string Args)
        {
            return Text(StatusQueue.Count > 0 ? StatusQueue.Dequeue() : "00");
        }

        byte[] PrintModeRequest(string Args)
        {
            return Text(InSettingMode ? "SYSTEM" : Mode);
        }

        byte[] SettingModeStart(string Args)
        {
            InSettingMode = true;
            return Ack();
        }

        byte[] SettingModeEnd(string Args)
        {
            InSettingMode = false;
            return Ack();
        }

        byte[] ModeChange(string Args)
        {
            int Code = Numbers(Args)[0];
            Mode = (Code == 0) ? "LABEL" : (Code == 1) ? "RECEIPT" : "TPCL";
            return null;
        }

        byte[] ChangeTPCLModeHiSpeed(string Args)
        {
            InSettingMode = false;
            return null;
        }

        // --- maintenance information ---
        byte[] GetDiagData(string Args)
        {
            return Text(string.Format(
                "Mode            : {0}\r\nHead            : {1}\r\nMemory (64 KB)  : TTF {2}, Gaiji {3}, BASIC {4}, Form {5}, Graphic {6} of {7}\r\nFormat          : {8} times {9}\r\n",
                Mode, HeadError ? "ERROR" : "OK", Allocation[0], Allocation[1], Allocation[2], Allocation[3], Allocation[4],
                MemoryUnits, FormatCount, LastFormat));
        }

        byte[] GetMaintenanceData(string Args)
        {
            return Text(string.Format("Feed length     : {0:F3} km\r\nPrint length    : {1:F3} km\r\nDestination     : {2}\r\n",
                FeedLength / 1000.0, PrintLength / 1000.0, Destination));
        }

        byte[] MaintenanceInfoEP(string Args)
        {
            // Feed length and print length in metres (thousandths of km), JM/OSI, language.
            return Text(string.Format("{0},{1},{2},{3}", FeedLength, PrintLength, JmOsi, Destination == 0 ? "0" : "1"));
        }

        // --- memory ---
        byte[] MemoryAllocate(string Args)
        {
            int[] Areas = Numbers(Args);
            int Sum = 0;
            foreach (int a in Areas)
            {
                Sum += a;
            }
            if (Sum > MemoryUnits)
            {
                ErrorLog.Add("allocation over " + Args);
                StatusQueue.Enqueue("06");
                return null;
            }
            Allocation = new int[5];
            Array.Copy(Areas, Allocation, Math.Min(Areas.Length, 5));
            // allocating for three status requests
            for (int i = 0; i < 3; i++)
            {
                StatusQueue.Enqueue("55");
            }
            return null;
        }

        byte[] MemoryFormat(string Args)
        {
            Numbers(Args);
            FormatCount++;
            LastFormat = Args;
            // formatting for FormatPolls status requests
            for (int i = 0; i < FormatPolls; i++)
            {
                StatusQueue.Enqueue("02");
            }
            return null;
        }

        // --- clears and resets ---
        byte[] CounterClear(string Args)
        {
            int Type = Numbers(Args)[0];
            if (Type == 0 || Type == 2)
            {
                FeedLength = 0;
            }
            if (Type == 1 || Type == 2)
            {
                PrintLength = 0;
            }
            return Ack();
        }

        byte[] ParameterClear(string Args)
        {
            Destination = Numbers(Args)[0];
            JmOsi = "1";
            return Ack();
        }

        byte[] HeadCheck(string Args)
        {
            // checking for two status requests, then the result
            StatusQueue.Enqueue("02");
            StatusQueue.Enqueue("02");
            StatusQueue.Enqueue(HeadError ? "17" : "00");
            if (HeadError)
            {
                ErrorLog.Add("head error");
            }
            return null;
        }

        byte[] PrinterReset(string Args)
        {
            InSettingMode = false;
            StatusQueue.Clear();
            return null;
        }

        byte[] FactoryReset(string Args)
        {
            Printer Initial = new Printer();
            Mode = Initial.Mode;
            InSettingMode = false;
            Allocation = Initial.Allocation;
            FeedLength = Initial.FeedLength;
            PrintLength = Initial.PrintLength;
            Destination = Initial.Destination;
            JmOsi = Initial.JmOsi;
            Parameters.Clear();
            StatusQueue.Clear();
            // restarts, then reports that it is ready again
            Thread.Sleep(RestartMilliseconds);
            return Ack();
        }

        // --- test print ---
        byte[] ClearImage(string Args)
        {
            ImageBuffer.Clear();
            return null;
        }

        byte[] Issue(string Args)
        {
            // I,count,cut interval,sensor,issue mode,speed,issue type,rotation,sub sensor,status response
            string[] Field = Args.Split(',');
            if (Field.Length != 10 || Field[0] != "I")
            {
                throw new FormatException();
            }
            PrintedLabel Label = new PrintedLabel();
            Label.Size = LabelSize;
            Label.Image = new List<string>(ImageBuffer);
            Label.Count = int.Parse(Field[1]);
            Label.Issue = new string[8];
            Array.Copy(Field, 2, Label.Issue, 0, 8);
            PrintedLabels.Add(Label);
            return null;
        }

        // --- OpenType fonts ---
        byte[] GetFontInfo(string Args)
        {
            StringBuilder Info = new StringBuilder();
            foreach (KeyValuePair<string, byte[]> Font in Fonts)
            {
                Info.AppendFormat("{0},{1}\r\n", Font.Key, Font.Value.Length);
            }
            return Text(Info.ToString());
        }

        byte[] FontDownload(string Args)
        {
            // name,size; the size bytes of font data follow the frame
            int Comma = Args.LastIndexOf(',');
            int Size = int.Parse(Args.Substring(Comma + 1));
            if (Comma <= 0 || Size < 0)
            {
                throw new FormatException();
            }
            PendingFont = Args.Substring(0, Comma);
            PendingData = new List<byte>();
            PendingSize = Size;
            if (Size == 0)
            {
                TakeData(new byte[0], 0, 0);
            }
            return null;
        }

        // --- printer parameters ---
        // PS;Name=Value;Name=Value;...  stores each pair.
        byte[] SetParameter(string Args)
        {
            foreach (string Pair in Args.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int Equal = Pair.IndexOf('=');
                if (Equal <= 0)
                {
                    throw new FormatException();
                }
                Parameters[Pair.Substring(0, Equal)] = Pair.Substring(Equal + 1);
            }
            return Ack();
        }

        // PG;Name;Name;...  answers "PG;" Name=Value; for the names it holds.
        byte[] GetParameter(string Args)
        {
            StringBuilder Answer = new StringBuilder("PG;");
            foreach (string Name in Args.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string Value;
                if (Parameters.TryGetValue(Name, out Value))
                {
                    Answer.Append(Name).Append('=').Append(Value).Append(';');
                }
            }
            return Text(Answer.ToString());
        }

        // --- logs ---
        byte[] GetLogData(string Args)
        {
            return LogAnswer("OPERATION", OperationLog);
        }

        byte[] GetErrorLog(string Args)
        {
            return LogAnswer("ERROR", ErrorLog);
        }

        static byte[] LogAnswer(string Kind, List<string> Lines)
        {
            StringBuilder Body = new StringBuilder();
            for (int i = 0; i < Lines.Count; i++)
            {
                Body.AppendFormat("{0:D4} {1}\r\n", i + 1, Lines[i]);
            }
            string Header = ("PRINTER STAND-IN " + Kind + " LOG").PadRight(27).Substring(0, 27);
            byte[] BodyBytes = Encoding.UTF8.GetBytes(Body.ToString());
            string Length = (27 + 8 + BodyBytes.Length).ToString("D8");
            byte[] Answer = new byte[27 + 8 + BodyBytes.Length];
            Encoding.ASCII.GetBytes(Header + Length).CopyTo(Answer, 0);
            BodyBytes.CopyTo(Answer, 35);
            return Answer;
        }
    
        // --- BASIC area blocks and the Z mode ---
        // A block download is "LDB;block,kind" and then the block frame "LP;" name(12) length(2,
        // big-endian) 0xF0 kind data 0xFF-fill LF NUL checksum, which Listener hands to StoreBlock.
        byte[] LoadBlockStart(string Args)
        {
            int[] Values = Numbers(Args);
            LoadBlock = Values[0];
            LoadKind = Values[1];
            return null;
        }

        /// <summary>
        /// Stores one block (the payload from the name to the fill). A block without its LDB, with
        /// another kind or a checksum that does not make the sum 0 is refused: the next status
        /// request answers "06".
        /// </summary>
        public byte[] StoreBlock(byte[] Payload, byte CheckSum)
        {
            lock (this)
            {
                string Name = Encoding.ASCII.GetString(Payload, 0, Math.Min(12, Payload.Length)).TrimEnd('\0');
                OperationLog.Add("LP;" + Name);
                byte Sum = CheckSum;
                foreach (byte b in Payload)
                {
                    Sum += b;
                }
                if (LoadBlock < 0 || Sum != 0 || Payload.Length < 16 || Payload[14] != 0xF0 || Payload[15] != LoadKind)
                {
                    ErrorLog.Add("block refused " + Name);
                    StatusQueue.Enqueue("06");
                    LoadBlock = -1;
                    return null;
                }
                int Last;
                if (!Files.ContainsKey(Name) || !LastBlock.TryGetValue(Name, out Last) || Last + 1 != LoadBlock)
                {
                    Files[Name] = new List<byte>();
                    FileBlock[Name] = LoadBlock;
                }
                int Length = Payload[12] * 256 + Payload[13];
                for (int i = 16; i < 16 + Length && i < Payload.Length; i++)
                {
                    Files[Name].Add(Payload[i]);
                }
                LastBlock[Name] = LoadBlock;
                LoadBlock = -1;
                return null;
            }
        }

        byte[] ZModeOn(string Args)
        {
            ZMode = true;
            return null;
        }

        byte[] ZModeOff(string Args)
        {
            ZMode = false;
            return null;
        }

        // The Z-mode system parameters and initial values are the files the parameter blocks stored.
        byte[] ZModeParameter(string Args)
        {
            return Text(Files.ContainsKey("ZEBRAPRM.TXT") ? "ZEBRAPRM.TXT," + FileText("ZEBRAPRM.TXT") : "ZEBRAPRM.TXT NO FILE");
        }

        byte[] ZModeDefaultParameter(string Args)
        {
            return Text(Files.ContainsKey("ZDEFAULT.TXT") ? FileText("ZDEFAULT.TXT") : "ZDEFAULT.TXT NO FILE");
        }

        string FileText(string Name)
        {
            return Encoding.UTF8.GetString(Files[Name].ToArray());
        }
    }
}
