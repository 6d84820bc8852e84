/*
 * Stand-in for the signal-processor driver host (a DSP device server): the Thrift server side.
 * Listens on 127.0.0.1 only; each connection is served on its own thread. The protocol is taken from
 * the first byte the client sends (0x80 binary, 0x82 compact, '[' JSON), so one server answers all
 * three protocols the connection settings can choose. Calls are dispatched by DriverProcessor.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Thrift.Protocol;
using Thrift.Transport;

namespace DspServer
{
    /// <summary>
    /// Serves Thrift calls over loopback TCP. Start launches the accept thread, which gives each
    /// client its own thread; that thread loops on Process until a transport error ends the
    /// connection. The first byte is read ahead through PeekTransport and returned again on the
    /// next Read, so the chosen protocol still sees it, and any byte other than 0x82 or '[' selects
    /// binary. A second Stop returns at once; the first closes the listener and every open client,
    /// then waits up to two seconds for the accept thread.
    /// </summary>
    public sealed class DriverServer : IDisposable
    {
        private readonly DriverProcessor processor;
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private Thread acceptThread;
        private volatile bool stopping;

        /// <param name="port">0 takes any free port; Port tells which after Start.</param>
        public DriverServer(DriverService service, int port)
        {
            processor = new DriverProcessor(service);
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "DspServer accept" };
            acceptThread.Start();
        }

        public void Stop()
        {
            if (stopping)
                return;
            stopping = true;
            listener.Stop();
            lock (clients)
            {
                foreach (var client in clients)
                    client.Close();
                clients.Clear();
            }
            if (acceptThread != null)
                acceptThread.Join(2000);
        }

        public void Dispose()
        {
            Stop();
        }

        private void AcceptLoop()
        {
            while (!stopping)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                lock (clients)
                    clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true, Name = "DspServer client" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                var socket = new PeekTransport(new TSocket(client));
                var transport = new TBufferedTransport(socket);
                TProtocol protocol = CreateProtocol(socket.Peek(), transport);
                // One connection may carry several calls; it ends when the client closes it.
                while (true)
                {
                    processor.Process(protocol, protocol);
                }
            }
            catch (TTransportException)
            {
            }
            catch (Exception e)
            {
                if (!stopping)
                    Console.Error.WriteLine("DspServer: " + e.Message);
            }
            finally
            {
                lock (clients)
                    clients.Remove(client);
                client.Close();
            }
        }

        private static TProtocol CreateProtocol(byte first, TTransport transport)
        {
            switch (first)
            {
                case 0x82:
                    return new TCompactProtocol(transport);
                case (byte)'[':
                    return new TJSONProtocol(transport);
            }
            return new TBinaryProtocol(transport);
        }

        /// <summary>
        /// Lets the server look at the first byte of a connection before a protocol reads it.
        /// </summary>
        private sealed class PeekTransport : TTransport
        {
            private readonly TTransport inner;
            private readonly byte[] first = new byte[1];
            private bool hasFirst;

            public PeekTransport(TTransport inner)
            {
                this.inner = inner;
            }

            public byte Peek()
            {
                if (!hasFirst)
                {
                    inner.ReadAll(first, 0, 1);
                    hasFirst = true;
                }
                return first[0];
            }

            public override bool IsOpen
            {
                get { return inner.IsOpen; }
            }

            public override void Open()
            {
                inner.Open();
            }

            public override void Close()
            {
                inner.Close();
            }

            public override int Read(byte[] buf, int off, int len)
            {
                if (hasFirst && len > 0)
                {
                    buf[off] = first[0];
                    hasFirst = false;
                    return 1;
                }
                return inner.Read(buf, off, len);
            }

            public override void Write(byte[] buf, int off, int len)
            {
                inner.Write(buf, off, len);
            }

            public override void Flush()
            {
                inner.Flush();
            }
        }
    }
}
