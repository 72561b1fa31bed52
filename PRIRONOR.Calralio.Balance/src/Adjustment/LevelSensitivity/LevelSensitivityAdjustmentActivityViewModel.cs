/*
 * Drives the screen for a level sensitivity adjustment by mirroring a
 * LevelSensitivityAdjustmentActivity state machine into bindable properties, commands and
 * instruction texts. The activity holds the state, error state, measured weights and result, and
 * the view model reads them live. It subscribes to the activity's PropertyChanged event. On each
 * "State" or "ErrorState" change it re-raises notifications, refreshes command availability and
 * recomputes the pan button and foot wheel visuals. User input flows back through ProceedCommand,
 * which starts the activity from AwaitingStart or otherwise advances it, and ResetCommand, which
 * asks for confirmation when the activity holds unsaved data. In TurnIdentifiedScrews the five
 * measured weights decide which way each foot screw is shown turning.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity
{
    /// <summary>
    /// View Model for adjustments of an PRIRONOR-SICS balance.
    /// </summary>
    public class LevelSensitivityAdjustmentActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Protected so derived view models can reach it; it answers document availability and
        /// opens documents by key.
        /// </summary>
        protected readonly IMediaManager _mediaManager;
        /// <summary>
        /// The adjustment this view model presents; assigned once in the constructor and never
        /// replaced, so every getter reads the activity's current values.
        /// </summary>
        private readonly LevelSensitivityAdjustmentActivity _activity;
        /// <summary>
        /// Used only by Proceed, to publish a ConnectionRequiredEvent when the activity throws a
        /// ConnectorException.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;

        /// <summary>
        /// One logger shared by all instances and derived classes; Proceed and Reset send every
        /// exception they catch here.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();

        #region FieldForBindings


        #region State.WeightButtons




        /// <summary>
        /// Backing fields for the five pan buttons; the matching property setters are what raise
        /// change notifications to the view.
        /// </summary>
        private WeightButtonState weightButtonCenterState;
        private WeightButtonState weightButtonLeftRearState;
        private WeightButtonState weightButtonLeftFrontState;
        private WeightButtonState weightButtonRightRearState;
        private WeightButtonState weightButtonRightFrontState;

        #endregion



        #region Footwheels

        /// <summary>
        /// Overall visual state of each foot wheel, written through FootWheelLeftState and
        /// FootWheelRightState by SetFootWheels and _activity_PropertyChanged.
        /// </summary>
        private WeightButtonState footWheelLeftState;
        private WeightButtonState footWheelRightState;
        /// <summary>
        /// Direction flags per foot wheel; every call to SetLeftFootWheel or SetRightFootWheel in
        /// this class passes exactly one true value, so after any such call one flag of that side
        /// is true.
        /// </summary>
        private bool _footWheelLeft_Basic;
        private bool _footWheelLeft_CW_180;
        private bool _footWheelLeft_CCW_180;
        private bool _footWheelLeft_CW_360;
        private bool _footWheelLeft_CCW_360;
        private bool _footWheelRight_Basic;
        private bool _footWheelRight_CW_180;
        private bool _footWheelRight_CCW_180;
        private bool _footWheelRight_CW_360;
        private bool _footWheelRight_CCW_360;
        #endregion

        #endregion

        #region Properties

        public string Name
        {
            get { return _activity.Name; }
        }

        public virtual bool ResultsVisible
        {
            // Results show only when the activity finished with Success and also produced a
            // non-empty ResultString; a Success with an empty string keeps them hidden.
            get { return _activity.Result == ExecutorResult.Success && HasCorrectionValue; }
        }

        /// <summary>
        /// Null and empty both count as no correction value.
        /// </summary>
        public bool HasCorrectionValue => !string.IsNullOrEmpty(_activity.ResultString);

        /// <summary>
        /// Notification for this property is raised only when the state changes to AwaitingStart or
        /// EmptyThePan, so the view picks up the new value at those transitions.
        /// </summary>
        public bool MeasurementVisible { get { return _activity.State != LevelSensitivityAdjustmentState.AwaitingStart; } }

        /// <summary>
        /// The command to proceed in the process to the next state.
        /// </summary>
        public DelegateCommand ProceedCommand
        {
            // Created in the constructor with CanProceed as its guard; _activity_PropertyChanged
            // calls RaiseCanExecuteChanged on every State or ErrorState change so the button
            // follows the activity.
            get;
        }

        /// <summary>
        /// The command for the reset button.
        /// </summary>
        public DelegateCommand ResetCommand
        {
            get;
        }

        /// <summary>
        /// The command to open the XPR essential document.
        /// </summary>
        public DelegateCommand OpenXprEssentialDocumentCommand
        {
            get;
        }

        /// <summary>
        /// Raised by Reset to ask a yes/no question before discarding unsaved data; the callback
        /// passed to Raise receives the user's answer.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest
        {
            get;
        }

        /// <summary>
        /// Returns whether or not proceeding is allowed.
        /// </summary>
        /// <returns>Whether or not proceeding is allowed.</returns>
        public virtual bool CanProceed()
        {
            // During these 25 waiting states (Load, LoadRead, Unload, UnloadRead and Zeroing for
            // each of five positions) the command is disabled whatever the error state is.
            switch (_activity.State)
            {
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Unload:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Unload:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Unload:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Unload:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Unload:
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_UnloadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_UnloadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_UnloadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_UnloadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_UnloadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Zeroing:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Zeroing:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Zeroing:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Zeroing:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Zeroing:
                    return false;
            }
            // In all other states the error decides: proceeding is allowed with no error or
            // InstrumentBusy, and blocked for NoValidWeight, WrongBalanceUnit, WrongDsmUnit or any
            // other value. Example: EmptyThePan with WrongDsmUnit returns false, EmptyThePan with
            // InstrumentBusy returns true.
            return ErrorState == ErrorState.None || ErrorState == ErrorState.InstrumentBusy;
        }

        /// <summary>
        /// Returns whether or not a reset is allowed.
        /// </summary>
        /// <returns>Whether or not a reset is allowed.</returns>
        public virtual bool CanReset()
        {
            // Reset is unavailable only before the run starts and while the identified screws are
            // to be turned; every other state, including BalanceLeveled and the waiting states,
            // allows it.
            return _activity.State != LevelSensitivityAdjustmentState.AwaitingStart && _activity.State != LevelSensitivityAdjustmentState.TurnIdentifiedScrews;
        }

        public virtual string ProceedLabel
        {
            get
            {
                // Only AwaitingStart routes through StartAsync in Proceed; TurnIdentifiedScrews
                // also shows Start but its click calls the activity's synchronous Proceed.
                switch (_activity.State)
                {
                    case LevelSensitivityAdjustmentState.AwaitingStart:
                    case LevelSensitivityAdjustmentState.TurnIdentifiedScrews:
                        return Calralio.Properties.Text.Start;
                    case LevelSensitivityAdjustmentState.BalanceLeveled:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Properties.Text.Next;
                }
            }
        }

        /// <summary>
        /// Gives derived view models read access to the activity without exposing the private
        /// field.
        /// </summary>
        protected LevelSensitivityAdjustmentActivity Activity => _activity;

        /// <summary>
        /// Refreshed by the second "State" check at the end of _activity_PropertyChanged.
        /// </summary>
        public ExecutorResult Result => _activity.Result;

        /// <summary>
        /// Read live from the activity; it feeds both CanProceed and Instruction, which is why an
        /// ErrorState change refreshes both.
        /// </summary>
        public ErrorState ErrorState
        {
            get { return _activity.ErrorState; }
        }

        public virtual Instruction Instruction
        {
            get
            {
                // Error states take precedence: while ErrorState is NoValidWeight,
                // WrongBalanceUnit, WrongDsmUnit or InstrumentBusy the matching error title and
                // instruction are shown whatever the step; only otherwise is the text chosen from
                // the activity state.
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
                        switch (_activity.State)
                        {
                            case LevelSensitivityAdjustmentState.AwaitingStart:
                                return new Instruction(Text.ReadinstructionbelowclickStartwhenready);
                            case LevelSensitivityAdjustmentState.EmptyThePan:
                                return new Instruction(Text.EmptythepanclickNext);

                            case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Load:
                                // The reference weight is formatted in the activity's display unit
                                // and the unit's abbreviation is passed as a second format
                                // argument, so the localized text receives both values.
                                return new Instruction(string.Format(Text.PlacetestloadCenterpan, _activity.ReferenceWeight.ToString(_activity.DisplayUnit, true), _activity.DisplayUnit.LocaleInvariantAbbreviation()));
                            case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_LoadRead:
                                // Every LoadRead state shows the same waiting-for-stability text;
                                // only the Load states differ per pan position.
                                return new Instruction(Text.WaitingForStabilityInstruction);
                            case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Load:
                                return new Instruction(string.Format(Text.PlacetestloadLeftfrontpan, _activity.ReferenceWeight.ToString(_activity.DisplayUnit, true), _activity.DisplayUnit.LocaleInvariantAbbreviation()));
                            case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_LoadRead:
                                return new Instruction(Text.WaitingForStabilityInstruction);
                            case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Load:
                                return new Instruction(string.Format(Text.PlacetestloadLeftrearpan, _activity.ReferenceWeight.ToString(_activity.DisplayUnit, true), _activity.DisplayUnit.LocaleInvariantAbbreviation()));
                            case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_LoadRead:
                                return new Instruction(Text.WaitingForStabilityInstruction);
                            case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Load:
                                return new Instruction(string.Format(Text.PlacetestloadRightfrontpan, _activity.ReferenceWeight.ToString(_activity.DisplayUnit, true), _activity.DisplayUnit.LocaleInvariantAbbreviation()));
                            case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_LoadRead:
                                return new Instruction(Text.WaitingForStabilityInstruction);
                            case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Load:
                                return new Instruction(string.Format(Text.PlacetestloadRightrearpan, _activity.ReferenceWeight.ToString(_activity.DisplayUnit, true), _activity.DisplayUnit.LocaleInvariantAbbreviation()));
                            case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_LoadRead:
                                return new Instruction(Text.WaitingForStabilityInstruction);

                            // Unload and UnloadRead share one text for all five positions, so the
                            // user sees no change of instruction between removing the load and the
                            // following read.
                            case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Unload:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_UnloadRead:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Unload:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_UnloadRead:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Unload:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_UnloadRead:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Unload:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_UnloadRead:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Unload:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_UnloadRead:
                                return new Instruction(Text.Removethetestload);


                            // With Success

                            case LevelSensitivityAdjustmentState.TurnLeftScrewOneHalfClockwise:
                                // The single screw steps pass the turn text and ClickNextWhenReady
                                // as two separate arguments to Instruction.
                                return new Instruction(Text.Turnleft180clockwise, Text.ClickNextWhenReady);
                            case LevelSensitivityAdjustmentState.TurnLeftScrewFullCounterClockwise:
                                return new Instruction(Text.Turnleft360counterclockwise, Text.ClickNextWhenReady);
                            case LevelSensitivityAdjustmentState.TurnLeftScrewOneHalfClockwiseOrigPos:
                                // Here the two texts are joined with a space into one string
                                // instead, since this step names both screws in one sentence.
                                return new Instruction(Text.Turnleft180clockwiseTurnright180counter + " " + Text.ClickNextWhenReady);
                            case LevelSensitivityAdjustmentState.TurnRightScrewFullClockwise:
                                return new Instruction(Text.Turnright360clockwise, Text.ClickNextWhenReady);
                            case LevelSensitivityAdjustmentState.TurnRightScrewOneHalfCounterClockwiseOrigPos:
                                return new Instruction(Text.Turnright180counterclockwise, Text.ClickNextWhenReady);
                            case LevelSensitivityAdjustmentState.TurnIdentifiedScrews:
                                // Shown while the foot wheel flags display the directions computed
                                // by SetBothIdentifiedScrews.
                                return new Instruction(Text.TurnfeetCorrectionClickStartNextsequence);

                            case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Zeroing:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Zeroing:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Zeroing:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Zeroing:
                            case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Zeroing:
                                // All five zeroing states share one text; CanProceed disables the
                                // button throughout them.
                                return new Instruction(Text.ZeroingInstruction);

                            case LevelSensitivityAdjustmentState.BalanceLeveled:
                                // The only instruction built with InstructionCharacter.Success;
                                // ProceedLabel reads Finish in this state.
                                return new Instruction(Text.BalanceleveledAdjustscrewsClickFinishcomplete, InstructionCharacter.Success);

                            default:
                                // Any state not listed above yields an instruction with empty text
                                // rather than null, so the binding always receives an object.
                                return new Instruction("");
                        }
                }
            }
        }

        /// <summary>
        /// Preformatted strings from the activity; _activity_PropertyChanged forwards the
        /// activity's WeightCenter, WeightLeftFront and similar notifications under these same
        /// names.
        /// </summary>
        public string WeightCenter { get { return _activity.WeightCenterStr; } }
        public string WeightLeftRear { get { return _activity.WeightLeftRearStr; } }
        public string WeightLeftFront { get { return _activity.WeightLeftFrontStr; } }
        public string WeightRightRear { get { return _activity.WeightRightRearStr; } }
        public string WeightRightFront { get { return _activity.WeightRightFrontStr; } }

        public WeightButtonState WeightButtonCenterState
        {
            get { return weightButtonCenterState; }
            // Each pan button setter raises PropertyChanged only on an actual change, so repeated
            // assignments of the same state are silent.
            set { if (weightButtonCenterState != value) { weightButtonCenterState = value; RaisePropertyChanged(); } }
        }

        public WeightButtonState WeightButtonLeftRearState
        {
            get { return weightButtonLeftRearState; }
            set { if (weightButtonLeftRearState != value) { weightButtonLeftRearState = value; RaisePropertyChanged(); } }
        }

        public WeightButtonState WeightButtonLeftFrontState
        {
            get { return weightButtonLeftFrontState; }
            set { if (weightButtonLeftFrontState != value) { weightButtonLeftFrontState = value; RaisePropertyChanged(); } }
        }

        public WeightButtonState WeightButtonRightRearState
        {
            get { return weightButtonRightRearState; }
            set { if (weightButtonRightRearState != value) { weightButtonRightRearState = value; RaisePropertyChanged(); } }
        }

        public WeightButtonState WeightButtonRightFrontState
        {
            get { return weightButtonRightFrontState; }
            set { if (weightButtonRightFrontState != value) { weightButtonRightFrontState = value; RaisePropertyChanged(); } }
        }

        #region Footwheels Visibility

        /// <summary>
        /// Written by SetFootWheels through this setter, which notifies only when the value really
        /// changes.
        /// </summary>
        public WeightButtonState FootWheelLeftState

        {
            get
            {
                return footWheelLeftState;
            }
            set
            {
                if (footWheelLeftState != value)
                {
                    footWheelLeftState = value; RaisePropertyChanged();
                }
            }
        }

        public WeightButtonState FootWheelRightState
        {
            get
            {
                return footWheelRightState;
            }
            set
            {
                if (footWheelRightState != value)
                {
                    footWheelRightState = value; RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The ten direction flags follow the same change-only notification pattern, so a step that
        /// sets a flag to the value it already has raises nothing for it.
        /// </summary>
        public bool FootWheelLeft_Basic
        {
            get
            {
                return _footWheelLeft_Basic;
            }
            set
            {
                if (_footWheelLeft_Basic != value)
                {
                    _footWheelLeft_Basic = value; RaisePropertyChanged();
                }
            }
        }

        public bool FootWheelLeft_CW_180
        {
            get
            {
                return _footWheelLeft_CW_180;
            }
            set
            {
                if (_footWheelLeft_CW_180 != value)
                {
                    _footWheelLeft_CW_180 = value; RaisePropertyChanged();
                }
            }
        }

        public bool FootWheelLeft_CCW_180
        {
            get
            {
                return _footWheelLeft_CCW_180;
            }
            set
            {
                if (_footWheelLeft_CCW_180 != value)
                {
                    _footWheelLeft_CCW_180 = value; RaisePropertyChanged();
                }
            }
        }

        public bool FootWheelLeft_CW_360
        {
            get
            {
                return _footWheelLeft_CW_360;
            }
            set
            {
                if (_footWheelLeft_CW_360 != value)
                {
                    _footWheelLeft_CW_360 = value; RaisePropertyChanged();
                }
            }
        }

        public bool FootWheelLeft_CCW_360
        {
            get
            {
                return _footWheelLeft_CCW_360;
            }
            set
            {
                if (_footWheelLeft_CCW_360 != value)
                {
                    _footWheelLeft_CCW_360 = value; RaisePropertyChanged();
                }
            }
        }

        public bool FootWheelRight_Basic
        {
            get
            {
                return _footWheelRight_Basic;
            }
            set
            {
                if (_footWheelRight_Basic != value)
                {
                    _footWheelRight_Basic = value; RaisePropertyChanged();
                }
            }
        }

        public bool FootWheelRight_CW_180
        {
            get
            {
                return _footWheelRight_CW_180;
            }
            set
            {
                if (_footWheelRight_CW_180 != value)
                {
                    _footWheelRight_CW_180 = value; RaisePropertyChanged();
                }
            }
        }

        public bool FootWheelRight_CCW_180
        {
            get
            {
                return _footWheelRight_CCW_180;
            }
            set
            {
                if (_footWheelRight_CCW_180 != value)
                {
                    _footWheelRight_CCW_180 = value; RaisePropertyChanged();
                }
            }
        }

        public bool FootWheelRight_CW_360
        {
            get
            {
                return _footWheelRight_CW_360;
            }
            set
            {
                if (_footWheelRight_CW_360 != value)
                {
                    _footWheelRight_CW_360 = value; RaisePropertyChanged();
                }
            }
        }

        public bool FootWheelRight_CCW_360
        {
            get
            {
                return _footWheelRight_CCW_360;
            }
            set
            {
                if (_footWheelRight_CCW_360 != value)
                {
                    _footWheelRight_CCW_360 = value; RaisePropertyChanged();
                }
            }
        }


        #endregion

        #endregion


        /// <summary>
        /// All three dependencies are required; a null one throws ArgumentNullException with the
        /// parameter name before any field is set or the activity subscribed.
        /// </summary>
        public LevelSensitivityAdjustmentActivityViewModel(LevelSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
        {
            if (activity == null)
                throw new ArgumentNullException("activity");

            if (eventNotifier == null)
                throw new ArgumentNullException("eventNotifier");

            if (mediaManager == null)
                throw new ArgumentNullException("mediaManager");

            _activity = activity;
            _eventNotifier = eventNotifier;
            _mediaManager = mediaManager;

            // Proceed and Reset get guard predicates; the document command has none, so it is
            // executable even when HasXprEssentialDocument is false.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            OpenXprEssentialDocumentCommand = new DelegateCommand(OpenXprEssentialDocument);

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();

            // Subscribing last ensures the commands exist before any notification can reach
            // _activity_PropertyChanged, which calls RaiseCanExecuteChanged on them.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Runs on whatever thread the activity raises PropertyChanged on. Each property name is
        /// tested by independent if blocks; "State" is handled twice, the second time only to raise
        /// Result after the visuals are updated.
        /// </summary>
        protected virtual void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                // Both guards depend on State, so the buttons must be re-queried on every
                // transition.
                ProceedCommand.RaiseCanExecuteChanged();
                ResetCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged("ResultsVisible");
                RaisePropertyChanged("ProceedLabel");
                RaisePropertyChanged("Instruction");

                // Per-state pan button updates; states not listed here leave the buttons as they
                // were.
                switch (_activity.State)
                {
                    case LevelSensitivityAdjustmentState.AwaitingStart:
                        RaisePropertyChanged("MeasurementVisible");
                        break;
                    case LevelSensitivityAdjustmentState.EmptyThePan:
                        RaisePropertyChanged("MeasurementVisible");
                        // On EmptyThePan all five pan buttons are cleared through their setters,
                        // which notify the view.
                        WeightButtonCenterState = WeightButtonState.NoFocus;
                        WeightButtonLeftFrontState = WeightButtonState.NoFocus;
                        WeightButtonLeftRearState = WeightButtonState.NoFocus;
                        WeightButtonRightFrontState = WeightButtonState.NoFocus;
                        WeightButtonRightRearState = WeightButtonState.NoFocus;
                        footWheelLeftState = WeightButtonState.NoFocus;
                        footWheelRightState = WeightButtonState.NoFocus;
                        // SetFootWheels runs again right after the switch, so for EmptyThePan it
                        // is called twice with the same state and the second call changes no
                        // value.
                        SetFootWheels(_activity.State);
                        break;
                    // True for Center, LeftRear, LeftFront, RightRear and RightFront:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Load:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_LoadRead:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Unload:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Load:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_LoadRead:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Unload:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Load:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_LoadRead:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Unload:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Load:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_LoadRead:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Unload:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Load:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_LoadRead:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Unload:
                        // Each of these fifteen states assigns Focus to the center button
                        // property; the setter notifies only for the first of them after a
                        // NoFocus.
                        WeightButtonCenterState = WeightButtonState.Focus;
                        break;
                    case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_UnloadRead:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_UnloadRead:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_UnloadRead:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_UnloadRead:
                    case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_UnloadRead:
                        // The five UnloadRead states set NoFocus again; Zeroing states, the screw
                        // steps and BalanceLeveled leave the pan buttons untouched.
                        WeightButtonCenterState = WeightButtonState.NoFocus;
                        break;
                }
                // Called for every state change, so the foot wheels are updated on each
                // transition: screw steps set their directions, TurnIdentifiedScrews shows
                // computed directions, and every other state resets both wheels to basic.
                SetFootWheels(_activity.State);

            }
            // Each weight string is forwarded under an identical name so the display follows every
            // new measurement.
            if (e.PropertyName == "WeightCenter")
            {
                RaisePropertyChanged("WeightCenter");
            }
            if (e.PropertyName == "WeightLeftFront")
            {
                RaisePropertyChanged("WeightLeftFront");
            }
            if (e.PropertyName == "WeightLeftRear")
            {
                RaisePropertyChanged("WeightLeftRear");
            }
            if (e.PropertyName == "WeightRightFront")
            {
                RaisePropertyChanged("WeightRightFront");
            }
            if (e.PropertyName == "WeightRightRear")
            {
                RaisePropertyChanged("WeightRightRear");
            }
            if (e.PropertyName == "ErrorState")
            {
                // An error change alters both the Instruction text and CanProceed's answer, so the
                // same refresh as for State is needed, without the visual updates.
                ProceedCommand.RaiseCanExecuteChanged();
                ResetCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged("Instruction");
            }
            if (e.PropertyName == "State")
            {
                // Raised after the visual updates above, as the last reaction to a state change.
                RaisePropertyChanged("Result");
            }
        }

        private void SetFootWheels(LevelSensitivityAdjustmentState state)
        {

            // Each case sets only the wheels its step involves; e.g.
            // TurnLeftScrewFullCounterClockwise updates the left wheel and leaves the right
            // wheel's state and flags as the previous step left them.
            switch (state)
            {
                case LevelSensitivityAdjustmentState.TurnLeftScrewOneHalfClockwise:
                    // Left wheel shows a half turn clockwise; only the cw180 flag is true.
                    FootWheelLeftState = WeightButtonState.Clockwise180;
                    SetLeftFootWheel(false, true, false, false, false);
                    break;

                case LevelSensitivityAdjustmentState.TurnLeftScrewFullCounterClockwise:
                    // Left wheel shows a full counterclockwise turn; only the ccw360 flag is true.
                    FootWheelLeftState = WeightButtonState.CounterClockwise;
                    SetLeftFootWheel(false, false, false, false, true);
                    break;

                case LevelSensitivityAdjustmentState.TurnRightScrewFullClockwise:
                    // Right wheel shows a full clockwise turn; only the cw360 flag is true.
                    FootWheelRightState = WeightButtonState.Clockwise;
                    SetRightFootWheel(false, false, false, true, false);
                    break;

                case LevelSensitivityAdjustmentState.TurnLeftScrewOneHalfClockwiseOrigPos:

                    // Both wheels change in this step: left clockwise 180 and right
                    // counterclockwise 180, matching the combined instruction text.
                    FootWheelLeftState = WeightButtonState.Clockwise180;
                    FootWheelRightState = WeightButtonState.CounterClockwise180;
                    SetLeftFootWheel(false, true, false, false, false);
                    SetRightFootWheel(false, false, true, false, false);
                    break;
                case LevelSensitivityAdjustmentState.TurnRightScrewOneHalfCounterClockwiseOrigPos:

                    // Only the right wheel changes; the left keeps whatever the previous step set.
                    FootWheelRightState = WeightButtonState.CounterClockwise180;
                    SetRightFootWheel(false, false, true, false, false);
                    break;

                case LevelSensitivityAdjustmentState.TurnIdentifiedScrews:
                    // Only the direction flags are derived here, from the five Weight values
                    // stored in the activity; FootWheelLeftState and FootWheelRightState keep
                    // their previous values.
                    SetBothIdentifiedScrews(_activity.WeightCenter, _activity.WeightLeftRear, _activity.WeightLeftFront, _activity.WeightRightRear, _activity.WeightRightFront);

                    break;
                default:
                    // Every other state, including waiting, zeroing and BalanceLeveled, resets
                    // both wheels to NoFocus and the basic flag.
                    FootWheelLeftState = WeightButtonState.NoFocus;
                    FootWheelRightState = WeightButtonState.NoFocus;
                    SetLeftFootWheel(true, false, false, false, false);
                    SetRightFootWheel(true, false, false, false, false);
                    break;
            }
        }

        /// <summary>
        /// Copies the five flags in fixed order basic, cw180, ccw180, cw360, ccw360; each
        /// assignment goes through a property setter and notifies only on change.
        /// </summary>
        private void SetLeftFootWheel(bool basic, bool cw180, bool ccw180, bool cw360, bool ccw360)
        {
            FootWheelLeft_Basic = basic;
            FootWheelLeft_CW_180 = cw180;
            FootWheelLeft_CCW_180 = ccw180;
            FootWheelLeft_CW_360 = cw360;
            FootWheelLeft_CCW_360 = ccw360;
        }

        private void SetRightFootWheel(bool basic, bool cw180, bool ccw180, bool cw360, bool ccw360)
        {
            FootWheelRight_Basic = basic;
            FootWheelRight_CW_180 = cw180;
            FootWheelRight_CCW_180 = ccw180;
            FootWheelRight_CW_360 = cw360;
            FootWheelRight_CCW_360 = ccw360;
        }

        /// <summary>
        /// The two out variables are reused: the left result is applied before the right call
        /// overwrites them. Basic is set exactly when neither direction was chosen, and the helpers
        /// never return both true, so each side ends with exactly one flag set. Only the 360 flags
        /// are used here, never the 180 ones.
        /// </summary>
        public void SetBothIdentifiedScrews(Weight weightCenter, Weight weightLeftRear, Weight weightLeftFront, Weight weightRightRear, Weight weightRightFront)
        {
            bool clockwise;
            bool counterclockwise;
            SetLeftIdentifiedScrews(weightCenter, weightLeftRear, weightLeftFront, out clockwise, out counterclockwise);
            SetLeftFootWheel(!(clockwise | counterclockwise), false, false, clockwise, counterclockwise);
            SetRightIdentifiedScrews(weightCenter, weightRightRear, weightRightFront, out clockwise, out counterclockwise);
            SetRightFootWheel(!(clockwise | counterclockwise), false, false, clockwise, counterclockwise);
        }

        /// <summary>
        /// No turn when the center weight is at least as heavy as both rear and front. Otherwise a
        /// heavier rear gives clockwise, and anything else, including rear equal to front, gives
        /// counterclockwise. Example: center 99.998, rear 100.003, front 100.001 gives clockwise.
        /// Comparisons use Weight's own &gt;= and &gt; operators.
        /// </summary>
        public static void SetLeftIdentifiedScrews(Weight weightCenter, Weight weightRear, Weight weightFront, out bool clockwise, out bool counterclockwise)
        {
            if (weightCenter >= weightRear && weightCenter >= weightFront)
            {
                clockwise = false;
                counterclockwise = false;
            }
            else if (weightRear > weightFront)
            {
                clockwise = true;
                counterclockwise = false;
            }
            else
            {
                clockwise = false;
                counterclockwise = true;
            }
        }
        /// <summary>
        /// Same decision as SetLeftIdentifiedScrews with the directions mirrored, so inputs that
        /// turn the left screw clockwise turn the right one counterclockwise. Example: center
        /// 100.000, rear 100.001, front 100.004 has rear not heavier than front, so clockwise here;
        /// rear equal to front above center is also clockwise.
        /// </summary>
        public static void SetRightIdentifiedScrews(Weight weightCenter, Weight weightRear, Weight weightFront, out bool clockwise, out bool counterclockwise)
        {
            if (weightCenter >= weightRear && weightCenter >= weightFront)
            {
                clockwise = false;
                counterclockwise = false;
            }
            else if (weightRear > weightFront)
            {
                clockwise = false;
                counterclockwise = true;
            }
            else
            {
                clockwise = true;
                counterclockwise = false;
            }
        }

        /// <summary>
        /// Declared async void so the DelegateCommand can call it directly; nothing awaits it, so
        /// exceptions are caught here, since an escaping one would be rethrown on the
        /// synchronization context.
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                // From AwaitingStart the activity is started asynchronously and the method
                // returns; in every other state, including TurnIdentifiedScrews and
                // BalanceLeveled, the synchronous Proceed advances it.
                if (_activity.State == LevelSensitivityAdjustmentState.AwaitingStart)
                {
                    await _activity.StartAsync();
                    return;
                }
                _activity.Proceed();
            }
            catch (ConnectorException ex)
            {
                // A connector failure additionally publishes ConnectionRequiredEvent before
                // logging; any other exception is only logged.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            
        }

        private void Reset()
        {
            try
            {

                // With unsaved data the reset waits for the user's answer and runs only on Yes;
                // without it the activity is reset immediately. In both paths the activity reset
                // comes before ResetToModelValues.
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(
                        new Confirmation(Confirmation.ConfirmationMode.YesNo)
                        { Title = Calralio.Properties.Text.CancelConfirmationTitle, Content = Calralio.Properties.Text.CancelConfirmationMessage },
                        r =>
                        {
                            if (r.Confirmed)
                            {
                                // Runs in the callback once the confirmation completes; a No
                                // answer leaves activity and view unchanged.
                                _activity.Reset();
                                ResetToModelValues();
                            }
                        });
                }
                else
                {
                    _activity.Reset();
                    ResetToModelValues();
                }


            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the command does not throw into the view.
                Logger.Error(ex);
            }
            
        }

        #region XPR Essential Document

        /// <summary>
        /// Gets a value indicating whether the XPR-Essential document is available
        /// or not.
        /// </summary>
        public bool HasXprEssentialDocument
        {
            get
            {
                // The key string is passed unchanged to the media manager, which decides
                // availability; this property raises no change notification of its own.
                return _mediaManager.IsDocumentAvailable("XprEssentialDocumentNumber");
            }
        }

        private void OpenXprEssentialDocument()
        {
            // Uses the same key as the availability check; nothing here checks availability before
            // opening.
            _mediaManager.OpenDocument("XprEssentialDocumentNumber");
        }
        #endregion
    }
}
