/*
 * Runs the instrument link over gRPC with this side as the server. The instrument opens a
 * bidirectional telegram stream, Serve stores both directions, and a reader task dispatches
 * incoming telegrams. Process stamps a request with a fresh id, writes it on the outgoing stream
 * and blocks until the reader releases _responseSemaphore for a response that carries that id.
 * Ping requests are answered from a pool task, and notifications go to the base class.
 * _serveStart, _clientStarted and _serveStop order the handover between Serve, Read and Shutdown.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using EvtetoGrpc;
using Evteto;
using Google.Protobuf;
using System.ComponentModel;

namespace ServiceInterface.Proto
{
    internal class ProtocolOverIp : AbstractProtocol, ILars3TelegramStreamProxy
    {
        private readonly ILogger _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so it is shared by every instance. It guards only the swaps of the two stream
        /// fields in Serve.
        /// </summary>
        private static readonly Mutex _mutex = new Mutex();

        private IAsyncStreamReader<MTelegram> _requestStream;
        private IServerStreamWriter<MTelegram> _responseStream;

        /// <summary>
        /// Set by Serve after the streams are stored. Read waits on it before it touches
        /// _requestStream.
        /// </summary>
        private readonly AutoResetEvent _serveStart = new AutoResetEvent(false);
        /// <summary>
        /// Starts at zero. Serve blocks on it while a client is connected, and Shutdown releases
        /// it.
        /// </summary>
        private readonly SemaphoreSlim _serveStop = new SemaphoreSlim(0);
        /// <summary>
        /// Set by Read as its first step. Serve waits up to one second for it.
        /// </summary>
        private readonly AutoResetEvent _clientStarted = new AutoResetEvent(false);

        /// <summary>
        /// Has one permit. Process holds it for a whole round trip and SendResponse holds it for
        /// one write, so at most one telegram is written at a time.
        /// </summary>
        private readonly SemaphoreSlim _requestSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Starts at zero. Read releases it when a response with the current id arrives and when
        /// reading fails.
        /// </summary>
        private readonly SemaphoreSlim _responseSemaphore = new SemaphoreSlim(0);

        /// <summary>
        /// Written by the reader and returned by Process once _responseSemaphore has been released.
        /// </summary>
        private MResponse _pendingResponse;

        /// <summary>
        /// Stored by Read when the stream fails. Process rethrows it both before sending and after
        /// being woken.
        /// </summary>
        private Exception _readerException;

        private Task _readerTask;

        private Server _server;


        /// <summary>
        /// Volatile because Serve, Read and the server's change handler all write it, while callers
        /// read it from other threads.
        /// </summary>
        private volatile EConnectionState _state;

        /// <summary>
        /// The last id handed out. Read compares incoming response ids against it.
        /// </summary>
        private int _telegram_id = 0;
        public EConnectionState getConnectedState()
        {
            return _state;
        }

        /// <summary>
        /// Raises ConnectionState only on a real change, so setting the same state twice notifies
        /// no one.
        /// </summary>
        public void SetConnect(EConnectionState state)
        {

            if (_state != state)
            {
                _state = state;
                RaisePropertyChanged("ConnectionState");
            }
        }

        public void CancelAll()
        {
            return;
        }

        /// <summary>
        /// The server is built here but not started; Startup starts it.
        /// </summary>
        public ProtocolOverIp(string host, int port, ProtocolConfiguration configuration) : base(configuration)
        {
            _server = new Server(this, host, port);
        }


        public bool Serve(IAsyncStreamReader<MTelegram> requestStream, IServerStreamWriter<MTelegram> responseStream, ServerCallContext context)
        {

            // Read is async void, so this task completes when Read reaches its first pending
            // await, not when the stream ends. The Wait at the end of Serve therefore does not
            // wait for the read loop.
            _readerTask = Task.Run(() =>
            {
                Read();
            });

            _mutex.WaitOne();
            _requestStream = requestStream;
            _responseStream = responseStream;
            _mutex.ReleaseMutex();

            _log.Debug("ready for serving");
            // Lets Read proceed now that both streams are visible.
            _serveStart.Set();



            _log.Debug("wait for client (consumer)");
            // If Read has not signalled within 1000 ms, the call skips kConnected and goes
            // straight to the cleanup below.
            if (_clientStarted.WaitOne(1000) == true)
            {
                SetConnect(EConnectionState.kConnected);
                _log.Debug("client is connected");
                // Blocks until _serveStop is released, as Shutdown does. The end of the incoming
                // stream does not release it here.
                _serveStop.Wait();
                _log.Debug("client is disconnected");
                SetConnect(EConnectionState.kEnabled);
                _log.Debug("serving is done");
            }

            _log.Debug("serving is done");
            // The streams are cleared under the same mutex that stored them.
            _mutex.WaitOne();
            _requestStream = null;
            _responseStream = null;
            _mutex.ReleaseMutex();
            // Leaves a permit on _serveStop. SemaphoreSlim keeps its count, so the next Wait on it
            // returns without blocking.
            _serveStop.Release();
            _readerTask?.Wait();
            return false;
        }


        /// <summary>
        /// Uses pre-increment, so the first id is 1.
        /// </summary>
        private int GetNextId()
        {
            return ++this._telegram_id;
        }

        private bool IsCurrentTelegramId(int id)
        {
            return _telegram_id == id;
        }

        /// <summary>
        /// Only the two semaphores are disposed. Exceptions are written to the console and not
        /// rethrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                _requestSemaphore?.Dispose();
                _responseSemaphore?.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Startup()
        {
            // Subscribed before starting, so the IsEnabled change raised from the server task is
            // seen and mapped to kEnabled.
            _server.PropertyChanged += _server_PropertyChanged;

            _server.Startup();

        }

        private void _server_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                if (_server.IsEnabled)
                {
                    SetConnect(EConnectionState.kEnabled);
                }
                else
                {
                    SetConnect(EConnectionState.kDisabled);
                }
            }
        }

        public override void Shutdown()
        {
            // Wakes a Serve blocked on _serveStop so that call can finish. Without this, the
            // server shutdown below would keep waiting for the call.
            _serveStop.Release();
            _server.Shutdown();
            _server.PropertyChanged -= _protocol_PropertyChanged;
            RaisePropertyChanged("ConnectionState");
        }

        private void _protocol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ConnectionState");
        }

        public override EConnectionState ConnectionState
        {
            get
            {
                return _state;
            }
        }


        /// <summary>
        /// The id is assigned before any wait, so a call that times out still uses up its id. For
        /// example, if call 3 times out and call 4 is sent, a late reply with id 3 no longer
        /// matches and does not wake call 4.
        /// </summary>
        public override MResponse Process(MRequest request, int readTimeout)
        {
            request.Id = GetNextId();

            if (_readerException != null)
            {
                throw _readerException;
            }

            // The permit is still held while an earlier round trip or a ping reply is writing. If
            // it is not free within readTimeout, the call fails instead of queueing.
            if (!_requestSemaphore.Wait(readTimeout))
            {
                throw new InvalidOperationException("It seems, a request is still pending");
            }
            // Cleared before sending, so a value left over from an earlier call is not returned.
            _pendingResponse = null;

            try
            {
                _log.Debug($"send telegram id {request.Id}");
                // Waited for, so that the next telegram is not written while this one is pending.
                _responseStream.WriteAsync(new MTelegram { Request = request }).Wait();

                // On timeout the finally still returns the request permit.
                if (!_responseSemaphore.Wait(readTimeout))
                {
                    throw new TimeoutException();
                }

                // Read also releases _responseSemaphore when it fails, so a waiting call wakes and
                // throws the reader's exception instead of waiting out the timeout.
                if (_readerException != null)
                {
                    throw _readerException;
                }

                return _pendingResponse;
            }
            finally
            {
                _requestSemaphore.Release();
            }


        }

        /// <summary>
        /// Runs on a pool task so Read keeps consuming telegrams. It needs the request permit,
        /// which Process holds for a whole round trip. A ping reply during a pending call therefore
        /// waits for that call to finish, or it is dropped after ReadTimeOut_LongCall with only a
        /// log line.
        /// </summary>
        private void SendResponse(MResponse response)
        {

            Task.Run(() =>
            {
                // The permit is released only if it was acquired, so a timed-out wait does not add
                // an extra permit.
                var acquired = false;
                try
                {
                    if (_requestSemaphore.Wait(ReadTimeOut_LongCall) == false)
                    {
                        _log.Debug("_requestSemaphore.Wait");
                        return;
                    }
                    acquired = true;
                    _responseStream.WriteAsync(new MTelegram { Response = response }).Wait();
                }
                catch
                {
                    _log.Debug("SendResponse failed");
                }
                finally
                {
                    if (acquired)
                    {
                        _requestSemaphore.Release();
                    }
                }
            });

        }


        /// <summary>
        /// Signals _clientStarted first so Serve can report the connection, then waits until Serve
        /// has stored the streams.
        /// </summary>
        private async void Read()
        {
            _log.Debug("client: wait and read telegram from instrument");
            _clientStarted.Set();
            _serveStart.WaitOne();

            // If Serve cleared the streams before this point, nothing is read and the method only
            // resets the state.
            if (_requestStream != null)
            {
                try
                {
                    while (await _requestStream.MoveNext())
                    {
                        var t = _requestStream.Current;
                        switch (t.PayloadCase)
                        {
                            case MTelegram.PayloadOneofCase.Request:
                                // Only ping requests are answered; any other request is logged and
                                // ignored.
                                if (t.Request.Pingrequest != null)
                                {
                                    _log.Debug("Sending ping response");
                                    SendResponse(new MResponse { Pingresponse = new MPingResponse { Success = true } });
                                }
                                else
                                {
                                    _log.Debug("Received telegram with unsupported request type");
                                }


                                break;

                            case MTelegram.PayloadOneofCase.Response:
                                // Stored even when the id does not match, but only a response with
                                // the current id wakes the waiting Process.
                                _pendingResponse = t.Response;
                                _log.Debug($"telegram id {_pendingResponse.Id} received");
                                if (IsCurrentTelegramId(_pendingResponse.Id))
                                    _responseSemaphore.Release();


                                break;

                            case MTelegram.PayloadOneofCase.Notification:
                                // Notifications are handed to the base class, independent of any
                                // pending request.
                                InvokeNotification(t.Notification);
                                break;

                            default:
                                _log.Debug("Received telegram with unsupported payload type");

                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Stored before the release, so the woken Process sees it and rethrows it.
                    _readerException = ex;
                    try
                    {
                        _responseSemaphore.Release();
                        // Exceptions from the release or from the closed-connection handlers are
                        // swallowed, so Read still reaches the state reset below.
                        InvokeConnectionClosed(ex);
                    }
                    catch
                    {
                    }
                }

            }
            _log.Debug("stop serving");
            // Both normal end of the stream and failure fall back to kEnabled.
            SetConnect(EConnectionState.kEnabled);
        }
    }

}
