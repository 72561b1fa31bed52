/*
 * Presents a gas flow adjustment checklist activity to the view, reading its adjustment state,
 * result and error collections straight from the wrapped activity. From that state the view model
 * picks the instruction text, the proceed label and whether both commands are enabled. The
 * constructor links the flow rate properties to the activity and subscribes to its PropertyChanged
 * event, so every activity change re-raises the derived properties and re-queries both commands.
 * Proceed hands control to the activity, then validates the entered target flow if the new state
 * is one of the two stabilisation steps. CanProceed reads the outcome of that validation through
 * HasErrors.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.GasFlow
{
    public class GasFlowAdjustmentActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// The activity owns the state and both collections; no copy is kept here, so the
        /// state-based getters always return live values.
        /// </summary>
        private readonly GasFlowAdjustmentActivity _activity;
        /// <summary>
        /// Enabled only in ReadyState through CanResetMechanics, and re-queried by the activity
        /// property-change handler after each change.
        /// </summary>
        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        public GasFlowAdjustmentState ActGasFlowAdjustmentState
        {
            get { return _activity.ActGasFlowAdjustmentState; }
        }

        public ObservableCollection<IDrabeBexTestStepResult> ResultsList
        {
            get { return _activity.ResultsList; }
        }

        public ObservableCollection<IDrabeBexTestError> ErrorList
        {
            get { return _activity.ErrorList; }
        }

        public float ActGasFlowRate
        {
            get { return GetProperty<float>(nameof(ActGasFlowRate)); }
            set { SetProperty(nameof(ActGasFlowRate), value); }
        }

        /// <summary>
        /// Held as text so the user's entry can be validated, while the activity side is a nullable
        /// float; the constructor registers FloatFromString and ToString to convert between the
        /// two.
        /// </summary>
        public string TargetFlowRate
        {
            get { return GetProperty<string>(nameof(TargetFlowRate)); }
            set { SetProperty(nameof(TargetFlowRate), value); }
        }

        public override Instruction Instruction
        {
            get
            {
                // Fixed document name inserted by string.Format into the running and test
                // instructions.
                var calibrationFile = " Calibration Certificate_SOP_KF Oven_30412082.pdf";

                // The adjustment state is checked first. GasFlowAdjustmentDoneState and
                // ReadyToFinishState have no case here, so their instruction comes from the
                // activity's overall State in the second switch.
                switch (ActGasFlowAdjustmentState)
                {
                    case GasFlowAdjustmentState.ReadyState:
                        return new Instruction(Properties.DrabeBexText.SeeTheDocumentGasFlowAdjustment, Properties.DrabeBexText.ClickNextToStartTheAdjustment);

                    case GasFlowAdjustmentState.ResetMechanicsState:
                        return new Instruction(Properties.DrabeBexText.ResetMechanics, Properties.DrabeBexText.PleaseWait);

                    case GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState:
                        return new Instruction(Properties.DrabeBexText.WaitUntilTheGasFlowIsStable + " (" + Properties.DrabeBexText.FiftyMlMin + ").", Properties.DrabeBexText.EnterTheGasFlowValue + "\n" + Properties.DrabeBexText.ClickNextInstruction);

                    case GasFlowAdjustmentState.GasFlowAdjustmentStabilisationTwoState:
                        return new Instruction(Properties.DrabeBexText.WaitUntilTheGasFlowIsStable + " (" + Properties.DrabeBexText.TwohundredMlMin + ").", Properties.DrabeBexText.EnterTheGasFlowValue + "\n" + Properties.DrabeBexText.ClickNextInstruction);

                    case GasFlowAdjustmentState.GasFlowAdjustmentFailedState:
                    case GasFlowAdjustmentState.GasFlowAdjustmentSaveFailedState:
                    case GasFlowAdjustmentState.GasFlowAdjustmentSetFlowFailedState:
                        return new Instruction(Properties.DrabeBexText.ItsNotPossibleToContinue, Properties.DrabeBexText.ClickNextInstruction, InstructionCharacter.Exclamation);

                    case GasFlowAdjustmentState.GasFlowAdjustmentRunningState:
                        return new Instruction(string.Format(Properties.DrabeBexText.AdjustTheRotatingPositionAccordinglyTheDocument, calibrationFile), Properties.DrabeBexText.ClickNextToSaveTheAdjustment);

                    case GasFlowAdjustmentState.GasFlowAdjustmentStartedState:
                    case GasFlowAdjustmentState.GasFlowAdjustmentSetFlowOneState:
                        return new Instruction(Properties.DrabeBexText.PreparingTheAdjustment, Properties.DrabeBexText.PleaseWait);

                    case GasFlowAdjustmentState.GasFlowAdjustmentEnterFirstValueState:
                    case GasFlowAdjustmentState.GasFlowAdjustmentEnterSecondValueState:
                        return new Instruction(Properties.DrabeBexText.EnterTheGasFlowValue, Properties.DrabeBexText.ClickNextInstruction);

                    case GasFlowAdjustmentState.GasFlowAdjustmentSaveState:
                    case GasFlowAdjustmentState.GasFlowAdjustmentSetFlowTwoState:
                        return new Instruction(Properties.DrabeBexText.SavingAdjustDate, Properties.DrabeBexText.PleaseWait);

                    case GasFlowAdjustmentState.GasFlowAdjustmentTestState:
                        return new Instruction(string.Format(Properties.DrabeBexText.TestTheAdjustment, calibrationFile) + "\n" + Properties.DrabeBexText.SelectPassedOrFailed, Properties.DrabeBexText.ClickFinishToEndTheTask);

                    case GasFlowAdjustmentState.GasFlowAdjustmentSavedState:
                        return new Instruction(Properties.DrabeBexText.AdjustmentDone, Properties.DrabeBexText.ClickFinishToEndTheTask);

                    case GasFlowAdjustmentState.FinishedState:
                        return new Instruction("", "");
                }

                // Failed and CompletedWithErrors ask for the test button, and Completed gives an
                // empty instruction; any other activity state falls through to the exception.
                switch (_activity.State)
                {
                    case ChecklistActivityState.Failed:
                    case ChecklistActivityState.CompletedWithErrors:
                        return new Instruction(Properties.DrabeBexText.ClickTheTestButton, Properties.DrabeBexText.ClickFinishToEndTheTask);
                    case ChecklistActivityState.Completed:
                        return new Instruction("", "");
                }

                throw new ArgumentOutOfRangeException();
            }
        }

        public GasFlowAdjustmentActivityViewModel(GasFlowAdjustmentActivity activity) : base(activity)
        {
            _activity = activity;

            // The async lambda is run by DelegateCommand without being awaited, so the command
            // returns once the reset first yields, not when it completes.
            ResetMechanicsAsyncCommand = new DelegateCommand(
                async () =>
                {
                    await _activity.ResetMechanicsAsync();
                },
                CanResetMechanics
            );

            RegisterProperty<float>(_activity, nameof(ActGasFlowRate));
            // The first type argument is the activity-side type and the second is the view-side
            // type. Text entered by the user passes through FloatFromString, and values from the
            // activity are turned back into text with ToString.
            RegisterProperty<float?, string>(_activity, nameof(TargetFlowRate), FloatFromString, (i) => i.ToString());
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Parses with NumberStyles.Any and the current culture's separators. Under a German
        /// culture "50,5" gives 50.5, and under an English culture "1,000" gives 1000 because
        /// thousands separators are allowed. Input that does not parse, including null, gives null.
        /// </summary>
        private float? FloatFromString(string stringValue)
        {
            float parsedValue;

            if (float.TryParse(stringValue, NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out parsedValue))
            {
                return parsedValue;
            }

            return null;
        }

        /// <summary>
        /// Any change on the activity is treated as possibly changing the adjustment state, so
        /// every state-derived property is re-raised without checking e.PropertyName.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Outside Completed, all derived properties and both commands are refreshed. Once
            // Completed, only the instruction and command availability are refreshed, so the view
            // keeps its last values, lists and label.
            if (_activity.State != ChecklistActivityState.Completed)
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ActGasFlowAdjustmentState));
                RaisePropertyChanged(nameof(ResultsList));
                RaisePropertyChanged(nameof(ProceedLabel));
                RaisePropertyChanged(nameof(TargetFlowRate));
                RaisePropertyChanged(nameof(ErrorList));

                ProceedCommand.RaiseCanExecuteChanged();
                ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            }
            else
            {
                RaisePropertyChanged(nameof(Instruction));
                ProceedCommand.RaiseCanExecuteChanged();
                ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The reset is offered only before the adjustment starts; every other state disables the
        /// command.
        /// </summary>
        private bool CanResetMechanics()
        {
            return ActGasFlowAdjustmentState == GasFlowAdjustmentState.ReadyState;
        }

        /// <summary>
        /// The activity advances first, so the state checked afterwards is the new one. In
        /// ResetMechanicsState the label reads Next, but CanProceed still returns false.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                await _activity.Proceed();

                // When the activity has just entered a stabilisation step, the current
                // TargetFlowRate entry is validated at once. This sets HasErrors, which CanProceed
                // checks before allowing the next step.
                if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState ||
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationTwoState)
                {
                    Validate(nameof(TargetFlowRate), true);
                }
            }
            catch (Exception)
            {
            }
        }

        public override bool CanProceed()
        {
            // && binds tighter than ||, so !HasErrors gates only the two stabilisation states. For
            // example, an invalid entry in GasFlowAdjustmentStabilisationState disables
            // proceeding, while GasFlowAdjustmentEnterFirstValueState is enabled whatever
            // HasErrors holds. Waiting states such as ResetMechanicsState or
            // GasFlowAdjustmentSaveState are not listed, so they disable proceeding.
            return (
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.ReadyState ||
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentFailedState ||
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentSetFlowFailedState ||
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentSaveFailedState ||
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentSavedState ||
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentDoneState ||
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.ReadyToFinishState ||
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState && !HasErrors ||
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationTwoState && !HasErrors ||
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentEnterFirstValueState ||
                ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentEnterSecondValueState
            );
        }

        public override string ProceedLabel
        {
            get
            {
                // The shared Next text is shown for ready, failed, stabilisation, value-entry,
                // reset and ready-to-finish states. GasFlowAdjustmentSavedState and
                // GasFlowAdjustmentDoneState are left out, so they show the base class label.
                if (
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.ReadyState ||
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentFailedState ||
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentSetFlowFailedState ||
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentSaveFailedState ||
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.ReadyToFinishState ||
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState ||
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationTwoState ||
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentEnterFirstValueState ||
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.ResetMechanicsState ||
                    ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentEnterSecondValueState)
                {
                    return PRIRONOR.Calralio.Properties.Text.Next;
                }
                return base.ProceedLabel;
            }
        }
    }
}
