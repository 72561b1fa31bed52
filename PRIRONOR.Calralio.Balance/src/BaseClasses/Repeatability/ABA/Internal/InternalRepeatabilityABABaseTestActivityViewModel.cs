/*
 * Presents an internal-weight ABA repeatability activity to the UI by translating the activity's
 * RepeatabilityState, Result and ErrorState into which commands are enabled and which instruction
 * the operator sees. Two settings, the internal weight selection and the number of series, are
 * bound to the activity's RepeatTestSettings through RegisterProperty, and each change makes
 * ProceedCommand re-check CanProceed. The weight-selection list starts with Weight1 and gains
 * Weight2 and WeightBoth once the activity reports two internal weights. In the overload state,
 * Proceed confirms the overload on the activity instead of advancing through the base flow.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal
{
    public abstract class InternalRepeatabilityAbaBaseTestActivityViewModel : RepeatabilityAbaBaseTestActivityViewModel
    {
        #region Private Members

        /// <summary>
        /// Items for the weight-selection combo box; filled in the constructor and extended in
        /// _activity_PropertyChanged, so the same collection instance is changed rather than
        /// replaced.
        /// </summary>
        private readonly ObservableCollection<EInternalWeightsSelection> _cmbInternalWeightsSelectionContent;

        #endregion

        #region Commands
        public DelegateCommand OpenDaVinciSopCommand { get; }
        #endregion

        #region Events
        #endregion

        #region Public Interface

        /// <summary>
        /// Proceed is allowed only in one of the six listed states, with no validation errors on
        /// either this view model or the activity, and with one of the three listed error states.
        /// Example: ReadyToFinish with ErrorState.InternalWeightOverload returns true, while
        /// ReadyToFinish with an error state outside those three returns false.
        /// </summary>
        public override bool CanProceed()
        {
            if ((Activity.State == RepeatabilityState.PreValidate ||
                 Activity.State == RepeatabilityState.AwaitingSettingsConfirmation ||
                 Activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation ||
                 Activity.State == RepeatabilityState.AwaitingTestWeightTakeoverRequest2 ||
                 Activity.State == RepeatabilityState.InternalWeightLoadOverload ||
                 Activity.State == RepeatabilityState.ReadyToFinish) &&
                !HasErrors && !Activity.HasErrors &&
                (ErrorState == ErrorState.NoError || ErrorState == ErrorState.InstrumentBusy || ErrorState == ErrorState.InternalWeightOverload))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Undo is never offered for this test.
        /// </summary>
        public override bool CanUndo()
        {
            return false;
        }

        /// <summary>
        /// Reset is blocked while validating, while the balance mode is switching or awaiting
        /// approval, and once the activity is already finished for reset.
        /// </summary>
        public override bool CanReset()
        {
            return Activity.State != RepeatabilityState.PreValidate &&
                   Activity.State != RepeatabilityState.SwitchingMode &&
                   Activity.State != RepeatabilityState.AwaitingApprovedModeSwitch &&
                   Activity.State != RepeatabilityState.FinishedForReset;
        }

        public override bool MeasurementVisible
        {
            get
            {
                // The measurement display is hidden during the mode switch and after finishing for
                // reset; in every other state the base rule decides.
                if (Activity.State == RepeatabilityState.FinishedForReset ||
                    Activity.State == RepeatabilityState.SwitchingMode)
                {
                    return false;
                }

                return base.MeasurementVisible;
            }
        }

        /// <summary>
        /// Relies on Activity being an InternalRepeatabilityAbaBaseTestActivity, the type the
        /// constructor takes.
        /// </summary>
        public ObservableCollection<InternalRepeatabilityAbaTestResult> SeriesResultsList => ((InternalRepeatabilityAbaBaseTestActivity)Activity).SeriesResultsList;

        public override Instruction Instruction
        {
            get
            {
                // An instruction derived from the error state takes priority over every
                // state-specific instruction below.
                Instruction instruction = InstructionErrorState;
                if (instruction != null)
                {
                    return instruction;
                }

                switch (Activity.State)
                {
                    case RepeatabilityState.ReadyToFinish:
                        // In ReadyToFinish the Result picks the message: a timeout reads as failed
                        // zeroing, Completed as success and Failed as a failed series. Only if
                        // none of these apply and the repeat result is NotRun is the canceled or
                        // plain finish text shown; otherwise control breaks out to the base
                        // instruction.
                        if (Activity.Result == ExecutorResult.TimeoutError)
                        {
                            return new Instruction(Text.ZeroingFailed, Text.RemoveCauseAndRestartTest, InstructionCharacter.Warning);
                        }
                        else if (Activity.Result == ExecutorResult.Completed)
                        {
                            return new Instruction(Text.TestSeriesWasSuccessful, Text.FinishTestInstruction, InstructionCharacter.CompletedSuccessful);
                        }
                        else if (Activity.Result == ExecutorResult.Failed)
                        {
                            return new Instruction(Text.TestSeriesFailed, Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.Warning);
                        }
                        else if (RepeatTestResult.TestResult == TestResult.NotRun)
                        {
                            if (Activity.Result == ExecutorResult.Canceled)
                            {
                                return new Instruction(Text.TestCanceledInstruction, Text.FinishTestInstruction, InstructionCharacter.Warning);
                            }
                            else
                            {
                                return new Instruction(Text.FinishTestInstruction);
                            }
                        }
                        break;

                    case RepeatabilityState.FinishedForReset:
                    // Both unload states and FinishedForReset show the same unloading message.
                    case RepeatabilityState.AwaitingInternalWeightUnload:
                    case RepeatabilityState.AwaitingInternalWeightUnloaded:
                        return new Instruction(Text.UnloadingInternalWeightInstruction);

                    case RepeatabilityState.AwaitingInternalWeightLoad:
                    case RepeatabilityState.AwaitingInternalWeightLoaded:
                       return new Instruction(Text.LoadingInternalWeightInstruction);

                    case RepeatabilityState.InternalWeightLoadOverload:
                        // Any weight count other than one, such as two, tells the operator to go
                        // back and pick a single weight; with exactly one weight the plain
                        // cannot-perform warning is shown.
                        if (((InternalRepeatabilityAbaBaseTestActivity)Activity).NumberOfBalanceInternalWeights != 1)
                        {
                            return new Instruction(Text.CannotBeTestedWithBothInternalWeights, Text.GoBackSelectOneInternalWeight, InstructionCharacter.Warning);
                        }
                        return new Instruction(Text.CannotPerformInternalWeightTest, InstructionCharacter.Warning);
                }

                return base.Instruction;
            }
        }

        protected override Instruction InstructionErrorState
        {
            get
            {
                // Mirrors the InternalWeightLoadOverload state message, so the overload reads the
                // same whether it arrives as a state or as an error.
                switch (ErrorState)
                {
                    case ErrorState.InternalWeightOverload:
                        if (((InternalRepeatabilityAbaBaseTestActivity)Activity).NumberOfBalanceInternalWeights != 1)
                        {
                            return new Instruction(Text.CannotBeTestedWithBothInternalWeights, Text.GoBackSelectOneInternalWeight, InstructionCharacter.Warning);
                        }
                        return new Instruction(Text.CannotPerformInternalWeightTest, InstructionCharacter.Warning);
                }

                return base.InstructionErrorState;
            }
        }

        public ObservableCollection<EInternalWeightsSelection> CmbInternalWeightsSelectionContent => _cmbInternalWeightsSelectionContent;

        public EInternalWeightsSelection InternalWeightsSelection
        {
            get => GetProperty<EInternalWeightsSelection>("InternalWeightsSelection");
            set
            {
                // Raising CanExecuteChanged after the store makes the Proceed button re-evaluate
                // CanProceed, which depends on HasErrors.
                SetProperty("InternalWeightsSelection", value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public string NumberOfSeries
        {
            get => GetProperty<string>("NumberOfSeries");
            set
            {
                // Held as a string for text entry; the registration in the constructor converts it
                // to and from the int setting.
                SetProperty("NumberOfSeries", value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public InternalRepeatabilityAbaBaseTestActivityViewModel(
            InternalRepeatabilityAbaBaseTestActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
            // Weight1 is always offered; further entries are added only when two internal weights
            // are reported.
            _cmbInternalWeightsSelectionContent = new ObservableCollection<EInternalWeightsSelection>
            {
                EInternalWeightsSelection.Weight1
            };

            // The weight selection is registered against the settings only when the display unit
            // is supported.
            if (Weighing.UnitMethods.IsSupported(DisplayUnit))
            {
                RegisterProperty<EInternalWeightsSelection>(activity.RepeatTestSettings, "InternalWeightsSelection");
            }
            // The converters map between the text field and the int setting: GetIntFromString
            // parses the input, and ToString formats the stored value, so 3 appears as "3".
            RegisterProperty<int, string>(Activity.RepeatTestSettings, "NumberOfSeries", s => Activity.RepeatTestSettings.GetIntFromString(s), i => i.ToString());

            OpenDaVinciSopCommand = new DelegateCommand(OpenDaVinciSopLink);
        }

        protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "NumberOfBalanceInternalWeights":
                    // When the activity reports a count of 2, Weight2 and WeightBoth are appended
                    // and a change notification is raised so the combo box refreshes; every other
                    // property name goes to the base handler.
                    if(((InternalRepeatabilityAbaBaseTestActivity)Activity).NumberOfBalanceInternalWeights == 2)
                    {
                        _cmbInternalWeightsSelectionContent.Add(EInternalWeightsSelection.Weight2);
                        _cmbInternalWeightsSelectionContent.Add(EInternalWeightsSelection.WeightBoth);
                        RaisePropertyChanged("CmbInternalWeightsSelectionContent");
                    }
                    break;
                default:
                    base._activity_PropertyChanged(sender, e);
                    break;
            }
        }
        #endregion

        #region Protected Interface

        protected override void Proceed()
        {
            // In the overload state Proceed acknowledges the overload on the activity rather than
            // advancing the normal sequence; CanProceed already admits this state.
            if (Activity.State == RepeatabilityState.InternalWeightLoadOverload)
            {
                ((InternalRepeatabilityAbaBaseTestActivity)Activity).ConfirmInternalWeightOverload();
            }
            else
            {
                base.Proceed();
            }
        } 
        #endregion

        #region Private Interface

        private void OpenDaVinciSopLink()
        {
            // Opens the document registered under this media key through the MediaManager.
            this.MediaManager.OpenDocument("DaVinciMassComparatorSopManufacturerToleranceNumber");
        }

        /// <summary>
        /// Defaults to false; derived view models can override it to return true.
        /// </summary>
        public virtual bool HasOpenDaVinciSopLink => false;
        #endregion
    }
}
