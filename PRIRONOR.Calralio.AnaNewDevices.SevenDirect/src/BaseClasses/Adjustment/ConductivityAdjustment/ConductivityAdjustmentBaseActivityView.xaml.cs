using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.ConductivityAdjustment
{
    /// <summary>
    /// Interaction logic for ConductivityAdjustmentBaseActivityView.xaml
    /// </summary>
    public partial class ConductivityAdjustmentBaseActivityView
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="ConductivityAdjustmentBaseActivityView">ConductivityAdjustmentBaseActivityView</see> class.
        /// </summary>
        public ConductivityAdjustmentBaseActivityView()
        {
            // Required to load the XAML markup into this control.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
