/*
 * Adapts a PumpStirrerManTestActivity to the checklist UI. It passes through the activity's test
 * state, results and errors, wraps each manual rack, tower and arm operation in a command, and
 * turns the current test state into the instruction shown to the user. Every PropertyChanged from
 * the activity re-raises the derived properties and re-queries all commands, so enablement follows
 * the activity's state without polling. Most commands, and Proceed, are enabled only in ready,
 * failed, rack-done or remove-rack states, while StopRack is enabled only while the rack is
 * turning.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest
{
    public class PumpStirrerManTestActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// Same object handed to the base constructor, kept here with its concrete type so the
        /// test-specific members can be reached; every value this view model shows is read from it
        /// on demand.
        /// </summary>
        private readonly PumpStirrerManTestActivity _activity;

        public DelegateCommand ManOpRackCcwAsyncCommand { get; }

        public DelegateCommand ManOpRackCwAsyncCommand { get; }

        public DelegateCommand StopRackAsyncCommand { get; }

        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        public DelegateCommand RunTowerTestAAsyncCommand { get; }

        public DelegateCommand RunTowerTestBAsyncCommand { get; }

        public DelegateCommand RunArmTestAAsyncCommand { get; }

        public DelegateCommand RunArmTestBAsyncCommand { get; }


        /// <summary>
        /// Checklist-level state, separate from the test state below; the Instruction getter falls
        /// back to it. It is not re-raised by the activity handler, so bindings are not told when
        /// it changes.
        /// </summary>
        public ChecklistActivityState ActActivityState
        {
            get
            {
                return _activity.State;
            }
        }

        public PumpStirrerManTestState ActPumpStirrerManTestState
        {
            get
            {
                return _activity.ActMechanicsTestState;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<IDrabeBexTestStepResult> ResultsList
        {
            get
            {
                return _activity.ResultsList;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<IDrabeBexTestError> ErrorList
        {
            get
            {
                return _activity.ErrorList;
            }
        }

        public bool HasTowerA => _activity.HasTowerA;

        public bool HasTowerB => _activity.HasTowerB;

        public bool HasArmA => _activity.HasArmA;

        public bool HasArmB => _activity.HasArmB;


        /// <summary>
        /// Read only by the failure-state instruction, where it is shown in quotes after the
        /// device-message caption.
        /// </summary>
        private string DeviceMessage => _activity.DeviceMessage;


        /// <summary>
        /// Picks the text by test state first. States without a case here, such as RunningState or
        /// ReadyToFinishState, fall to the checklist state: Passed, Failed or Leaked yield the
        /// finish hint, and anything else throws ArgumentOutOfRangeException.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (ActPumpStirrerManTestState)
                {
                    case PumpStirrerManTestState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);

                    case PumpStirrerManTestState.ReadyState:
                        return new Instruction(DrabeBexText.ClickTheTestButton);

                    case PumpStirrerManTestState.RackCcwFailedTestState:
                    case PumpStirrerManTestState.RackCwFailedTestState:
                    case PumpStirrerManTestState.TowerATestFailedState:
                    case PumpStirrerManTestState.TowerBTestFailedState:
                    case PumpStirrerManTestState.ArmATestFailedState:
                    case PumpStirrerManTestState.ArmBTestFailedState:
                        // The \r starts a new line and the escaped quotes wrap the device message,
                        // so an empty message still shows as a pair of quotes.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r\"" + DeviceMessage + "\"", DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.AlertOctagon);

                    case PumpStirrerManTestState.TowerATestState:
                    case PumpStirrerManTestState.TowerBTestState:
                    case PumpStirrerManTestState.ArmATestState:
                    case PumpStirrerManTestState.ArmBTestState:
                        return new Instruction(DrabeBexText.TestIsRunning, DrabeBexText.PleaseWait);

                    case PumpStirrerManTestState.RackIsTurningState:
                        return new Instruction(DrabeBexText.RackIsTurning);

                    case PumpStirrerManTestState.RackTestDoneState:
                        return new Instruction(DrabeBexText.SelectPassedOrFailed, DrabeBexText.ClickAnyControlToContinue);

                    case PumpStirrerManTestState.RemoveRackState:
                        return new Instruction(DrabeBexText.PleaseRemoveTheRack, DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.HandRight);

                    default:
                        switch (_activity.State)
                        {
                            case ChecklistActivityState.PassedState:
                            case ChecklistActivityState.FailedState:
                            case ChecklistActivityState.LeakedState:
                                return new Instruction(DrabeBexText.ClickTheTestButton, DrabeBexText.ClickFinishToEndTheTask);

                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }

        #region constructor

        public PumpStirrerManTestActivityViewModel(PumpStirrerManTestActivity activity)
            : base(activity)
        {
            _activity = activity;

            // äußerliche Tests
            ManOpRackCcwAsyncCommand = new DelegateCommand(async () => await _activity.ManOpRackCcwAsync(), CanDo);
            ManOpRackCwAsyncCommand = new DelegateCommand(async () => await _activity.ManOpRackCwAsync(), CanDo);
            // The only command gated by CanDoIfTurning, so it is the one control usable while the
            // rack turns, when CanDo disables all the others.
            StopRackAsyncCommand = new DelegateCommand(async () => await _activity.StopRackAsync(), CanDoIfTurning);
            ResetMechanicsAsyncCommand = new DelegateCommand(async () => await _activity.ResetMechanicsAsync(), CanDo);
            RunTowerTestAAsyncCommand = new DelegateCommand(async () => await _activity.ManOpTowerAAsync(), CanDo);
            RunTowerTestBAsyncCommand = new DelegateCommand(async () => await _activity.ManOpTowerBAsync(), CanDo);
            RunArmTestAAsyncCommand = new DelegateCommand(async () => await _activity.ManOpArmAAsync(), CanDo);
            RunArmTestBAsyncCommand = new DelegateCommand(async () => await _activity.ManOpArmBAsync(), CanDo);
            
            // Announces the hardware flags once after construction; the activity handler does not
            // repeat this, so later changes to these flags on the activity are not announced by
            // this class.
            RaisePropertyChanged(nameof(HasArmA));
            RaisePropertyChanged(nameof(HasArmB));
            RaisePropertyChanged(nameof(HasTowerA));
            RaisePropertyChanged(nameof(HasTowerB));
            // Überwachungen
            _activity.PropertyChanged += _activity_PropertyChanged; // hole Benachrichtigungen im ViewModel
        }

        /// <summary>
        /// Runs for any property change on the activity, whatever its name. It re-announces the
        /// instruction, test state, results and proceed label, then re-queries every command's
        /// CanExecute, which is how the buttons enable and disable as the state moves. ErrorList
        /// and ActActivityState are not re-raised here.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActPumpStirrerManTestState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));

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

        #endregion constructor

        #region commmon

        /// <summary>
        /// True in ready, in any of the six failed states, in rack done and in remove rack. False
        /// during reset, running tests and rack turning, so the manual commands stay disabled while
        /// one of these is in progress.
        /// </summary>
        private bool CanDo()
        {
            return ActPumpStirrerManTestState == PumpStirrerManTestState.ReadyState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.RackCcwFailedTestState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.RackCwFailedTestState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.TowerATestFailedState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.TowerBTestFailedState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.ArmATestFailedState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.ArmBTestFailedState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.RemoveRackState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.RackTestDoneState;
        }

        /// <summary>
        /// Counterpart for the stop command: true only in RackIsTurningState.
        /// </summary>
        private bool CanDoIfTurning()
        {
            return ActPumpStirrerManTestState == PumpStirrerManTestState.RackIsTurningState;
        }

        /// <summary>
        /// Overrides a void member, so the task cannot be returned. The resulting state changes
        /// reach the view through the PropertyChanged handler, not through this call.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Accepts the same nine states as CanDo, listed in a different order; editing one list
        /// does not change the other.
        /// </summary>
        public override bool CanProceed()
        {
            return ActPumpStirrerManTestState == PumpStirrerManTestState.ReadyState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.RackCcwFailedTestState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.RackCwFailedTestState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.TowerATestFailedState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.TowerBTestFailedState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.ArmATestFailedState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.ArmBTestFailedState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.RackTestDoneState ||
                   ActPumpStirrerManTestState == PumpStirrerManTestState.RemoveRackState;
                   
        }

        #endregion
    }
}
