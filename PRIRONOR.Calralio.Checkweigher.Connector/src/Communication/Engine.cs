/*
 * Exchanges line-framed JSON messages with a device over a stream that is either passed in or
 * opened as a TCP connection. ProcessCommandAsync writes one command ended by CR LF, then reads
 * lines until a reply arrives, queuing any events read along the way. TryReadEventMessageAsync
 * hands out those queued events first and only then reads new ones. Both methods take the same
 * one-slot semaphore, so an event read never interleaves with a command exchange on the shared
 * stream. A failed exchange tries to reopen the TCP connection before the exception reaches the
 * caller.
 */
using PRIRONOR.Calralio.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Checkweigher.Communication
{
    class Engine : IDisposable
    {
        /// <summary>
        /// Upper bound in bytes for one received message including its CR LF; ReadMessage fails
        /// once 2047 bytes are held without a complete message.
        /// </summary>
        private const int BufferSize = 2048;
        private Stream _stream;
        private readonly ILogger _logger = new Logger();
        /// <summary>
        /// Events that arrive while a command waits for its reply, drained first by
        /// TryReadEventMessageAsync; only touched while _semaphore is held.
        /// </summary>
        private readonly Queue<EventMessage> _eventMessages = new Queue<EventMessage>();
        /// <summary>
        /// One slot, so only one caller reads or writes _stream at a time.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Host and port are kept only for reconnecting; the stream constructor leaves them unset
        /// and _tcpClient null, so no reconnect happens in that case.
        /// </summary>
        private readonly string _host;
        private readonly int _port;
        private TcpClient _tcpClient;

        /// <summary>
        /// Uses a caller-supplied stream with no TCP client, so ConnectTcpClient never replaces it;
        /// Dispose still disposes it.
        /// </summary>
        public Engine(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Connects synchronously, so a failed connect throws from the constructor.
        /// </summary>
        public Engine(string host, int port)
        {
            _host = host;
            _port = port;
            _tcpClient = new TcpClient();
            _tcpClient.Connect(host, port);
            _stream = _tcpClient.GetStream();
        }

        public void Dispose()
        {
            _stream?.Dispose();
            _tcpClient?.Dispose();
            _semaphore?.Dispose();
        }

        /// <summary>
        /// Returns the first received message whose ResponseToCommand is set. Other lines are
        /// parsed again as events and queued when Event is set, and anything else is dropped. The
        /// loop ends only by returning or by an exception from reading or parsing.
        /// </summary>
        public async Task<ResponseMessage> ProcessCommandAsync(CommandMessage commandMessage, CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);

            try
            {
                var commandMessageAsJson = JsonConvert.SerializeObject(commandMessage);
                // UTF-8 bytes followed by CR LF, the same terminator ReadMessage looks for.
                var datagramAsBytes = Encoding.UTF8.GetBytes(commandMessageAsJson).ToList();
                datagramAsBytes.Add(Convert.ToByte('\r'));
                datagramAsBytes.Add(Convert.ToByte('\n'));
                _logger.Debug($"TX: {commandMessageAsJson}");
                await _stream.WriteAsync(datagramAsBytes.ToArray(), 0, datagramAsBytes.Count, cancellationToken);

                while (true)
                {
                    var responseAsJson = await ReadMessage(cancellationToken);
                    var responseMessage = JsonConvert.DeserializeObject<ResponseMessage>(responseAsJson);
                    if (responseMessage.ResponseToCommand != null)
                        return responseMessage;

                    var eventMessage = JsonConvert.DeserializeObject<EventMessage>(responseAsJson);
                    if (eventMessage.Event != null)
                        _eventMessages.Enqueue(eventMessage);
                }
            }
            catch (ObjectDisposedException ex)
            {
                _logger.Error(ex.Message);
                await ConnectTcpClient();
                throw new TimeoutException();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                await ConnectTcpClient();
                throw;
            }
            finally
            {
                // Released on every path, including after the reconnect and rethrow, so later
                // calls are not blocked.
                _semaphore.Release();
            }
        }

        /// <summary>
        /// For a network stream with no bytes waiting and no queued event, returns null at once
        /// instead of blocking. Any other stream is read directly and can wait up to ReadMessage's
        /// 10 second limit.
        /// </summary>
        public async Task<EventMessage> TryReadEventMessageAsync(CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                if (_eventMessages.Count > 0)
                {
                    return _eventMessages.Dequeue();
                }
                if (_stream is NetworkStream && !((NetworkStream)_stream).DataAvailable)
                {
                    return null;
                }
                var eventAsJson = await ReadMessage(cancellationToken);
                return JsonConvert.DeserializeObject<EventMessage>(eventAsJson);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Reads until the bytes received so far end in CR LF and returns the text before them.
        /// Example: the bytes o, k, CR, LF leave index at 4, and bytes 0 to 1 are decoded to "ok".
        /// </summary>
        private async Task<string> ReadMessage(CancellationToken cancellationToken)
        {
            var buffer = new byte[BufferSize];
            int index = 0;
            // 10 second limit for the whole message, linked with the caller's token below.
            var timeoutCts = new CancellationTokenSource(10000);
            var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);
            var combinedToken = combinedCts.Token;
            // When either token fires, the stream is closed, which ends a pending read; the
            // ObjectDisposedException this raises is turned into TimeoutException below.
            using (combinedToken.Register(() => { _stream.Close(); }))
            {
                while (!combinedCts.Token.IsCancellationRequested)
                {
                    // Checked before each read, so every read has at least two free bytes.
                    if (index >= BufferSize - 1)
                    {
                        throw new InvalidOperationException("RX buffer full");
                    }
                    try
                    {
                        var read = await _stream.ReadAsync(buffer, index, buffer.Length - index, combinedCts.Token);
                        // Zero bytes means the peer ended the connection.
                        if (read == 0)
                        {
                            throw new EndOfStreamException("Connection closed by remote device");
                        }
                        index += read;
                    }
                    catch (ObjectDisposedException ex)
                    {
                        _logger.Info("_stream.ReadAsync e:" + buffer.Length + " " + index);
                        _logger.Error(ex.Message);
                        throw new TimeoutException();
                    }
                    // A message is complete when the last two bytes held are CR then LF.
                    if (index >= 2 && buffer[index - 1] == Convert.ToInt32('\n') && buffer[index - 2] == Convert.ToInt32('\r'))
                    {
                        var result = Encoding.UTF8.GetString(buffer, 0, index - 2);
                        _logger.Debug($"RX {result}");
                        return result;
                    }
                }
                // Reached only when cancellation is seen between reads without a read failing.
                return null;
            }
        }
        /// <summary>
        /// Reopens the connection only if a TCP client exists and reports not connected, disposing
        /// the old stream and client first; with the stream constructor it does nothing.
        /// </summary>
        private async Task ConnectTcpClient()
        {
            if (_tcpClient != null && !_tcpClient.Connected)
            {
                _stream?.Dispose();
                _tcpClient?.Dispose();
                _tcpClient = new TcpClient();
                await _tcpClient.ConnectAsync(_host, _port);
                _stream = _tcpClient.GetStream();
            }
        }
    }
}
