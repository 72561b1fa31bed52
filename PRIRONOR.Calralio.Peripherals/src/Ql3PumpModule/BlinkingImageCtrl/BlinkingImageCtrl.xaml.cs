/*
 * A WPF control that switches its StatusImage between two images on a 300 ms DispatcherTimer. The
 * two dependency properties, SystemState and IsImagePermanentOn, only copy their new values into
 * private fields through change callbacks. The tick handler reads only those fields and the two
 * image properties. A non-zero SystemState makes the image alternate on every tick. Otherwise the
 * control shows NotBlinkStatusImage when permanent-on is set, and BlinkStatusImage when it is not.
 * The timer is started in the constructor and is never stopped here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.BlinkingImageCtrl
{
    /// <summary>
    /// Interaction logic for BlinkingImageCtrl.xaml
    /// </summary>
    public partial class BlinkingImageCtrl
    {

        public static readonly DependencyProperty IsImagePermanentOnProperty =
            DependencyProperty.Register("IsImagePermanentOn", typeof(bool), typeof(BlinkingImageCtrl), new PropertyMetadata(false, OnImagePermanentOnChange));

        public static readonly DependencyProperty SystemStateProperty =
            DependencyProperty.Register("SystemState", typeof(uint), typeof(BlinkingImageCtrl), new PropertyMetadata(0u, OnSystemStateChange));

        public BlinkingImageCtrl()
        {
            InitializeComponent();
            // Nothing is shown until the first tick, about 300 ms after construction.
            StatusImage.Source = null;

            // Each image stays up for one 300 ms tick, so a full blink cycle takes 600 ms.
            _blinkTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            _blinkTimer.Tick += BlinkTimerTimer_Tick;
            _blinkTimer.Start();
        }

        /// <summary>
        /// These are plain properties with no change notification, so a new image appears only on
        /// the next tick.
        /// </summary>
        public ImageSource BlinkStatusImage { get; set; }
        public ImageSource NotBlinkStatusImage { get; set; }

        public bool IsImagePermanentOn
        {
            get => (bool)GetValue(IsImagePermanentOnProperty);
            set => SetValue(IsImagePermanentOnProperty, value);
        }

        private static void OnImagePermanentOnChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (BlinkingImageCtrl)d;
            // Copies the bound value into the field that the tick handler reads, so the handler
            // never calls GetValue.
            ctrl._isBlinkImagePermanentOn = ctrl.IsImagePermanentOn;
        }

        public uint SystemState
        {
            get => (uint)GetValue(SystemStateProperty);
            set => SetValue(SystemStateProperty, value);
        }

        private static void OnSystemStateChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (BlinkingImageCtrl)d;
            ctrl._systemState = ctrl.SystemState;
        }

        private readonly DispatcherTimer _blinkTimer = new DispatcherTimer();
        private bool _isBlinkImagePermanentOn;
        private uint _systemState;
        private bool _imageToggle;

        private void BlinkTimerTimer_Tick(object sender, EventArgs e)
        {
            // For example, a SystemState of 2 alternates the images: Blink on one tick, NotBlink
            // on the next.
            if (_systemState > 0)
            {
                StatusImage.Source = _imageToggle ? NotBlinkStatusImage : BlinkStatusImage;
                // The toggle keeps its last value when blinking stops, so the next blink phase may
                // start on either image.
                _imageToggle = !_imageToggle;
                return;
            }
            if (_isBlinkImagePermanentOn)
            {
                StatusImage.Source = NotBlinkStatusImage;
                return;
            }
            StatusImage.Source = BlinkStatusImage;
        }
    }
}
