/*
 * Reads the serial number the balance holds and proposes the DSM device's number on activation. On
 * Finish it switches the balance to service mode, writes the number, restarts the balance and
 * stores a record of the old and new numbers. State and ErrorState drive the view model's
 * instruction, and each change raises PropertyChanged. Finish runs only in Editing or Error, so a
 * failed write can be retried after MainSerialNumber is corrected. Connector failures are rethrown
 * so the caller can ask for a connection; any other failure leaves the activity in Error with
 * InvalidSerialNumber.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Inspection
{
    /// <summary>
    /// Writes the serial number of the device in DSM into the balance: the balance is switched
    /// to service mode, the number written (the balance number of a compact balance, the bridge
    /// number of a modular one), the balance restarted and a record made.
    /// </summary>
    public abstract class SerialNumberBaseActivity : BaseActivity
    {
        protected static readonly ILogger BaseLogger = new Logger();
        protected readonly ICore _core;
        protected readonly IBalance _balance;
        protected readonly IRecordService _recordService;
        /// <summary>
        /// Starts in Editing, one of the two states in which Finish may run.
        /// </summary>
        private SerialNumberState _state = SerialNumberState.Editing;
        private ErrorState _errorState = ErrorState.NoError;
        private string _mainSerialNumber;
        private string _currentMainSerialNumber;

        protected SerialNumberBaseActivity(ICore core, IBalance balance, IBalanceModeManager modeManager, IRecordService recordService)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
            _balance = balance ?? throw new ArgumentNullException(nameof(balance));
            BalanceModeManager = modeManager ?? throw new ArgumentNullException(nameof(modeManager));
            _recordService = recordService ?? throw new ArgumentNullException(nameof(recordService));
        }

        public override string Name => Text.SerialNumberTitle;

        protected IBalanceModeManager BalanceModeManager { get; }

        public SerialNumberState State
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged();
            }
        }

        public ErrorState ErrorState
        {
            get { return _errorState; }
            set
            {
                _errorState = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The number to write, proposed from the device in DSM.
        /// </summary>
        public virtual string MainSerialNumber
        {
            get { return _mainSerialNumber; }
            set
            {
                _mainSerialNumber = value;
                RaisePropertyChanged(nameof(MainSerialNumber));
                // HasUnsavedData compares this value, so its change is announced as well.
                RaisePropertyChanged(nameof(HasUnsavedData));
            }
        }

        /// <summary>
        /// The number the balance holds now.
        /// </summary>
        public string CurrentMainSerialNumber
        {
            get { return _currentMainSerialNumber; }
            set
            {
                _currentMainSerialNumber = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// True while the activity is not Finished and the proposed number differs from the one the
        /// balance holds. For example, proposed "B123" against held "B120" is unsaved, but once
        /// Finish has set both to "B123" it is not.
        /// </summary>
        public override bool HasUnsavedData => State != SerialNumberState.Finished && MainSerialNumber != CurrentMainSerialNumber;

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The balance is read before the proposal is set; a ConnectorException from either
                // step becomes ConnectionRequiredException.
                CurrentMainSerialNumber = await _balance.GetSerialNumberAsync(cancellationToken);
                MainSerialNumber = _core.Context.DsmDevice.SerialNumber;
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
        }

        protected virtual Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            // The callback maps the mode manager's progress to State: AwaitingApprovedModeSwitch
            // is kept, and every other manager state shows SwitchingMode.
            return BalanceModeManager.EnsureModeAsync(BalanceMode.Service,
                state => State = state == BalanceModeManagerState.AwaitingApprovedModeSwitch
                    ? SerialNumberState.AwaitingApprovedModeSwitch
                    : SerialNumberState.SwitchingMode, cancellationToken);
        }

        /// <summary>
        /// Writes the number; a number the balance refuses leaves the activity in Error so that
        /// it can be corrected and written again, a lost connection is thrown on.
        /// </summary>
        public virtual async Task Finish()
        {
            // Only Editing and Error allow a write; a call while switching, loading or finished
            // throws.
            if (State != SerialNumberState.Editing && State != SerialNumberState.Error)
            {
                throw new InvalidOperationException();
            }

            // A blank or whitespace-only number is rejected before the balance is touched.
            if (string.IsNullOrWhiteSpace(MainSerialNumber))
            {
                ErrorState = ErrorState.InvalidSerialNumber;
                State = SerialNumberState.Error;
                return;
            }

            try
            {
                // The mode switch comes first, and only after it does State move to Loading for
                // the write and the restart.
                await SwitchBalanceMode(CancellationTokenSource.Token);
                State = SerialNumberState.Loading;
                CurrentTask = WriteSerialNumberAsync(CancellationTokenSource.Token);
                await CurrentTask;
                CurrentTask = _balance.RestartAsync(CancellationTokenSource.Token);
                await CurrentTask;
                // The record is made before CurrentMainSerialNumber is overwritten, because it
                // reads that property as the old number.
                CreateRecord();
                CurrentMainSerialNumber = MainSerialNumber;
                ErrorState = ErrorState.NoError;
                Result = ExecutorResult.Passed;
                // Result is set before State becomes Finished, and both are set before
                // RaiseCompleted.
                State = SerialNumberState.Finished;
                RaiseCompleted();
            }
            catch (ConnectorException exception)
            {
                // A lost connection is left as NoConnection for the view and is rethrown to the
                // caller.
                BaseLogger.Error(exception.Message);
                ErrorState = ErrorState.NoConnection;
                State = SerialNumberState.Error;
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure, including a refused number, is swallowed and shown as
                // InvalidSerialNumber so that the number can be corrected and written again.
                BaseLogger.Error(exception.Message);
                ErrorState = ErrorState.InvalidSerialNumber;
                State = SerialNumberState.Error;
            }
        }

        /// <summary>
        /// A compact balance takes the number as its balance serial number. Any other balance is
        /// cast to IModularBalance and gets it as the bridge serial number; a balance of neither
        /// kind makes the cast throw, which Finish reports as InvalidSerialNumber.
        /// </summary>
        private Task WriteSerialNumberAsync(CancellationToken cancellationToken)
        {
            if (_balance is ICompactBalance compactBalance)
            {
                return compactBalance.SetBalanceSerialNumberAsync(MainSerialNumber, cancellationToken);
            }

            return ((IModularBalance)_balance).SetBridgeSerialNumberAsync(MainSerialNumber, cancellationToken);
        }

        /// <summary>
        /// Stores one record keyed by the runtime type's full name, holding a title and the old and
        /// new numbers as parameters; StartRecord, AppendPart and FinishRecord are called in that
        /// order.
        /// </summary>
        protected virtual void CreateRecord()
        {
            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title { Key = "Balance:SerialNumberTitle" });
            formattedResult.AppendParameter(new Parameter { Key = "Balance:OldBalanceSerialNumber", Value = CurrentMainSerialNumber });
            formattedResult.AppendParameter(new Parameter { Key = "Balance:NewBalanceSerialNumber", Value = MainSerialNumber });
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);
        }
    }
}
