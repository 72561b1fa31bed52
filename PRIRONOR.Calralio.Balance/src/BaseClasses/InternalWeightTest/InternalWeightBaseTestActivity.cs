using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Tools;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.InternalWeightTest
{
    /// <summary>
    /// Activity to apply built-in weights.
    /// </summary>
    public class InternalWeightBaseTestActivity : ChecklistActivity
    {
        private readonly IBuiltInWeights _builtInWeights;
        private readonly IRecordService _recordService;
        private readonly IBalance _balance;
        private readonly ICore _core;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly IInternalStandardAdjustment _internalStandardAdjustment;

        private bool _closeToolOnExit;
        private NamedRecordPart _balanceStartStatus;
        private NamedRecordPart _adjustmentStartStatus;
        private ChecklistItem[] _items;
        private Mode _mode;
        private InternalWeightTestState _internalWeightTestState;

        protected ICore Core
        {
            get { return _core; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalWeightBaseTestActivity" /> class.
        /// </summary>
        /// <param name="builtInWeights">The built-in weights.</param>
        /// <param name="recordService">The record service.</param>
        /// <param name="balance">The balance.</param>
        /// <param name="core">The core.</param>
        /// <param name="balanceModeManager">The balance mode manager.</param>
        /// <param name="internalStandardAdjustment">The internal standard adjustment</param>
        protected InternalWeightBaseTestActivity(IBuiltInWeights builtInWeights, IRecordService recordService,
                                                 IBalance balance, ICore core, IBalanceModeManager balanceModeManager,
                                                 IInternalStandardAdjustment internalStandardAdjustment) : base(ChecklistActivityState.AwaitingStart, recordService)
        {
            if (builtInWeights == null) throw new ArgumentNullException("builtInWeights");
            if (recordService == null) throw new ArgumentNullException("recordService");
            if (balance == null) throw new ArgumentNullException("balance");
            if (core == null) throw new ArgumentNullException("core");
            if (balanceModeManager == null) throw new ArgumentNullException("balanceModeManager");

            _builtInWeights = builtInWeights;
            _recordService = recordService;
            _balance = balance;
            _core = core;
            _balanceModeManager = balanceModeManager;
            _internalStandardAdjustment = internalStandardAdjustment;
        }

        /// <summary>
        /// Gets the activity name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name
        {
            get { return Text.InternalWeightTestTitle; }
        }

        /// <summary>
        /// Gets the checklist options to be used by each checklist item.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get { return CreateOptions(); }
        }

        /// <summary>
        /// Creates a new collection of checklist options.
        /// </summary>
        /// <returns>The new checklist options.</returns>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
                {
                    new ChecklistItemOption {Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass},
                    new ChecklistItemOption {Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail}
                };
        }

        /// <summary>
        /// Gets the checklist.
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets the number of weights.
        /// </summary>
        public int NumberOfWeights { get; private set; }

        /// <summary>
        /// Gets the mode.
        /// </summary>
        public Mode Mode
        {
            get { return _mode; }
            private set
            {
                if (value == _mode) return;
                _mode = value;
                RaisePropertyChanged("Mode");
            }
        }

        public InternalWeightTestState InternalWeightTestState
        {
            get { return _internalWeightTestState; }
            private set
            {
                if (value == _internalWeightTestState) return;
                _internalWeightTestState = value;
                RaisePropertyChanged("InternalWeightTestState");
            }
        }

        /// <summary>
        /// When implemented in a derived class, this method handles execution after initialization, by derived classes.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The task.
        /// </returns>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();

            try
            {
                // The fallback is used only when an adjustment was supplied, the model is approved
                // and the balance is in weighing mode. The constructor does not check the
                // adjustment for null. In every other case Mode is left unchanged.
                if (this._internalStandardAdjustment != null && await this._balance.IsApprovedModel(cancellationToken))
                {
                    var currentBalanceMode = await this._balance.GetBalanceModeAsync(cancellationToken);
                    if (currentBalanceMode == BalanceMode.Weighing)
                    {
                        Mode = Mode.InternalAdjustmentFallback;
                        InternalWeightTestState = InternalWeightTestState.AwaitingFallbackStart;
                    }
                }
            } 
            catch (Exception e)
            {
                // Any failure while querying the instrument, cancellation included, is rethrown
                // with the busy-instrument instruction as its message. The original exception is
                // kept as the inner exception.
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }

            // Request for the balance status at start of this activity.
            _balanceStartStatus = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, cancellationToken);
            
            // Request for the adjustment status at start of this activity.
            _adjustmentStartStatus = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, cancellationToken);
        
            // The base initialization runs only after both start statuses have been read, so if
            // either read fails the base step is skipped. Finish later writes these start statuses
            // next to the end statuses.
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Called when this activity should be activated and ready for user interaction.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>
        /// The task.
        /// </returns>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                if (Mode == Mode.BuiltInWeights)
                {
                    try
                    {
                        // Approved models are moved into service mode before the weights are used.
                        // The callback shows ChangingMode while the switch runs, and afterwards
                        // the state goes back to LoadingModeSwitch.
                        if (await this._balance.IsApprovedModel(cancellationToken))
                        {
                            await _balanceModeManager.EnsureModeAsync(BalanceMode.Service, s => State = ChecklistActivityState.SwitchingMode, cancellationToken);
                            State = ChecklistActivityState.AwaitingStart;
                        }

                        // get the number of built-in weights present in the balance.
                        NumberOfWeights = await _builtInWeights.GetNumberOfWeights(cancellationToken);
                        // The property has a private auto setter that sends no notification, so it
                        // is raised here by hand. The view model derives HasOneWeight and
                        // HasTwoWeights from it.
                        RaisePropertyChanged("NumberOfWeights");

                        // Start the Balance Display tool.
                        try
                        {
                            // A failure to start the display is ignored. _closeToolOnExit is set
                            // only after a successful start, so deactivation stops only a tool
                            // that this activity started.
                            await StartBalanceDisplay(cancellationToken);
                            _closeToolOnExit = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation during the mode switch or the weight count ends the
                        // activity with a Cancel result instead of propagating.
                        Result = ExecutorResult.Cancel;
                        State = ChecklistActivityState.Finished;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellations from anywhere else are rethrown before the general catch, so they
                // are not wrapped in the busy-instrument message.
                throw;
            }
            catch (Exception e)
            {
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }
            
            await base.OnActivatedAsync(cancellationToken);
        }

        /// <summary>
        /// Called when this activity should be deactivated.
        /// </summary>
        protected override void OnDeactivate()
        {
            // The display is closed only if this activity opened it. Errors while stopping it are
            // ignored so that base cleanup still runs.
            if (_closeToolOnExit)
            {
                try // stop the Balance Display.
                {
                    _core.StopTool(typeof(BalanceDisplay).FullName);
                }
                catch (Exception)
                { }
            }

            base.OnDeactivate();
        }

        /// <summary>
        /// When implemented in a derived class, this method handles the operation cancellation.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            if (Mode == Mode.BuiltInWeights)
            {
                try
                {
                    // On cancel every weight is released as a best effort. Errors are ignored so
                    // that the base cancellation always runs.
                    await _builtInWeights.ApplyWeight(CancellationTokenSource.Token, BuiltInWeight.None);
                }
                catch (Exception)
                {
                }
            }

            await base.OnCancelAsync();
        }

        /// <summary>
        /// Called when the activity should reset the state objects, such as the <see cref="IChecklistItem"/>.
        /// </summary>
        protected override void OnReset()
        {
            // Each reset builds a new item with new options, so checked marks from an earlier run
            // do not carry over. Code elsewhere expects exactly one item whose options are Pass at
            // index 0 and Fail at index 1.
            _items = new[]
                {
                    new ChecklistItem("A)", "InternalWeightTest", "Balance:InternalWeightTest", CreateOptions(), true)
                };
            base.OnReset();
        }

        /// <summary>
        /// Applies the weight up.
        /// </summary>
        /// <returns>
        /// The task.
        /// </returns>
        public async Task WeightUpAsync()
        {
            // Raising is done by sending BuiltInWeight.None. Storing the task in CurrentTask lets
            // the base class track the running operation.
            CurrentTask = _builtInWeights.ApplyWeight(CancellationTokenSource.Token, BuiltInWeight.None);
            await CurrentTask;
        }

        /// <summary>
        /// Applies the weight down.
        /// </summary>
        /// <returns>
        /// The task.
        /// </returns>
        public async Task WeightDownAsync()
        {
            // Lowering all weights is done by sending BuiltInWeight.All.
            CurrentTask = _builtInWeights.ApplyWeight(CancellationTokenSource.Token, BuiltInWeight.All);
            await CurrentTask;
        }

        /// <summary>
        /// Applies the weight one down.
        /// </summary>
        /// <returns>
        /// The task.
        /// </returns>
        public async Task WeightOneDownAsync()
        {
            CurrentTask = _builtInWeights.ApplyWeight(CancellationTokenSource.Token, BuiltInWeight.First);
            await CurrentTask;
        }

        /// <summary>
        /// Applies the second weight down.
        /// </summary>
        /// <returns>
        /// The task.
        /// </returns>
        public async Task WeightTwoDownAsync()
        {
            CurrentTask = _builtInWeights.ApplyWeight(CancellationTokenSource.Token, BuiltInWeight.Second);
            await CurrentTask;
        }

        public async Task StartInternalAdjustment()
        {
            InternalWeightTestState = InternalWeightTestState.AdjustmentRunning;
            try
            {
                CurrentTask = _internalStandardAdjustment.ExecuteAsync(this.CancellationTokenSource.Token);
                await CurrentTask;
                // The option indexes follow the order in CreateOptions: 0 is Pass and 1 is Fail.
                _items.First().Options[0].IsChecked = true;
            }
            catch
            {
                _items.First().Options[1].IsChecked = true;
                throw;
            } finally
            {
                // This block runs after success, failure and cancellation alike. It copies the
                // adjustment's result and marks the adjustment done, so the view can show the
                // outcome and enable Proceed. Any exception still reaches the caller.
                this.Result = _internalStandardAdjustment.Result;
                InternalWeightTestState = InternalWeightTestState.AdjustmentDone;
                State = ChecklistActivityState.Started;
            }
        }
        /// <summary>
        /// Finishes the activity, performed by the Balance Display back switch.
        /// </summary>
        public override async Task Finish()
        {
            try
            {
                // The balance is switched back on as a best effort. Errors are ignored so that the
                // record is still written.
                await _balance.SwitchBalanceOnAsync(CancellationTokenSource.Token);
            }
            catch (Exception)
            {
            }

            // Reseting is set before the awaits below, so the view model blocks Proceed while
            // Finish is running.
            State = ChecklistActivityState.Finishing;

            // do not check for operation cancelled at this state.

            if (Mode == Mode.BuiltInWeights)
            {
                try
                {
                    // The weights are released before the end statuses are read, so the record
                    // reflects the balance with the weights raised.
                    CurrentTask = _builtInWeights.ApplyWeight(CancellationTokenSource.Token, BuiltInWeight.None);
                    await CurrentTask;
                }
                catch (Exception)
                {
                }
            }

            // The record must be started before the dictionary and the parts are added, and it is
            // finished last.
            _recordService.StartRecord(GetType().FullName);

            // add conversion dictionary
            _recordService.AddConversionDictionary(RecordHelper.ConversionDictionary);

            // append the balance status at start.
            _recordService.AppendPart(_balanceStartStatus);
            _recordService.AppendPart(_adjustmentStartStatus);
            // An exception from either end-status read propagates, and in that case the record is
            // never finished and the activity never completes.
            _recordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(_balance, CancellationTokenSource.Token));
            _recordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(_balance, CancellationTokenSource.Token));

            // append all checklist items.
            var result = new FormattedResult();
            result.AppendTitle(new Title {Key = "Balance:OverallResultsTitle"});

            // Result takes the related result of each checked option in order. If both are
            // checked, Fail wins because it comes last. If none is checked, Result keeps its
            // earlier value, for example the adjustment result.
            foreach (IChecklistItemOption option in _items.First().Options)
            {
                if (option.IsChecked)
                {
                    result.AppendParameter(new Parameter {Key = "Balance:InternalWeightTest", Value = option.Name});
                    Result = option.RelatedResult;
                }
            }

            // store remark in record.
            if (Remark.Trim() != String.Empty)
            {
                // The remark is stored only when it contains more than whitespace.
                result.AppendParameter(new Parameter2 {Key = "Balance:RemarksTitle", Value = Remark});
            }

            _recordService.AppendPart(result);
            _recordService.FinishRecord(null);

            // Completion is signalled only after the record has been finished.
            State = ChecklistActivityState.Finished;
            RaiseCompleted();

            
            await Task.FromResult(0);
        }

        /// <summary>
        /// Starts the balance display.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        protected virtual async Task StartBalanceDisplay(CancellationToken cancellationToken)
        {
            // This is virtual so that derived activities can start a different display. The
            // cancellation token is not passed on.
            await _core.StartToolAsync(typeof (BalanceDisplay).FullName);
        }
    }
}
