/*
 * Runs the request/response telegram exchange over a framed byte stream through Transport. Startup
 * starts a reader loop that parses each received frame as an MTelegram. Process writes one request
 * frame and blocks until the reader stores a response and releases _responseSemaphore.
 * _requestSemaphore, with one permit, stops a request frame and a ping reply from being written at
 * the same time. A reader failure is stored and rethrown by the next Process call or the one that
 * is waiting.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Evteto;

namespace ServiceInterface.Proto
{
    internal class ProtocolOverSerial : AbstractProtocol
    {
        private readonly ILogger _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly Transport _transport;

        /// <summary>
        /// Has one permit, held by Process for a whole round trip and by SendResponse for one
        /// write.
        /// </summary>
        private readonly SemaphoreSlim _requestSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Starts at zero. Read releases it for each response and on failure.
        /// </summary>
        private readonly SemaphoreSlim _responseSemaphore = new SemaphoreSlim(0);

        private MResponse _pendingResponse;

        private Exception _readerException;

        private Task _readerTask;

        /// <summary>
        /// The transport is owned by this object: Dispose disposes it.
        /// </summary>
        public ProtocolOverSerial(Transport transport, ProtocolConfiguration configuration) : base(configuration)
        {
            _transport = transport;
        }

        public override void Dispose()
        {
            try
            {
                _transport?.Dispose();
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
            _readerTask = Task.Run(() =>
            {
                Read();
            });
        }

        /// <summary>
        /// Read only leaves its loop when an exception is thrown, such as end of stream or a parse
        /// error. This call therefore returns only after the transport fails or its stream is
        /// closed.
        /// </summary>
        public override void Shutdown()
        {
            _readerTask?.Wait();
        }

        /// <summary>
        /// Fixed at kConnected, whatever state the transport is in.
        /// </summary>
        public override EConnectionState ConnectionState
        {
            get
            {
                return EConnectionState.kConnected;
            }
        }


        /// <summary>
        /// No telegram id is set here, and Read releases the waiter for any response, whatever its
        /// origin.
        /// </summary>
        public override MResponse Process(MRequest request, int readTimeout)
        {
            if (_readerException != null)
            {
                throw _readerException;
            }

            // Fails at once, with no message, if the permit is not free within readTimeout.
            if (!_requestSemaphore.Wait(readTimeout))
            {
                throw new InvalidOperationException();
            }

            try
            {
                _transport.SendFrame((new MTelegram { Request = request }).ToByteArray());

                // On timeout the finally returns the request permit.
                if (!_responseSemaphore.Wait(readTimeout))
                {
                    throw new TimeoutException();
                }

                // Set when Read failed and released the semaphore to wake this call.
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
        /// Runs on a pool task so the reader is not blocked. It waits for the request permit up to
        /// ReadTimeOut_LongCall; past that, the ping reply is dropped with only a log line.
        /// </summary>
        private void SendResponse(MResponse response)
        {
            Task.Run(() =>
            {
                var acquired = false;
                try
                {
                    if (_requestSemaphore.Wait(ReadTimeOut_LongCall) == false)
                    {
                        _log.Debug("_requestSemaphore.Wait");
                        return;
                    }
                    acquired = true;
                    _transport.SendFrame((new MTelegram { Response = response }).ToByteArray());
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

        private void Read()
        {
            try
            {
                while (true)
                {
                    var frame = _transport.ReceiveFrame();
                    // ReceiveFrame returns null for a checksum mismatch, and that frame is
                    // skipped.
                    if (frame != null)
                    {
                        // A parse failure leaves the loop and ends the reader through the catch
                        // below.
                        var telegram = MTelegram.Parser.ParseFrom(frame);
                        switch (telegram.PayloadCase)
                        {
                            case MTelegram.PayloadOneofCase.Request:
                                if (telegram.Request.Pingrequest != null)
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
                                _pendingResponse = telegram.Response;
                                // Every response wakes the waiter, so a late reply is taken by
                                // whichever call is waiting at the time.
                                _responseSemaphore.Release();
                                break;

                            case MTelegram.PayloadOneofCase.Notification:
                                InvokeNotification(telegram.Notification);
                                break;

                            default:
                                _log.Debug("Received telegram with unsupported payload type");
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Stored before the release, so the woken Process sees it. After this the reader
                // is gone and every later Process call throws it.
                _readerException = ex;
                try
                {
                    _responseSemaphore.Release();
                    InvokeConnectionClosed(ex);
                }
                catch
                {
                }
            }
        }
    }
}
