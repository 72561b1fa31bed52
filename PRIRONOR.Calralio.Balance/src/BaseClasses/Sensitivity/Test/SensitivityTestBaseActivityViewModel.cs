/*
 * Wraps a SensitivityTestBaseActivity for the UI and turns its State into button labels,
 * visibility flags, instructions and command availability. The settings text fields are linked to
 * the activity's Settings through RegisterProperty, which converts between weights and strings,
 * but only when the display unit is supported. User actions go through ProceedCommand,
 * UndoCommand, ResetCommand and RepeatCommand, which call into the activity. These commands
 * re-check whether they can run when Instruction raises a change; Proceed also re-checks when the
 * settings inputs change. An error state reported by the activity takes priority over the
 * instruction for the current state. Exceptions in Proceed and Reset are logged, not rethrown, and
 * connector failures also publish a ConnectionRequiredEvent.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Weighing;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Linq.Expressions;
using System.Windows;
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Style;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Logging;
using System.Collections.Generic;
using System.Collections;
using PRIRONOR.Calralio.Balance.BaseClasses;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Activity;

using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test
{
    public class SensitivityTestBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Static, so every instance of this view model and of its subclasses shares one logger.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();

        #region Properties

        /// <summary>
        /// Most read-only properties below read straight through to this activity, so it holds the
        /// state, settings and results.
        /// </summary>
        protected readonly SensitivityTestBaseActivity Activity;
        /// <summary>
        /// Used only to publish ConnectionRequiredEvent when Proceed hits a connector failure.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;
        /// <summary>
        /// Provides both the availability check and the opening of the SOP document under the same
        /// key.
        /// </summary>
        protected readonly IMediaManager MediaManager;

        public string Name
        {
            get { return Activity.Name; }
        }

        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand UndoCommand { get; }
        public DelegateCommand ResetCommand { get; }
        public DelegateCommand RepeatCommand { get; }
        public DelegateCommand OpenSopCommand { get; }

        /// <summary>
        /// Proceed is allowed only in states that a user click moves forward. It also needs no
        /// validation errors on either the view model or the activity, and an error state of Ok or
        /// InstrumentBusy; any other error state blocks it.
        /// </summary>
        public virtual bool CanProceed()
        {
            return ((Activity.State == SensitivityState.AwaitingStart ||
                    Activity.State == SensitivityState.AwaitingSettingsConfirmation ||
                    Activity.State == SensitivityState.AwaitingPanEmptyConfirmation ||
                    Activity.State == SensitivityState.AwaitingWeightTakeoverRequest ||
                    Activity.State == SensitivityState.AwaitingEmptyTakeoverRequest ||
                    Activity.State == SensitivityState.AwaitingWithoutWeightTakeoverRequest ||
                    Activity.State == SensitivityState.ReadyToFinish) &&
                    !HasErrors && !Activity.HasErrors &&
                    (ErrorState == ErrorState.Ok || ErrorState == ErrorState.InstrumentBusy));
        }
        /// <summary>
        /// Repeat is offered only once a result is ready.
        /// </summary>
        public bool CanRepeat()
        {
            return Activity.State == SensitivityState.ReadyToFinish;
        }
        /// <summary>
        /// Reset stays disabled before the test starts and while the balance is switching mode or
        /// waiting for a mode switch.
        /// </summary>
        public virtual bool CanReset()
        {
            return (Activity.State != SensitivityState.AwaitingStart &&
                    Activity.State != SensitivityState.SwitchingMode &&
                    Activity.State != SensitivityState.AwaitingApprovedModeSwitch);
        }
        /// <summary>
        /// The comparison uses enum order: only states declared after AwaitingSettingsConfirmation
        /// pass. Two waiting states are excluded, and the activity's own CanUndo must agree as
        /// well.
        /// </summary>
        public virtual bool CanUndo()
        {
            return (Activity.State > SensitivityState.AwaitingSettingsConfirmation
                && Activity.State != SensitivityState.AwaitingLoad
                && Activity.State != SensitivityState.AwaitingWeightTakeoverRequest
                && Activity.CanUndo());
        }
        /// <summary>
        /// All three CanChange flags share one rule: settings can be edited only while they await
        /// confirmation and the activity reports no errors.
        /// </summary>
        public bool CanChangeRefWeightConventional
        {
            get { return Activity.State == SensitivityState.AwaitingSettingsConfirmation && !Activity.HasErrors; }
        }
        public bool CanChangeToleranceWeight
        {
            get { return Activity.State == SensitivityState.AwaitingSettingsConfirmation && !Activity.HasErrors; }
        }
        public bool CanChangeIsUsingZeroReading
        {
            get { return Activity.State == SensitivityState.AwaitingSettingsConfirmation && !Activity.HasErrors; }
        }

        /// <summary>
        /// Raised by Reset to ask the user before unsaved data is discarded.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

        /// <summary>
        /// AwaitingStart and AwaitingSettingsConfirmation both show Start, ReadyToFinish shows
        /// Finish, and every other state shows Next.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (Activity.State)
                {
                    case SensitivityState.AwaitingStart:
                        return PRIRONOR.Calralio.Properties.Text.Start;
                    case SensitivityState.AwaitingSettingsConfirmation:
                        return PRIRONOR.Calralio.Properties.Text.Start;
                    case SensitivityState.ReadyToFinish:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    default:
                        return PRIRONOR.Calralio.Properties.Text.Next;
                }
            }
        }
        public bool SettingsVisible
        {
            get { return Activity.State == SensitivityState.AwaitingSettingsConfirmation; }
        }
        /// <summary>
        /// The link is shown only when the media manager reports that a document exists under this
        /// key.
        /// </summary>
        public virtual bool SopTestProceduresLinkVisible
        {
            get { return ((MediaManager.IsDocumentAvailable("TestProceduresSOPDocumentNumber"))); }
        }
        /// <summary>
        /// Hidden in the three states that come before any weighing.
        /// </summary>
        public bool MeasurementVisible
        {
            get { return Activity.State != SensitivityState.AwaitingStart && Activity.State != SensitivityState.AwaitingSettingsConfirmation && Activity.State != SensitivityState.SettingsConfirmed; }
        }
        public bool ResultsVisible
        {
            get { return Activity.State == SensitivityState.ReadyToFinish; }
        }
        /// <summary>
        /// Defaults to the reference weight text. Subclasses can override it to name a different
        /// weight in the load instruction.
        /// </summary>
        protected virtual string TestWeight
        {
            get { return ReferenceWeight; }
        }

        /// <summary>
        /// An error instruction, when there is one, replaces the state's text. Otherwise the text
        /// follows Activity.State, and at ReadyToFinish it follows the result. States with no case
        /// here, such as AwaitingPanEmptyConfirmation, get an empty instruction.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                var instructionErrorState = InstructionErrorState;
                if (instructionErrorState != null) { return instructionErrorState; }
                switch (Activity.State)
                {

                    case SensitivityState.AwaitingStart:
                        return new Instruction(Balance.Properties.Text.StartTestInstruction);
                    case SensitivityState.AwaitingSettingsConfirmation:
                        return new Instruction(Balance.Properties.Text.ConfirmTestSettingsInstruction, Balance.Properties.Text.ClickStartInstruction);
                    case SensitivityState.ReadyToFinish:
                        // The executor error is checked first, so a failed zeroing is never shown
                        // as a pass or a fail.
                        if (Activity.Result == ExecutorResult.Error) { return new Instruction(Balance.Properties.Text.ZeroingFailed, Balance.Properties.Text.RemoveCauseAndRestartTest, InstructionCharacter.Warning); }
                        switch (SensitivityTestResult.TestResult)
                        {
                            case TestResult.Passed:
                                return new Instruction(Balance.Properties.Text.TestPassedInstruction, Balance.Properties.Text.FinishTestInstruction, InstructionCharacter.Check);
                            case TestResult.Failed:
                                return new Instruction(Balance.Properties.Text.TestFailedInstruction, Balance.Properties.Text.RepeatTestOrAdjust, InstructionCharacter.Warning);
                            // Any TestResult other than Passed or Failed is shown as cancelled.
                            default:
                                return new Instruction(Balance.Properties.Text.TestCanceledInstruction, Balance.Properties.Text.FinishTestInstruction, InstructionCharacter.Warning);
                        }

                    case SensitivityState.AwaitingLoad:
                        // For example, a TestWeight of "200.0000" gives "200.0000" followed
                        // directly by the unit abbreviation, with no space added here.
                        var referenceWeightWithUnit = TestWeight + DisplayUnit.LocaleInvariantAbbreviation();
                        return new Instruction(string.Format(Balance.Properties.Text.PleaseLoadReferenceWeightInstruction, referenceWeightWithUnit), InstructionCharacter.Info);
                    case SensitivityState.AwaitingUnload:
                        return new Instruction(Balance.Properties.Text.RemoveTestWeightInstruction);
                    case SensitivityState.AwaitingWeightTakeoverRequest:
                        return new Instruction(Balance.Properties.Text.ClickNextToTakeWeightInstruction);
                    case SensitivityState.AwaitingLoadStability:
                        return new Instruction(Balance.Properties.Text.WaitingForStabilityInstruction);
                    case SensitivityState.AwaitingEmptyStability:
                        return new Instruction(Balance.Properties.Text.WaitingForStabilityInstruction);
                    case SensitivityState.AwaitingEmptyTakeoverRequest:
                        return new Instruction(Balance.Properties.Text.ClickNextToTakeWeightInstruction);
                    case SensitivityState.SwitchingMode:
                        return new Instruction(Balance.Properties.Text.SwitchingToUserModeInstruction);
                    case SensitivityState.AwaitingApprovedModeSwitch:
                        return new Instruction(Balance.Properties.Text.AwaitingModeSwitchInstruction);
                }
                // Fallback for states that have no instruction text.
                return new Instruction("");

            }
        }

        /// <summary>
        /// Returns null for Ok and for any error state not listed, which lets Instruction fall back
        /// to the state text. InstrumentBusy shows a warning even though CanProceed still allows
        /// proceeding.
        /// </summary>
        protected virtual Instruction InstructionErrorState
        {
            get
            {
                switch (ErrorState)
                {
                    case ErrorState.NoValidWeight:
                        return new Instruction(Balance.Properties.Text.NoValidWeightError, Balance.Properties.Text.NoValidWeightInstruction, InstructionCharacter.Warning);
                    case ErrorState.WrongBalanceUnit:
                        return new Instruction(Balance.Properties.Text.InvalidBalanceUnitSettingError, Balance.Properties.Text.InvalidBalanceUnitSettingInstruction, InstructionCharacter.Warning);
                    case ErrorState.WrongDsmUnit:
                        return new Instruction(Balance.Properties.Text.UnsupportedDsmUnitError, Balance.Properties.Text.UnsupportedDsmUnitInstruction, InstructionCharacter.Warning);
                    case ErrorState.InstrumentBusy:
                        return new Instruction(Balance.Properties.Text.InstrumentBusyError, Balance.Properties.Text.InstrumentBusyInstruction, InstructionCharacter.Warning);
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Reads straight through to the activity. This property raises no change notification of
        /// its own.
        /// </summary>
        public ErrorState ErrorState { get { return Activity.ErrorState; } }

        public IEnumerable<Issue> Issues { get { return Activity.Issues; } }

        /// <summary>
        /// The setter also raises a change for Instruction, because the AwaitingLoad text includes
        /// this value through TestWeight. Since every command observes Instruction, a new reference
        /// weight also makes them re-check whether they can run.
        /// </summary>
        public string ReferenceWeight
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(Instruction));
            }
        }

        public string ConventionalWeight
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                RaisePropertyChanged();
            }
        }
        public string Tolerance
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Result values are read straight from the activity. Subclasses may override them to show
        /// other measurements.
        /// </summary>
        public virtual Weight WithoutRefWeight { get { return Activity.EmptyPanWeighing; } }
        public virtual Weight WithRefWeight { get { return Activity.TestWeightWeighing; } }
        public virtual Weight Difference { get { return Activity.Difference; } }
        public virtual Weight Deviation { get { return Activity.Deviation; } }
        /// <summary>
        /// Both null and DateTime.MinValue become null, so an unset time is never shown as the
        /// first day of year 1.
        /// </summary>
        public virtual DateTime? Timestamp
        {
            get
            {
                return (Activity.Timestamp == null || Activity.Timestamp == DateTime.MinValue) ? null : Activity.Timestamp;
            }
        }
        public virtual TestResult TestResult
        {
            get { return Activity.TestResult; }
        }
        public IEnumerable<WeightClass> WeightClasses { get { return Activity.WeightClasses; } }
        /// <summary>
        /// Stored through the property bag. In the constructor it is linked to
        /// Settings.WeightClass, but only when the display unit is supported.
        /// </summary>
        public WeightClass WeightClass { get { return GetProperty<WeightClass>(); } set { SetProperty(value); } }
        public Unit DisplayUnit
        {
            get { return Activity.Settings.MeasurementUnit; }
        }

        public ISensitivityTestBaseResult SensitivityTestResult
        {
            get { return Activity.SensitivityTestResult; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Each of the three dependencies is required; a null argument throws before any state is
        /// set.
        /// </summary>
        public SensitivityTestBaseActivityViewModel(SensitivityTestBaseActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
        {
            if (activity == null) { throw new ArgumentNullException("activity"); }
            if (eventNotifier == null) { throw new ArgumentNullException("eventNotifier"); }
            if (mediaManager == null) { throw new ArgumentNullException("mediaManager"); }
            Activity = activity;
            _eventNotifier = eventNotifier;
            MediaManager = mediaManager;

            // Each text property is linked to a Weight setting of the same name. Input is parsed
            // with WeightInputValidation.FromString in the display unit, and a weight is written
            // back with ToString(DisplayUnit, true), where a null weight becomes a null string.
            // When the unit is not supported, no link is made and the text fields are not tied to
            // the settings.
            if (DisplayUnit.IsSupported())
            {
                RegisterProperty<Weight, string>(Activity.Settings, nameof(Activity.Settings.ReferenceWeight), str => WeightInputValidation.FromString(str, DisplayUnit), weight => weight?.ToString(DisplayUnit, true));
                RegisterProperty<Weight, string>(Activity.Settings, nameof(Activity.Settings.ConventionalWeight), str => WeightInputValidation.FromString(str, DisplayUnit), weight => weight?.ToString(DisplayUnit, true));
                RegisterProperty<Weight, string>(Activity.Settings, nameof(Activity.Settings.Tolerance), str => WeightInputValidation.FromString(str, DisplayUnit), weight => weight?.ToString(DisplayUnit, true));
                RegisterProperty<WeightClass>(Activity.Settings, nameof(Activity.Settings.WeightClass));
            }

            // The async lambda awaits Proceed, which catches its own exceptions. CanProceed is
            // checked again whenever the instruction, the activity state or any of the three
            // settings inputs changes.
            ProceedCommand = new DelegateCommand(async () => await Proceed(), CanProceed)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => Activity.State)
                .ObservesProperty(() => ReferenceWeight)
                .ObservesProperty(() => ConventionalWeight)
                .ObservesProperty(() => Tolerance);
            // Undo, Reset and Repeat re-check whether they can run only when Instruction changes.
            UndoCommand = new DelegateCommand(Undo, CanUndo).ObservesProperty(() => Instruction);
            ResetCommand = new DelegateCommand(Reset, CanReset).ObservesProperty(() => Instruction);
            RepeatCommand = new DelegateCommand(Repeat, CanRepeat).ObservesProperty(() => Instruction);
            // Has no can-execute check. Whether the user sees this command depends on
            // SopTestProceduresLinkVisible.
            OpenSopCommand = new DelegateCommand(OpenSop);
            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();
        }

        protected void SensitivityTestBaseActivityViewModel_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {

        }

        #endregion Constructors

        /// <summary>
        /// Picks one activity call based on the current state. States that match no branch do
        /// nothing.
        /// </summary>
        private async Task Proceed()
        {
            try
            {
                if (Activity.State == SensitivityState.AwaitingStart)
                {
                    // A cancelled start from AwaitingStart is ignored, so the activity remains in
                    // its current state. Other start failures reach the outer handlers.
                    try { await Activity.StartAsync(); }
                    catch (OperationCanceledException) { }
                }
                else if (Activity.State == SensitivityState.AwaitingSettingsConfirmation)
                {
                    // When the settings report modifications, ResetToModelValues runs first. The
                    // settings are then confirmed and the activity is started again, and a
                    // cancellation of that start is swallowed as well.
                    if (Activity.Settings.HasModifications) ResetToModelValues();
                    Activity.ConfirmSettings(true);
                    try { await Activity.StartAsync(); }
                    catch (OperationCanceledException) { }
                }
                else if (Activity.State == SensitivityState.AwaitingPanEmptyConfirmation)
                {
                    // Records that the user has confirmed the pan is empty.
                    Activity.ConfirmPanEmpty();
                }
                else if (Activity.State == SensitivityState.ReadyToFinish)
                {
                    // Ends the test from the ready-to-finish state.
                    Activity.Finish();
                }
                else if (Activity.State == SensitivityState.AwaitingEmptyTakeoverRequest
                    || Activity.State == SensitivityState.AwaitingWeightTakeoverRequest
                    || Activity.State == SensitivityState.AwaitingWeightTakeoverRequestTimed
                    || Activity.State == SensitivityState.AwaitingWithoutWeightTakeoverRequest
                    || Activity.State == SensitivityState.AwaitingWithoutWeightTakeoverRequestTimed)
                {
                    // Every takeover state, including both timed variants, takes the current
                    // reading.
                    Activity.TakeWeight();
                }
            }
            catch (Connector.ConnectorException ex)
            {
               // This catch must stay above the general Exception catch; C# rejects a catch for a
               // derived type placed after one for its base type.
               _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                // Any other failure is only logged; this method makes no state change of its own.
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Hands off directly to the activity. RepeatCommand allows it only at ReadyToFinish.
        /// </summary>
        private void Repeat()
        {
            Activity.Repeat();
        }
        /// <summary>
        /// Hands off directly to the activity. CanUndo has already checked both the state and the
        /// activity's own CanUndo.
        /// </summary>
        private void Undo()
        {
            Activity.Undo();
        }
        /// <summary>
        /// When the activity has unsaved data, the user is asked first, and the reset happens only
        /// inside the callback after the user confirms. Without unsaved data the reset happens at
        /// once. Both paths call Activity.Reset before ResetToModelValues.
        /// </summary>
        protected virtual void Reset()
        {
            try
            {
                if (Activity.HasUnsavedData)
                    CancelConfirmationRequest.Raise(
                        new Confirmation(Confirmation.ConfirmationMode.OKCancel)
                        {
                            Title = PRIRONOR.Calralio.Properties.Text.CancelConfirmationTitle,
                            Content = PRIRONOR.Calralio.Properties.Text.CancelConfirmationMessage
                        },
                        /*acceptCallback:*/ new Action<IConfirmation>(r =>
                        {
                            if (r.Confirmed)
                            {
                                Activity.Reset();
                                ResetToModelValues();
                            }
                        }));
                else
                {
                    Activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception ex)
            {
                // A failing reset is logged, and the view model stays as it was.
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Uses the same key that SopTestProceduresLinkVisible checks, so the link is shown only
        /// for a document the media manager reports as available.
        /// </summary>
        protected virtual void OpenSop()
        {
            MediaManager.OpenDocument("TestProceduresSOPDocumentNumber");
        }

    }
}
