/*
 * Connects an eccentricity test activity to the UI. It wraps an EccentricityBaseActivity, exposes
 * its state, settings and results as bindable properties, and drives it through four Prism
 * commands. Proceed looks at the activity's current state and does one step: confirm settings and
 * start, confirm the empty pan, take a reading, or finish. CanProceed and the other predicates
 * enable each command from that same state. Test weight and tolerance are edited as text and
 * converted to and from Weight values in the settings' measurement unit. Failures inside the
 * command handlers are logged rather than rethrown, and connector failures also publish a
 * connection-required event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using CommonText = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
{
    /// <summary>
    /// Base view model for eccentricity tests; most members are virtual so derived view models can
    /// change the step flow, labels, instructions and command rules.
    /// </summary>
    public abstract class EccentricityBaseViewModel : ValidatableObservableObject, IViewModel 
    {
        /// <summary>
        /// One static logger is shared by every instance and every derived view model.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();

        /// <summary>
        /// The activity is the single source of state; most properties below read through it on
        /// every get, so nothing is cached here and a binding shows the current activity value
        /// whenever it is re-read.
        /// </summary>
        protected readonly EccentricityBaseActivity Activity;
        private readonly IEventNotifier _eventNotifier;
        protected readonly IMediaManager MediaManager;

        public string Name => Activity.Name;

        public EccentricityState State => Activity.State;


        /// <summary>
        /// All three dependencies are required; a null argument throws ArgumentNullException before
        /// any field is assigned.
        /// </summary>
        public EccentricityBaseViewModel(EccentricityBaseActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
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

            // Activity must be assigned before the unit check below, because DisplayUnit reads
            // Activity.Settings.
            Activity = activity;
            _eventNotifier = eventNotifier;
            MediaManager = mediaManager;

            // Weight fields are bound to text input only when the display unit is supported;
            // otherwise TestWeight and Tolerance are never registered.
            if (UnitMethods.IsSupported(DisplayUnit))
            {
                // Links the TestWeight text property to Settings.TestWeight; the parse lambda
                // turns entered text into a Weight and the format lambda turns a Weight back into
                // text, and a null weight becomes a null string through the null-conditional.
                RegisterProperty<Weight, string>(
                     Activity.Settings,
                     nameof(EccentricityBaseSettings.TestWeight),
                     (str) => WeightInputValidation.FromString(str, DisplayUnit),
                     (weight) => weight?.ToString(DisplayUnit, true));

                // Same pairing for Tolerance; both lambdas read DisplayUnit when they run, so they
                // use whatever unit the settings hold at that moment.
                RegisterProperty<Weight, string>(
                    Activity.Settings,
                    nameof(EccentricityBaseSettings.Tolerance),
                    (str) => WeightInputValidation.FromString(str, DisplayUnit),
                    (weight) => weight?.ToString(DisplayUnit, true));
            }

            // Each command pairs an action with its CanExecute predicate; Prism re-queries a
            // predicate only when RaiseCanExecuteChanged is called, as the property setters and
            // Undo do.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            UndoCommand = new DelegateCommand(Undo, CanUndo);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            RepeatCommand = new DelegateCommand(Repeat, CanRepeat);

            // Views answer these requests by showing dialogs; Reset raises
            // CancelConfirmationRequest and acts in its callback.
            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();
        }

        /// <summary>
        /// Collection changes can change whether Proceed is allowed, so the command is
        /// re-evaluated.
        /// </summary>
        protected virtual void EccentricityActivityViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The method is async void so it can be bound to the command; every exception is caught
        /// here because an escaping one would not reach the caller.
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                // The state checks run in sequence, and each branch returns after a single
                // activity call, so one click advances exactly one step.
                if (Activity.State == EccentricityState.AwaitingSettingsConfirmation)
                {
                    // Edited settings are written back to the view-model fields before
                    // confirmation so the shown values match those the activity uses.
                    if (Activity.Settings.HasModifications)
                    {
                        ResetToModelValues();
                    }

                    // Settings are confirmed before StartAsync so the activity starts with the
                    // confirmed values.
                    Activity.ConfirmSettings();

                    try
                    {
                        // Cancelling the start is swallowed so it is not logged as an error; any
                        // other exception from StartAsync reaches the outer catch blocks.
                        await Activity.StartAsync();
                    }
                    catch (OperationCanceledException) { }

                    return;
                }

                // Pan-empty confirmation only tells the activity the pan is clear; the reading
                // itself is taken later in the AwaitingEmptyTakeoverRequest state.
                if (Activity.State == EccentricityState.AwaitingPanEmptyConfirmation)
                {
                    Activity.ConfirmEmptyPan();
                    return;
                }

                // ReadyToFinish is reached after the last reading; Finish ends the test without
                // taking another weight.
                if (Activity.State == EccentricityState.ReadyToFinish)
                {
                    Activity.Finish();
                    return;
                }

                // Every take-over state, empty pan or any position, takes a reading.
                if (Activity.State == EccentricityState.AwaitingEmptyTakeoverRequest 
                    || Activity.State == EccentricityState.AwaitingWeightTakeoverRequestCenterReference 
                    || Activity.State == EccentricityState.AwaitingWeightTakeoverRequestLeft 
                    || Activity.State == EccentricityState.AwaitingWeightTakeoverRequestRear 
                    || Activity.State == EccentricityState.AwaitingWeightTakeoverRequestRight 
                    || Activity.State == EccentricityState.AwaitingWeightTakeoverRequestFront 
                    || Activity.State == EccentricityState.AwaitingWeightTakeoverRequestCenter 
                    || Activity.State == EccentricityState.AwaitingWeightTakeoverRequestLeftFront 
                    || Activity.State == EccentricityState.AwaitingWeightTakeoverRequestLeftRear 
                    || Activity.State == EccentricityState.AwaitingWeightTakeoverRequestRightRear
                    || Activity.State == EccentricityState.AwaitingWeightTakeoverRequestRightFront)
                {
                    Activity.TakeWeight();
                    return;
                }
            }
            catch (ConnectorException error)
            {
                // A connector failure also publishes an event asking for the connection to be
                // restored.
                _eventNotifier.Publish(new ConnectionRequiredEvent());

                Logger.Error(error);
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        /// <summary>
        /// Only enabled in ReadyToFinish, through CanRepeat.
        /// </summary>
        private void Repeat()
        {
            Activity.Repeat();
        }

        private void Undo()
        {
            Activity.Undo();
            // Undo can change whether a further undo is possible, so the command state is
            // refreshed.
            UndoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Any exception from the activity or the dialog request is logged, so a failed reset
        /// leaves the view model running.
        /// </summary>
        protected virtual void Reset()
        {
            try
            {
                // Unsaved data triggers a yes/no prompt first; the reset happens only inside the
                // callback once the operator confirms.
                if (Activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.YesNo)
                    {
                        Title = CommonText.CancelConfirmationTitle,
                        Content = CommonText.CancelConfirmationMessage
                    }, r =>
                    {
                        if (r.Confirmed)
                        {
                            // The activity is reset first so ResetToModelValues runs against the
                            // activity's post-reset state; if the operator declines, neither call
                            // runs and the test continues unchanged.
                            Activity.Reset();

                            ResetToModelValues();
                        }
                    });
                }
                else
                {
                    Activity.Reset();

                    ResetToModelValues();
                }
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        /// <summary>
        /// All three gates must pass: the state is in the list, both the view model's and the
        /// activity's HasErrors are false, and ErrorState is None or InstrumentBusy. For example,
        /// in AwaitingWeightTakeoverRequestLeft with no errors, ErrorState NoValidWeight gives
        /// false and ErrorState None gives true. Waiting states such as AwaitingEmptyStability or
        /// Zeroing always give false.
        /// </summary>
        public virtual bool CanProceed()
        {
            if (State == EccentricityState.AwaitingStart
                || State == EccentricityState.AwaitingSettingsConfirmation
                || State == EccentricityState.AwaitingPanEmptyConfirmation
                || State == EccentricityState.AwaitingWeightTakeoverRequestCenterReference
                || State == EccentricityState.AwaitingWeightTakeoverRequestLeft
                || State == EccentricityState.AwaitingWeightTakeoverRequestRear
                || State == EccentricityState.AwaitingWeightTakeoverRequestRight
                || State == EccentricityState.AwaitingWeightTakeoverRequestFront
                || State == EccentricityState.AwaitingWeightTakeoverRequestLeftFront
                || State == EccentricityState.AwaitingWeightTakeoverRequestLeftRear
                || State == EccentricityState.AwaitingWeightTakeoverRequestRightRear
                || State == EccentricityState.AwaitingWeightTakeoverRequestRightFront
                || State == EccentricityState.AwaitingWeightTakeoverRequestCenter
                || State == EccentricityState.AwaitingEmptyTakeoverRequest
                || State == EccentricityState.ReadyToFinish)
            {
                if (!HasErrors && !Activity.HasErrors)
                {
                    // InstrumentBusy still allows proceeding, unlike any other error state.
                    return ErrorState == ErrorState.None || ErrorState == ErrorState.InstrumentBusy;                        
                }
            }

            return false;
        }

        /// <summary>
        /// Repeating is offered only once all readings are done and the test awaits finishing.
        /// </summary>
        public bool CanRepeat()
        {
            return State == EccentricityState.ReadyToFinish;
        }

        /// <summary>
        /// Every other state allows reset, including the measurement steps and ReadyToFinish.
        /// </summary>
        public virtual bool CanReset()
        {
            // Reset is blocked before start and while the balance mode is being switched.
            return State != EccentricityState.AwaitingStart 
                && State != EccentricityState.SwitchingMode 
                && State != EccentricityState.AwaitingApprovedModeSwitch;
        }

        /// <summary>
        /// State is checked first, so Activity.CanUndo is not called during settings confirmation.
        /// </summary>
        public bool CanUndo()
        {
            // Undo is blocked during settings confirmation even if the activity itself would allow
            // it.
            return State != EccentricityState.AwaitingSettingsConfirmation && Activity.CanUndo();
        }

        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand UndoCommand { get; }

        public DelegateCommand ResetCommand { get; }

        public DelegateCommand RepeatCommand { get; }

        #region dialogs


        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }
        #endregion dialogs

        #region dynamic gui label names

        /// <summary>
        /// The Proceed button reads Start for settings confirmation, Finish for ReadyToFinish, and
        /// Next for every other state.
        /// </summary>
        public virtual string ProceedLabel
        {
            get
            {
                switch (Activity.State)
                {
                    case EccentricityState.AwaitingSettingsConfirmation:
                        return CommonText.Start;

                    case EccentricityState.ReadyToFinish:
                        return CommonText.Finish;

                    default:
                        return CommonText.Next;
                }
            }
        }

        /// <summary>
        /// Activity settings, The settings controls should only be visible from the start.
        /// </summary>
        public bool SettingsVisible => Activity.State == EccentricityState.AwaitingStart || Activity.State == EccentricityState.AwaitingSettingsConfirmation;

        /// <summary>
        /// This is narrower than SettingsVisible: in AwaitingStart the settings are shown but
        /// cannot be edited.
        /// </summary>
        public bool CanChangeSettings => Activity.State == EccentricityState.AwaitingSettingsConfirmation;

        /// <summary>
        /// This is the complement of SettingsVisible, so either the settings or the measurements
        /// are shown, never both.
        /// </summary>
        public virtual bool MeasurementsVisible => Activity?.State != EccentricityState.AwaitingStart && Activity?.State != EccentricityState.AwaitingSettingsConfirmation;


        /// <summary>
        /// Results appear only in ReadyToFinish, the same state in which CanRepeat is true.
        /// </summary>
        public bool ResultsVisible => Activity.State == EccentricityState.ReadyToFinish;


        /// <summary>
        /// Instruction based on current Activity.State
        /// </summary>
        public virtual Instruction Instruction
        {
            // For example, InstrumentBusy while Zeroing shows the instrument-busy error instead of
            // the zeroing instruction, even though CanProceed still allows proceeding in some
            // states with that error.
            get
            {
                // An error state overrides the normal step instruction.
                var errInstruction = InstructionErrorState;

                if(errInstruction != null)
                {
                    return errInstruction;
                }

                switch (Activity.State)
                {
                    case EccentricityState.AwaitingStart:
                        return new Instruction(Text.StartTestInstruction);

                    case EccentricityState.AwaitingPanEmptyConfirmation:
                        return new Instruction(Text.EmptyWeighingPanInstruction, Text.ConfirmWithNextInstruction);

                    case EccentricityState.AwaitingEmptyStability:
                        return new Instruction(Text.WaitingForStabilityInstruction);

                    case EccentricityState.AwaitingEmptyTakeoverRequest:
                        return new Instruction(Text.ClickNextToTakeWeightInstruction);

                    case EccentricityState.SwitchingMode:
                        return new Instruction(Text.SwitchingToUserModeInstruction);

                    case EccentricityState.AwaitingApprovedModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);

                    case EccentricityState.Zeroing:
                        return new Instruction(Text.ZeroingInstruction);

                    // States without a case, including the position steps, show an empty
                    // instruction.
                    default:
                        return new Instruction(string.Empty);
                }
            }
        }

        protected virtual Instruction InstructionErrorState
        {
            get
            {
                // Maps each listed error to an error-styled instruction; None and any unlisted
                // error return null, so Instruction falls back to the state-based text.
                switch (ErrorState)
                {
                    case ErrorState.NoValidWeight:
                        return new Instruction(Text.NoValidWeightError, Text.NoValidWeightInstruction, InstructionCharacter.Error);

                    case ErrorState.WrongBalanceUnit:
                        return new Instruction(Text.InvalidBalanceUnitSettingError, Text.InvalidBalanceUnitSettingInstruction, InstructionCharacter.Error);

                    case ErrorState.WrongDsmUnit:
                        return new Instruction(Text.UnsupportedDsmUnitError, Text.UnsupportedDsmUnitInstruction, InstructionCharacter.Error);

                    case ErrorState.InstrumentBusy:
                        return new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.Error);
                    default:
                        return null;
                }
            }
        }

        #region dependencyproperties

        /// <summary>
        /// Read live from the activity; CanProceed and InstructionErrorState both depend on this
        /// value.
        /// </summary>
        public ErrorState ErrorState => Activity.ErrorState;

        public IEnumerable<Issue> Issues => Activity.Issues;

        #endregion dependency properties

        #region viewmodel properties

        /// <summary>
        /// Backed by the value registered in the constructor; the setter re-evaluates Proceed after
        /// each edit, because CanProceed checks HasErrors.
        /// </summary>
        public string TestWeight
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(nameof(TestWeight), value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Follows the same storage and refresh path as TestWeight.
        /// </summary>
        public string Tolerance
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(nameof(Tolerance), value);
                // Raises an extra change notification for Tolerance beyond the one from
                // SetProperty.
                RaisePropertyChanged();
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion viewmodel properties

        #region result properties

        /// <summary>
        /// Based on unit in SettingsModel
        /// </summary>
        public Unit DisplayUnit => Activity.Settings.MeasurementUnit;

        /// <summary>
        /// The activity's result object provides the per-position readings; the list is not copied,
        /// so it reflects whatever that result holds when it is read.
        /// </summary>
        public IEnumerable<EccentricityBaseMeasurement> TestMeasurements => Activity.EccentricityResult.TestMeasurements;

        /// <summary>
        /// A timed-out activity reports Timeout whatever the readings say.
        /// </summary>
        public TestResult ResultTest => Activity.Result == ExecutorResult.Timeout ? TestResult.Timeout : Activity.EccentricityResult.TestResult;

        /// <summary>
        /// The deviation comes directly from the activity's eccentricity result as a Weight and is
        /// passed through without unit conversion.
        /// </summary>
        public Weight ResultDeviation => Activity.EccentricityResult.EccentricityDeviation;

        #endregion result properties
        #endregion dynamic gui label names
    }
}
