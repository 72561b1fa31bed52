using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    /// <summary>
    /// IWorkflowWithInactiveChapters
    /// </summary>
    public interface IWorkflowWithInactiveChapters
    {
        /// <summary>
        /// Gets the inactive chapters.
        /// </summary>
        /// <value>The inactive chapters.</value>
        ObservableCollection<Chapter> InactiveChapters { get; }
    }
}
