/*
 * Drives the screen for the repeatability test that uses the balance's internal weights, turning
 * the activity's State, ErrorState and Result into the instruction text, the enabled Next and
 * Reset buttons and the visibility of the measurement table. User input for weight choice, value
 * release, remarks and stabilization time lives in view-model properties that the constructor
 * links to the activity's settings when the display unit is supported. Next calls Proceed, which
 * picks the activity method for the current State, such as StartAsync, ConfirmPanEmpty or
 * TakeWeight, and turns connector failures into a ConnectionRequiredEvent. Changes from the
 * activity arrive through _activity_PropertyChanged, which re-queries the commands and raises
 * notifications for every derived property, so the view refreshes after each state transition.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.Weighing;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Activity;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    /// <summary>
    /// View model for the internal-weight repeatability screen; it maps activity states to
    /// instructions, enabled buttons and visible panels.
    /// </summary>
    public class InternalRepeatabilityBaseTestActivityViewModel : RepeatabilityBaseTestActivityViewModel
    {
        /// <summary>
        /// Pre-test counts offered in the combo box, filled once in the constructor and never
        /// changed afterwards.
        /// </summary>
        private readonly ObservableCollection<string> _cmbNumberOfPreTestsRequested;
        /// <summary>
        /// Test counts offered in the combo box, filled once in the constructor.
        /// </summary>
        private readonly ObservableCollection<string> _cmbNumberOfTestsRequested;
        /// <summary>
        /// Internal-weight choices for the combo box; it starts with one entry and grows when the
        /// balance reports a second weight.
        /// </summary>
        private ObservableCollection<EInternalWeightsSelection> _cmbInternalWeightsSelectionContent;
        /// <summary>
        /// Value-release choices for the combo box, filled once in the constructor with Stable and
        /// Fixed.
        /// </summary>
        private ObservableCollection<EValueRelease> _cmbValueReleaseSelectionContent;

        /// <summary>
        /// The cast works as long as Activity is the InternalRepeatabilityBaseTestActivity passed
        /// to the constructor; it is evaluated on each access.
        /// </summary>
        private InternalRepeatabilityBaseTestActivity RepeatTestActivity => (InternalRepeatabilityBaseTestActivity)Activity;
        /// <summary>
        /// Settings object of the activity; the constructor registers the view-model properties
        /// against it, and NumberOfBalanceInternalWeights is read from it.
        /// </summary>
        private InternalRepeatabilityBaseSettings RepeatTestSettings => RepeatTestActivity.InternalRepeatTestSettings;
        /// <summary>
        /// Result of the internal test, read by Instruction to choose between the passed, failed
        /// and undetermined texts.
        /// </summary>
        public InternalRepeatabilityBaseTestResult RepeatTestResult => RepeatTestActivity.InternalRepeatTestResult;
        /// <summary>
        /// Bound to the link that opens the procedure document; it is created in the constructor
        /// and is never disabled.
        /// </summary>
        public DelegateCommand OpenInternalRepeatabilityTestSopCommand { get; }

        #region Overriden ViewModel properties and methods

        /// <summary>
        /// Next is enabled only in states that wait for the user, and only while neither view model
        /// nor activity reports errors.
        /// </summary>
        public override bool CanProceed()
        {
            // The leading false only starts the chain; the eight states listed are exactly the
            // states that have a branch in Proceed, so Next is offered only where Proceed can act.
            var canProceed = false ||
                Activity.State == RepeatabilityState.NotStarted ||
                Activity.State == RepeatabilityState.AwaitingSettingsConfirmation ||
                Activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation ||
                Activity.State == RepeatabilityState.AwaitingPreloadWeightTakeoverRequest ||
                Activity.State == RepeatabilityState.AwaitingTestWeightTakeoverRequest ||
                Activity.State == RepeatabilityState.AwaitingEmptyTakeoverRequest ||
                Activity.State == RepeatabilityState.InternalWeightLoadOverload ||
                Activity.State == RepeatabilityState.ReadyToFinish;
            // Busy instrument and internal weight overload still allow Next, so the user can
            // confirm and move on.
            if (canProceed && !HasErrors && !Activity.HasErrors)
            {
                // Example: AwaitingPanEmptyConfirmation with ErrorState InstrumentBusy and no
                // validation errors gives true, while any ErrorState other than the three listed
                // blocks Next even in a waiting state.
                return ErrorState == BaseClasses.Repeatability.ErrorState.None || ErrorState == BaseClasses.Repeatability.ErrorState.InstrumentBusy || ErrorState == BaseClasses.Repeatability.ErrorState.InternalWeightOverload;
            }
            // Loading, measuring, stabilization and zeroing states fall through to here, so the
            // button stays disabled while the balance is working.
            return false;
        }

        /// <summary>
        /// Reset is blocked before start, during a mode switch and once the test is finished for
        /// reset.
        /// </summary>
        public override bool CanReset()
        {
            // Example: in Finished or during a measurement this returns true, while
            // FinishedForReset returns false because the unloading of the weight for the reset is
            // still running.
            return
                Activity.State != RepeatabilityState.NotStarted &&
                Activity.State != RepeatabilityState.SwitchingMode &&
                Activity.State != RepeatabilityState.AwaitingApprovedModeSwitch &&
                !(Activity.State == RepeatabilityState.FinishedForReset);
        }

        /// <summary>
        /// Measurements stay hidden while settings are being chosen, unless an error state must be
        /// shown.
        /// </summary>
        public override bool MeasurementsVisible
        {
            get
            {
                // This check comes first, so the table is hidden in FinishedForReset whatever the
                // error state.
                if (Activity.State == RepeatabilityState.FinishedForReset)
                {
                    return false;
                }
                // A finished test with a busy instrument hides the table, because a connection
                // request follows.
                if ((Activity.State == RepeatabilityState.Finished) && (ErrorState == BaseClasses.Repeatability.ErrorState.InstrumentBusy))
                {
                    return false;
                }
                // && binds tighter than ||, so the table shows in any state outside the three
                // listed, or in one of those three when ErrorState is not None; for example
                // AwaitingSettingsConfirmation with InstrumentBusy shows it.
                return Activity.State != RepeatabilityState.NotStarted && Activity.State != RepeatabilityState.AwaitingApprovedModeSwitch &&
                       Activity.State != RepeatabilityState.AwaitingSettingsConfirmation || ErrorState != BaseClasses.Repeatability.ErrorState.None;
            }
        }

        /// <summary>
        /// Computed on each read with no backing field, so _activity_PropertyChanged raises
        /// "Instruction" after every State or ErrorState change.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // An error instruction always wins over the state-based text.
                Instruction errorState = InstructionErrorState;
                if (errorState != null)
                {
                    return errorState;
                }
                // Only states with a specific text are listed; the rest fall to the base
                // instruction at the end.
                switch (Activity.State)
                {
                    case RepeatabilityState.ReadyToFinish:
                        // A failed activity result at this point is reported as zeroing failure,
                        // before the test verdict is checked.
                        if (Activity.Result == ExecutorResult.Failure)
                        {
                            return new Instruction(Text.ZeroingFailed, Text.RemoveCauseAndRestartTest, InstructionCharacter.Error);
                        }
                        // Verdicts other than the three listed reach the default branch and are
                        // shown as a canceled test.
                        switch (RepeatTestResult.TestResult)
                        {
                            case TestResult.Passed:
                                return new Instruction(Text.TestPassedInstruction, Text.FinishTestInstruction, InstructionCharacter.Ok);
                            case TestResult.Failed:
                                return new Instruction(Text.TestFailedInstruction, Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.Error);
                            case TestResult.Undetermined:
                                // With more than one internal weight selected the overload message
                                // asks to go back and choose a single weight.
                                if (Activity.ErrorState == BaseClasses.Repeatability.ErrorState.InternalWeightOverload)
                                {
                                    // Any count other than 1 gives the both-weights message; with
                                    // a count of 2 the user is asked to go back and pick one
                                    // weight, and with 1 only the general message appears.
                                    if (RepeatTestSettings.NumberOfBalanceInternalWeights != 1)
                                    {
                                        return new Instruction(Text.CannotBeTestedWithBothInternalWeights, Text.GoBackSelectOneInternalWeight, InstructionCharacter.Error);
                                    }
                                    return new Instruction(Text.CannotPerformInternalWeightTest, InstructionCharacter.Error);
                                }
                                // A cancel reached ReadyToFinish without a verdict, so the user is
                                // told it was canceled and still finishes it with Next.
                                if (Activity.Result == ExecutorResult.Cancel)
                                {
                                    return new Instruction(Text.TestCanceledInstruction, Text.FinishTestInstruction, InstructionCharacter.Error);
                                }
                                // No verdict, no overload and no cancel leaves only the plain
                                // prompt to finish.
                                return new Instruction(Text.FinishTestInstruction);
                            default:
                                return new Instruction(Text.TestCanceledInstruction, Text.FinishTestInstruction, InstructionCharacter.Error);
                        }
                    // Both the load request and the wait for the loaded signal show the same
                    // loading text.
                    case RepeatabilityState.AwaitingInternalWeightLoad:
                    case RepeatabilityState.AwaitingInternalWeightLoaded:
                        return new Instruction(Text.LoadingInternalWeightInstruction, InstructionCharacter.None);
                    // FinishedForReset shares the unloading text because the weight is being
                    // removed before the reset completes.
                    case RepeatabilityState.FinishedForReset:
                    case RepeatabilityState.AwaitingInternalWeightUnload:
                    case RepeatabilityState.AwaitingInternalWeightUnloaded:
                        return new Instruction(Text.UnloadingInternalWeightInstruction, InstructionCharacter.None);
                    case RepeatabilityState.AwaitingUnloadInternalWeightStability:
                        return new Instruction(Text.UnloadingInternalWeightInstruction, Text.WaitingForStabilityInstruction, InstructionCharacter.None);
                    case RepeatabilityState.AwaitingTestWeightLoadStability:
                        return new Instruction(Text.LoadingInternalWeightInstruction, Text.WaitingForStabilityInstruction);
                    case RepeatabilityState.AwaitingTestWeightLoadStabilityTimer:
                        // The countdown is appended in parentheses, for example "(12)" with 12
                        // seconds left.
                        return new Instruction(Text.LoadingInternalWeightInstruction, Text.WaitingForStabilityInstruction + "(" + RepeatTestActivity.StabilizationTimeCounter + ")");
                    case RepeatabilityState.AwaitingUnloadInternalWeightStabilityTimer:
                        return new Instruction(Text.UnloadingInternalWeightInstruction, Text.WaitingForStabilityInstruction + "(" + RepeatTestActivity.StabilizationTimeCounter + ")");
                    case RepeatabilityState.AwaitingEmptyTakeoverRequest:
                        return new Instruction(Text.ClickNextToTakeWeightInstruction);
                    // Same messages as the overload case under ReadyToFinish, but chosen by State;
                    // CanProceed allows Next here and Proceed answers with
                    // ConfirmInternalWeightOverload.
                    case RepeatabilityState.InternalWeightLoadOverload:
                        if (RepeatTestSettings.NumberOfBalanceInternalWeights != 1)
                        {
                            return new Instruction(Text.CannotBeTestedWithBothInternalWeights, Text.GoBackSelectOneInternalWeight, InstructionCharacter.Error);
                        }
                        return new Instruction(Text.CannotPerformInternalWeightTest, InstructionCharacter.Error);
                    case RepeatabilityState.Zeroing:
                        return new Instruction(Text.ZeroingInstruction);
                    case RepeatabilityState.TakingMeasurement:
                    case RepeatabilityState.TakingMeasurementUnloaded:
                        return new Instruction(Text.TakingMeasurementInstruction);
                    default:
                        // Any state not listed above, such as NotStarted or the settings states,
                        // keeps the base class text.
                        return base.Instruction;
                }
            }
        }

        /// <summary>
        /// The counts are exposed as strings, the item type the combo boxes bind to.
        /// </summary>
        public ObservableCollection<string> CmbNumberOfPreTestsRequested => _cmbNumberOfPreTestsRequested;
        public ObservableCollection<string> CmbNumberOfTestsRequested => _cmbNumberOfTestsRequested;

        /// <summary>
        /// The same collection instance is returned each time, so items added later appear in a
        /// bound combo box without replacing it.
        /// </summary>
        public ObservableCollection<EInternalWeightsSelection> CmbInternalWeightsSelectionContent => _cmbInternalWeightsSelectionContent;
        public ObservableCollection<EValueRelease> CmbValueReleaseSelectionContent => _cmbValueReleaseSelectionContent;

        public EInternalWeightsSelection InternalWeightsSelection
        {
            // Read through GetProperty by name; the constructor links this name to the settings
            // object when the unit is supported.
            get { return GetProperty<EInternalWeightsSelection>("InternalWeightsSelection");}
            set
            {
                SetProperty("InternalWeightsSelection", value);
                // Raising CanExecuteChanged makes the Next button re-query CanProceed, which
                // depends on HasErrors, after every edit.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public EValueRelease ValueRelease
        {
            get { return GetProperty<EValueRelease>("ValueRelease");}
            set
            {
                SetProperty("ValueRelease", value);
                // Same pattern as InternalWeightsSelection: store by name, then re-query the Next
                // button.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public string SettingsRemarks
        {
            get { return GetProperty<string>("SettingsRemarks");}
            set
            {
                SetProperty("SettingsRemarks", value);
                // Remarks also re-query Next, so a change in validation state shows at once on the
                // button.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public string StabilizationTime
        {
            get { return GetProperty<string>("StabilizationTime"); }
            set
            {
                // Leading and trailing signs are stripped, so "-30" is stored as "30" and the time
                // never goes negative through this setter.
                value = value.Trim('+','-');
                // The trimmed text is stored; conversion to the model's int happens in the lambda
                // registered in the constructor.
                SetProperty("StabilizationTime", value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public override Weight ResultTolerance
        {
            // Null until the activity has a repeatability result, so the view shows no tolerance
            // before then.
            get { return Activity.RepeatTestResult != null? Activity.RepeatTestResult.Tolerance : null; }
        }
        #endregion

        public InternalRepeatabilityBaseTestActivityViewModel(InternalRepeatabilityBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
            // Pre-test counts run from 0 to 5 and test counts from 2 to 10; the strings feed the
            // combo boxes directly.
            _cmbNumberOfPreTestsRequested = new ObservableCollection<string> { "0", "1", "2", "3", "4", "5" };
            // Test counts start at 2, since this list offers no value below that.
            _cmbNumberOfTestsRequested = new ObservableCollection<string> { "2", "3", "4", "5", "6", "7", "8", "9", "10" };
            // Only the first weight is offered until the balance reports two internal weights.
            _cmbInternalWeightsSelectionContent = new ObservableCollection<EInternalWeightsSelection> { EInternalWeightsSelection.Weight1 };
            // Both release modes are always offered, unlike the weight selection, which depends on
            // the balance.
            _cmbValueReleaseSelectionContent = new ObservableCollection<EValueRelease> { EValueRelease.Stable, EValueRelease.Fixed };
            // Settings are bound to the model only when the display unit is supported.
            if (UnitMethods.IsSupported(DisplayUnit))
            {
                // Each RegisterProperty name matches the string used by the property's GetProperty
                // and SetProperty calls.
                RegisterProperty<EInternalWeightsSelection>(RepeatTestSettings, "InternalWeightsSelection");
                RegisterProperty<EValueRelease>(RepeatTestSettings, "ValueRelease");
                RegisterProperty<string>(RepeatTestSettings, "SettingsRemarks");
                // The model keeps the time as int and the view as string; the lambdas convert both
                // ways.
                RegisterProperty<int, string>(RepeatTestSettings, "StabilizationTime", i => RepeatTestSettings.GetIntFromString(i), z => z.ToString());
            }

            // The command calls the private method that opens the procedure document by its key.
            OpenInternalRepeatabilityTestSopCommand = new DelegateCommand(OpenInternalRepeatabilityTestSopLink);
        }

        /// <summary>
        /// Refreshes the view after activity changes; State and ErrorState both feed every computed
        /// property, so they share one branch.
        /// </summary>
        protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "State":
                case "ErrorState":
                    // Next, Reset and Repeat re-query their availability, because CanProceed and
                    // CanReset read State and ErrorState.
                    ProceedCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();
                    // These properties have no setters, so notifications are raised here for the
                    // view to read them again.
                    RaisePropertyChanged("Instruction");
                    RaisePropertyChanged("State");
                    RaisePropertyChanged("ProceedLabel");
                    RaisePropertyChanged("SettingsVisible");
                    RaisePropertyChanged("MeasurementsVisible");
                    RaisePropertyChanged("Result");
                    // Only a State change into a successful finish with a busy instrument requests
                    // a new connection, so the event is published once per transition.
                    if ( (e.PropertyName == "State") &&
                        (Activity.State == RepeatabilityState.Finished && Activity.Result == ExecutorResult.Success && Activity.ErrorState == BaseClasses.Repeatability.ErrorState.InstrumentBusy) )
                    {
                        // The event tells the rest of the application that a connection is needed
                        // again, after the table was hidden by MeasurementsVisible in this state.
                        EventNotifier.Publish(new ConnectionRequiredEvent());
                    }
                    break;
                // A Result change alone only refreshes the result display; instruction and buttons
                // wait for the next State or ErrorState change.
                case "Result":
                    RaisePropertyChanged("Result");
                    break;
                // The count is read from the settings object, not from the event arguments.
                case "NumberOfBalanceInternalWeights":
                    // The second weight and both-weights options are added only when the count
                    // becomes 2; the handler never removes them.
                    if (RepeatTestSettings.NumberOfBalanceInternalWeights == 2)
                    {
                        _cmbInternalWeightsSelectionContent.Add(EInternalWeightsSelection.Weight2);
                        _cmbInternalWeightsSelectionContent.Add(EInternalWeightsSelection.WeightBoth);
                        // Raised in addition to the collection's own change events so bindings to
                        // the property itself also refresh.
                        RaisePropertyChanged("CmbInternalWeightsSelectionContent");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only StabilizationTime is mirrored; other settings changes are ignored here.
        /// </summary>
        protected override void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StabilizationTime":
                    // Mirrors model changes back into the text field so it shows the normalised
                    // value.
                    StabilizationTime = RepeatTestSettings.StabilizationTime.ToString();
                    break;
            }
        }

        /// <summary>
        /// Async void: every exception must be caught here, or it would reach the dispatcher.
        /// </summary>
        protected override async void Proceed()
        {
            try
            {
                // Starting from NotStarted passes start errors to the outer handlers and returns
                // before the other branches run.
                if (Activity.State == RepeatabilityState.NotStarted)
                {
                    // Start runs in its own try so cancellation ends silently, while other
                    // failures go on to the outer catch blocks.
                    try
                    {
                        await Activity.StartAsync();
                        return;
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                    catch (Exception)
                    {
                        // Rethrown errors reach the outer handlers: a ConnectorException publishes
                        // ConnectionRequiredEvent and anything else is logged.
                        throw;
                    }
                }
                if (Activity.State == RepeatabilityState.AwaitingSettingsConfirmation)
                {
                    // Modified settings are copied back from the model before confirmation, so
                    // confirmation uses the model values.
                    if (Activity.RepeatTestSettings.HasModifications)
                    {
                        // This runs before ConfirmSettings so the confirmed settings are the
                        // model's own values.
                        ResetToModelValues();
                    }
                    // Confirmation comes before StartAsync, so the activity resumes with the
                    // confirmed settings.
                    RepeatTestActivity.ConfirmSettings();
                    try
                    {
                        // Non-cancel failures here are not caught locally and go to the outer
                        // catch blocks.
                        await Activity.StartAsync();
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                }
                else if (Activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation)
                {
                    // Each remaining branch makes one synchronous call to the activity; the state
                    // it moves to is reported back through _activity_PropertyChanged.
                    Activity.ConfirmPanEmpty();
                }
                else if (Activity.State == RepeatabilityState.AwaitingPreloadWeightTakeoverRequest)
                {
                    RepeatTestActivity.ConfirmPreloadOnPan();
                }
                else if (Activity.State == RepeatabilityState.InternalWeightLoadOverload)
                {
                    RepeatTestActivity.ConfirmInternalWeightOverload();
                }
                else if (Activity.State == RepeatabilityState.ReadyToFinish)
                {
                    Activity.Finish();
                }
                else if (Activity.State == RepeatabilityState.AwaitingEmptyTakeoverRequest ||
                         Activity.State == RepeatabilityState.AwaitingTestWeightTakeoverRequest)
                {
                    // The empty and test-weight takeover states both take the current reading with
                    // the same call.
                    Activity.TakeWeight();
                }
            }
            catch (ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception ex)
            {
                // Every other failure is logged and swallowed, so Proceed never lets an exception
                // leave this async void method.
                Logger.Error(ex);
            }
        }

        private void OpenInternalRepeatabilityTestSopLink()
        {
            // The same key is checked by HasOpenInternalRepeatabilityTestSopLink, so the link is
            // offered only when this document can be found.
            MediaManager.OpenDocument("InternalRepeatabilityTestProceduresSOPDocumentNumber");
        }

        /// <summary>
        /// Evaluated on each read; no change notification is raised for it in the code shown.
        /// </summary>
        public bool HasOpenInternalRepeatabilityTestSopLink => MediaManager.IsDocumentAvailable("InternalRepeatabilityTestProceduresSOPDocumentNumber");
    }
}
