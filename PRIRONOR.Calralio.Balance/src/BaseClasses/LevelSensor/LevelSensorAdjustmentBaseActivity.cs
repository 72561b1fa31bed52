/*
 * Runs a balance's level sensor (inclinometer) adjustment as a state machine over
 * LevelSensorAdjustmentState, with a pass/fail/not-applicable checklist and a free-text remark.
 * Activation switches the balance on, ensures service mode and lands in AwaitingStart; each
 * Proceed call then runs one step (pre-adjust, inclined reading, leveled reading), and
 * StartPostAdjustmentAsync restarts the inclinometer and polls its position until the activity
 * finishes. Reset can interrupt this polling at any time through the shared _asyncRequest flag and
 * _resetCount counter. Finish writes a record through IRecordService when a checklist option is
 * checked and the instrument was not busy, then completes the activity. The file also holds the
 * code-behind constructor of the matching view.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor
{
    public abstract class LevelSensorAdjustmentBaseActivity : BaseActivity
    {
        /// <summary>
        /// One logger shared by every instance of every derived activity.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        private string _remark = "";
        private LevelSensorAdjustmentState _state;
        /// <summary>
        /// Volatile because Reset, the polling loop and Proceed all read and write it across
        /// awaits; ReadPosition marks a status read in flight, Reset marks a pending restart.
        /// </summary>
        private volatile AsyncRequest _asyncRequest;
        private readonly ICore _core;
        private readonly IBalanceModeManager _modeManager;
        private readonly IRecordService _recordService;
        private readonly IEventNotifier EventNotifier;
        private readonly IBalance _balance;
        /// <summary>
        /// Built once by InternalReset while State still has its default value; later resets only
        /// uncheck its options.
        /// </summary>
        private ChecklistItem[] _items;
        /// <summary>
        /// Incremented by each Reset; the polling loop keeps a snapshot and stops when the live
        /// value differs, even if _asyncRequest was already cleared.
        /// </summary>
        private int _resetCount;

        public string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                // Values longer than 300 characters throw and leave the previous remark in place;
                // 300 itself is accepted.
                if (value.Length > 300)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 300));
                }
                if (value != _remark)
                {
                    _remark = value;
                    RaisePropertyChanged(nameof(Remark));
                }
            }
        }
        public LevelSensorAdjustmentState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }
        /// <summary>
        /// Returns the array itself, which is null until OnInitializeAsync has called
        /// InternalReset.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IChecklistItem> Checklist
        {
            get
            {
                return _items;
            }
        }
        /// <summary>
        /// Builds a new option set on every read, so these instances are not the ones in Checklist
        /// and checking them does not change HasUnsavedData.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get
            {
                return CreateOptions();
            }
        }
        public override bool HasUnsavedData
        {
            get
            {
                // True as soon as any option of any item is checked; for example, checking only
                // the fail option of the single item makes it true and lets Finish write a record.
                return Checklist.Any((IChecklistItem item) =>
                {
                    return item.Options.Any((IChecklistItemOption option) =>
                    {
                        return option.IsChecked;
                    });
                });
            }
        }
        public override string Name
        {
            get
            {
                return Text.LevelSensorAdjustmentTitle;
            }
        }

        public LevelSensorAdjustmentBaseActivity(
            ICore core,
            IBalance balance,
            IBalanceModeManager modeManager,
            IRecordService recordService,
            IEventNotifier eventNotifier)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }
            if (modeManager == null)
            {
                throw new ArgumentNullException(nameof(modeManager));
            }
            if (recordService == null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }
            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }
            _balance = balance;
            _core = core;
            _modeManager = modeManager;
            _recordService = recordService;
            EventNotifier = eventNotifier;
        }

        /// <summary>
        /// Each option links a result key to an ExecutorResult: pass to Passed, fail to Stopped,
        /// and the third to NotApplicable.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[3]
            {
                new ChecklistItemOption()
                {
                    Name="Balance:ChecklistResultPass",
                    RelatedResult = ExecutorResult.Passed
                },
                new ChecklistItemOption()
                {
                    Name="Balance:ChecklistResultFail",
                    RelatedResult = ExecutorResult.Stopped
                },
                new ChecklistItemOption()
                {
                    Name="Balance:NA",
                    RelatedResult = ExecutorResult.NotApplicable
                }
            };
        }
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // State still has its default value here on the first call, so InternalReset creates
            // the checklist before the base initialization runs.
            InternalReset();
            return base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                await _balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
                // A connector failure while switching on aborts activation with
                // ConnectionRequiredException; any other failure is only logged and activation
                // continues.
                throw new ConnectionRequiredException();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            // Subscribes to the option instances held in _items; because InternalReset keeps those
            // instances after the first build, the subscriptions survive Reset and OnDeactivate
            // removes exactly the same handlers.
            foreach (IChecklistItem item in Checklist)
            {
                foreach (IChecklistItemOption option in item.Options)
                {
                    option.PropertyChanged += Item_PropertyChanged;
                }
            }
            await base.OnActivateAsync(cancellationToken);
        }

        protected override void OnDeactivate()
        {
            foreach (IChecklistItem item in Checklist)
            {
                foreach (IChecklistItemOption option in item.Options)
                {
                    option.PropertyChanged -= Item_PropertyChanged;
                }
            }
            base.OnDeactivate();
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on any option re-raises both properties so bindings re-read the
            // checklist and the unsaved-data flag.
            RaisePropertyChanged(nameof(Checklist));
            RaisePropertyChanged(nameof(HasUnsavedData));
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The callback maps the mode manager's result to AwaitingStart or InstrumentBusy;
                // the base class's CancellationTokenSource token is used rather than the
                // parameter.
                await _modeManager.EnsureModeAsync(BalanceMode.Service, (BalanceModeManagerState state) =>
                {
                    State = (state == BalanceModeManagerState.Success) ? LevelSensorAdjustmentState.AwaitingStart : LevelSensorAdjustmentState.InstrumentBusy;
                }, CancellationTokenSource.Token);
            }
            catch (ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
                // When the core is still connected the failure is only published, and the code
                // falls through to AwaitingStart and base activation.
                if (_core.CoreState == CoreState.Disconnected)
                {
                    RaiseCompleted();
                    return;
                }
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error(ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Other failures leave the activity in InstrumentBusy and skip base activation, so
                // the next Proceed only finishes it.
                State = LevelSensorAdjustmentState.InstrumentBusy;
                return;
            }
            // Reached after success or a tolerated connector failure; it sets AwaitingStart,
            // replacing whatever state the callback chose.
            State = LevelSensorAdjustmentState.AwaitingStart;
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnCancelAsync()
        {
            // Uses the enum's numeric order: only states ordered before PreAdjusting send a
            // Restart before the base cancellation runs.
            if (State < LevelSensorAdjustmentState.PreAdjusting)
                await _balance.SetInclinometerCommand(InclinometerCommand.Restart, CancellationTokenSource.Token, 0);
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Polls every 200 ms until the status equals expectedStatus; timerCounter only counts
        /// delays, so with 10000 a read at counter 10200 (the 52nd) throws TimeoutException before
        /// its value is compared, and a matching read is still followed by one 200 ms delay.
        /// </summary>
        private async Task GetInclinometerStatus(InclinometerStatus expectedStatus,
            CancellationToken cancellationToken, int timeOutInMilliseconds)
        {
            int timerCounter = 0;
            InclinometerStatus currentStatus;
            do
            {
                currentStatus = await _balance.GetInclinometerStatus(cancellationToken);
                if (timerCounter > timeOutInMilliseconds)
                {
                    throw new TimeoutException();
                }
                await Task.Delay(200, cancellationToken);
                timerCounter += 200;
            }
            while (currentStatus != expectedStatus);
        }

        /// <summary>
        /// Same polling and timeout pattern as GetInclinometerStatus, but it waits until the status
        /// compares numerically below status instead of equal to it.
        /// </summary>
        private async Task CheckInclinometerStatus(InclinometerStatus status,
            CancellationToken cancellationToken, int timeOutInMilliseconds)
        {
            int timerCounter = 0;
            InclinometerStatus currentStatus;
            do
            {
                currentStatus = await _balance.GetInclinometerStatus(cancellationToken);
                if (timerCounter > timeOutInMilliseconds)
                {
                    throw new TimeoutException();
                }
                await Task.Delay(200, cancellationToken);
                timerCounter += 200;
            }
                while (currentStatus >= status);
        }

        private async Task PreAdjustAsync(CancellationToken cancellationToken)
        {
            // State is set first so that a connector failure during any of the commands below is
            // rolled back to AwaitingStart by Proceed.
            State = LevelSensorAdjustmentState.PreAdjusting;
            // A Reset whose Restart did not complete leaves the flag at Reset; the Restart is
            // resent here and the flag cleared before the new adjustment starts.
            if (_asyncRequest == AsyncRequest.Reset)
            {
                await _balance.SetInclinometerCommand(InclinometerCommand.Restart,
                    CancellationTokenSource.Token, 0);
                    _asyncRequest = AsyncRequest.None;
            }
            // The two adjustment commands are each followed by a fixed wait (5 s, then 1 s) before
            // polling up to 10000 ms for the off-centered indicator status.
            await _balance.SetInclinometerCommand(InclinometerCommand.NewAdjustment1,
                cancellationToken, 5000);
            await Task.Delay(5000, cancellationToken);
            await _balance.SetInclinometerCommand(InclinometerCommand.NewAdjustment2
                , cancellationToken, 1000);
            await Task.Delay(1000, cancellationToken);
            await GetInclinometerStatus(InclinometerStatus.AwaitingOffCenteredLevelIndicator,
                cancellationToken, 10000);
            State = LevelSensorAdjustmentState.AwaitingInclineInstrument;
        }

        private async Task GetInclinedInstrumentReadingAsync(CancellationToken cancellationToken)
        {
            State = LevelSensorAdjustmentState.ReadingInclinedInstrument;
            // Advance moves the inclinometer on after the user has inclined the instrument; the
            // step succeeds once the centered-indicator status is reported.
            await _balance.SetInclinometerCommand(InclinometerCommand.Advance,
                cancellationToken, 0);
            await GetInclinometerStatus(InclinometerStatus.AwaitingCenteredLevelIndicator,
                cancellationToken, 10000);

            State = LevelSensorAdjustmentState.AwaitingLevelInstrument;
        }

        private async Task GetLeveledInstrumentReadingAsync(CancellationToken cancellationToken)
        {
            State = LevelSensorAdjustmentState.ReadingLeveledInstrument;
            // The second Advance records the leveled position; AlignmentDone ends the adjustment
            // sequence.
            await _balance.SetInclinometerCommand(InclinometerCommand.Advance,
                cancellationToken, 0);
            await GetInclinometerStatus(InclinometerStatus.AlignmentDone,
                cancellationToken, 10000);
            State = LevelSensorAdjustmentState.InstrumentInclinationAdjusted;
        }

        public async Task StartPostAdjustmentAsync()
        {
            try
            {
                // Restart, then wait up to 10000 ms until the status falls below Error, before the
                // continuous reading starts.
                await _balance.SetInclinometerCommand(InclinometerCommand.Restart,
                    CancellationTokenSource.Token, 0);
                await CheckInclinometerStatus(InclinometerStatus.Error,
                    CancellationTokenSource.Token, 10000);
                // Stored in CurrentTask so the base activity can track the running polling loop.
                CurrentTask = StartContinuousPositionReadingAsync(CancellationTokenSource.Token);
                await CurrentTask;
            }
            catch (TimeoutException ex)
            {
                Logger.Error(ex);
                State = LevelSensorAdjustmentState.InstrumentBusy;
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(ex);
            }
        }

        private async Task StartContinuousPositionReadingAsync(CancellationToken cancellationToken)
        {
            // Clearing the flag here would hide a Reset issued just before the loop starts; the
            // _resetCount snapshot still catches that case.
            _asyncRequest = AsyncRequest.None;
            int resetCount = Volatile.Read(ref _resetCount);
            try
            {
                // The loop stops once Finish sets State to Finished, once _asyncRequest is Reset,
                // or once Reset has been called since the loop started.
                while (State != LevelSensorAdjustmentState.Finished &&
                    _asyncRequest != AsyncRequest.Reset &&
                    Volatile.Read(ref _resetCount) == resetCount)
                {
                    try
                    {
                        // While this is ReadPosition, Proceed will not finish the activity, so a
                        // read cannot complete after Finish has set Finished.
                        _asyncRequest = AsyncRequest.ReadPosition;
                        InclinometerStatus status =
                            await _balance.GetInclinometerStatus(cancellationToken);
                        // Rechecked after the await so that a status read before a Reset cannot
                        // overwrite the AwaitingStart that Reset sets.
                        if (Volatile.Read(ref _resetCount) != resetCount)
                        {
                            break;
                        }
                        // LevelOk is tested as a flag: the instrument counts as leveled only when
                        // all of its bits are set in the status.
                        State = (status & InclinometerStatus.LevelOk) == InclinometerStatus.LevelOk
                            ? LevelSensorAdjustmentState.InstrumentLeveled
                            : LevelSensorAdjustmentState.InstrumentInclined;
                        _asyncRequest = AsyncRequest.None;
                        await Task.Delay(200, cancellationToken);
                    }
                    catch (ConnectorException)
                    {
                        EventNotifier.Publish(new ConnectionRequiredEvent());
                        // With the core disconnected the loop waits 3 s before retrying; otherwise
                        // it retries at once, and in both cases _asyncRequest stays ReadPosition
                        // until a read succeeds.
                        if (_core.CoreState == CoreState.Disconnected)
                        {
                            await Task.Delay(3000, cancellationToken);
                            continue;
                        }
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error(ex);
                // Cancellation ends the activity through Finish, which throws
                // InvalidOperationException unless the state is busy, leveled or inclined.
                Finish();
            }
        }

        public Task TurnOnLevelLight()
        {
            // Light commands run with timeout argument 0 and are stored in CurrentTask like the
            // polling loop.
            CurrentTask = _balance.SetInclinometerCommand(InclinometerCommand.LightOn,
                CancellationTokenSource.Token, 0);
                return CurrentTask;
        }

        public Task TurnOffLevelLight()
        {
            CurrentTask = _balance.SetInclinometerCommand(InclinometerCommand.LightOff,
                CancellationTokenSource.Token, 0);
            return CurrentTask;
        }

        public async Task Proceed()
        {
            try
            {
                // Each call advances at most one step; states not listed here, including the
                // reading states while a step is running, are ignored.
                switch (State)
                {
                    case LevelSensorAdjustmentState.AwaitingStart:
                        await PreAdjustAsync(CancellationTokenSource.Token);
                        break;
                    case LevelSensorAdjustmentState.AwaitingInclineInstrument:
                        await GetInclinedInstrumentReadingAsync(CancellationTokenSource.Token);
                        break;
                    case LevelSensorAdjustmentState.AwaitingLevelInstrument:
                        await GetLeveledInstrumentReadingAsync(CancellationTokenSource.Token);
                        break;
                    case LevelSensorAdjustmentState.InstrumentLeveled:
                    case LevelSensorAdjustmentState.InstrumentInclined:
                        // Finishing waits until no status read is in flight, so a pressed Proceed
                        // during a read has no effect.
                        if (_asyncRequest != AsyncRequest.ReadPosition)
                        {
                            Finish();
                        }
                        break;
                    case LevelSensorAdjustmentState.InstrumentBusy:
                        Finish();
                        break;
                }
            }
            catch (ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
                // Returns to the waiting state of the interrupted step so the next Proceed repeats
                // it; for example, a failure in PreAdjusting goes back to AwaitingStart.
                switch (State)
                {
                    case LevelSensorAdjustmentState.PreAdjusting:
                        State = LevelSensorAdjustmentState.AwaitingStart;
                        break;
                    case LevelSensorAdjustmentState.AwaitingInclineInstrument:
                    case LevelSensorAdjustmentState.ReadingInclinedInstrument:
                        State = LevelSensorAdjustmentState.AwaitingInclineInstrument;
                        break;
                    case LevelSensorAdjustmentState.AwaitingLevelInstrument:
                    case LevelSensorAdjustmentState.ReadingLeveledInstrument:
                        State = LevelSensorAdjustmentState.AwaitingLevelInstrument;
                        break;
                }
            }
            catch (TimeoutException ex)
            {
                Logger.Error(ex);
                // Leaves the sequence in InstrumentBusy; the next Proceed finishes without writing
                // a record.
                State = LevelSensorAdjustmentState.InstrumentBusy;
            }
            catch (Exception ex)
            {
                // Other exceptions, cancellation among them, are only logged and the state is left
                // as it was.
                Logger.Error(ex);
            }
        }

        public async void Reset()
        {
            // The counter is raised before anything is awaited, so a running polling loop stops
            // even if the Restart below is slow or fails.
            Interlocked.Increment(ref _resetCount);
            _asyncRequest = AsyncRequest.Reset;
            try
            {
                await _balance.SetInclinometerCommand(InclinometerCommand.Restart,
                    CancellationTokenSource.Token, 0);
                _asyncRequest = AsyncRequest.None;
            }
            catch (ConnectorException)
            {
                // After a connector failure _asyncRequest stays Reset, so PreAdjustAsync sends the
                // Restart again later.
                EventNotifier.Publish(new ConnectionRequiredEvent());
            }
            State = LevelSensorAdjustmentState.AwaitingStart;
            // State is no longer default here, so InternalReset unchecks the existing options
            // instead of building a new checklist.
            InternalReset();
        }

        /// <summary>
        /// In the initial state (before the first build) a new checklist is built. In any other
        /// state the existing options are only unchecked, which keeps the instances that have
        /// PropertyChanged handlers attached.
        /// </summary>
        private void InternalReset()
        {
            if (State == default(LevelSensorAdjustmentState))
            {
                _items = new ChecklistItem[1]
                {
                    new ChecklistItem("A)", "LevelSensorAdjustmentResult", "Balance:LevelSensorAdjustmentResult",
                    CreateOptions(), true)
                };
            }
            else
            {
                foreach (IChecklistItem item in Checklist)
                {
                    foreach (IChecklistItemOption option in item.Options)
                    {
                        option.IsChecked = false;
                    }
                }
            }
            Remark = "";
            // Raised even when only option flags changed, so views refresh the checklist after a
            // reset.
            RaisePropertyChanged(nameof(Checklist));
        }
        /// <summary>
        /// Accepts only InstrumentBusy, InstrumentLeveled or InstrumentInclined; a record is
        /// written only when the instrument was not busy and an option is checked, and setting
        /// Finished also ends the polling loop.
        /// </summary>
        private void Finish()
        {
            if (State != LevelSensorAdjustmentState.InstrumentBusy &&
                State != LevelSensorAdjustmentState.InstrumentLeveled &&
                State != LevelSensorAdjustmentState.InstrumentInclined)
            {
                throw new InvalidOperationException();
            }
            if (State != LevelSensorAdjustmentState.InstrumentBusy && HasUnsavedData)
            {
                CreateRecord();
            }
            State = LevelSensorAdjustmentState.Finished;
            RaiseCompleted();
        }
        private void CreateRecord()
        {
            // The record is named after the runtime type, so each derived activity writes its own
            // record type.
            _recordService.StartRecord(GetType().FullName);
            FormattedResult formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title()
            {
                Key = "Base:Results"
            });
            AppendChecklistTable(formattedResult);
            AppendRemarks(formattedResult);
            _recordService.AppendPart(formattedResult);
            // Title, checklist table and remarks are added in that order before the record is
            // closed.
            _recordService.FinishRecord(null);
        }
        private void AppendChecklistTable(FormattedResult formattedResult)
        {
            foreach (IChecklistItem item in Checklist)
            {
                // Items without options are skipped; First throws when an item has options but
                // none is checked, which the HasUnsavedData check before CreateRecord excludes for
                // the single item built by InternalReset.
                if (item.Options.Any())
                {
                    formattedResult.AppendParameter(new ChecklistParameter()
                    {
                        Key = item.TextKey,
                        Value = item.Options.First((IChecklistItemOption option) =>
                        {
                            return option.IsChecked;
                        }).NameKey
                    });
                }
            }
        }
        private void AppendRemarks(FormattedResult formattedResult)
        {
            // The remark is written even when it is empty.
            formattedResult.AppendParameter(new ChecklistParameter()
            {
                Key = "Base:RemarksTitle",
                Value = Remark
            });
        }
    }
    public partial class LevelSensorAdjustmentBaseActivityView : Style.Controls.ActivityView
    {
        /// <summary>
        /// InitializeComponent, generated for this partial class from its markup, builds the view's
        /// content.
        /// </summary>
        public LevelSensorAdjustmentBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
