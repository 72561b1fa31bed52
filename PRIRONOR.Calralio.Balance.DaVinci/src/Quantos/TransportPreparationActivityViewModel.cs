/*
 * Presents the transport activity to the UI. It derives the instruction text, the button label and
 * whether the button is enabled from the activity's DosingLiftState, and it refreshes all three
 * whenever that property changes. The proceed command forwards to the activity and logs any
 * exception instead of rethrowing it. BlinkingImageCtrl is a user control that alternates between
 * two images every 300 ms while its bound ActMovingState equals StateToBlink. When the state
 * differs, it stops and shows the non-blinking image.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public class TransportPreparationActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly TransportPreparationActivity _activity;
        private readonly IMediaManager _mediaManager;

        public DelegateCommand OpenQuantosServiceManualCommand { get; }

        static readonly ILogger Logger = new Logger();
        public DelegateCommand ProceedCommand { get; }

        public string Name => _activity.Name;

        /// <summary>
        /// Refreshed only through _activity_PropertyChanged, which re-raises this name.
        /// </summary>
        public DosingLiftState ActDosingLiftStateMoving => _activity.DosingLiftState;

        /// <summary>
        /// Private and never announced on its own, so it is read only when Instruction is
        /// re-evaluated.
        /// </summary>
        private string DeviceMessage => _activity.DeviceMessage;

        /// <summary>
        /// The states are checked in order, and FinishedState yields an empty instruction. Any
        /// other state uses the device message when it is non-empty: "X" becomes MessageFromDevice:
        /// "X" together with the confirm hint, styled as an error. With no message the getter
        /// throws.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                if (_activity.DosingLiftState == DosingLiftState.RunningState)
                    return new Instruction(Text.PleaseWait);
                if (_activity.DosingLiftState == DosingLiftState.ReadyState)
                    return new Instruction(
                        DaVinciText.ClickNextToSetTheLiftAndDosingModule);
                if (_activity.DosingLiftState == DosingLiftState.ReadyToFinishState)
                    return new Instruction(
                        DaVinciText.DosingModuleIsReadyForTransportation,
                        Text.ClickFinishToCloseTheActivity);
                if (_activity.DosingLiftState == DosingLiftState.FinishedState)
                    return new Instruction(string.Empty, string.Empty);

                // For a null message the lifted comparison null > 0 is false, so null is treated
                // like an empty string.
                if (DeviceMessage?.Length>0)
                    return new  Instruction(DaVinciText.MessageFromDevice +": \"" + DeviceMessage + "\"",
                        DaVinciText.ConfirmResultAndClickFinishToEndTheTask, InstructionCharacter.Error);

                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// ErrorState shows Close, FinishedState and ReadyToFinishState show Finish, and every
        /// other state shows Next.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.DosingLiftState)
                {
                    case DosingLiftState.ErrorState:
                        return Calralio.Properties.Text.Close;
                    case DosingLiftState.FinishedState:
                    case DosingLiftState.ReadyToFinishState:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Properties.Text.Next;
                }
            }
        }

        public TransportPreparationActivityViewModel(TransportPreparationActivity activity, IMediaManager mediaManager)
        {
            _activity = activity;
            // ObservesProperty makes Prism re-query CanProceed whenever Instruction change is
            // raised. The async lambda is not awaited by the command, which is why Proceed handles
            // its own exceptions.
            ProceedCommand = new DelegateCommand(async () => await Proceed(), CanProceed).ObservesProperty(() => Instruction);
            _mediaManager = mediaManager;
            OpenQuantosServiceManualCommand = new DelegateCommand(OpenQuantosServiceManual);

            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only DosingLiftState changes matter. A DeviceMessage change alone refreshes nothing
            // until the state is set.
            if (e.PropertyName == nameof(_activity.DosingLiftState))
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
                RaisePropertyChanged(nameof(ActDosingLiftStateMoving));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Catches every exception, including the ArgumentOutOfRangeException the activity throws
        /// for unsupported states, and only logs it.
        /// </summary>
        private async Task Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Only RunningState disables the button; ErrorState and FinishedState still allow clicks.
        /// </summary>
        public bool CanProceed()
        {
            if (_activity.DosingLiftState == DosingLiftState.RunningState) return false;
            return true;
        }

        private void OpenQuantosServiceManual()
        {
            // The same document key is used by HasOpenQuantosServiceManual to decide availability.
            _mediaManager.OpenDocument("QuantosServiceManualDocumentNumber");
        }

        public bool HasOpenQuantosServiceManual => _mediaManager.IsDocumentAvailable("QuantosServiceManualDocumentNumber");
    }
}

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos.QuantosControls
{
    /// <summary>
    /// Interaction logic for BlinkingImageCtrl.xaml
    /// </summary>
    public partial class BlinkingImageCtrl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Setting this does not change the shown image. It appears on the next tick that selects
        /// it.
        /// </summary>
        public System.Windows.Media.ImageSource BlinkStatusImage
        {
            get => _blinkStatusImage;
            set => _blinkStatusImage = value;
        }

        /// <summary>
        /// Unlike BlinkStatusImage, setting this shows the image immediately.
        /// </summary>
        public System.Windows.Media.ImageSource NotBlinkStatusImage
        {
            get => _notBlinkStatusImage;
            set
            {
                _notBlinkStatusImage = value;
                StatusImage.Source = NotBlinkStatusImage;
            }
        }

        /// <summary>
        /// Changing this alone does not start or stop blinking. Only an ActMovingState change
        /// re-evaluates.
        /// </summary>
        public DosingLiftMovingState StateToBlink
        {
            get => _stateToBlink;
            set => _stateToBlink = value;
        }

        public DosingLiftMovingState ActMovingState
        {
            get => (DosingLiftMovingState) GetValue(ActMovingStateProperty);
            set => SetValue(ActMovingStateProperty, value);
        }

        /// <summary>
        /// On a match the timer starts. Otherwise it stops and resets to the non-blinking image.
        /// _imageToggle is not reset, so a restarted blink may begin on either image.
        /// </summary>
        public static void OnMovingStateChange(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (BlinkingImageCtrl)d;
            if (ctrl.StateToBlink == ctrl.ActMovingState)
            {
                ctrl._blinkTimer.Start();
            }
            else
            {
                ctrl._blinkTimer.Stop();
                ctrl.StatusImage.Source = ctrl.NotBlinkStatusImage;
            }
        }

        /// <summary>
        /// Defaults to Ready. WPF does not call the callback for the default value, so a control
        /// whose StateToBlink is Ready does not blink until the value changes away and back.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ActMovingStateProperty =
            System.Windows.DependencyProperty.Register(
                "ActMovingState",
                typeof(DosingLiftMovingState),
                typeof(BlinkingImageCtrl),
                new System.Windows.PropertyMetadata(DosingLiftMovingState.Ready, OnMovingStateChange));


        System.Windows.Media.ImageSource _blinkStatusImage ;
        System.Windows.Media.ImageSource _notBlinkStatusImage ;
        DosingLiftMovingState _stateToBlink;
        readonly System.Windows.Threading.DispatcherTimer _blinkTimer = new System.Windows.Threading.DispatcherTimer();
        bool _imageToggle;

        public BlinkingImageCtrl()
        {
            InitializeComponent();
            // A 300 ms interval gives one full on/off cycle every 600 ms.
            _blinkTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            _blinkTimer.Tick += BlinkTimerTimer_Tick;
        }

        private void BlinkTimerTimer_Tick(object sender, EventArgs e)
        {
            // With _imageToggle false, the first tick shows BlinkStatusImage.
            if (_imageToggle)
                StatusImage.Source = NotBlinkStatusImage;
            else
                StatusImage.Source = BlinkStatusImage;
            _imageToggle = !_imageToggle;
        }
    }
}
