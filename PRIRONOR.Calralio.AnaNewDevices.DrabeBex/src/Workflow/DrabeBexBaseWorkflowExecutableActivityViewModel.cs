/*
 * Abstract base for the sample changer dashboard view models: it keeps the dashboard activity and
 * the media manager for derived view models, and also passes the activity to the base class.
 */
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow
{
    /// <summary>
    /// View model of a sample changer report workflow's dashboard.
    /// </summary>
    public abstract class DrabeBexBaseWorkflowExecutableActivityViewModel : CertificateReportBaseActivityViewModel
    {
        protected DrabeBexBaseWorkflowExecutableActivity _activity;
        protected readonly IMediaManager _mediaManager;

        protected DrabeBexBaseWorkflowExecutableActivityViewModel(DrabeBexBaseWorkflowExecutableActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;
        }
    }
}
