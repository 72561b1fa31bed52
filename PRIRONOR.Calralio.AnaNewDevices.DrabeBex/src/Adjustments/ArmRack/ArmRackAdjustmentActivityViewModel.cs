/*
 * Drives the arm and rack adjustment screen of a checklist activity by turning the state of an
 * ArmRackAdjustmentActivity into instruction text, a proceed label and command enablement. Every
 * command hands its work to a method on the activity, and its can-execute guard reads the
 * activity's current adjustment state. The view model keeps no state of its own. When the activity
 * raises PropertyChanged, it re-announces its derived properties and re-checks every command, so
 * the buttons only refresh when the activity raises that event. Resetting the XY adjustment first
 * asks the view for a yes/no confirmation.
 */
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Properties;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.ArmRack
{
    public class ArmRackAdjustmentActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// The same object is also given to the base class; every state, result and arm flag below
        /// is read from it on each access rather than copied.
        /// </summary>
        private readonly ArmRackAdjustmentActivity _activity;
        
        public DelegateCommand RotateRackCwAsyncCommand { get; }
        public DelegateCommand RotateRackCcwAsyncCommand { get; }
        public DelegateCommand MoveArmAInAsyncCommand { get; }
        public DelegateCommand MoveArmAOutAsyncCommand { get; }
        public DelegateCommand MoveArmBInAsyncCommand { get; }
        public DelegateCommand MoveArmBOutAsyncCommand { get; }
        public DelegateCommand CheckOppositeBeakerPositionAsyncCommand { get; }
        public DelegateCommand CheckLastBeakerPositionAsyncCommand { get; }
        public DelegateCommand ResetXyAdjustmentAsyncCommand { get; }
        public InteractionRequest<IConfirmation> ResetConfirmationRequest { get; }
        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        /// <summary>
        /// Read live on each access, so the bound value only updates when the handler below raises
        /// a notification.
        /// </summary>
        public ArmRackAdjustmentState ActArmRackAdjustmentState => _activity.ActArmRackAdjustmentState;

        public System.Collections.ObjectModel.ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;

        public System.Collections.ObjectModel.ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;

        public bool HasArmA => _activity.HasArmA;
        public bool HasArmB => _activity.HasArmB;
        /// <summary>
        /// Used only to build the failure instruction, so it is private and gets no change
        /// notification of its own.
        /// </summary>
        private string DeviceMessage => _activity.DeviceMessage;

        /// <summary>
        /// Chooses a heading and hint for the current adjustment state. Some states share one text,
        /// for example all three moving states that only say "Moving".
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (ActArmRackAdjustmentState)
                {
                    case ArmRackAdjustmentState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    case ArmRackAdjustmentState.MovingTowerAFailedState:
                    case ArmRackAdjustmentState.MovingTowerBFailedState:
                    case ArmRackAdjustmentState.MovingArmAFailedState:
                    case ArmRackAdjustmentState.MovingArmBFailedState:
                    case ArmRackAdjustmentState.MovingRackFailedState:
                    case ArmRackAdjustmentState.SaveXyAdjustmentFailedState:
                    case ArmRackAdjustmentState.ResetXyAdjustmentFailedSate:
                    case ArmRackAdjustmentState.MoveDeviceFailedSate:
                        // The device message is wrapped in quotes after a carriage return: a
                        // message of Timeout gives MessageFromDevice followed by \r"Timeout",
                        // shown with the Failed character.
                        return new Instruction(
                            DrabeBexText.MessageFromDevice + "\r\"" + DeviceMessage + "\"",
                            DrabeBexText.ClickAnyControlToContinue,
                            InstructionCharacter.Failed
                        );
                    case ArmRackAdjustmentState.MovingTowerARunningState:
                    case ArmRackAdjustmentState.MovingTowerBRunningState:
                    case ArmRackAdjustmentState.MovingArmARunningState:
                    case ArmRackAdjustmentState.MovingArmBRunningState:
                    case ArmRackAdjustmentState.MovingRackRunningState:
                        return new Instruction(DrabeBexText.TestIsRunning, DrabeBexText.PleaseWait);
                    case ArmRackAdjustmentState.MovingRackDoneState:
                        return new Instruction(DrabeBexText.SelectPassedOrFailed, DrabeBexText.ClickAnyControlToContinue);
                    case ArmRackAdjustmentState.ResetXyAdjustmentSate:
                        return new Instruction(DrabeBexText.ResettingArmRackAdjustment, DrabeBexText.PleaseWait);
                    case ArmRackAdjustmentState.MountRackState:
                        return new Instruction(DrabeBexText.PleaseMountTheRack, DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.Continue);
                    case ArmRackAdjustmentState.ReadyState:
                        return new Instruction(DrabeBexText.RackTowerAdjustmentPreparation, DrabeBexText.ClickNextToStartTheAdjustment);
                    case ArmRackAdjustmentState.StartXyAdjustmentState:
                        return new Instruction(DrabeBexText.PreparingTheAdjustment, DrabeBexText.PleaseWait);
                    case ArmRackAdjustmentState.MoveDeviceState:
                        return new Instruction(DrabeBexText.Moving, DrabeBexText.PleaseWait);
                    // The KF check comes first, so a KF device gets the rack-only text even when
                    // it has arms. Other devices get the rack-and-arms text if at least one arm is
                    // present.
                    case ArmRackAdjustmentState.DoAdjustStepState:
                        if (_activity.IsKfDevice)
                        {
                            return new Instruction(DrabeBexText.AdjustTheRackAccordinglyTheDocument,
                                DrabeBexText.ClickNextToLoadTheAdjustment);
                        }
                        if (HasArmA || HasArmB)
                        {
                            return new Instruction(string.Format(DrabeBexText.AdjustTheRackAndArmsAccordinglyTheDocument),
                                DrabeBexText.ClickNextToLoadTheAdjustment);
                        }
                        return new Instruction(DrabeBexText.AdjustTheRackAccordinglyTheDocument,
                                                DrabeBexText.ClickNextToLoadTheAdjustment);
                    case ArmRackAdjustmentState.TestAdjustmentState:
                        return new Instruction(DrabeBexText.TestTheOppositeAndLastPositionDocument,
                            DrabeBexText.ClickFinishToFinishTheAdjustment);
                    case ArmRackAdjustmentState.CheckOppositeBeakerPosition:
                    case ArmRackAdjustmentState.CheckLastBeakerPosition:
                        return new Instruction(DrabeBexText.Moving, DrabeBexText.PleaseWait);
                    case ArmRackAdjustmentState.CheckOppositeBeakerPositionWaitResultState:
                        return new Instruction(DrabeBexText.IsTheOppositePositionCentered, DrabeBexText.SelectPassedOrFailed);
                    case ArmRackAdjustmentState.CheckLastBeakerPositionWaitResultState:
                        return new Instruction(DrabeBexText.IsTheLastPositionCentered, DrabeBexText.SelectPassedOrFailed);
                    case ArmRackAdjustmentState.SaveXyAdjustmentState:
                        return new Instruction(DrabeBexText.SavingAdjustDate, DrabeBexText.PleaseWait);
                    // States with no case of their own, RemoveRackState among them, fall back to
                    // the checklist state. Running, AwaitingProceed and Done show the generic test
                    // prompt, while NotRunning or any other value throws
                    // ArgumentOutOfRangeException from the getter.
                    default:
                        switch (_activity.State)
                        {
                            case ChecklistActivityState.Running:
                            case ChecklistActivityState.AwaitingProceed:
                            case ChecklistActivityState.Done:
                                return new Instruction(
                                    DrabeBexText.ClickTheTestButton,
                                    DrabeBexText.ClickFinishToEndTheTask
                                );
                            case ChecklistActivityState.NotRunning:
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }

        /// <summary>
        /// Wires six movement commands to CanMove, the two position checks to CanTest, and both
        /// reset commands to CanDo.
        /// </summary>
        public ArmRackAdjustmentActivityViewModel(ArmRackAdjustmentActivity activity) : base(activity)
        {
            _activity = activity;
            
            RotateRackCwAsyncCommand = new DelegateCommand(async () => await _activity.RotateRackCw(),CanMove);
            RotateRackCcwAsyncCommand = new DelegateCommand(async () => await _activity.RotateRackCcw(),CanMove);
            MoveArmAInAsyncCommand = new DelegateCommand(async () => await _activity.ArmAAdjustmentStepIn(), CanMove);
            MoveArmAOutAsyncCommand = new DelegateCommand(async () => await _activity.ArmAAdjustmentStepOut(), CanMove);
            MoveArmBInAsyncCommand = new DelegateCommand(async () => await _activity.ArmBAdjustmentStepIn(), CanMove);
            MoveArmBOutAsyncCommand = new DelegateCommand(async () => await _activity.ArmBAdjustmentStepOut(), CanMove);
            CheckOppositeBeakerPositionAsyncCommand = new DelegateCommand(async () => await _activity.CheckOppositeBeakerPositionAsync(), CanTest);
            CheckLastBeakerPositionAsyncCommand = new DelegateCommand(async () => await _activity.CheckLastBeakerPositionAsync(), CanTest);
            // Created before the reset command, whose delegate raises this request.
            ResetConfirmationRequest = new InteractionRequest<IConfirmation>();
            ResetXyAdjustmentAsyncCommand = new DelegateCommand(async () => await ResetXyAdjustment(), CanDo);
            ResetMechanicsAsyncCommand = new DelegateCommand(async () => await _activity.ResetMechanicsAsync(), CanDo);

            // Subscribed only after every command exists, because the handler calls
            // RaiseCanExecuteChanged on all of them and would hit a null command if an event
            // arrived earlier.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }
        
        /// <summary>
        /// Ignores which property changed and re-announces everything that derives from the state.
        /// One activity event therefore refreshes the instruction, the label, the arm visibility
        /// and all command states together.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActArmRackAdjustmentState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));
            RaisePropertyChanged(nameof(HasArmA));
            RaisePropertyChanged(nameof(HasArmB));
            // ProceedCommand comes from the base class. Re-checking it lets CanProceed react both
            // to the new state and to HasErrors.
            ProceedCommand.RaiseCanExecuteChanged();
            RotateRackCwAsyncCommand.RaiseCanExecuteChanged();
            RotateRackCcwAsyncCommand.RaiseCanExecuteChanged();
            MoveArmAInAsyncCommand.RaiseCanExecuteChanged();
            MoveArmAOutAsyncCommand.RaiseCanExecuteChanged();
            MoveArmBInAsyncCommand.RaiseCanExecuteChanged();
            MoveArmBOutAsyncCommand.RaiseCanExecuteChanged();
            CheckOppositeBeakerPositionAsyncCommand.RaiseCanExecuteChanged();
            CheckLastBeakerPositionAsyncCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            ResetXyAdjustmentAsyncCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Only the opposite and last beaker checks use this, so they are enabled solely in
        /// TestAdjustmentState.
        /// </summary>
        private bool CanTest()
        {
            return ActArmRackAdjustmentState == ArmRackAdjustmentState.TestAdjustmentState;
        }

        /// <summary>
        /// Shared by both reset commands. It allows the ready state, the removal and rack-done
        /// states, and most failure states, but no running state and not SaveXy or MovingRack in
        /// progress.
        /// </summary>
        private bool CanDo()
        {
            return ActArmRackAdjustmentState == ArmRackAdjustmentState.ReadyState
                   || ActArmRackAdjustmentState == ArmRackAdjustmentState.MovingRackFailedState
                   || ActArmRackAdjustmentState == ArmRackAdjustmentState.MovingTowerAFailedState
                   || ActArmRackAdjustmentState == ArmRackAdjustmentState.ResetXyAdjustmentFailedSate
                   || ActArmRackAdjustmentState == ArmRackAdjustmentState.MovingTowerBFailedState
                   || ActArmRackAdjustmentState == ArmRackAdjustmentState.MovingArmAFailedState
                   || ActArmRackAdjustmentState == ArmRackAdjustmentState.MovingArmBFailedState
                   || ActArmRackAdjustmentState == ArmRackAdjustmentState.RemoveRackState
                   || ActArmRackAdjustmentState == ArmRackAdjustmentState.MovingRackDoneState
                   || ActArmRackAdjustmentState == ArmRackAdjustmentState.MoveDeviceFailedSate
                   || ActArmRackAdjustmentState == ArmRackAdjustmentState.SaveXyAdjustmentFailedState;
        }

        /// <summary>
        /// Shared by the six rack and arm step commands, so jogging is possible only while the user
        /// is adjusting.
        /// </summary>
        private bool CanMove()
        {
            return ActArmRackAdjustmentState == ArmRackAdjustmentState.DoAdjustStepState;
        }

        /// <summary>
        /// The method is async void, so an exception here would not reach any caller. It is caught
        /// and discarded, and failures become visible only through the activity's state.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Covers the same states as CanDo plus DoAdjustStepState and TestAdjustmentState, but not
        /// ResetXyAdjustmentFailedSate. In that state the reset buttons are enabled while the
        /// proceed button stays disabled. Any listed state is still blocked while HasErrors is
        /// true.
        /// </summary>
        public override bool CanProceed()
        {
            switch (ActArmRackAdjustmentState)
            {
                case ArmRackAdjustmentState.ReadyState:
                case ArmRackAdjustmentState.MovingRackFailedState:
                case ArmRackAdjustmentState.SaveXyAdjustmentFailedState:
                case ArmRackAdjustmentState.MovingTowerAFailedState:
                case ArmRackAdjustmentState.MoveDeviceFailedSate:
                case ArmRackAdjustmentState.MovingTowerBFailedState:
                case ArmRackAdjustmentState.MovingArmAFailedState:
                case ArmRackAdjustmentState.MovingArmBFailedState:
                case ArmRackAdjustmentState.MovingRackDoneState:
                case ArmRackAdjustmentState.RemoveRackState:
                case ArmRackAdjustmentState.DoAdjustStepState:
                case ArmRackAdjustmentState.TestAdjustmentState:
                    return !HasErrors;
                default:
                    return false;
            }
        }

        /// <summary>
        /// MoveDeviceState shows Next here but is absent from CanProceed, so the label reads Next
        /// while the button stays disabled until the state changes.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                if (ActArmRackAdjustmentState == ArmRackAdjustmentState.ReadyState
                    || ActArmRackAdjustmentState == ArmRackAdjustmentState.DoAdjustStepState
                    || ActArmRackAdjustmentState == ArmRackAdjustmentState.MoveDeviceState
                )
                {
                    return Text.Next;
                }
                else
                {
                    return base.ProceedLabel;
                }
            }
        }

        /// <summary>
        /// Raise returns immediately. The callback runs when the view completes the interaction,
        /// and it starts the activity's reset only if the user answered yes. The awaited FromResult
        /// completes at once and only gives the method an await.
        /// </summary>
        private async Task ResetXyAdjustment()
        {
            try
            {
                ResetConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.YesNo)
                {
                    Title = DrabeBexText.ResetArmRackAdjustment,
                    Content = DrabeBexText.DoYouReallyWantToResetTheArmRackAdjustment,
                },async r =>
                {
                    if (r.Confirmed) await _activity.ResetXyAdjustmentAsync();
                });
                await Task.FromResult(0);
            }
            catch (Exception) { }
        }
    }
}
