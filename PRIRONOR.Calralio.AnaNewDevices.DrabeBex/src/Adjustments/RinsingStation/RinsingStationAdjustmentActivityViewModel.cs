/*
 * Binds the rinsing station adjustment activity to the view: it passes the activity's state
 * through, maps each state to an instruction and proceed label, and offers the device operations
 * as Prism commands. The arm commands can run only in DoAdjustStepState, and the two reset
 * commands only in ReadyState. Any PropertyChanged from the activity re-raises the derived
 * properties and every command's CanExecuteChanged, so the view follows each state change.
 * Resetting the adjustment first asks the user to confirm through an interaction request.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RinsingStation
{
    public class RinsingStationAdjustmentActivityViewModel : ChecklistActivityViewModel
    {
        public DelegateCommand MoveArmInAsyncCommand { get; }
        public DelegateCommand MoveArmOutAsyncCommand { get; }
        public DelegateCommand ResetRinsingStationAdjustmentAsyncCommand { get; }
        public InteractionRequest<IConfirmation> ResetConfirmationRequest { get; }
        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        private readonly RinsingStationAdjustmentActivity _activity;
        /// <summary>
        /// This has no storage of its own; change notices for it come from
        /// _activity_PropertyChanged.
        /// </summary>
        public RinsingStationAdjustmentState ActRinsingStationAdjustmentState => _activity.ActRinsingStationAdjustmentState;

        public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;

        /// <summary>
        /// Used only to build the error instruction for the failed states.
        /// </summary>
        private string DeviceMessage => _activity.DeviceMessage;

        public RinsingStationAdjustmentActivityViewModel(RinsingStationAdjustmentActivity activity) : base(activity)
        {
            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;
            // The arm commands call the activity's step methods and can run only when CanMove
            // allows it.
            MoveArmInAsyncCommand = new DelegateCommand((async () => await _activity.RinsingStationAdjustmentStepIn()),CanMove);
            MoveArmOutAsyncCommand = new DelegateCommand(async () => await _activity.RinsingStationAdjustmentStepOut(),CanMove);

            ResetConfirmationRequest = new InteractionRequest<IConfirmation>();
            ResetRinsingStationAdjustmentAsyncCommand = new DelegateCommand((async () => await ResetRinsingStationAdjustment()),CanDoReset);
            ResetMechanicsAsyncCommand = new DelegateCommand((async () => await _activity.ResetMechanicsAsync()),CanDoReset);

        }

        /// <summary>
        /// The property name is not checked, so any activity change refreshes the instruction,
        /// label, state, results and all five commands' can-execute state.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActRinsingStationAdjustmentState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));
            ProceedCommand.RaiseCanExecuteChanged();
            MoveArmInAsyncCommand.RaiseCanExecuteChanged();
            MoveArmOutAsyncCommand.RaiseCanExecuteChanged();
            ResetRinsingStationAdjustmentAsyncCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();

        }

        private bool CanDoReset()
        {
            return  ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.ReadyState;
        }

        private bool CanMove()
        {
            return ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.DoAdjustStepState;
        }


        /// <summary>
        /// Busy states show a please-wait text, and the four failed states show the device message.
        /// For example, DeviceMessage "X" gives MessageFromDevice followed by a carriage return and
        /// "X" in quotes. States not listed, such as ReadyToFinishState, fall through to the
        /// activity's checklist state, and Fail or any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (ActRinsingStationAdjustmentState)
                {
                    case RinsingStationAdjustmentState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);

                    case RinsingStationAdjustmentState.StartRinsingStationAdjustmentFailedState:
                    case RinsingStationAdjustmentState.SaveRinsingStationAdjustmentFailedState:
                    case RinsingStationAdjustmentState.ResetRinsingStationAdjustmentFailedSate:
                    case RinsingStationAdjustmentState.MoveDeviceFailedSate:
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r\"" + DeviceMessage + "\"",
                            DrabeBexText.ClickFinishToEndTheTask, InstructionCharacter.Error);

                    case RinsingStationAdjustmentState.ResetRinsingStationAdjustmentSate:
                        return new Instruction(DrabeBexText.ResettingRinsingStationAdjustment, DrabeBexText.PleaseWait);

                    case RinsingStationAdjustmentState.ReadyState:
                        return new Instruction(DrabeBexText.RackTowerAdjustmentPreparation,
                            DrabeBexText.ClickNextToStartTheAdjustment);

                    case RinsingStationAdjustmentState.StartRinsingStationAdjustmentState:
                        return new Instruction(DrabeBexText.PreparingTheAdjustment, DrabeBexText.PleaseWait);

                    case RinsingStationAdjustmentState.DoAdjustStepState:
                    case RinsingStationAdjustmentState.MoveDeviceState:
                        return new Instruction(DrabeBexText.AdjustTheRinsingStationPositionAccordinglyTheDocument,
                            DrabeBexText.ClickFinishToLoadTheAdjustment);

                    case RinsingStationAdjustmentState.SaveRinsingStationAdjustmentState:
                        return new Instruction(DrabeBexText.SavingAdjustDate, DrabeBexText.PleaseWait);

                    default:
                        switch (_activity.State)
                        {
                            case ChecklistActivityState.Initial:
                            case ChecklistActivityState.ReadyForCheck:
                            case ChecklistActivityState.Pass:
                                return new Instruction(DrabeBexText.ClickTheTestButton,
                                    DrabeBexText.ClickFinishToEndTheTask);
                            case ChecklistActivityState.Fail:
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }
        /// <summary>
        /// Because this method is async void, exceptions from the activity's Proceed are caught
        /// here rather than passed to the caller.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True in ReadyState, in DoAdjustStepState and in the four failed states. It is false in
        /// every busy state and in ReadyToFinishState, so Proceed cannot start a second device call
        /// while one is running.
        /// </summary>
        public override bool CanProceed()
        {
            return (ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.ReadyState)
                   || (ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.MoveDeviceFailedSate)
                   || (ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.ResetRinsingStationAdjustmentFailedSate)
                   || (ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.StartRinsingStationAdjustmentFailedState)
                   || (ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.SaveRinsingStationAdjustmentFailedState)
                   || (ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.DoAdjustStepState);
        }


        /// <summary>
        /// Shows the Next text only in ReadyState; every other state uses the base label.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                return ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.ReadyState
                    ? Text.Next
                    : base.ProceedLabel;
            }

        }


        #region Private methods

        /// <summary>
        /// The reset runs in the confirmation callback and only when the user confirms, so this
        /// method returns without waiting for it. The awaited completed task only keeps the method
        /// asynchronous.
        /// </summary>
        private async Task ResetRinsingStationAdjustment()
        {
            try
            {
                ResetConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.TwoButtons)
                {
                    Title = DrabeBexText.ResetRinsingStationAdjustment,
                    Content = DrabeBexText.DoYouReallyWantToResetTheRinsingStationAdjustment
                },
                 async r =>
                 {
                     if (r.Confirmed)
                         await _activity.ResetRinsingStationAdjustmentAsync();
                 });
                await Task.FromResult(0);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
