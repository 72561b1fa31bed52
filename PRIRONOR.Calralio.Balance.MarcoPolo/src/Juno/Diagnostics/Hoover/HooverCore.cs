/*
 * Runs one recording session against a balance as a state machine that is polled every 200 ms. It
 * connects, reads a list of EAROM entries and writes them encrypted into the output file, then
 * starts streaming, waits out the computed duration and switches back to the original interface.
 * ExecuteAsync resets the schedule and opens the writer, RunStateMachine advances State until it
 * reaches Ready, and Stop ends the run on finishing, on cancelling and on the caught failures. Raw
 * reply bytes arrive through OnHooverReplyReceived, are cut into checksummed frames whose size
 * depends on the selected channels, and are passed to the writer. In the pan-load modes,
 * GetInternalWeightTask turns elapsed seconds into alternating up and down steps that move the
 * internal weight or open the draft shield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Media;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using TEA;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Diagnostics.Hoover;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Hoover;
using BC =PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Diagnostics.Hoover
{
    public class HooverCore : IHooverCore, ISharedExtension, IHooverReplyListener
    {
        private EErrorType _typeOfError;
        private HooverActivityState _state;
        /// <summary>
        /// Milliseconds ExecuteAsync waits between two state machine steps, so checkpoints and
        /// draft shield closing are noticed at most about this late.
        /// </summary>
        private static readonly int CycleTime = 200;

        /// <summary>
        /// Filled by ReadXp0000Response and drained one command per cycle in ReadEaromRecurring;
        /// the run moves on to Hoovering only once it is empty.
        /// </summary>
        private Queue<string> _earomCommandsToSend;

        /// <summary>
        /// One line per answered EAROM command, holding the command followed by its reply items,
        /// written into the file by WriteEaromData.
        /// </summary>
        private List<string> _earomReplyList;

        private readonly IHooverSicsManager _hooverSicsManager;

        private HooverWriter _hooverWriter;
        private string _lastCommandSent;
        private IHooverSettings _settings;

        /// <summary>
        /// Bytes per data frame: three per selected channel plus two, set in WriteEaromData before
        /// hoovering starts and used for splitting frames and for the checksum.
        /// </summary>
        private int _frameSize;

        /// <summary>
        /// Static, so every instance shares it; it guards HooverLogs both here and for WPF views
        /// through EnableCollectionSynchronization.
        /// </summary>
        private static object _lock = new object();
        private DateTime _startTime;

        private int _progressPercent;
        private TimeSpan _timeLeft;

        /// <summary>
        /// Tail bytes from the previous reply that did not yet form a full frame; they are
        /// prepended to the next reply.
        /// </summary>
        private byte[] _unprocessedData;

        private int _durationInSeconds;
        /// <summary>
        /// Elapsed seconds since _startTime at which GetInternalWeightTask advances to the next
        /// step; reset to 0 by InitializeHooverTask.
        /// </summary>
        private int _durationCheckPoint;
        /// <summary>
        /// Elapsed second after which the HooverPhase step closes an opened draft shield.
        /// </summary>
        private int _closeDraftShieldTime;
        private int _startDelayDurationInSeconds;
        private int _repetitionCycleDurationInSeconds;

        /// <summary>
        /// Defaults used to build the schedule; they are only added and multiplied in
        /// InitializeHooverTask and GetNextCheckpoint.
        /// </summary>
        private int _internalWeightWeighingDuration = 30;
        private int _internalRepeatabilityCount = 20;
        private int _zeroLoadDurationInSeconds = 1200;
        private int _fullLoadDurationInSeconds = 1200;

        private HooverTasks _currentTask;
        private int _currentCycle;

        private bool _rAndDHooverMode;
        private bool _draftShieldIsOpen;

        /// <summary>
        /// Set by ProgressChangedAction as elapsed divided by duration times 1000, so 60 of 600
        /// seconds gives 100.
        /// </summary>
        public int ProgressPercent
        {
            get { return _progressPercent; }
            private set
            {
                if (value != _progressPercent)
                {
                    _progressPercent = value;
                    RaisePropertyChanged("ProgressPercent");
                }
            }
        }

        public bool RAndDHooverMode
        {
            get { return _rAndDHooverMode; }
            set
            {
                if (value != _rAndDHooverMode)
                {
                    _rAndDHooverMode = value;
                    RaisePropertyChanged("RAndDHooverMode");
                }
            }
        }

        public TimeSpan TimeLeft
        {
            get { return _timeLeft; }
            private set
            {
                if (value != _timeLeft)
                {
                    _timeLeft = value;
                    RaisePropertyChanged("TimeLeft");
                }
            }
        }

        /// <summary>
        /// Plain delegate rather than an event; RaisePropertyChanged does nothing while it is null.
        /// </summary>
        public Action<object, PropertyChangedEventArgs> PropertyChanged { get; set; }
        public ExecutorResult Result { get; private set; }

        public HooverActivityState State
        {
            get { return _state; }
            set { _state = value; RaisePropertyChanged("State"); }
        }
        public void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public EErrorType ErrorType()
        {
            return _typeOfError;
        }
        public ObservableCollection<HooverLog> HooverLogs { get; private set; } = new ObservableCollection<HooverLog>();

        public string ResultString { get; set; } = string.Empty;

        /// <summary>
        /// Creates the queues and registers HooverLogs with _lock so bound views may read it while
        /// other threads add log entries.
        /// </summary>
        public HooverCore(IHooverSicsManager hooverSicsManager)
        {
            if (hooverSicsManager == null) throw new ArgumentNullException("hooverSicsManager");

            _hooverSicsManager = hooverSicsManager;
            _earomCommandsToSend = new Queue<string>();
            _earomReplyList = new List<string>();
            State = HooverActivityState.Initialize;
            _typeOfError = EErrorType.NoError;
            BindingOperations.EnableCollectionSynchronization(HooverLogs, _lock);
        }

        /// <summary>
        /// Resets state, reply list, schedule, frame buffer and progress, and opens the writer
        /// before the loop, so a second call starts from a clean run and a fresh file.
        /// </summary>
        public async Task ExecuteAsync(IHooverSettings settings, CancellationToken cancellationToken)
        {
            State = HooverActivityState.Initialize;
            _settings = settings;
            _earomReplyList.Clear();
            InitializeHooverTask();
            InitializeWriter();
            _unprocessedData = null;
            ProgressPercent = 0;

            try
            {
                // Loops until a step or Stop sets Ready; an InvalidOperationException from a
                // failed connect is not caught here and reaches the caller after the writer is
                // closed.
                while (State != HooverActivityState.Ready)
                {
                    await RunStateMachine(cancellationToken);
                    await Task.Delay(CycleTime, cancellationToken);
                }
            }
            catch (CommandFailedException cFEx)
            {
                // One specific failed reply is reported as a temperature sensor error; any other
                // failed command keeps the current error type.
                if (cFEx.Response.ResponseCode == "XP0000" && cFEx.Response.Data.Count == 1 && cFEx.Response.Data[0] == "I")
                {
                    _typeOfError = EErrorType.TemperatureSensorError;
                }
                // Stop is given an uncanceled token, so it sets Success first; the next line
                // overrides that with Failed.
                await Stop(CancellationToken.None);
                Result = ExecutorResult.Failed;
            }
            catch (ConnectionRequiredException)
            {
                // A lost line still ends the run through Stop, which detaches the listener and
                // takes the original interface up again, before the caller asks for a reconnect.
                await Stop(CancellationToken.None);
                Result = ExecutorResult.Failed;
                throw;
            }
            catch (OperationCanceledException)
            {
                // Passing the canceled token makes Stop record Canceled and log the stopping
                // messages instead of the finishing ones.
                await Stop(cancellationToken);
            }
            finally
            {
                // Closes the file on every exit path, including the rethrown connection error.
                _hooverWriter.Close();
            }
        }
        private async Task RunStateMachine(CancellationToken cancellationToken)
        {
            switch (State)
            {
                // Runs once per run; connection failure sets Ready and ConnectionError through
                // SetConnectionFailedStatus and then throws.
                case HooverActivityState.Initialize:
                    TimeLeft = TimeSpan.Zero;
                    lock (_lock)
                    {
                        HooverLogs.Clear();
                    }
                    UpdateHooverLog(BC.Properties.Text.HooverMessageStarting);
                    // Draft shield timing matters only for DynamicPanLoad, so other modes have it
                    // set to 0 on the shared settings object.
                    if (_settings.HooverModeValue != HooverMode.DynamicPanLoad) _settings.DraftShieldOpenDuration = 0;

                    var returnValue = await _hooverSicsManager.ConnectAsync(cancellationToken);

                    if (!returnValue)
                    {
                        SetConnectionFailedStatus();
                        throw new InvalidOperationException();
                    }

                    // A failed attempt to raise the internal weight does not stop the run.
                    try { await _hooverSicsManager.MoveInternalWeightUpAsync(cancellationToken); }
                    catch (Exception){/* ignore */}

                    State = HooverActivityState.ReadEaromStart;
                    // Frames can arrive from here on, until Stop detaches the listener.
                    _hooverSicsManager.AttachReplyListener(this);
                    break;
                case HooverActivityState.ReadEaromStart:
                    try
                    {
                        UpdateHooverLog(BC.Properties.Text.HooverMessageReadEaromStart);
                        // Stays in this state and resends the command each cycle until
                        // ReadXp0000Response sees a reply starting with "A".
                        SicsCommand sicsCommand = new ListReadCommand(_hooverSicsManager.InternalSicsProcessor, ReadXp0000Response, "XP0000");
                        sicsCommand.TimeoutMs = 100000; // Give Balance 100 seconds to finish this command
                        await sicsCommand.ExecuteAsync(cancellationToken, true);
                    }
                    catch (ConnectorException)
                    {
                        // Most likely the connection was cut or the device was turned off
                        throw new ConnectionRequiredException();
                    }
                    break;
                case HooverActivityState.ReadEaromRecurring:
                    // Sends one queued command per cycle; a failure other than a connector error
                    // leaves that command without an entry in _earomReplyList.
                    if (_earomCommandsToSend.Count > 0)
                    {
                        try
                        {
                            _lastCommandSent = _earomCommandsToSend.Dequeue();
                            SicsCommand sicsCommand =
                                new ListReadCommand(_hooverSicsManager.InternalSicsProcessor, GetResponseEaromCommand, _lastCommandSent);
                            await sicsCommand.ExecuteAsync(cancellationToken, true);
                        }
                        catch (ConnectorException)
                        {
                            // Most likely the connection was cut or the device was turned off
                            throw new ConnectionRequiredException();
                        }
                        catch (Exception)
                        {
                            // ignore
                        }
                    }
                    else
                    {
                        // Runs the file write on the thread pool; it also sets _frameSize, which
                        // frame handling needs from the next state onward.
                        await Task.Run(() => { WriteEaromData(_earomReplyList); }, cancellationToken);
                        UpdateHooverLog(BC.Properties.Text.HooverMessageReadEaromFinish);
                        State = HooverActivityState.Hoovering;
                    }
                    break;
                // The first schedule call with elapsed near 0 only moves past Start (to PhaseZero
                // or PhaseLoad), and its result is discarded, so nothing moves at the start.
                case HooverActivityState.Hoovering:
                    await _hooverSicsManager.StartHooveringAsync(_settings.Channels, cancellationToken);
                    UpdateHooverLog(BC.Properties.Text.HooverMessageStarted);
                    _startTime = DateTime.Now;
                    GetInternalWeightTask(GetTimeElapsedInSeconds());
                    State = HooverActivityState.HooverPhase;
                    break;
                // Ends at the duration in every mode; only PanLoad and DynamicPanLoad act on the
                // schedule here, other modes just wait.
                case HooverActivityState.HooverPhase:
                    ProgressChangedAction();
                    if (GetTimeElapsedInSeconds() >= _durationInSeconds) State = HooverActivityState.Stopping;
                    else if (_settings.HooverModeValue == HooverMode.DynamicPanLoad)
                    {
                        //Wenn die Dauer der Schachtoeffnung ueberschritten wurde, schliesse sie wieder
                        if (_settings.DraftShieldOpenDuration > 0 &&
                            _draftShieldIsOpen &&
                            GetTimeElapsedInSeconds() > _closeDraftShieldTime)
                        {
                            // The close check runs before MoveWindshield, so a step that opens the
                            // shield in this cycle is closed only in a later cycle.
                            await _hooverSicsManager.CloseWindshieldAsync(cancellationToken);
                            _draftShieldIsOpen = false;
                        }
                        await MoveWindshield(GetInternalWeightTask(GetTimeElapsedInSeconds()), cancellationToken);
                    }
                    else if (_settings.HooverModeValue == HooverMode.PanLoad)
                    {
                        await MoveInternalWeight(GetInternalWeightTask(GetTimeElapsedInSeconds()), cancellationToken);
                    }
                    break;
                case HooverActivityState.Stopping:
                    await Stop(cancellationToken);
                    State = HooverActivityState.Ready;
                    break;
            }
        }
        /// <summary>
        /// Errors from moving the weight are swallowed, so a failed move only leaves the log line
        /// out.
        /// </summary>
        private async Task MoveInternalWeight(InternalWeightTask internalWeightTask, CancellationToken cancellationToken)
        {
            switch (internalWeightTask)
            {
                case InternalWeightTask.Up:
                    try
                    {
                        await _hooverSicsManager.MoveInternalWeightUpAsync(cancellationToken);
                        UpdateHooverLog(BC.Properties.Text.HooverMessageInternalWeightsUp);
                    }
                    catch (Exception)
                    {
                        //ignore
                    }

                    break;
                case InternalWeightTask.Down:
                    try
                    {
                        await _hooverSicsManager.MoveInternalWeighDownAsync(cancellationToken);
                        UpdateHooverLog(BC.Properties.Text.HooverMessageInternalWeightsDown);
                    }
                    catch (Exception)
                    {
                        //ignore
                    }

                    break;
            }

            // The beep sounds for Up and Down even when the move itself failed.
            if (internalWeightTask != InternalWeightTask.NoAction) Beep();
        }
        /// <summary>
        /// Moves nothing itself: for Up or Down it opens the draft shield when an open duration is
        /// set, beeps and logs, leaving the weight change to the operator.
        /// </summary>
        private async Task MoveWindshield(InternalWeightTask internalWeightTask, CancellationToken cancellationToken)
        {
            switch (internalWeightTask)
            {
                case InternalWeightTask.Up:
                    if (_settings.DraftShieldOpenDuration > 0)
                    {
                        await _hooverSicsManager.OpenWindshieldAsync(cancellationToken);
                        // Close time is counted from the current elapsed second, e.g. opened at
                        // 250 with 20 seconds gives 270.
                        _closeDraftShieldTime = GetTimeElapsedInSeconds() + _settings.DraftShieldOpenDuration;
                        _draftShieldIsOpen = true;
                    }
                    try
                    {
                        Beep();
                    }
                    catch (Exception)
                    {
                        //ignore
                    }

                    UpdateHooverLog(BC.Properties.Text.HooverMessageExternalWeightsUp);
                    break;
                case InternalWeightTask.Down:
                    if (_settings.DraftShieldOpenDuration > 0)
                    {
                        await _hooverSicsManager.OpenWindshieldAsync(cancellationToken);
                        _closeDraftShieldTime = GetTimeElapsedInSeconds() + _settings.DraftShieldOpenDuration;
                        _draftShieldIsOpen = true;
                    }
                    try
                    {
                        Beep();
                    }
                    catch (Exception)
                    {
                        //ignore
                    }

                    UpdateHooverLog(BC.Properties.Text.HooverMessageExternalWeightsDown);
                    break;
            }
        }
        /// <summary>
        /// Result depends only on the token; callers that failed overwrite it afterwards with
        /// Failed.
        /// </summary>
        private async Task Stop(CancellationToken cancellationToken)
        {
            Result = cancellationToken.IsCancellationRequested ? ExecutorResult.Canceled : ExecutorResult.Success;

            // Detach the reply listener
            _hooverSicsManager.DetachListener(this);

            // Stop hoovering
            if (State == HooverActivityState.HooverPhase ||
                State == HooverActivityState.Stopping)
            {
                // Streaming was started only once HooverPhase was reached, so it is stopped only
                // from there or from Stopping.
                UpdateHooverLog(cancellationToken.IsCancellationRequested ?
                    BC.Properties.Text.HooverMessageStopping : BC.Properties.Text.HooverMessageFinishing);
                await _hooverSicsManager.StopHooveringAsync(CancellationToken.None);
            }

            // Switch back to the original interface (essential)
            try
            {
                // Uses CancellationToken.None so the reconnect still runs after a cancel.
                bool returnValue = await _hooverSicsManager.ReconnectToOriginalInterfaceAsync(CancellationToken.None);

                if (!returnValue)
                {
                    SetConnectionFailedStatus();
                    throw new InvalidOperationException();
                }
            }
            catch (Exception){/* ignore */}
            // Log and State are updated even when the reconnect failed; in that case Result and
            // error type keep the values from SetConnectionFailedStatus.
            UpdateHooverLog(cancellationToken.IsCancellationRequested ?
                    BC.Properties.Text.HooverMessageStopped : BC.Properties.Text.HooverMessageFinished);
            State = HooverActivityState.Ready;
        }

        private void InitializeWriter()
        {
            _hooverWriter = new HooverWriter(_settings);
            _hooverWriter.Open();
            WriteInitialHooverInfo();
        }
        /// <summary>
        /// Expects exactly three items; the two characters after the first two of the third item
        /// are parsed as a number, and values 2, 3 and 5 queue that item, without quotes, as a
        /// command.
        /// </summary>
        private void ReadXp0000Response(IReadOnlyList<string> data)
        {
            if (data.Count != 3) throw new ResponseParsingException();
            var value = Convert.ToInt16(data[2].Substring(2, 2));
            if (value > 1 && value != 4 && value < 6)
            {
                _earomCommandsToSend.Enqueue(data[2].Replace("\"", string.Empty));
            }
            // A first item of "A" ends the listing and starts sending the queued commands.
            if (data[0] == "A")
            {
                State = HooverActivityState.ReadEaromRecurring;
            }
        }
        /// <summary>
        /// Relies on _lastCommandSent still holding the command whose reply this is, which holds
        /// because commands are awaited one at a time.
        /// </summary>
        private void GetResponseEaromCommand(IReadOnlyList<string> data)
        {
            _earomReplyList.Add(_lastCommandSent + " " + string.Join(" ", data));
        }
        /// <summary>
        /// Elapsed seconds are read twice, so the two values can differ by a second at a boundary.
        /// </summary>
        private void ProgressChangedAction()
        {
            ProgressPercent =
                Convert.ToInt32((Convert.ToDouble(GetTimeElapsedInSeconds()) / Convert.ToDouble(_durationInSeconds) * 1000));

            TimeLeft = TimeSpan.FromSeconds(_durationInSeconds - GetTimeElapsedInSeconds());
        }

        /// <summary>
        /// Adds under _lock to match the collection synchronization set in the constructor.
        /// </summary>
        private void UpdateHooverLog(string message)
        {
            HooverLog hooverLog = new HooverLog(message, HooverLog.EnumHooverLogState.Information, DateTime.Now);
            lock (_lock)
            {
                HooverLogs.Add(hooverLog);
            }
            RaisePropertyChanged("HooverLogs");
        }
        /// <summary>
        /// Joins the stored tail with the new bytes, e.g. 5 stored bytes plus 20 new bytes give a
        /// 25-byte buffer.
        /// </summary>
        public void OnHooverReplyReceived(byte[] data)
        {
            byte[] newData;

            if (_unprocessedData != null)
            {
                newData = new byte[_unprocessedData.Length + data.Length];
                _unprocessedData.CopyTo(newData, 0);
                data.CopyTo(newData, _unprocessedData.Length);
                _unprocessedData = null;
            }
            else
            {
                newData = data;
            }

            // Works only while at least _frameSize + 2 bytes are held, so up to _frameSize + 1
            // bytes stay for the next call.
            while (newData.Length > (_frameSize + 1))
            {
                // A valid frame at the start is written and removed; with 3 channels that is 11
                // bytes.
                if (CheckChecksum(newData))
                {
                    // Write a "correct" data frame
                    _hooverWriter.Write(newData, 0, _frameSize);
                    byte[] tmpData = new byte[newData.Length - _frameSize];
                    Array.Copy(newData, _frameSize, tmpData, 0, tmpData.Length);
                    newData = tmpData;
                }
                else
                {
                    // Try to find a "correct" data frame
                    int position = TryToFindFrame(newData);

                    // On a bad checksum a valid frame at offsets 1 to _frameSize - 1 is searched;
                    // if found, the bytes before it are dropped and the search position is logged.
                    if (position > 0)
                    {
                        UpdateHooverLog(string.Format(BC.Properties.Text.HooverMessageWarningRecoverSuccess, position));

                        byte[] tmpData = new byte[newData.Length - position];
                        Array.Copy(newData, position, tmpData, 0, tmpData.Length);
                        newData = tmpData;
                    }
                    else
                    {
                        UpdateHooverLog(BC.Properties.Text.HooverMessageWarningRecoverFail);

                        // With no valid frame in reach, one frame's worth of bytes is dropped and
                        // the search continues from there.
                        byte[] tmpData = new byte[newData.Length - _frameSize];
                        Array.Copy(newData, _frameSize, tmpData, 0, tmpData.Length);
                        newData = tmpData;
                    }
                }
            }

            // Any leftover bytes, including a frame that failed its checksum too close to the end,
            // are kept for the next call.
            if (newData.Length != 0) 
            {
                _unprocessedData = newData;
            }
        }
        /// <summary>
        /// Fails with ResponseParsingException when the reply has fewer than six items; otherwise
        /// returns the items unchanged.
        /// </summary>
        public async Task<IReadOnlyList<string>> GetHooverParamsFromBalanceAsync(CancellationToken cancellationToken)
        {
            return await new SingleReadCommand<IReadOnlyList<string>>(
                _hooverSicsManager.InternalSicsProcessor,
                data =>
                {
                    if (data.Count < 6) throw new ResponseParsingException();
                    return data;
                }, "XM0001"
                ).ExecuteAsync(CancellationToken.None);
        }
        /// <summary>
        /// Header lines written unencrypted when the file is opened, before any EAROM data or
        /// frames.
        /// </summary>
        private void WriteInitialHooverInfo()
        {
            _hooverWriter.StoreTextlines("DateTime: " + DateTime.Now + "\r\n");
            string toolName;
            // A build revision of 0 gives a developer-build tool name; otherwise the full assembly
            // version is appended.
            if (Assembly.GetExecutingAssembly().GetName().Version.Revision == 0)
            {
                toolName = "LARS III - Developer Build";
            }
            else
            {
                toolName = "LARS III - " + Assembly.GetExecutingAssembly().GetName().Version;
            }

            _hooverWriter.StoreTextlines("ToolName: " + toolName);
            _hooverWriter.StoreTextlines("Balance: " + _settings.BalanceName);
            _hooverWriter.StoreTextlines("SerialNo: " + _settings.SerialNumber);
            _hooverWriter.StoreTextlines("TDNR: " + _settings.Tdnr);
            _hooverWriter.StoreTextlines("Room: " + _settings.Room);
            _hooverWriter.StoreTextlines("Floor: " + _settings.Floor);
            _hooverWriter.StoreTextlines("Building: " + _settings.Building);
            _hooverWriter.StoreTextlines("City: " + _settings.City);
            _hooverWriter.StoreTextlines("Country: " + _settings.Country);
            _hooverWriter.StoreTextlines("Remarks: " + _settings.Remark);
        }
        private void WriteEaromData(List<string> inEaromData)
        {
            // Sets big-endian byte order for the TEA encryption used on the EAROM block that
            // follows.
            TEA.TEA.SetEndianess(TEA.TEA.Endianess.BigEndian);

            _hooverWriter.EncryptionOnOff(true);
            // Each StoreTextlines call returns a length, summed here to pad the encrypted block.
            int textlength = _hooverWriter.StoreTextlines("EAROM:");

            textlength += _hooverWriter.StoreTextlines(inEaromData);

            textlength += _hooverWriter.StoreTextlines("EndEAROM");

            // Pads with part of "\r\n" plus spaces so that the encrypted text ends on a multiple
            // of 8 with at least "\r\n" added; remainder 5 adds 3 characters, remainder 7 adds 9
            // instead of 1, remainder 0 adds 8.
            if ((textlength % 8) > 6)
            {
                _hooverWriter.StoreTextRaw("\r\n          ".Substring(0, (16 - textlength % 8)));
            }
            else
            {
                _hooverWriter.StoreTextRaw("\r\n          ".Substring(0, (8 - textlength % 8)));
            }

            _hooverWriter.StoreTextRaw("EndData:");
            _hooverWriter.EncryptionOnOff(false);

            // Counts only the low 8 channel bits, e.g. channels 0b0111 gives 3 * 3 + 2 = 11 bytes.
            _frameSize = ((int)GetNumberOfSetBits(_settings.Channels) * 3) + 2;

            string channelCount = "";
            for (int i = 0; i < GetNumberOfSetBits(_settings.Channels); i++)
            {
                channelCount += " 3";
            }

            _hooverWriter.StoreTextlines("NumberFormat:" + channelCount);
            _hooverWriter.StoreTextlines("SamplesPerSecond: " + _settings.SamplesPerSecond);
            _hooverWriter.StoreTextlines("ScaleFactor: " + _settings.ScaleFactor);
            _hooverWriter.StoreTextlines("RampLength: " + _settings.RampLength);
            _hooverWriter.StoreTextlines("RampsToSum: " + _settings.RampsToSum);
            _hooverWriter.StoreTextlines("MultiPart: " + ((int)GetNumberOfSetBits(_settings.Channels) - 3));

            // Frame size 11 or more means at least three channels, which get three labels; fewer
            // channels get two.
            if (_frameSize >= 11)
            {
                channelCount = "\"Weight\"\t\"Temp1\" \"Temp2\"";
            }
            else
            {
                channelCount = "\"Weight\"\t\"Temp1\"";
            }
            for (int i = (int)GetNumberOfSetBits(_settings.Channels); i < GetNumberOfSetBits(_settings.Channels) - 3; i++)
            {
                channelCount = channelCount + channelCount + "\t NA";
            }

            _hooverWriter.StoreTextlines("Labels: " + channelCount);

            _hooverWriter.StoreTextRaw("DataV7:");
            _hooverWriter.StoreTextlines("");
        }
        /// <summary>
        /// Tests bits 0 to 7 only, so higher channel bits are not counted; e.g. 0b1011 gives 3.
        /// </summary>
        private uint GetNumberOfSetBits(int inChannels)
        {
            uint numberOfBits = 0;

            for (int i = 0; i < 8; i++)
            {
                if ((inChannels & (1 << i)) == (1 << i))
                {
                    numberOfBits++;
                }
            }
            return numberOfBits;
        }
        /// <summary>
        /// Convert.ToInt32 rounds to the nearest whole second instead of truncating.
        /// </summary>
        private int GetTimeElapsedInSeconds()
        {
            return Convert.ToInt32(((DateTime.Now - _startTime).TotalSeconds));
        }        
        /// <summary>
        /// Returns 0 when no offset matches, and offset 0 is never tried because the caller already
        /// checked it.
        /// </summary>
        private int TryToFindFrame(byte[] arr)
        {
            for (int i = 1; i < _frameSize; i++)
            {
                if (CheckChecksum(arr, i))
                {
                    return i;
                }
            }
            return 0;
        }

        public bool CheckChecksum(byte[] arr)
        {
            return CheckChecksum(arr, 0);
        }
        /// <summary>
        /// Returns false when fewer than _frameSize bytes are left from offset; the byte sum wraps
        /// at 256.
        /// </summary>
        private bool CheckChecksum(byte[] arr, int offset)
        {
            byte sum = 0;
            if (arr.Length >= _frameSize + offset)
            {
                for (int i = 0; i < (_frameSize - 1); i++)
                {
                    sum += arr[i + offset];
                }

                // The last byte must make the whole frame sum to 0 modulo 256, e.g. the first
                // bytes summing to 0x30 need 0xD0.
                if (((256 - sum) % 256) == arr[(_frameSize - 1 + offset)])
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Computes total duration and start delay from the mode and settings, and restarts the
        /// step schedule at Start with checkpoint 0.
        /// </summary>
        public void InitializeHooverTask()
        {
            _currentTask = HooverTasks.Start;
            _durationCheckPoint = 0;

            switch (_settings.HooverModeValue)
            {
                case HooverMode.ZeroReference:
                    // Zero reference timing from the defaults: 30 * 2 * 20 = 1200, cycle 1200 +
                    // 1200 + 1200 + 30 = 3630 seconds, so 2 repetitions last 7260 seconds.
                    int timeCountOfRepeatabilityTest = _internalWeightWeighingDuration*2*_internalRepeatabilityCount;

                    _repetitionCycleDurationInSeconds = _zeroLoadDurationInSeconds + _fullLoadDurationInSeconds +
                        timeCountOfRepeatabilityTest;
                    _repetitionCycleDurationInSeconds += _internalWeightWeighingDuration;
                    // How long linearity and repeatability should take
                    _durationInSeconds = _repetitionCycleDurationInSeconds*_settings.Repetitions;
                    _startDelayDurationInSeconds = 0;
                    _currentCycle = 0;
                    break;
                case HooverMode.SpecialLeakTight:
                    // Leak test: duration is just the minutes setting; the start delay is stored
                    // but not added to the duration.
                    _startDelayDurationInSeconds = _settings.StartDelayInMinutes*60;
                    // How long leaktest should take
                    _repetitionCycleDurationInSeconds = _settings.DurationInMinutes*60;
                    _durationInSeconds = _settings.DurationInMinutes*60;
                    _currentCycle = 0;
                    break;
                case HooverMode.SpotCheck:
                    break;
                case HooverMode.PanLoad:
                case HooverMode.DynamicPanLoad:
                    _startDelayDurationInSeconds = _settings.StartDelayInMinutes*60;
                    // Normal mode, e.g. 1 minute delay and 10 minutes duration: delay 60 + 30 =
                    // 90, duration 600 + 90 = 690 seconds.
                    if (!RAndDHooverMode)
                    {
                        _durationInSeconds = _settings.DurationInMinutes*60;
                        _startDelayDurationInSeconds += _internalWeightWeighingDuration;
                    }
                    else
                    {
                        // R&D mode, e.g. off 60, on 120, 3 repetitions, no delay: delay 60,
                        // duration 540 + 60 = 600 seconds.
                        _durationInSeconds = (_settings.WeightOffPanTime + _settings.WeightOnPanTime)*_settings.Repetitions;
                        _startDelayDurationInSeconds += _settings.WeightOffPanTime;
                    }
                    _durationInSeconds += _startDelayDurationInSeconds;
                    _currentCycle = 0;
                    break;
            }
        }
        /// <summary>
        /// Moves _currentTask one step on and adds that step's length to _durationCheckPoint, so
        /// checkpoints are absolute elapsed seconds.
        /// </summary>
        private void GetNextCheckpoint(int timeElapsed)
        {
            switch (_currentTask)
            {
                case HooverTasks.Start:
                    if (_settings.HooverModeValue == HooverMode.ZeroReference)
                    {
                        _durationCheckPoint += _zeroLoadDurationInSeconds;
                        _currentTask = HooverTasks.PhaseZero;
                        _currentCycle++;
                        UpdateHooverLog(string.Format(BC.Properties.Text.HooverMessageCycleStarted, _currentCycle));
                    }
                    else if (_settings.HooverModeValue == HooverMode.PanLoad)
                    {
                        _durationCheckPoint += _startDelayDurationInSeconds;
                        _currentTask = HooverTasks.PhaseLoad;
                    }
                    else if (_settings.HooverModeValue == HooverMode.DynamicPanLoad)
                    {
                        _durationCheckPoint += _startDelayDurationInSeconds;
                        _currentTask = HooverTasks.PhaseLoad;
                    }
                    break;
                case HooverTasks.PhaseZero:
                    _durationCheckPoint += _fullLoadDurationInSeconds;
                    _currentTask = HooverTasks.PhaseLinearity;
                    break;
                case HooverTasks.PhaseLinearity:
                    _durationCheckPoint += _internalWeightWeighingDuration;
                    _currentTask = HooverTasks.PhaseRepeatability;
                    break;
                // In normal pan load the steps alternate every 30 seconds: at 90 s Unload is
                // reached (Down), at 120 s PhaseRepeatability (Up), at 150 s Unload again.
                case HooverTasks.PhaseLoad:
                    if ((_settings.HooverModeValue == HooverMode.PanLoad ||
                        _settings.HooverModeValue == HooverMode.DynamicPanLoad) && RAndDHooverMode)
                        _durationCheckPoint += _settings.WeightOnPanTime;
                    else
                        _durationCheckPoint += _internalWeightWeighingDuration;
                    _currentTask = HooverTasks.Unload;
                    break;
                case HooverTasks.Unload:
                    if (!RAndDHooverMode) { _durationCheckPoint += _internalWeightWeighingDuration; }
                    else { _durationCheckPoint += _settings.WeightOffPanTime; }
                    _currentTask = HooverTasks.PhaseRepeatability;
                    break;
                // For ZeroReference a new cycle starts once elapsed reaches cycle number times the
                // cycle length, e.g. 3630 seconds for cycle 1; otherwise the step returns to
                // Unload.
                case HooverTasks.PhaseRepeatability:
                    if (_settings.HooverModeValue == HooverMode.ZeroReference &&
                        timeElapsed >= (_currentCycle*_repetitionCycleDurationInSeconds))
                    {
                        _durationCheckPoint += _zeroLoadDurationInSeconds;
                        _currentTask = HooverTasks.PhaseZero;
                        _currentCycle++;
                        UpdateHooverLog(string.Format(BC.Properties.Text.HooverMessageCycleStarted, _currentCycle));
                    }
                    else
                    {
                        if (!RAndDHooverMode) { _durationCheckPoint += _internalWeightWeighingDuration; }
                        else { _durationCheckPoint += _settings.WeightOnPanTime; }
                        _currentTask = HooverTasks.Unload;
                    }
                    break;
            }
        }
        /// <summary>
        /// Acts only when a checkpoint is reached; then the new step decides the move: PhaseZero
        /// and PhaseRepeatability give Up, PhaseLinearity and Unload give Down, and PhaseLoad gives
        /// NoAction.
        /// </summary>
        public InternalWeightTask GetInternalWeightTask(int timeElapsed)
        {
            InternalWeightTask internalWeightTask = InternalWeightTask.NoAction;

            if (timeElapsed >= _durationCheckPoint)
            {
                GetNextCheckpoint(timeElapsed);

                switch (_currentTask)
                {
                    case HooverTasks.PhaseZero:
                    case HooverTasks.PhaseRepeatability:
                        internalWeightTask = InternalWeightTask.Up;
                        break;
                    case HooverTasks.PhaseLinearity:
                    case HooverTasks.Unload:
                        internalWeightTask = InternalWeightTask.Down;
                        break;
                }
            }

            return internalWeightTask;
        }
        private void Beep()
        {
            SystemSounds.Beep.Play();
        }
        /// <summary>
        /// Sets Ready so the ExecuteAsync loop stops even though the caller goes on to throw.
        /// </summary>
        private void SetConnectionFailedStatus()
        {
            Result = ExecutorResult.Failed;
            State = HooverActivityState.Ready;
            _typeOfError = EErrorType.ConnectionError;
        }
    }
}
