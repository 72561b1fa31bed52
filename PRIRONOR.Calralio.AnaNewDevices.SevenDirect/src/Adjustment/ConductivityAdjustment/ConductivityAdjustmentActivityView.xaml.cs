using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.ConductivityAdjustment
{
    /// <summary>
    /// Interaction logic for ConductivityAdjustmentActivityView.xaml
    /// </summary>
    public partial class ConductivityAdjustmentActivityView
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="ConductivityAdjustmentActivityView">ConductivityAdjustmentActivityView</see> class.
        /// </summary>
        public ConductivityAdjustmentActivityView()
        {
            // Required to load the XAML markup into this control.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
