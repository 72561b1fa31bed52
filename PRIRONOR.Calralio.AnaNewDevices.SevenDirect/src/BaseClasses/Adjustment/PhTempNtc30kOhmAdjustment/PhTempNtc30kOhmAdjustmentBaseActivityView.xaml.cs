using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.PhTempNtc30kOhmAdjustment
{
    /// <summary>
    /// Interaction logic for PhTempNtc30kOhmAdjustmentBaseActivityView.xaml
    /// </summary>
    public partial class PhTempNtc30kOhmAdjustmentBaseActivityView
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="PhTempNtc30kOhmAdjustmentBaseActivityView">PhTempNtc30kOhmAdjustmentBaseActivityView</see> class.
        /// </summary>
        public PhTempNtc30kOhmAdjustmentBaseActivityView()
        {
            // Required to load the XAML markup into this control.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
