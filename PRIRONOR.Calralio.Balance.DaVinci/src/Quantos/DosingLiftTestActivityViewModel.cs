/*
 * Presents the dosing lift test: it exposes the move and lock commands, chooses the instruction to
 * show, and blocks proceeding while the lift is moving. It listens to the activity's
 * PropertyChanged, and when State or DosingLiftMovingState changes it re-raises Instruction and
 * ActDosingLiftStateMoving and requeries ProceedCommand. Every move command observes Instruction,
 * so that re-raise also makes Prism re-check CanMove. A separate command opens the service manual
 * through the media manager, using a fixed document key.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public class DosingLiftTestActivityViewModel : ChecklistActivityViewModel
    {

        private readonly DosingLiftTestActivity _activity;
        private IMediaManager _mediaManager;
        public DelegateCommand MoveToHomePositionCommand { get; }
        public DelegateCommand MoveToSafePositionCommand { get; }
        public DelegateCommand MoveToDosePositionCommand { get; }
        public DelegateCommand MoveToLowestPositionCommand { get; }
        public DelegateCommand LockHeadCommand { get; }
        public DelegateCommand UnlockHeadCommand { get; }

        public DelegateCommand OpenQuantosServiceManualCommand { get; }

        /// <summary>
        /// Read straight from the activity; the view learns of changes only through the re-raise in
        /// _activity_PropertyChanged.
        /// </summary>
        public DosingLiftMovingState ActDosingLiftStateMoving { get { return _activity.DosingLiftMovingState; } }

        private string DeviceMessage { get { return _activity.DeviceMessage; } }

        public override Instruction Instruction
        {
            get
            {
                // Checks run in priority order: Running, then VialNotAllowed, then VialRequested,
                // then any device message, then the default. For example, Error with message "X"
                // shows the quoted "X" as a warning, but Error with an empty message falls through
                // to the default text.
                switch (_activity.State)
                {
                    case ChecklistActivityState.Information:
                    case ChecklistActivityState.Leveling:
                    case ChecklistActivityState.Installation:
                    {
                        if (_activity.DosingLiftMovingState == DosingLiftMovingState.Running)
                        {
                            return new Instruction(Text.PleaseWait);
                        }
                        if (_activity.DosingLiftMovingState == DosingLiftMovingState.VialNotAllowed)
                        {
                            return new Instruction(
                                DaVinciText.PositionCouldNotBeReached,
                                DaVinciText.ClickAnyControlToContinue,
                                InstructionCharacter.Warning);
                        }
                        if (_activity.DosingLiftMovingState == DosingLiftMovingState.VialRequested)
                        {
                            return new Instruction(
                                DaVinciText.NoVesselDetectedPlaceVesselAndTryAgain,
                                DaVinciText.ClickAnyControlToContinue,
                                InstructionCharacter.Warning);
                        }
                        // A null message makes the null-conditional give null, the comparison is
                        // false, and the default instruction is used.
                        if (DeviceMessage?.Length > 0)
                        {
                            return new Instruction(
                                DaVinciText.MessageFromDevice + ": \"" + DeviceMessage + "\"",
                                DaVinciText.ConfirmResultAndClickFinishToEndTheTask,
                                InstructionCharacter.Warning);
                        }
                        return new Instruction(
                            DaVinciText.UseTheControlsToTestTheFunctionOfTheDosingLift,
                            DaVinciText.ConfirmResultAndClickFinishToEndTheTask);
                    }
                    // Completed and any unlisted state throw, so bindings must not read
                    // Instruction in those states.
                    case ChecklistActivityState.Completed:
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        public DosingLiftTestActivityViewModel(DosingLiftTestActivity activity, IMediaManager mediaManager) : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;

            // CanMove is re-evaluated whenever State or Instruction is reported as changed, which
            // happens in _activity_PropertyChanged.
            MoveToHomePositionCommand = new DelegateCommand(async () => await _activity.MoveLiftToHomePos(), CanMove)
             .ObservesProperty(() => _activity.State).ObservesProperty(() => Instruction);
            MoveToSafePositionCommand = new DelegateCommand(async () => await _activity.MoveLiftToSafePos(), CanMove)
             .ObservesProperty(() => _activity.State).ObservesProperty(() => Instruction);
            MoveToDosePositionCommand = new DelegateCommand(async () => await _activity.MoveLiftToDosePos(), CanMove)
             .ObservesProperty(() => _activity.State).ObservesProperty(() => Instruction);
            MoveToLowestPositionCommand = new DelegateCommand(async () => await _activity.MoveLiftToLowestPos(), CanMove)
             .ObservesProperty(() => _activity.State).ObservesProperty(() => Instruction);
            LockHeadCommand = new DelegateCommand(async () => await _activity.LockHead(), CanMove)
             .ObservesProperty(() => _activity.State).ObservesProperty(() => Instruction);
            UnlockHeadCommand = new DelegateCommand(async () => await _activity.UnlockHead(), CanMove)
             .ObservesProperty(() => _activity.State).ObservesProperty(() => Instruction);

            OpenQuantosServiceManualCommand = new DelegateCommand(OpenQuantosServiceManual);

            _activity.PropertyChanged += _activity_PropertyChanged;
        }


        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The names are compared as literal strings, so they must match the activity's
            // property names exactly.
            if (e.PropertyName == "State" || e.PropertyName == "DosingLiftMovingState")
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ActDosingLiftStateMoving));
                ((DelegateCommandBase)ProceedCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Only Running disables the controls. The vial and error states leave them enabled so the
        /// user can click any control to continue.
        /// </summary>
        private bool CanMove()
        {
            return _activity.DosingLiftMovingState != DosingLiftMovingState.Running;
        }

        /// <summary>
        /// The running check comes before the base rules, so the checklist cannot move on while the
        /// lift is moving.
        /// </summary>
        public override bool CanProceed()
        {
            if (_activity.DosingLiftMovingState == DosingLiftMovingState.Running)
            {
                return false;
            }
            return base.CanProceed();
        }

        private void OpenQuantosServiceManual()
        {
            // Uses the same fixed key as HasOpenQuantosServiceManual, so the availability check
            // matches what this command opens.
            _mediaManager.OpenDocument("QuantosServiceManualDocumentNumber");
        }
        /// <summary>
        /// Asked on each read, with no change notification, so the value is fixed whenever the view
        /// reads it.
        /// </summary>
        public bool HasOpenQuantosServiceManual
        {
            get { return _mediaManager.IsDocumentAvailable("QuantosServiceManualDocumentNumber"); }
        }

    }
}
