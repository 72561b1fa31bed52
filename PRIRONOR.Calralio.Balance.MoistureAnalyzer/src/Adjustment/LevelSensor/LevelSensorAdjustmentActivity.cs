/*
 * Runs a level-sensor adjustment on a balance as a state machine that the caller drives through
 * repeated Proceed calls. Each step sends an inclinometer command through the concrete Balance and
 * waits for a matching status. StartPostAdjustmentAsync then polls whether the instrument is
 * level, and Finish writes a checklist record and completes the activity. State and the volatile
 * _asyncRequest flag are shared between Proceed, Reset and the polling loop. The required order
 * is: initialize (builds the checklist), activate (switches the balance on and hooks option
 * events), activated (opens the door and enters Standby), then the Proceed steps and the polling
 * phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.LevelSensor
{
    public class LevelSensorAdjustmentActivity : BaseActivity
    {
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Remarks longer than this are rejected by the Remark setter: 300 characters are accepted,
        /// and 301 throw an ArgumentException.
        /// </summary>
        private const int MAXIMUM_REMARK_LENGTH = 300;
        /// <summary>
        /// Milliseconds to wait between position reads in the polling loop, on top of the time each
        /// read takes.
        /// </summary>
        private const int PollingInterval = 200;
        /// <summary>
        /// Milliseconds to wait before retrying a read after a ConnectorException, used only while
        /// the core is awaiting a connection.
        /// </summary>
        private const int ConnectionPollingInterval = 3000;
        
        private LevelSensorAdjustmentState _state;
        /// <summary>
        /// Written by Reset and the polling loop and read by Proceed across awaits; volatile makes
        /// each read see the latest write.
        /// </summary>
        private volatile AsyncRequest _asyncRequest;

        private readonly ICore _core;
        private readonly IBalanceModeManager _modeManager;

        private readonly IRecordService _recordService;

        private readonly IEventNotifier EventNotifier;
        
        private readonly IBalance _balance;
        /// <summary>
        /// Stays null until InternalReset first runs from OnInitializeAsync, so Checklist and
        /// HasUnsavedData need initialization first.
        /// </summary>
        private ChecklistItem[] _items;
        private string _remark = "";

        public string Remark
        {
            get { return _remark; }
            set
            {
                // The length check runs before the equality check, so an over-long value throws
                // even when nothing would change.
                if (value.Length > MAXIMUM_REMARK_LENGTH)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, MAXIMUM_REMARK_LENGTH));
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
            get { return _state; }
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
        /// All door and inclinometer calls go through this cast of the injected balance to the
        /// concrete Balance type.
        /// </summary>
        public Balance Balance => (Balance) _balance;
	    
	    public LevelSensorAdjustmentActivity(ICore core, IBalance balance, IBalanceModeManager modeManager, IRecordService recordService, IEventNotifier eventNotifier)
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

        public IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Each get builds new option instances through CreateOptions, so they never share checked
        /// state with the options inside _items.
        /// </summary>
        public IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Three options map to Pass, Fail and None; a new array is made on each call, so each
        /// checklist item owns its own option objects.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
                   {
                       new ChecklistItemOption
                       {
                           Name = "Balance:ChecklistResultPass",
                           RelatedResult = ExecutorResult.Pass
                       },
                       new ChecklistItemOption
                       {
                           Name = "Balance:ChecklistResultFail",
                           RelatedResult = ExecutorResult.Fail
                       },
                       new ChecklistItemOption
                       {
                           Name = "Balance:NA",
                           RelatedResult = ExecutorResult.None
                       }
                   };
        }

        /// <summary>
        /// True once any option of any checklist item is checked; Finish relies on this to decide
        /// whether to write a record.
        /// </summary>
        public override bool HasUnsavedData => Checklist.Any(item => item.Options.Any(option => option.IsChecked));

        public override string Name => Text.LevelSensorAdjustmentTitle;

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The checklist must exist before OnActivateAsync subscribes to its options.
            InternalReset();
            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// A ConnectorException becomes a ConnectionRequiredException and aborts activation; any
        /// other failure is only logged, and activation continues.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                await _balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            // Hooks each option so that checking it refreshes the Checklist and HasUnsavedData
            // bindings; OnDeactivate removes the same handlers, so a later activation does not
            // subscribe twice.
            foreach (ChecklistItem checklist in Checklist)
            {
                foreach (ChecklistItemOption option in checklist.Options)
                {
                    option.PropertyChanged += Item_PropertyChanged;
                }
            }
            await base.OnActivateAsync(cancellationToken);
        }

        protected override void OnDeactivate()
        {
            foreach (ChecklistItem checklist in Checklist)
            {
                foreach (ChecklistItemOption option in checklist.Options)
                {
                    option.PropertyChanged -= Item_PropertyChanged;
                }
            }
            base.OnDeactivate();
        }

        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Checklist));
            RaisePropertyChanged(nameof(HasUnsavedData));
        }

        /// <summary>
        /// Opens the door and requests Standby mode; the mode callback sets AwaitingStart or
        /// BalanceBusy depending on whether the mode was entered.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                await Balance.OpenDoor(cancellationToken);
                await _modeManager.EnsureModeAsync(BalanceMode.Standby, state =>
                    State = state == BalanceModeManagerState.Entered ? LevelSensorAdjustmentState.AwaitingStart : LevelSensorAdjustmentState.BalanceBusy, CancellationTokenSource.Token);
            }
            catch (ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
                // When the core is not awaiting a connection, control falls through to
                // AwaitingStart and base activation, as on success.
                if (_core.CoreState == CoreState.AwaitingConnection)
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
                // Returns without calling base; the next Proceed in InstrumentBusy finishes the
                // activity without a record.
                State = LevelSensorAdjustmentState.InstrumentBusy;
                return;
            }
            State = LevelSensorAdjustmentState.AwaitingStart;
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnCancelAsync()
        {
            // Reset instrument
            if (State < LevelSensorAdjustmentState.Finished)
            {
                await Balance.SetInclinometerCommand(InclinometerCommand.Restart, CancellationTokenSource.Token);
            }
            await base.OnCancelAsync();
        }

        /// <summary>
        /// First step: restart if an earlier Reset left its request pending, issue NewAdjustment1
        /// and then NewAdjustment2 with fixed pauses of 5 s and 1 s, then wait with 10000 for the
        /// off-centred indicator status.
        /// </summary>
        private async Task PreAdjustAsync(CancellationToken cancellationToken)
        {
            State = LevelSensorAdjustmentState.PreAdjusting;

            // Reset balance if requested
            if (_asyncRequest == AsyncRequest.Reset)
            {
                await Balance.SetInclinometerCommand(InclinometerCommand.Restart, CancellationTokenSource.Token);
                _asyncRequest = AsyncRequest.None;
            }
            await Balance.SetInclinometerCommand(InclinometerCommand.NewAdjustment1, cancellationToken, 5000);
            await Task.Delay(5000, cancellationToken);

            await Balance.SetInclinometerCommand(InclinometerCommand.NewAdjustment2, cancellationToken, 1000);
            await Task.Delay(1000, cancellationToken);

            await Balance.GetInclinometerStatus(InclinometerStatus.AwaitingOffCenteredLevelIndicator, 10000, cancellationToken);
            State = LevelSensorAdjustmentState.AwaitingInclineInstrument;
        }

        /// <summary>
        /// Second step: Advance, then wait with 10000 for the centred-indicator status before
        /// asking the user to level the instrument.
        /// </summary>
        private async Task GetInclinedInstrumentReadingAsync(CancellationToken cancellationToken)
        {
            State = LevelSensorAdjustmentState.ReadingInclinedInstrument;

            await Balance.SetInclinometerCommand(InclinometerCommand.Advance, cancellationToken);
            await Balance.GetInclinometerStatus(InclinometerStatus.AwaitingCenteredLevelIndicator, 10000, cancellationToken);
            State = LevelSensorAdjustmentState.AwaitingLevelInstrument;
        }

        /// <summary>
        /// Third step: Advance again and wait for AlignmentDone, which marks the inclination as
        /// adjusted.
        /// </summary>
        private async Task GetLeveledInstrumentReadingAsync(CancellationToken cancellationToken)
        {
            State = LevelSensorAdjustmentState.ReadingLeveledInstrument;

            await Balance.SetInclinometerCommand(InclinometerCommand.Advance, cancellationToken);
            await Balance.GetInclinometerStatus(InclinometerStatus.AlignmentDone, 10000, cancellationToken);
            State = LevelSensorAdjustmentState.InstrumentInclinationAdjusted;
        }

        /// <summary>
        /// Restarts the inclinometer, checks for the Error status with 10000, then runs the polling
        /// loop as CurrentTask. A TimeoutException sets InstrumentBusy, and an
        /// InvalidOperationException thrown by Finish inside the loop is logged.
        /// </summary>
        public async Task StartPostAdjustmentAsync()
        {
            // Reset balance
            try
            {
                await Balance.SetInclinometerCommand(InclinometerCommand.Restart, CancellationTokenSource.Token);
                await Balance.CheckInclinometerStatus(InclinometerStatus.Error, 10000, CancellationTokenSource.Token);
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

        /// <summary>
        /// Repeats until State is Finished or a Reset is requested. Each pass marks a read in
        /// flight, reads the status, maps it to InstrumentLeveled or InstrumentInclined, clears the
        /// flag and waits PollingInterval.
        /// </summary>
        private async Task StartContinuousPositionReadingAsync(CancellationToken cancellationToken)
        {
            _asyncRequest = AsyncRequest.None;
            try
            {
                while (State != LevelSensorAdjustmentState.Finished && _asyncRequest != AsyncRequest.Reset)
                {
                    try
                    {
                        _asyncRequest = AsyncRequest.ReadPosition;
                        InclinometerStatus inclinationStatus = await Balance.GetInclinometerStatus(cancellationToken);
                        // Reset overwrites the flag during the await; breaking here stops a stale
                        // reading from overwriting the AwaitingStart state that Reset sets.
                        if (_asyncRequest != AsyncRequest.ReadPosition)
                        {
                            break;
                        }
                        // All LevelOk bits must be set in the status; any missing bit counts as
                        // inclined.
                        State = (inclinationStatus & InclinometerStatus.LevelOk) == InclinometerStatus.LevelOk ?
                            LevelSensorAdjustmentState.InstrumentLeveled : LevelSensorAdjustmentState.InstrumentInclined;
                        _asyncRequest = AsyncRequest.None;

                        await Task.Delay(PollingInterval, cancellationToken);
                    }
                    catch (ConnectorException)
                    {
                        // Connection loss does not end the loop: it waits 3000 ms while the core
                        // awaits a connection, otherwise it retries at once.
                        EventNotifier.Publish(new ConnectionRequiredEvent());

                        if (_core.CoreState == CoreState.AwaitingConnection)
                        {
                            await Task.Delay(ConnectionPollingInterval, cancellationToken);
                        }
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation ends polling by finishing. Finish throws InvalidOperationException
                // unless State is leveled, inclined or busy, and StartPostAdjustmentAsync logs
                // that exception.
                Logger.Error(ex);
                Finish();
            }
        }

        /// <summary>
        /// The light commands are stored in CurrentTask like the other running operations, and the
        /// same task is returned.
        /// </summary>
        public Task TurnOnLevelLight()
        {
            CurrentTask = Balance.SetInclinometerCommand(InclinometerCommand.LightOn, CancellationTokenSource.Token);
            return CurrentTask;
        }
        
        public Task TurnOffLevelLight()
        {
            CurrentTask = Balance.SetInclinometerCommand(InclinometerCommand.LightOff, CancellationTokenSource.Token);
            return CurrentTask;
        }

        /// <summary>
        /// Advances one step per call, based on State. Each step first sets an in-progress state,
        /// so the connection handler below can roll it back. States not listed do nothing.
        /// </summary>
        public async Task Proceed()
        {
            try
            {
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
                        // A Proceed call that arrives while a position read is in flight is
                        // ignored, so the user must call again once the read has finished.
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

                // Moves each in-progress state back to its waiting state, so the same step can be
                // retried with another Proceed call.
                switch (State)
                {
                    case LevelSensorAdjustmentState.PreAdjusting:
                        State = LevelSensorAdjustmentState.AwaitingStart;
                        break;

                    case LevelSensorAdjustmentState.ReadingInclinedInstrument:
                        State = LevelSensorAdjustmentState.AwaitingInclineInstrument;
                        break;

                    case LevelSensorAdjustmentState.ReadingLeveledInstrument:
                        State = LevelSensorAdjustmentState.AwaitingLevelInstrument;
                        break;

                }
            }
            catch (TimeoutException ex)
            {
                Logger.Error(ex);
                // A step timeout leaves the activity in InstrumentBusy, where the next Proceed
                // finishes it without a record.
                State = LevelSensorAdjustmentState.InstrumentBusy;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Sets the Reset flag before the await so a running polling loop stops. The flag is
        /// cleared only if the restart succeeds. State and the checklist are reset even after a
        /// connection failure.
        /// </summary>
        public async void Reset()
        {
            _asyncRequest = AsyncRequest.Reset;
            // Reset balance
            try
            {
                await Balance.SetInclinometerCommand(InclinometerCommand.Restart, CancellationTokenSource.Token);
                _asyncRequest = AsyncRequest.None;
            }
            catch (ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
            }
            State = LevelSensorAdjustmentState.AwaitingStart;
            InternalReset();
        }

        private void InternalReset()
        {
            // The checklist is built only while State still holds its default value. Later resets
            // only uncheck the options, which keeps the same objects and their PropertyChanged
            // subscriptions.
            if (State == default(LevelSensorAdjustmentState))
            {
                _items = new[]{new ChecklistItem("A)", "LevelSensorAdjustmentResult", "MoistureAnalyzer:LevelSensorAdjustmentResult", CreateOptions(), true)};
            }
            else
            {
                foreach (ChecklistItem checklistItem in Checklist)
                {
                    foreach (var checklistItemOption in checklistItem.Options)
                    {
                        checklistItemOption.IsChecked = false;
                    }
                }
            }
            // Goes through the Remark setter, so a change notification is raised only if a remark
            // was present.
            Remark = "";
            RaisePropertyChanged(nameof(Checklist));
        }

        /// <summary>
        /// Finish is allowed only from InstrumentBusy, InstrumentLeveled or InstrumentInclined. A
        /// record is written only when the state is not busy and something is checked. Setting
        /// Finished also ends the polling loop's condition.
        /// </summary>
        private void Finish()
        {
            if (State != LevelSensorAdjustmentState.InstrumentBusy && State != LevelSensorAdjustmentState.InstrumentLeveled
                && State != LevelSensorAdjustmentState.InstrumentInclined)
            {
                throw new InvalidOperationException();
            }
            if (State != LevelSensorAdjustmentState.InstrumentBusy && HasUnsavedData)
                CreateRecord();
            State = LevelSensorAdjustmentState.Finished;
            RaiseCompleted();
        }

        private void CreateRecord()
        {
            // A record is made of one part: a results title, the checklist table and the remarks,
            // between StartRecord, keyed by this type's full name, and FinishRecord.
            _recordService.StartRecord(GetType().FullName);
            var result = new FormattedResult();
            result.AppendTitle(new Title { Key = "Base:Results" });
            AppendChecklistTable(result);
            AppendRemarks(result);
            _recordService.AppendPart(result);
            _recordService.FinishRecord(null);
        }

        private void AppendChecklistTable(FormattedResult formattedResult)
        {
            foreach (ChecklistItem item in Checklist)
            {
                if (item.Options.Any())
                {
                    formattedResult.AppendParameter(new ChecklistParameter
                    {
                        Key = item.TextKey,
                        Value = item.Options.First(option => option.IsChecked).NameKey
                    });
                }
            }
        }

        private void AppendRemarks(FormattedResult formattedResult)
        {
            // The remark is added even when it is empty.
            formattedResult.AppendParameter(new ChecklistParameter { Key = "Base:RemarksTitle", Value = Remark });
        }
    }
}
