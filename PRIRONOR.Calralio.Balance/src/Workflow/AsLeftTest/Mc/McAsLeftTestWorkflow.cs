/*
 * Drives the Mc as-left test as a state machine over a growing list of chapters. InitializeAsync
 * starts with a first test chapter, or with an adjustment chapter if the balance reports a missing
 * adjustment. TestCompletedAdditionalTasks reads the results of the last chapter and adds an
 * adjustment chapter after failures. It also moves between the testing, repair and adjustment
 * states and sets CanFinish. CanStartItem first gives the certificate item priority, then allows
 * items by state and by whether they sit in the last chapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.AsLeftTest.Mc
{
    public class McAsLeftTestWorkflow : AsLeftTestBaseWorkflow, IMcAsLeftTestWorkflow
    {
        public override string Name => PRIRONOR.Calralio.Balance.Properties.Text.AsLeftTestMCWorkflowTitle;


        #region Constructors

        public McAsLeftTestWorkflow(IBalance balance, IBuiltInWeights builtInWeights, IMcTestChapterFactory testChapterFactory, ICore core) : base(balance, builtInWeights , testChapterFactory, core)
        {
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Called when this instance of the workflow is initialized.
        /// </summary>
        /// <returns>An awaitable task.</returns>
        public override async Task InitializeAsync()
        {
            // The query passes CancellationToken.None, so it cannot be cancelled from here; its
            // result decides the starting chapter and state.
            IAdjustmentInfo adjustmentInfo = await Balance.GetAdjustmentInfo(System.Threading.CancellationToken.None);
            if (!HasMissingAdjustment(adjustmentInfo))
            {
                CreateTestChapters(TestChapterType.FirstTest);
                State = AsLeftTestState.InitialTesting;
            }
            else
            {
                // Adjustment items get the Adjustment_Completed handler, while test items created
                // in CreateTestChapters get Test_Completed.
                var adjustmentChapter = TestChapterFactory.CreateAdjustmentChapter(adjustmentInfo);
                foreach (var item in adjustmentChapter.Items)
                    item.Completed += Adjustment_Completed;

                Chapters.Add(adjustmentChapter);
                State = AsLeftTestState.Adjusting;
            }
        }
        
        protected override Chapter ChapterForTestSet(IReadOnlyList<IWorkflowItem> testSet)
        {
           
            // The default is an empty chapter named Adjustments. The caller treats an empty
            // chapter as no adjustment possible, as when only the certificate item failed.
            var newTestChapter = new Chapter {Name = Text.Adjustments};
            if (testSet.Any(i=> i.GetType() != typeof(CertificateWorkflowItem) && i.Result == ExecutorResult.Bad))
            {
                newTestChapter = TestChapterFactory.CreateAdjustmentChapter(testSet);
                foreach (var i in newTestChapter.Items)
                    i.Completed += Adjustment_Completed;
            }

            return newTestChapter;
        }
        
        protected override void TestCompletedAdditionalTasks()
        {
            switch (State)
            {
                case AsLeftTestState.RepairOption:
                case AsLeftTestState.InitialTesting:
                case AsLeftTestState.Retesting:
                    // On a Bad result in the last chapter, a retest lets the workflow finish with
                    // the failure. Otherwise an adjustment chapter is offered if one can be built.
                    if (Chapters.Last().Items.Any(test => test.Result == ExecutorResult.Bad))
                    {
                        if (State == AsLeftTestState.Retesting)
                        {
                            CanFinish = true;
                        }
                        else
                        {
                            var testSet = ChapterForTestSet(Chapters.Last().Items);
                            if (testSet.Items.Count > 0)
                            {
                                Chapters.Add(testSet);
                                State = AsLeftTestState.AdjustmentOption;
                            }
                            else
                            {
                                // With no adjustment chapter, only repair is left. Finishing is
                                // allowed once any non-certificate mandatory item of the first
                                // chapter is Good or Bad.
                                State = AsLeftTestState.RepairOption;
                                if (Chapters.First().MandatoryItems.Any(test => test.GetType() != typeof(CertificateWorkflowItem) && (test.Result == ExecutorResult.Good || test.Result == ExecutorResult.Bad)))
                                    CanFinish = true;
                            }
                        }
                    }
                    else
                    {
                        // A passing run ends RepairOption: the state returns to InitialTesting
                        // with one chapter, otherwise to Retesting, e.g. Retesting with three
                        // chapters.
                        if (State == AsLeftTestState.RepairOption)
                            State = Chapters.Count == 1 ? AsLeftTestState.InitialTesting : AsLeftTestState.Retesting;
                        if (Chapters.Last().Items.Any(test => test.GetType() != typeof(CertificateWorkflowItem) && test.IsMandatory && test.Result == ExecutorResult.Good))
                            CanFinish = true;
                    }
                    break;
                case AsLeftTestState.AdjustmentOption:
                    // Here the last chapter holds adjustments and the one before it holds tests.
                    // Once none of those tests is Bad, the adjustment chapter is dropped and
                    // testing resumes.
                    if (Chapters[Chapters.Count - 2].Items.All(test => test.Result != ExecutorResult.Bad))
                    {
                        Chapters.RemoveAt(Chapters.Count - 1);
                        State = Chapters.Count > 1 ? AsLeftTestState.Retesting : AsLeftTestState.InitialTesting;
                        // After the removal the last chapter is the test chapter again, so a Good
                        // result for it allows finishing.
                        if (Chapters.Last().Result == ExecutorResult.Good)
                        {
                            CanFinish = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Determines whether a certain <paramref name="item"/> can be started or not.
        /// </summary>
        /// <param name="item">The <see cref="WorkflowItem"/> to check.</param>
        /// <returns>
        /// true iff the item can be started. 
        /// </returns>
        /// <exception cref="System.InvalidOperationException">Throws if the item belongs to none of the chapters.</exception>
        public override bool CanStartItem(IWorkflowItem item)
        {
            if (!Chapters.Any(chapter => chapter.Items.Contains(item)))
                throw new InvalidOperationException();
            // While a certificate item exists and its certificate is not yet performed (null or
            // false), only that item may start.
            if (CertificateWorkflowItem != null && (CertificateWorkflowItem.CertificatePerformed == null || CertificateWorkflowItem.CertificatePerformed == false))
            {
                return item == CertificateWorkflowItem;
            }
            var chapter = item.Chapter;
            // Only InitialTesting and AdjustmentOption let an item outside the last chapter start,
            // and AdjustmentOption allows it only for Bad items.
            var isInLastChapter = chapter == Chapters.Last();
            switch (State)
            {
                case AsLeftTestState.InitialTesting:
                    return true;
                case AsLeftTestState.Retesting:
                    // When retesting, a last chapter with no Bad results is open to any item; once
                    // one is Bad, only the Bad items there may run again.
                    if (isInLastChapter && chapter.Items.All(x => x.Result!=ExecutorResult.Bad))
                    {
                        return true;
                    }
                    return isInLastChapter && item.Result == ExecutorResult.Bad;
                case AsLeftTestState.RepairOption:
                    return isInLastChapter && item.Result == ExecutorResult.Bad;
                case AsLeftTestState.AdjustmentOption:
                    {
                        if (!isInLastChapter)
                            return item.Result == ExecutorResult.Bad;
                        return IsNextRequiredItemInList(item, chapter.Items);
                    }
                case AsLeftTestState.Adjusting:
                    {
                        if (!isInLastChapter)
                        {
                            return false;
                        }
                        return IsNextRequiredItemInList(item, chapter.Items);
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion

        #region Private Methods

        private void CreateTestChapters(TestChapterType type)
        {
            var chapter = TestChapterFactory.CreateTestChapter(type);

            foreach (var item in chapter.Items)
                item.Completed += Test_Completed;

            // After-adjustment chapters get their own title. A first test chapter takes the
            // workflow Name, which McAsLeftTestExecutable matches when choosing next items.
            chapter.Name = type == TestChapterType.AfterAdjustment ? Text.AsLeftTestsAfterAdjustments : Name;
            Chapters.Add(chapter);

            // This is taken from the first item of the first chapter on every call, not from the
            // new chapter. The as cast leaves it null when that item is not a certificate.
            CertificateWorkflowItem = Chapters.First().Items.First() as CertificateWorkflowItem;
        }

        protected override void AddNewTestSet()
        {
            // Every new test set is an after-adjustment chapter, so it gets the
            // AsLeftTestsAfterAdjustments title.
            CreateTestChapters(TestChapterType.AfterAdjustment);
        }
        #endregion

    }
}
