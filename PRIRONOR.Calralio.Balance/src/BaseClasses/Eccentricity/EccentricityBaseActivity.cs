/*
 * Abstract base for an eccentricity test activity, in which a polling loop in RunAsync calls the
 * subclass's RunStateMachine every 200 ms until State reaches Finished or a Reset or Repeat
 * request arrives. The public commands (Undo, Reset, ConfirmEmptyPan, ConfirmSettings, Repeat,
 * Finish) do no work themselves. They only write the shared volatile AsyncRequest field, which the
 * loop and the subclass state machine read on their next pass. State and ErrorState raise change
 * notifications only when their value changes. Pending issues are passed through from an owned
 * PendingIssueProvider.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
{
    public abstract class EccentricityBaseActivity : StartableActivity, IPendingIssueProvider
    {
        protected EccentricityBaseResult BaseResult;
        protected EccentricityBaseSettings BaseSettings;
        private ErrorState _errorState;
        protected readonly IRecordService RecordService;
        protected readonly IBalance Balance;
        protected readonly IBalanceModeManager BalanceModeManager;
        protected readonly IWeightProvider WeightProvider;
        protected readonly ITestSpecificationProvider TestSpecificationProvider;
        /// <summary>
        /// Written from the caller's thread and read by the polling loop. It holds a single value,
        /// so a second request made before the state machine reads the first one replaces it.
        /// </summary>
        protected volatile AsyncRequest AsyncRequest;
        /// <summary>
        /// May be null. Reset cancels it, when set, to break off a running sub-step before posting
        /// the Reset request.
        /// </summary>
        protected CancellationTokenSource SubTaskCancellationToken;
        /// <summary>
        /// Backs Issues, HasWarnings and HasErrors.
        /// </summary>
        protected readonly PendingIssueProvider PendingIssueProvider = new PendingIssueProvider();
        protected NamedRecordPart BalanceStartStatus;
        protected NamedRecordPart AdjustmentStartStatus;

        public abstract IEccentricityBaseResult EccentricityResult { get; }

        public abstract IEccentricityBaseSettings Settings { get; }

        protected abstract Task RunStateMachine(CancellationToken cancellationToken);

        public abstract void ResetSettingsToDefault();

        protected abstract void ResetInternal();

        public abstract void TakeWeight();

        public override string Name => Properties.Text.Eccentricity;

        /// <summary>
        /// Starting state, and also the state RunAsync returns to after a reset, a repeat or any
        /// exception.
        /// </summary>
        private EccentricityState _state = EccentricityState.AwaitingSettingsConfirmation;

        public EccentricityState State
        {
            get { return _state; }
            protected set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ErrorState ErrorState
        {
            get { return _errorState; }
            set
            {
                if (value != _errorState)
                {
                    _errorState = value;
                    RaisePropertyChanged();
                }
            }
        }

        public EccentricityBaseActivity(IRecordService recordService,
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider)
        {
            if (recordService == null)
            {
                throw new ArgumentNullException("recordService");
            }
            if (balance == null)
            {
                throw new ArgumentNullException("balance");
            }
            if (balanceModeManager == null)
            {
                throw new ArgumentNullException("balanceModeManager");
            }
            if (weightProvider == null)
            {
                throw new ArgumentNullException("weightProvider");
            }
            if (testSpecificationProvider == null)
            {
                throw new ArgumentNullException("testSpecificationProvider");
            }

            RecordService = recordService;
            Balance = balance;
            BalanceModeManager = balanceModeManager;
            WeightProvider = weightProvider;
            TestSpecificationProvider = testSpecificationProvider;
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The loop ends in three cases: on Finished, or on a Reset or Repeat request.
                // Other requests are left for RunStateMachine to act on. If the token is
                // cancelled, Task.Delay throws OperationCanceledException, which is handled by the
                // catch below.
                while (State != EccentricityState.Finished && AsyncRequest != AsyncRequest.Reset && AsyncRequest != AsyncRequest.Repeat)
                {
                    await RunStateMachine(cancellationToken);
                    await Task.Delay(200, cancellationToken);
                }

                // Only a finished run raises Completed. A Reset or Repeat exit puts the activity
                // back to waiting for settings confirmation.
                if (State == EccentricityState.Finished)
                {
                    RaiseCompleted();
                    return;
                }
                State = EccentricityState.AwaitingSettingsConfirmation;
            }
            catch (Exception e)
            {
                // Every exception marks the result as failed and resets the state before it is
                // rethrown. Only exceptions other than cancellation and connector failures also
                // set ErrorState to InstrumentBusy.
                Result = ExecutorResult.FailWithoutResult;
                State = EccentricityState.AwaitingSettingsConfirmation;
                if (!(e is OperationCanceledException) && !(e is global::PRIRONOR.Calralio.Connector.ConnectorException))
                {
                    ErrorState = ErrorState.InstrumentBusy;
                }
                throw;
            }
        }

        /// <summary>
        /// Undo is offered only after settings are confirmed and at least one test measurement has
        /// finished. For example, with NumberOfTestMeasurementsFinished at 0 it returns false.
        /// </summary>
        public virtual bool CanUndo()
        {
            if (State == EccentricityState.AwaitingSettingsConfirmation)
            {
                return false;
            }
            if (BaseResult.NumberOfTestMeasurementsFinished < 1)
            {
                return false;
            }

            return true;
        }

        public void Undo()
        {
            AsyncRequest = AsyncRequest.Undo;
        }

        /// <summary>
        /// While still waiting for settings confirmation, the reset is done at once through
        /// ResetInternal. Otherwise the running sub-task is cancelled and a Reset request is posted
        /// so that RunAsync leaves its loop.
        /// </summary>
        public virtual void Reset()
        {
            if (State == EccentricityState.AwaitingSettingsConfirmation)
            {
                ResetInternal();
            }
            else
            {
                try
                {
                    SubTaskCancellationToken?.Cancel();
                }
                catch (Exception) { }

                AsyncRequest = AsyncRequest.Reset;
            }
        }

        public void ConfirmEmptyPan()
        {
            AsyncRequest = AsyncRequest.ConfirmEmptyPan;
        }

        public void ConfirmSettings()
        {
            AsyncRequest = AsyncRequest.ConfirmSettings;
        }

        /// <summary>
        /// Repeat and Finish are only valid in ReadyToFinish and throw InvalidOperationException
        /// otherwise. A Repeat request makes RunAsync exit its loop, while a Finish request is left
        /// to the state machine.
        /// </summary>
        public void Repeat()
        {
            if (State != EccentricityState.ReadyToFinish)
            {
                throw new  InvalidOperationException();
            }

            AsyncRequest = AsyncRequest.Repeat;
        }

        public virtual void Finish()
        {
            if (State != EccentricityState.ReadyToFinish)
            {
                throw new InvalidOperationException();
            }

            AsyncRequest = AsyncRequest.Finish;
        }

        /// <summary>
        /// Uses the unit chosen in the current Settings.
        /// </summary>
        protected string FormatWeight(Weight weight)
        {
            return RecordHelper.FormatWeight(weight, Settings.MeasurementUnit);
        }

        public ReadOnlyObservableCollection<Issue> Issues => PendingIssueProvider.Issues;
        public bool HasWarnings => PendingIssueProvider.HasWarnings;
        public bool HasErrors => PendingIssueProvider.HasErrors;
    }

}
