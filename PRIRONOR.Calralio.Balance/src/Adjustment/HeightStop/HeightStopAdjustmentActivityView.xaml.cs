/*
 * Code-behind for the height stop view plus its view model, which exposes the activity's readings,
 * an instruction text and two commands. Every activity property change is passed on to all view
 * model properties and to both commands' can-execute state, since the view model stores nothing
 * itself. Reading positions runs the activity's test and turns its exceptions into a connection
 * event or a log entry; proceeding calls Finish.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.HeightStop
{
    public partial class HeightStopAdjustmentActivityView : ActivityView
    {
        public HeightStopAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }

    public class HeightStopAdjustmentActivityViewModel : ObservableObject, IViewModel
    {
        private readonly HeightStopAdjustmentActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        private static readonly Logging.ILogger Logger = new Logging.Logger();

        public string Name => _activity.Name;

        public Prism.Commands.DelegateCommand ProceedCommand { get; }
        public Prism.Commands.DelegateCommand ReadPositionsCommand { get; }

        /// <summary>
        /// A busy-instrument error takes precedence over the state text; any state not listed below
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                switch (_activity.ErrorState)
                {
                    case Adjustment.HeightStop.ErrorState.InstrumentBusy:
                        return new Instruction(Properties.Text.InstrumentBusyError,
                            Properties.Text.InstrumentBusyInstruction, InstructionCharacter.Error);
                }
                switch (_activity.State)
                {
                    case HeightStopState.ReadyToTest:
                        return new Instruction(Text.HeightStopReadyInstruction);
                    case HeightStopState.StartingTest:
                    case HeightStopState.Testing:
                        return new Instruction(Text.HeightStopReadingPositionsInstruction);
                    case HeightStopState.ReadyToFinish:
                    case HeightStopState.Finished:
                        return new Instruction(Text.HeightStopReadyInstruction);
                    case HeightStopState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction);
                    case HeightStopState.AwaitingModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        public double UpperPosition => _activity.UpperPosition;
        public double LowerPosition => _activity.LowerPosition;
        public Correction Correction => _activity.Correction;

        /// <summary>
        /// The correction is shown only alongside results, and only when a direction was found.
        /// </summary>
        public bool ShowCorrection => ShowResults && Correction != Correction.NoCorrection;

        public PositionStatus PositionStatus => _activity.PositionStatus;
        public ErrorState ErrorState => _activity.ErrorState;

        /// <summary>
        /// Subscribes to the activity for the view model's lifetime; each command queries the
        /// activity's current State when asked whether it can run.
        /// </summary>
        public HeightStopAdjustmentActivityViewModel(HeightStopAdjustmentActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;
            _activity.PropertyChanged += _activity_PropertyChanged;

            ProceedCommand = new Prism.Commands.DelegateCommand(Proceed, CanProceed);
            ReadPositionsCommand = new Prism.Commands.DelegateCommand(ReadPositions, CanReadPositions);
        }

        /// <summary>
        /// Raises every derived property whichever activity property changed, which keeps
        /// Instruction, ShowResults and the command states in step with State and ErrorState.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(UpperPosition));
            RaisePropertyChanged(nameof(LowerPosition));
            RaisePropertyChanged(nameof(Correction));
            RaisePropertyChanged(nameof(PositionStatus));
            RaisePropertyChanged(nameof(ErrorState));
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ShowResults));
            RaisePropertyChanged(nameof(ShowCorrection));
            ProceedCommand.RaiseCanExecuteChanged();
            ReadPositionsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Disabled while switching mode or reading positions, so a second test cannot start while
        /// one is in progress.
        /// </summary>
        private bool CanReadPositions()
        {
            return _activity.State != HeightStopState.Testing &&
                   _activity.State != HeightStopState.SwitchingMode &&
                   _activity.State != HeightStopState.AwaitingModeSwitch &&
                   _activity.State != HeightStopState.StartingTest;
        }

        /// <summary>
        /// Being async void, this method has no caller to receive its exceptions, so all are
        /// caught: connector errors publish ConnectionRequiredEvent and the rest are only logged.
        /// </summary>
        private async void ReadPositions()
        {
            try
            {
                await _activity.TestPositions();
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (System.Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Results show only in ReadyToFinish, so they disappear once Finish moves the activity to
        /// Finished.
        /// </summary>
        public bool ShowResults => _activity.State == HeightStopState.ReadyToFinish;

        /// <summary>
        /// Only ReadyToFinish enables Proceed, matching the guard in Finish.
        /// </summary>
        public bool CanProceed()
        {
            switch (_activity.State)
            {
                case HeightStopState.ReadyToFinish:
                    return true;
                default:
                    return false;
            }
        }

        private void Proceed()
        {
            // Repeats the CanProceed check, so a direct Execute call outside ReadyToFinish throws
            // before reaching Finish.
            if (_activity.State != HeightStopState.ReadyToFinish)
                throw new System.InvalidOperationException();

            _activity.Finish();
        }
    }
}
