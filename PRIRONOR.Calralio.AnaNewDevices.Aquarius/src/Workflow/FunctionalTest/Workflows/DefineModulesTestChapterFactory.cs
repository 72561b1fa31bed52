/*
 * Builds the single chapter for the define-modules step. The chapter holds one workflow item for
 * DefineModulesActivity and takes its name from the activity factory's display name for that type.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
    public class DefineModulesTestChapterFactory : AquariusBaseTestChapterFactory, IDefineModulesTestChapterFactory
    {
        readonly IActivityFactory _activityFactory;

        /// <summary>
        /// Evaluated on each read, and it always yields the DefineModulesActivity type.
        /// </summary>
        Type _activityType => typeof(DefineModules.DefineModulesActivity);

        public DefineModulesTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
        {
            _activityFactory = activityFactory;
        }

        /// <summary>
        /// testChapterType is not read, so every call returns the same one-item chapter with its
        /// item enabled.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var newChapter = new AquariusChapter();

            newChapter.Name = _activityFactory.GetActivityDisplayName(_activityType);
            newChapter.AddItem(GetWorkflowItem(_activityType, newChapter, enabled: true));

            return newChapter;
        }

        /// <summary>
        /// The item is enabled and marked Finished whatever finishedResults holds, so the step
        /// appears already done.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            var newChapter = new AquariusChapter { Name = _activityFactory.GetActivityDisplayName(_activityType) };

            newChapter.AddItem(GetWorkflowItem(_activityType, newChapter, true, ExecutorResult.Finished));

            return newChapter;
        }
    }
}
