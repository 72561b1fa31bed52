/*
 * Runs a background thread that reads messages from a device adapter, updates cached sensor and
 * heating values, raises events for notifications, and keeps the five most recent relevant
 * messages. doRead loops while running and passes each result to saveLastMsg. Receive failures
 * become built-in fatal-error messages. saveLastMsg sets a shared AutoResetEvent when it stores a
 * rejection, a fatal error or the message code being awaited. waitForMessage arms that code,
 * blocks on the event and returns the newest stored message, while emergencyStop stores a stop
 * message and sets the event to end such a wait early. isFatalError and isCmdRejectionError decode
 * the newest entry into cached error objects that the two getters return.
 */
using DeviceAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace jalraRio
{
    /// <summary>
    /// readerThread is a foreground thread started in the constructor, so Dispose must be called to
    /// end it.
    /// </summary>
    public class ReceiverThread : IDisposable
    {
        /// <summary>
        /// Raised for oven and PX temperature reached, PX safety cover changes and stored fatal
        /// errors. It is invoked on the reader thread, so handlers run there and no further message
        /// is received until they return.
        /// </summary>
        public event EventHandler<EDrabeBexNotif> evtDrabeBexNotifReceived;
        /// <summary>
        /// Raised on the reader thread for every PX_SensorValues message, with the current and
        /// average pressure in that order.
        /// </summary>
        public event EventHandler<DrabeBexPXPressureEventArgs> evtDrabeBexPressureNotifReceived;

        /// <summary>
        /// The constructor replaces this initial adapter with the one passed in.
        /// </summary>
        private CDeviceAdapter deviceAdapter = new CDeviceAdapter();
        /// <summary>
        /// Checked once per loop pass in doRead, so after Dispose clears it the loop ends when the
        /// current receive returns.
        /// </summary>
        private bool running = true;
        /// <summary>
        /// Static, so every instance shares one event, and each constructor replaces it with a new
        /// unsignaled one.
        /// </summary>
        private static AutoResetEvent msgReceived;
        private Thread readerThread;

        /// <summary>
        /// Stops the lost-connection fatal error from being stored again on every pass while
        /// receive keeps returning Error. Any result other than Error clears it.
        /// </summary>
        private bool bLostConnectionMessageAlreadySent = false;

        /// <summary>
        /// Set by waitForMessage. saveLastMsg sets msgReceived when a stored message has this code.
        /// </summary>
        private EModernTimes_MsgIdCode waitMsgCode;
        /// <summary>
        /// Index 0 is the newest entry. Entries are written by the reader thread and read by
        /// callers with no lock. Until messages arrive every entry is the None message.
        /// </summary>
        private ModernTimesMessage[] lastMsg = Enumerable.Repeat(new ModernTimesMessage { cmd = (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdNone }, 5).ToArray();
        /// <summary>
        /// Filled by isFatalError and returned by getFatalError. It keeps the last decoded values
        /// until isFatalError decodes again.
        /// </summary>
        private DrabeBexFatalError lastError = new DrabeBexFatalError();
        /// <summary>
        /// Filled by isCmdRejectionError and returned by getCmdRejectionError.
        /// </summary>
        private DrabeBexCmdRejectionError lastCmdRejectionError = new DrabeBexCmdRejectionError();

        /// <summary>
        /// Degrees taken from tenths in KF temperature notifications, so a raw 1503 becomes 150.3.
        /// It stays INVALID_VALUE until the first notification arrives.
        /// </summary>
        public float ovenTemp = INVALID_VALUE;
        /// <summary>
        /// Taken unscaled from parameter 2 of PX_SensorValues, while the average comes from
        /// parameter 3.
        /// </summary>
        public float pxPressure_mbar { get; private set; } = INVALID_VALUE;
        public float pxPressureAvrg_mbar { get; private set; } = INVALID_VALUE;
        /// <summary>
        /// Lamp temperature in tenths divided by 10, as with ovenTemp.
        /// </summary>
        public float pxTemp { get; private set; } = INVALID_VALUE;

        // floats can't be set to null
        private const float INVALID_VALUE = -999.9f;

        /// <summary>
        /// Latched true by OvenPreheatTempReached and cleared only by
        /// resetOvenTemperatureReachedFlag.
        /// </summary>
        private bool bOvenTemperatureReached = false;
        /// <summary>
        /// Taken from parameter 1 of each KF temperature notification.
        /// </summary>
        public EDrabeBexHeatingState ovenHeatingState = EDrabeBexHeatingState.eDrabeBexHeatingState_Uninitialized;

        /// <summary>
        /// Latched true by PX TemperatureReached and cleared by resetPXHeatingState. That method
        /// also runs when a TemperatureOffAccepted notification arrives.
        /// </summary>
        public bool bPXTemperatureReached { get; private set; }
        /// <summary>
        /// Holds the enum's default value until the first lamp temperature notification or a call
        /// to resetPXHeatingState.
        /// </summary>
        public EDrabeBexHeatingState pxHeatingState { get; private set; }
        /// <summary>
        /// time of last received PX Temperature notification
        /// </summary>
        public DateTime lastPXTempNotifReceived { get; private set; }

        /// <summary>
        /// true if LampCoverLid was removed in PX module
        /// </summary>
        public bool bPXSafetyCoverRemovedNotif { get; private set; }

        /// <summary>
        /// true if LampCoverLid was attached in PX module
        /// </summary>
        public bool bPXSafetyCoverAttachedNotif { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="deviceAdapter">device adapter reference</param>
        public ReceiverThread(CDeviceAdapter deviceAdapter)
        {
            this.deviceAdapter = deviceAdapter;
            running = true;

            bLostConnectionMessageAlreadySent = false;
            lastError = new DrabeBexFatalError();
            lastCmdRejectionError = new DrabeBexCmdRejectionError();
            lastPXTempNotifReceived = new DateTime();

            // Created before the thread starts, because doRead may call saveLastMsg at once and
            // Set this event.
            msgReceived = new AutoResetEvent(false);

            // Started last, so every field that doRead and saveLastMsg touch is already
            // initialised.
            readerThread = new Thread(doRead);
            readerThread.Start();
        }

        /// <summary>
        /// stops doRead thread on destruction
        /// </summary>
        public void Dispose()
        {
            // Join waits up to 500 ms for the loop to notice the flag. Abort then ends the thread
            // if it is still blocked in receive. If either call throws, the message is written to
            // the console and the history reset below is skipped.
            running = false;
            try
            {
                readerThread.Join(500);
                readerThread.Abort();

                // One None instance fills all five slots, which returns the history to the state
                // it had before any message arrived.
                ModernTimesMessage deinitPattern = new ModernTimesMessage();
                deinitPattern.cmd = (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdNone;
                lastMsg[0] = deinitPattern;
                lastMsg[1] = deinitPattern;
                lastMsg[2] = deinitPattern;
                lastMsg[3] = deinitPattern;
                lastMsg[4] = deinitPattern;
            }
            catch (Exception ex)
            {
                Console.Out.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// terminates the waiting in waitForMessage()
        /// </summary>
        public void emergencyStop()
        {
            // This local shadows the lastMsg field. It is stored as the newest history entry, so a
            // waiter woken by the Set below gets EmergencyStopDone from getLastMsg(0) rather than
            // the code it was waiting for.
            ModernTimesMessage lastMsg = new ModernTimesMessage();
            lastMsg.cmd = (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdEmergencyStopDone;
            addAndShiftLastMsg(lastMsg);

            // trigger eventual waitForMessage-Loop to check state
            msgReceived.Set();
        }

        /// <summary>
        /// This is the worker-doRead method
        /// </summary>
        protected void doRead()
        {
            while (running)
            {
                // A fresh message each pass keeps fields from the previous receive from carrying
                // over.
                ModernTimesMessage message = new ModernTimesMessage();
                try
                {
                    EDeviceAdapterReceiveResult result = deviceAdapter.receive(message);

                    // Any non-Error result, including a framing error, re-arms the lost-connection
                    // report.
                    if (result != EDeviceAdapterReceiveResult.eDeviceAdapterReceiveResult_Error)
                        bLostConnectionMessageAlreadySent = false;

                    if (result == EDeviceAdapterReceiveResult.eDeviceAdapterReceiveResult_Ok)
                    {
                        connectionstate.connected = true;
                        saveLastMsg(message);
                    }
                    else if (result == EDeviceAdapterReceiveResult.eDeviceAdapterReceiveResult_FramingError)
                    {
                        // assume framing error as fatal error not triggering resends without export (eIMSandbox)
                        message.cmd = (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdFatalError;
                        // Only cmd and the log text are set here. isFatalError chooses its
                        // decoding branch from whatever length the message already carries.
                        message.pParmsLogMessage = "Framing Error!";
                        saveLastMsg(message);
                    }
                    else if (result == EDeviceAdapterReceiveResult.eDeviceAdapterReceiveResult_Error)
                    {
                        // The Error result is reported only while the adapter says it is
                        // connected. Otherwise the loop just retries after the 1 ms pause.
                        if (deviceAdapter.isConnected())
                        {
                            if (!bLostConnectionMessageAlreadySent)
                            {
                                connectionstate.connected = false;
                                // assume that library lost connection (COM port failure)
                                message.cmd = (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdFatalError;
                                // Three parameters in the order source, reason, detail, which
                                // matches the layout isFatalError reads when length is 3 or more.
                                message.length = 3;
                                message.paramsList = new List<uint>()
                                {
                                    (uint)EModernTimes_ErrorSource.eModernTimes_ErrorSourceLibrary,
                                    (uint)EModernTimes_ErrorReason.eModernTimes_ErrorLostConnection,
                                    (uint)EModernTimes_ErrorDetail.eModernTimes_ErrorDetailNone
                                };
                                message.pParmsLogMessage = "Connection lost!";
                                saveLastMsg(message);
                            }
                            // Set even when nothing new was stored, and the 100 ms sleep slows
                            // retries while the errors go on.
                            bLostConnectionMessageAlreadySent = true;
                            Thread.Sleep(100);
                        }
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        // A receive that throws still passes the partly filled message to
                        // saveLastMsg. Any exception from that call is swallowed so the loop keeps
                        // running.
                        saveLastMsg(message);
                    }
                    catch (Exception)
                    {
                    }
                    e.GetType();
                }
                // A 1 ms pause between receives keeps the loop from spinning when receive returns
                // at once.
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Adds the last message to a five-position memory
        /// </summary>
        /// <param name="msg">a message</param>
        private void addAndShiftLastMsg(ModernTimesMessage msg)
        {
            // Copies run from oldest to newest, so no entry is overwritten before it is moved. The
            // entry in slot 4 is dropped.
            lastMsg[4] = lastMsg[3];
            lastMsg[3] = lastMsg[2];
            lastMsg[2] = lastMsg[1];
            lastMsg[1] = lastMsg[0];
            lastMsg[0] = msg;
        }

        /// <summary>
        /// Save the last message from the tool
        /// </summary>
        /// <param name="msg">a message</param>
        private void saveLastMsg(ModernTimesMessage msg)
        {
            // check for notification messages
            if (msg.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdKF_Notif_OvenPreheatTempReached)
            {
                // The flag is set before the event fires, so handlers already see it as true.
                bOvenTemperatureReached = true;
                onEvtDrabeBexNotifReceived(EDrabeBexNotif.notif_kfOvenTempReached);
            }

            if (msg.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdKF_Notif_TemperatureValue)
            {
                ovenTemp = ((float)msg.paramsList[0]) / 10.0f;
                ovenHeatingState = (EDrabeBexHeatingState)(int)msg.paramsList[1];
            }

            if (msg.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdPX_SensorValues)
            {
                pxPressure_mbar = (float)msg.paramsList[2];
                pxPressureAvrg_mbar = (float)msg.paramsList[3];

                DrabeBexPXPressureEventArgs args = new DrabeBexPXPressureEventArgs(new float[] { pxPressure_mbar, pxPressureAvrg_mbar });
                onEvtDrabeBexPressureNotifReceived(args);
            }

            if (msg.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdPX_Notif_LampTemperature)
            {
                pxTemp = ((float)msg.paramsList[0]) / 10.0f;
                pxHeatingState = (EDrabeBexHeatingState)(int)msg.paramsList[1];
                // The UTC time of the latest lamp reading lets callers judge how old pxTemp is.
                lastPXTempNotifReceived = DateTime.UtcNow;
            }

            if (msg.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdPX_Notif_TemperatureReached)
            {
                bPXTemperatureReached = true;
                onEvtDrabeBexNotifReceived(EDrabeBexNotif.notif_pxTempReached);
            }


            if (msg.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdPX_Notif_TemperatureOffAccepted)
            {
                resetPXHeatingState();
            }

            if (msg.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdPX_Notif_LampCoverLidStateChanged)
            {
                // The two cover flags are kept mutually exclusive. A parameter value that is
                // neither state leaves both unchanged and raises no event.
                if (msg.paramsList[0] == (uint)EDrabeBexPxSafetyCoverState.eDrabeBexPxLampLidRemoved)
                { bPXSafetyCoverRemovedNotif = true; bPXSafetyCoverAttachedNotif = false; onEvtDrabeBexNotifReceived(EDrabeBexNotif.notif_pxSafetyCoverRemoved); }
                else if (msg.paramsList[0] == (uint)EDrabeBexPxSafetyCoverState.eDrabeBexPxLampLidPresent)
                { bPXSafetyCoverAttachedNotif = true; bPXSafetyCoverRemovedNotif = false; onEvtDrabeBexNotifReceived(EDrabeBexNotif.notif_pxSafetyCoverAttached); }
            }

            // do not consider Refill button pressed for "last" messages...
            // .. and do not save empty (0) and Log (255) messages in memory
            if (((msg.cmd != (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdOpRefillKeyPressed)
                 && (msg.cmd != (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdNone)
                 && (msg.cmd != (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdLog)))
            {

                // The checks above are separate ifs, so a notification first updates cached values
                // and is then also stored here, unless it is a refill key press, None or Log.
                addAndShiftLastMsg(msg);

                // ... and trigger eventual waitForMessage-Loop to check state
                if ((msg.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdCmdRejection) ||
                    (msg.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdFatalError))
                {
                    // Rejections and fatal errors wake any waiter whatever code it is waiting for.
                    // waitForMessage then returns them, and the caller can check isFatalError or
                    // isCmdRejectionError.
                    if (msg.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdFatalError)
                    {
                        onEvtDrabeBexNotifReceived(EDrabeBexNotif.notif_fatalError);
                    }

                    msgReceived.Set();
                }

                // trigger eventual waitForMessage-Loop to check state
                else if (msg.cmd == (uint)waitMsgCode)
                {
                    msgReceived.Set();
                }
            }
        }

        /// <summary>
        /// waits until a specific message from the message queue is available or a timeout happens.
        /// </summary>
        /// <param name="msgCode">the expected message code.</param>
        /// <param name="timeout">the timeout duration in milliseconds.</param>
        /// <returns>the received message or an empty message if no message could be received within specified timeout</returns>
        public ModernTimesMessage waitForMessage(EModernTimes_MsgIdCode msgCode, int timeout = 1000)
        {
            // Reset discards a signal left by earlier messages, so only messages stored after this
            // point can end the wait.
            msgReceived.Reset();
            waitMsgCode = msgCode;

            if (!msgReceived.WaitOne(timeout))
            {
                ModernTimesMessage timeoutResultMessage = new ModernTimesMessage();
                timeoutResultMessage.cmd = (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdNone;
                // On timeout a new message with cmd None is returned, not the history entry.
                return timeoutResultMessage;
            }

            // Returns the newest entry at this moment. That is the waking message unless the
            // reader thread has stored another since.
            return getLastMsg(0);
        }

        /// <summary>
        /// returns the msg.
        /// </summary>
        /// <param name="nr">0 is the latest message received.</param>
        public ModernTimesMessage getLastMsg(uint nr)
        {
            if (nr > 4)
            {
                // An index above 4 falls back to the newest entry instead of throwing, so
                // getLastMsg(7) returns lastMsg[0].
                return lastMsg[0];
            }

            return lastMsg[nr];
        }

        public bool isFatalError()
        {
            // Only the newest entry is inspected, so the result turns false as soon as any other
            // stored message follows the fatal error.
            if (lastMsg[0].cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdFatalError)
            {
                if (lastMsg[0].length == 0)
                {
                    // A fatal error with no payload is reported as an internal error from the main
                    // board.
                    lastError.code = EModernTimes_ErrorReason.eModernTimes_ErrorInternalError;
                    lastError.detail = EModernTimes_ErrorDetail.eModernTimes_ErrorDetailNone;
                    lastError.source = EModernTimes_ErrorSource.eModernTimes_ErrorSourceMainBoard;
                }
                else if (lastMsg[0].length < 3) // fallback: if payload lengths are unsafe: try ss-service protocol support
                {
                    // With length 1 or 2, parameter 0 is taken as the reason and the source
                    // defaults to the main board.
                    lastError.code = (EModernTimes_ErrorReason)(int)lastMsg[0].paramsList.ToArray()[0];
                    lastError.detail = EModernTimes_ErrorDetail.eModernTimes_ErrorDetailNone;
                    lastError.source = EModernTimes_ErrorSource.eModernTimes_ErrorSourceMainBoard;
                }
                else
                {
                    // With three or more parameters they are read as source, reason and detail.
                    // The lost-connection message from doRead therefore decodes as a library
                    // source with reason LostConnection.
                    lastError.source = (EModernTimes_ErrorSource)(int)lastMsg[0].paramsList.ToArray()[0];
                    lastError.code = (EModernTimes_ErrorReason)(int)lastMsg[0].paramsList.ToArray()[1];
                    lastError.detail = (EModernTimes_ErrorDetail)(int)lastMsg[0].paramsList.ToArray()[2];
                }

                return true;
            }

            return false;
        }

        public bool isCmdRejectionError()
        {
            if (lastMsg[0].cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdCmdRejection)
            {
                if (lastMsg[0].length == 0)
                {
                    // Both short-payload cases use reason code 4 with the internal-error detail.
                    lastCmdRejectionError.code = 4; // set cmd reason code to error
                    lastCmdRejectionError.source = EModernTimes_MsgIdCode.eModernTimes_MsgIdNone;
                    lastCmdRejectionError.detail = EModernTimes_CmdResult.eModernTimes_CmdRejectionInternalError;
                }
                else if (lastMsg[0].length < 2) // fallback: if payload lengths are unsafe: try ss-service protocol support
                {
                    lastCmdRejectionError.code = 4; // set cmd reason code to error
                    // With one parameter, it is read as the id of the rejected command.
                    lastCmdRejectionError.source = (EModernTimes_MsgIdCode)(int)lastMsg[0].paramsList.ToArray()[0];
                    lastCmdRejectionError.detail = EModernTimes_CmdResult.eModernTimes_CmdRejectionInternalError;
                }
                else
                {
                    // Parameter 1 serves both as the numeric code and, cast, as the CmdResult
                    // detail, while parameter 0 stays the rejected command id.
                    lastCmdRejectionError.code = lastMsg[0].paramsList.ToArray()[1];
                    lastCmdRejectionError.source = (EModernTimes_MsgIdCode)(int)lastMsg[0].paramsList.ToArray()[0];
                    lastCmdRejectionError.detail = (EModernTimes_CmdResult)(int)lastMsg[0].paramsList.ToArray()[1];
                }

                return true;
            }

            return false;
        }

        public DrabeBexFatalError getFatalError()
        {
            // Holds whatever isFatalError last decoded, so call isFatalError first to refresh it.
            return lastError;
        }

        public DrabeBexCmdRejectionError getCmdRejectionError()
        {
            // Refreshed only by isCmdRejectionError.
            return lastCmdRejectionError;
        }
        public bool isOvenTemperatureReached()
        {
            return bOvenTemperatureReached;
        }
        public void resetOvenTemperatureReachedFlag()
        {
            bOvenTemperatureReached = false;
        }

        /// <summary>
        /// Also called from saveLastMsg on the reader thread when the PX heating is switched off.
        /// </summary>
        public void resetPXHeatingState()
        {
            bPXTemperatureReached = false;
            pxHeatingState = EDrabeBexHeatingState.eDrabeBexHeatingState_Uninitialized;
        }

        protected virtual void onEvtDrabeBexNotifReceived(EDrabeBexNotif notif)
        {
            // The null-conditional call does nothing when no handler is subscribed. Both raisers
            // are virtual, so a subclass can intercept notifications.
            evtDrabeBexNotifReceived?.Invoke(this, notif);
        }

        protected virtual void onEvtDrabeBexPressureNotifReceived(DrabeBexPXPressureEventArgs pxPressureEventArgs)
        {
            evtDrabeBexPressureNotifReceived?.Invoke(this, pxPressureEventArgs);
        }



    }
}
