/*
 * Define-modules workflow that builds its chapters through the define-modules chapter factory.
 * Both overloads produce exactly one chapter, and the workflow's name comes from the
 * define-modules title resource.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
    public class DefineModulesWorkflow : AquariusBaseWorkflow, IDefineModulesWorkflow
    {
        readonly IDefineModulesTestChapterFactory _testChapterFactory;

        public override string Name => AquariusText.DefineModulesWorkflowTItle;

        public DefineModulesWorkflow(IDefineModulesTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }

        /// <summary>
        /// Asks the factory for a SettingsChapter and wraps the result in a one-element list.
        /// </summary>
        protected override List<Chapter> CreateChapters()
        {
            return new List<Chapter>
            {
                _testChapterFactory.CreateTestChapter(TestChapterType.SettingsChapter)
            };
        }

        /// <summary>
        /// Passes finishedResults through to the factory; the list again holds exactly one chapter.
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
