/*
 * Builds the chapter for the preparation step. The chapter has one enabled workflow item for
 * PreparationActivity and is named by the activity factory.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
    public class PreparationTestChapterFactory: AquariusBaseTestChapterFactory, IPreparationTestChapterFactory
    {
        readonly IActivityFactory _activityFactory;

        /// <summary>
        /// Evaluated on each read, and it always yields the PreparationActivity type.
        /// </summary>
        Type _activityType => typeof(Preparation.PreparationActivity);

        public PreparationTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
        {
            _activityFactory = activityFactory;
        }

        /// <summary>
        /// testChapterType is not read, so any type yields this same one-item chapter.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var newChapter = new AquariusChapter();

            newChapter.Name = _activityFactory.GetActivityDisplayName(_activityType);
            newChapter.AddItem(GetWorkflowItem(_activityType, newChapter, enabled: true));

            return newChapter;
        }

        /// <summary>
        /// Returns a new AquariusChapter with no name set and no items added; finishedResults is
        /// not read.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new AquariusChapter();
        }
    }
}
