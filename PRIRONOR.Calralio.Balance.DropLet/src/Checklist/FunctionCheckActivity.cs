/*
 * Sets up the droplet function check as three checklist items, each with a pass and a fail option.
 * OnReset builds a new item array, and Checklist returns the array from the latest reset, so each
 * reset replaces the items and any results marked on them.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.DropLet.Checklist
{
    /// <summary>
    /// The function check of the droplet balance: transport-safety devices removed, power connected and the balance
    /// started, each done by the technician and marked passed or failed.
    /// </summary>
    public class FunctionCheckActivity : ChecklistActivity
    {
        /// <summary>
        /// Replaced as a whole on each reset; Checklist hands out this array itself, not a copy.
        /// </summary>
        private ChecklistItem[] _items;

        public FunctionCheckActivity(IRecordService recordService)
            : base(ChecklistActivityState.AwaitingStart, recordService)
        {
        }

        public override string Name => Text.FunctionCheckTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Every read builds new option objects, so two reads never return the same instances.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Pass and Fail are the only results the items here can be marked with.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions() => new IChecklistItemOption[]
        {
            new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Pass },
            new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Fail }
        };

        protected override void OnReset()
        {
            // Each item gets its own array from CreateOptions, so no two items share an option
            // instance.
            _items = new[]
            {
                new ChecklistItem("A)", "RemoveParts", "DropLet:RemoveParts", CreateOptions()),
                new ChecklistItem("B)", "ConnectPower", "DropLet:ConnectPower", CreateOptions()),
                new ChecklistItem("C)", "PerformStartupOfBalance", "DropLet:PerformStartupOfBalance", CreateOptions())
            };
        }
    }
}
