using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PrinterStandIn
{
    /// <summary>
    /// Accepts TCP connections and cuts each byte stream into command frames:
    /// ControlCode[0] + command text + ControlCode[1] + ControlCode[2]. Bytes outside a frame
    /// (a file sent as it is) are kept as the connection's received data, except the lone LF NUL
    /// that ends a half-sent command. The data bytes a command announces (a font download) go to
    /// Printer.TakeData. Each frame goes to Printer.Handle, and its answer (if any) is written back
    /// on the same connection. A block frame "LP;" carries binary data: its length comes from the
    /// block header, then the 0xFF fill, ControlCode[1], ControlCode[2] and a checksum byte follow;
    /// it goes to Printer.StoreBlock.
    /// Tests start it in-process on port 0 and read the port it got from Port.
    /// </summary>
    public class Listener
    {
        public byte[] ControlCode = new byte[] { 0x1B, 0x0A, 0x00 };
        public int Port { get; private set; }
        public Action<string> Log = delegate(string s) { };

        private readonly Printer Printer;
        private readonly TcpListener Server;
        private readonly List<Socket> Clients = new List<Socket>();
        private volatile bool fStop = false;

        public Listener(Printer printer, IPAddress address, int port)
        {
            Printer = printer;
            Server = new TcpListener(address, port);
        }

        public void Start()
        {
            Server.Start();
            Port = ((IPEndPoint)Server.LocalEndpoint).Port;
            Thread Accept = new Thread(AcceptLoop) { IsBackground = true };
            Accept.Start();
        }

        /// <summary>Stops listening and drops the open connections.</summary>
        public void Stop()
        {
            fStop = true;
            Server.Stop();
            lock (Clients)
            {
                foreach (Socket Client in Clients)
                {
                    Client.Close();
                }
            }
        }

        private void AcceptLoop()
        {
            while (!fStop)
            {
                Socket Client;
                try
                {
                    Client = Server.AcceptSocket();
                }
                catch (Exception)
                {
                    return;
                }
                lock (Clients)
                {
                    Clients.Add(Client);
                }
                Thread Serve = new Thread(ServeLoop) { IsBackground = true };
                Serve.Start(Client);
            }
        }

        private void ServeLoop(object Data)
        {
            Socket Client = (Socket)Data;
            Log("connection from " + Client.RemoteEndPoint);
            List<byte> Frame = null;
            List<byte> Block = null;        // LP block: name .. fill
            int BlockTail = 0;              // 1: ControlCode[1] seen, 2: ControlCode[2] seen
            List<byte> Raw = new List<byte>();
            byte[] Buffer = new byte[4096];
            try
            {
                while (true)
                {
                    int Count = Client.Receive(Buffer);
                    if (Count == 0)
                    {
                        break;
                    }
                    bool fRestart = false;
                    for (int i = 0; i < Count && !fRestart; i++)
                    {
                        // the body of a firmware LD command is raw bytes of a known length
                        if (Printer.LoadingBody)
                        {
                            byte[] Reply;
                            i += Printer.LoadBody(Buffer, i, Count - i, out Reply, out fRestart) - 1;
                            if (Reply != null)
                            {
                                Log("firmware body -> " + Encoding.ASCII.GetString(Reply, 1, Reply.Length - 2));
                                Client.Send(Reply);
                            }
                            continue;
                        }
                        if (Frame == null && Printer.DataPending)
                        {
                            i += Printer.TakeData(Buffer, i, Count - i) - 1;
                            continue;
                        }
                        byte b = Buffer[i];
                        if (Block != null)
                        {
                            if (BlockTail == 0 && (Block.Count < 16 || Block.Count < 16 + Block[12] * 256 + Block[13] || b == 0xFF))
                            {
                                Block.Add(b);
                            }
                            else if (BlockTail < 2)
                            {
                                BlockTail++;
                            }
                            else
                            {
                                byte[] Reply = Printer.StoreBlock(Block.ToArray(), b);
                                Log("<- LP; block of " + Block.Count + " bytes");
                                Block = null;
                                if (Reply != null)
                                {
                                    Client.Send(Reply);
                                }
                            }
                            continue;
                        }
                        if (Frame == null)
                        {
                            if (b == ControlCode[0])
                            {
                                Frame = new List<byte>();
                            }
                            else
                            {
                                Raw.Add(b);
                            }
                            continue;
                        }
                        Frame.Add(b);
                        int n = Frame.Count;
                        if (n == 3 && Frame[0] == 'L' && Frame[1] == 'P' && Frame[2] == ';')
                        {
                            Frame = null;
                            Block = new List<byte>();
                            BlockTail = 0;
                            continue;
                        }
                        // the firmware LD command carries a binary address and size: it has a fixed length
                        if (n >= 3 && Frame[0] == 'L' && Frame[1] == 'D' && Frame[2] == ';')
                        {
                            if (n == Printer.LD_FRAME_LENGTH)
                            {
                                Log("<- LD  -> 52");
                                Client.Send(Printer.LoadCommand(Frame.ToArray()));
                                Frame = null;
                            }
                            continue;
                        }
                        if (n >= 2 && Frame[n - 2] == ControlCode[1] && Frame[n - 1] == ControlCode[2])
                        {
                            string Text = Encoding.UTF8.GetString(Frame.ToArray(), 0, n - 2);
                            Frame = null;
                            byte[] Answer = Printer.Handle(Text);
                            Log("<- " + Text + (Answer == null ? "" : "  -> " + Answer.Length + " bytes"));
                            if (Answer != null)
                            {
                                Client.Send(Answer);
                            }
                        }
                    }
                    if (fRestart)
                    {
                        // the printer restarts after writing a ROM: it drops the connection
                        Log("restarting");
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            if (Raw.Count > 0 && !(Raw.Count == 2 && Raw[0] == ControlCode[1] && Raw[1] == ControlCode[2]))
            {
                Printer.StoreReceivedData(Raw.ToArray());
                Log("received " + Raw.Count + " bytes of data");
            }
            Printer.DropLoad();
            lock (Clients)
            {
                Clients.Remove(Client);
            }
            Client.Close();
        }
    }
}
