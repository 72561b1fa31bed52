/*
 * A cleaning checklist. OnReset builds the items A) to D), each with its own new pass/fail
 * options, and Checklist returns that array. Subclasses add items by overriding CreateChecklist,
 * and the added items pick up the same options.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Checklist.Cleaning
{
    /// <summary>
    /// Cleaning of the balance: the parts to be cleaned, each checked off by the technician.
    /// </summary>
    public class CleaningActivity : ChecklistActivity
    {
        /// <summary>
        /// Null until OnReset first runs; Checklist returns it as it stands.
        /// </summary>
        private ChecklistItem[] _items;

        public CleaningActivity(IRecordService recordService)
            : base(ChecklistActivityState.AwaitingStart, recordService)
        {
        }

        public override string Name => Text.CleaningTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Each read builds a new options array.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Static and protected so that subclass items get the same two options. Each call creates
        /// new option objects, so no two items share them.
        /// </summary>
        protected static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass },
                new ChecklistItemOption { Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail }
            };
        }

        /// <summary>
        /// The parts to clean; fresh items on every reset.
        /// </summary>
        protected virtual IEnumerable<ChecklistItem> CreateChecklist()
        {
            yield return new ChecklistItem("A)", "CleanBalanceHousing", "Balance:CleanBalanceHousing", CreateOptions());
            yield return new ChecklistItem("B)", "CleanLoadReceivingArea", "Balance:CleanLoadReceivingArea", CreateOptions());
            yield return new ChecklistItem("C)", "CleanParts", "Balance:CleanParts", CreateOptions());
            yield return new ChecklistItem("D)", "CleanSurrounding", "Balance:CleanSurrounding", CreateOptions());
        }

        protected override void OnReset()
        {
            // Runs the iterator once and keeps the array. Enumerating CreateChecklist again would
            // yield new item objects, so repeated reads of Checklist return the same items only
            // because of this step.
            _items = new List<ChecklistItem>(CreateChecklist()).ToArray();
        }
    }
}
