/*
 * Abstract state machine for as-left testing that keeps an ordered list of chapters (test sets and
 * adjustment sets). It moves State between InitialTesting, RepairOption, AdjustmentOption,
 * Adjusting and Retesting as items complete. Test_Completed and Adjustment_Completed handle item
 * Completed events: they update State, CanFinish and the chapter list, then raise Completed.
 * CanStartItem uses State and the position of an item's chapter to decide what the user may run
 * next. Only the last two chapters are startable, and an unperformed certificate item blocks every
 * other item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest
{
    public abstract class AsLeftTestBaseWorkflow :
        ObservableObject,
        IAsLeftTestBaseWorkflow
    {
        /// <summary>
        /// When set, this certificate item must be performed before any other item can start, and
        /// its CertificatePerformed lets Test_Completed allow finishing.
        /// </summary>
        protected CertificateWorkflowItem CertificateWorkflowItem;
        readonly ICore _core;
        /// <summary>
        /// Holds the enum default until first set; only the State setter changes it, raising
        /// PropertyChanged on each real change.
        /// </summary>
        AsLeftTestState _state;
        readonly IBalance _balance;
        readonly IBuiltInWeights _builtInWeights;
        readonly ITestChapterBaseFactory _testChapterFactory;
        bool _canFinish;

        public abstract Task InitializeAsync();

        /// <summary>
        /// Returns the chapter of follow-up items for a failed test set.
        /// TestCompletedAdditionalTasks treats an empty chapter as no adjustment being available
        /// and switches to RepairOption.
        /// </summary>
        protected abstract Chapter ChapterForTestSet(IReadOnlyList<IWorkflowItem> testSet);

        public event EventHandler Completed;

        public virtual string Name => Text.AsLeftTestWorkflowTitle;

        public AsLeftTestBaseWorkflow(IBalance balance, IBuiltInWeights builtInWeights,
            ITestChapterBaseFactory testChapterFactory, ICore core)
        {
            _balance = balance;
            _builtInWeights = builtInWeights;
            _testChapterFactory = testChapterFactory;
            _core = core;
            Chapters = new ObservableCollection<Chapter>();
        }

        public AsLeftTestState State
        {
            get => _state;
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        protected IBalance Balance => _balance;

        protected IBuiltInWeights BuiltInWeights => _builtInWeights;

        protected ITestChapterBaseFactory TestChapterFactory => _testChapterFactory;

        public ObservableCollection<Chapter> Chapters { get; }

        public bool CanFinish
        {
            get => _canFinish;
            set
            {
                if (value != _canFinish)
                {
                    _canFinish = value;
                    RaisePropertyChanged(nameof(CanFinish));
                }
            }
        }

        public virtual bool CanStartItem(IWorkflowItem item)
        {
            // An item from none of the chapters throws rather than returning false.
            if (!Chapters.Any(chapter => chapter.Items.Contains(item)))
                throw new InvalidOperationException();

            if (CertificateWorkflowItem != null &&
                CertificateWorkflowItem.CertificatePerformed != true)
                return item == CertificateWorkflowItem;

            Chapter c = item.Chapter;
            bool isLatestChapter = (c == Chapters.Last());
            // Only items in the last or second-to-last chapter may start. With chapters A, B, C,
            // items of A are refused, while items of B and C go on to the State check.
            if (!isLatestChapter && Chapters.Count > 1 && c != Chapters[Chapters.Count - 2])
            {
                return false;
            }

            switch (State)
            {
                case AsLeftTestState.InitialTesting:
                    return true;

                case AsLeftTestState.RepairOption:
                    // In RepairOption only failed items of the latest test set may be rerun.
                    return isLatestChapter &&
                           item.Result == ExecutorResult.Failed;

                case AsLeftTestState.AdjustmentOption:
                    // In AdjustmentOption the second-to-last chapter is the failed test set, so
                    // its failed tests may be repeated, while items in the latest chapter run
                    // strictly in order.
                    if (!isLatestChapter)
                        return item.Result == ExecutorResult.Failed;
                    return IsNextRequiredItemInList(item, c.Items);

                case AsLeftTestState.Adjusting:
                case AsLeftTestState.Retesting:
                    return isLatestChapter && IsNextRequiredItemInList(item, c.Items);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns true when item is the first not-yet-passed item after a passed one. It finds
        /// item's index, then requires the previous item to have Passed and item itself not to have
        /// Passed. With results [Passed, Failed, NotStarted], index 1 is allowed and index 2 is
        /// not, because index 1 did not pass. The first item is allowed whenever it has not passed,
        /// and an item not in the list throws.
        /// </summary>
        protected static bool IsNextRequiredItemInList(IWorkflowItem item, IReadOnlyList<IWorkflowItem> items)
        {
            int itemIndex = -1;
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i] == item)
                {
                    itemIndex = i;
                    break;
                }
            }

            if (itemIndex >= 1)
            {
                return items[itemIndex - 1].Result == ExecutorResult.Passed && item.Result != ExecutorResult.Passed;
            }
            else if (itemIndex == 0)
            {
                return item.Result != ExecutorResult.Passed;
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        protected void Test_Completed(object sender, EventArgs e)
        {
            // CanFinish is cleared first and set again below only if the certificate is performed
            // or the state logic allows it.
            CanFinish = false;

            // TES-7276 - This method is added as a workaround for the QPR TES-7276
            // It accounts for the issue found in LC2.2, where the Adjustment Certificate is
            // not being set to failed in the arrow buttons even if an As Left test fails.
            if (CertificateWorkflowItem != null)
            {
                // Walks the first chapter from its last item down to index 1. IsFinal becomes true
                // at the first item whose result is not NotStarted, Canceled or Terminated; if
                // there is none, the last step leaves it false. With one item or fewer the loop
                // does not run and IsFinal keeps its value.
                for (int i = Chapters.First().Items.Count - 1; i > 0; i--)
                {
                    if (Chapters.First().Items[i].Result != ExecutorResult.NotStarted &&
                        Chapters.First().Items[i].Result != ExecutorResult.Canceled &&
                        Chapters.First().Items[i].Result != ExecutorResult.Terminated)
                    {
                        CertificateWorkflowItem.IsFinal = true;
                        break;
                    }

                    CertificateWorkflowItem.IsFinal = false;
                }
            }
            if (CertificateWorkflowItem != null &&
                CertificateWorkflowItem.CertificatePerformed == true)
            {
                CanFinish = true;
            }
            TestCompletedAdditionalTasks();
            RaisePropertyChanged(nameof(HasUnsavedData));
            // Completed is raised last, after State, CanFinish and the chapter list are updated,
            // so listeners read the new values.
            RaiseCompleted();
        }

        protected void Adjustment_Completed(object sender, EventArgs e)
        {
            CanFinish = false;
            // The first completed adjustment switches to Adjusting and closes the failed test set
            // that sits just before the adjustment chapter.
            if (State != AsLeftTestState.Adjusting)
            {
                if (Chapters.Count > 1)
                {
                    Chapters[Chapters.Count - 2].IsOpen = false;
                }
                State = AsLeftTestState.Adjusting;
            }

            // When every item of the last chapter has passed, a fresh test set is appended and
            // State becomes Retesting, so Chapters then ends with the new test set.
            if (Chapters.Last().Items.All(adjustment => adjustment.Result == ExecutorResult.Passed))
            {
                // close adjustments
                Chapters.Last().IsOpen = false;
                AddNewTestSet();
                State = AsLeftTestState.Retesting;
            }
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

        protected virtual void AddNewTestSet()
        {
            // Each new item is wired to Test_Completed, so its results feed back into
            // TestCompletedAdditionalTasks.
            Chapter newTest = TestChapterFactory.CreateTestChapter(TestChapterType.AsLeftSet);
            newTest.Name = Text.TestsAfterAdjustments;

            foreach (IWorkflowItem item in newTest.Items)
            {
                item.Completed += Test_Completed;
            }

            Chapters.Add(newTest);
        }

        void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// True if any item in any chapter has unsaved data, and false when there are no chapters.
        /// </summary>
        public bool HasUnsavedData => Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));
        
        protected virtual void TestCompletedAdditionalTasks()
        {
            switch (State)
            {
                case AsLeftTestState.InitialTesting:
                case AsLeftTestState.RepairOption:
                case AsLeftTestState.Retesting:
                    // A failure in the latest test set during initial testing or repair builds a
                    // follow-up chapter through ChapterForTestSet. If that chapter has items, it
                    // is appended and State becomes AdjustmentOption; if it is empty, State
                    // becomes RepairOption and finishing is allowed. A failure while Retesting
                    // changes nothing here.
                    if (Chapters.Last().Items.Any(test => test.Result == ExecutorResult.Failed))
                    {
                        if (State != AsLeftTestState.Retesting)
                        {
                            var newChapter = ChapterForTestSet(Chapters.Last().Items);
                            if (newChapter.Items.Count > 0)
                            {
                                Chapters.Add(newChapter);
                                State = AsLeftTestState.AdjustmentOption;
                            }
                            else
                            {
                                State = AsLeftTestState.RepairOption;
                                CanFinish = true;
                            }
                        }
                    }
                    else
                    {
                        // With no failures, leaving RepairOption returns to InitialTesting if only
                        // one chapter exists, or else to Retesting.
                        if (State == AsLeftTestState.RepairOption)
                        {
                            State = Chapters.Count == 1
                                        ? AsLeftTestState.InitialTesting
                                        : AsLeftTestState.Retesting;
                        }
                        // Finishing is allowed once every mandatory test of the latest chapter has
                        // passed; optional tests may have any result.
                        if (Chapters.Last().Items.All(test => !test.IsMandatory || test.Result == ExecutorResult.Passed))
                        {
                            CanFinish = true;
                        }
                    }
                    break;
                case AsLeftTestState.AdjustmentOption:
                    // In AdjustmentOption the tests sit in the second-to-last chapter. Once a
                    // repeat leaves none of them Failed, the unused follow-up chapter is dropped,
                    // so chapters [Tests, Adjustments] become [Tests] and State returns to
                    // InitialTesting.
                    if (Chapters[Chapters.Count - 2].Items.All(test => test.Result != ExecutorResult.Failed))
                    {
                        //all previous test didn't fail
                        Chapters.RemoveAt(Chapters.Count - 1);
                        State = Chapters.Count > 1
                                    ? AsLeftTestState.Retesting
                                    : AsLeftTestState.InitialTesting;
                        if (Chapters.Last().Items.All(test => !test.IsMandatory || test.Result == ExecutorResult.Passed))
                        {
                            CanFinish = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        ///     Determines if there are any missing Adjustments in the <see cref="IAdjustmentInfo" /> and returns true if there is.
        /// </summary>
        /// <param name="adjustmentInfo">
        ///     <see cref="IAdjustmentInfo" />
        /// </param>
        protected bool HasMissingAdjustment(IAdjustmentInfo adjustmentInfo)
        {
            // The exclusion list is fetched on every call. A not-adjusted user calibration counts
            // as missing only when the external user sensitivity adjustment title is absent from
            // that list, while the other three adjustments count whenever they are NotAdjusted.
            var deviceInfoExclusions = _core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();

            return adjustmentInfo.ProductionLinearization == AdjustmentState.NotAdjusted ||
                   adjustmentInfo.StandardCalibration == AdjustmentState.NotAdjusted ||
                   adjustmentInfo.ProductionCalibration == AdjustmentState.NotAdjusted ||
                   (adjustmentInfo.UserCalibration == AdjustmentState.NotAdjusted &&
                    !deviceInfoExclusions.Contains(Text.ExternalUserSensitivityAdjustmentTitle));
        }
    }
}
