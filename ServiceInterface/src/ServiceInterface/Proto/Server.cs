/*
 * Hosts the gRPC telegram stream service over TLS and reports whether it is running through an
 * IsEnabled change notification. The constructor builds the credentials and binds the service to
 * the given proxy. Startup starts the server on a pool task and sets the flag only after the start
 * returns. Shutdown waits for the server to stop, then clears the flag and notifies again.
 */
using System;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using EvtetoGrpc;



namespace ServiceInterface.Proto
{
    internal class Server : ObservableObject
    {
        private Grpc.Core.Server _server;
        private Task _task;

        private SslServerCredentials _credentials;
        private int _port;
        /// <summary>
        /// Volatile because the server task writes it while other threads read it.
        /// </summary>
        private volatile bool _isRunning;



        public bool IsEnabled
        {
            get
            {
                // True once the server has started and until Shutdown stops it.
                return _isRunning;
            }
        }

        /// <summary>
        /// Reads an embedded resource by its manifest name. For an unknown name,
        /// GetManifestResourceStream returns null and the StreamReader constructor throws
        /// ArgumentNullException.
        /// </summary>
        private static string GetCaFromResource(string path)
        {

            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(path);
            var tr = new StreamReader(stream);
            return tr.ReadToEnd();
        }

        /// <summary>
        /// The certificate text comes from the assembly resource and the key text from the file. If
        /// server.key is missing, File.ReadAllText throws and the Server constructor fails.
        /// </summary>
        public static SslServerCredentials CreateSslServerCredentials()
        {
            // The private key is not embedded in the assembly: it is read from server.key beside it.
            var keyCertPair = new KeyCertificatePair(GetCaFromResource("ServiceInterface.Proto.server.csr"), File.ReadAllText(Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "server.key")));
            return new SslServerCredentials(new[] { keyCertPair });
        }

        public Server(ILars3TelegramStreamProxy proxy, string host, int port)
        {
            _port = port;
            _credentials = CreateSslServerCredentials();

            // Binds one service on one TLS port, using the given host and port.
            _server = new Grpc.Core.Server
            {
                Services = { LarsTelegramStream.BindService(new LarsTelegramStreamService(proxy)) },
                Ports = { new ServerPort(host, port, _credentials) }
            };
        }

        public void Startup()
        {
            // Assigned before it starts: IsEnabled, read in the handlers of the change raised below, reads it.
            _task = new Task(() =>
            {
                Console.WriteLine("Service starts at Task thread ID: {0}", Thread.CurrentThread.ManagedThreadId);
                _server.Start();
                _isRunning = true;
                RaisePropertyChanged("IsEnabled");
            });
            _task.Start(TaskScheduler.Default);
        }

        public void Shutdown()
        {
            // ShutdownAsync completes only after active calls have ended, which is why
            // ProtocolOverIp releases its blocked Serve before calling this.
            _server.ShutdownAsync().Wait();
            _task.Wait();
            _server = null;
            _isRunning = false;
            // Handlers see IsEnabled as false and map it to kDisabled.
            RaisePropertyChanged("IsEnabled");
        }
    }
}
