/*
 * Declares synchronous creation of four closing chapters: wear and spare parts, service data,
 * recommendations and report creation. Unlike the other chapter factories, it takes no
 * cancellation token.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public interface IClosingStepsTestChapterFactory : IAquariusBaseTestChapterFactory, IUniqueExtension
    {
        Chapter CreateWearAndSparePartsChapter();

        Chapter CreateServiceDataChapter();

        Chapter CreateRecommendationsChapter();

        Chapter CreateCreateReportChapter();
    }
}
