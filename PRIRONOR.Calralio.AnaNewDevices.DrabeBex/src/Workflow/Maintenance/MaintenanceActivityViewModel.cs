using System;

using PRIRONOR.Calralio.Workflow;

using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.Maintenance
{
    /// <summary>
    /// ViewModel for the PM activity
    /// </summary>
    public class MaintenanceActivityViewModel : DrabeBexBaseWorkflowExecutableActivityViewModel
    {
        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="activity">The associated activity object.</param>
        /// <param name="mediaManager">The media manager object.</param>
        public MaintenanceActivityViewModel(
            MaintenanceActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            _activity = activity;

            // No can-execute check is given, so the command stays enabled; whether the SOP exists
            // is exposed only through HasOpenMaintenanceSop.
            OpenMaintenanceSopCommand = new DelegateCommand(OpenMaintenanceSop);
        }

        /// <summary>
        /// Gets the open SOP command.
        /// </summary>
        public DelegateCommand OpenMaintenanceSopCommand { get; }

        /// <summary>
        /// Checks if SOP for this job is available.
        /// </summary>
        public bool HasOpenMaintenanceSop => _mediaManager.IsDocumentAvailable("DrabeBexMaintenanceSopNumber");

        /// <summary>
        /// Opens the SOP associated with this job.
        /// </summary>
        private void OpenMaintenanceSop()
        {
            // Same document key as HasOpenMaintenanceSop; change both together, or the
            // availability check and the opened document drift apart.
            _mediaManager.OpenDocument("DrabeBexMaintenanceSopNumber");
        }
    }
}
