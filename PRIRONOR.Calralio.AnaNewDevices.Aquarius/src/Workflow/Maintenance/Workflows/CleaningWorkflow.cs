/*
 * Exposes the cleaning chapter factory as a workflow whose name is the cleaning text resource.
 * Both CreateChapters overloads return a one-element list built by the factory, either fresh or
 * from finished results. RefreshChaptersFromDefinedModules later swaps an inactive cleaning
 * chapter for one built from the modules found on the device. While doing so, it moves the
 * TestCompleted handler from the old items to the new ones.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public class CleaningWorkflow : AquariusBaseWorkflow, ICleaningWorkflow
    {
        /// <summary>
        /// Kept in addition to the base reference so that the module-based factory method of the
        /// interface can be called.
        /// </summary>
        private readonly ICleaningTestChapterFactory _testChapterFactory;

        /// <inheritdoc />
        public override string Name => Text.Cleaning;

        /// <summary>
        /// Initializes new instance of the <see cref="CleaningWorkflow"/>.
        /// </summary>
        /// <param name="testChapterFactory"><see cref="ICleaningTestChapterFactory"/>.</param>
        public CleaningWorkflow(ICleaningTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
            _testChapterFactory = testChapterFactory;
        }

        /// <inheritdoc />
        protected override List<Chapter> CreateChapters()
        {
            return new List<Chapter>
                {
                    _testChapterFactory.CreateTestChapter(TestChapterType.Default)
                };
        }

        /// <inheritdoc />
        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new List<Chapter>
            {
                _testChapterFactory.CreateTestChapter(finishedResults)
            };
        }

        /// <inheritdoc />
        public async Task RefreshChaptersFromDefinedModules(CancellationToken cancellationToken)
        {
            Chapter chapter = await _testChapterFactory.CreateTestChapterFromDefinedModules(cancellationToken);

            // A chapter is replaced only when its name matches and its item count differs. Equal
            // counts count as no change, so the existing chapter and its subscribed items stay.
            // For example, a five-item cleaning chapter on a device without a dPump is swapped for
            // the four-item module-based chapter.
            for (int i = 0; i < InactiveChapters.Count; i++)
            {
                if (InactiveChapters[i].Name != chapter.Name || InactiveChapters[i].Items.Count == chapter.Items.Count)
                {
                    continue;
                }
                // Detaching the handler first stops the discarded items from raising TestCompleted
                // into this workflow.
                foreach (IWorkflowItem item in InactiveChapters[i].Items)
                {
                    item.Completed -= TestCompleted;
                }
                InactiveChapters.RemoveAt(i);

                // Inserting at the same index keeps the chapter order. The new items are then
                // subscribed so their completion reaches TestCompleted.
                InactiveChapters.Insert(i, chapter);
                foreach (IWorkflowItem item in chapter.Items)
                {
                    item.Completed += TestCompleted;
                }
            }
        }
    }
}
