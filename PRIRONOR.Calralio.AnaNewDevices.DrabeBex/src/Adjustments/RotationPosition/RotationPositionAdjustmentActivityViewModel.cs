using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RotationPosition
{
    /// <summary>
    /// the rotation position adjustment activity view model class.
    /// </summary>
    public class RotationPositionAdjustmentActivityViewModel : ChecklistActivityViewModel
    {
        #region PrivateMembers
        // object of rotation position adjustment activity
        private readonly RotationPositionAdjustmentActivity _activity;
        #endregion

        #region Commands
        /// <summary>
        /// The tower up async command
        /// </summary>
        public DelegateCommand TowerUpAsyncCommand { get; private set; }

        /// <summary>
        /// The tower down async command.
        /// </summary>
        public DelegateCommand TowerDownAsyncCommand { get; private set; }

        /// <summary>
        /// The reset mechanical async command.
        /// </summary>
        public DelegateCommand ResetMechanicsAsyncCommand { get; private set; }

        /// <summary>
        /// The reset rotation adjustment async command.
        /// </summary>
        public DelegateCommand ResetRotationAdjustmentAsyncCommand { get; private set; }

        /// <summary>
        /// The confirmation interaction for warning before reset.
        /// </summary>
        public InteractionRequest<IConfirmation> ResetConfirmationRequest { get; private set; }

        /// <summary>
        /// The rotation position adjustment repeat command.
        /// </summary>
        public DelegateCommand AdjustmentRepeatCommand { get; private set; }

        /// <summary>
        /// The check rotation position adjustment.
        /// </summary>
        public DelegateCommand CheckRotationPositionAdjustmentAsyncCommand { get; private set; }
        #endregion

        #region PublicProperties
        /// <summary>
        /// These properties pass through to the activity and store nothing, so change notification
        /// comes only from _activity_PropertyChanged.
        /// </summary>
        public RotationPositionAdjustmentState ActRotationPositionAdjustmentState => _activity.ActRotationPositionAdjustmentState;

        public System.Collections.ObjectModel.ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;

        public System.Collections.ObjectModel.ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;

        private bool IsPxDevice => _activity.IsPxDevice;
        #endregion

        #region Overrides
        public override Instruction Instruction
        {
            get
            {
                string sop = " PM_SOP_DrabeBex KF Oven_30412081.pdf";
                // PX devices get a different reference text in place of the document name that is
                // formatted into the adjustment instruction.
                if (IsPxDevice)
                {
                    sop = "Reverence to PX SOP Manual";
                }

                switch (ActRotationPositionAdjustmentState)
                {
                    case RotationPositionAdjustmentState.ReadyState :

                    return new Instruction(string.Format(DrabeBexText.RackTowerAdjustmentPreparation), DrabeBexText.ClickNextToStartTheAdjustment);
                
                    case RotationPositionAdjustmentState.ResetMechanicsState :

                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);

                    case RotationPositionAdjustmentState.ResetRotationAdjustmentSate :

                        return new Instruction(DrabeBexText.ResetAdjustment, DrabeBexText.PleaseWait);

                    case RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState:
                    case RotationPositionAdjustmentState.ResetRotationAdjustmentFailedSate :

                        return new Instruction(DrabeBexText.ItsNotPossibleToContinue, DrabeBexText.ClickFinishToEndTheTask, InstructionCharacter.Exclamationmark);
                    case RotationPositionAdjustmentState.RotationPositionAdjustmentRunningState:
                    // TowerMovingState shares the running text, so the instruction stays the same
                    // while a step move is under way.
                    case RotationPositionAdjustmentState.TowerMovingState:

                        return new Instruction(
                            string.Format(DrabeBexText.AdjustTheRotatingPositionAccordinglyTheDocument, sop), DrabeBexText.ClickNextToSaveTheAdjustment);

                        
                    case RotationPositionAdjustmentState.RotationPositionAdjustmentStartedState :
                        return new Instruction(DrabeBexText.PreparingTheAdjustment, DrabeBexText.PleaseWait);
                    case RotationPositionAdjustmentState.RotationPositionAdjustmentSaveState :

                        return new Instruction(DrabeBexText.SavingAdjustDate, DrabeBexText.PleaseWait);

                    case RotationPositionAdjustmentState.RotationPositionAdjustmentTestState :

                        return new Instruction( DrabeBexText.ClickCheckAdjustment + "\n" + DrabeBexText.SelectPassedOrFailed,
                            DrabeBexText.ClickRepeatToRepeatTheTask + "\n" + DrabeBexText.ClickFinishToEndTheTask);
                        
                    case RotationPositionAdjustmentState.RotationPositionAdjustmentTestRunningState:
                        return new Instruction(DrabeBexText.TestIsRunning, DrabeBexText.PleaseWait);
                    default:

                        // States with no case above, such as ReadyToFinishState or
                        // RotationPositionAdjustmentTestRepeatState, fall through to the checklist
                        // state. AbortState and any unlisted checklist state throw, so binding
                        // Instruction in those states fails.
                        switch (_activity.State)
                        {
                            case ChecklistActivityState.ReadyState:
                            case ChecklistActivityState.RunningState:
                            case ChecklistActivityState.EndState:

                                return new Instruction(DrabeBexText.ClickTheTestButton, DrabeBexText.ClickFinishToEndTheTask);
                            case ChecklistActivityState.AbortState:
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                }
            }
        }
        #endregion

        /// <summary>
        /// The constructor to create a RotationPositionAdjustmentActivityViewModel object.
        /// </summary>
        /// <param name="activity">
        /// The rotation position adjustment activity.
        /// </param>
        public RotationPositionAdjustmentActivityViewModel(RotationPositionAdjustmentActivity activity) : base(activity)
        {
            _activity = activity;

            TowerUpAsyncCommand = new DelegateCommand(async () => { await _activity.MoveTowerStepUpAsync(); }, CanDo);

            TowerDownAsyncCommand = new DelegateCommand(async () => { await _activity.MoveTowerStepDownAsync(); }, CanDo);

            ResetMechanicsAsyncCommand = new DelegateCommand(async () => { await _activity.ResetMechanicsAsync(); }, IsReadyToReset);

            // This reset goes through the confirmation dialog first; the mechanics reset starts
            // right away.
            ResetRotationAdjustmentAsyncCommand = new DelegateCommand(async () => { await ResetXyAdjustment(); }, IsReadyToReset);

            AdjustmentRepeatCommand = new DelegateCommand(RepeatAdjustment, CanAdjustmentRepeat);

            ResetConfirmationRequest = new InteractionRequest<IConfirmation>();

            CheckRotationPositionAdjustmentAsyncCommand = new DelegateCommand(async () => { await _activity.CheckRotationPositionAdjustmentAsync(); }, CanCheck);

            // Every derived property and every CanExecute depends on the activity's state, so each
            // activity change re-raises all of them.
            _activity.PropertyChanged += _activity_PropertyChanged;

            // Changes in validation errors affect CanProceed and CanAdjustmentRepeat through
            // HasErrors, so commands are re-queried here too.
            ErrorsChanged += ViewModelErrorsChanged;
        }

        /// <summary>
        /// The reset rotation adjustment async
        /// </summary>
        private async Task ResetXyAdjustment()
        {
            try
            {
                ResetConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.BoolMode)
                {
                    Title = DrabeBexText.ResetRotationAdjustment,
                    Content = DrabeBexText.DoYouReallyWantToResetTheRotationAdjustment
                }, async r =>
                {
                    if (r.Confirmed)
                    {
                        await _activity.ResetRotationAdjustmentAsync();
                    }
                });

                await Task.FromResult(0);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// This method puts subscription to _activity.PropertyChanged event.
        /// </summary>
        /// <param name="sender">the sender object of the event</param>
        /// <param name="e">the event args pf the event</param>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any activity property change, not only a state change, refreshes the whole screen.
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActRotationPositionAdjustmentState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));
            ProceedCommand.RaiseCanExecuteChanged();
            TowerUpAsyncCommand.RaiseCanExecuteChanged();
            TowerDownAsyncCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            ResetRotationAdjustmentAsyncCommand.RaiseCanExecuteChanged();
            CheckRotationPositionAdjustmentAsyncCommand.RaiseCanExecuteChanged();
            AdjustmentRepeatCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// This event handler handles the  ErrorsChanged event of  the activityView model object
        /// </summary>
        /// <param name="sender">the sender object of the event </param>
        /// <param name="e">the <see cref="System.ComponentModel.DataErrorsChangedEventArgs" /> instance containing the event data.</param>
        private void ViewModelErrorsChanged(object sender, System.ComponentModel.DataErrorsChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActRotationPositionAdjustmentState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));
            ProceedCommand.RaiseCanExecuteChanged();
            TowerUpAsyncCommand.RaiseCanExecuteChanged();
            TowerDownAsyncCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            CheckRotationPositionAdjustmentAsyncCommand.RaiseCanExecuteChanged();
            AdjustmentRepeatCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The adjustment repeat.
        /// </summary>
        private async void RepeatAdjustment()
        {
            // The state must be set before Proceed, because the activity decides its next step
            // from the current state.
            _activity.ActRotationPositionAdjustmentState = RotationPositionAdjustmentState.RotationPositionAdjustmentTestRepeatState;

            try
            {
                await _activity.Proceed();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Checks if the activity is ready to reset
        /// </summary>
        /// <returns>true if the the activity is in ready to 	state, false if not</returns>
        private bool IsReadyToReset()
        {
            // Both resets are allowed only before the adjustment starts, that is, in ReadyState.
            return ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.ReadyState;
        }

        /// <summary>
        /// Is the method to define if the requested command can be executed.
        /// </summary>
        /// <returns>true if command can be executed</returns>
        private bool CanDo()
        {
            // Step up and step down are enabled only in the running state; every other state,
            // TowerMovingState included, disables them.
            return ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentRunningState;
        }

        /// <summary>
        /// This method defines which commands can be executed.
        /// </summary>
        /// <returns>
        /// return true if the commands can be executed
        /// </returns>
        private bool CanCheck()
        {
            // The check can start only from the test state.
            return ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentTestState;
        }

        /// <summary>
        /// This method let proceed the activity.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                // Exceptions from the activity are discarded here and never reach the UI thread
                // through this async void handler.
                await _activity.Proceed();
            }

            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// This method checks the commands which can be proceed currently
        /// </summary>
        /// <returns> the commands which can be proceed </returns>
        public override bool CanProceed()
        {
            // Proceed needs both an allowed state and no validation errors. TowerMovingState is
            // not in this list, so Next is shown but disabled while the tower moves.
            return (ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.ReadyState
                    || ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState
                    || ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.ReadyToFinishState
                    || ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentRunningState
                    || ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.ResetRotationAdjustmentFailedSate
                    || ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentTestState) && !HasErrors;
        }

        /// <summary>
        /// This method defines which commands can be executed.
        /// </summary>
        /// <returns>
        /// return trueif the commands can be executed
        /// </returns>
        private bool CanAdjustmentRepeat()
        {
            // Repeat is offered after a failed adjustment or in the test state, and only while
            // there are no validation errors.
            return (ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState
                   || ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentTestState)
                   && !HasErrors;
        }

        /// <summary>
        /// Is triggered by the UI to get the correct text for proceed label.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                // Every state that does not get Next here keeps the label from the base class.
                if (ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.ReadyState
                    || ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState
                    || ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.ReadyToFinishState
                    || ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentRunningState
                    || ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.TowerMovingState)
                {
                    return Text.Next;
                }

                return base.ProceedLabel;
            }
        }
    }
}
