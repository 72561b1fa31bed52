/*
 * Creates the closing chapters of maintenance. Each chapter holds exactly one workflow item for a
 * single activity type and is named after that activity's display name from the activity factory.
 * The closing-steps chapter is a plain Chapter, while the wear and spare parts, service date,
 * recommendations and create report chapters are AquariusMaintenanceChapter instances. The bool
 * handed to GetWorkflowItem is true for closing steps and create report and false for the other
 * three.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.ClosingSteps;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.CreateReport;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Recommendations;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.WearAndSpareParts;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public class ClosingStepsTestChapterFactory : AquariusBaseTestChapterFactory, IClosingStepsTestChapterFactory
    {
        /// <summary>
        /// The same factory is passed to the base and is kept here to look up the display names
        /// used as chapter titles.
        /// </summary>
        private readonly IActivityFactory _activityFactory;

        /// <summary>
        /// Initializes new instance of <see cref="ClosingStepsTestChapterFactory"/>.
        /// </summary>
        /// <param name="activityFactory">Activity factory.</param>
        public ClosingStepsTestChapterFactory(IActivityFactory activityFactory)
            : base(activityFactory)
        {
            _activityFactory = activityFactory;
        }

        /// <inheritdoc />
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // testChapterType is not read, so every chapter type produces this same chapter.
            var action = typeof(ClosingStepsActivity);

            Chapter chapter = new Chapter { Name = _activityFactory.GetActivityDisplayName(action) };
            chapter.AddItem(GetWorkflowItem(action, chapter, true));
            return chapter;
        }

        /// <inheritdoc />
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // finishedResults is ignored. The result is a Chapter with no name set and no items,
            // so closing steps are not rebuilt from earlier results.
            return new Chapter();
        }

        /// <inheritdoc />
        public Chapter CreateWearAndSparePartsChapter()
        {
            var action = typeof(WearAndSparePartsActivity);

            AquariusMaintenanceChapter chapter = new AquariusMaintenanceChapter { Name = _activityFactory.GetActivityDisplayName(action) };
            // Passing false here differs from the closing-steps and create-report chapters, which
            // pass true.
            chapter.AddItem(GetWorkflowItem(action, chapter, false));
            return chapter;
        }

        /// <inheritdoc />
        public Chapter CreateServiceDataChapter()
        {
            var action = typeof(ServiceDateActivity);

            AquariusMaintenanceChapter chapter = new AquariusMaintenanceChapter { Name = _activityFactory.GetActivityDisplayName(action) };
            // Built the same way as the wear and spare parts chapter; only the activity type
            // differs.
            chapter.AddItem(GetWorkflowItem(action, chapter, false));
            return chapter;
        }

        /// <inheritdoc />
        public Chapter CreateRecommendationsChapter()
        {
            var action = typeof(RecommendationsActivity);

            AquariusMaintenanceChapter chapter = new AquariusMaintenanceChapter { Name = _activityFactory.GetActivityDisplayName(action) };
            // Same single-item pattern with false, here for the recommendations activity.
            chapter.AddItem(GetWorkflowItem(action, chapter, false));
            return chapter;
        }

        /// <inheritdoc />
        public Chapter CreateCreateReportChapter()
        {
            var action = typeof(CreateReportActivity);

            AquariusMaintenanceChapter chapter = new AquariusMaintenanceChapter { Name = _activityFactory.GetActivityDisplayName(action) };
            // Unlike the three chapters before it, this one passes true, matching the
            // closing-steps chapter.
            chapter.AddItem(GetWorkflowItem(action, chapter, true));
            return chapter;
        }
    }
}
