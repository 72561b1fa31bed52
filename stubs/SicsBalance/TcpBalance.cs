// Stands in for a SICS balance on the LAN: it listens on the loopback address (port 0 takes a free
// port) and serves every client through its own session with the same balance. Disposing it is
// switching the balance off: the clients' lines are dropped.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    public sealed class TcpBalance : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Thread _acceptor;
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        public TcpBalance(Balance balance, int port = 0)
        {
            Balance = balance;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _acceptor = new Thread(Accept) { IsBackground = true, Name = "SICS balance TCP" };
            _acceptor.Start();
        }

        public Balance Balance { get; }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Dispose()
        {
            _listener.Stop();
            lock (_clients)
            {
                _clients.ForEach(client => client.Close());
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                lock (_clients)
                {
                    _clients.Add(client);
                }

                new Thread(() => Serve(client)) { IsBackground = true, Name = "SICS balance client" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                var buffer = new byte[4096];
                try
                {
                    var stream = client.GetStream();
                    var session = new Session(Balance, bytes => stream.Write(bytes, 0, bytes.Length));
                    int count;
                    while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        session.Receive(buffer, count);
                    }
                }
                catch (Exception)
                {
                    // The client went away, or was closed before this thread started.
                }
            }
        }
    }
}
