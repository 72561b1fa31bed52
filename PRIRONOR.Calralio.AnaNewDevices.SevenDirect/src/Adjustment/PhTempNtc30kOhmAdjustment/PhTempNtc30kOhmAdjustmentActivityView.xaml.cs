using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.PhTempNtc30kOhmAdjustment
{
    /// <summary>
    /// Interaction logic for PhTempNtc30kOhmAdjustmentActivityView.xaml
    /// </summary>
    public partial class PhTempNtc30kOhmAdjustmentActivityView
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="PhTempNtc30kOhmAdjustmentActivityView">PhTempNtc30kOhmAdjustmentActivityView</see> class.
        /// </summary>
        public PhTempNtc30kOhmAdjustmentActivityView()
        {
            // Required to load the XAML markup into this control.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
