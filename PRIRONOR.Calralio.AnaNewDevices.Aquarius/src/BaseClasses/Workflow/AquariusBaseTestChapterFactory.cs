using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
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

        /// <summary>
        /// The Aquarius factories build one kind of chapter each, whatever type they are given.
        /// </summary>
        public Chapter CreateTestChapter()
        {
            return CreateTestChapter(default(TestChapterType));
        }

        /// <summary>
        /// A mandatory item. The item takes no result to ignore and no enabled state of its own, so
        /// those two values leave it as it is.
        /// </summary>
        public IWorkflowItem GetWorkflowItem(Type type, Chapter chapter, ExecutorResult? resultToBeIgnored = null, bool? enabled = null)
        {
            return GetWorkflowItem(type, chapter, true);
        }
    }
}
