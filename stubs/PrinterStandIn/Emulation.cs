using System;
using System.Text;

namespace PrinterStandIn
{
    /// <summary>
    /// Emulation parameters and emulation on/off, the printer's side. In setting mode
    /// "EW;" name "," length "," text stores an emulation's parameter file as sent (in Files, by its
    /// name: ZEBRAPRM.TXT, ZDEFAULT.TXT, DPARAM.TXT, SPARAM.TXT, EPARAM.TXT, IPARAM.TXT) and
    /// "ER;" name answers name "," text, or name " NO FILE". "EA;" modes sets the modes an auto
    /// emulation switches between (empty: keep them), "EM;" code switches the emulation on (0 Z,
    /// 2 S, 3 D, 4 E, 5 I, 8 auto 1, 9 auto 2). "DP" reads DPARAM.TXT like "ZP" reads ZEBRAPRM.TXT.
    /// </summary>
    public partial class Printer
    {
        public int Emulation = -1;              // the emulation switched on by EM (-1: none)
        public string AutoEmulations = "";      // the modes of the auto emulations

        void AddEmulationCommands()
        {
            Commands.Add("EW", EmulationWrite);
            Commands.Add("ER", EmulationRead);
            Commands.Add("EA", AutoEmulation);
            Commands.Add("EM", EmulationMode);
            Commands.Add("DP", DModeParameter);
        }

        byte[] EmulationWrite(string Args)
        {
            int Comma1 = Args.IndexOf(',');
            int Comma2 = (Comma1 < 0) ? -1 : Args.IndexOf(',', Comma1 + 1);
            if (!InSettingMode || Comma2 < 0)
            {
                return new byte[] { NAK };
            }
            string Name = Args.Substring(0, Comma1);
            int Length = int.Parse(Args.Substring(Comma1 + 1, Comma2 - Comma1 - 1));
            string Data = Args.Substring(Comma2 + 1);
            if (Data.Length != Length)
            {
                ErrorLog.Add("length " + Length + " for " + Data.Length + " characters of " + Name);
                return new byte[] { NAK };
            }
            Files[Name] = new System.Collections.Generic.List<byte>(Encoding.UTF8.GetBytes(Data));
            return Ack();
        }

        byte[] EmulationRead(string Args)
        {
            if (!InSettingMode)
            {
                return new byte[] { NAK };
            }
            return Text(Files.ContainsKey(Args) ? Args + "," + FileText(Args) : Args + " NO FILE");
        }

        byte[] AutoEmulation(string Args)
        {
            if (Args != "")
            {
                AutoEmulations = Args;
            }
            return Ack();
        }

        byte[] EmulationMode(string Args)
        {
            Emulation = int.Parse(Args);
            ZMode = (Emulation == 0);
            return Ack();
        }

        byte[] DModeParameter(string Args)
        {
            return Text(Files.ContainsKey("DPARAM.TXT") ? "DPARAM.TXT," + FileText("DPARAM.TXT") : "DPARAM.TXT NO FILE");
        }
    }
}
