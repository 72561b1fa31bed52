using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.TemperaturePt1000Adjustment
{
    /// <summary>
    /// Interaction logic for TemperaturePt1000AdjustmentBaseActivityView.xaml
    /// </summary>
    public partial class TemperaturePt1000AdjustmentBaseActivityView
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="TemperaturePt1000AdjustmentBaseActivityView">TemperaturePt1000AdjustmentBaseActivityView</see> class.
        /// </summary>
        public TemperaturePt1000AdjustmentBaseActivityView()
        {
            // Required to load the XAML markup into this control.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
