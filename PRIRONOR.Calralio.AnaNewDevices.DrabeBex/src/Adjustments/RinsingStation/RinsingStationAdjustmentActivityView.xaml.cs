using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RinsingStation
{
    /// <summary>
    /// Class represents a view of the activity.
    /// </summary>
    public partial class RinsingStationAdjustmentActivityView : ActivityView
    {
        /// <summary>
        /// Initializes the view and sets the data context.
        /// Controls are bound against the activity implementation itself.
        /// Therefore set the data context of the view to this instance.
        /// </summary>
        public RinsingStationAdjustmentActivityView()
        {
            // InitializeComponent must run first so the elements defined in XAML exist before the
            // data context is applied.
            InitializeComponent();

            DataContext = this;
        }
    }
}
