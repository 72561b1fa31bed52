/*
 * Preparation workflow that gets its chapter list from the preparation chapter factory, with one
 * chapter in each overload.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
    public class PreparationWorkflow : AquariusBaseWorkflow, IPreparationWorkflow
    {
        readonly IPreparationTestChapterFactory _testChapterFactory;

        public override string Name => AquariusText.PreparationWorkflowTitle;

        public PreparationWorkflow(IPreparationTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }

        /// <summary>
        /// Requests a SettingsChapter, which the preparation factory turns into the one-item
        /// preparation chapter.
        /// </summary>
        protected override List<Chapter> CreateChapters()
        {
            return new List<Chapter>
            {
                _testChapterFactory.CreateTestChapter(TestChapterType.SettingsChapter)
            };
        }

        /// <summary>
        /// Passes finishedResults to the factory. With the preparation factory shown, the single
        /// chapter returned has no name and no items.
        /// </summary>
        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new List<Chapter>
            {
                _testChapterFactory.CreateTestChapter(finishedResults)
            };
        }
    }
}
