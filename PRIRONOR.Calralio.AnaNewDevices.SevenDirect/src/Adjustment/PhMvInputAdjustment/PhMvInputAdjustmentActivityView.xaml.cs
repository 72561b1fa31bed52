using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.PhMvInputAdjustment
{
    /// <summary>
    /// Interaction logic for PhMvInputAdjustmentActivityView.xaml.
    /// </summary>
    public partial class PhMvInputAdjustmentActivityView
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="PhMvInputAdjustmentActivityView">PhMvInputAdjustmentActivityView</see> class.
        /// </summary>
        public PhMvInputAdjustmentActivityView()
        {
            // Required to load the XAML markup into this control.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
