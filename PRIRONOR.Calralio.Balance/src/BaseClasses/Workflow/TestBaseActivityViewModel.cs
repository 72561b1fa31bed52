using Prism.Commands;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow
{
    /// <summary>
    /// Dashboard of a balance test workflow: the chapters with their steps, and the service
    /// manual of the balance, which a family may point at its own document.
    /// </summary>
    public abstract class TestBaseActivityViewModel : WorkflowBaseActivityViewModel
    {
        protected TestBaseActivityViewModel(WorkflowExecutableActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            MediaManager = mediaManager;
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
        }

        protected IMediaManager MediaManager { get; }

        /// <summary>
        /// The document key that the service manual command opens.
        /// </summary>
        protected string ServiceManual { get; set; } = "ServiceManualDocumentNumber";

        public DelegateCommand OpenServiceManualCommand { get; }

        public virtual bool HasOpenServiceManual => MediaManager.IsDocumentAvailable(ServiceManual);

        private void OpenServiceManual()
        {
            MediaManager.OpenDocument(ServiceManual);
        }
    }
}
