/*
 * Runs the repeat-adjustment part of maintenance as chapters of adjustments, functional tests
 * after adjustments and a special define-next-steps step, each built by its own factory. A fresh
 * run starts with one adjustments chapter and one next-steps chapter; a resumed run rebuilds a
 * group of chapters for each repeat number found at the end of the stored result keys. Every
 * created item reports completion to RepeatAdjustmentCompleted, which stores it in
 * _currentWorkflowItem; GetCompletedRepeatChapter waits for that field to be set, maps the item's
 * name and result to a RepeatChapterType, and clears the field so the next completion can be
 * awaited.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    /// <summary>
    ///     This class represents the workflow to  repeat adjustments
    /// </summary>
    public class RepeatAdjustmentsWorkflow : AquariusBaseWorkflow, IRepeatAdjustmentsWorkflow
    {

        #region fields

        private readonly IAdjustmentsTestChapterFactory _adjustmentsChapterFactory;
        private readonly IFunctionalTestsAfterAdjustmentsTestChapterFactory _testChapterFactory;
        private readonly ISpecialDefineNextStepsTestChapterFactory _nextStepsChapterFactory;
        /// <summary>
        /// Last completed item, or null while no completion is pending; written by
        /// RepeatAdjustmentCompleted and read then reset by GetCompletedRepeatChapter.
        /// </summary>
        private IWorkflowItem _currentWorkflowItem;

        #endregion

        #region constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="primaryChapterFactory">The factory to create primary workflow chapters</param>
        /// <param name="adjustmentsChapterFactory">The IAdjustmentsTestChapterFactory to construct test chapter</param>
        /// <param name="testChapterFactory">The IFunctionalTestsAfterAdjustmentsTestChapterFactory to construct test chapter</param>
        /// <param name="nextStepsChapterFactory">The ISpecialDefineNextStepsTestChapterFactory to construct test chapter</param>
        public RepeatAdjustmentsWorkflow(
            IAquariusBaseTestChapterFactory primaryChapterFactory,
            IAdjustmentsTestChapterFactory adjustmentsChapterFactory,
            IFunctionalTestsAfterAdjustmentsTestChapterFactory testChapterFactory,
            ISpecialDefineNextStepsTestChapterFactory nextStepsChapterFactory) : base(primaryChapterFactory)
        {
            _adjustmentsChapterFactory = adjustmentsChapterFactory;
            _testChapterFactory = testChapterFactory;
            _nextStepsChapterFactory = nextStepsChapterFactory;
        }

        #endregion

        #region public methods

        #endregion

        /// <summary>
        /// Both chapters are built as internal, so their items only feed RepeatAdjustmentCompleted
        /// and not TestCompleted; no functional-tests chapter is part of a fresh run.
        /// </summary>
        protected override List<Chapter> CreateChapters()
        {
            return new List<Chapter>
            {
                CreateAdjustmentsChapter(true),
                CreateSpecialDefineNextStepsChapter(true)
            };
        }

        /// <summary>
        ///     Creates repeat chapters with currently stored results
        /// </summary>
        /// <param name="finishedResults">Currently stored results</param>
        /// <returns>Created repeat chapters</returns>
        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            var chapterList = new List<Chapter>();
            // Highest repeat number in the keys; each counter from 1 up to it rebuilds its own
            // chapter group, and zero skips the loop.
            var numberOfRepeats = GetNumberOfRepeats(finishedResults);

            for (var counter = 1; counter <= numberOfRepeats; counter++)
            {
                // Collects this repeat's adjustment results under keys renamed to the first word
                // plus " Adj", e.g. "Piston RepeatAdj 1" becomes "Piston Adj".
                var finishedResultsPerRepeat = new Dictionary<object, ExecutorResult>();
                foreach (var key in finishedResults.Keys.Reverse())
                {
                    var keyString = key.ToString();
                    // Keys are matched on their ending, so "RepeatAdj 1" does not match
                    // "RepeatAdj 10".
                    if (keyString.EndsWith($"RepeatAdj {counter}"))
                    {
                        finishedResultsPerRepeat.Add(key.ToString().Split(' ').First() + " Adj", finishedResults[key]);
                        if (finishedResultsPerRepeat.Count == 1)
                        {
                            // Only when exactly one key ends in "RepeatAdj n" and none in
                            // "RepeatAfterAdj n" does the group end after the adjustments and
                            // next-steps chapters; the check runs on the first collected entry so
                            // the pair is added once.
                            if (finishedResults.Keys.Count(k => k.ToString().EndsWith($"RepeatAdj {counter}")) == 1 &&
                                finishedResults.Keys.Count(k => k.ToString().EndsWith($"RepeatAfterAdj {counter}")) == 0)
                            {
                                // only adjustment repeat was selected
                                chapterList.Add(_adjustmentsChapterFactory.CreateTestChapter(finishedResultsPerRepeat));
                                chapterList.Add(_nextStepsChapterFactory.CreateTestChapter(finishedResults));
                            }
                        }
                    }
                    else if (keyString.EndsWith($"RepeatAfterAdj {counter}"))
                    {
                        // The adjustments chapter receives whatever "RepeatAdj n" entries were
                        // collected before this key in the reversed walk, and the functional-tests
                        // chapter gets a single entry renamed to the first word plus " AfterAdj".
                        chapterList.Add(_adjustmentsChapterFactory.CreateTestChapter(finishedResultsPerRepeat));
                        // Add finishedResults to the chapter about to be repeated with check to search for
                        chapterList.Add(_testChapterFactory.CreateTestChapter(new Dictionary<object, ExecutorResult>
                            {{key.ToString().Split(' ').First() + " AfterAdj", finishedResults[key]}}));
                        // Next-steps chapters are built from the full result set, not from the
                        // per-repeat dictionary.
                        chapterList.Add(_nextStepsChapterFactory.CreateTestChapter(finishedResults));
                    }
                }
            }

            // When no key produced a chapter, for instance when no repeat number was found, the
            // workflow falls back to one adjustments and one next-steps chapter built from all
            // results.
            return chapterList.Count > 0
                ? chapterList
                : new List<Chapter>
                {
                    //Add adjustments chapter with values saved from previous iteration
                    _adjustmentsChapterFactory.CreateTestChapter(finishedResults),
                    // Add next steps chapter with currently stored results
                    _nextStepsChapterFactory.CreateTestChapter(finishedResults)
                };
        }

        protected override void AddNextChapter()
        {
            // Read once before the loop, so the number of base calls equals the chapters inactive
            // at entry even if the base calls change InactiveChapters.
            var repeatChaptersCount = InactiveChapters.Count;
            for (var i = 0; i < repeatChaptersCount; i++)
                base.AddNextChapter();
        }

        /// <summary>
        ///     Gets number of repeats from given results
        /// </summary>
        /// <param name="finishedResults">The results list</param>
        /// <returns>The number of repeats as int</returns>
        private int GetNumberOfRepeats(Dictionary<object, ExecutorResult> finishedResults)
        {
            var counter = 0;
            // Only keys containing "Repeat" count; the last whitespace-separated token is parsed,
            // and keys whose last token is not a number are skipped. Example: "Piston RepeatAdj 2"
            // and "DDrive RepeatAfterAdj 3" give 3; no matching key gives 0.
            foreach (var key in finishedResults.Keys.Where(key => key.ToString().Contains("Repeat")))
            {
                int count;
                if (int.TryParse(key.ToString().Split().Last(), out count) && count > counter)
                {
                    counter = count;
                }
            }
            return counter;
        }

        #region chapter creation

        private Chapter CreateAdjustmentsChapter(bool isInternal)
        {
            var chapter = _adjustmentsChapterFactory.CreateTestChapter(TestChapterType.Standard);
            foreach (var item in chapter.Items)
            {
                // Internal chapters, used by CreateChapters, skip TestCompleted; the public
                // creators pass false and hook both handlers.
                if (!isInternal)
                {
                    item.Completed += TestCompleted;
                }
                item.Completed += RepeatAdjustmentCompleted;
            }

            return chapter;
        }

        public async Task<Chapter> CreateAdjustmentsChapter()
        {
            // A new CancellationToken is the default token, which is never cancelled, so this call
            // cannot be cancelled from here.
            var chapter = await _adjustmentsChapterFactory.CreateTestChapterFromDefinedModules(new System.Threading.CancellationToken());
            foreach (var item in chapter.Items)
            {
                item.Completed += TestCompleted;
                item.Completed += RepeatAdjustmentCompleted;
            }

            return chapter;
        }

        private Chapter CreateFunctionalTestsAfterAdjustmentsChapter(bool isInternal)
        {
            var chapter = _testChapterFactory.CreateTestChapter(TestChapterType.Standard);
            foreach (var item in chapter.Items)
            {
                if (!isInternal)
                {
                    item.Completed += TestCompleted;
                }
                item.Completed += RepeatAdjustmentCompleted;
            }

            return chapter;
        }

        public Chapter CreateFunctionalTestsAfterAdjustmentsChapter()
        {
            return CreateFunctionalTestsAfterAdjustmentsChapter(false);
        }

        private Chapter CreateSpecialDefineNextStepsChapter(bool isInternal)
        {
            var chapter = _nextStepsChapterFactory.CreateTestChapter(TestChapterType.Standard);
            foreach (var item in chapter.Items)
            {
                if (!isInternal)
                {
                    item.Completed += TestCompleted;
                }
                item.Completed += RepeatAdjustmentCompleted;
            }

            return chapter;
        }

        public Chapter CreateSpecialDefineNextStepsChapter()
        {
            return CreateSpecialDefineNextStepsChapter(false);
        }

        #endregion

        private void RepeatAdjustmentCompleted(object sender, EventArgs e)
        {
            // Senders that are not workflow items are ignored and leave any pending item in place.
            var item = sender as IWorkflowItem;
            if (item == null) return;

            _currentWorkflowItem = item;
        }

        public async Task<RepeatChapterType> GetCompletedRepeatChapter()
        {
            await Task.Run(() =>
            {
                // Waits on a pool thread until an item completes; the field is read with volatile
                // semantics so the write from the completion handler is observed.
                System.Threading.SpinWait.SpinUntil(() => System.Threading.Volatile.Read(ref _currentWorkflowItem) != null);
                return;
            });

            // The field is non-null here because the wait above only ends once it is set.
            var name = _currentWorkflowItem.Name;

            // The three adjustment steps request an adjustment restart only when they ended OK or
            // Failed; any other result falls through to None.
            if (name == AquariusText.PistonHomePositionTitle ||
                name == AquariusText.SpindleCompensation ||
                name == AquariusText.PistonForce)
            {
                if (_currentWorkflowItem.Result == ExecutorResult.OK || _currentWorkflowItem.Result == ExecutorResult.Failed)
                {
                    // Restart adjustment chapter and resume from next step
                    _currentWorkflowItem = null;
                    return RepeatChapterType.Adjustment;
                }
            }

            // The drives step also accepts OutOfTolerance, unlike the adjustment steps.
            if (name == AquariusText.DDrivesTitle)
            {
                // Restart FT 1 chapter and resume from next step
                if (_currentWorkflowItem.Result == ExecutorResult.OK || _currentWorkflowItem.Result == ExecutorResult.Failed
                    || _currentWorkflowItem.Result == ExecutorResult.OutOfTolerance)
                {
                    _currentWorkflowItem = null;
                    return RepeatChapterType.FunctionalTest;
                }
            }

            // Only an OK result from the define-next-steps item ends the repeat sequence.
            if (name == WorkflowBaseText.DefineNextStepsTitle && _currentWorkflowItem.Result == ExecutorResult.OK)
            {
                // Finish repeating adjustments chapter
                _currentWorkflowItem = null;
                return RepeatChapterType.DefineNextSteps;
            }

            // Any other completion is consumed and reported as None, so the caller can await the
            // next one.
            _currentWorkflowItem = null;
            return RepeatChapterType.None;
        }
    }
}
