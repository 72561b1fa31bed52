/*
 * Drives the coupling-position adjustment screen from the state of an AdjustCouplingPosActivity.
 * The view model reads AdjustCouplingState on every query. When the activity reports a change to
 * that state, the view model re-raises notifications for every property computed from it, so
 * bindings and commands re-evaluate. Five busy or preparation states (Running, Initialize,
 * WrongHeadType, InsertDosingHead, PrepareDeviceForAdjustment) disable the movement commands
 * through CanMove, and the converter marks the same five as not enabled, so the two lists must be
 * edited together. Proceed sends head checks and the preparation step to the activity and leaves
 * everything else to the checklist base.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Activity.Checklist;
using Prism.Commands;
using System;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using BalanceText = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public partial class AdjustCouplingPosActivityView : ActivityView
    {
        /// <summary>
        /// Only loads the XAML; the view itself holds no logic.
        /// </summary>
        public AdjustCouplingPosActivityView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Maps an AdjustCouplingState to the text "true" or "false" rather than to a bool, using the
    /// same disabled set as CanMove in the view model.
    /// </summary>
    public class AdjustCouplingPositionResultEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value yields "false". A non-null value that is not an AdjustCouplingState
            // makes the cast throw InvalidCastException.
            if (value != null)
            {
                AdjustCouplingState state = (AdjustCouplingState)value;

                switch (state)
                {
                    case AdjustCouplingState.RunningState:
                    case AdjustCouplingState.InitializeState:
                    case AdjustCouplingState.WrongHeadTypeState:
                    case AdjustCouplingState.InsertDosingHeadState:
                    case AdjustCouplingState.PrepareDeviceForAdjustmentState:
                        return "false";
                    default:
                        return "true";
                }
            }
            return "false";
        }

        /// <summary>
        /// One-way only: converting back throws NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class AdjustCouplingPosActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// The activity whose AdjustCouplingState drives every property and command here; the
        /// constructor subscribes to its PropertyChanged.
        /// </summary>
        private readonly AdjustCouplingPosActivity _activity;

        private readonly IMediaManager _mediaManager;

        /// <summary>
        /// Shared by all instances and used only for errors caught in Proceed.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        public AdjustCouplingPosActivityViewModel(AdjustCouplingPosActivity activity, IMediaManager mediaManager) : base(activity)
        {
            _activity = activity;

            // Each movement command is enabled by CanMove, and Prism re-queries it whenever the
            // activity's AdjustCouplingState or this view model's Instruction raises
            // PropertyChanged. The async lambda makes Execute return at the first await, without
            // waiting for the device call to finish.
            LockHeadCommand = new DelegateCommand(async () => await _activity.LockHead(), CanMove).ObservesProperty(() => _activity.AdjustCouplingState).ObservesProperty(() => Instruction);
            UnlockHeadCommand = new DelegateCommand(async () => await _activity.UnlockHead(), CanMove).ObservesProperty(() => _activity.AdjustCouplingState).ObservesProperty(() => Instruction);
            MovePinOPointOneMmUpCommand = new DelegateCommand(async () => await _activity.MovePinOPointOneMmUp(), CanMove).ObservesProperty(() => _activity.AdjustCouplingState).ObservesProperty(() => Instruction);
            MovePinOPointOneMmDownCommand = new DelegateCommand(async () => await _activity.MovePinOPointOneMmDown(), CanMove).ObservesProperty(() => _activity.AdjustCouplingState).ObservesProperty(() => Instruction);
            SaveTheNewCouplingPosCommand = new DelegateCommand(async () => await _activity.SaveTheNewCouplingPos(), CanMove).ObservesProperty(() => _activity.AdjustCouplingState).ObservesProperty(() => Instruction);

            _mediaManager = mediaManager;
            OpenQuantosServiceManualCommand = new DelegateCommand(OpenQuantosServiceManual);

            // Forwards the activity's state changes so that bindings on this view model refresh;
            // see _activity_PropertyChanged.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// True in every state except the five busy or preparation states. For example, in
        /// ChangeCouplingPositionState the lock, unlock, pin-move and save commands are enabled,
        /// while in RunningState all of them are disabled.
        /// </summary>
        private bool CanMove() => _activity.AdjustCouplingState != AdjustCouplingState.RunningState && _activity.AdjustCouplingState != AdjustCouplingState.WrongHeadTypeState && _activity.AdjustCouplingState != AdjustCouplingState.InitializeState && _activity.AdjustCouplingState != AdjustCouplingState.InsertDosingHeadState && _activity.AdjustCouplingState != AdjustCouplingState.PrepareDeviceForAdjustmentState;

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the state change is handled, because Instruction, ProceedLabel,
            // AdjustCouplingState and ActDosingLiftStateMoving are all computed from it.
            // ProceedCommand must also be re-queried because CanProceed reads the state.
            if (e.PropertyName == nameof(_activity.AdjustCouplingState))
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
                RaisePropertyChanged(nameof(AdjustCouplingState));
                RaisePropertyChanged(nameof(ActDosingLiftStateMoving));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand OpenQuantosServiceManualCommand { get; }

        private void OpenQuantosServiceManual()
        {
            // The same key is passed to IsDocumentAvailable in HasOpenQuantosServiceManual, so the
            // two must stay equal.
            _mediaManager.OpenDocument("QuantosServiceManualDocumentNumber");
        }

        /// <summary>
        /// Evaluated on each read and never re-raised, so a binding sees the availability as of its
        /// last read.
        /// </summary>
        public bool HasOpenQuantosServiceManual => _mediaManager.IsDocumentAvailable("QuantosServiceManualDocumentNumber");

        public DelegateCommand LockHeadCommand { get; }

        public DelegateCommand UnlockHeadCommand { get; }

        public DelegateCommand MovePinOPointOneMmUpCommand { get; }

        public DelegateCommand MovePinOPointOneMmDownCommand { get; }

        public DelegateCommand SaveTheNewCouplingPosCommand { get; }

        /// <summary>
        /// Returns the same value as AdjustCouplingState under a second name; the two are always
        /// notified together.
        /// </summary>
        public AdjustCouplingState ActDosingLiftStateMoving => _activity.AdjustCouplingState;

        private string DeviceMessage => _activity.DeviceMessage;

        public AdjustCouplingState AdjustCouplingState => _activity.AdjustCouplingState;

        /// <summary>
        /// Checks the state in a fixed order and builds a new Instruction on each read. States
        /// without their own branch, such as ReadyState, show the device message when DeviceMessage
        /// is non-empty. If that message is null or empty, the getter throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {        
                if (_activity.AdjustCouplingState == AdjustCouplingState.RunningState || _activity.AdjustCouplingState == AdjustCouplingState.InitializeState)
                {
                    return new Instruction(BalanceText.PleaseWait);
                }

                if (_activity.AdjustCouplingState == AdjustCouplingState.HighestPositionReached)
                {
                    return new Instruction(DaVinciText.HighestCouplingPositionReached, DaVinciText.ClickAnyControlToContinue, InstructionCharacter.TransferDown);
                }

                if (_activity.AdjustCouplingState == AdjustCouplingState.LowestPositionReached)
                {
                    return new Instruction(DaVinciText.LowestCouplingPositionReached, DaVinciText.ClickAnyControlToContinue, InstructionCharacter.TransferDown);
                }

                if (_activity.AdjustCouplingState == AdjustCouplingState.ChangeCouplingPositionState)
                {
                    return new Instruction(DaVinciText.AdjustCouplingPositionInstructions);
                }

                if (_activity.AdjustCouplingState == AdjustCouplingState.ReadyToFinishState)
                {
                    // Produces a two-line detail text. For example, with current 5 mm and
                    // requested 7 mm, as value and unit come from the activity, it reads the
                    // current-position label with 5 mm, a newline, then the requested-position
                    // label with 7 mm.
                    return new Instruction($"{DaVinciText.DosingLiftIsAtRequestedCouplingPosition}:", $"{DaVinciText.XmCurrentCouplingPosition}: {_activity.XmCouplingPositionValue} {_activity.XmCouplingPositionUnit}\n{DaVinciText.XmRequestedCouplingPosition}: {_activity.XmRequestedCouplingPositionValue} {_activity.XmRequestedCouplingPositionUnit}");
                }

                if (_activity.AdjustCouplingState == AdjustCouplingState.FinishedState)
                {
                    return new Instruction($"{DaVinciText.CouplingPositionHasBeenAdaptedTo}:", $"{_activity.XmRequestedCouplingPositionValue} {_activity.XmRequestedCouplingPositionUnit}");
                }

                if (_activity.AdjustCouplingState == AdjustCouplingState.WrongHeadTypeState)
                {
                    return new Instruction($"{DaVinciText.NoDosingHeadDetected} ({_activity.XmAllowedHeadType1} {DaVinciText.Or} {_activity.XmAllowedHeadType2}).", DaVinciText.ClickNextInstruction, InstructionCharacter.Checklist);
                }

                if (_activity.AdjustCouplingState == AdjustCouplingState.InsertDosingHeadState)
                {
                    return new Instruction($"{DaVinciText.PleaseInsertAnEmptyDosingHead} ({_activity.XmAllowedHeadType1} {DaVinciText.Or} {_activity.XmAllowedHeadType2}).", DaVinciText.ClickNextInstruction);
                }

                if (_activity.AdjustCouplingState == AdjustCouplingState.PrepareDeviceForAdjustmentState)
                {
                    return new Instruction(DaVinciText.RemoveAllDraftShields, DaVinciText.ClickNextInstruction);
                }

                if (_activity.AdjustCouplingState == AdjustCouplingState.CouplingPosOutOfRangeState)
                {
                    return new Instruction(DaVinciText.TheSelectedCouplingPositionIsOutOfRange, DaVinciText.PleaseAdjustTheCouplingPosition, InstructionCharacter.TransferDown);
                }

                // The null-conditional comparison is false for null, so a null message and an
                // empty message both fall through to the throw.
                if (DeviceMessage?.Length > 0)
                {
                    return new Instruction($"{DaVinciText.MessageFromDevice}: \"{DeviceMessage}\"", DaVinciText.ConfirmResultAndClickFinishToEndTheTask, InstructionCharacter.TransferDown);
                }

                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Blocks proceeding while the device is busy and forces it on for the three states the
        /// user clears by clicking Next. All other states are left to the checklist's own rule.
        /// </summary>
        public override bool CanProceed()
        {
            if (_activity.AdjustCouplingState == AdjustCouplingState.RunningState || _activity.AdjustCouplingState == AdjustCouplingState.InitializeState)
            {
                return false;
            }

            if (_activity.AdjustCouplingState == AdjustCouplingState.WrongHeadTypeState || _activity.AdjustCouplingState == AdjustCouplingState.InsertDosingHeadState || _activity.AdjustCouplingState == AdjustCouplingState.PrepareDeviceForAdjustmentState)
            {
                return true;
            }

            return base.CanProceed();
        }

        /// <summary>
        /// Runs as async void, so every exception has to be handled inside the method rather than
        /// by the caller. Head checks come first, then ReadyState and the preparation step go to
        /// the activity, and only the remaining states complete the checklist step through the base
        /// class.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                if (_activity.AdjustCouplingState == AdjustCouplingState.WrongHeadTypeState || _activity.AdjustCouplingState == AdjustCouplingState.InsertDosingHeadState)
                {
                    await _activity.IsCorrectHeadMounted();
                    return;
                }

                if (_activity.AdjustCouplingState == AdjustCouplingState.ReadyState || _activity.AdjustCouplingState == AdjustCouplingState.PrepareDeviceForAdjustmentState)
                {
                    await _activity.Proceed();
                    return;
                }

                base.Proceed();
            }
            catch (OperationCanceledException)
            {
                // An OperationCanceledException is expected when the current activity is cancelled
                // Swallow the exception here.
            }
            catch (Exception ex)
            {
                // Any other exception is only logged, and the activity state is left as it is.
                Logger.Error(ex);
            }
        }

        public override string ProceedLabel
        {
            get
            {
                // These are the same three states that CanProceed forces on, so the button reads
                // Next where it steps the activity forward.
                if (_activity.AdjustCouplingState == AdjustCouplingState.WrongHeadTypeState || _activity.AdjustCouplingState == AdjustCouplingState.InsertDosingHeadState || _activity.AdjustCouplingState == AdjustCouplingState.PrepareDeviceForAdjustmentState)
                {
                    return Text.Next;
                }

                return base.ProceedLabel;
            }
        }
    }
}
