/*
 * Runs a sensitivity test on a connected balance as a polled state machine: the operator confirms
 * settings, the pan is weighed empty and then with a reference weight, and the result is written
 * to a record and, when a customer report handler was supplied, to a customer report section. The
 * public methods ConfirmSettings, TakeWeight, Undo, Finish, Repeat and Reset mostly just store a
 * request in AsyncRequest. RunAsync calls RunStateMachine every 200 ms, and each call consumes
 * that request and moves State according to the current weight sample. OnInitializeAsync is
 * expected to run before RunAsync, because it loads the specification, resets settings and result,
 * and hooks the result's change events. One SensitivityTestBaseResult instance holds the weighings
 * and is shared by the state machine, the pass-through properties and both report builders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Record;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Localization;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test
{
    /// <summary>
    /// Pending issues are exposed through IPendingIssueProvider by delegating to the
    /// PendingIssueProvider instance this class owns.
    /// </summary>
    public class SensitivityTestBaseActivity : StartableActivity, IPendingIssueProvider
    {

        /// <summary>
        /// Backing field for Settings. It stays null until Settings is first read, and derived
        /// classes may assign their own settings object here instead.
        /// </summary>
        protected SensitivityTestBaseSettings BaseSettings;

        #region Private fields

        /// <summary>
        /// Starts in AwaitingSettingsConfirmation. RunAsync, OnDeactivate and
        /// ConfirmSettings(false) all return the activity to this state.
        /// </summary>
        private SensitivityState _state = SensitivityState.AwaitingSettingsConfirmation;
        /// <summary>
        /// Readonly, so it is reset in place between runs rather than replaced, and the
        /// PropertyChanged subscription made in OnInitializeAsync keeps pointing at it.
        /// </summary>
        private readonly SensitivityTestBaseResult _testResult = new SensitivityTestBaseResult();
        private ErrorState _errorState = ErrorState.NoError;

        /// <summary>
        /// Cleared on initialize, in ResetInternal and on Repeat; backs Issues, HasWarnings and
        /// HasErrors.
        /// </summary>
        protected readonly PendingIssueProvider PendingIssueProvider = new PendingIssueProvider();

        #endregion

        #region Protected properties

        protected readonly IRecordService RecordService;
        protected readonly IBalance Balance;
        protected readonly IBalanceModeManager BalanceModeManager;
        protected readonly ICore Core;
        protected readonly IWeightProvider WeightProvider;
        protected readonly ITestSpecificationProvider TestSpecificationProvider;
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        #endregion
        
        #region Protected fields

        /// <summary>
        /// Mailbox between the caller-facing methods and the run loop, marked volatile because it
        /// is written by those methods and read by RunAsync and RunStateMachine. It holds only one
        /// value, so a second request posted before the next tick overwrites the first.
        /// </summary>
        protected volatile AsyncRequest AsyncRequest = AsyncRequest.None;
        /// <summary>
        /// Captured at the start of RunAsync and appended to every record CreateRecord writes
        /// during that run, including the one written by Repeat.
        /// </summary>
        protected NamedRecordPart BalanceStartStatus;
        protected NamedRecordPart AdjustmentStartStatus;
        /// <summary>
        /// True only when the constructor taking a customer report handler was used; CreateRecord
        /// checks it before writing the customer report entry.
        /// </summary>
        private readonly bool _needsCustomerReportEntry;

        #endregion
        
        #region Public fields
        
        public override string Name => Text.ExternalSensitivityTestTitle; 

        /// <summary>
        /// Lazily creates default settings on first access; derived classes may override this to
        /// return a more specific settings type.
        /// </summary>
        public virtual SensitivityTestBaseSettings Settings => BaseSettings ?? (BaseSettings = new SensitivityTestBaseSettings());

        /// <summary>
        /// Raises PropertyChanged only on a real change. Besides this class and derived classes,
        /// the progress callback in SwitchBalanceMode also writes it.
        /// </summary>
        public SensitivityState State
        {
            get => _state;
            protected set
            {
                if (value == _state)
                {
                    return;
                }
                _state = value;
                RaisePropertyChanged();
            }
        }

        public virtual SensitivityTestBaseResult SensitivityTestResult => _testResult;

        public Weight EmptyPanWeighing => SensitivityTestResult.EmptyPanWeighing;
        public Weight TestWeightWeighing => SensitivityTestResult.TestWeightWeighing;

        /// <summary>
        /// Parameter key used for the reference weight in the record; derived tests can override it
        /// to label that row differently.
        /// </summary>
        protected virtual string TestWeightKeyForRecord => "Balance:TestWeightNominalCmv";

        /// <summary>
        /// Null unless both weighings exist; otherwise it is the test weight reading minus the
        /// empty pan reading, e.g. 200.003 g − 0.001 g = 200.002 g.
        /// </summary>
        public virtual Weight Difference => _testResult.TestWeightWeighing != null && _testResult?.EmptyPanWeighing != null
            ? _testResult.TestWeightWeighing - _testResult.EmptyPanWeighing
            : null;

        public virtual Weight Deviation => SensitivityTestResult.Deviation ?? null;

        /// <summary>
        /// Taken from the test weight measurement, so it is null until a measurement exists;
        /// CreateRecord then prints Text.NA in its place.
        /// </summary>
        public virtual DateTime? Timestamp =>
            SensitivityTestResult.TestWeightMeasurement?.Timestamp ?? null;

       public TestResult TestResult => SensitivityTestResult.TestResult;
        public virtual Weight TestWeight => Settings.ReferenceWeight;

        /// <summary>
        /// RunStateMachine recomputes this from the current sample on most ticks, and RunAsync sets
        /// InstrumentBusy when a run fails with something other than cancellation.
        /// </summary>
        public ErrorState ErrorState
        {
            get => _errorState;
            set
            {
                if (value == _errorState)
                {
                    return;
                }
                _errorState = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Fraction of the nominal test weight passed as the window to IsInRange. For a 200 g test
        /// weight, new Weight(200 × 0.4) gives 80 g, used both for the check around Weight.Zero and
        /// for the check around TestWeight.
        /// </summary>
        private const decimal TargetWeightTolerance = 0.4m;

        /// <summary>
        /// Every WeightClass enum value, computed once per instance.
        /// </summary>
        public IEnumerable<WeightClass> WeightClasses { get; } = (WeightClass[])Enum.GetValues(typeof(WeightClass));

        #endregion

        /// <summary>
        /// Variant without customer reporting, so CreateRecord writes only the record.
        /// </summary>
        public SensitivityTestBaseActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }
            if (balanceModeManager == null)
            {
                throw new ArgumentNullException(nameof(balanceModeManager));
            }
            if (weightProvider == null)
            {
                throw new ArgumentNullException(nameof(weightProvider));
            }
            if (testSpecificationProvider == null)
            {
                throw new ArgumentNullException(nameof(testSpecificationProvider));
            }    
            if (recordService is null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }
            _needsCustomerReportEntry = false;
            Balance = balance;
            BalanceModeManager = balanceModeManager;
            Core = core;
            WeightProvider = weightProvider;
            TestSpecificationProvider = testSpecificationProvider;
            RecordService = recordService;
        }

        /// <summary>
        /// Same checks as the other constructor, plus a required customer report handler, which
        /// switches on the customer report entry written after each record.
        /// </summary>
        public SensitivityTestBaseActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, ICustomerReportFileHandler customerReportFileHandler)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }
            if (balanceModeManager == null)
            {
                throw new ArgumentNullException(nameof(balanceModeManager));
            }
            if (weightProvider == null)
            {
                throw new ArgumentNullException(nameof(weightProvider));
            }
            if (testSpecificationProvider == null)
            {
                throw new ArgumentNullException(nameof(testSpecificationProvider));
            }
            if (recordService is null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }
            if (customerReportFileHandler is null)
            {
                throw new ArgumentNullException(nameof(customerReportFileHandler));
            }

            _needsCustomerReportEntry = true;
            Balance = balance;
            BalanceModeManager = balanceModeManager;
            Core = core;
            WeightProvider = weightProvider;
            TestSpecificationProvider = testSpecificationProvider;
            RecordService = recordService;
            _customerReportFileHandler = customerReportFileHandler;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // all abstract base classes that nominally inherit from StartableActivity expect
            // the instrument connection to be open, hence we check for it here

            if (Core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            // Drops any request left over from a previous run, so the loop in RunAsync neither
            // exits at once on a stale Reset or Repeat nor acts on another stale request.
            AsyncRequest = AsyncRequest.None;

            PendingIssueProvider.ClearIssues();

            try
            {
                // Runs before OnInitializeReset, so ResetToDefaults and the result reset already
                // see the specification stored on Settings.
                await OnInitializeSpecificationAsync(cancellationToken);
            }
            catch (Weighing.UnsupportedUnitException ex)
            {
                // The unit error is rethrown with a localized message, and the original exception
                // is kept as the inner exception.
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, ex);
            }

            OnInitializeReset();

            // property change events of the result are passed through to the weight sample results
            _testResult.PropertyChanged += _testResult_PropertyChanged;

            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Stores the sensitivity specification on Settings; derived tests can override this to
        /// load a different specification.
        /// </summary>
        protected virtual async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            var settings = Settings;
            settings.Specification = await TestSpecificationProvider.GetSensitivitySpecification(cancellationToken);
        }

        /// <summary>
        /// Hook for derived classes to extend or replace the reset done during initialization.
        /// </summary>
        protected virtual void OnInitializeReset()
        {
            ResetInternal();
        }

        /// <summary>
        /// Leaving the activity only drops back to awaiting settings; the result and settings are
        /// kept.
        /// </summary>
        protected override void OnDeactivate()
        {
            State = SensitivityState.AwaitingSettingsConfirmation;
        }

        /// <summary>
        /// Re-raises the two weighing changes under the activity's own pass-through property names,
        /// so bindings to EmptyPanWeighing and TestWeightWeighing update.
        /// </summary>
        protected virtual void _testResult_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SensitivityTestBaseResult.EmptyPanWeighing):
                    RaisePropertyChanged(nameof(EmptyPanWeighing));
                    break;
                case nameof(SensitivityTestBaseResult.TestWeightWeighing):
                    RaisePropertyChanged(nameof(TestWeightWeighing));
                    break;
            }
        }

        public override bool HasUnsavedData
        {
            get
            {
                // Before settings are confirmed there is nothing to lose, even if settings were
                // edited.
                if (State == SensitivityState.AwaitingSettingsConfirmation)
                {
                    return false;
                }

                // Because && binds tighter than ||, this is true when settings were modified, or
                // when a measurement exists and holds either weighing.
                if (Settings.HasModifications || _testResult.TestWeightMeasurement != null &&
                    (_testResult.TestWeightMeasurement?.EmptyPanWeighing != null ||
                     _testResult.TestWeightMeasurement?.TestWeightWeighing != null))
                {
                    return true;
                }
                return false;
            }
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // Marks the run as started. RunStateMachine waits in this state until ConfirmSettings
            // posts its request.
            State = SensitivityState.SettingsConfirmed;

            try
            {
                // Start statuses are read once per run and reused by every CreateRecord call in
                // that run.
                BalanceStartStatus = await RecordHelper.GetBalanceStatusAtStartAsync(Balance, cancellationToken);
                AdjustmentStartStatus = await RecordHelper.GetAdjustmentStatusAtStartAsync(Balance, cancellationToken);

                // AsyncRequest is checked here before RunStateMachine clears it, so a Reset or
                // Repeat posted between ticks stops the loop instead of being consumed as an
                // ordinary request.
                while (State != SensitivityState.Finished &&
                    AsyncRequest != AsyncRequest.Reset &&
                    AsyncRequest != AsyncRequest.Repeat)
                {
                    await RunStateMachine(cancellationToken);
             
                    // Polling interval; cancellation during the delay throws and lands in the
                    // catch block below.
                    await Task.Delay(200, cancellationToken);
                }

                if (State == SensitivityState.Finished)
                {
                    // A finished run stays in Finished and signals completion; nothing is reset
                    // here.
                    RaiseCompleted();
                    return;
                }
                else if (AsyncRequest == AsyncRequest.Reset)
                {
                    // Reset discards everything, including settings, which go back to their
                    // defaults.
                    ResetInternal();
                }
                else if (AsyncRequest == AsyncRequest.Repeat)
                {
                    // Repeat first saves the record for the result just measured. It then clears
                    // the result using the current tolerance but keeps the settings, so the next
                    // run starts with them.
                    await CreateRecord(cancellationToken);

                    Result = ExecutorResult.None;
                    ErrorState = ErrorState.NoError;

                    PendingIssueProvider.ClearIssues();

                    _testResult.Reset(Settings.Tolerance);
                }

                // After Reset or Repeat the activity waits for settings confirmation again, and
                // RunAsync returns.
                State = SensitivityState.AwaitingSettingsConfirmation;
            }
            catch (Exception ex)
            {
                // Any failure resets settings and result and returns to awaiting settings before
                // the exception is rethrown.
                Result = ExecutorResult.Error;
                ResetInternal();
                State = SensitivityState.AwaitingSettingsConfirmation;

                // Cancellation is not reported as a busy instrument; all other exceptions set
                // InstrumentBusy.
                if (!(ex is OperationCanceledException))
                {
                    ErrorState = ErrorState.InstrumentBusy;
                }
                throw;
            }
        }
        /// <summary>
        /// Weight source hook; derived tests can supply samples from elsewhere.
        /// </summary>
        protected virtual async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            return await WeightProvider.GetCurrentWeight(cancellationToken);
        }
        protected virtual async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // Reads and clears the request in one step, so each request is seen by exactly one
            // tick. A request that doesn't match the current state, such as TakeWeight arriving
            // after the state changed, is dropped.
            var asyncRequest = AsyncRequest;
            AsyncRequest = AsyncRequest.None;

            // Undo acts only when a measurement exists. It removes the last sample, and if the
            // pending measurement is left without an empty pan weighing it removes one more, then
            // waits for the load again.
            if (asyncRequest == AsyncRequest.Undo && _testResult.TestWeightMeasurement != null)
            {
                _testResult.UndoAddWeightSample();
                if (_testResult.PendingMeasurement.EmptyPanWeighing == null)
                {
                    _testResult.UndoAddWeightSample();
                }
                State = SensitivityState.AwaitingLoad;
            }

            var currentWeightSample = await GetCurrentWeight(cancellationToken);

            bool isInZeroRange = false;
            bool isInLoadRange = false;
            // Validity checks are skipped in ReadyToFinish and SettingsConfirmed, so in those
            // states ErrorState keeps its previous value and both range flags stay false.
            if (State != SensitivityState.ReadyToFinish && State != SensitivityState.SettingsConfirmed)
            {
                // A sample reporting Unit.None is accepted; only a different, explicit unit counts
                // as wrong.
                if (currentWeightSample.DisplayUnit != Unit.None && currentWeightSample.DisplayUnit != Settings.MeasurementUnit)
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                }
                else if ((currentWeightSample.Reading == null || currentWeightSample.LoadRange != LoadRange.Normal) && State
                    != SensitivityState.SwitchingMode)
                {
                    // A missing reading or a load range other than Normal is treated as no valid
                    // weight, except while the balance is switching mode.
                    ErrorState = ErrorState.NoValidWeight;
                }
                else
                {
                    ErrorState = ErrorState.NoError;

                    if (currentWeightSample.Reading != null)
                    {
                        // Both flags are computed with the same window of 40 % of the test weight,
                        // e.g. 80 g around 0 g and around 200 g for a 200 g weight.
                        isInZeroRange = currentWeightSample.Reading.IsInRange(Weight.Zero, new Weight(TestWeight.Gram * TargetWeightTolerance));
                        isInLoadRange = currentWeightSample.Reading.IsInRange(TestWeight, new Weight(TestWeight.Gram * TargetWeightTolerance));
                    }
                }
            }

            switch (State)
            {
                case SensitivityState.SettingsConfirmed:
                    // Only an explicit ConfirmSettings request leaves this state. The result is
                    // reset with the confirmed tolerance before the balance is put into user mode.
                    if (asyncRequest == AsyncRequest.ConfirmSettings)
                    {
                        _testResult.Reset(Settings.Tolerance);

                        // False means the mode switch was cancelled; State then stays wherever the
                        // callback left it, and because the request is already consumed, a new
                        // ConfirmSettings is needed.
                        if (await SwitchBalanceMode(cancellationToken))
                        {
                            if (isInZeroRange)
                            {
                                State = SensitivityState.AwaitingEmptyStability;
                            }
                            else
                            {
                                State = SensitivityState.AwaitingUnload;
                            }
                        }
                    }
                    break;

                case SensitivityState.AwaitingLoad:
                    // Entering the load window only arms the takeover; the weight is not recorded
                    // until TakeWeight is requested.
                    if (isInLoadRange)
                    {
                        State = SensitivityState.AwaitingWeightTakeoverRequest;
                    }
                    break;
                case SensitivityState.AwaitingWeightTakeoverRequest:
                    if (!isInLoadRange)
                    {
                        State = SensitivityState.AwaitingLoad;
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        // An unstable reading defers the takeover, and AwaitingLoadStability then
                        // records the weight automatically once the sample is stable.
                        if (!currentWeightSample.IsStable)
                        {
                            State = SensitivityState.AwaitingLoadStability;
                        }
                        else
                        {
                            // Completes the pending measurement and empties the pending slot, so
                            // exactly one measurement ends up in the result.
                            _testResult.PendingMeasurement.SetTestWeightWeighing(currentWeightSample);
                            _testResult.PendingMeasurement = null;
                            State = SensitivityState.ReadyToFinish;

                            if (State != SensitivityState.ReadyToFinish)
                            {
                                _testResult.SetNewMeasurement(TestWeight, currentWeightSample.Reading.Decimals);
                            }
                        }
                    }
                    break;
                case SensitivityState.AwaitingLoadStability:
                    if (!isInLoadRange)
                    {
                        State = SensitivityState.AwaitingLoad;
                    }
                    else if (currentWeightSample.IsStable)
                    {
                        // Automatic takeover once the load is stable; it fills the same fields as
                        // the manual path above.
                        _testResult.PendingMeasurement.SetTestWeightWeighing(currentWeightSample);
                        _testResult.PendingMeasurement = null;
                        State = SensitivityState.ReadyToFinish;

                        if (State != SensitivityState.ReadyToFinish)
                        {
                            _testResult.SetNewMeasurement(TestWeight, currentWeightSample.Reading.Decimals);
                        }
                    }
                    break;

                case SensitivityState.AwaitingUnload:
                    // Once the pan is back in the zero window, the empty weighing is taken
                    // automatically when stable.
                    if (isInZeroRange)
                    {
                        State = SensitivityState.AwaitingEmptyStability;
                    }
                    break;
                case SensitivityState.AwaitingEmptyTakeoverRequest:
                    // Moving out of the zero window sends the operator back to unloading.
                    if (!isInZeroRange)
                    {
                        State = SensitivityState.AwaitingUnload;
                    }
                    else if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        if (currentWeightSample.IsStable)
                        {
                            _testResult.PendingMeasurement.SetEmptyPanWeighing(currentWeightSample);
                            State = SensitivityState.AwaitingLoad;
                        }
                        else
                        {
                            State = SensitivityState.AwaitingEmptyStability;
                        }
                    }
                    break;
                case SensitivityState.AwaitingEmptyStability:
                    if (!isInZeroRange)
                    {
                        State = SensitivityState.AwaitingUnload;
                    }
                    else if (currentWeightSample.IsStable)
                    {
                        // The first stable empty reading creates the pending measurement, using
                        // the reference weight and the reading's number of decimals.
                        if (_testResult.PendingMeasurement == null)
                        {
                            _testResult.SetNewMeasurement(TestWeight, currentWeightSample.Reading.Decimals);
                        }
                        _testResult.PendingMeasurement?.SetEmptyPanWeighing(currentWeightSample);
                        State = SensitivityState.AwaitingLoad;
                    }
                    break;

                case SensitivityState.ReadyToFinish:
                    // Finish writes the record before entering Finished, so a failure while
                    // recording leaves the state unfinished and is handled by the catch in
                    // RunAsync.
                    if (asyncRequest == AsyncRequest.Finish)
                    {
                        await CreateRecord(cancellationToken);
                        State = SensitivityState.Finished;
                        // Any test result other than Passed is reported as Failed.
                        Result = _testResult.TestResult == TestResult.Passed
                                                ? ExecutorResult.Passed
                                                : ExecutorResult.Failed;
                    }
                    break;

                // These states are not handled by this base class.
                case SensitivityState.AwaitingWeightTakeoverRequestTimed:
                case SensitivityState.AwaitingWithoutWeightTakeoverRequest:
                case SensitivityState.AwaitingWithoutWeightTakeoverRequestTimed:
                case SensitivityState.AwaitingWithoutWeightStability:
                case SensitivityState.AwaitingWeightTakeoverRequestNoValidWeight:
                    break;
            }
        }

        /// <summary>
        /// Puts the balance into user mode and returns false only when the switch is cancelled; any
        /// other exception propagates to RunAsync.
        /// </summary>
        protected virtual async Task<bool> SwitchBalanceMode(CancellationToken cancellationToken)
        {
            var bResult = true;
            try
            {
                // Progress callback: Switching shows as SwitchingMode, and any other manager state
                // returns the activity to SettingsConfirmed.
                await BalanceModeManager.EnsureModeAsync(BalanceMode.User, state => State = state == BalanceModeManagerState.Switching ? SensitivityState.SwitchingMode : SensitivityState.SettingsConfirmed, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Resets only the settings; the result, state and errors are left as they are.
        /// </summary>
        public void ResetSettingsToDefault()
        {
            Settings.ResetToDefaults();
        }
        /// <summary>
        /// Settings are reset before the result, so the result tolerance comes from the default
        /// settings. Result and ErrorState are cleared last.
        /// </summary>
        protected virtual void ResetInternal()
        {
            PendingIssueProvider.ClearIssues();

            Settings.ResetToDefaults();
            SensitivityTestResult.Reset(Settings.Tolerance);

            Result = ExecutorResult.None;
            ErrorState = ErrorState.NoError;
        }

        /// <summary>
        /// Undo is offered only while a run is active and the measurement already holds an empty
        /// pan weighing.
        /// </summary>
        public virtual bool CanUndo()
        {
            if (State == SensitivityState.AwaitingSettingsConfirmation)
            {
                return false;
            }

            if (SensitivityTestResult.TestWeightMeasurement == null)
            {
                return false;
            }

            return SensitivityTestResult.TestWeightMeasurement.EmptyPanWeighing != null;
        }

        /// <summary>
        /// Only posts the request; RunStateMachine acts on it on the next tick, and only if a
        /// measurement exists.
        /// </summary>
        public void Undo()
        {
            AsyncRequest = AsyncRequest.Undo;
        }

        /// <summary>
        /// Declining applies at once without going through the run loop, resetting the settings to
        /// defaults.
        /// </summary>
        public void ConfirmSettings(bool bConfirm)
        {
            if (bConfirm)
            {
                AsyncRequest = AsyncRequest.ConfirmSettings;
            }
            else
            {
                State = SensitivityState.AwaitingSettingsConfirmation;
                Settings.ResetToDefaults();
            }
        }

        public void ConfirmPanEmpty()
        {
            AsyncRequest = AsyncRequest.ConfirmPanEmpty;
        }

        /// <summary>
        /// Allowed only in the two takeover states; the weight is actually taken on the next tick.
        /// </summary>
        public virtual void TakeWeight()
        {
            if (State != SensitivityState.AwaitingWeightTakeoverRequest && State != SensitivityState.AwaitingEmptyTakeoverRequest)
            {
                throw new InvalidOperationException();
            }
            AsyncRequest = AsyncRequest.TakeWeight;
        }

        /// <summary>
        /// Outside a run no loop will consume the request, so the reset is also applied directly in
        /// that state.
        /// </summary>
        public void Reset()
        {
            AsyncRequest = AsyncRequest.Reset;

            if (State == SensitivityState.AwaitingSettingsConfirmation)
            {
                ResetInternal();
            }
        }

        /// <summary>
        /// Repeat and Finish are valid only once the test weight has been taken.
        /// </summary>
        public void Repeat()
        {
            if (State != SensitivityState.ReadyToFinish)
            {
                throw new InvalidOperationException();
            }
            AsyncRequest = AsyncRequest.Repeat;
        }

        public void Finish()
        {
            if (State != SensitivityState.ReadyToFinish)
            {
                throw new InvalidOperationException();
            }
            AsyncRequest = AsyncRequest.Finish;
        }

        #region IPendingIssueProvider

        public ReadOnlyObservableCollection<Issue> Issues => PendingIssueProvider.Issues;

        public bool HasWarnings => PendingIssueProvider.HasWarnings;

        public bool HasErrors => PendingIssueProvider.HasErrors;

        #endregion

        /// <summary>
        /// Builds the audit record and, if enabled, the customer report entry. The call order
        /// StartRecord, parts, FinishRecord is kept so that every part belongs to this record.
        /// </summary>
        protected virtual async Task CreateRecord(CancellationToken cancellationToken)
        {
            // Records are named after the runtime type, so each derived test produces its own
            // record type.
            RecordService.StartRecord(GetType().FullName);

            RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);

            RecordService.AppendPart(BalanceStartStatus);
            RecordService.AppendPart(AdjustmentStartStatus);
            // End statuses are queried now, at the moment of recording, while the start statuses
            // come from the beginning of the run.
            var balanceEndStatus = await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken);
            RecordService.AppendPart(balanceEndStatus);

            var adjustmentEndStatus = await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken);

            RecordService.AppendPart(adjustmentEndStatus);

            var formattedResult = new FormattedResult();

            formattedResult.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });
            // The key is virtual, so a derived test can change how the reference weight is
            // labelled.
            formattedResult.AppendParameter(new Parameter { Key = TestWeightKeyForRecord, Value = FormatWeight(Settings.ReferenceWeight) });
            formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:WeightClass", Value = EnumToTranslatableKey.GetKey(Settings.WeightClass) });
            // Derived classes can insert the conventional weight here, between the weight class
            // and the tolerance.
            AddConventionalWeightForRecord(formattedResult);

            formattedResult.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(Settings.Tolerance) });

            formattedResult.AppendTitle(new Title { Key = "Balance:MeasurementResults" });
            formattedResult.AppendTableHeader(new TableHeader { Keys = new[] { "Balance:Measurement", "Balance:Referenceweight", "Balance:WithoutRefWeight", "Balance:WithRefWeight", "Balance:Difference", "Balance:Deviation", "Balance:Timestamp" } });
            // A single measurement row numbered "1". The timestamp uses the general "G" date/time
            // pattern of the current culture.
            formattedResult.AppendTableRow(new TableRow { Values = new[] { "1", FormatWeight(Settings.ReferenceWeight), FormatWeight(EmptyPanWeighing), FormatWeight(TestWeightWeighing), FormatWeight(Difference), FormatWeight(Deviation), Timestamp?.ToString("G") ?? Text.NA } });

            formattedResult.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
            formattedResult.AppendParameter(new Parameter { Key = "Balance:SensitivityOffset", Value = FormatWeight(SensitivityTestResult.Deviation) });
            formattedResult.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(Settings.Tolerance) });
            formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:TestResult", Value = EnumToTranslatableKey.GetKey(SensitivityTestResult.TestResult) });

            RecordService.AppendPart(formattedResult);

            // The record is finished before the customer report is written, so a report failure
            // cannot affect it.
            RecordService.FinishRecord();


            // Any exception from writing the customer report entry is caught and discarded, so
            // finishing still proceeds.
            if(_needsCustomerReportEntry)
            {
                try
                {
                    CreateCustomerReportEntry();
                }
                catch (Exception)
                {

                }
            }

        }

        /// <summary>
        /// Empty by default; overridden where a conventional weight belongs in the record.
        /// </summary>
        protected virtual void AddConventionalWeightForRecord(FormattedResult formattedResult)
        {
        }

        /// <summary>
        /// Builds one section with three tables (settings, measurement results, overall result) and
        /// hands it to the report file handler.
        /// </summary>
        private void CreateCustomerReportEntry()
        {
            Section section = new Section("SE1Test", Text.ExternalSensitivityTestTitle);


            // createTable returns ICustomerReportItem, so the item is cast to Table to add rows
            // and passed by ref to addChild.
            ICustomerReportItem settings = TableBuilder.createTable("SE1Test_Settings", Text.TestSettingsTitle, Text.Values);

            TableBuilder.addDataRowToTable((Table)settings, "", Text.NominalWeight, FormatWeight(Settings.ReferenceWeight));
            // The weight class is written as the raw enum name here, whereas the record uses a
            // translatable key.
            TableBuilder.addDataRowToTable((Table)settings, "", Text.WeightClass, Settings.WeightClass.ToString());
            TableBuilder.addDataRowToTable((Table)settings, "", Text.ConventionalWeight, FormatWeight(Settings.ConventionalWeight));
            TableBuilder.addDataRowToTable((Table)settings, "", Text.Tolerance, FormatWeight(Settings.Tolerance));

            section.addChild(ref settings);


            ICustomerReportItem measResults = TableBuilder.createTable("SE1Test_MeasResults", Text.MeasurementResults, Text.Values);

            // Reads the reference weight from the measurement itself, which exists once the test
            // has reached ReadyToFinish.
            TableBuilder.addDataRowToTable((Table)measResults, "", Text.Referenceweight, FormatWeight(SensitivityTestResult.TestWeightMeasurement.ReferenceWeight));
            TableBuilder.addDataRowToTable((Table)measResults, "", Text.WithoutRefWeight, FormatWeight(EmptyPanWeighing));
            TableBuilder.addDataRowToTable((Table)measResults, "", Text.WithRefWeight, FormatWeight(TestWeightWeighing));
            TableBuilder.addDataRowToTable((Table)measResults, "", Text.Difference, FormatWeight(Difference));
            TableBuilder.addDataRowToTable((Table)measResults, "", Text.Deviation, FormatWeight(Deviation));

            section.addChild(ref measResults);


            ICustomerReportItem overallReportTable = TableBuilder.createTable("SE1Test_OAResults", Text.OverallResultsTitle, Text.Values);

            TableBuilder.addDataRowToTable((Table)overallReportTable, "", Text.SensitivityOffset, FormatWeight(SensitivityTestResult.Deviation));
            // The test result is translated here, while the record stores a translatable key
            // instead.
            TableBuilder.addDataRowToTable((Table)overallReportTable, "", Text.TestResult, LocalizationManager.Translate(EnumToTranslatableKey.GetKey(SensitivityTestResult.TestResult)));

            section.addChild(ref overallReportTable);

            _customerReportFileHandler.AddDataToFile(section);
        }

        /// <summary>
        /// All weights in the record and report are formatted in the configured measurement unit.
        /// </summary>
        protected string FormatWeight(Weight weight)
        {
            return RecordHelper.FormatWeight(weight, Settings.MeasurementUnit);
        }
    }
}
