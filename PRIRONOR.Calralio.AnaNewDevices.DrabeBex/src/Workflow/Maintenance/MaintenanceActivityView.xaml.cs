using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.Maintenance
{
    /// <summary>
    /// Creates a dynamic activity view for the preventive maintenance core activity.
    /// </summary>
    public partial class MaintenanceActivityView : ActivityView
    {
        /// <summary>
        /// The standard constructor method.
        /// </summary>
        public MaintenanceActivityView()
        {
            // The markup declares no content, so the layout is left to the ActivityView base.
            InitializeComponent();
        }
    }
}
