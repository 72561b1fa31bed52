/*
 * Drives the as-left test as a state machine over a growing list of chapters. InitializeAsync
 * reads the balance's adjustment info and starts with a linearity test chapter or, when an
 * adjustment is urgent, with an adjustments chapter. Each item's Completed event feeds
 * Test_Completed or Adjustment_Completed. These handlers move State, append or remove chapters,
 * recompute CanFinish and then raise the workflow's own Completed event. CanStartItem reads State
 * and chapter positions, so only the last chapter, and sometimes the one before it, is active.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.DropLet.Workflow
{
    public class AsLeftTestWorkflow : ObservableObject, IAsLeftTestWorkflow
    {
        private AsLeftTestState _state;

        private readonly IBalance _balance;
        private readonly IActivityFactory _activityFactory;
        private readonly ITestChapterFactory _testChapterFactory;
        private bool _canFinish;

        public event EventHandler Completed;

        public string Name => Text.AsLeftTestWorkflowTitle;

        public AsLeftTestWorkflow(IBalance balance, IActivityFactory activityFactory, ITestChapterFactory testChapterFactory)
        {
            _balance = balance;
            _activityFactory = activityFactory;
            _testChapterFactory = testChapterFactory;

            Chapters = new ObservableCollection<Chapter>();
        }

        /// <summary>
        /// Seeds Chapters once the adjustment info arrives; the read cannot be cancelled because it
        /// is given CancellationToken.None.
        /// </summary>
        public async Task InitializeAsync()
        {
            var adjustmentInfo = await _balance.GetAdjustmentInfo(CancellationToken.None);
            if (!HasMissingAdjustment(adjustmentInfo))
            {
                var testChapter = _testChapterFactory.CreateTestChapter(TestChapterType.LinearityTest);

                foreach (var item in testChapter.Items)
                {
                    // Test items report to Test_Completed, which decides whether adjustments
                    // follow a failure.
                    item.Completed += Test_Completed;
                }

                testChapter.Name = Name;
                Chapters.Add(testChapter);
                State = AsLeftTestState.TestInitialized;
            }
            else
            {
                var adjustmentChapter = new Chapter { Name = Text.Adjustments };
                // Adds the service sensitivity item when production calibration is urgent. Once
                // anything is in the chapter, the next check adds the user sensitivity item too,
                // so production urgency yields both items, in this order.
                if (adjustmentChapter.Items.Any() || adjustmentInfo.ProductionCalibration == AdjustmentState.Urgent)
                {
                    adjustmentChapter.AddItem(
                        new ActivityWorkflowItem(_activityFactory,
                            typeof(Adjustment.Sensitivity.ExternalServiceSensitivity.ExternalServiceSensitivityDropletAdjustmentActivity),
                            adjustmentChapter, null) { IsMandatory = true });
                }

                if (adjustmentChapter.Items.Any() || adjustmentInfo.UserCalibration == AdjustmentState.Urgent)
                {
                    adjustmentChapter.AddItem(
                        new ActivityWorkflowItem(_activityFactory,
                            typeof(Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivity),
                            adjustmentChapter, null) { IsMandatory = true });
                }

                // Adjustment items report to Adjustment_Completed, which appends a fresh test set
                // once all of them succeed.
                foreach (var item in adjustmentChapter.Items)
                {
                    item.Completed += Adjustment_Completed;
                }

                Chapters.Add(adjustmentChapter);
                State = AsLeftTestState.AdjustmentsChecking;
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged only on a real change; the completion handlers use it
        /// to step between test and adjustment phases.
        /// </summary>
        public AsLeftTestState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ObservableCollection<Chapter> Chapters { get; }

        public bool CanFinish
        {
            get
            {
                return _canFinish;
            }
            set
            {
                if (value != _canFinish)
                {
                    _canFinish = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException for an item in no chapter. Otherwise only items in the
        /// last chapter or the one before it qualify, and State narrows that further.
        /// </summary>
        public bool CanStartItem(IWorkflowItem item)
        {
            if (!Chapters.Any(chapter => chapter.Items.Contains(item)))
            {
                throw new InvalidOperationException();
            }

            var chapter = item.Chapter;
            var isLast = chapter == Chapters.Last();

            // With three chapters, an item in the first returns false here; items in the second or
            // third go on to the State check.
            if (!isLast && Chapters.Count > 1 && chapter != Chapters[Chapters.Count - 2])
            {
                return false;
            }

            switch (State)
            {
                case AsLeftTestState.TestInitialized:
                    return true;
                case AsLeftTestState.TestChecking:
                    // A five-item chapter skips its first item, so only Items[1] may start, else
                    // Items[0]; ChapterForTestSet uses the same offset.
                    var offset = chapter.Items.Count == 5 ? 1 : 0;
                    return isLast && item == chapter.Items[offset];
                case AsLeftTestState.AdjustmentsInitialized:
                    // The test chapter before the adjustment chapter lets only its failed items be
                    // rerun; the adjustment chapter runs in order.
                    if (!isLast)
                    {
                        return item.Result == ExecutorResult.Failed;
                    }

                    return IsNextRequiredItemInList(item, chapter.Items);
                case AsLeftTestState.AdjustmentsChecking:
                case AsLeftTestState.TestShowingMadeAdjustments:
                    if (!isLast)
                    {
                        return false;
                    }

                    return IsNextRequiredItemInList(item, chapter.Items);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Finds the item by reference. Example: results [Successful, Failed, none] make index 1
        /// startable but not index 2, whose predecessor has not succeeded; index 0 is startable
        /// until it succeeds.
        /// </summary>
        private static bool IsNextRequiredItemInList(IWorkflowItem item, IReadOnlyList<IWorkflowItem> items)
        {
            var index = -1;
            for (var i = 0; i < items.Count; i++)
            {
                if (items[i] == item)
                {
                    index = i;
                    break;
                }
            }

            if (index >= 1)
            {
                return items[index - 1].Result == ExecutorResult.Successful && item.Result != ExecutorResult.Successful;
            }

            if (index == 0)
            {
                return item.Result != ExecutorResult.Successful;
            }

            throw new ArgumentOutOfRangeException();
        }

        private void Test_Completed(object sender, EventArgs e)
        {
            // Clearing CanFinish first means finishing is possible only where a branch below sets
            // it again.
            CanFinish = false;
            switch (State)
            {
                case AsLeftTestState.TestInitialized:
                case AsLeftTestState.TestChecking:
                case AsLeftTestState.TestShowingMadeAdjustments:
                    // A failure asks ChapterForTestSet for adjustments. If none come back, the
                    // state becomes TestChecking, which lets only the key item rerun, and
                    // finishing is allowed.
                    if (Chapters.Last().Items.Any(test => test.Result == ExecutorResult.Failed))
                    {
                        var newAdjustmentChapter = ChapterForTestSet(Chapters.Last().Items);
                        if (newAdjustmentChapter.Items.Count > 0)
                        {
                            Chapters.Add(newAdjustmentChapter);
                            State = AsLeftTestState.AdjustmentsInitialized;
                        }
                        else
                        {
                            State = AsLeftTestState.TestChecking;
                            CanFinish = true;
                        }
                    }
                    else
                    {
                        // When a rerun in TestChecking passes, the state returns to
                        // TestInitialized if only the linearity chapter exists, else to
                        // TestShowingMadeAdjustments.
                        if (State == AsLeftTestState.TestChecking)
                        {
                            State = Chapters.Count == 1 ? AsLeftTestState.TestInitialized : AsLeftTestState.TestShowingMadeAdjustments;
                        }

                        // Finishing needs every mandatory item in the last chapter to have
                        // succeeded; optional items may have any result.
                        if (Chapters.Last().Items.All(test => !test.IsMandatory || test.Result == ExecutorResult.Successful))
                        {
                            CanFinish = true;
                        }
                    }

                    break;
                case AsLeftTestState.AdjustmentsInitialized:
                    // A failed test was rerun while adjustments were pending. Once no test before
                    // the adjustment chapter is failed, that chapter is dropped and the state is
                    // set from the chapter count.
                    if (Chapters[Chapters.Count - 2].Items.All(test => test.Result != ExecutorResult.Failed))
                    {
                        Chapters.RemoveAt(Chapters.Count - 1);
                        State = Chapters.Count > 1 ? AsLeftTestState.TestShowingMadeAdjustments : AsLeftTestState.TestInitialized;

                        if (Chapters.Last().Items.All(test => !test.IsMandatory || test.Result == ExecutorResult.Successful))
                        {
                            CanFinish = true;
                        }
                    }

                    break;
            }

            // Listeners re-read HasUnsavedData, then the workflow's Completed event fires.
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

        private void Adjustment_Completed(object sender, EventArgs e)
        {
            CanFinish = false;
            // The first adjustment finished after a test failure closes the chapter before it and
            // enters AdjustmentsChecking, which locks all but the last chapter.
            if (State != AsLeftTestState.AdjustmentsChecking)
            {
                if (Chapters.Count > 1)
                {
                    Chapters[Chapters.Count - 2].IsOpen = false;
                }

                State = AsLeftTestState.AdjustmentsChecking;
            }

            // When every adjustment has succeeded, the chapter is closed and a retest set is
            // appended, so later test results are handled under TestShowingMadeAdjustments.
            if (Chapters.Last().Items.All(adjustment => adjustment.Result == ExecutorResult.Successful))
            {
                Chapters.Last().IsOpen = false;
                AddNewTestSet();
                State = AsLeftTestState.TestShowingMadeAdjustments;
            }

            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

        private void AddNewTestSet()
        {
            var testChapter = _testChapterFactory.CreateTestChapter(TestChapterType.Adjustment);
            testChapter.Name = Text.TestsAfterAdjustments;

            foreach (var item in testChapter.Items)
            {
                item.Completed += Test_Completed;
            }

            Chapters.Add(testChapter);
        }

        /// <summary>
        /// Example with five items: offset is 1. If Items[1] failed, the chapter stays empty and
        /// the caller falls back to TestChecking. If only Items[2] failed, both sensitivity
        /// adjustments are added; failures further on also yield an empty chapter.
        /// </summary>
        private Chapter ChapterForTestSet(IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter { Name = Text.Adjustments };
            var offset = testSet.Count == 5 ? 1 : 0;
            if (testSet[offset].Result == ExecutorResult.Failed)
            {
                return chapter;
            }

            if (testSet[offset + 1].Result == ExecutorResult.Failed)
            {
                chapter.AddItem(
                    new ActivityWorkflowItem(_activityFactory,
                        typeof(Adjustment.Sensitivity.ExternalServiceSensitivity.ExternalServiceSensitivityDropletAdjustmentActivity),
                        chapter, null) { IsMandatory = true });
                chapter.AddItem(
                    new ActivityWorkflowItem(_activityFactory,
                        typeof(Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivity),
                        chapter, null) { IsMandatory = true });
            }

            foreach (var item in chapter.Items)
            {
                item.Completed += Adjustment_Completed;
            }

            return chapter;
        }

        /// <summary>
        /// Any one of the four states being Urgent sends InitializeAsync down the adjustments path.
        /// </summary>
        private bool HasMissingAdjustment(IAdjustmentInfo adjustmentInfo)
        {
            return adjustmentInfo.ProductionLinearization == AdjustmentState.Urgent ||
                   adjustmentInfo.StandardCalibration == AdjustmentState.Urgent ||
                   adjustmentInfo.ProductionCalibration == AdjustmentState.Urgent ||
                   adjustmentInfo.UserCalibration == AdjustmentState.Urgent;
        }

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => item.Result == ExecutorResult.Successful || item.Result == ExecutorResult.Failed));
    }
}
