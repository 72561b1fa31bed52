/*
 * Builds the as-found test chapter and decides when the workflow may finish early. If finished
 * results are supplied, the factory builds the chapter from them, hooks each item's completion to
 * Test_Completed and gives the chapter the workflow's name. Otherwise the base initialization is
 * used. After each completed test, TestCompletedAdditionalTasks allows finishing once a mandatory
 * test fails or is not performed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow.AsFoundTest;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    public abstract class CertificateAsFoundTestBaseWorkflow : AsFoundTestBaseWorkflow, ICertificateAsFoundTestBaseWorkflow
    {
        #region Attributes

        private readonly ICertificateTestChapterFactory _testChapterFactory;

        #endregion

        #region Constructor

        public CertificateAsFoundTestBaseWorkflow(ICertificateTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Prepares everything to start the An test from the stored results of the certificate's test workflow, as well as creating all tests as activities
        /// </summary>
        /// <param name="finishedResults">finished test results as dictionary</param>
        public Task InitializeAsync(Dictionary<object, ExecutorResult> finishedResults = null)
        {
            // With null or omitted results the base class builds the chapter; with results,
            // base.InitializeAsync is never called.
            if (finishedResults != null)
            {
                var aaChapter = _testChapterFactory.CreateTestChapter(finishedResults);
                foreach (var item in aaChapter.Items)
                {
                    item.Completed += Test_Completed;
                }
                aaChapter.Name = Name;
                Chapters.Add(aaChapter);
                return Task.FromResult(0);
            }

            return base.InitializeAsync();


        }
        #endregion

        #region Override methods

        protected override void TestCompletedAdditionalTasks()
        {
            // Example: a mandatory test with result Failed or NotPerformed sets CanFinish, but a
            // non-mandatory failed test or a CertificateWorkflowItem does not. Only the first
            // chapter is checked, so Chapters must not be empty.
            if (Chapters.First().Items.Any(test => (test.GetType() != typeof(CertificateWorkflowItem) && test.IsMandatory && (test.Result == ExecutorResult.Failed || test.Result == ExecutorResult.NotPerformed))))
            {
                CanFinish = true;
            }
        }

        #endregion
    }
}
