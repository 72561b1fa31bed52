/*
 * Abstract chapter factory that reuses the certificate test chapter factory's helpers and adds one
 * ready-made chapter. That chapter is named with the SetServiceDate text and holds a single
 * workflow item for ServiceDateActivity. Each call to CreateServiceDateChapter builds a new
 * chapter.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Workflow
{
    // Inherit because of shared factory methods.
    public abstract class SevenDirectBaseTestChapterFactory : CertificateTestChapterFactory
    {
        public SevenDirectBaseTestChapterFactory(IActivityFactory activityFactory)
            : base(activityFactory)
        {
        }

        public Chapter CreateServiceDateChapter()
        {
            var serviceDateChapter = new Chapter
            {
                Name = AnaSevenText.SetServiceDate
            };

            var workflowItem = GetWorkflowItem(typeof(Data.ServiceDate.ServiceDateActivity), serviceDateChapter, true);
            serviceDateChapter.AddItem(workflowItem);

            return serviceDateChapter;
        }
    }
}
