using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow
{
    /// <summary>
    /// Aquarius-specific base that adds no behaviour of its own. It exists so that Aquarius chapter
    /// factories share one base and interface.
    /// </summary>
    public abstract class AquariusBaseTestChapterFactory : CertificateTestChapterFactory, IAquariusBaseTestChapterFactory
    {
        public AquariusBaseTestChapterFactory(IActivityFactory activityFactory)
            : base(activityFactory)
        {
        }
    }
}
