/*
 * Runs the system number step as a state machine, and the view model follows its State through
 * PropertyChanged. OnInitializeAsync reads both numbers and moves from InitializeState to
 * ReadyState. Edit opens EditState from ReadyState or ErrorState. SaveAsync switches the balance
 * mode, writes the entered module number, reads both numbers back and writes a record before
 * ReadyToFinishState, and Finish ends the step. Start-up and saving both use
 * ReadSystemNumbersAsync, so they leave the three number properties in the same shape.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Data.SystemNumber
{
    /// <summary>
    /// The system numbers of a modular balance: the evaluation unit's and the weighing module's, as the balance's
    /// system index list (XP0345, rows 1 and 2) holds them. The technician corrects the module's number when a module
    /// was exchanged; the balance takes it in service mode, and the record holds the numbers before and after.
    /// </summary>
    public class SystemNumberActivity : BaseActivity
    {
        /// <summary>
        /// Both indexes are compared with the second field of each list row when reading, and
        /// ModuleIndex is also the first argument when writing.
        /// </summary>
        private const string EvaluationUnitIndex = "1";
        private const string ModuleIndex = "2";

        private readonly IRecordService _recordService;
        private readonly ISicsClient _sicsClient;
        private readonly IBalanceModeManager _balanceModeManager;
        private SystemNumberActivityState _state;
        private string _systemNumberEvaluationUnit;
        private string _systemNumberModule;
        private string _newSystemNumberModule;

        public SystemNumberActivity(IModularBalance modularBalance, IRecordService recordService, ISicsClient sicsClient,
            IBalanceModeManager balanceModeManager, ICore core, IEventNotifier eventNotifier)
        {
            ModularBalance = modularBalance ?? throw new ArgumentNullException(nameof(modularBalance));
            _recordService = recordService ?? throw new ArgumentNullException(nameof(recordService));
            _sicsClient = sicsClient ?? throw new ArgumentNullException(nameof(sicsClient));
            _balanceModeManager = balanceModeManager ?? throw new ArgumentNullException(nameof(balanceModeManager));
            Core = core ?? throw new ArgumentNullException(nameof(core));
            // Unlike the other dependencies, the event notifier is stored without a null check.
            EventNotifier = eventNotifier;
        }

        public override string Name => Text.SystemNumberTitle;

        protected IModularBalance ModularBalance { get; }

        protected ICore Core { get; }

        protected IEventNotifier EventNotifier { get; }

        public SystemNumberActivityState State
        {
            get => _state;
            protected set
            {
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        public string SystemNumberEvaluationUnit
        {
            get => _systemNumberEvaluationUnit;
            private set
            {
                _systemNumberEvaluationUnit = value;
                RaisePropertyChanged(nameof(SystemNumberEvaluationUnit));
            }
        }

        public string SystemNumberModule
        {
            get => _systemNumberModule;
            private set
            {
                _systemNumberModule = value;
                RaisePropertyChanged(nameof(SystemNumberModule));
            }
        }

        /// <summary>
        /// The number the technician enters for the weighing module.
        /// </summary>
        public string NewSystemNumberModule
        {
            get => _newSystemNumberModule;
            set
            {
                _newSystemNumberModule = value;
                RaisePropertyChanged(nameof(NewSystemNumberModule));
            }
        }

        /// <summary>
        /// Unsaved data is reported while the user edits and while a save switches modes, but not
        /// while a mode switch waits for approval.
        /// </summary>
        public override bool HasUnsavedData => State == SystemNumberActivityState.EditState || State == SystemNumberActivityState.SwitchingMode;

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // This check runs before State is set, so a disconnected balance throws with State
            // still at its default value.
            if (Core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            State = SystemNumberActivityState.InitializeState;
            try
            {
                await ReadSystemNumbersAsync(cancellationToken);
                State = SystemNumberActivityState.ReadyState;
            }
            catch (Exception) when (!cancellationToken.IsCancellationRequested)
            {
                // The filter keeps cancellations out of this branch, so a cancelled start stays in
                // InitializeState; any other failure is marked as final and rethrown.
                State = SystemNumberActivityState.NotPossibleToContinue;
                throw;
            }
        }

        /// <summary>
        /// Reads both system numbers again.
        /// </summary>
        public async Task ReadSystemNumbersAsync(CancellationToken cancellationToken)
        {
            // Each stays null when the list has no row for its index, and the matching property
            // then becomes null.
            string evaluationUnit = null;
            string module = null;
            await new ListReadCommand(_sicsClient, data =>
            {
                // Every row must have exactly three fields, with the index second and the number
                // third; the first field is not used. A row (x, 2, 123) sets module to 123, rows
                // with other indexes are ignored, and a repeated index keeps its last value.
                if (data.Count != 3)
                {
                    throw new ResponseParsingException();
                }

                if (data[1] == EvaluationUnitIndex)
                {
                    evaluationUnit = data[2];
                }
                else if (data[1] == ModuleIndex)
                {
                    module = data[2];
                }
            }, "XP0345") { TimeoutMs = 10000 }.ExecuteAsync(cancellationToken, true, false);
            // The properties are set only after the whole list has been read, so a read that
            // throws leaves the old numbers in place.
            SystemNumberEvaluationUnit = evaluationUnit;
            SystemNumberModule = module;
            // Resetting the entry to the number just read discards anything typed but not saved.
            NewSystemNumberModule = module;
        }

        public void Edit()
        {
            if (State != SystemNumberActivityState.ReadyState && State != SystemNumberActivityState.ErrorState)
            {
                throw new InvalidOperationException();
            }

            State = SystemNumberActivityState.EditState;
        }

        /// <summary>
        /// Writes the entered module number in service mode and reads both numbers back; an empty number or one the
        /// balance refuses leaves the activity in its error state with the old numbers.
        /// </summary>
        public async Task SaveAsync(CancellationToken cancellationToken)
        {
            if (State != SystemNumberActivityState.EditState)
            {
                throw new InvalidOperationException();
            }

            // Blank input stops here, before any mode switch or write.
            if (string.IsNullOrWhiteSpace(NewSystemNumberModule))
            {
                State = SystemNumberActivityState.ErrorState;
                return;
            }

            // The old number is kept before the read-back overwrites SystemNumberModule, so the
            // record can show the number before and after the change.
            string oldModule = SystemNumberModule;
            // The callback turns the manager's progress into activity states:
            // AwaitingApprovedModeSwitch maps to its own state, and every other progress state
            // shows as SwitchingMode.
            await _balanceModeManager.EnsureModeAsync(BalanceMode.Service,
                state => State = state == BalanceModeManagerState.AwaitingApprovedModeSwitch
                    ? SystemNumberActivityState.AwaitingApprovedModeSwitch
                    : SystemNumberActivityState.SwitchingMode, cancellationToken);
            try
            {
                // The entry is trimmed before sending, so " 123 " is written as "123".
                await new StatusCommand(_sicsClient, "XP0345").AddArgument(ModuleIndex).AddArgument(NewSystemNumberModule.Trim())
                    .ExecuteAsync(cancellationToken);
            }
            catch (CommandFailedException)
            {
                // Only CommandFailedException is caught here; other exceptions propagate and leave
                // State at the last mode-switch state.
                State = SystemNumberActivityState.ErrorState;
                return;
            }

            // The record must be written after this read-back, because it takes the evaluation
            // unit and the new module number from the properties this call refreshes.
            await ReadSystemNumbersAsync(cancellationToken);
            CreateRecord(oldModule);
            State = SystemNumberActivityState.ReadyToFinishState;
        }

        /// <summary>
        /// Finish has no state check; the view model calls it only in ReadyToFinishState.
        /// </summary>
        public void Finish()
        {
            State = SystemNumberActivityState.FinishedState;
            RaiseCompleted();
        }

        private void CreateRecord(string oldModule)
        {
            // The record holds one part: a title and three parameters, with the old module number
            // under the From key, placed before the read-back module number.
            _recordService.StartRecord(GetType().FullName);
            var result = new FormattedResult();
            result.AppendTitle(new Title { Key = "Balance:SystemNumberTitle" });
            result.AppendParameter(new TranslatableParameter { Key = "Balance:SystemNumberEvaluationUnit", Value = SystemNumberEvaluationUnit });
            result.AppendParameter(new TranslatableParameter { Key = "Balance:From", Value = oldModule });
            result.AppendParameter(new TranslatableParameter { Key = "Balance:SystemNumberModule", Value = SystemNumberModule });
            _recordService.AppendPart(result);
            _recordService.FinishRecord(null);
        }
    }
}
