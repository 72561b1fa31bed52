using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.PhMvInputAdjustment
{
    /// <summary>
    /// Interaction logic for PhMvInputAdjustmentBaseActivityView.xaml
    /// </summary>
    public partial class PhMvInputAdjustmentBaseActivityView
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="PhMvInputAdjustmentBaseActivityView">PhMvInputAdjustmentBaseActivityView</see> class.
        /// </summary>
        public PhMvInputAdjustmentBaseActivityView()
        {
            // Required to load the XAML markup into this control.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
