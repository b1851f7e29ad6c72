// A plain stand-in for a printer, which is a device and is not rebuilt here. It listens on
// 127.0.0.1 (or another loopback address) at the port given on its command line, reads the command
// frames the setting tool sends (control codes ESC ... LF NUL) and answers them from its own
// state: current mode, setting mode, status, counters, stored parameters, memory allocation, head
// condition, logs, files written to the BASIC area in blocks and the Z mode. Nothing is canned: a
// value read back is the last one written or the initial value.
//
//   mono PrinterStandIn.exe [port] [--address 127.0.0.2] [--mode TPCL|LABEL|RECEIPT|ESCPOS|SYSTEM]
//                           [--head-error] [--memory UNITS]
using System;
using System.Net;
using System.Threading;

namespace PrinterStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            Printer Printer = new Printer();
            IPAddress Address = IPAddress.Loopback;
            int Port = 9100;        // the sample definition's LAN port
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--address": Address = IPAddress.Parse(args[++i]); break;
                    case "--mode": Printer.Mode = args[++i].ToUpper(); break;
                    case "--head-error": Printer.HeadError = true; break;
                    case "--memory": Printer.MemoryUnits = int.Parse(args[++i]); break;
                    default:
                        if (int.TryParse(args[i], out Port) == false)
                        {
                            Console.Error.WriteLine("usage: PrinterStandIn.exe [port] [--address A] [--mode M] [--head-error] [--memory UNITS]");
                            return 2;
                        }
                        break;
                }
            }
            Listener Listener = new Listener(Printer, Address, Port);
            Listener.Log = Console.WriteLine;
            Listener.Start();
            Console.WriteLine("Printer stand-in listening on {0}:{1} (mode {2})", Address, Listener.Port, Printer.Mode);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
