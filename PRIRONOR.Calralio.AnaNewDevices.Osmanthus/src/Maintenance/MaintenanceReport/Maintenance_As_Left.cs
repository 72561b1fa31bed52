/*
 * Drives the as-left stage of a maintenance report as a state machine over an ordered list of
 * chapters: the initial as-left tests, then a continue-or-suspend chapter, then an adjustment
 * chapter built from failed tests, then a retest chapter after adjusting. The continue-or-suspend
 * chapter waits in InactiveChapters and is moved into Chapters only while every mandatory initial
 * test has a Done or Failed result. Completion handlers on the items advance State, close earlier
 * chapters and set CanFinish, and CanStartItem uses State and chapter position to decide which
 * items may run. Results restored from an earlier session go through the second InitializeAsync
 * overload instead of the first.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.Baseline;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.BaselineAsLeft;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.TestChapterFactory;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public class OsmanthusMaintenanceAsLeftTestWorkflow : OsmanthusMaintenanceBaseWorkflow, IOsmanthusMaintenanceAsLeftTestWorkflow
    {
        private AsLeftTestState _state;
        /// <summary>
        /// Set only when starting from imported results; CanStartItem then refuses every item while
        /// State is InitialTesting.
        /// </summary>
        private bool _areInitialTestingResultsImported;
        /// <summary>
        /// First item of the continue-or-suspend chapter; its Chapter property is what gets moved
        /// between Chapters and InactiveChapters.
        /// </summary>
        private IWorkflowItem _continueOrSuspendWorkflow;
        private Chapter _initialTests;

        /// <summary>
        /// Raised with the continue-or-suspend item's result once that item is Done or its chapter
        /// has Failed.
        /// </summary>
        public event System.EventHandler<ContinueOrSuspendCompletedEventArgs> ContinueOrSuspendCompleted;
        public AsLeftTestState State
        {
            get { return _state; }
            set
            {
                // Change notification fires only on an actual change, so assigning the current
                // state raises nothing.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }
        /// <summary>
        /// Holds chapters that exist but are not in the active sequence; the continue-or-suspend
        /// chapter waits here until the initial tests are all finished.
        /// </summary>
        public ObservableCollection<Chapter> InactiveChapters { get; } = new ObservableCollection<Chapter>();

        public OsmanthusMaintenanceAsLeftTestWorkflow(IOsmanthusMaintenanceTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
        }
        protected override Chapter CreateChapter()
        {
            _initialTests = TestChapterFactory.CreateTestChapterAsLeft();
            return _initialTests;
        }

        protected override Chapter CreateChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return TestChapterFactory.CreateTestChapterAsLeft(finishedResults);
        }

        public override Task InitializeAsync()
        {
            // The base task is not awaited, so the setup below runs as soon as the base call
            // returns.
            base.InitializeAsync();
            var continueOrSuspendChapter = TestChapterFactory.CreateContinueOrSuspendChapter(false);
            _continueOrSuspendWorkflow = continueOrSuspendChapter.Items.First();
            _continueOrSuspendWorkflow.Completed += ContinueOrSuspendWorkflow_Completed;
            // Kept out of Chapters until TestCompletedAdditionalTasks finds all mandatory tests
            // finished.
            InactiveChapters.Add(continueOrSuspendChapter);
            return Task.FromResult(0);
        }

        public Task InitializeAsync(Dictionary<object, ExecutorResult> finishedResults, bool isSuspended)
        {
            base.InitializeAsync(finishedResults);
            // Marks the initial tests as imported, which makes CanStartItem refuse them in
            // InitialTesting state.
            _areInitialTestingResultsImported = true;
            var continueOrSuspendChapter = TestChapterFactory.CreateContinueOrSuspendChapter(isSuspended);
            _continueOrSuspendWorkflow = continueOrSuspendChapter.Items.First();
            // A suspended session resumes straight at the option stage: the last restored chapter
            // and the continue-or-suspend chapter are both added closed, and ContinueWorkflow
            // builds the adjustment chapter from the first chapter's results. No Completed handler
            // is attached in this branch.
            if (isSuspended)
            {
                Chapters.Last().IsOpen = false;
                Chapters.Add(_continueOrSuspendWorkflow.Chapter);
                Chapters.Last().IsOpen = false;
                ContinueWorkflow();
            }
            else
            {
                _continueOrSuspendWorkflow.Completed += ContinueOrSuspendWorkflow_Completed;
                InactiveChapters.Add(continueOrSuspendChapter);
                // Calls the test-completion handler once, with null event args, so the imported
                // results are evaluated as if a test had just completed.
                Test_Completed(this, null);
            }
            return Task.FromResult(0);
        }

        protected override void TestCompletedAdditionalTasks()
        {
            // True when each mandatory item of the last chapter is a non-certificate item with a
            // Done or Failed result; an empty MandatoryItems list also yields true, while any
            // CertificateWorkflowItem among them yields false.
            var allMandatoryDone = Chapters.Last()
                .MandatoryItems
                .All(test =>
                        test.GetType() != typeof(CertificateWorkflowItem)
                        && test.IsMandatory
                        && (test.Result == ExecutorResult.Failed
                            || test.Result == ExecutorResult.Done));

            // Moves the continue-or-suspend chapter into Chapters when the tests become finished,
            // and back to the front of InactiveChapters, with State reset to InitialTesting, when
            // a result changes so they no longer are.
            if (!Chapters.Contains(_continueOrSuspendWorkflow.Chapter) & allMandatoryDone)
            {
                Chapters.Add(_continueOrSuspendWorkflow.Chapter);
                InactiveChapters.Remove(_continueOrSuspendWorkflow.Chapter);
                State = AsLeftTestState.ContinueOrSuspend;
            }
            else if (Chapters.Contains(_continueOrSuspendWorkflow.Chapter) && !allMandatoryDone)
            {
                InactiveChapters.Insert(0, _continueOrSuspendWorkflow.Chapter);
                Chapters.Remove(_continueOrSuspendWorkflow.Chapter);
                State = AsLeftTestState.InitialTesting;
            }
        }
        protected Chapter ChapterForTestSet(IReadOnlyList<IWorkflowItem> testSet)
        {
            // The default is an empty chapter, so callers can check Items.Count to see whether any
            // adjustment is offered; with no failed test the factory is not called.
            var _adjustmentChapter = new Chapter { Name = OsmanthusText.Adjustments };
            if (testSet.Any(i => i.Result == ExecutorResult.Failed))
            {
                _adjustmentChapter = TestChapterFactory.CreateAdjustmentChapter(testSet);
                foreach (var adjustment in _adjustmentChapter.Items)
                {
                    // Each adjustment item reports to Adjustment_Completed, which drives the
                    // Adjusting and Retesting states.
                    adjustment.Completed += Adjustment_Completed;
                }
            }
            return _adjustmentChapter;
        }

        /// <summary>
        /// Relies on the chapter order initial tests, continue-or-suspend, adjustments, retests, so
        /// index 2 is the adjustment chapter whenever more than two chapters exist; CanFinish is
        /// cleared first and only the retest check below can set it again.
        /// </summary>
        protected void Adjustment_Completed(object sender, System.EventArgs e)
        {
            CanFinish = false;
            // On the first adjustment result the two earlier chapters are closed and State becomes
            // Adjusting.
            if (State != AsLeftTestState.Adjusting && State != AsLeftTestState.Retesting)
            {
                if (Chapters.Count > 2)
                {
                    Chapters[0].IsOpen = false;
                    Chapters[1].IsOpen = false;
                }
                State = AsLeftTestState.Adjusting;
            }

            if (State == AsLeftTestState.Adjusting)
            {
                // While no adjustment has a real result yet (all NotDone or NotMandatory), every
                // adjustment is made mandatory; the cast requires the items to be
                // ActivityWorkflowItem instances.
                if (Chapters.Count > 2 && Chapters[2].Items.All(adjustment => adjustment.Result == ExecutorResult.NotDone || adjustment.Result == ExecutorResult.NotMandatory))
                {
                    foreach (ActivityWorkflowItem adjustment in Chapters[2].Items)
                    {
                        adjustment.IsMandatory = true;
                    }
                }
            }

            if (Chapters.Count > 2 && Chapters[2].Items.All(adjustment => adjustment.Result == ExecutorResult.Done))
            {
                Chapters[2].IsOpen = false;
            }

            if (State != AsLeftTestState.Retesting)
            {
                // In Adjusting the last chapter is the adjustment chapter, so a single Done
                // adjustment is enough to clear the mandatory and next flags on all adjustments,
                // append a retest chapter built from them and switch to Retesting; later
                // adjustments add no further retest chapter.
                if (Chapters.Last().Items.Any(adjustment => adjustment.Result == ExecutorResult.Done))
                {
                    foreach (ActivityWorkflowItem adjustment in Chapters.Last().Items)
                        adjustment.IsMandatory = adjustment.IsNext = false;

                    AddNewTestSet(Chapters.Last().Items);
                    State = AsLeftTestState.Retesting;
                }
            }
            // Finishing becomes possible only when every mandatory item in the last chapter, the
            // retest chapter, is Done or Failed.
            if (State == AsLeftTestState.Retesting)
            {
                if (Chapters.Last()
                .MandatoryItems
                .All(test =>
                        test.Result == ExecutorResult.Failed
                        || test.Result == ExecutorResult.Done))
                {
                    CanFinish = true;
                }
            }
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }
        protected virtual void AddNewTestSet(IReadOnlyList<IWorkflowItem> testSet)
        {
            // The factory derives the retest chapter from the adjustment items; each retest
            // reports to AfterAdjustmentTests_Completed, which recomputes CanFinish.
            var newTestSet = TestChapterFactory.CreateAfterAdjustmentTestChapterAsLeft(testSet);
            foreach (var test in newTestSet.Items)
            {
                test.Completed += AfterAdjustmentTests_Completed;
            }
            Chapters.Add(newTestSet);
        }
        /// <summary>
        /// An item may run only from the last chapter or, with more than one chapter, the one
        /// before it; with four chapters, an item in index 1 is refused because it is neither last
        /// nor index 2.
        /// </summary>
        public override bool CanStartItem(IWorkflowItem item)
        {
            Chapter chapter = item.Chapter;
            bool adjustmentChapterIsNext = Chapters.Count > 2 && chapter == Chapters[2];
            bool lastChapterIsNext = chapter == Chapters.Last();
            if (!lastChapterIsNext && Chapters.Count > 1 && chapter != Chapters[Chapters.Count - 2])
            {
                return false;
            }
            switch (State)
            {
                // Imported initial results cannot be rerun: nothing starts in this state after the
                // second InitializeAsync.
                case AsLeftTestState.InitialTesting:
                    return !_areInitialTestingResultsImported;
                case AsLeftTestState.ContinueOrSuspend:
                    return lastChapterIsNext;
                case AsLeftTestState.RepairOption:
                    // In the repair option only failed items of the last chapter may be rerun.
                    return lastChapterIsNext && item.Result == ExecutorResult.Failed;
                case AsLeftTestState.AdjustmentOption:
                    if (chapter != Chapters.Last())
                    {
                        return false;
                    }
                    return true;
                case AsLeftTestState.Adjusting:
                case AsLeftTestState.Retesting:
                    // During adjusting and retesting only the last chapter and the adjustment
                    // chapter are open, and an adjustment already Done cannot be repeated.
                    if (!lastChapterIsNext && !adjustmentChapterIsNext)
                    {
                        return false;
                    }
                    if (adjustmentChapterIsNext && item.Result == ExecutorResult.Done)
                    {
                        return false;
                    }
                    return true;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }

        }
        /// <summary>
        /// Offers adjustments when the first chapter's tests include a failure that the factory
        /// turns into adjustment items; otherwise State falls back to RepairOption. Either way
        /// finishing is allowed from here.
        /// </summary>
        public void ContinueWorkflow()
        {
            var chapter = ChapterForTestSet(Chapters.First().Items);
            if (chapter.Items.Count > 0)
            {
                Chapters.Add(chapter);
                State = AsLeftTestState.AdjustmentOption;
            }
            else
            {
                State = AsLeftTestState.RepairOption;
            }
            CanFinish = true;
            RaiseCompleted();
        }
        private void ContinueOrSuspendWorkflow_Completed(object sender, System.EventArgs e)
        {
            // Passes the item's own result, even when it is the chapter that has Failed.
            if (_continueOrSuspendWorkflow.Chapter.Result == ExecutorResult.Failed || _continueOrSuspendWorkflow.Result == ExecutorResult.Done)
            {
                RaiseContinueOrSuspendCompleted(_continueOrSuspendWorkflow.Result);
            }
        }

        private void RaiseContinueOrSuspendCompleted(ExecutorResult result)
        {
            var eventArgs = new ContinueOrSuspendCompletedEventArgs(result);
            ContinueOrSuspendCompleted?.Invoke(this, eventArgs);
        }
        private void AfterAdjustmentTests_Completed(object sender, System.EventArgs e)
        {
            // Same rule as in TestCompletedAdditionalTasks, applied to the retest chapter, so any
            // mandatory CertificateWorkflowItem keeps CanFinish false.
            CanFinish = Chapters.Last()
                .MandatoryItems
                .All(test =>
                        test.GetType() != typeof(CertificateWorkflowItem)
                        && test.IsMandatory
                        && (test.Result == ExecutorResult.Failed
                            || test.Result == ExecutorResult.Done));
            RaiseCompleted();
        }
    }
    /// <summary>
    /// Carries the continue-or-suspend item's result to ContinueOrSuspendCompleted subscribers.
    /// </summary>
    public class ContinueOrSuspendCompletedEventArgs : System.EventArgs
    {
        public ExecutorResult Result { get; }

        public ContinueOrSuspendCompletedEventArgs(ExecutorResult result)
        {
            Result = result;
        }
    }
}
