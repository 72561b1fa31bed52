/*
 * Maps an integer Status to an icon resource found with FindResource in the control's resource
 * scope. Status 1 shows the failed icon, 2 the passed icon and 3 the question-mark icon. The
 * default of -1 and any other value leave the current image unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.PassFailIndicatorCtrl
{
    /// <summary>
    /// Interaction logic for PassFailIndicatorCtrl.xaml
    /// </summary>
    public partial class PassFailIndicatorCtrl : UserControl
    {
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(int), typeof(PassFailIndicatorCtrl), new PropertyMetadata(-1, OnStatusChanged));

        public int Status
        {
            get => (int)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }
    
        private static void OnStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as PassFailIndicatorCtrl;
            if (ctrl != null)
            {
                // The callback runs only when the value changes. For example, setting Status from
                // 2 to 0 keeps the passed icon on screen.
                if (ctrl.Status == 1)
                {
                    // FindResource throws if the key cannot be found in the resource lookup scope.
                    ctrl.StatusImage.Source = (ImageSource)ctrl.FindResource("IcnStatusFailed");
                }
                if (ctrl.Status == 2)
                {
                    ctrl.StatusImage.Source = (ImageSource)ctrl.FindResource("IcnStatusPassed");
                }
                if (ctrl.Status == 3)
                {
                    ctrl.StatusImage.Source = (ImageSource)ctrl.FindResource("icnQuestionMark");
                }
            }
        }


        public PassFailIndicatorCtrl()
        {
            InitializeComponent();
        }
    }
}
