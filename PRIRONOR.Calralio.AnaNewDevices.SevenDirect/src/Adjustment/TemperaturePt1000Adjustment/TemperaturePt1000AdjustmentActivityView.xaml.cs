using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.TemperaturePt1000Adjustment
{
    /// <summary>
    /// Interaction logic for TemperaturePt1000AdjustmentActivityView.xaml
    /// </summary>
    public partial class TemperaturePt1000AdjustmentActivityView
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="TemperaturePt1000AdjustmentActivityView">TemperaturePt1000AdjustmentActivityView</see> class.
        /// </summary>
        public TemperaturePt1000AdjustmentActivityView()
        {
            // Required to load the XAML markup into this control.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
