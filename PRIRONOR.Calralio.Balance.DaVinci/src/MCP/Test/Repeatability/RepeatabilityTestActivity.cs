/*
 * Runs a repeatability test on a balance with a twelve-position changer device. Activation checks
 * the connection, the display unit and the balance mode. Proceed then starts a background loop
 * that moves through positions 1 to 12, takes one stable weight at each position and repeats this
 * for SelectedNumberOfSeries series. RepeatabilityList holds one IRepeatabilityValue per series,
 * and StatisticList holds min, max, mean and standard deviation per position over all series so
 * far. The device controller's state event shows MotorRunning during a move and restores
 * StoredRepeatabilityState afterwards, and the loop relies on this to keep running. After the last
 * series, the deviations are compared with a model-dependent tolerance to set Pass or Fail, and
 * Finish writes the record and sends the changer to position 0.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.Test.Repeatability
{
    /// <summary>
    /// The UI observes the state, counter, message and list properties. Their setters raise
    /// PropertyChanged even when they are assigned from the worker thread.
    /// </summary>
    public class RepeatabilityTestActivity : ChecklistActivity
    {
        private readonly ICore _core;
        private readonly McpDeviceCtrl _mcpDeviceCtrl;
        private readonly IWeightProvider _weightProvider;
        private readonly IModularBalance _modularBalance;
        IRecordService _recordService;
        /// <summary>
        /// Start status is read in OnActivateAsync and end status in Finish; both are appended to
        /// the record. The start status stays null if reading it threw.
        /// </summary>
        private NamedRecordPart _balanceStartStatus;
        private NamedRecordPart _balanceEndStatus;
        /// <summary>
        /// The constructor assigns 10 again through the property setter, which also marks
        /// _dataChanged.
        /// </summary>
        private int _selectedNumberOfSeries = 10;
        /// <summary>
        /// Both constants are parsed as grams, in the finish step and in GetModelToleranceString.
        /// The first six characters of the model name decide which one applies.
        /// </summary>
        private const string ToleranceString105 = "0.000012";
        private const string ToleranceString106 = "0.000010";
        /// <summary>
        /// Set by the SelectedNumberOfSeries setter and by every series wrap in the worker loop.
        /// Nothing here clears it, so HasUnsavedData stays true once it is set.
        /// </summary>
        private bool _dataChanged;
        private readonly IBalanceModeManager _balanceModeManager;

        private string _toleranceString;
        private readonly ITestSpecificationProvider _testSpecificationProvider;
        private ITestSpecification _testSpecification;
        /// <summary>
        /// Calls CreateOptions on every read, so each access returns new option objects,
        /// independent of those held by the checklist item.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Tolerance text in DsmUnit for display and for the record. It stays unset until the last
        /// series completes.
        /// </summary>
        public string ToleranceString
        {
            get => _toleranceString;

            set
            {
                _toleranceString = value;
                RaisePropertyChanged(nameof(ToleranceString));
            }
        }

        public override string Name => DaVinciText.McpRepeatabilityTestTitle;

        /// <summary>
        /// Builds one Pass and one Fail option. SetResult checks an option by its RelatedResult, so
        /// only these two results can appear as checked.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    Name = Balance.Properties.Text.ChecklistResultPass,
                    RelatedResult = ExecutorResult.Pass
                },
                new ChecklistItemOption
                {
                    Name = Balance.Properties.Text.ChecklistResultFail,
                    RelatedResult = ExecutorResult.Fail
                }
            };
        }

        public override IEnumerable<IChecklistItem> Checklist => _items;
        /// <summary>
        /// Stays null until OnReset builds the array. SetResult enumerates it through Checklist.
        /// </summary>
        private ChecklistItem[] _items;

        /// <summary>
        /// Copied from the device controller when it reports Error, and cleared on Running and
        /// Ready.
        /// </summary>
        private string _deviceMessage;
        public string DeviceMessage
        {
            get => _deviceMessage;
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }

        /// <summary>
        /// Unit the balance display must show while weighing. It is taken from the test
        /// specification on activation, falls back to milligram, and is compared with the display
        /// unit before each reading.
        /// </summary>
        private Weighing.Unit _dsmUnit = Weighing.Unit.Milligram;
        public Weighing.Unit DsmUnit
        {
            get => _dsmUnit;
            set
            {
                _dsmUnit = value;
                RaisePropertyChanged(nameof(DsmUnit));
            }
        }
 
        /// <summary>
        /// Marks the data as changed on every assignment, even when the value stays the same.
        /// </summary>
        public int SelectedNumberOfSeries
        {
            get => _selectedNumberOfSeries;
            set
            {
                _selectedNumberOfSeries = value;
                _dataChanged = true;
                RaisePropertyChanged(nameof(SelectedNumberOfSeries));
            }
        }
        /// <summary>
        /// Changer position in the worker loop. Proceed sets it to 0 and each pass adds 1 before
        /// moving, so positions 1 to 12 are weighed. Its value minus 1 indexes both DecimalValues
        /// and StatisticList.
        /// </summary>
        int ActContainerPos = 1;

        /// <summary>
        /// Zero-based index of the series being weighed. The finish check compares it plus 1 with
        /// SelectedNumberOfSeries.
        /// </summary>
        private int _repeatabilityLoopCounter;
        public int RepeatabilityLoopCounter
        {
            get => _repeatabilityLoopCounter;
            set
            {
                _repeatabilityLoopCounter = value;
                RaisePropertyChanged(nameof(RepeatabilityLoopCounter));
            }
        }

        /// <summary>
        /// One entry per series. The last entry is the series being filled: after each reading it
        /// is removed and the same object is added again.
        /// </summary>
        public ObservableCollection<IRepeatabilityValue> RepeatabilityList = new ObservableCollection<IRepeatabilityValue>();
        /// <summary>
        /// Series being filled. It is replaced by a new object whenever the position wraps. Its
        /// Index is 1 for the first series (set in OnActivatedAsync) and counter + 2 afterwards.
        /// </summary>
        IRepeatabilityValue Data = new RepeatabilityValue();
        /// <summary>
        /// One entry per position. During the first series it fills with twelve NA placeholders,
        /// and each is replaced in place once a second series exists.
        /// </summary>
        public ObservableCollection<IStatistic> StatisticList = new ObservableCollection<IStatistic>();

        /// <summary>
        /// Phase to return to after a device move. OnMcpDeviceStateChanged saves RepeatabilityState
        /// here on Running and copies it back on Ready. Code that changes the phase therefore sets
        /// both properties, or Ready would bring the old phase back.
        /// </summary>
        RepeatabilityState _storedRepeatabilityState;
        public RepeatabilityState StoredRepeatabilityState
        {
            get => _storedRepeatabilityState;
            set
            {
                _storedRepeatabilityState = value;
                RaisePropertyChanged(nameof(StoredRepeatabilityState));
            }
        }
        RepeatabilityState _repeatabilityState;
        /// <summary>
        /// The worker loop only keeps going while this is RepeatabilityTestRunning. Error and
        /// RepeatabilityTestError both end it.
        /// </summary>
        public RepeatabilityState RepeatabilityState
        {
            get => _repeatabilityState;
            set
            {
                _repeatabilityState = value;
                RaisePropertyChanged(nameof(RepeatabilityState));
            }
        }

        public RepeatabilityTestActivity(
            IBalanceModeManager balanceModeManager,
            IRecordService recordService,
            ICore core,
            ITestSpecificationProvider testSpecificationProvider,
            McpDeviceCtrl mcpDeviceCtrl,
            IWeightProvider weightProvider,
            IModularBalance modularBalance)
            : base(ChecklistActivityState.Ready, recordService)
        {
            _core = core;
            _mcpDeviceCtrl = mcpDeviceCtrl;
            _weightProvider = weightProvider;
            _modularBalance = modularBalance;
            _balanceModeManager = balanceModeManager;
            // Assigning through the setter marks _dataChanged, so HasUnsavedData is already true
            // after construction.
            SelectedNumberOfSeries = 10;
            _recordService = recordService;
            _testSpecificationProvider = testSpecificationProvider;
            // The activity's CancellationTokenSource is handed to the device controller, and the
            // handler subscribed next maps device states onto RepeatabilityState. OnCancelAsync
            // undoes both; Finish also unsubscribes the handler.
            _mcpDeviceCtrl.McpDeviceCtrlCancellationTokenSource = CancellationTokenSource;
            _mcpDeviceCtrl.McpDeviceStateChanged += OnMcpDeviceStateChanged;
        }

        /// <summary>
        /// Completion needs two calls. Any call that does not find both ReadyToFinish and Done only
        /// switches to ReadyToFinish, and a later call in that condition raises completion.
        /// </summary>
        public void SetFinishState()
        {
            if (RepeatabilityState == RepeatabilityState.ReadyToFinish && State == ChecklistActivityState.Done)
            {
                RaiseCompleted();
            }
            else
            {
                RepeatabilityState = RepeatabilityState.ReadyToFinish;
                StoredRepeatabilityState = RepeatabilityState.ReadyToFinish;
            }
        }

        /// <summary>
        /// Error ends the activity, and MountOwnContainers opens the record and starts the
        /// measuring loop. Any other state only copies itself into StoredRepeatabilityState.
        /// </summary>
        public async Task Proceed()
        {

            switch (RepeatabilityState)
            {
                case RepeatabilityState.Error:
                    RaiseCompleted();
                    break;
                case RepeatabilityState.MountOwnContainers:
                    // The record opened here under the type's full name is closed in CreateRecord
                    // by FinishRecord.
                    _recordService.StartRecord(GetType().FullName);
                    RepeatabilityLoopCounter = 0;
                    // Set to 0 because the worker increments before moving, so the first reading
                    // is taken at position 1.
                    ActContainerPos = 0;
                    // RepeatabilityTestStarted is what the device handler saves and restores
                    // around the move to position 0. The loop condition needs
                    // RepeatabilityTestRunning, so that state is set before the worker starts.
                    RepeatabilityState = RepeatabilityState.RepeatabilityTestStarted;
                    await MoveToPosZero();
                    RepeatabilityState = RepeatabilityState.RepeatabilityTestRunning;
                    // Not awaited. The worker runs on the thread pool with a 200 ms pause between
                    // readings and stops when the token is cancelled or the state leaves
                    // RepeatabilityTestRunning.
                    BackgroundWorker(200, CancellationTokenSource.Token);
                    break;
            }
            StoredRepeatabilityState = RepeatabilityState;
        }
        /// <summary>
        /// Rebuilds the single checklist item with fresh options before the base reset. It is given
        /// the PerformTheRepeatabilityTest name, which SetResult looks for in Identifier.
        /// </summary>
        protected override void OnReset()
        {
           
            _items = new[]
            {
                new ChecklistItem(
                    "A",
                    nameof(DaVinciText.PerformTheRepeatabilityTest),
                    "DaVinci:" + nameof(DaVinciText.LiftingLeverTestResultIs),
                    CreateOptions(),
                    true)
            };

            base.OnReset();
        }

        /// <summary>
        /// Sends the changer to position 0. Like the other move helpers below, it catches any
        /// exception from the controller so the caller carries on.
        /// </summary>
        public async Task MoveToPosZero()
        {
            try
            {
                await _mcpDeviceCtrl.MoveToPos(0, false);
            }
            catch (Exception)
            {

            }
        }

        public async Task MoveToPosTwelve()
        {
            try
            {
                await _mcpDeviceCtrl.MoveToPos(12, false);
            }
            catch (Exception)
            {
            }
        }

        async Task MoveToPos(int pos)
        {
            try
            {
                await _mcpDeviceCtrl.MoveToPos(pos, false);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Passes position 0 with true as the second argument, where every other helper passes
        /// false.
        /// </summary>
        public async Task MoveToNextPos()
        {
            try
            {
                await _mcpDeviceCtrl.MoveToPos(0, true);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns the changer to position 0. Used on activation, cancel and finish.
        /// </summary>
        async Task CleanUpMcp()
        {
            try
            {
                await _mcpDeviceCtrl.MoveToPos(0, false);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Running saves the phase and shows MotorRunning, and Ready restores the saved phase.
        /// Error copies the device message, checks Fail and sets Error. Error also ends the worker
        /// loop and makes the next Proceed raise completion.
        /// </summary>
        void OnMcpDeviceStateChanged(object sender, EventArgs e)
        {
            switch (_mcpDeviceCtrl.McpDeviceCtrlState)
            {
                case McpDeviceCtrlState.Running:
                    DeviceMessage = "";
                    StoredRepeatabilityState = RepeatabilityState;
                    RepeatabilityState = RepeatabilityState.MotorRunning;
                    break;
                case McpDeviceCtrlState.Ready:
                    DeviceMessage = "";
                    RepeatabilityState = StoredRepeatabilityState;
                    break;
                case McpDeviceCtrlState.Error:
                    DeviceMessage = _mcpDeviceCtrl.DeviceMessage;
                    SetResult(ExecutorResult.Fail);
                    RepeatabilityState = RepeatabilityState.Error;
                    break;
            }
        }

        public override bool HasUnsavedData => _dataChanged;

        /// <summary>
        /// Unsubscribes first, so the device's Running and Ready states during the cleanup move
        /// cannot replace Error. The controller then gets a new CancellationTokenSource, so the
        /// move to position 0 is not tied to the activity's source.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            Result = ExecutorResult.Abort;
            RepeatabilityState = RepeatabilityState.Error;
            _mcpDeviceCtrl.McpDeviceStateChanged -= OnMcpDeviceStateChanged;
            _mcpDeviceCtrl.McpDeviceCtrlCancellationTokenSource = new CancellationTokenSource();
            await CleanUpMcp();
            await base.OnCancelAsync();
        }

        /// <summary>
        /// After base activation, picks DsmUnit, waits until the balance shows that unit, homes the
        /// changer and ensures flow-through mode. It then enters MountOwnContainers, where Proceed
        /// starts the test. Any exception becomes the Error phase.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
            try
            {
                // _testSpecification is null when loading it threw in OnActivateAsync; milligram
                // is used then.
                DsmUnit = _testSpecification?.Unit ?? Weighing.Unit.Milligram;
                bool balancePositionIsDsmPosition = await BalanceUnitIsDsmUnitAsync(cancellationToken);
                if (false == balancePositionIsDsmPosition)
                {
                    RepeatabilityState = RepeatabilityState.WrongUnitState;
                    StoredRepeatabilityState = RepeatabilityState.WrongUnitState;
                    await WaitForCorrectUnitAsync(cancellationToken);
                }
                State = State;
                await CleanUpMcp();
                State = ChecklistActivityState.Ready;

                // The callback sets UnexpectedBalanceMode when the manager reports Failed and
                // Viewer for any other state. Once the call returns, MountOwnContainers replaces
                // either one.
                await _balanceModeManager.EnsureModeAsync(
                    BalanceMode.FlowThrough,
                    state => RepeatabilityState = state == BalanceModeManagerState.Failed
                        ? RepeatabilityState.UnexpectedBalanceMode
                        : RepeatabilityState.Viewer,
                    cancellationToken
                );
                RepeatabilityState = RepeatabilityState.MountOwnContainers;
                StoredRepeatabilityState = RepeatabilityState.MountOwnContainers;
                State = State;
                // The first series gets index 1; later series get counter + 2 in the worker.
                Data.Index = 1;
            }
            catch (Exception)
            {
                RepeatabilityState = RepeatabilityState.Error;
            }

        }
        /// <summary>
        /// Throws ConnectionRequiredException when the core is not running. An unsupported DSM unit
        /// becomes an InvalidOperationException. It then loads the specification and the balance
        /// start status, leaving those fields unset if either call throws.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Running)
            {
                throw new ConnectionRequiredException();
            }

            try
            {
                // The returned specification is not kept. What this step uses is the
                // UnsupportedUnitException the call can throw.
                await _testSpecificationProvider.GetRepeatabilitySpecification(cancellationToken);
            }
            catch (UnsupportedUnitException unitException)
            {
                throw new InvalidOperationException(Balance.Properties.Text.UnitDefinedInDsmNotSupported, unitException);
            }
            try
            {
                var specification = await _testSpecificationProvider.GetSpecification(cancellationToken);
                _testSpecification = specification;
            }
            catch (Exception)
            {

            }

            try
            {
                var startStatus = await Balance.Record.RecordHelper.GetBalanceStatusAtStartAsync(_modularBalance, cancellationToken);
                _balanceStartStatus = startStatus;
            }
            catch (Exception)
            {
            }


            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Reads the end status and writes the record. It then detaches from the device and homes
        /// the changer before setting Done and raising completion, all with the activity's own
        /// token.
        /// </summary>
        public override async Task Finish()
        {
            _balanceEndStatus = await Balance.Record.RecordHelper.GetBalanceStatusAtEndAsync(_modularBalance, CancellationTokenSource.Token);
            CreateRecord();
            _mcpDeviceCtrl.McpDeviceStateChanged -= OnMcpDeviceStateChanged;
            await CleanUpMcp();
            State = ChecklistActivityState.Done;
            RaiseCompleted();
        }

        /// <summary>
        /// Sets Result and checks the option whose RelatedResult matches on the
        /// PerformTheRepeatabilityTest item. It never clears IsChecked on other options.
        /// </summary>
        void SetResult(ExecutorResult result)
        {
            Result = result;
            foreach (IChecklistItem item in Checklist)
            {
                if (item.Identifier == nameof(DaVinciText.PerformTheRepeatabilityTest))
                {
                    foreach (IChecklistItemOption option in item.Options)
                    {
                        if (option.RelatedResult == result)
                        {
                            option.IsChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Polls the display unit every 500 ms until it equals DsmUnit. The loop condition reads
        /// the activity's own source, while the passed token makes the delay throw if it is
        /// cancelled.
        /// </summary>
        async Task WaitForCorrectUnitAsync(CancellationToken cancellationToken)
        {
            while(false == CancellationTokenSource.Token.IsCancellationRequested && await _modularBalance.GetDisplayUnitAsync(cancellationToken) != DsmUnit)
            {
                await Task.Delay(500, cancellationToken);
            }
        }

        /// <summary>
        /// Switches on the first six characters of the model name. The first case string returns
        /// ToleranceString105, and every other name returns ToleranceString106, including a null
        /// model name, where ?. yields null and falls to default.
        /// </summary>
        private string GetModelToleranceString()
        {
            switch (_core.Connection.DeviceIdentification.ModelName?.Substring(0, 6))
            {
                case "XPR105":
                    return ToleranceString105;
                default:
                    return ToleranceString106;
            }
        }

        async Task<bool> BalanceUnitIsDsmUnitAsync(CancellationToken cancellationToken)
        {
            return (await _modularBalance.GetDisplayUnitAsync(cancellationToken) == DsmUnit);
        }

        /// <summary>
        /// Captures the caller's SynchronizationContext before Task.Run. Every change to the
        /// observable lists is sent back through it. Send blocks the worker until the context has
        /// run the change.
        /// </summary>
        void BackgroundWorker(int milliseconds, CancellationToken token)
        {
            var uiContext = SynchronizationContext.Current;
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested
                       && RepeatabilityState == RepeatabilityState.RepeatabilityTestRunning)
                {

                    try
                    {
                        ActContainerPos += 1;

                        // 13 + 1 > 13 holds but 12 + 1 > 13 does not. So the wrap happens on the
                        // pass after position 12, and that same pass goes on to weigh position 1
                        // of the new series.
                        if (ActContainerPos + 1 > 13)
                        {
                            ActContainerPos = 1;
                            Data = new RepeatabilityValue();
                            Data.Index = RepeatabilityLoopCounter + 2;
                            _dataChanged = true;
                            // Example with 10 series: after series k completes the counter is k -
                            // 1. Series 2 to 10 are added here, and after series 10 (9 + 1 < 10 is
                            // false) the test finishes. Exactly 10 series are then listed, and the
                            // object just created is not added.
                            if (RepeatabilityLoopCounter + 1 < SelectedNumberOfSeries)
                            {
                                // Added now, then removed and added again after its first reading
                                // below, so it stays the last entry.
                                uiContext.Send(x => RepeatabilityList.Add(Data), null);
                                RepeatabilityLoopCounter++;
                            }
                            else
                            {
                                await MoveToPosZero();

                                string toleranceString;
                                // ReSharper disable once SwitchStatementMissingSomeCases
                                switch (_core.Connection.DeviceIdentification.ModelName?.Substring(0,6))
                                {
                                    case "XPR105":
                                        toleranceString = ToleranceString105;
                                        break;
                                    case "XPR106":
                                        toleranceString = ToleranceString106;
                                        break;
                                    default:
                                        toleranceString = ToleranceString106;
                                        break;
                                }
                                // The tolerance constants are in grams and are converted to
                                // the display unit only for showing and recording.
                                ToleranceString = Weighing.Weight.FromString(toleranceString, Weighing.Unit.Gram).ToString(DsmUnit, true, true);
                                RepeatabilityState = RepeatabilityState.RepeatabilityTestFinished;
                                StoredRepeatabilityState = RepeatabilityState.RepeatabilityTestFinished;
                                // Any position whose deviation exceeds the tolerance fails the
                                // test. Pass is set only while Result is still Undefined, so an
                                // earlier Fail is kept.
                                foreach (IStatistic statistic in StatisticList)
                                {
                                    if (statistic.IsStdOutOfRange && Result != ExecutorResult.Fail)
                                    {
                                        SetResult(ExecutorResult.Fail);
                                    }
                                }

                                if (Result == ExecutorResult.Undefined)
                                {
                                    SetResult(ExecutorResult.Pass);
                                }
                                // Skips the delay; the loop condition then sees
                                // RepeatabilityTestFinished and ends the worker.
                                continue;
                            }
                        }

                        // Count is 0 only before the first reading of the first series, so the
                        // balance is zeroed once per test, before position 1 is weighed.
                        if (RepeatabilityList.Count == 0)
                        {
                            await _modularBalance.SetBalanceToZeroAsync(CancellationTokenSource.Token);
                        }
                        await MoveToPos(ActContainerPos);
                        // Checked after each move and before the reading. Both state properties
                        // are set, so the device handler's Ready case keeps the phase shown here.
                        if (false == await BalanceUnitIsDsmUnitAsync(CancellationTokenSource.Token))
                        {
                            RepeatabilityState = RepeatabilityState.WrongUnitState;
                            StoredRepeatabilityState = RepeatabilityState;
                            uiContext.Send(x => RaisePropertyChanged(nameof(StoredRepeatabilityState)), null);
                            await WaitForCorrectUnitAsync(CancellationTokenSource.Token);
                            RepeatabilityState = RepeatabilityState.RepeatabilityTestRunning;
                            StoredRepeatabilityState = RepeatabilityState;
                            uiContext.Send(x => RaisePropertyChanged(nameof(StoredRepeatabilityState)), null);
                        }
                        IWeightSample val = await _weightProvider.GetStableWeight(CancellationTokenSource.Token);

                        // Mean and standard deviation texts get one more decimal than the reading.
                        // For example, 3 original decimals give the format F4.
                        int localDecimal = val.Reading.OriginalDecimals;
                        // Each reading is stored twice in the current series: as invariant text
                        // with the unit abbreviation for the record, and as a decimal for the
                        // statistics. Both lists are indexed by position minus 1.
                        uiContext.Send(x => Data.StringValues.Add(val.Reading.OriginalValue.ToString(CultureInfo.InvariantCulture) + " " + Weighing.UnitMethods.LocaleInvariantAbbreviation(val.DisplayUnit)), null);
                        uiContext.Send(x => Data.DecimalValues.Add(val.Reading.OriginalValue), null);
                        // Removing and re-adding the current series keeps it as the last entry
                        // while its readings grow.
                        if (RepeatabilityList.Count > 0)
                        {
                            uiContext.Send(x => RepeatabilityList.RemoveAt(RepeatabilityList.Count - 1), null);
                        }
                        
                        uiContext.Send(x => RepeatabilityList.Add(Data), null);

                        // A single series has nothing to compare, so each position of the first
                        // series appends an NA placeholder. After that series StatisticList holds
                        // twelve entries in position order.
                        if (RepeatabilityList.Count == 1)
                        {
                            var statistic = new Statistic
                            {
                                Average = Balance.Properties.Text.NA,
                                MaxValue = Balance.Properties.Text.NA,
                                MinValue = Balance.Properties.Text.NA,
                                StandardDeviation = Balance.Properties.Text.NA
                            };
                            uiContext.Send(x => StatisticList.Add(statistic), null);
                        }

                        // From the second series on, this position's statistic uses the value at
                        // index ActContainerPos - 1 of every series, including the reading just
                        // taken. Example: at position 3 of series 2, the two values at index 2 are
                        // used and StatisticList[2] is replaced.
                        if (RepeatabilityList.Count > 1)
                        {
                            List<Weighing.Weight> weightList = new List<Weighing.Weight>();
                            foreach (IRepeatabilityValue singleValue in RepeatabilityList)
                            {
                                weightList.Add(new Weighing.Weight(singleValue.DecimalValues[ActContainerPos - 1]));
                            }
                            string unitString = " " + Weighing.UnitMethods.LocaleInvariantAbbreviation(val.DisplayUnit);
                            decimal stdGram = weightList.StandardDeviation().Gram;
                            // The deviation number is joined with the display unit's abbreviation,
                            // parsed again, and its Gram value compared with the model tolerance
                            // parsed as a decimal. For example, 0.015 with a milligram display is
                            // parsed from "0.015 mg".
                            var statistic = new Statistic
                            {
                                Average = Math.Round(weightList.Average().Gram, localDecimal+1).ToString("F" + (localDecimal+1).ToString(), CultureInfo.InvariantCulture) + unitString,
                                MaxValue = weightList.Max().Gram.ToString(CultureInfo.InvariantCulture) + unitString,
                                MinValue = weightList.Min().Gram.ToString(CultureInfo.InvariantCulture) + unitString,
                                StandardDeviation = stdGram.ToString("F" + (localDecimal + 1).ToString(), CultureInfo.InvariantCulture) + unitString,
                                IsStdOutOfRange = Weighing.Weight.FromString(stdGram.ToString(CultureInfo.InvariantCulture) + unitString).Gram > decimal.Parse(GetModelToleranceString(), CultureInfo.InvariantCulture)
                            };
                            // Remove and insert at the same index replace the entry in place,
                            // keeping one statistic per position.
                            uiContext.Send(x => StatisticList.RemoveAt(ActContainerPos - 1), null);
                            uiContext.Send(x => StatisticList.Insert(ActContainerPos - 1, statistic), null);
                            uiContext.Send(x => RaisePropertyChanged(nameof(StatisticList)), null);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception in a pass checks Fail and sets RepeatabilityTestError,
                        // which ends the loop when the condition is next checked after the delay.
                        SetResult(ExecutorResult.Fail);
                        RepeatabilityState = RepeatabilityState.RepeatabilityTestError;
                    }

                    // Outside the try, so cancelling the token makes this delay throw and ends the
                    // worker task.
                    await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), token);
                }

            }, token);
        }

        /// <summary>
        /// Builds the record in order: conversion dictionary, start and end status, then one
        /// formatted part with the settings, a measurement table with one row per series and twelve
        /// channel columns, a results table with one row per position, and the test result. Remarks
        /// follow that part. FinishRecord runs even if building throws.
        /// </summary>
        protected override void CreateRecord()
        {
            try
            {
                _recordService.AddConversionDictionary(Balance.Record.RecordHelper.ConversionDictionary);
                _recordService.AppendPart(_balanceStartStatus);
                _recordService.AppendPart(_balanceEndStatus);
                FormattedResult results = new FormattedResult();
                results.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });
                results.AppendParameter(new Parameter
                {
                    Key = "DaVinci:NumberOfSeriesToPerform",
                    Value = SelectedNumberOfSeries.ToString()
                });
                results.AppendParameter(new Parameter
                {
                    Key = "Balance:Tolerance",
                    Value = ToleranceString
                });
                results.AppendTitle(new Title { Key = "Balance:Measurements" });
                results.AppendTableHeader(new TableHeader
                {
                    Keys = new[]
                    {
                        "DaVinci:Channel1",
                        "DaVinci:Channel2",
                        "DaVinci:Channel3",
                        "DaVinci:Channel4",
                        "DaVinci:Channel5",
                        "DaVinci:Channel6",
                        "DaVinci:Channel7",
                        "DaVinci:Channel8",
                        "DaVinci:Channel9",
                        "DaVinci:Channel10",
                        "DaVinci:Channel11",
                        "DaVinci:Channel12"
                    }
                });
                // A series with fewer than twelve readings makes the indexing throw. This catch
                // then drops that row and all later series rows, while the results sections are
                // still written.
                try
                {
                    foreach (var elem in RepeatabilityList)
                    {
                        results.AppendTableRow(new TableRow
                        {
                            
                            Values = new[]
                            {
                                elem.StringValues[0],
                                elem.StringValues[1],
                                elem.StringValues[2],
                                elem.StringValues[3],
                                elem.StringValues[4],
                                elem.StringValues[5],
                                elem.StringValues[6],
                                elem.StringValues[7],
                                elem.StringValues[8],
                                elem.StringValues[9],
                                elem.StringValues[10],
                                elem.StringValues[11],
                            }
                        });
                    }
                }
                catch (Exception)
                {

                    
                }
             
                results.AppendTitle(new Title { Key = "Balance:Results" });
                results.AppendTableHeader(new TableHeader
                {
                    Keys = new[]
                    {
                        "DaVinci:Channel",
                        "Balance:Min",
                        "Balance:Max",
                        "Balance:Mean",
                        "DaVinci:StdDeviation"
                    }
                });
                // Rows are numbered from 1 in list order, which matches the position because
                // StatisticList is kept in position order.
                int i = 0;
                foreach (IStatistic statistic in StatisticList)
                {
                    i += 1;
                    results.AppendTableRow(new TableRow
                    {
                        Values = new[]
                        {
                            i.ToString(),
                            statistic.MinValue,
                            statistic.MaxValue,
                            statistic.Average,
                            statistic.StandardDeviation,
                            }
                    });
                }
                results.AppendTitle(new Title { Key = "Balance:TestResult" });

                // Only Pass is written as passed; Fail, Abort and Undefined all give the failed
                // text.
                results.AppendParameter(
                    new Parameter
                    {
                        Key = "Balance:TestResult",
                        Value = Result == ExecutorResult.Pass
                            ? Balance.Properties.Text.TestResultPassed
                            : Balance.Properties.Text.TestResultFailed
                    });
                _recordService.AppendPart(results);
                AppendRemarks(results);
            }
            catch
            {
            }
            _recordService.FinishRecord();
        }




    }
}
