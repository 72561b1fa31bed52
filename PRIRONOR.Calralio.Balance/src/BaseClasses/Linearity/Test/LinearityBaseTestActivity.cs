/*
 * Runs a balance linearity test as an abstract activity whose subclass supplies the measurement
 * state machine, the result object and the measurement table. Initialization requires a connected
 * core, loads the linearity specification and configures the result from it. RunAsync then calls
 * RunStateMachine every 200 ms until the state reaches Finished or a Reset or Repeat request
 * arrives. Most public commands only write the volatile AsyncReq field, which the loop checks
 * between passes. InitializeRecord should run before CreateRecord so that the start-status parts
 * exist when the record is assembled.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test {
    public abstract class LinearityBaseTestActivity : StartableActivity, IPendingIssueProvider
    {
        /// <summary>
        /// Logger
        /// </summary>
        protected static readonly ILogger Logger = new PRIRONOR.Calralio.Logging.Logger();
        /// <summary>
        /// Backing field for Testsettings, which creates it lazily on first access.
        /// </summary>
        protected LinearityBaseTestSettings _testSettings;
        /// <summary>
        /// Never assigned in this class, yet ResetInternal, CanUndo and the Repeat path dereference
        /// it, so a subclass must set it before any of these run.
        /// </summary>
        protected LinearityBaseTestResult LTestResult;
        private ErrorState _errorState;
        /// <summary>
        /// The initial state, which HasUnsavedData treats as having nothing to save and Reset
        /// treats as idle.
        /// </summary>
        private LinearityTestState _state = LinearityTestState.AwaitingSettingsConfirmation;
        protected readonly IRecordService RecordService;
        protected readonly IBalance Balance;
        protected readonly ICore Core;
        protected readonly IBalanceModeManager BalanceModeManager;
        protected readonly IWeightProvider WeightProvider;
        protected readonly ITestSpecificationProvider TestSpecificationProvider;
        /// <summary>
        /// Written by command methods callable from other threads and read by the run loop, hence
        /// volatile; a newer request overwrites an older one the loop has not yet acted on.
        /// </summary>
        protected volatile AsyncRequest AsyncReq;
        /// <summary>
        /// Reset cancels it when set; this class never creates it, so it stays null unless a
        /// subclass assigns it.
        /// </summary>
        protected CancellationTokenSource SubTaskCancellationToken;
        protected readonly PendingIssueProvider PendingIssueProvider = new PendingIssueProvider();
        protected static readonly Decimal DeflectionFactor = 0.4M;
        /// <summary>
        /// Captured by InitializeRecord and appended by CreateRecord; it is still null in
        /// CreateRecord if InitializeRecord was never awaited.
        /// </summary>
        private NamedRecordPart _balanceStartStatus;
        private NamedRecordPart _adjustmentStartStatus;

        /// <summary>
        /// The record is named after the runtime type's full name, so each subclass produces its
        /// own record kind. Start status, end status, settings, measurements and overall results
        /// are appended in that order, and any exception is logged and swallowed.
        /// </summary>
        protected virtual async Task CreateRecord(
          CancellationToken cancellationToken)
        {
            try
            {
                this.RecordService.StartRecord(this.GetType().FullName);
                this.RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
                this.RecordService.AppendPart(this._balanceStartStatus);
                this.RecordService.AppendPart(this._adjustmentStartStatus);
                NamedRecordPart balanceEndStatus = await RecordHelper.GetBalanceStatusAtEndAsync(this.Balance, cancellationToken);
                this.RecordService.AppendPart(balanceEndStatus);
                NamedRecordPart adjustmentEndStatus = await RecordHelper.GetAdjustmentStatusAtEndAsync(this.Balance, cancellationToken);
                this.RecordService.AppendPart(adjustmentEndStatus);
                FormattedResult result = new FormattedResult();
                result.AppendTitle(new Title() { Key = "Balance:TestSettingsTitle" });
                result.AppendParameter(new Parameter() { Key = "Balance:TestWeightTitle", Value = this.FormatWeight(this.Settings.TestWeight) });
                result.AppendParameter(new Parameter() { Key = "Balance:Tolerance", Value = this.FormatWeight(this.Settings.Tolerance) });
                this.AppendAdditionalSettings(result);
                result.AppendTitle(new Title() { Key = "Balance:MeasurementResults" });
                this.AppendMeasurementTable(result);
                result.AppendTitle(new Title() { Key = "Balance:OverallResultsTitle" });
                result.AppendParameter(new Parameter() { Key = "Balance:Meanofdifference", Value = this.FormatWeight(this.LinTestResult.MeanOfDifference) });
                result.AppendParameter(new Parameter() { Key = "Balance:Deviation", Value = this.FormatWeight(this.LinTestResult.LinearityDeviation) });
                result.AppendParameter(new Parameter() { Key = "Balance:Tolerance", Value = this.FormatWeight(this.LinTestResult.LinearityTolerance) });
                // A timed-out run overrides the computed verdict: with Result equal to
                // ExecutorResult.Timeout the record shows TestResult.Timeout even if the linearity
                // result says passed.
                TestResult testResult = this.Result == ExecutorResult.Timeout ? TestResult.Timeout : this.LinTestResult.TestResult;
                result.AppendParameter(new TranslatableParameter() { Key = "Balance:TestResult", Value = EnumToTranslatableKey.GetKey(testResult) });
                this.RecordService.AppendPart(result);
            }
            catch (Exception ex)
            {
                LinearityBaseTestActivity.Logger.Error(ex);
            }
            // Kept outside the try block so the record is always closed, even when building a part
            // failed and the record is partial.
            this.RecordService.FinishRecord(null);
        }

        public abstract ILinearityTestResult LinTestResult { get; }

        public ILinearityTestSettings Settings
        {
            get
            {
                return this.Testsettings;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply a more specific settings type; the base version creates
        /// default settings on first use.
        /// </summary>
        protected virtual LinearityBaseTestSettings Testsettings
        {
            get
            {
                return this._testSettings ?? (this._testSettings = new LinearityBaseTestSettings());
            }
        }

        public LinearityTestState State
        {
            get
            {
                return this._state;
            }
            protected set
            {
                // The equality check suppresses change notifications when the state is set to its
                // current value.
                if (value == this._state)
                    return;
                this._state = value;
                this.RaisePropertyChanged(nameof (State));
            }
        }

        public ErrorState ErrorState
        {
            get
            {
                return this._errorState;
            }
            set
            {
                if (value == this._errorState)
                    return;
                this._errorState = value;
                this.RaisePropertyChanged(nameof (ErrorState));
            }
        }

        public override string Name
        {
            get
            {
                return "Linearity Base";
            }
        }

        /// <summary>
        /// All six services are mandatory; a null one throws ArgumentNullException naming that
        /// parameter before any field is assigned.
        /// </summary>
        public LinearityBaseTestActivity(
          IRecordService recordService,
          IBalance balance,
          IBalanceModeManager balanceModeManager,
          ICore core,
          IWeightProvider weightProvider,
          ITestSpecificationProvider testSpecificationProvider)
        {
            if (balance == null)
                throw new ArgumentNullException(nameof (balance));
            if (core == null)
                throw new ArgumentNullException(nameof (core));
            if (balanceModeManager == null)
                throw new ArgumentNullException(nameof (balanceModeManager));
            if (weightProvider == null)
                throw new ArgumentNullException(nameof (weightProvider));
            if (testSpecificationProvider == null)
                throw new ArgumentNullException(nameof (testSpecificationProvider));
            if (recordService == null)
                throw new ArgumentNullException(nameof (recordService));
            this.Balance = balance;
            this.Core = core;
            this.BalanceModeManager = balanceModeManager;
            this.WeightProvider = weightProvider;
            this.TestSpecificationProvider = testSpecificationProvider;
            this.RecordService = recordService;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Fails fast before touching the specification or the result when the core is not
            // connected.
            if (this.Core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();
            // Clears any request left over from an earlier run so the new run does not act on it.
            this.AsyncReq = AsyncRequest.None;
            this.PendingIssueProvider.ClearIssues();
            try
            {
                await this.OnInitializeSpecificationAsync(cancellationToken);
            }
            catch (UnsupportedUnitException ex)
            {
                // Converts the unit error into an InvalidOperationException carrying a localized
                // message, keeping the original as the inner exception.
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, (Exception) ex);
            }
            // These assignments depend on the specification loaded just above, so they must stay
            // after it.
            this.LinTestResult.DisplayUnit = this.Testsettings.Specification.Unit;
            this.LinTestResult.SetDeviationDecimal(this.Testsettings.Specification.D1, this.Testsettings.Specification.D2);
            this.LinTestResult.WeightRange = this.Settings.TestWeight;
            ((LinearityBaseTestResult) this.LinTestResult).PropertyChanged += new PropertyChangedEventHandler(this._testResult_PropertyChanged);
            await base.OnInitializeAsync(cancellationToken);
        }

        protected virtual async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            this.Testsettings.Specification = await this.TestSpecificationProvider.GetLinearitySpecification(cancellationToken);
        }

        protected override void OnDeactivate()
        {
            this.State = LinearityTestState.AwaitingSettingsConfirmation;
        }

        /// <summary>
        /// Relays changes of only the two summary values as a change of LinTestResult, so bindings
        /// on the whole result refresh; other result properties are not forwarded.
        /// </summary>
        private void _testResult_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "MeanOfDifference":
                case "LinearityDeviation":
                    this.RaisePropertyChanged("LinTestResult");
                    break;
            }
        }

        /// <summary>
        /// Before settings confirmation nothing counts as unsaved. After it, modified settings
        /// count first; otherwise the result decides from its unsaved measurements.
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                if (this.State == LinearityTestState.AwaitingSettingsConfirmation)
                    return false;
                if (this.Testsettings.HasModifications)
                    return true;
                return this.LinTestResult.HasUnsavedMeasurements;
            }
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            this.State = LinearityTestState.SettingsConfirmed;
            try
            {
                // Only Reset and Repeat requests end the loop early; other requests such as Undo
                // or TakeWeight are left for RunStateMachine to handle.
                while (this.State != LinearityTestState.Finished && (this.AsyncReq != AsyncRequest.Reset && this.AsyncReq != AsyncRequest.Repeat))
                {
                    await this.RunStateMachine(cancellationToken);
                    // Cancelling the token makes the delay throw an OperationCanceledException,
                    // which the catch block turns into an abort without setting an error state.
                    await Task.Delay(200, cancellationToken);
                }
                if (this.State == LinearityTestState.Finished)
                {
                    this.RaiseCompleted();
                }
                else
                {
                    if (this.AsyncReq == AsyncRequest.Reset)
                    {
                        this.ResetInternal();
                    }
                    else if (this.AsyncReq == AsyncRequest.Repeat)
                    {
                        // Repeat saves a record of the finished run, then clears the result but
                        // keeps the current settings. Reset, by contrast, also restores the
                        // default settings through ResetInternal.
                        await this.CreateRecord(cancellationToken);
                        this.Result = ExecutorResult.None;
                        this.ErrorState = PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.ErrorState.NoError;
                        this.PendingIssueProvider.ClearIssues();
                        this.LTestResult.Reset(this.Settings.MaxCapacity, this.Settings.TestWeight, this.Settings.Tolerance, this.Settings.MeasurementUnit);
                    }
                    // Both the Reset and the Repeat paths return the activity to waiting for
                    // settings confirmation.
                    this.State = LinearityTestState.AwaitingSettingsConfirmation;
                }
            }
            catch (Exception ex)
            {
                this.ResetInternal();
                this.Result = ExecutorResult.Abort;
                this.State = LinearityTestState.AwaitingSettingsConfirmation;
                if (!(ex is OperationCanceledException))
                    this.ErrorState = PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.ErrorState.InstrumentBusy;
                throw;
            }
        }

        protected abstract Task RunStateMachine(CancellationToken cancellationToken);

        protected virtual async Task<IWeightSample> GetCurrentWeight(
          CancellationToken cancellationToken)
        {
            return await this.WeightProvider.GetCurrentWeight(cancellationToken);
        }

        /// <summary>
        /// Called by CreateRecord between the measurement-results title and the overall-results
        /// title.
        /// </summary>
        protected abstract void AppendMeasurementTable(FormattedResult result);

        protected virtual void AppendAdditionalSettings(FormattedResult result)
        {
        }

        /// <summary>
        /// Captures the balance and adjustment status at the start of the test for later use by
        /// CreateRecord.
        /// </summary>
        protected async Task InitializeRecord(CancellationToken cancellationToken)
        {
            this._balanceStartStatus = await RecordHelper.GetBalanceStatusAtStartAsync(this.Balance, cancellationToken);
            this._adjustmentStartStatus = await RecordHelper.GetAdjustmentStatusAtStartAsync(this.Balance, cancellationToken);
        }

        protected string FormatWeight(Weight weight)
        {
            return RecordHelper.FormatWeight(weight, this.Settings.MeasurementUnit);
        }

        public void ResetSettingsToDefault()
        {
            this.Testsettings.ResetToDefaults();
        }

        /// <summary>
        /// The result is reset with the current settings before those settings return to their
        /// defaults, so this order decides which capacity, test weight and tolerance the cleared
        /// result receives.
        /// </summary>
        protected virtual void ResetInternal()
        {
            this.Result = ExecutorResult.None;
            this.ErrorState = PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.ErrorState.NoError;
            this.PendingIssueProvider.ClearIssues();
            this.LTestResult.Reset(this.Settings.MaxCapacity, this.Settings.TestWeight, this.Settings.Tolerance, this.Settings.MeasurementUnit);
            this.Testsettings.ResetToDefaults();
        }

        public virtual bool CanUndo()
        {
            // Undo is offered only once at least one measurement has finished.
            return this.LTestResult.CountMeasurementFinished() > 0;
        }

        public void Undo()
        {
            this.AsyncReq = AsyncRequest.Undo;
        }

        public void ConfirmSettings()
        {
            this.AsyncReq = AsyncRequest.ConfirmSettings;
        }

        public void ConfirmPanEmpty()
        {
            this.AsyncReq = AsyncRequest.ConfirmPanEmpty;
        }

        public void ConfirmPreloadOnPan()
        {
            this.AsyncReq = AsyncRequest.ConfirmPreloadOnPan;
        }

        /// <summary>
        /// Valid only while the test waits for an empty, preload or test weight takeover; any other
        /// state throws InvalidOperationException.
        /// </summary>
        public virtual void TakeWeight()
        {
            if (this.State != LinearityTestState.AwaitingTestWeightTakeoverRequest && this.State != LinearityTestState.AwaitingEmptyTakeoverRequest && this.State != LinearityTestState.AwaitingPreloadWeightTakeoverRequest)
                throw new InvalidOperationException();
            this.AsyncReq = AsyncRequest.TakeWeight;
        }

        /// <summary>
        /// When idle, the reset happens immediately. Otherwise a running subtask is cancelled and a
        /// Reset request is left for RunAsync, which leaves its loop and calls ResetInternal.
        /// </summary>
        public void Reset()
        {
            if (this.State == LinearityTestState.AwaitingSettingsConfirmation)
            {
                this.ResetInternal();
            }
            else
            {
                try
                {
                    if (this.SubTaskCancellationToken != null)
                        this.SubTaskCancellationToken.Cancel();
                }
                catch (Exception)
                {
                }
                this.AsyncReq = AsyncRequest.Reset;
            }
        }

        public virtual void Repeat()
        {
            // Allowed only in ReadyToFinish; RunAsync then records the run and clears the result
            // for another pass.
            if (this.State != LinearityTestState.ReadyToFinish)
                throw new InvalidOperationException();
            this.AsyncReq = AsyncRequest.Repeat;
        }

        public virtual void Finish()
        {
            // Allowed only in ReadyToFinish; the request is left for the state machine, because
            // the run loop itself ends only on Finished, Reset or Repeat.
            if (this.State != LinearityTestState.ReadyToFinish)
                throw new InvalidOperationException();
            this.AsyncReq = AsyncRequest.Finish;
        }

        /// <summary>
        /// Delegates to the owned PendingIssueProvider, which initialization, Repeat and
        /// ResetInternal clear.
        /// </summary>
        public ReadOnlyObservableCollection<Issue> Issues
        {
            get
            {
                return this.PendingIssueProvider.Issues;
            }
        }

        public bool HasWarnings
        {
            get
            {
                return this.PendingIssueProvider.HasWarnings;
            }
        }

        public bool HasErrors
        {
            get
            {
                return this.PendingIssueProvider.HasErrors;
            }
        }
    }
}
