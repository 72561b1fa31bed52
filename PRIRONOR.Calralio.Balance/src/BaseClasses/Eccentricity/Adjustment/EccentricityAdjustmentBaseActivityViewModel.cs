/*
 * Turns an eccentricity adjustment activity's state, error state and result into the instruction
 * text shown to the operator, and decides when Proceed is allowed. It also exposes commands that
 * open a service manual and two videos through the media manager. The constructor subscribes to
 * the activity's PropertyChanged and to its Issues collection. The PropertyChanged handler
 * re-raises command CanExecute updates and property notifications, so bound controls refresh
 * whenever the state or error state moves. Result values are read straight from the activity.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment
{
    public class EccentricityAdjustmentBaseActivityViewModel : EccentricityBaseViewModel
    {
        #region Private static readonly

        /// <summary>
        /// Each key is used both to test availability through a Has… property and to open the item
        /// through the matching command.
        /// </summary>
        private static readonly string ServiceManualDocumentNumber = "ServiceManualDocumentNumber";
        private static readonly string EccentricityPrepareAdjustmentVideo = "EccentricityPrepareAdjustmentVideo";
        private static readonly string EccentricityAdjustmentVideo = "EccentricityAdjustmentVideo";

        #endregion

        #region Public Properties

        public DelegateCommand OpenServiceManualCommand { get; }
        public DelegateCommand OpenEccentricityPrepareAdjustmentVideoCommand { get; }
        public DelegateCommand OpenEccentricityAdjustmentVideoCommand { get; }

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Issues is cast explicitly to INotifyCollectionChanged, so an Issues collection without
        /// that interface throws InvalidCastException here.
        /// </summary>
        public EccentricityAdjustmentBaseActivityViewModel(EccentricityAdjustmentBaseActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
            OpenEccentricityPrepareAdjustmentVideoCommand = new DelegateCommand(OpenEccentricityPrepareAdjustmentVideo);
            OpenEccentricityAdjustmentVideoCommand = new DelegateCommand(OpenEccentricityAdjustmentVideo);

            Activity.PropertyChanged += _activity_PropertyChanged;
            ((System.Collections.Specialized.INotifyCollectionChanged)Activity.Issues).CollectionChanged += EccentricityActivityViewModel_CollectionChanged;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Proceed is allowed only in states that wait for a confirmation or a weight takeover,
        /// plus ReadyToInit and ReadyToFinish. It also needs no errors on the view model or the
        /// activity, and an error state of None or InstrumentBusy. Load, unload and stability waits
        /// return false. Example: AwaitingWeightTakeoverRequestLeft with InstrumentBusy and no
        /// errors gives true; the same state with WrongBalanceUnit gives false.
        /// </summary>
        public override bool CanProceed()
        {
            switch (Activity.State)
            {
                case EccentricityState.ReadyToInit:
                case EccentricityState.AwaitingSettingsConfirmation:
                case EccentricityState.AwaitingPanEmptyConfirmation:
                case EccentricityState.AwaitingWeightTakeoverRequestCenterReference:
                case EccentricityState.AwaitingWeightTakeoverRequestLeft:
                case EccentricityState.AwaitingWeightTakeoverRequestRear:
                case EccentricityState.AwaitingWeightTakeoverRequestRight:
                case EccentricityState.AwaitingWeightTakeoverRequestFront:
                case EccentricityState.AwaitingWeightTakeoverRequestCenter:
                case EccentricityState.AwaitingEmptyTakeoverRequest:
                case EccentricityState.ReadyToFinish:
                    return !HasErrors && !Activity.HasErrors && (ErrorState == ErrorState.None || ErrorState == ErrorState.InstrumentBusy);
                default:
                    return false;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Each flag asks the media manager on every read, and the PropertyChanged handler never
        /// re-raises these three.
        /// </summary>
        public bool HasOpenServiceManual => MediaManager.IsDocumentAvailable(ServiceManualDocumentNumber);
        public bool HasOpenEccentricityPrepareAdjustmentVideo =>  MediaManager.IsDocumentAvailable(EccentricityPrepareAdjustmentVideo);
        public bool HasOpenEccentricityAdjustmentVideo => MediaManager.IsDocumentAvailable(EccentricityAdjustmentVideo);

        /// <summary>
        /// Measurements are hidden only before the run starts; every other state, Finished
        /// included, shows them.
        /// </summary>
        public override bool MeasurementsVisible
        {
            get
            {
                return Activity.State != EccentricityState.ReadyToInit &&
                       Activity.State != EccentricityState.AwaitingApprovedModeSwitch &&
                       Activity.State != EccentricityState.AwaitingSettingsConfirmation;
            }
        }

        /// <summary>
        /// Only WrongBalanceUnit gets an adjustment-specific stop instruction asking for a metric
        /// unit and a reset. Every other error state is resolved by the base class.
        /// </summary>
        protected override Instruction InstructionErrorState
        {
            get
            {
                switch (ErrorState)
                {
                    case ErrorState.WrongBalanceUnit:
                        return new Instruction(
                          Text.ChangeDeviceUnitToMetric,
                          Text.PressResetToContinue,
                          InstructionCharacter.Stop);
                    default:
                        return base.InstructionErrorState;
                }
            }
        }

        public override Instruction Instruction
        {
            get
            {
                // An error instruction takes precedence over any state text; only a null result
                // lets the state switch run.
                Instruction basicInstruction = InstructionErrorState;

                if (basicInstruction != null)
                {
                    return basicInstruction;
                }
                switch (Activity.State)
                {
                    case EccentricityState.AwaitingSettingsConfirmation:
                        return new Instruction(
                            Text.ConfirmAdjustmentSettingsInstruction,
                            Text.ClickStartInstruction);

                    case EccentricityState.ReadyToFinish:
                    case EccentricityState.Finished:

                        // The outcome picks the text. Passed shows success, Cancelled and Failed
                        // show stop with different hints, Aborted is reported as a zeroing
                        // failure, and any other result gets a plain finish hint.
                        switch (Result)
                        {
                            case ExecutorResult.Passed:
                                return new Instruction(
                                    Text.AdjustmentResultPassed,
                                    Text.ClickFinishToCloseTheAdjustment,
                                    InstructionCharacter.Success);

                            case ExecutorResult.Cancelled:
                                return new Instruction(
                                    Text.AdjustmentResultCancel,
                                    Text.ClickFinishToCloseTheAdjustment,
                                    InstructionCharacter.Stop);

                            case ExecutorResult.Failed:
                                return new Instruction(
                                    Text.AdjustmentResultFailed,
                                    Text.CorrectAccordingEccentricityAdjustment,
                                    InstructionCharacter.Stop);

                            case ExecutorResult.Aborted:
                                return new Instruction(
                                    Text.ZeroingFailed,
                                    Text.RemoveCauseAndRestartAdjustment,
                                    InstructionCharacter.Stop);

                            default:

                                return new Instruction(
                                    Text.ClickFinishToCloseTheAdjustment);
                        }

                    // The text names the position to load next, so unloading one position shows
                    // the placement for the following one. The order is center reference, left,
                    // rear, right, front, center. The center text formats the settings' test
                    // weight in the display unit; the others format the TestWeight property.
                    case EccentricityState.AwaitingLoadCenterReferenceUndo:
                    case EccentricityState.AwaitingLoadCenterReference:
                    case EccentricityState.AwaitingLoadCenter:
                    case EccentricityState.AwaitingWeightTakeoverRequestCenterReference:
                    case EccentricityState.AwaitingWeightTakeoverRequestCenter:
                    case EccentricityState.AwaitingUnloadFront:

                        return new Instruction(
                            string.Format(Text.PlaceTestWeightCenterPan,
                                Activity.Settings.TestWeight.ToString(DisplayUnit, true), DisplayUnit.LocaleInvariantAbbreviation()),
                            Text.ClickNextToTakeWeightInstruction);

                    case EccentricityState.AwaitingLoadLeft:
                    case EccentricityState.AwaitingWeightTakeoverRequestLeft:
                    case EccentricityState.AwaitingUnloadCenterReference:
                    case EccentricityState.AwaitingUnloadCenter:

                        return new Instruction(
                            string.Format(Text.PlaceWeightLeftPan, TestWeight, DisplayUnit.LocaleInvariantAbbreviation()),
                            Text.ClickNextToTakeWeightInstruction);

                    case EccentricityState.AwaitingLoadRear:
                    case EccentricityState.AwaitingWeightTakeoverRequestRear:
                    case EccentricityState.AwaitingUnloadLeft:

                        return new Instruction(
                            string.Format(Text.PlaceWeightRearPan, TestWeight, DisplayUnit.LocaleInvariantAbbreviation()),
                            Text.ClickNextToTakeWeightInstruction);

                    case EccentricityState.AwaitingLoadRight:
                    case EccentricityState.AwaitingWeightTakeoverRequestRight:
                    case EccentricityState.AwaitingUnloadRear:

                        return new Instruction(
                            string.Format(Text.PlaceWeightRightPan, TestWeight, DisplayUnit.LocaleInvariantAbbreviation()),
                            Text.ClickNextToTakeWeightInstruction);

                    case EccentricityState.AwaitingLoadFront:
                    case EccentricityState.AwaitingWeightTakeoverRequestFront:
                    case EccentricityState.AwaitingUnloadRight:

                        return new Instruction(
                            string.Format(Text.PlaceWeightFrontPan, TestWeight, DisplayUnit.LocaleInvariantAbbreviation()),
                            Text.ClickNextToTakeWeightInstruction);
                    
                    // All six stability waits share one text that names no position.
                    case EccentricityState.AwaitingLoadStabilityCenterReference:
                    case EccentricityState.AwaitingLoadStabilityLeft:
                    case EccentricityState.AwaitingLoadStabilityRear:
                    case EccentricityState.AwaitingLoadStabilityRight:
                    case EccentricityState.AwaitingLoadStabilityFront:
                    case EccentricityState.AwaitingLoadStabilityCenter:

                        return new Instruction(
                            Text.WaitingForStabilityInstruction);

                    case EccentricityState.SwitchingMode:

                        return new Instruction(
                            Text.SwitchingToServiceModeInstruction);

                    // States without a case, such as ReadyToInit or AwaitingPanEmptyConfirmation,
                    // use the base class instruction.
                    default:

                        return base.Instruction;
                }
            }
        }

        /// <summary>
        /// This throws InvalidCastException if the activity's result is not an
        /// EccentricityAdjustmentBaseResult. It is null until at least two measurements are
        /// finished.
        /// </summary>
        public Weight ResultDeviationAbs => ((EccentricityAdjustmentBaseResult)Activity.EccentricityResult).EccentricityDeviationAbs;

        public Weight ResultTolerance => ((EccentricityAdjustmentBaseActivity)Activity).ResultTolerance;

        public ExecutorResult Result => Activity.Result;

        #endregion

        #region Private Methods

        /// <summary>
        /// State and ErrorState changes refresh four commands' CanExecute and every state-dependent
        /// property. A ResultTolerance change also re-raises DisplayUnit, and other names are
        /// ignored. Properties are raised by name, so a new state-dependent property must be added
        /// here or the UI keeps its old value.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Activity.State):
                case nameof(Activity.ErrorState):

                    ProceedCommand.RaiseCanExecuteChanged();
                    UndoCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(State));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(CanChangeSettings));
                    RaisePropertyChanged(nameof(SettingsVisible));
                    RaisePropertyChanged(nameof(MeasurementsVisible));
                    RaisePropertyChanged(nameof(ResultsVisible));
                    RaisePropertyChanged(nameof(ResultDeviation));
                    RaisePropertyChanged(nameof(ResultDeviationAbs));
                    RaisePropertyChanged(nameof(ResultTest));

                    break;

                case nameof(ResultTolerance):

                    RaisePropertyChanged(nameof(ResultTolerance));
                    RaisePropertyChanged(nameof(DisplayUnit));
                    break;

                case nameof(DisplayUnit):

                    RaisePropertyChanged(nameof(DisplayUnit));
                    break;
            }
        }

        private void OpenServiceManual()
        {
            MediaManager.OpenDocument(ServiceManualDocumentNumber);
        }

        private void OpenEccentricityPrepareAdjustmentVideo()
        {
            MediaManager.OpenDocument(EccentricityPrepareAdjustmentVideo);
        }

        private void OpenEccentricityAdjustmentVideo()
        {
            MediaManager.OpenDocument(EccentricityAdjustmentVideo);
        }

        #endregion
    }
}
