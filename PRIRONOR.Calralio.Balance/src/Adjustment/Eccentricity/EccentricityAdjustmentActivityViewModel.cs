/*
 * Drives the eccentricity adjustment screen by wrapping an EccentricityAdjustmentActivity and
 * turning its State, ErrorState and Result into enabled commands, a button label and an on-screen
 * instruction. The constructor subscribes to the activity's PropertyChanged and to its Issues
 * collection. From then on, each State or ErrorState change re-queries command enablement and
 * re-raises the notifications that bindings depend on. Document and video commands pass fixed keys
 * to MediaManager, and the matching Has properties ask MediaManager whether the same key is
 * available.
 */
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System.Collections.Specialized;
using System.ComponentModel;

using static PRIRONOR.Calralio.Balance.Properties.Text;
using static PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.EccentricityState;
using static PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.ErrorState;
using static PRIRONOR.Calralio.Balance.Weighing.UnitMethods;

namespace PRIRONOR.Calralio.Balance.Adjustment.Eccentricity
{
    public class EccentricityAdjustmentActivityViewModel : BaseClasses.Eccentricity.EccentricityBaseViewModel
    {
        #region Proceed actions

        /// <summary>
        /// Each key is used both by an Open method and by its Has property, so the button and its
        /// availability check always refer to the same document.
        /// </summary>
        private static readonly string ServiceManualDocumentNumber = "ServiceManualDocumentNumber";
        private static readonly string ServiceManualDocumentNumber2 = "ServiceManualDocumentNumber2";
        private static readonly string ServiceManualDocumentNumber3 = "ServiceManualDocumentNumber3";
        private static readonly string EccentricityPrepareAdjustmentVideo = "EccentricityPrepareAdjustmentVideo";
        private static readonly string EccentricityAdjustmentVideo = "EccentricityAdjustmentVideo";

        public DelegateCommand OpenServiceManualCommand { get; }
        public DelegateCommand OpenServiceManualCommand2 { get; }
        public DelegateCommand OpenServiceManualCommand3 { get; }
        public DelegateCommand OpenXprEssentialDocumentCommand { get; }
        public DelegateCommand OpenEccentricityPrepareAdjustmentVideoCommand { get; }
        public DelegateCommand OpenEccentricityAdjustmentVideoCommand { get; }
        public DelegateCommand OpenQuantosServiceManualCommand { get; }
        public DelegateCommand OpenJeServiceManualCommand { get; }

        /// <summary>
        /// Proceed is allowed only in the listed waiting states, with no errors on the view model
        /// or the activity, and with ErrorState None or InstrumentBusy. For example, ReadyToFinish
        /// with InstrumentBusy and no errors gives true, while AwaitingLoadLeft gives false because
        /// it is not in the list.
        /// </summary>
        public override bool CanProceed()
        {
            if (Activity.State == NotReady
                || Activity.State == AwaitingSettingsConfirmation
                || Activity.State == AwaitingPanEmptyConfirmation
                || Activity.State == AwaitingWeightTakeoverRequestCenterReference
                || Activity.State == AwaitingWeightTakeoverRequestLeft
                || Activity.State == AwaitingWeightTakeoverRequestRear
                || Activity.State == AwaitingWeightTakeoverRequestRight
                || Activity.State == AwaitingWeightTakeoverRequestFront
                || Activity.State == AwaitingWeightTakeoverRequestCenter
                || Activity.State == AwaitingEmptyTakeoverRequest
                || Activity.State == ReadyToFinish
                || Activity.State == InstrumentNotReady)
            {
                if (!HasErrors && !Activity.HasErrors)
                {
                    return ErrorState == BaseClasses.Eccentricity.ErrorState.None || ErrorState == InstrumentBusy;
                }
            }

            return false;
        }

        /// <summary>
        /// Reset is allowed in every state except the four listed. For example, during
        /// SwitchingMode it returns false, and during AwaitingLoadRear it returns true.
        /// </summary>
        public override bool CanReset()
        {
            if (Activity.State != NotReady
                && Activity.State != SwitchingMode
                && Activity.State != AwaitingApprovedModeSwitch
                && Activity.State != InstrumentNotReady)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// In InstrumentNotReady the label becomes Close, which matches the special path Proceed
        /// takes in that same state.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                if (Activity.State == InstrumentNotReady)
                {
                    return Calralio.Properties.Text.Close;
                }

                return base.ProceedLabel;
            }
        }

        /// <summary>
        /// In InstrumentNotReady this skips base.Proceed and calls the activity's own Proceed
        /// directly. The cast expects Activity to be the EccentricityAdjustmentActivity given to
        /// the constructor.
        /// </summary>
        protected override void Proceed()
        {
            if (Activity.State == InstrumentNotReady)
            {
                ((EccentricityAdjustmentActivity)Activity).Proceed();
            }
            else
            {
                base.Proceed();
            }
        }

        public EccentricityAdjustmentActivityViewModel(
            EccentricityAdjustmentActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
            OpenServiceManualCommand2 = new DelegateCommand(OpenServiceManual2);
            OpenServiceManualCommand3 = new DelegateCommand(OpenServiceManual3);
            OpenEccentricityPrepareAdjustmentVideoCommand = new DelegateCommand(OpenEccentricityPrepareAdjustmentVideo);
            OpenEccentricityAdjustmentVideoCommand = new DelegateCommand(OpenEccentricityAdjustmentVideo);
            OpenQuantosServiceManualCommand = new DelegateCommand(OpenQuantosServiceManual);
            OpenJeServiceManualCommand = new DelegateCommand(OpenJeServiceManual);
            OpenXprEssentialDocumentCommand = new DelegateCommand(OpenXprEssentialDocument);
            // CanProceed, CanReset and Instruction all read Activity.State and ErrorState, so this
            // subscription is what makes bound buttons and text refresh when the workflow moves
            // on.
            Activity.PropertyChanged += _activity_PropertyChanged;
            ((System.Collections.Specialized.INotifyCollectionChanged)Activity.Issues).CollectionChanged += EccentricityActivityViewModel_CollectionChanged;

            // The flag is read once here from HasDosingSystem and is not refreshed when the
            // activity changes later.
            HasQuantosServiceManual = activity.HasDosingSystem;
        }

        /// <summary>
        /// State and ErrorState share one branch because both feed command enablement and the
        /// instruction. The names passed as strings must match the bound property names exactly, or
        /// the UI will not refresh.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(EccentricityAdjustmentActivity.State):
                case nameof(EccentricityAdjustmentActivity.ErrorState):
                    ProceedCommand.RaiseCanExecuteChanged();
                    UndoCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(State));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged("CanChangeSettings");
                    RaisePropertyChanged("SettingsVisible");
                    RaisePropertyChanged("MeasurementsVisible");
                    RaisePropertyChanged("ResultsVisible");
                    RaisePropertyChanged("ResultDeviation");
                    RaisePropertyChanged("ResultDeviationAbs");
                    RaisePropertyChanged("ResultTest");
                    break;

                // The incoming name "ResultTolerance" is the same as this class's ResultTolerance
                // property, so re-raising it refreshes the wrapper. DisplayUnit is raised along
                // with it.
                case nameof(EccentricityAdjustmentActivity.ResultTolerance):

                    RaisePropertyChanged(nameof(EccentricityAdjustmentActivity.ResultTolerance));
                    RaisePropertyChanged(nameof(EccentricityAdjustmentActivity.DisplayUnit));
                    break;

                case nameof(EccentricityAdjustmentActivity.DisplayUnit):

                    RaisePropertyChanged(nameof(EccentricityAdjustmentActivity.DisplayUnit));
                    break;
            }
        }

        /// <summary>
        /// This key is written inline rather than held in a field. Its visibility comes from
        /// HasQuantosServiceManual, not from an availability check on the key.
        /// </summary>
        private void OpenQuantosServiceManual()
        {
            MediaManager.OpenDocument("QuantosServiceManualDocumentNumber");
        }

        private void OpenServiceManual()
        {
            MediaManager.OpenDocument(ServiceManualDocumentNumber);
        }
        /// <summary>
        /// These Has properties call MediaManager on each read, and nothing in this class raises
        /// change notifications for them.
        /// </summary>
        public bool HasOpenServiceManual => MediaManager.IsDocumentAvailable(ServiceManualDocumentNumber);

        private void OpenServiceManual2()
        {
            MediaManager.OpenDocument(ServiceManualDocumentNumber2);
        }
        public bool HasOpenServiceManual2 => MediaManager.IsDocumentAvailable(ServiceManualDocumentNumber2);

        private void OpenServiceManual3()
        {
            MediaManager.OpenDocument(ServiceManualDocumentNumber3);
        }
        public bool HasOpenServiceManual3 => MediaManager.IsDocumentAvailable(ServiceManualDocumentNumber3);

        /// <summary>
        /// The JE link is the ServiceManualLink resource text with "JE " in front. If
        /// ServiceManualLink is "Service manual", the result is "JE Service manual".
        /// </summary>
        public static string JeServiceManualLink => "JE " + ServiceManualLink;

        private void OpenJeServiceManual()
        {
            MediaManager.OpenDocument("JeServiceManualDocumentNumber");
        }
        public bool HasOpenJeServiceManual => MediaManager.IsDocumentAvailable("JeServiceManualDocumentNumber");

        private void OpenEccentricityPrepareAdjustmentVideo()
        {
            MediaManager.OpenDocument(EccentricityPrepareAdjustmentVideo);
        }
        public bool HasOpenEccentricityPrepareAdjustmentVideo => MediaManager.IsDocumentAvailable(EccentricityPrepareAdjustmentVideo);

        private void OpenEccentricityAdjustmentVideo()
        {
            MediaManager.OpenDocument(EccentricityAdjustmentVideo);
        }
        public bool HasOpenEccentricityAdjustmentVideo => MediaManager.IsDocumentAvailable(EccentricityAdjustmentVideo);

        public bool HasXprEssentialDocument => MediaManager.IsDocumentAvailable("XprEssentialDocumentNumber");

        private void OpenXprEssentialDocument()
        {
            MediaManager.OpenDocument("XprEssentialDocumentNumber");
        }
        #endregion

        /// <summary>
        /// Reading this needs Activity.EccentricityResult to be a non-null
        /// EccentricityAdjustmentResult. A null result makes the member access throw, and another
        /// result type makes the cast throw.
        /// </summary>
        public Weighing.Weight ResultDeviationAbs => ((EccentricityAdjustmentResult)Activity.EccentricityResult).EccentricityDeviationAbs;

        public Weighing.Weight ResultTolerance => ((EccentricityAdjustmentActivity)Activity).ResultTolerance;

        /// <summary>
        /// Result is passed straight through from the activity, and the ReadyToFinish and Finished
        /// branches of Instruction pick their text by it.
        /// </summary>
        public ExecutorResult Result => Activity.Result;

        /// <summary>
        /// This has a public setter but raises no change notification, so a later assignment will
        /// not update bindings that have already read it.
        /// </summary>
        public bool HasQuantosServiceManual { get; set; }

        /// <summary>
        /// Select instructions from error state instead of the state machine.
        /// </summary>
        protected override Instruction InstructionErrorState =>
            ErrorState switch
            {
                WrongBalanceUnit => new Instruction(ChangeDeviceUnitToMetric, PressResetToContinue,
                    InstructionCharacter.Warning),
                _ => base.InstructionErrorState
            };

        /// <summary>
        /// An error instruction always wins because of the null-coalescing operator.
        /// WrongBalanceUnit, for example, shows the switch-to-metric warning in any state.
        /// Otherwise the state picks the text. Unload states show the next position to load, so
        /// AwaitingUnloadCenter shows the left-pan instruction and AwaitingUnloadFront shows the
        /// center one. The center text formats Activity.Settings.TestWeight in DisplayUnit, while
        /// the other positions use TestWeight, each followed by the unit abbreviation. States not
        /// listed fall back to base.Instruction.
        /// </summary>
        public override Instruction Instruction => InstructionErrorState ?? Activity.State switch
        {
            AwaitingSettingsConfirmation => new Instruction(ConfirmAdjustmentSettingsInstruction,
                ClickStartInstruction),
            ReadyToFinish or BaseClasses.Eccentricity.EccentricityState.Finished => Result switch
            {
                ExecutorResult.Passed => new Instruction(AdjustmentResultPassed,
                    ClickFinishToCloseTheAdjustment, InstructionCharacter.CheckMark),
                ExecutorResult.Cancelled => new Instruction(AdjustmentResultCancel,
                    ClickFinishToCloseTheAdjustment, InstructionCharacter.Warning),
                ExecutorResult.Failed => new Instruction(AdjustmentResultFailed,
                    CorrectAccordingEccentricityAdjustment, InstructionCharacter.Warning),
                ExecutorResult.ZeroingFailed => new Instruction(ZeroingFailed,
                    RemoveCauseAndRestartAdjustment, InstructionCharacter.Warning),
                _ => new Instruction(ClickFinishToCloseTheAdjustment, InstructionCharacter.None)
            },
            AwaitingLoadCenterReferenceUndo
            or AwaitingLoadCenterReference or AwaitingLoadCenter
            or AwaitingWeightTakeoverRequestCenterReference or AwaitingWeightTakeoverRequestCenter
            or AwaitingUnloadFront
                => new Instruction(
                    string.Format(PlaceTestWeightCenterPan,
                        Activity.Settings.TestWeight.ToString(DisplayUnit, true), LocaleInvariantAbbreviation(DisplayUnit)),
                    ClickNextToTakeWeightInstruction),
            AwaitingLoadLeft or AwaitingWeightTakeoverRequestLeft
            or AwaitingUnloadCenterReference or AwaitingUnloadCenter
                => new Instruction(
                    string.Format(PlaceWeightLeftPan, TestWeight, LocaleInvariantAbbreviation(DisplayUnit)),
                    ClickNextToTakeWeightInstruction),
            AwaitingLoadRear or AwaitingWeightTakeoverRequestRear
            or AwaitingUnloadLeft
                => new Instruction(
                    string.Format(PlaceWeightRearPan, TestWeight, LocaleInvariantAbbreviation(DisplayUnit)),
                    ClickNextToTakeWeightInstruction),
            AwaitingLoadRight or AwaitingWeightTakeoverRequestRight
            or AwaitingUnloadRear
                => new Instruction(
                    string.Format(PlaceWeightRightPan, TestWeight, LocaleInvariantAbbreviation(DisplayUnit)),
                    ClickNextToTakeWeightInstruction),
            AwaitingLoadFront or AwaitingWeightTakeoverRequestFront
            or AwaitingUnloadRight
                => new Instruction(
                    string.Format(PlaceWeightFrontPan, TestWeight, LocaleInvariantAbbreviation(DisplayUnit)),
                    ClickNextToTakeWeightInstruction),
            AwaitingLoadStabilityCenterReference or AwaitingLoadStabilityLeft or AwaitingLoadStabilityRear
            or AwaitingLoadStabilityRight or AwaitingLoadStabilityFront or AwaitingLoadStabilityCenter
                => new Instruction(WaitingForStabilityInstruction),
            SwitchingMode => new Instruction(SwitchingToServiceModeInstruction),
            _ => base.Instruction
        };

        #region MeasurementVisible

        /// <summary>
        /// Measurements are hidden only in the four states where no load step has started yet:
        /// NotReady, AwaitingApprovedModeSwitch, AwaitingSettingsConfirmation and
        /// InstrumentNotReady. Every other state, including the results states, shows them.
        /// </summary>
        public override bool MeasurementsVisible => Activity.State switch
        {
            NotReady or AwaitingApprovedModeSwitch or AwaitingSettingsConfirmation or InstrumentNotReady => false,
            _ => true
        };

        #endregion

        /// <summary>
        /// Any change to Issues (add, remove, reset or replace) raises "HasError" without looking
        /// at the event arguments, so bindings re-evaluate the error flag after each change.
        /// </summary>
        private void EccentricityActivityViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("HasError");
        }
    }
}
