using System;
using System.Collections.Generic;
using System.Text;

namespace PrinterStandIn
{
    /// <summary>
    /// Firmware download, the printer's side. A ROM goes as the LD command
    /// (ESC "LD;" address(4) "," size(2) LF NUL, size in KB) and then ESC "LP;" and size KB of
    /// body; the header bytes before the LD command (sent by the packet procedures) lie outside any
    /// frame and are dropped. The printer answers 52 to the LD command, 53 after each group of
    /// DividedSize packets of a divided send, and 56 once the whole body is written; then it
    /// restarts, dropping the connection, and takes a new one. The footer (the body's last 256
    /// bytes) gives the section and version written; a MAIN sets the version the printer reports.
    /// </summary>
    public partial class Printer
    {
        public const int LD_FRAME_LENGTH = 12;      // "LD;" address(4) "," size(2) LF NUL after ESC
        const int LD_FILE_OFFSET = 271;             // where a ROM file holds its LD command

        // --- state ---
        public string Model = "SP1";                // model, version and board type it reports
        public string FirmwareVersion = "1.00";
        public string BoardType = "T1";             // "N..." takes only board "0080" files
        public bool Generation2 = false;            // answers yes to the new-generation query
        public bool SplitMain = false;              // answers yes to the split-download query
        public bool InDownloadMode = false;
        public int DividedSize = 0;                 // packets per group of a divided send (0: not divided)
        public readonly List<string> Written = new List<string>();   // "section version address size" per ROM

        long BodyLength = -1;                       // ESC "LP;" + size KB, while a body is awaited
        readonly List<byte> Body = new List<byte>();
        uint LoadAddress;
        int LoadSize;

        /// <summary>true while the body of a LD command is being received.</summary>
        public bool LoadingBody { get { lock (this) { return BodyLength >= 0; } } }

        void AddFirmwareCommands()
        {
            Commands.Add("VR", VersionRequest);
            Commands.Add("NG", NewGeneration);
            Commands.Add("SD", SplitDownload);
            Commands.Add("TP", ChangeTPCLMode);
            Commands.Add("DM", ChangeDownloadMode);
            Commands.Add("RX", PrinterResetEX6T);
        }

        byte[] VersionRequest(string Args) { return Text(Model + "," + FirmwareVersion + "," + BoardType); }
        byte[] NewGeneration(string Args) { return new byte[] { Generation2 ? ACK : NAK }; }
        byte[] SplitDownload(string Args) { return new byte[] { SplitMain ? ACK : NAK }; }

        byte[] ChangeTPCLMode(string Args)
        {
            Mode = "TPCL";
            // back to TPCL: the emulation is off
            Emulation = -1;
            ZMode = false;
            return Ack();
        }

        byte[] ChangeDownloadMode(string Args)
        {
            InDownloadMode = true;
            return Ack();
        }

        byte[] PrinterResetEX6T(string Args)
        {
            InDownloadMode = false;
            return null;
        }

        /// <summary>The LD command (the frame after ESC): answers 52 and awaits the body.</summary>
        public byte[] LoadCommand(byte[] Frame)
        {
            lock (this)
            {
                LoadAddress = (uint)((Frame[3] << 24) | (Frame[4] << 16) | (Frame[5] << 8) | Frame[6]);
                LoadSize = (Frame[8] << 8) | Frame[9];
                OperationLog.Add(string.Format("LD;{0:X8},{1}", LoadAddress, LoadSize));
                BodyLength = 4 + LoadSize * 1024L;
                Body.Clear();
                return Text("52");
            }
        }

        /// <summary>
        /// Takes body bytes from Data[Offset..Offset+Count). Returns how many it took; Answer is
        /// what to send back now (53, 56 or null); Restart is true after 56.
        /// </summary>
        public int LoadBody(byte[] Data, int Offset, int Count, out byte[] Answer, out bool Restart)
        {
            lock (this)
            {
                Answer = null;
                Restart = false;
                int Take = (int)Math.Min(Count, BodyLength - Body.Count);
                // A divided send waits for 53 after each group of packets, counted from the file's
                // start: 1028 bytes, then 1024 each.
                if (DividedSize > 0)
                {
                    long Before = LD_FILE_OFFSET + LD_FRAME_LENGTH + 1 + Body.Count;
                    long Group = DividedSize * 1024L;
                    long Next = ((Before - 4) / Group + 1) * Group + 4;
                    if (Before + Take > Next && Next < LD_FILE_OFFSET + LD_FRAME_LENGTH + 1 + BodyLength)
                    {
                        Take = (int)(Next - Before);
                    }
                }
                for (int i = 0; i < Take; i++)
                {
                    Body.Add(Data[Offset + i]);
                }
                long FileBytes = LD_FILE_OFFSET + LD_FRAME_LENGTH + 1 + Body.Count;
                if (Body.Count == BodyLength)
                {
                    WriteRom();
                    Answer = Text("56");
                    Restart = true;
                }
                else if (DividedSize > 0 && (FileBytes - 4) % (DividedSize * 1024L) == 0)
                {
                    Answer = Text("53");
                }
                return Take;
            }
        }

        /// <summary>A connection lost in the middle of a body drops the partial ROM.</summary>
        public void DropLoad()
        {
            lock (this)
            {
                if (BodyLength >= 0)
                {
                    ErrorLog.Add("firmware body cut off after " + Body.Count + " bytes");
                    BodyLength = -1;
                    Body.Clear();
                }
            }
        }

        void WriteRom()
        {
            byte[] Footer = Body.GetRange(Body.Count - 256, 256).ToArray();
            string Section = Encoding.ASCII.GetString(Footer, 80, 16).Trim();
            string Version = Encoding.ASCII.GetString(Footer, 64, 5).Trim();
            Written.Add(string.Format("{0} {1} {2:X8} {3}", Section, Version, LoadAddress, LoadSize));
            if (Section == "MAIN")
            {
                FirmwareVersion = Version;
            }
            BodyLength = -1;
            Body.Clear();
            InDownloadMode = false;
        }
    }
}
