/*
 * Defines a four-step function check in which the technician marks each step pass or fail. The
 * activity starts in AwaitingStart and hands the record service to the base class. OnReset builds
 * the step list that Checklist returns, and the pass and fail options are created anew on every
 * call.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Checklist.FunctionTest
{
    /// <summary>
    /// The function check of the cleaning and inspection: start-up, display, weighing function and
    /// adjustment, each done by the technician and marked passed or failed.
    /// </summary>
    public class FunctionTestActivity : ChecklistActivity
    {
        /// <summary>
        /// This is null until OnReset first runs, so Checklist yields null before then.
        /// </summary>
        private ChecklistItem[] _items;

        public FunctionTestActivity(IRecordService recordService)
            : base(ChecklistActivityState.AwaitingStart, recordService)
        {
        }

        public override string Name => Text.FunctionCheckTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => Options();

        /// <summary>
        /// A new array is built on each call, so each item and each ChecklistOptions read gets its
        /// own option objects. Unlike the inspection list, there is no not-applicable choice.
        /// </summary>
        private static IChecklistItemOption[] Options() => new IChecklistItemOption[]
        {
            new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Passed },
            new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Failed }
        };

        protected override void OnReset()
        {
            // Every reset replaces the whole list, so no item object from an earlier run is kept.
            _items = new[]
            {
                new ChecklistItem("1", "PerformStartupOfBalance", "Balance:PerformStartupOfBalance", Options(), true),
                new ChecklistItem("2", "PerformDisplayTest", "Balance:PerformDisplayTest", Options(), true),
                new ChecklistItem("3", "UseControlsToTestWeightFunction", "Balance:UseControlsToTestWeightFunction", Options(), true),
                new ChecklistItem("4", "PerformAdjustment", "Balance:PerformAdjustment", Options(), true)
            };
            base.OnReset();
        }
    }
}
