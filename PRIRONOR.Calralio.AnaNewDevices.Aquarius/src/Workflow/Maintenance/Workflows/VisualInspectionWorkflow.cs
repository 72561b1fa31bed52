namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using WorkflowBase.Report.CertificateReport;

    #region

    using Aquarius.BaseClasses.Workflow;
    using Properties;
    using PRIRONOR.Calralio.WorkflowBase.Workflow;

    #endregion

    /// <summary>
    /// The visual inspection workflow.
    /// </summary>
    public class VisualInspectionWorkflow : AquariusBaseWorkflow, IVisualInspectionWorkflow
    {
        private readonly IVisualInspectionTestChapterFactory _testChapterFactory;

        #region public properties

        /// <summary>
        /// Gets a localized name for this workflow.
        /// </summary>
        public override string Name => AquariusText.VisualInspectionTitle;

        #endregion

        #region constructor

        /// <summary>
        /// Constructs a new instance of the <see cref="VisualInspectionWorkflow"/> class.
        /// </summary>
        /// <param name="testChapterFactory">The <see cref="IVisualInspectionTestChapterFactory"/> instance for this workflow.</param>
        public VisualInspectionWorkflow(IVisualInspectionTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Create the workflow's chapter list.
        /// </summary>
        /// <returns>The chapter list.</returns>
        protected override List<Calralio.Workflow.Chapter> CreateChapters()
        {
            return new List<Calralio.Workflow.Chapter>
            {
                _testChapterFactory.CreateTestChapter(TestChapterType.VisualInspectionTest)
            };
        }

        /// <summary>
        /// Create the workflow's chapter list from results.
        /// </summary>
        /// <param name="finishedResults">Results which are used to create chapters.</param>
        /// <returns>The chapter list.</returns>
        protected override List<Calralio.Workflow.Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new List<Calralio.Workflow.Chapter>
            {
                _testChapterFactory.CreateTestChapter(finishedResults)
            };
        }

        #endregion

        #region public methods

        /// <summary>
        /// Refreshes the visual inspection test chapters.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token, that allows the task to be cancelled.</param>
        public async Task RefreshChaptersFromDefinedModules(CancellationToken cancellationToken)
        {
            // The new chapter replaces an inactive chapter only when the names match and the item
            // counts differ. A chapter whose count is unchanged keeps its existing items and
            // handlers, even if different module types would now be included.
            Calralio.Workflow.Chapter newChapter = await _testChapterFactory.CreateTestChapterFromDefinedModules(
                cancellationToken);

            Calralio.Workflow.Chapter chapter = newChapter;

            for (int i = 0; i < InactiveChapters.Count; i++)
            {
                // Matching is by the localized chapter name, so every chapter built by the factory
                // must carry the same title for this lookup to find it.
                if ((InactiveChapters[i].Name == chapter.Name) && (InactiveChapters[i].Items.Count != chapter.Items.Count))
                {

                    foreach (var item in InactiveChapters[i].Items)

                    {

                        // Handlers are detached from the old items before removal, so completion
                        // of a discarded item no longer reaches TestCompleted.
                        item.Completed -= TestCompleted;

                    }

                    InactiveChapters.RemoveAt(i);

                    // Inserting at the same index keeps the chapter's position in the list.
                    // Because RemoveAt is followed by Insert, the count stays constant and the
                    // loop index remains valid.
                    InactiveChapters.Insert(i, chapter);

                    foreach (var item in chapter.Items)

                    {

                        // The replacement chapter's items must be subscribed here; without this
                        // their completion would not be reported to the workflow.
                        item.Completed += TestCompleted;

                    }
                }
            }
        }

        #endregion

    }
}
