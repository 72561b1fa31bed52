/*
 * Defines the cleaning checklist: three required items, each answered with one of two options,
 * where "Done" counts as Passed and "NA" as None. OnReset rebuilds the item array and only then
 * calls the base reset, and Checklist hands out that array as is. ChecklistOptions and every item
 * call CreateOptions, so none of them share option objects.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.StdChecklistReportActivity;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.Cleaning
{
    /// <summary>
    /// Cleaning activity
    /// </summary>
    public class CleaningActivity : ChecklistReportActivity
    {
        /// <summary>
        /// Assigned only in OnReset, so Checklist returns whatever array the latest reset built;
        /// nothing else changes it.
        /// </summary>
        private ChecklistItem[] _items;

        /// <summary>
        /// Name
        /// </summary>
        public override string Name => CellulaText.CleaningActivityName;

        /// <summary>
        /// Entries
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Entries' options
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Creates new option objects on each call, so one reset builds 3 items × 2 options = 6
        /// option objects, and each read of ChecklistOptions adds 2 more.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions() =>
            new IChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    // The name is a prefix:key string; the two answers differ only in
                    // RelatedResult, so marking an item NA records None rather than Passed.
                    Name = "Balance:Done",
                    RelatedResult = ExecutorResult.Passed
                },
                new ChecklistItemOption
                {
                    Name = "Balance:NA",
                    RelatedResult = ExecutorResult.None
                }
            };

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="recordService">record service</param>
        public CleaningActivity(IRecordService recordService)
            : base(ChecklistActivityState.ExecutionRequired, recordService)
        {
        }

        protected override void OnReset()
        {
            // Each item takes a label, its text, a "Cellula:" key and its own option array; the
            // trailing true is passed for all three items alike.
            _items = new[]
            {
                new ChecklistItem(
                    "A)",
                    "CleanExternalPowerSupplyAdapterAndCables",
                    "Cellula:CleanExternalPowerSupplyAdapterAndCables",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "B)",
                    "CleanHousingAndLidFeet",
                    "Cellula:CleanHousingAndLidFeet",
                    CreateOptions(),
                    true),
                new ChecklistItem(
                    "C)",
                    "CleanTheSensorsAndAdapterSlot",
                    "Cellula:CleanTheSensorsAndAdapterSlot",
                    CreateOptions(),
                    true)
            };

            // The base reset runs only after _items has been replaced, so it works with the new
            // items.
            base.OnReset();
        }
    }
}
