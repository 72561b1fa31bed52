/*
 * Workflow item for a certificate chapter whose result is fixed when it is constructed, not
 * produced by running an activity.
 */
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    public class CertificateActivityWorkflowItem : ActivityWorkflowItem
    {
        #region Public Properties

        public override ExecutorResult Result { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Passes null for the base's last argument and keeps the given result.
        /// </summary>
        public CertificateActivityWorkflowItem(IActivityFactory activityFactory, System.Type activityType, Chapter chapter, ExecutorResult result) : base(activityFactory, activityType, chapter, null)
        {
            Result = result;
        }

        #endregion
    }
}
