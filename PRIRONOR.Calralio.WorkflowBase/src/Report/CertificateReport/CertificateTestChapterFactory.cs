/*
 * Base factory for certificate test chapters: subclasses build a chapter from previously finished
 * results, and GetWorkflowItem wraps an activity type in a CertificateActivityWorkflowItem that
 * carries a finished result.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    public abstract class CertificateTestChapterFactory : WorkflowTestChapterBaseFactory, ICertificateTestChapterFactory
    {
        private readonly IActivityFactory _activityFactory;

        protected CertificateTestChapterFactory(IActivityFactory activityFactory) 
             : base(activityFactory)
        {
            // Also kept here because GetWorkflowItem needs it.
            _activityFactory = activityFactory;
        }

        public abstract Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults);

        /// <summary>
        /// Unlike a plain item, the created item carries finishedResult, which is how stored
        /// results reach the chapter items.
        /// </summary>
        public IWorkflowItem GetWorkflowItem(System.Type type, Chapter chapter, bool isMandatory, ExecutorResult finishedResult)
        {
            return new CertificateActivityWorkflowItem(_activityFactory, type, chapter, finishedResult)
            { IsMandatory = isMandatory };
        }

    }
}
