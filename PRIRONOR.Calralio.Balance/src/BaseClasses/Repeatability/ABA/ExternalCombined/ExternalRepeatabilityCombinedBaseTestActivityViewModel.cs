/*
 * View model for the combined ABA repeatability test, which adds an absolute check against a
 * reading without the test weight to the ABA sequence of its base class. It limits the method
 * choice to Combined, binds the Tolerance text to the activity's settings and exposes the
 * activity's two results. It also maps the activity's state to the instruction shown and to
 * whether Proceed is enabled. Property changes from the activity are relayed: the two result names
 * are raised here and every other name goes to the base handler. Proceed takes the weight reading
 * in the second without-weight takeover state and otherwise runs the base sequence.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;
using System.ComponentModel;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined
{
    public abstract class ExternalRepeatabilityCombinedBaseTestActivityViewModel : RepeatabilityAbaBaseTestActivityViewModel
    {
        /// <summary>
        /// This list has a single entry, so the method selection offers Combined only.
        /// </summary>
        private readonly ObservableCollection<EMethod>
            _cmbMethodSelectionContent = new ObservableCollection<EMethod> {EMethod.Combined};

        public ExternalRepeatabilityCombinedBaseTestActivityViewModel(ExternalRepeatabilityCombinedBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
            // Tolerance is registered as a bound settings property only when UnitMethods supports
            // the display unit.
            if (UnitMethods.IsSupported(DisplayUnit))
            {
                // Text typed in the view is parsed into a Weight in the display unit, and the
                // stored Weight is formatted back in that unit. A null weight formats to null
                // through the conditional access.
                RegisterProperty<Weight, string>(
                    Activity.RepeatTestSettings, nameof(Tolerance),
                    str => WeightInputValidation.FromString(str, DisplayUnit),
                    weight => weight?.ToString(DisplayUnit, true)
                );
            }
        }

        public TestResult TestResultAba
        {
            get
            {
                return ((ExternalRepeatabilityCombinedBaseTestActivity) Activity).TestResultAba;
            }
        }

        public TestResult TestResultAbs
        {
            get
            {
                return ((ExternalRepeatabilityCombinedBaseTestActivity)Activity).TestResultAbs;
            }
        }
        
        public override ObservableCollection<EMethod> CmbMethodSelectionContent
        {
            get { return _cmbMethodSelectionContent; }
        }

        /// <summary>
        /// Proceed is allowed only in the six listed waiting states, only when neither this view
        /// model nor the activity has errors, and only when the error state is NoError or
        /// InstrumentBusy. For example, AwaitingPanEmptyConfirmation with a valid tolerance and
        /// InstrumentBusy gives true, while the same state with a tolerance that fails validation
        /// gives false.
        /// </summary>
        public override bool CanProceed()
        {
            return ((Activity.State == RepeatabilityState.Initial) ||
                (Activity.State == RepeatabilityState.AwaitingSettingsConfirmation) ||
                (Activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation) ||
                (Activity.State == RepeatabilityState.AwaitingTestWeightTakeoverRequest2) ||
                (Activity.State == RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest2) ||
                (Activity.State == RepeatabilityState.ReadyToFinish)) &&
                (!HasErrors && !Activity.HasErrors) &&
                ((ErrorState == ErrorState.NoError) || (ErrorState == ErrorState.InstrumentBusy));
        }

        public override Instruction Instruction
        {
            get
            {
                // An instruction for an active error state takes precedence over every
                // state-specific text.
                Instruction instruction = InstructionErrorState;
                if (instruction != null)
                    return instruction;

                switch (Activity.State)
                {
                    // ------------------------------------------------------------
                    case RepeatabilityState.AwaitingTestWeightUnloadUndo:
                    case RepeatabilityState.AwaitingWithoutTestWeightUndo:
                    case RepeatabilityState.AwaitingTestWeightTakeoverRequestUndo:
                        // All three undo states ask the user to remove the test weight.
                        return new Instruction(Text.RemoveTestWeightInstruction);
                    // ------------------------------------------------------------
                    case RepeatabilityState.AwaitingWithoutTestWeight:
                    case RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest:
                        // While the code waits for a stable reading without the weight, the
                        // remaining stabilization count is added in parentheses. A counter of 3
                        // appends "(3)", and a counter of 0 appends nothing.
                        return new Instruction(Text.WaitingForStabilityInstruction + (RepeatTestActivity.StabilizationTimeCounter > 0 ? "(" + RepeatTestActivity.StabilizationTimeCounter + ")" : ""), InstructionCharacter.Ongoing);
                    // ------------------------------------------------------------
                    case RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest2:
                        // In this state the reading is taken only after the user clicks Next,
                        // which the Proceed override below handles.
                        return new Instruction(Text.ClickNextToTakeWeightInstruction);
                    // ------------------------------------------------------------
                    case RepeatabilityState.TakingWithoutTestWeightMeasurement:
                        return new Instruction(Text.TakingMeasurementInstruction);
                    // ------------------------------------------------------------
                    case RepeatabilityState.ReadyToFinish:
                        // An executor error is reported first, as a failed zeroing. After that,
                        // both results must be Passed for success, and either one Failed means
                        // failure. An Undetermined result shows a cancel message only if the
                        // activity was canceled.
                        if (Activity.Result == ExecutorResult.Error)
                        {
                            return new Instruction(Text.ZeroingFailed, Text.RemoveCauseAndRestartTest, InstructionCharacter.Error);
                        }
                        else if (TestResultAba == TestResult.Passed && TestResultAbs == TestResult.Passed)
                        {
                            return new Instruction(Text.TestPassedInstruction, Text.FinishTestInstruction,
                                InstructionCharacter.Success);
                        }
                        else if (TestResultAba == TestResult.Failed || TestResultAbs == TestResult.Failed)
                        {
                            return new Instruction(Text.TestFailedInstruction, Text.RepeatTestOrRepairBalanceInstruction,
                                InstructionCharacter.Error);
                        }
                        else if (TestResultAba == TestResult.Undetermined || TestResultAbs == TestResult.Undetermined)
                        {
                            if (Activity.Result == ExecutorResult.Canceled)
                            {
                                return new Instruction(Text.TestCanceledInstruction, Text.FinishTestInstruction,
                                    InstructionCharacter.Error);
                            }
                            return new Instruction(Text.FinishTestInstruction);
                        }
                        // This is reached when no earlier branch matches, for example with one
                        // result Passed and the other InTolerance.
                        return new Instruction(Text.TestCanceledInstruction, Text.FinishTestInstruction,
                            InstructionCharacter.Error);
                    // ------------------------------------------------------------
                    default:
                        // Every other state uses the instruction from the base class.
                        return base.Instruction;
                }
            }
        }

        public string Tolerance
        {
            get { return GetProperty<string>(nameof(Tolerance)); }
            set
            {
                SetProperty(nameof(Tolerance), value);
                // CanProceed depends on HasErrors, so the Next button is re-evaluated after each
                // tolerance edit.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }
        
        /// <summary>
        /// The two result property names are raised here and return without reaching the base
        /// handler; any other name falls through to the base class.
        /// </summary>
        protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // execute more specific event handler methods of child classes first
            switch (e.PropertyName)
            {
                case nameof(ExternalRepeatabilityCombinedBaseTestActivity.TestResultAbs):
                    RaisePropertyChanged(nameof(TestResultAbs));
                    return;
                case nameof(ExternalRepeatabilityCombinedBaseTestActivity.TestResultAba):
                    RaisePropertyChanged(nameof(TestResultAba));
                    return;
                default:
                    base._activity_PropertyChanged(sender, e);
                    break;
            }
        }

        protected override void Proceed()
        {

            // In the second takeover state, Next takes the weight reading directly instead of
            // running the base step sequence.
            if (Activity.State == RepeatabilityState.AwaitingWithoutTestWeightTakeoverRequest2)
            {
                Activity.TakeWeight();
            }
            else
            {
                base.Proceed();
            }
        }
    }
}
