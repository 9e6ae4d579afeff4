/*
 * Projector stand-in: a TCP listener that serves each connection on its own thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GaldaLix.Stubs.Projector
{
    class TcpServer
    {
        private readonly TcpListener Listener;
        private readonly Action<TcpClient> Handler;
        private readonly List<TcpClient> Clients = new List<TcpClient>();
        private volatile bool Stopped;

        public TcpServer(IPEndPoint endPoint, Action<TcpClient> handler)
        {
            Listener = new TcpListener(endPoint);
            Listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            Handler = handler;
        }

        public void Start()
        {
            Listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            Stopped = true;
            Listener.Stop();
            lock (Clients)
            {
                foreach (TcpClient client in Clients) { client.Close(); }
                Clients.Clear();
            }
        }

        /// <summary>One CR-terminated line without its CR; null when the connection ends.</summary>
        public static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != '\r')
            {
                if (b < 0) { return null; }
                line.Append((char)b);
            }
            return line.ToString();
        }

        private void AcceptLoop()
        {
            while (!Stopped)
            {
                TcpClient client;
                try
                {
                    client = Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    if (Stopped) { return; }
                    continue;
                }
                lock (Clients) { Clients.Add(client); }
                new Thread(() =>
                {
                    try { Handler(client); }
                    catch (IOException) { }
                    catch (SocketException) { }
                    catch (ObjectDisposedException) { }
                    finally
                    {
                        client.Close();
                        lock (Clients) { Clients.Remove(client); }
                    }
                }) { IsBackground = true }.Start();
            }
        }
    }
}
