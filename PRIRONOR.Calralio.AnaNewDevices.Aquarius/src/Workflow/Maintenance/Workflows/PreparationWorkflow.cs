using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    /// <summary>
    ///     This class represents the workflow for a preparation
    /// </summary>
    public class PreparationWorkflow : AquariusBaseWorkflow, IPreparationWorkflow
    {

        #region fields

        private readonly IPreparationTestChapterFactory _testChapterFactory;

        #endregion

        #region properties

        /// <summary>
        ///     Gets the name of the workflow.
        /// </summary>
        /// <value>
        ///     The name of the workflow.
        /// </value>
        public override string Name => AquariusText.PreparationWorkflowTitle;

        #endregion

        #region constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="testChapterFactory">The chapter factory to create the chapters.</param>
        public PreparationWorkflow(IPreparationTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
            // Kept alongside the base so the overrides can call the preparation-specific factory
            // for both fresh and resumed runs.
            _testChapterFactory = testChapterFactory;
        }

        #endregion

        #region AsyncWorkflowTest overrides

        /// <summary>
        ///     Creates the chapters of the workflow.
        /// </summary>
        /// <returns>
        ///     All chapters of the workflow.
        /// </returns>
        protected override List<Chapter> CreateChapters()
        {
            // A fresh run holds one chapter with the preparation and data export items.
            var chapter = _testChapterFactory.CreateTestChapter(TestChapterType.Standard);
            return new List<Chapter> { chapter };
        }
        /// <summary>
        /// Resuming rebuilds the same single chapter; items already finished with OK are ignored by
        /// the factory.
        /// </summary>
        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            var chapter = _testChapterFactory.CreateTestChapter(finishedResults);
            return new List<Chapter> { chapter };
        }

        #endregion
    }
}
