/*
 * Runs one hoover recording on a balance. ExecuteAsync calls RunStateMachine every CycleTime
 * milliseconds. RunStateMachine moves State from Starting through the EAROM read, an optional
 * start delay and the timed Hooving phase to Complete and Idle. During Hooving,
 * GetInternalWeightTask and GetNextCheckpoint turn elapsed seconds into a schedule of weight and
 * draft-shield moves, which MoveInternalWeight and MoveWindshield carry out through the injected
 * manager. Streamed replies reach OnHooverReplyReceived, which splits them into checksum-checked
 * frames and writes them after the header and EAROM block that WriteInitialHooverInfo and
 * WriteEaromData stored. Progress, remaining time and a log collection are exposed for binding.
 */
using System;
using PRIRONOR.Calralio.Sics.Hoover;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.Diagnostics.Hoover;
using TEA;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.DaVinci;
using PRIRONOR.Calralio.Logging;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    
    /// <summary>
    /// Keeps its run state in fields, so one instance drives one run at a time; ExecuteAsync resets
    /// the per-run fields before looping.
    /// </summary>
    public class HooverCore : IHooverCore, ISharedExtension, IHooverReplyListener
    {
        /// <summary>
        /// Pause in milliseconds between two state-machine steps, so polled phases such as Hooving
        /// re-check the clock about five times a second.
        /// </summary>
        private static readonly int CycleTime = 200;
        /// <summary>
        /// Static, so every HooverCore instance shares this one lock for HooverLogs; the
        /// constructor also hands it to WPF collection synchronization.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Set to a specific error only on an XP0000 failure with a single "I" datum or on a failed
        /// connect; otherwise it keeps the constructor's none value.
        /// </summary>
        private EErrorType _typeOfError;

        public EErrorType ErrorType()
        {
            return _typeOfError;
        }
        private HooverActivityState _state;

        /// <summary>
        /// Filled by ReadXp0000Response and drained one command per cycle in ExecutingEarom.
        /// </summary>
        private Queue<string> _earomCommandsToSend;
        /// <summary>
        /// Collects one line per EAROM reply, each line being the sent command followed by the
        /// reply fields; it is cleared at the start of each run.
        /// </summary>
        private List<string> _earomReplyList;


        private readonly IHooverSicsManager _hooverSicsManager;
        private HooverWriter _hooverWriter;
        /// <summary>
        /// Remembered so GetResponseEaromCommand can prefix each reply with the command that
        /// produced it.
        /// </summary>
        private string _lastCommandSent;

        private IHooverSettings _settings;
        /// <summary>
        /// Bytes per data frame, including the trailing checksum byte; it is computed in
        /// WriteEaromData and used by OnHooverReplyReceived and CheckChecksum.
        /// </summary>
        private int _frameSize;

        private Logger Logger = new Logger();

        /// <summary>
        /// Start time of the current timed phase
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Progress. Unit: Permill
        /// </summary>
        private int _progressPercent;
        /// <summary>
        /// Remaining time.
        /// </summary>
        private TimeSpan _timeLeft;

        /// <summary>
        /// Written only by ProgressChangedAction; change notification fires only when the rounded
        /// value actually differs.
        /// </summary>
        public int ProgressPercent
        {
            get { return _progressPercent; }
            private set
            {
                if (value != _progressPercent)
                {
                    _progressPercent = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Seconds left in the current timed phase, which is either the start delay or the Hooving
        /// duration.
        /// </summary>
        public TimeSpan TimeLeft
        {
            get { return _timeLeft; }
            private set
            {
                if (value != _timeLeft)
                {
                    _timeLeft = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Appended from the state machine and read by bindings; each change goes through _lock,
        /// which the constructor registered for WPF collection synchronization.
        /// </summary>
        public ObservableCollection<HooverLog> HooverLogs { get; private set; } = new ObservableCollection<HooverLog>();

        public string ResultString { get; set; } = string.Empty;

        //////////////////// Hoover Mode Data
        private int _internalWeightWeighingDuration = 30; //Suppose 15s for Upper and Lower Weight
        private int _internalRepeatabilityCount = 20; //Suppose 20 internal Weight Cycles
        private int _zeroLoadDurationInSeconds = 1200; // Suppose 1200s
        private int _fullLoadDurationInSeconds = 1200; // Suppose 1200s
        /// <summary>
        /// Length of the timed phase that ProgressChangedAction and the Hooving exit test measure
        /// against; it is swapped out during the start delay and restored afterwards.
        /// </summary>
        private int _durationInSeconds;
        private int _storedDurationInSeconds;
        /// <summary>
        /// Elapsed second at which GetInternalWeightTask next advances the schedule; it only grows
        /// during a run.
        /// </summary>
        private int _durationCheckPoint;
        /// <summary>
        /// Elapsed second after which an open draft shield is closed by the Hooving branch.
        /// </summary>
        private int _closeDraftShieldTime;
        private int _startDelayDurationInSeconds;
        private int _repetitionCycleDurationInSeconds;

        /// <summary>
        /// Current step of the checkpoint schedule, advanced only by GetNextCheckpoint.
        /// </summary>
        private HooverTasks _currentTask;
        private int _currentCycle;
        private bool _rAndDHooverMode;
        private bool _draftShieldIsOpen;

        /// <Description>RAndDHooverMode set properties
        /// </Description>
        public bool RAndDHooverMode
        {
            get
            {
                return _rAndDHooverMode;
            }
            set
            {
                // Read by InitializeHooverTask and GetNextCheckpoint, so it must be set before
                // ExecuteAsync for the R&D timings to apply.
                if (value != _rAndDHooverMode)
                {
                    _rAndDHooverMode = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Plain delegate property rather than an event, so only the single assigned handler is
        /// notified.
        /// </summary>
        public Action<object, PropertyChangedEventArgs> PropertyChanged { get; set; }

        /// <summary>
        /// Set by Stop from the token state, then overwritten with Error on failure paths.
        /// </summary>
        public ExecutorResult Result { get; private set; }

        public HooverActivityState State
        {
            get => _state;
            // Raises change notification on every assignment, even when the value is unchanged.
            set
            {
                _state = value;
                RaisePropertyChanged();
            }
        }

        public void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // CallerMemberName fills in the calling property's name, so setters can call this
            // without arguments.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public HooverCore(IHooverSicsManager hooverSicsManager)
        {
            if (hooverSicsManager == null)
            {
                throw new ArgumentNullException(nameof(hooverSicsManager));
            }

            _hooverSicsManager = hooverSicsManager;

            _earomCommandsToSend = new Queue<string>();
            _earomReplyList = new List<string>();

            State = HooverActivityState.Starting;
            _typeOfError = EErrorType.EG_ERR_HOOVER_NONE;
            // Lets WPF bindings read HooverLogs while it is changed off the UI thread, provided
            // every change takes _lock.
            BindingOperations.EnableCollectionSynchronization(HooverLogs, _lock);

        }

        private int _weightCount; //used when monikko second and third or second and first weight are used together
        /// <inheritdoc/>
		public async Task ExecuteAsync(IHooverSettings settings, CancellationToken cancellationToken)
		{
			// Order matters: settings must be stored before InitializeHooverTask and
			// InitializeWriter read them, and the writer must exist before any reply frame is
			// written.
			State = HooverActivityState.Starting;
			_settings = settings;
			_earomReplyList.Clear(); 

			InitializeHooverTask(); // Initialize Duration Time

			InitializeWriter();

			// Drops leftover bytes from an earlier run so they are not glued in front of this
			// run's first reply.
			_unprocessedData = null;

			ProgressPercent = 0;

			try
			{
				// Only Stop, SetConnectionFailedStatus and the Complete branch set Idle, so the
				// loop ends on a finished run; failures leave it through the catch blocks instead.
				while (State != HooverActivityState.Idle)
				{

					await RunStateMachine(cancellationToken);

					await Task.Delay(CycleTime, cancellationToken);

				}
				// The writer is closed in the finally block below, on every path.
			}
			catch (CommandFailedException e)
			{
				// Only this exact XP0000 failure gets its own error type; any other command
				// failure still stops the run and reports Error.
				if ((e.Response.ResponseCode == "XP0000") && (e.Response.Data.Count == 1) && (e.Response.Data[0] == "I"))
				{
                    _typeOfError = EErrorType.EG_ERR_HOOVER_XP0000;
                }
				// Stop is given an uncancelled token, so it sets Complete; the next line
				// overwrites that with Error.
				await Stop(CancellationToken.None);
				Result = ExecutorResult.Error;
			}
			catch (ConnectionRequiredException)
			{
				// A lost line still ends the run through Stop, which detaches the listener and
				// takes the original interface up again, before the caller asks for a reconnect.
				await Stop(CancellationToken.None);
				Result = ExecutorResult.Error;
				throw;
			}
			catch (OperationCanceledException)
			{
				// The token is already cancelled, so Stop sets the Canceled result and logs the
				// stopping texts.
				await Stop(cancellationToken);
			}
			finally
			{
				// Closes the file on success, error, cancellation and exceptions that propagate
				// uncaught, such as a failed connect.
				_hooverWriter.Close();
			}
		}

		private async Task RunStateMachine(CancellationToken cancellationToken)
		{
            switch (State)
			{
				case HooverActivityState.Starting:
					TimeLeft = TimeSpan.Zero;
					lock (_lock)
					{
						// Clearing inside the lock keeps bound views from reading the collection
						// mid-change.
						HooverLogs.Clear();
					}
					UpdateHooverLog(Text.HooverMessageStarting);
					// Only these four modes open the draft shield for a set time; all other modes
					// get zero, which makes every shield helper below do nothing.
					if (_settings.HooverModeValue != HooverMode.GlassEnclosureWeightOnPan && _settings.HooverModeValue != HooverMode.AdjustmentSpecificHeight && _settings.HooverModeValue != HooverMode.AdjustmentUpperWeight && _settings.HooverModeValue != HooverMode.GlassEnclosure)
					{
						_settings.DraftShieldOpenDuration = 0; //Open and Close always use Controller command
					}

					var connect = await _hooverSicsManager.ConnectAsync(cancellationToken);
					// On a failed connect SetConnectionFailedStatus records the error, and the
					// exception leaves ExecuteAsync uncaught; only the finally block runs.
					if (!connect)
					{
						SetConnectionFailedStatus();
						throw new InvalidOperationException();
					}

						// Manual mode loads the dial weights before the run; the EAROM read
						// follows in the next state.
						if (_settings.HooverModeValue == HooverMode.ManualMode)
						{
							await PrepareDialWeights(DeviceId: " 11",cancellationToken);
						}

					State = HooverActivityState.MovingInternalWeightToUpperRange;

					// Attached only after a successful connect, so streamed replies reach
					// OnHooverReplyReceived from here until Stop detaches it.
					_hooverSicsManager.AttachReplyListener(this);

					break;
				case HooverActivityState.MovingInternalWeightToUpperRange:
					try
					{
						UpdateHooverLog(Text.HooverMessageReadEaromStart);
						// Endless loop starting with Monikko_FirstWeight puts the second internal
						// weight down instead of raising the weights, matching the first down move
						// of its later loop.
						if ((_settings.HooverModeValue == HooverMode.EndlessLoopWeightOnPan) && (_settings.HooverStartWeightValue == HooverStartWeight.Monikko_FirstWeight))
						{

							await _hooverSicsManager.MoveInternalSecondWeighDownAsync(cancellationToken);

						}
						else
						{
							await _hooverSicsManager.MoveInternalWeightUpAsync(cancellationToken);
						}


						// ReadXp0000Response queues EAROM commands from each reply and moves State
						// on when a reply starts with "A"; otherwise this state repeats next
						// cycle.
						var command = new ListReadCommand(_hooverSicsManager.InternalSicsProcessor, ReadXp0000Response,
							"XP0000");
						command.TimeoutMs = 100000;
						await command.ExecuteAsync(cancellationToken, true, false);
					}
					catch (Connector.ConnectorException)
					{
						// Connector failures are turned into ConnectionRequiredException, which
						// ExecuteAsync rethrows after Stop.
						throw new ConnectionRequiredException();
					}

					break;
				case HooverActivityState.ExecutingEarom:
					// One queued command is sent per cycle, with CycleTime between commands, until
					// the queue is empty.
					if (_earomCommandsToSend.Count > 0)
					{
						try
						{
							_lastCommandSent = _earomCommandsToSend.Dequeue();
							await new ListReadCommand(_hooverSicsManager.InternalSicsProcessor, GetResponseEaromCommand,
								_lastCommandSent).ExecuteAsync(cancellationToken, true, false);
						}
						catch (Connector.ConnectorException)
						{
							throw new ConnectionRequiredException();
						}
					}
					else
					{
						// Writing the EAROM block also sets _frameSize, so replies received after
						// this are split into frames of the configured size.
						WriteEaromData(_earomReplyList);
						UpdateHooverLog(Text.HooverMessageReadEaromFinish);
						if (_settings.WaitTime > 0)
						{
							State = HooverActivityState.InstructionWaitingStartDelay;
						}
						else
						{
							State = HooverActivityState.StartingHooverProcess;
						}
					}

					break;
				case HooverActivityState.InstructionWaitingStartDelay:
					UpdateHooverLog(Text.WaitStartDelayInstruction);
					// Initialize progress bar to show start delay duration
					_startTime = DateTime.Now;
					// The Hooving length computed by InitializeHooverTask is parked here while
					// _durationInSeconds temporarily holds the wait time, so the progress bar
					// shows the delay.
					_storedDurationInSeconds = _durationInSeconds; // Store duration for second phase (weight logging),
					_durationInSeconds = _settings.WaitTime * 60;
					State = HooverActivityState.WaitingStartDelay;
					break;
				case HooverActivityState.WaitingStartDelay:
					ProgressChangedAction();
					// Elapsed time counts from the _startTime set on entering the delay; for
					// example a WaitTime of 5 gives 300 seconds.
					if (GetTimeElapsedInSeconds() >= _durationInSeconds)
					{
						_durationInSeconds = _storedDurationInSeconds; //  Get back the duration for Weight logging
						State = HooverActivityState.StartingHooverProcess;
					}
					break;
				case HooverActivityState.StartingHooverProcess:
					await _hooverSicsManager.StartHooveringAsync(_settings.Channels, cancellationToken);

					UpdateHooverLog(Text.HooverMessageStarted);
					// Get Time start point
					_startTime = DateTime.Now;
					// Resets the checkpoint schedule from second 0; the returned move is not
					// carried out here, only the first checkpoint is set. _weightCount is zeroed
					// below so the down-move alternation starts fresh.
					GetInternalWeightTask(GetTimeElapsedInSeconds());//Initialize time checkpoints     
					State = HooverActivityState.Hooving;
					_weightCount = 0;
					break;

				case HooverActivityState.Hooving:
					ProgressChangedAction();
					// The finish test runs before any move, so no new weight move is started once
					// the duration is reached.
					if (GetTimeElapsedInSeconds() >= _durationInSeconds)
					{
						State = HooverActivityState.Complete;
					}
					else
					{
						switch (_settings.HooverModeValue)
						{
							// This mode has no case in GetNextCheckpoint beyond Start and internal
							// weight steps, and its moves go to MoveWindshield, which only opens
							// the shield, beeps and logs.
							case HooverMode.GlassEnclosureWeightOnPan: //WeightOn Pan mode only 

								/////////////////////////////////////// Weight On Pan mode ////////////////////////////////////////////
								if (_settings.DraftShieldOpenDuration > 0)
								{
									if (_draftShieldIsOpen)
									{
										// Closes the shield once the window set by the last
										// opening helper has passed; for example, opened at second
										// 100 with a 20-second duration, it closes on the first
										// cycle after second 120.
										if (GetTimeElapsedInSeconds() > _closeDraftShieldTime)
										{
											await _hooverSicsManager.CloseWindshieldAsync(cancellationToken);
											_draftShieldIsOpen = false;
										}
									}
								}
								await MoveWindshield(GetInternalWeightTask(GetTimeElapsedInSeconds()), cancellationToken);

								break;
							// Modes with no case here, such as GlassEnclosure30Minutes, only
							// update progress until the duration ends.
							case HooverMode.GlassEnclosure:
							case HooverMode.AdjustmentUpperWeight:
							case HooverMode.AdjustmentSpecificHeight:
							case HooverMode.AutomaticProcess:
							case HooverMode.ManualMode:
								if (_settings.DraftShieldOpenDuration > 0)
								{
									if (_draftShieldIsOpen)
									{
										if (GetTimeElapsedInSeconds() > _closeDraftShieldTime)
										{
											await _hooverSicsManager.CloseWindshieldAsync(cancellationToken);
											_draftShieldIsOpen = false;
										}
									}
								}
								await MoveInternalWeight(GetInternalWeightTask(GetTimeElapsedInSeconds()), cancellationToken);
                                               break;

							case HooverMode.EndlessLoopWeightOnPan: //WeightOn Pan mode only 
								if (_settings.DraftShieldOpenDuration > 0)
								{
									if (_draftShieldIsOpen)
									{
										if (GetTimeElapsedInSeconds() > _closeDraftShieldTime)
										{
											await _hooverSicsManager.CloseWindshieldAsync(cancellationToken);
											_draftShieldIsOpen = false;
										}
									}
								}
								await MoveInternalWeight(GetInternalWeightTask(GetTimeElapsedInSeconds()), cancellationToken);
								break;
						}
					}

					break;
				case HooverActivityState.Complete:
					// Manual mode with a single dial weight set lifts the dial weights through the
					// dial route; every other mode ends with the internal weight moved up.
					if (_settings.HooverModeValue == HooverMode.ManualMode && _settings.DialWeightsValue != DialWeights.AllWeights)
					{
						await RemoveDialWeights(" 11", cancellationToken);//Use the Dial Device to remove dial weights
					}
					else
					{
						await _hooverSicsManager.MoveInternalWeightUpAsync(cancellationToken);
					}

					// Stop runs while State is still Complete, so it also stops hoovering before
					// the state becomes Idle.
					await Stop(cancellationToken);
					State = HooverActivityState.Idle;
					break;
			}
		}



		/// <summary>
		/// Call for the External-Weights: MoveWindshield()
		/// Call for the Internal-Weights: Upl 0, Upl 1, Upl 2
		/// </summary>
		/// <param name="internalWeightTask"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		private async Task MoveInternalWeight(InternalWeightTask internalWeightTask, CancellationToken cancellationToken)
		{
			// NoMovement, returned on most cycles between checkpoints, falls through without any
			// action.
			switch (internalWeightTask)
			{
				case InternalWeightTask.MoveInternalWeightUp:
					// Opens the draft shield first only when DraftShieldOpenDuration is positive;
					// otherwise nothing happens before the weight move.
					await MoveWindshieldFixPos(cancellationToken);

					if (_settings.HooverModeValue == HooverMode.ManualMode) //ManualMode
					{
						if (_settings.DialWeightsValue == DialWeights.AllWeights)
						{
							await LoadAllDialWeights(cancellationToken);
						}
						else
						{
							// A single dial weight is moved by routing to the dial device, moving
							// down, then routing to " -1" again.
							await RouteBoard(cancellationToken);
							await _hooverSicsManager.MoveInternalWeighDownAsync(cancellationToken);
							await _hooverSicsManager.RouteAsync(" -1", cancellationToken);
						}
					}
					else
					{
						await _hooverSicsManager.MoveInternalWeightUpAsync(cancellationToken);
					}

					Logger.Debug("Done");

					break;

				case InternalWeightTask.MoveInternalWeightDown:
					// These two modes alternate: with _weightCount 0 the second internal weight
					// goes down and the count becomes 1; with 1 the first weight goes down and the
					// count wraps back to 0.
					if ((_settings.HooverModeValue == HooverMode.EndlessLoopWeightOnPan) || (_settings.HooverModeValue == HooverMode.AdjustmentUpperWeight)) //WeightOn Pan Repeated Loop mode
					{
						if (_weightCount == 0)
						{
							await MoveWindshieldFixPos(cancellationToken);
							await _hooverSicsManager.MoveInternalSecondWeighDownAsync(cancellationToken);
							   UpdateHooverLog(Text.HooverMessageInternalFirstWeightDown);
						}
						if (_weightCount == 1)
						{
							await MoveWindshieldFixPos(cancellationToken);
							await _hooverSicsManager.MoveInternalFirstWeighDownAsync(cancellationToken);
							   UpdateHooverLog(Text.HooverMessageInternalSecondWeightDown);
						}
						_weightCount++;
						if (_weightCount > 1)//reset the counter
						{
							_weightCount = 0;
						}
					}
					else if (_settings.HooverModeValue == HooverMode.AdjustmentSpecificHeight) //  Adjustment with Lower Weight mode
					{
						await MoveWindshieldFixPos(cancellationToken);
						await _hooverSicsManager.MoveInternalSecondWeighDownAsync(cancellationToken);
					}
					else
					{
						await MoveWindshieldFixPos(cancellationToken);
						if (_settings.HooverModeValue == HooverMode.ManualMode) // ManualMode
						{
							if (_settings.DialWeightsValue == DialWeights.AllWeights)
							{
								await RemoveAllDialWeights(cancellationToken);
							}
							else
							{
								await RouteBoard(cancellationToken);
								// Both branches move the internal weight up, so every single dial
								// weight setting is lifted the same way before routing back to "
								// -1".
								if ((_settings.DialWeightsValue == DialWeights.weightId2) || (_settings.DialWeightsValue == DialWeights.weightId3) || (_settings.DialWeightsValue == DialWeights.weightId5))
								{
									await _hooverSicsManager.MoveInternalWeightUpAsync(cancellationToken);
								}
								else
								{
									await _hooverSicsManager.MoveInternalWeightUpAsync(cancellationToken);
								}

								await _hooverSicsManager.RouteAsync(" -1", cancellationToken);
							}

						}
						else
						{
							await _hooverSicsManager.MoveInternalWeighDownAsync(cancellationToken);

						}
					}

					break;
			}
		}

		/// <summary>
		/// Routes to " 11" for weightId1 to weightId6 and sends nothing for any other setting, such
		/// as AllWeights.
		/// </summary>
		private async Task RouteBoard(CancellationToken cancellationToken)
		{
			if ((_settings.DialWeightsValue == DialWeights.weightId1) || (_settings.DialWeightsValue == DialWeights.weightId2))
			{
				await _hooverSicsManager.RouteAsync(" 11", cancellationToken);//Move all
			}
			if ((_settings.DialWeightsValue == DialWeights.weightId3) || (_settings.DialWeightsValue == DialWeights.weightId6))
			{
				await _hooverSicsManager.RouteAsync(" 11", cancellationToken);//Move all
			}
			if ((_settings.DialWeightsValue == DialWeights.weightId4) || (_settings.DialWeightsValue == DialWeights.weightId5))
			{
				await _hooverSicsManager.RouteAsync(" 11", cancellationToken);//Move all    
			}


		}



		/// <summary>
		/// Routes to the device, moves the weight down, routes back to " -1", then waits 1000 ms
		/// for " 11" with a single dial weight set and 400 ms otherwise.
		/// </summary>
		private async Task PrepareDialWeights(string DeviceId, CancellationToken cancellationToken)
		{
			await _hooverSicsManager.RouteAsync(DeviceId, cancellationToken);
			await _hooverSicsManager.MoveInternalWeighDownAsync(cancellationToken);
			await _hooverSicsManager.RouteAsync(" -1", cancellationToken);
			if ((DeviceId == " 11") && (_settings.DialWeightsValue != DialWeights.AllWeights)) // move both parts 11 -> Route(11) = route for all
			{
				await Task.Delay(1000, cancellationToken);

			}
			else
			{
				await Task.Delay(400, cancellationToken);
			}
		}

		/// <summary>
		/// Same route, move and route-back pattern as PrepareDialWeights, but moving up and with no
		/// wait afterwards.
		/// </summary>
		private async Task RemoveDialWeights(string DeviceId, CancellationToken cancellationToken)
		{
			await _hooverSicsManager.RouteAsync(DeviceId, cancellationToken);
			await _hooverSicsManager.MoveInternalWeightUpAsync(cancellationToken);
			await _hooverSicsManager.RouteAsync(" -1", cancellationToken);

		}

		private async Task RemoveAllDialWeights(CancellationToken cancellationToken)
		{
			await RemoveDialWeights(" 11", cancellationToken);
		}
		private async Task LoadAllDialWeights(CancellationToken cancellationToken)
		{
			await PrepareDialWeights(" 11", cancellationToken);
		}


		/// <summary>
		/// Used only for GlassEnclosureWeightOnPan. No weight is moved here: the shield is opened
		/// when configured, then two beeps signal weights up and one beep signals weights down.
		/// </summary>
		private async Task MoveWindshield(InternalWeightTask internalWeightTask, CancellationToken cancellationToken)
		{
			switch (internalWeightTask)
			{
				case InternalWeightTask.MoveInternalWeightUp:

					if (_settings.DraftShieldOpenDuration > 0)
					{
						// Close and Open DraftShield for Tare
						// Calculate parameter
						int NewLoadingWindow = 0;

						// Door modes without a case keep window 0; the window is passed only in
						// R&D mode, and the normal open call takes no window.
						switch (_settings.DoorModeValue)
						{
							case DoorMode.Tariertuer:	// 5
								NewLoadingWindow = 5;
								break;
							case DoorMode.Teiltuer:	// 2
								NewLoadingWindow = 2;
								break;
							case DoorMode.Einzeltuer:	// 1
								NewLoadingWindow = 1;
								break;
						}
						if (RAndDHooverMode)
							await _hooverSicsManager.OpenWindshieldRAndDModeAsync(NewLoadingWindow, cancellationToken);
						else await _hooverSicsManager.OpenWindshieldAsync(cancellationToken);

						// Starts the open window from the current elapsed second; the Hooving
						// branch closes the shield once it has passed.
						_closeDraftShieldTime = GetTimeElapsedInSeconds() + _settings.DraftShieldOpenDuration;
						_draftShieldIsOpen = true;
					}

					try
					{
						// Any exception from the beep is caught and dropped, so a failed beep
						// neither stops the run nor skips the log line.
						await _hooverSicsManager.Beep(2, cancellationToken);
					}
					catch (Exception)
                    {
                    }

					UpdateHooverLog(Text.HooverMessageExternalWeightsUp);
					break;
				case InternalWeightTask.MoveInternalWeightDown:
					if (_settings.DraftShieldOpenDuration > 0)
					{
						// Close and Open DraftShield for Tare
						// Calculate parameter
						int NewLoadingWindow = 0;

						switch (_settings.DoorModeValue)
						{
							case DoorMode.Tariertuer:	// 5
								NewLoadingWindow = 5;
								break;
							case DoorMode.Teiltuer:	// 2
								NewLoadingWindow = 2;
								break;
							case DoorMode.Einzeltuer:	// 1
								NewLoadingWindow = 1;
								break;
						}
						if (RAndDHooverMode)
							await _hooverSicsManager.OpenWindshieldRAndDModeAsync(NewLoadingWindow, cancellationToken);
						else await _hooverSicsManager.OpenWindshieldAsync(cancellationToken);

						_closeDraftShieldTime = GetTimeElapsedInSeconds() + _settings.DraftShieldOpenDuration;
						_draftShieldIsOpen = true;
					}

					try
					{
						await _hooverSicsManager.Beep(1, cancellationToken);
					}
					catch (Exception)
					{
					}

					UpdateHooverLog(Text.HooverMessageExternalWeightsDown);

					break;
			}
		}


		/// <summary>
		/// Opens the shield when DraftShieldOpenDuration is positive and arms the close time. For
		/// modes that Starting set to zero this does nothing, and the weight move goes ahead with
		/// the shield as it is.
		/// </summary>
		private async Task MoveWindshieldFixPos(CancellationToken cancellationToken)
		{
			if (_settings.DraftShieldOpenDuration > 0)
			{
				// Close and Open DraftShield for Tare
				// Calculate parameter
				int NewLoadingWindow = 0;

				switch (_settings.DoorModeValue)
				{
					case DoorMode.Tariertuer:	// 5
						NewLoadingWindow = 5;
						break;
					case DoorMode.Teiltuer:	// 2
						NewLoadingWindow = 2;
						break;
					case DoorMode.Einzeltuer:	// 1
						NewLoadingWindow = 1;
						break;
				}
				if (RAndDHooverMode)
					await _hooverSicsManager.OpenWindshieldRAndDModeAsync(NewLoadingWindow, cancellationToken);
				else await _hooverSicsManager.OpenWindshieldAsync(cancellationToken);

				_closeDraftShieldTime = GetTimeElapsedInSeconds() + _settings.DraftShieldOpenDuration;
				_draftShieldIsOpen = true;
			}

		}
		/// <summary>
		/// Result comes from the token: Canceled when cancellation was requested, else Complete,
		/// which callers may overwrite with Error.
		/// </summary>
		private async Task Stop(CancellationToken cancellationToken)
		{
			Result = cancellationToken.IsCancellationRequested ? ExecutorResult.Canceled : ExecutorResult.Complete;

			// Detached first so no replies arrive while hoovering is stopped and the connection is
			// switched back.
			_hooverSicsManager.DetachListener(this);

			// Hoovering was started only on the way into Hooving, so earlier states skip the stop
			// command; it runs with CancellationToken.None so it is sent even after cancellation.
			if (State == HooverActivityState.Hooving || State == HooverActivityState.Complete)
			{
				UpdateHooverLog(cancellationToken.IsCancellationRequested ? Text.HooverMessageStopping : Text.HooverMessageFinishing);
				await _hooverSicsManager.StopHooveringAsync(CancellationToken.None);
			}

			var connect = await _hooverSicsManager.ReconnectToOriginalInterfaceAsync(CancellationToken.None);
			if (!connect)
			{
				SetConnectionFailedStatus();
				// Throwing here leaves State Idle and Result Error via SetConnectionFailedStatus;
				// from inside a catch block in ExecuteAsync this exception propagates to the
				// caller.
				throw new InvalidOperationException();
			}

			UpdateHooverLog(cancellationToken.IsCancellationRequested ? Text.HooverMessageStopped : Text.HooverMessageFinished);
			State = HooverActivityState.Idle;
		}
		private void InitializeWriter()
		{
			_hooverWriter = new HooverWriter(_settings);
			// Opens the file and writes the header before any EAROM or frame data, which later
			// writes append to.
			_hooverWriter.Open();
			WriteInitialHooverInfo();
		}

		private byte[] _unprocessedData;

		private void ReadXp0000Response(IReadOnlyList<string> data)
		{
			// Exactly three fields are expected; any other count aborts the read with
			// ResponseParsingException.
			if (data.Count != 3)
			{
				throw new ResponseParsingException();
			}

			// Add earom Sics only if register is not 0, 01 or 04 and has correct value byte
			var commandCode = Convert.ToInt16(data[2].Substring(2, 2));
			// Only codes 2, 3 and 5 pass this test.
			if (commandCode > 0x01 && commandCode != 0x04 && commandCode < 0x06)
			{
				_earomCommandsToSend.Enqueue(data[2].Replace("\"", string.Empty));
			}

			// Only process Earom when response received signal of XP0000
			if (data[0] == "A")
			{
				State = HooverActivityState.ExecutingEarom;
			}
		}

		private void GetResponseEaromCommand(IReadOnlyList<string> data)
		{
			_earomReplyList.Add(_lastCommandSent + " " + string.Join(" ", data));
		}

		private void ProgressChangedAction()
		{
			// Permill of elapsed over duration, for example 300 of 1200 seconds gives 250. A zero
			// duration makes the ratio infinite or NaN, which Convert.ToInt32 rejects with
			// OverflowException.
			ProgressPercent = Convert.ToInt32(1000 * (Convert.ToDouble(GetTimeElapsedInSeconds()) / Convert.ToDouble(_durationInSeconds)));
			// Goes negative if a check runs after the duration has passed, for example 1203 of
			// 1200 seconds gives -3 seconds.
			TimeLeft = TimeSpan.FromSeconds(_durationInSeconds - GetTimeElapsedInSeconds());
		}

		private void UpdateHooverLog(string message)
		{
			HooverLog hooverLog = new HooverLog(message, HooverLog.EnumHooverLogState.Running, DateTime.Now);

			lock (_lock)
			{
				HooverLogs.Add(hooverLog);
			}
			// Raised as well as the collection's own notifications, for bindings that watch the
			// property rather than the collection.
			RaisePropertyChanged(nameof(HooverLogs));
		}


		/// <summary>
		/// Relies on _frameSize set by WriteEaromData. Leftover bytes from the previous call are
		/// joined in front, then whole frames are cut off the front until at most frameSize+1 bytes
		/// remain, and the remainder is kept for the next call.
		/// </summary>
		public void OnHooverReplyReceived(byte[] data)
		{
			if (_unprocessedData != null)
			{
				var data1 = new byte[_unprocessedData.Length + data.Length];
				_unprocessedData.CopyTo(data1, 0);
				data.CopyTo(data1, _unprocessedData.Length);
				data = data1;
				_unprocessedData = null;
			}

			// Requires at least frameSize+2 bytes before cutting; for example, with 11-byte frames
			// and 24 bytes, two frames are written and 2 bytes are kept.
			while (data.Length > _frameSize + 1)
			{
				if (CheckChecksum(data))
				{
					// Only the frame's bytes, checksum included, are written; the rest is shifted
					// to a new array.
					_hooverWriter.Write(data, 0, _frameSize);

					var tmp = new byte[data.Length - _frameSize];
					Array.Copy(data, _frameSize, tmp, 0, tmp.Length);
					data = tmp;
				}
				else
				{
					var offset = TryToFindFrame(data);
					// A checksum match 1 to frameSize-1 bytes in means the stream lost sync; the
					// bytes before that point are dropped and the loop retries.
					if (offset > 0)
					{
						UpdateHooverLog(string.Format(Text.HooverMessageWarningRecoverSuccess,offset));

						{
							var tmp = new byte[data.Length - offset];
							Array.Copy(data, offset, tmp, 0, tmp.Length);
							data = tmp;
						}
					}
					else
					{
                        UpdateHooverLog(Text.HooverMessageWarningRecoverFail);
                        // Remove Corrupt bytes
						var tmp = new byte[data.Length - _frameSize];
						Array.Copy(data, _frameSize, tmp, 0, tmp.Length);
						data = tmp;
					}
				}
			}

			// An exact end empties the buffer, and _unprocessedData stays null from the join
			// above.
			if (data.Length != 0)
			{
				_unprocessedData = data;
			}
		}

		public async Task<IReadOnlyList<string>> GetHooverParamsFromBalanceAsync(CancellationToken cancellationToken)
		{
			// Runs with CancellationToken.None, so the caller's token does not cancel this read;
			// replies with fewer than six fields throw ResponseParsingException.
			var result = await new SingleReadCommand<IReadOnlyList<string>>(_hooverSicsManager.InternalSicsProcessor, data =>
				{		
					if (data.Count < 6)
					{
						throw new ResponseParsingException();
					}

					return data;
				}, "XM0001").ExecuteAsync(CancellationToken.None, true);
			return result;
		}

		private void WriteInitialHooverInfo()
		{
			_hooverWriter.StoreTextlines("DateTime: " + DateTime.Now + "\r\n");
			string ToolName;
			// A build revision of 0 gets a fixed developer label; any other revision writes the
			// full assembly version.
			if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Revision == 0)
			{
				ToolName = "LARS III - Developer Build";
			}
			else
			{
				ToolName = "LARS III - " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			}


			_hooverWriter.StoreTextlines("ToolName: "+ ToolName);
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
			// Sets the byte order for the TEA encryption used on the block below; the block is
			// encrypted only between the two EncryptionOnOff calls.
			TEA.TEA.SetEndianess(TEA.TEA.Endianess.BigEndian);
			_hooverWriter.EncryptionOnOff(true);
			// The three return values are added into one running count of stored text; the padding
			// below is sized from it.
			var fileLength = _hooverWriter.StoreTextlines("EAROM:"); // length of Earom
			fileLength += _hooverWriter.StoreTextlines(inEaromData);
			fileLength += _hooverWriter.StoreTextlines("EndEAROM");

			// Pads the count up to a multiple of 8 while always starting the padding with "\r\n".
			// For example, a count of 21 leaves 5 and adds 3 characters; a count of 23 leaves 7,
			// where 1 character could not hold "\r\n", so 9 are added.
			if (fileLength % 8 > 6)
			{
				_hooverWriter.StoreTextRaw("\r\n          ".Substring(0, 16 - (fileLength % 8)));
			}
			else
			{
				_hooverWriter.StoreTextRaw("\r\n          ".Substring(0, 8 - (fileLength % 8)));
			}

			_hooverWriter.StoreTextRaw("EndData:");
			_hooverWriter.EncryptionOnOff(false);

			// Three bytes per enabled channel plus two, for example channels 0b111 give 3*3+2 = 11
			// bytes, the last being the checksum.
			_frameSize = (int)GetNumberOfSetBits(_settings.Channels) * 3 + 2;
			
			string NumberFormat = "";
			// One " 3" per enabled channel, for example " 3 3 3" for three channels.
			for (int ii = 0; ii < GetNumberOfSetBits(_settings.Channels); ii++)
			{
				NumberFormat = NumberFormat + " 3";
			}

            _hooverWriter.StoreTextlines("NumberFormat:"+NumberFormat);
			
			_hooverWriter.StoreTextlines("SamplesPerSecond: " + _settings.SamplesPerSecond);
			_hooverWriter.StoreTextlines("ScaleFactor: " + _settings.ScaleFactor);
			_hooverWriter.StoreTextlines("RampLength: " + _settings.RampLength);
			_hooverWriter.StoreTextlines("RampsToSum: " + _settings.RampsToSum);
			// Enabled channels minus three, for example 0 for three channels and -1 for two.
			_hooverWriter.StoreTextlines("MultiPart: " + ((int)GetNumberOfSetBits(_settings.Channels)-3));

			// Frames of 11 bytes or more, that is three or more channels, get labels for two
			// temperatures; smaller frames get one.
			if (_frameSize >= 11)
				NumberFormat = "\"Weight\"\t\"Temp1\" \"Temp2\"";
			else
				NumberFormat = "\"Weight\"\t\"Temp1\"";

			for (int ii = (int)GetNumberOfSetBits(_settings.Channels); ii < (int)(GetNumberOfSetBits(_settings.Channels)-3); ii++)
			{
				NumberFormat = NumberFormat+ NumberFormat + "\t NA";
			}

            _hooverWriter.StoreTextlines("Labels: " + NumberFormat);

			_hooverWriter.StoreTextRaw("DataV7:");

			_hooverWriter.StoreTextlines("");
		}

		/// <summary>
		/// Counts only bits 0 to 7, so higher channel bits are ignored; for example 0x0B gives 3.
		/// </summary>
		private uint GetNumberOfSetBits(int inChannels)
		{
			uint totalSetBits = 0;

			for (int ii = 0; ii < 8; ii++)
			{
				if ((inChannels & (1 << ii)) == (1 << ii))
				{
					totalSetBits++;
				}
			}
			return totalSetBits;
		}

		private int GetTimeElapsedInSeconds()
		{
			// Convert.ToInt32 rounds to the nearest integer, with halves going to the even
			// neighbour, so 2.5 s gives 2 and 3.5 s gives 4.
			return Convert.ToInt32((DateTime.Now - _startTime).TotalSeconds);
		}

		/// <summary>
		/// Returns the first offset from 1 to frameSize-1 where a full frame's checksum matches, or
		/// 0 when none does; offset 0 is not tried because the caller already tested it.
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
		/// A frame is valid when its last byte equals the two's complement of the byte sum of the
		/// others. For example, a sum wrapping to 0x10 needs 0xF0, and a sum of 0 needs 0. Too few
		/// bytes from the offset onward count as invalid.
		/// </summary>
		private bool CheckChecksum(byte[] arr, int offset)
		{
			byte sum = 0;

			if (arr.Length < _frameSize + offset)
			{
				return false;
			}
			else
			{
				for (int i = 0; i < (_frameSize - 1); i++)
				{
					sum += arr[i + offset];
				}
				if (((256 - sum) % 256) == arr[_frameSize - 1 + offset])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads _settings and RAndDHooverMode, so both must be set first; it also resets the
		/// schedule to Start at checkpoint 0.
		/// </summary>
		public void InitializeHooverTask()
		{
            _currentTask = HooverTasks.Start;
			_durationCheckPoint = 0;
			switch (_settings.HooverModeValue)
			{
				case HooverMode.AutomaticProcess:
					// 30*2*20 = 1200 s, so one cycle is 1200+1200+1200+30 = 3630 s; for example, 2
					// repetitions give 7260 s.
					int startCycle = _internalWeightWeighingDuration*2*_internalRepeatabilityCount; //30s upper and lower weight
					_repetitionCycleDurationInSeconds = _zeroLoadDurationInSeconds + _fullLoadDurationInSeconds + startCycle; //12mins zeroloadduration, 12mins fullload duaration
					_repetitionCycleDurationInSeconds = _repetitionCycleDurationInSeconds + _internalWeightWeighingDuration;
					_durationInSeconds =  _repetitionCycleDurationInSeconds * _settings.Repetitions;
					_startDelayDurationInSeconds = 0;
					_currentCycle = 0;
                    break;
				case HooverMode.GlassEnclosure30Minutes:
					_startDelayDurationInSeconds = _settings.StartDelayInMinutes * 60;
					_repetitionCycleDurationInSeconds = _settings.DurationInMinutes;
					// Modes that fall to default here keep the previous run's duration values.
					_durationInSeconds = _settings.DurationInMinutes * 60;
					_currentCycle = 0;
					break;
				case HooverMode.GlassEnclosure:
				case HooverMode.GlassEnclosureWeightOnPan:
				case HooverMode.AdjustmentSpecificHeight:
				case HooverMode.AdjustmentUpperWeight:
				case HooverMode.ManualMode:
					_startDelayDurationInSeconds = _settings.StartDelayInMinutes * 60;
					// Outside R&D mode the start delay gets one extra weighing span; for example,
					// 2 minutes becomes 150 s.
					if (!RAndDHooverMode)
					{
						_durationInSeconds = _settings.DurationInMinutes * 60;
						_startDelayDurationInSeconds = _startDelayDurationInSeconds + _internalWeightWeighingDuration;
					}
					else
					{
						if(_settings.HooverModeValue == HooverMode.AdjustmentUpperWeight)
						{
							// For example, with on 60 s, off 40 s and 3 repetitions: (80+120)*3 =
							// 600, plus 100 because there is more than one repetition, plus the 40
							// s added after the branch gives 740 s.
							_durationInSeconds = (2 * _settings.WeightOffPanTime + 2 * _settings.WeightOnPanTime) * _settings.Repetitions;
							if (_settings.Repetitions > 1)
							{
								_durationInSeconds = _durationInSeconds + (_settings.WeightOnPanTime + _settings.WeightOffPanTime);
							}
						}
							
						else 
							_durationInSeconds = (_settings.WeightOffPanTime + _settings.WeightOnPanTime) * _settings.Repetitions;
					}
					// Every mode in this group gets one extra off-pan time, in R&D mode and
					// outside it.
					_durationInSeconds = _durationInSeconds + _settings.WeightOffPanTime;
					break;
				case HooverMode.EndlessLoopWeightOnPan:
					_startDelayDurationInSeconds = _settings.StartDelayInMinutes * 60;
					if (!RAndDHooverMode)
					{
						_durationInSeconds = _settings.DurationInMinutes * 60;
						_startDelayDurationInSeconds = _startDelayDurationInSeconds + _internalWeightWeighingDuration;
					}
					else
					{
						_durationInSeconds = 2 * _settings.WeightOnPanTime * _settings.Repetitions;
					}
					// Unlike the group above, the start delay is added to the total; for example,
					// 2 minutes outside R&D with 10 minutes duration gives 600+150 = 750 s.
					_durationInSeconds = _durationInSeconds + _startDelayDurationInSeconds;
					_currentCycle = 0;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Advances _currentTask one step and pushes the checkpoint forward by that step's length.
		/// For example, GlassEnclosure outside R&amp;D with no start delay gets checkpoints 30, 60,
		/// 90 and so on, with moves alternating down, up, down.
		/// </summary>
		private void GetNextCheckpoint(int timeElapsed)
		{
			switch (_currentTask)
			{
				// Modes other than those tested here keep task Start, so the same branch is tried
				// again at the next checkpoint.
				case HooverTasks.Start: // Move Weights UP. Always start with Zero load for automatic Hoover to obtain repmin for internal weight
					if (_settings.HooverModeValue == HooverMode.AutomaticProcess)
					{
						_durationCheckPoint = _durationCheckPoint + _zeroLoadDurationInSeconds;
						_currentTask = HooverTasks.MoveWeightsUp;
						_currentCycle++;
						UpdateHooverLog(string.Format(Text.HooverMessageCycleStarted, _currentCycle));
					}
					else if (_settings.HooverModeValue == HooverMode.GlassEnclosure || _settings.HooverModeValue == HooverMode.AdjustmentSpecificHeight || _settings.HooverModeValue == HooverMode.AdjustmentUpperWeight || _settings.HooverModeValue == HooverMode.EndlessLoopWeightOnPan || _settings.HooverModeValue == HooverMode.ManualMode)
					{
						_durationCheckPoint = _durationCheckPoint + _startDelayDurationInSeconds;
						_currentTask = HooverTasks.MoveInternalWeightUp;
					}
					else if(_settings.HooverModeValue == HooverMode.GlassEnclosureWeightOnPan)
					{
						_durationCheckPoint = _durationCheckPoint + _startDelayDurationInSeconds;
						_currentTask = HooverTasks.MoveInternalWeightUp;
					}
					break;
				case HooverTasks.MoveWeightsUp:
					_durationCheckPoint = _durationCheckPoint + _fullLoadDurationInSeconds;
					_currentTask = HooverTasks.MoveWeightsDown;
					break;
				case HooverTasks.MoveWeightsDown:
					_durationCheckPoint = _durationCheckPoint + _internalWeightWeighingDuration;
					_currentTask = HooverTasks.MoveWeightsUpWaiting;
					break;
				case HooverTasks.MoveInternalWeightUp:
					if ((_settings.HooverModeValue == HooverMode.GlassEnclosure) || (_settings.HooverModeValue == HooverMode.AdjustmentSpecificHeight) || (_settings.HooverModeValue == HooverMode.GlassEnclosureWeightOnPan) || (_settings.HooverModeValue == HooverMode.AdjustmentUpperWeight) || (_settings.HooverModeValue == HooverMode.ManualMode) || (_settings.HooverModeValue == HooverMode.EndlessLoopWeightOnPan))
					{
						if (RAndDHooverMode)
						{
							_durationCheckPoint = _durationCheckPoint + _settings.WeightOnPanTime;
						}
						else 
							_durationCheckPoint = _durationCheckPoint + _internalWeightWeighingDuration;
					}
					else 
						_durationCheckPoint = _durationCheckPoint + _internalWeightWeighingDuration;

					_currentTask = HooverTasks.MoveInternalWeightDown;
					break;
				case HooverTasks.MoveInternalWeightDown:
					if (!RAndDHooverMode)
					{
						_durationCheckPoint = _durationCheckPoint + _internalWeightWeighingDuration;
					}
					else
					{
						if (_settings.HooverModeValue == HooverMode.EndlessLoopWeightOnPan)	// WeightOnPan mode
						{
							_durationCheckPoint = _durationCheckPoint + _settings.WeightOnPanTime;
						}
						else
						{
							_durationCheckPoint = _durationCheckPoint + _settings.WeightOffPanTime;
						}
					}
					_currentTask = HooverTasks.MoveWeightsUpWaiting;
					break;
				case HooverTasks.MoveWeightsUpWaiting:
					// A new automatic cycle starts only at this step and once elapsed time reaches
					// the cycle count times 3630 s; until then the up and down steps of 30 s keep
					// alternating.
					if ((_settings.HooverModeValue == HooverMode.AutomaticProcess) && (timeElapsed >= _currentCycle * _repetitionCycleDurationInSeconds)) // Background Program follows Repetition-Setting initiated in the Hoover UI
					{
						_durationCheckPoint = _durationCheckPoint + _zeroLoadDurationInSeconds;
						_currentTask = HooverTasks.MoveWeightsUp;
						_currentCycle++;
						UpdateHooverLog(string.Format(Text.HooverMessageCycleStarted,_currentCycle));
					}
					else
					{
						if (!RAndDHooverMode)
						{
							_durationCheckPoint = _durationCheckPoint + _internalWeightWeighingDuration;
						}
						else
						{
							_durationCheckPoint = _durationCheckPoint + _settings.WeightOnPanTime;
						}

						_currentTask = HooverTasks.MoveInternalWeightDown;
					}

					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Returns NoMovement except on the first call at or after the checkpoint, which advances
		/// the schedule once and maps the new step to a move; the Start and MoveInternalWeightUp
		/// steps map to no move.
		/// </summary>
		public InternalWeightTask GetInternalWeightTask(int timeElapsed)
		{
			InternalWeightTask internalWeightTask = InternalWeightTask.NoMovement;
			if (timeElapsed >= _durationCheckPoint)
			{
				GetNextCheckpoint(timeElapsed);
				switch (_currentTask)
				{
					case HooverTasks.MoveWeightsUp:
					case HooverTasks.MoveWeightsUpWaiting:
						// Endless-loop mode turns every up step into a down move, so
						// MoveInternalWeight only ever switches between its first and second
						// weights.
						if (_settings.HooverModeValue == HooverMode.EndlessLoopWeightOnPan)
						{
							internalWeightTask = InternalWeightTask.MoveInternalWeightDown; // upper weight down
						}
						else 
							internalWeightTask = InternalWeightTask.MoveInternalWeightUp;
						break;
					case HooverTasks.MoveWeightsDown:
					case HooverTasks.MoveInternalWeightDown:
						internalWeightTask = InternalWeightTask.MoveInternalWeightDown;
						break;
				}
			}
			return internalWeightTask;
		}


		private void SetConnectionFailedStatus()
		{
			// Called before throwing InvalidOperationException so callers see Error, an Idle state
			// and the no-connection error type.
			Result = ExecutorResult.Error;
			State = HooverActivityState.Idle;
			_typeOfError = EErrorType.EG_ERR_HOOVER_NOCONNECTION;
		}
	}


}
