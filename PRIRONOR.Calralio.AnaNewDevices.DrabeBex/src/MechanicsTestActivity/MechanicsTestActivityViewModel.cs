/*
 * Adapts a MechanicsTestActivity for a checklist view. It passes the activity's state, result and
 * error lists and hardware presence flags through as properties. It maps the mechanics test state
 * to an on-screen Instruction and wraps the activity's async rack, tower, arm and reset operations
 * in DelegateCommands. Whenever the activity raises PropertyChanged, it re-raises notifications
 * for its own properties and re-evaluates every command, so what is enabled follows the activity's
 * current state. CanDo, CanDoIfTurningOrError and CanProceed decide enablement by reading
 * ActMechanicsTestState at call time.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Style;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.MechanicsTestActivity
{
    using Prism.Commands;
    using System;
    using System.Collections.ObjectModel;
    using Properties;
    using PRIRONOR.Calralio.Style.Controls;
    using Activity.Checklist;

    public class MechanicsTestActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// The activity whose state drives every property and command here; the same instance is
        /// handed to the base class.
        /// </summary>
        private readonly MechanicsTestActivity _activity;

        /// <summary>
        /// Each command awaits one operation of the activity; all except StopRackAsyncCommand are
        /// gated by CanDo.
        /// </summary>
        public DelegateCommand ManOpRackCcwAsyncCommand { get; }
        public DelegateCommand ManOpRackCwAsyncCommand { get; }
        public DelegateCommand StopRackAsyncCommand { get; }
        public DelegateCommand ResetMechanicsAsyncCommand { get; }
        public DelegateCommand RunTowerTestAAsyncCommand { get; }
        public DelegateCommand RunTowerTestBAsyncCommand { get; }
        public DelegateCommand RunArmTestAAsyncCommand { get; }
        public DelegateCommand RunArmTestBAsyncCommand { get; }

        /// <summary>
        /// These properties read through to the activity on every get and store nothing, so views
        /// learn of changes only through the notifications raised in _activity_PropertyChanged.
        /// </summary>
        public ChecklistActivityState ActActivityState => _activity.State;
        public MechanicsTestState ActMechanicsTestState => _activity.ActMechanicsTestState;
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;
        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;
        /// <summary>
        /// Private because it is used only to embed the device's text in the failure instruction.
        /// </summary>
        private string DeviceMessage => _activity.DeviceMessage;
        public bool HasTowerA => _activity.HasTowerA;
        public bool HasTowerB => _activity.HasTowerB;
        public bool HasArmA => _activity.HasArmA;
        public bool HasArmB => _activity.HasArmB;
        public bool HasRack => _activity.HasRack;

        public override Instruction Instruction
        {
            get
            {
                // Test-specific states take precedence, while ReadyState and Halt match nothing
                // here and fall through to the checklist state switch below.
                switch (ActMechanicsTestState)
                {
                    case MechanicsTestState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    // For any failed test, the header shows the device message on a new line in
                    // double quotes; with DeviceMessage "timeout" it ends in \r"timeout".
                    case MechanicsTestState.RackCcwFailedTestState:
                    case MechanicsTestState.RackCwFailedTestState:
                    case MechanicsTestState.TowerATestFailedState:
                    case MechanicsTestState.TowerBTestFailedState:
                    case MechanicsTestState.ArmATestFailedState:
                    case MechanicsTestState.ArmBTestFailedState:
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r\"" + DeviceMessage + @"""",DrabeBexText.ClickResetMechanicsToContinue, InstructionCharacter.Error);
                    case MechanicsTestState.TowerATestState:
                    case MechanicsTestState.TowerBTestState:
                    case MechanicsTestState.ArmATestState:
                    case MechanicsTestState.ArmBTestState:
                        return new Instruction(DrabeBexText.TestIsRunning, DrabeBexText.PleaseWait);
                    case MechanicsTestState.RackIsTurningCwState:
                    case MechanicsTestState.RackIsTurningCcwState:
                        return new Instruction(DrabeBexText.RackIsTurning, DrabeBexText.ThenSelectTheCorrespondingResult);
                    case MechanicsTestState.RackTestDoneState:
                        return new Instruction(DrabeBexText.IsTheRackTurningWithoutProblems, DrabeBexText.SelectPassedOrFailed);
                    case MechanicsTestState.RemoveRackState:
                        // Removing the rack is the only instruction that uses the moving
                        // bottom-arrow character.
                        return new Instruction(DrabeBexText.PleaseRemoveTheRack, DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.BottomArrowMoving);
                }

                // Any value not listed throws ArgumentOutOfRangeException, so
                // Instruction must not be read in those states unless a test state above has
                // already matched.
                switch (_activity.State)
                {
                    case ChecklistActivityState.NotStarted:
                    case ChecklistActivityState.InProcess:
                    case ChecklistActivityState.Aborted:
                    case ChecklistActivityState.Done:
                        return new Instruction(DrabeBexText.ClickTheTestButton, DrabeBexText.ClickFinishToEndTheTask);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public MechanicsTestActivityViewModel(MechanicsTestActivity activity) : base(activity)
        {
            _activity = activity;

            // Because the lambdas are async, Execute returns once the awaited call yields, and the
            // resulting state change reaches the commands later through PropertyChanged.
            ManOpRackCcwAsyncCommand = new DelegateCommand(async () => { await _activity.ManOpRackCcwAsync(); }, CanDo);
            ManOpRackCwAsyncCommand = new DelegateCommand(async () => { await _activity.ManOpRackCwAsync(); }, CanDo);
            StopRackAsyncCommand = new DelegateCommand(async () => { await _activity.StopRackAsync(); }, CanDoIfTurningOrError);
            ResetMechanicsAsyncCommand = new DelegateCommand(async () => { await _activity.ResetMechanicsAsync(); }, CanDo);
            RunTowerTestAAsyncCommand = new DelegateCommand(async () => { await _activity.ManOpTowerAAsync(); }, CanDo);
            RunTowerTestBAsyncCommand = new DelegateCommand(async () => { await _activity.ManOpTowerBAsync(); }, CanDo);
            RunArmTestAAsyncCommand = new DelegateCommand(async () => { await _activity.ManOpArmAAsync(); }, CanDo);
            RunArmTestBAsyncCommand = new DelegateCommand(async () => { await _activity.ManOpArmBAsync(); }, CanDo);

            // The subscription comes last because the handler calls RaiseCanExecuteChanged on
            // every command, so all of them must already be assigned when the first notification
            // arrives.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Ignores e.PropertyName, so any change on the activity re-raises all the listed
        /// properties and refreshes every command, including the base ProceedCommand.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActMechanicsTestState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));
            RaisePropertyChanged(nameof(HasArmA));
            RaisePropertyChanged(nameof(HasArmB));
            RaisePropertyChanged(nameof(HasTowerA));
            RaisePropertyChanged(nameof(HasTowerB));
            RaisePropertyChanged(nameof(HasRack));
            ProceedCommand.RaiseCanExecuteChanged();
            ManOpRackCcwAsyncCommand.RaiseCanExecuteChanged();
            ManOpRackCwAsyncCommand.RaiseCanExecuteChanged();
            StopRackAsyncCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            RunTowerTestAAsyncCommand.RaiseCanExecuteChanged();
            RunTowerTestBAsyncCommand.RaiseCanExecuteChanged();
            RunArmTestAAsyncCommand.RaiseCanExecuteChanged();
            RunArmTestBAsyncCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// True in ReadyState, Halt, the six failed states and RemoveRackState; in the reset,
        /// running and turning states the guarded commands report that they cannot execute.
        /// </summary>
        private bool CanDo()
        {
            return ActMechanicsTestState == MechanicsTestState.ReadyState ||
                   ActMechanicsTestState == MechanicsTestState.Halt ||
                   ActMechanicsTestState == MechanicsTestState.RackCcwFailedTestState ||
                   ActMechanicsTestState == MechanicsTestState.RackCwFailedTestState ||
                   ActMechanicsTestState == MechanicsTestState.TowerATestFailedState ||
                   ActMechanicsTestState == MechanicsTestState.TowerBTestFailedState ||
                   ActMechanicsTestState == MechanicsTestState.ArmATestFailedState ||
                   ActMechanicsTestState == MechanicsTestState.ArmBTestFailedState ||
                   ActMechanicsTestState == MechanicsTestState.RemoveRackState;
        }
        /// <summary>
        /// Allows stopping while the rack turns in either direction, in Halt and in
        /// RackCwFailedTestState, and disables it in every other state.
        /// </summary>
        private bool CanDoIfTurningOrError()
        {
            return ActMechanicsTestState == MechanicsTestState.RackIsTurningCwState ||
                ActMechanicsTestState == MechanicsTestState.RackIsTurningCcwState ||
                ActMechanicsTestState == MechanicsTestState.Halt ||
                ActMechanicsTestState == MechanicsTestState.RackCwFailedTestState;
        }

        /// <summary>
        /// async void to fit the base signature, so the caller does not wait for the activity's
        /// Proceed to finish.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Uses the same states as CanDo and additionally requires HasErrors to be false; for
        /// example, in ReadyState with HasErrors true it returns false.
        /// </summary>
        public override bool CanProceed()
        {
            return (ActMechanicsTestState == MechanicsTestState.ReadyState ||
                    ActMechanicsTestState == MechanicsTestState.Halt ||
                    ActMechanicsTestState == MechanicsTestState.RackCcwFailedTestState ||
                    ActMechanicsTestState == MechanicsTestState.RackCwFailedTestState ||
                    ActMechanicsTestState == MechanicsTestState.TowerATestFailedState ||
                    ActMechanicsTestState == MechanicsTestState.TowerBTestFailedState ||
                    ActMechanicsTestState == MechanicsTestState.ArmATestFailedState ||
                    ActMechanicsTestState == MechanicsTestState.ArmBTestFailedState ||
                    ActMechanicsTestState == MechanicsTestState.RemoveRackState) && !HasErrors;
        }

    }
}
