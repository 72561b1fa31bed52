/*
 * Runs a balance linearity adjustment as a startable activity. Initialization requires a connected
 * core, switches the balance on and reads the test weight unit from the linearity specification.
 * Activation may force service mode on approved models and reads the count of built-in weights.
 * RunAsync executes the adjustment, mirrors its state changes into State and the Steps list, and
 * then blocks on a semaphore until Finish, Reset or Repeat sets a request and releases it. Finish
 * and Repeat then write a record holding the start and end status, the method and the result.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using IRecordService = PRIRONOR.Calralio.Record.IRecordService;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment
{
    /// <summary>
    /// Besides the injected services, holds the state of one run, which RunAsync and the public
    /// Finish, Reset and Repeat calls share.
    /// </summary>
    public class LinearityBaseAdjustmentActivity : StartableActivity
    {
        protected static readonly ILogger Logger = new PRIRONOR.Calralio.Logging.Logger();

        private NamedRecordPart _startCondition = null;
        private NamedRecordPart _startAdjustmentCondition = null;

        private LinearityState _state;
        private LinearityMethod _selectedMethod;
        protected readonly ILinearityAdjustment Adjustment;

        private readonly ITestSpecificationProvider _testSpecificationProvider;

        private readonly IBuiltInWeights _builtInWeights;
        protected readonly ICore Core;
        protected readonly IBalanceModeManager BalanceModeManager;
        private readonly IRecordService _recordService;
        protected readonly IBalance Balance;
        protected readonly IEventNotifier EventNotifier;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so repeated assignments of
        /// the same state stay silent.
        /// </summary>
        public LinearityState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (value == _state)
                    return;
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        public LinearityMethod SelectedMethod
        {
            get
            {
                return _selectedMethod;
            }
            set
            {
                if (value == _selectedMethod)
                    return;
                _selectedMethod = value;
                RaisePropertyChanged(nameof(SelectedMethod));
            }
        }

        public ObservableCollection<LinearityStep> Steps { get; } = new ObservableCollection<LinearityStep>();

        public Weight TestWeight => Adjustment.TestWeight;

        public Unit TestWeightUnit { get; protected set; }

        /// <summary>
        /// Cleared at the start of each RunAsync and set only when the adjustment ends with
        /// ExecutorResult.ZeroFailed.
        /// </summary>
        public bool ZeroFailed { get; set; }

        protected int NumberOfWeights { get; set; }

        protected ITestSpecificationProvider TestSpecificationProvider => _testSpecificationProvider;

        /// <summary>
        /// Volatile because Finish, Reset and Repeat write it from the caller's thread while the
        /// RunAsync loop reads it after awaits.
        /// </summary>
        protected volatile AsyncRequest _asyncRequest;

        /// <summary>
        /// Null until the first RunAsync, which is why Finish, Reset and Repeat release it with a
        /// null-conditional call.
        /// </summary>
        protected SemaphoreSlim _semaphore;

        /// <summary>
        /// Linked to the run's token for each pass, so Reset can cancel the current pass without
        /// cancelling the whole activity.
        /// </summary>
        protected CancellationTokenSource _subTaskCancellationToken;

        protected AsyncRequest AsyncReq
        {
            get { return _asyncRequest; }
            set { _asyncRequest = value; }
        }

        public LinearityBaseAdjustmentActivity(
            ILinearityAdjustment adjustment,
            ITestSpecificationProvider testSpecificationProvider,
            IBuiltInWeights builtInWeights,
            ICore core,
            IBalanceModeManager balanceModeManager,
            IRecordService recordService,
            IBalance balance,
            IEventNotifier eventNotifier)
        {
            // All eight dependencies are mandatory, and a null one fails construction immediately.
            if (adjustment == null)
                throw new ArgumentNullException(nameof(adjustment));
            if (testSpecificationProvider == null)
                throw new ArgumentNullException(nameof(testSpecificationProvider));
            if (builtInWeights == null)
                throw new ArgumentNullException(nameof(builtInWeights));
            if (core == null)
                throw new ArgumentNullException(nameof(core));
            if (balanceModeManager == null)
                throw new ArgumentNullException(nameof(balanceModeManager));
            if (recordService == null)
                throw new ArgumentNullException(nameof(recordService));
            if (balance == null)
                throw new ArgumentNullException(nameof(balance));
            if (eventNotifier == null)
                throw new ArgumentNullException(nameof(eventNotifier));

            Adjustment = adjustment;
            _testSpecificationProvider = testSpecificationProvider;
            _builtInWeights = builtInWeights;
            Core = core;
            BalanceModeManager = balanceModeManager;
            _recordService = recordService;
            Balance = balance;
            EventNotifier = eventNotifier;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Without a connected core the activity cannot initialize at all.
            if (Core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();

            try
            {
                // A connector failure only publishes ConnectionRequiredEvent and any other failure
                // is ignored, so initialization goes on either way.
                await Balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception) { }

            try
            {
                await OnInitializeGetTestWeightUnitAsync(cancellationToken);
            }
            catch (UnsupportedUnitException error)
            {
                // An unsupported specification unit is rethrown as InvalidOperationException, with
                // the localized message and the original error as inner exception.
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, error);
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// A virtual hook, so derived activities can take TestWeightUnit from somewhere other than
        /// the linearity specification.
        /// </summary>
        protected virtual async Task OnInitializeGetTestWeightUnitAsync(CancellationToken cancellationToken)
        {
            var linearitySpecification = await _testSpecificationProvider.GetLinearitySpecification(cancellationToken);
            TestWeightUnit = linearitySpecification.Unit;
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            State = LinearityState.None;

            try
            {
                // Only approved models are switched to service mode, and the callback reports
                // whether approval was reached or a mode switch is still awaited.
                if (await Balance.IsApprovedModel(cancellationToken))
                {
                    await BalanceModeManager.EnsureModeAsync(BalanceMode.Service,
                        state => { State = state == BalanceModeManagerState.Approved
                             ? LinearityState.AwaitingStart
                             : LinearityState.AwaitingApprovedModeSwitch; }, cancellationToken);
                }

                NumberOfWeights = await _builtInWeights.GetNumberOfWeights(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }

            await base.OnActivatedAsync(cancellationToken);

            // Overwrites whatever state the mode callback set, once base activation has finished.
            State = LinearityState.AwaitingStart;
        }

        public override string Name => Text.LinearityAdjustmentTitle;

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = LinearityState.SettingsConfirmed;

            try
            {
                // Uses the activity's own CancellationTokenSource rather than the parameter, and
                // failures are handled as during initialization.
                await Balance.SwitchBalanceOnAsync(CancellationTokenSource.Token);
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception) { }

            ZeroFailed = false;
            // The semaphore starts at zero, so each WaitAsync blocks until Finish, Reset or Repeat
            // calls Release.
            _semaphore = new SemaphoreSlim(0);
            _asyncRequest = AsyncRequest.None;

            // Another pass starts only when a pass ends with _asyncRequest set to something other
            // than Reset, Finish or Repeat.
            while (_asyncRequest != AsyncRequest.Reset && _asyncRequest != AsyncRequest.Finish && _asyncRequest != AsyncRequest.Repeat)
            {

                _asyncRequest = AsyncRequest.None;
                Result = ExecutorResult.None;
                Steps.Clear();
                using (_subTaskCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                {
                    try
                    {
                        // The start conditions are captured again for each pass, so a record holds
                        // the state from the pass it describes.
                        await StartStatusRecord(cancellationToken);
                        // Subscribing just before Execute and unsubscribing in finally keeps
                        // handlers from piling up over repeated passes.
                        Adjustment.PropertyChanged += _adjustment_PropertyChanged;
                        await Adjustment.Execute(_selectedMethod, _subTaskCancellationToken.Token);

                        // Closes the last step's timestamp, because the handler stamps a step only
                        // when a later one arrives.
                        if (Steps.Any())
                        {
                            Steps.Last().Timestamp = DateTime.Now;
                        }

                        Result = Adjustment.ExecutorResult;

                        State = LinearityState.ReadyToFinish;
                        // Waits on the pass token, so a Reset here both cancels the wait and lands
                        // in the catch block.
                        await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                    }
                    catch (Exception exc)
                    {
                        Logger.Error(exc);
                        // Which branch runs depends on the adjustment's own result, and the
                        // request only decides between them when the result is Aborted or in the
                        // Reset branch.
                        if (Adjustment.ExecutorResult == ExecutorResult.Aborted)
                        {
                            if (_asyncRequest == AsyncRequest.Reset)
                            {
                                State = LinearityState.AwaitingStart;
                            }
                            else
                            {
                                Result = ExecutorResult.Aborted;
                                State = LinearityState.ReadyToFinish;
                                // Waits on the outer token, because the pass token may already be
                                // cancelled after an abort.
                                await _semaphore.WaitAsync(cancellationToken);
                            }
                        }
                        else if (Adjustment.ExecutorResult == ExecutorResult.ZeroFailed)
                        {
                            ZeroFailed = true;
                            Result = ExecutorResult.ZeroFailed;
                            State = LinearityState.ReadyToFinish;
                            await _semaphore.WaitAsync(cancellationToken);
                        }
                        else if (_asyncRequest == AsyncRequest.Reset && State == LinearityState.ReadyToFinish)
                        {
                            State = LinearityState.AwaitingStart;
                        }
                        else
                        {
                            // Any other failure discards the steps and result and rethrows to the
                            // caller.
                            Result = ExecutorResult.None;
                            Steps.Clear();
                            State = LinearityState.AwaitingStart;
                            throw;
                        }
                    }
                    finally
                    {
                        Adjustment.PropertyChanged -= _adjustment_PropertyChanged;
                    }
                }
            }

            // Finish writes the record, marks the activity Finished and signals completion.
            if (_asyncRequest == AsyncRequest.Finish)
            {
                await CreateRecord(cancellationToken);
                State = LinearityState.Finished;
                RaiseCompleted();
            }
            else
            {
                // Repeat also writes a record but returns to AwaitingStart, while Reset writes
                // nothing.
                if (_asyncRequest == AsyncRequest.Repeat)
                {
                    await CreateRecord(cancellationToken);
                }
                Steps.Clear();
                State = LinearityState.AwaitingStart;
                Result = ExecutorResult.None;
            }
        }

        /// <summary>
        /// Copies the adjustment's state into State and adds a step only when that state differs
        /// from the last step, stamping the previous step first. For example, the states A, A, B
        /// give two steps, and A is stamped when B arrives.
        /// </summary>
        protected void _adjustment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            State = Adjustment.State;
            if (Steps.Any())
            {
                if (Steps.Last().State == Adjustment.State)
                {
                    return;
                }
                Steps.Last().Timestamp = DateTime.Now;
            }
            Steps.Add(new LinearityStep(Adjustment.State, TestWeight, TestWeightUnit));
            // HasUnsavedData is derived from State, so its change is announced alongside each new
            // step.
            RaisePropertyChanged(nameof(HasUnsavedData));
        }

        public void Finish()
        {
            // Finish is allowed only while the run waits at ReadyToFinish.
            if (State != LinearityState.ReadyToFinish)
                throw new InvalidOperationException();

            _asyncRequest = AsyncRequest.Finish;
            _semaphore?.Release();
        }

        public virtual void Reset()
        {
            // Reset does nothing while awaiting start. Otherwise it cancels the pass, records the
            // request and then releases the semaphore.
            if (State == LinearityState.AwaitingStart)
                return;

            _subTaskCancellationToken?.Cancel();
            _asyncRequest = AsyncRequest.Reset;
            _semaphore?.Release();
        }
        public virtual void Repeat()
        {
            // Like Finish, Repeat is allowed only at ReadyToFinish.
            if (State != LinearityState.ReadyToFinish)
                throw new InvalidOperationException();

            _asyncRequest = AsyncRequest.Repeat;
            _semaphore?.Release();
        }

        /// <summary>
        /// True for every state outside these five, such as SettingsConfirmed or ReadyToFinish.
        /// </summary>
        public override bool HasUnsavedData =>
            State != LinearityState.AwaitingStart &&
            State != LinearityState.SwitchingMode &&
            State != LinearityState.None &&
            State != LinearityState.AwaitingApprovedModeSwitch &&
            State != LinearityState.Finished;

        /// <summary>
        /// Stores both start parts in fields, which CreateRecord then appends.
        /// </summary>
        protected async Task StartStatusRecord(CancellationToken cancellationToken)
        {
            _startCondition =
                await RecordHelper.GetBalanceStatusAtStartAsync(Balance, cancellationToken);
            _startAdjustmentCondition =
                await RecordHelper.GetAdjustmentStatusAtStartAsync(Balance, cancellationToken);
        }

        protected async Task CreateRecord(CancellationToken cancellationToken)
        {
            // The record is started under the concrete type's full name, then parts are appended
            // in order and it is finished.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
            _recordService.AppendPart(_startCondition);
            _recordService.AppendPart(_startAdjustmentCondition);
            var btStatus = await RecordHelper.GetBalanceStatusAtEndAsync(Balance, cancellationToken);
            _recordService.AppendPart(btStatus);

            var adjustmentStatus = await RecordHelper.GetAdjustmentStatusAtEndAsync(Balance, cancellationToken);
            _recordService.AppendPart(adjustmentStatus);

            // The settings part stores the method and result as translation keys, not as display
            // text.
            var params1 = new FormattedResult();
            params1.AppendTitle(new Title() { Key = "Balance:Settings" });
            params1.AppendParameter(new TranslatableParameter
            {
                Key = "Balance:LinearityMethod",
                Value = SelectedMethod.GetKey()
            });
            params1.AppendParameter(new TranslatableParameter
            {
                Key = "Balance:Result",
                Value = Result.GetKey()
            });
            _recordService.AppendPart(params1);

            // FinishRecord is called with null, after all the parts have been appended.
            _recordService.FinishRecord(null);
        }
    }

}
