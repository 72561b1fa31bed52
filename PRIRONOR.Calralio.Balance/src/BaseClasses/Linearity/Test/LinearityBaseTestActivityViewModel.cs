/*
 * Exposes a linearity test activity to a view as bindable properties and Prism commands, keeping
 * no test state of its own: the state, error state, issues, settings and results are all read
 * through the activity on each access. Each activity state is mapped to a button label, to panel
 * visibility and to an instruction, and an error instruction takes precedence over the state
 * instruction. The activity's PropertyChanged and Issues collection events drive re-evaluation of
 * command availability and re-raise the dependent properties, so the view follows the activity
 * without polling. Proceed dispatches on the current state to the matching activity call, while
 * Undo, Reset and Repeat forward to the activity. TestWeight and Tolerance are text inputs tied to
 * the activity's Settings, converted to and from Weight in the display unit.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Text = PRIRONOR.Calralio.Properties.Text;
namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
{
    public class LinearityBaseTestActivityViewModel : ValidatableObservableObject, IViewModel
    {

        #region Dependency Fields
        /// <summary>
        /// Single source of truth for the test; almost every property below reads through it, so
        /// nothing here goes stale as long as change notifications are forwarded.
        /// </summary>
        protected readonly LinearityBaseTestActivity Activity;
        protected readonly IEventNotifier EventNotifier;
        private readonly IMediaManager _mediaManager;

        public virtual string Name => Activity.Name;
        /// <summary>
        /// Evaluated on each read against the media manager, with the same document key that
        /// OpenSop opens; no change notification is raised for it in this class.
        /// </summary>
        public virtual bool SopTestProceduresLinkVisible => MediaManager.IsDocumentAvailable("TestProceduresSOPDocumentNumber");

        public LinearityTestState State => Activity.State;

        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand UndoCommand { get; }
        public DelegateCommand ResetCommand { get; }
        public DelegateCommand RepeatCommand { get; }
        public DelegateCommand OpenSopCommand { get; }

        /// <summary>
        /// Proceed is offered only in the listed waiting states, only when neither the view model
        /// inputs nor the activity report validation errors, and only when the error state is None
        /// or InstrumentBusy. For example, in AwaitingTestWeightLoadStability it is false whatever
        /// the errors are, and in ReadyToFinish with ErrorState.NoValidWeight it is also false. The
        /// command observes TestWeight and Tolerance, so input validation changes re-run this
        /// check.
        /// </summary>
        public virtual bool CanProceed()
        {
            return (Activity.State == LinearityTestState.AwaitingStart
                    || Activity.State == LinearityTestState.AwaitingSettingsConfirmation
                    || Activity.State == LinearityTestState.AwaitingPanEmptyConfirmation
                    || Activity.State == LinearityTestState.AwaitingPreloadWeightTakeoverRequest
                    || Activity.State == LinearityTestState.AwaitingTestWeightUnloadTakeoverRequest
                    || Activity.State == LinearityTestState.AwaitingTestWeightTakeoverRequest
                    || Activity.State == LinearityTestState.AwaitingEmptyTakeoverRequest
                    || Activity.State == LinearityTestState.ReadyToFinish)
                   && !HasErrors && !Activity.HasErrors
                   && (ErrorState == ErrorState.None
                       || ErrorState == ErrorState.InstrumentBusy);
        }
        /// <summary>
        /// Repeat is offered only once the test is ready to finish.
        /// </summary>
        public bool CanRepeat()
        {
            return Activity.State == LinearityTestState.ReadyToFinish;
        }
        /// <summary>
        /// Reset is blocked before the test has started and while a mode switch is running or
        /// waiting for approval.
        /// </summary>
        public bool CanReset() { return Activity.State != LinearityTestState.AwaitingStart && Activity.State != LinearityTestState.SwitchingMode && !(Activity.State == LinearityTestState.AwaitingApprovedModeSwitch); }
        public bool CanUndo() { return Activity.CanUndo(); }

        /// <summary>
        /// Reference and tolerance weights are editable only while settings await confirmation and
        /// the activity is free of errors; these two flags are not re-raised in
        /// _activity_PropertyChanged, so a view sees their initial values unless something else
        /// notifies.
        /// </summary>
        public bool CanChangeRefWeightConventional => Activity.State == LinearityTestState.AwaitingSettingsConfirmation && !Activity.HasErrors;
        public bool CanChangeToleranceWeight => Activity.State == LinearityTestState.AwaitingSettingsConfirmation && !Activity.HasErrors;


        /// <summary>
        /// Raised by Reset to ask a yes/no question before discarding unsaved data; the view must
        /// handle it, because the reset only happens in the confirmation callback.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }
        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

        /// <summary>
        /// The label follows the state: Start before the test and during settings confirmation,
        /// Finish in ReadyToFinish, and Next in every other state, including states where Proceed
        /// is disabled.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (Activity.State)
                {
                    case LinearityTestState.AwaitingStart:
                    case LinearityTestState.AwaitingSettingsConfirmation:
                        return Text.Start;
                    case LinearityTestState.ReadyToFinish:
                        return Text.Finish;
                    default:
                        return Text.Next;
                }
            }
        }
        /// <summary>
        /// SettingsVisible and MeasurementVisible are exact opposites, so exactly one of the two
        /// panels is shown at any time.
        /// </summary>
        public bool SettingsVisible => Activity.State == LinearityTestState.AwaitingSettingsConfirmation;
        public bool MeasurementVisible => Activity.State != LinearityTestState.AwaitingSettingsConfirmation;

        /// <summary>
        /// An error instruction wins over the state instruction. For example, in
        /// AwaitingPanEmptyConfirmation with ErrorState.InstrumentBusy the busy message is shown
        /// instead of the empty-pan prompt, although Proceed stays enabled because InstrumentBusy
        /// is tolerated by CanProceed.
        /// </summary>
        public virtual Instruction Instruction => InstructionErrorState ?? GetInstruction();
        /// <summary>
        /// Covers four error states, each shown as an Important instruction; None and any other
        /// value give null, which lets Instruction fall back to GetInstruction. Derived view models
        /// can override this to add cases.
        /// </summary>
        protected virtual Instruction InstructionErrorState
        {
            get
            {
                switch (ErrorState)
                {
                    case ErrorState.NoValidWeight:
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.NoValidWeightError,
                                               PRIRONOR.Calralio.Balance.Properties.Text.NoValidWeightInstruction,
                                               InstructionCharacter.Important);

                    case ErrorState.WrongBalanceUnit:
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.InvalidBalanceUnitSettingError,
                                               PRIRONOR.Calralio.Balance.Properties.Text.InvalidBalanceUnitSettingInstruction,
                                               InstructionCharacter.Important);

                    case ErrorState.WrongDsmUnit:
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.UnsupportedDsmUnitError,
                                               PRIRONOR.Calralio.Balance.Properties.Text.UnsupportedDsmUnitInstruction,
                                               InstructionCharacter.Important);

                    case ErrorState.InstrumentBusy:
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.InstrumentBusyError,
                            PRIRONOR.Calralio.Balance.Properties.Text.InstrumentBusyInstruction,
                            InstructionCharacter.Important);
                        
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Builds the instruction for the current state; any state not listed, such as
        /// AwaitingPreloadWeightTakeoverRequest or AwaitingTestWeightUnloadTakeoverRequest, yields
        /// null.
        /// </summary>
        private Instruction GetInstruction()
        {
            switch (Activity.State)
            {
                case LinearityTestState.AwaitingStart:
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.StartTestInstruction);
                case LinearityTestState.SettingsConfirmed:
                    return new Instruction(string.Empty);
                case LinearityTestState.AwaitingSettingsConfirmation:
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.ConfirmTestSettingsInstruction, PRIRONOR.Calralio.Balance.Properties.Text.ClickStartInstruction);
                case LinearityTestState.CreatingRecord:
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.ReadingBalanceStatus);
                case LinearityTestState.AwaitingPanEmptyConfirmation:
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.EmptyWeighingPanInstruction, PRIRONOR.Calralio.Balance.Properties.Text.ConfirmWithNextInstruction);

                // A Failed executor result is reported as a zeroing failure before the test result
                // is examined at all.
                case LinearityTestState.ReadyToFinish:
                    if (Activity.Result == ExecutorResult.Failed)
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.ZeroingFailed, PRIRONOR.Calralio.Balance.Properties.Text.RemoveCauseAndRestartTest, InstructionCharacter.Important);

                    // InTolerance and OutOfTolerance, which the result reports while measurements
                    // are still incomplete, fall to the default branch here and are shown as
                    // canceled.
                    switch (LinearityTestResult.TestResult)
                    {
                        case TestResult.Passed:
                            return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.TestPassedInstruction,
                                PRIRONOR.Calralio.Balance.Properties.Text.FinishTestInstruction, InstructionCharacter.Success);
                        case TestResult.Failed:
                            return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.TestFailedInstruction, PRIRONOR.Calralio.Balance.Properties.Text.RepeatTestOrAdjust, InstructionCharacter.Important);
                        // Undetermined means no linearity deviation was computed; it is shown as
                        // canceled only when the run was aborted, otherwise as a plain finish
                        // prompt.
                        case TestResult.Undetermined:
                            if (Activity.Result == ExecutorResult.Aborted)
                                return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.TestCanceledInstruction, PRIRONOR.Calralio.Balance.Properties.Text.FinishTestInstruction, InstructionCharacter.Important);
                            {
                                return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.FinishTestInstruction);
                            }
                        default:
                            return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.TestCanceledInstruction, PRIRONOR.Calralio.Balance.Properties.Text.FinishTestInstruction, InstructionCharacter.Important);
                    }
                case LinearityTestState.AwaitingTestWeightLoad:
                    // The TestWeight input text and the display unit's locale-invariant
                    // abbreviation are the two format arguments of the placement message.
                    return new Instruction(string.Format(PRIRONOR.Calralio.Balance.Properties.Text.PlaceTestWeightCenterPan, TestWeight, UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)));
                case LinearityTestState.AwaitingTestWeightTakeoverRequest:
                    return new Instruction(string.Format(PRIRONOR.Calralio.Balance.Properties.Text.PlaceTestWeightCenterPan, TestWeight, UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), PRIRONOR.Calralio.Balance.Properties.Text.ClickNextToTakeWeightInstruction);
                case LinearityTestState.AwaitingUnload:
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.RemoveTestWeightInstruction);
                case LinearityTestState.AwaitingPreloadStability:
                case LinearityTestState.AwaitingTestWeightLoadStability:
                case LinearityTestState.AwaitingEmptyStability:
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.WaitingForStabilityInstruction);
                case LinearityTestState.AwaitingEmptyTakeoverRequest:
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.ClickNextToTakeWeightInstruction);
                case LinearityTestState.SwitchingMode:
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.SwitchingToUserModeInstruction);
                case LinearityTestState.AwaitingApprovedModeSwitch:
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.AwaitingModeSwitchInstruction);
                case LinearityTestState.Zeroing:
                    return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.ZeroingInstruction);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Exposes the activity's error state; changes reach the view through the ErrorState case
        /// in _activity_PropertyChanged.
        /// </summary>
        public ErrorState ErrorState => Activity.ErrorState;

        public IEnumerable<Issue> Issues => Activity.Issues;
        #endregion

        #region ViewModel Settings handling
        /// <summary>
        /// Stored through GetProperty/SetProperty; the explicit change notification is what
        /// ProceedCommand observes, so typing a weight re-evaluates CanProceed.
        /// </summary>
        public string TestWeight
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                RaisePropertyChanged(nameof(TestWeight));

            }
        }

        /// <summary>
        /// Same pattern as TestWeight: the change notification lets ProceedCommand re-check
        /// HasErrors after each edit.
        /// </summary>
        public string Tolerance
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                RaisePropertyChanged(nameof(Tolerance));
            }
        }
        #endregion

        public IEnumerable<LinearityBaseTestMeasurement> TestMeasurements => Activity.LinTestResult.TestMeasurements;
        public Unit DisplayUnit => Activity.Settings.MeasurementUnit;
        public ILinearityTestResult LinearityTestResult => Activity.LinTestResult;
        public ExecutorResult Result => Activity.Result;

        protected IMediaManager MediaManager => _mediaManager;

        #region ResultProperties
        public Weight MeanOfDifference => Activity.LinTestResult.MeanOfDifference;
        public Weight ResultDeviation => Activity.LinTestResult.LinearityDeviation;
        public Weight ResultTolerance => Activity.LinTestResult.LinearityTolerance;
        public TestResult ResultTestResult => Activity.LinTestResult.TestResult;
        #endregion
        /// <summary>
        /// All three dependencies are mandatory; a null throws ArgumentNullException before any
        /// field is set or any event is subscribed.
        /// </summary>
        public LinearityBaseTestActivityViewModel(LinearityBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }
            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            Activity = activity;
            EventNotifier = eventNotifier;
            _mediaManager = mediaManager;

            // The inputs are registered only for supported units; with an unsupported display unit
            // TestWeight and Tolerance are not tied to Settings by this constructor.
            if (UnitMethods.IsSupported(DisplayUnit))
            {
                // Text becomes a Weight by parsing in DisplayUnit, and a Weight becomes text by
                // formatting in DisplayUnit; a null weight yields null text.
                RegisterProperty<Weight, string>(Activity.Settings, nameof(TestWeight), 
                                 value => WeightInputValidation.FromString(value, DisplayUnit), 
                                 weight => weight?.ToString(DisplayUnit, true));
                RegisterProperty<Weight, string>(Activity.Settings, nameof(Tolerance), 
                                 value => WeightInputValidation.FromString(value, DisplayUnit), 
                                 weight => weight?.ToString(DisplayUnit, true));
            }
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            UndoCommand = new DelegateCommand(Undo, CanUndo);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            RepeatCommand = new DelegateCommand(Repeat, CanRepeat);
            OpenSopCommand = new DelegateCommand(OpenSop);

            // CanProceed depends on HasErrors, which changes with these inputs, so the command
            // must re-check after each edit.
            ProceedCommand.ObservesProperty(()=>TestWeight).ObservesProperty(()=>Tolerance);

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();
            // The Issues cast is a precondition: the activity's Issues must implement
            // INotifyCollectionChanged, otherwise the constructor throws InvalidCastException.
            Activity.PropertyChanged += _activity_PropertyChanged;
            ((System.Collections.Specialized.INotifyCollectionChanged)activity.Issues).CollectionChanged += LinearityTestActivityViewModel_Issues_CollectionChanged;
        }

        /// <summary>
        /// A changed issue list only affects whether Proceed is available, so only that command is
        /// re-evaluated.
        /// </summary>
        private void LinearityTestActivityViewModel_Issues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        { ProceedCommand.RaiseCanExecuteChanged(); }

        /// <summary>
        /// Forwards activity changes to the view; virtual so derived view models can react to
        /// further property names. Names not listed are ignored.
        /// </summary>
        protected virtual void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // State and error state feed every command predicate and every state-derived
                // property, so all of them are refreshed together.
                case nameof(LinearityBaseTestActivity.State):
                case nameof(LinearityBaseTestActivity.ErrorState):
                    ProceedCommand.RaiseCanExecuteChanged();
                    UndoCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(State));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(SettingsVisible));
                    RaisePropertyChanged(nameof(MeasurementVisible));
                    break;
                case nameof(LinearityBaseTestActivity.Result):
                    RaisePropertyChanged(nameof(Result));
                    break;
                // A new result object changes every summary value, so the four result properties
                // are re-raised.
                case nameof(LinearityBaseTestActivity.LinTestResult):
                    RaisePropertyChanged(nameof(MeanOfDifference));
                    RaisePropertyChanged(nameof(ResultDeviation));
                    RaisePropertyChanged(nameof(ResultTolerance));
                    RaisePropertyChanged(nameof(ResultTestResult));
                    break;
            }
        }

        /// <summary>
        /// Shared by all instances and derived classes; every failure in Proceed and Reset is
        /// written here.
        /// </summary>
        protected readonly static ILogger Logger = new Logger();

        /// <summary>
        /// async void, so nothing can await it or see its exceptions; every failure is caught and
        /// logged below. Exactly one branch runs, chosen by the state at entry, and states without
        /// a branch do nothing.
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                // Settings are confirmed before StartAsync is awaited, so the activity starts with
                // the confirmed values; pending edits go through ResetToModelValues first.
                if (Activity.State == LinearityTestState.AwaitingSettingsConfirmation)
                {
                    if (Activity.Settings.HasModifications)
                    {
                        ResetToModelValues();
                    }
                    Activity.ConfirmSettings();
                    // A canceled start is swallowed without logging; any other exception reaches
                    // the outer handlers.
                    try
                    {
                        await Activity.StartAsync();
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }
                else if (Activity.State == LinearityTestState.AwaitingStart)
                {
                    try
                    {
                        await Activity.StartAsync();
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }
                else if (Activity.State == LinearityTestState.AwaitingPanEmptyConfirmation)
                {
                    Activity.ConfirmPanEmpty();
                }
                else if (Activity.State == LinearityTestState.ReadyToFinish)
                {
                    Activity.Finish();
                }
                else if (Activity.State == LinearityTestState.AwaitingEmptyTakeoverRequest ||
                         Activity.State == LinearityTestState.AwaitingTestWeightTakeoverRequest ||
                         Activity.State == LinearityTestState.AwaitingPreloadWeightTakeoverRequest)
                {
                    // All three takeover states are served by the same call, which accepts the
                    // current reading.
                    Activity.TakeWeight();
                }
            }
            catch (ConnectorException ex)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void Repeat()
        {
            Activity.Repeat();
        }

        private void Undo()
        {
            Activity.Undo();
        }

        /// <summary>
        /// With unsaved data the reset is deferred to the dialog callback and happens only on Yes;
        /// without unsaved data it runs at once. In both paths the activity is reset before
        /// ResetToModelValues.
        /// </summary>
        protected virtual void Reset()
        {
            try
            {
                if (Activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.YesNo)
                    {
                        Title = Text.CancelConfirmationTitle,
                        Content = Text.CancelConfirmationMessage
                    }, r =>
                    {
                        if (!r.Confirmed) return;
                        Activity.Reset();
                        ResetToModelValues();
                    });
                }
                else
                {
                    Activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Opens the same document whose availability controls SopTestProceduresLinkVisible.
        /// </summary>
        protected virtual void OpenSop()
        {
            MediaManager.OpenDocument("TestProceduresSOPDocumentNumber");
        }
    }
}
