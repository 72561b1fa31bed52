using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Checklist.FunctionTest
{
    /// <summary>
    /// The function check of a balance: each step is done by the technician and marked passed or failed. The lines
    /// set their own steps on reset.
    /// </summary>
    public class FunctionTestActivity : ChecklistActivity
    {
        protected ChecklistItem[] _items;

        public FunctionTestActivity(IRecordService recordService)
            : base(ChecklistActivityState.AwaitingStart, recordService)
        {
        }

        public override string Name => Text.FunctionCheckTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// A new pass/fail pair on every call, so no two items share an option.
        /// </summary>
        public static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Pass },
                new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Fail }
            };
        }

        protected override void OnReset()
        {
            _items = new[]
            {
                new ChecklistItem("A)", "PerformStartupOfBalance", "Balance:PerformStartupOfBalance", CreateOptions(), true),
                new ChecklistItem("B)", "PerformAdjustment", "Balance:PerformAdjustment", CreateOptions(), true)
            };
        }
    }
}
