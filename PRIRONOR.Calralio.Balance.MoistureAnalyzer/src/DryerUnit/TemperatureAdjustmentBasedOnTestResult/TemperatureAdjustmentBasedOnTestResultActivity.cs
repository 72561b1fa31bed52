/*
 * Runs a one-question checklist in which the operator marks a temperature adjustment as pass or
 * fail, then writes that choice and the remark into a FormattedResult. The activity starts in the
 * result-question state. OnReset must run before Checklist is read, because the first call builds
 * the single item and later calls only clear its ticks. AppendChecklistTable and AppendRemarks
 * read that item and the Remark text.
 */
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.TemperatureAdjustmentBasedOnTestResult
{
    public class TemperatureAdjustmentBasedOnTestResultActivity : ChecklistActivity
    {
        /// <summary>
        /// Null until the first OnReset; after that the same one-item array is kept and reused.
        /// </summary>
        private ChecklistItem[] _items;

        public override string Name { get { return MoistureAnalyzerText.TemperatureAdjustmentBasedOnTestResultActivityTitle; } }

        public override System.Collections.Generic.IEnumerable<IChecklistItem> Checklist { get { return _items; } }

        /// <summary>
        /// Builds a new array on every read, so these option objects are never the ones held by the
        /// checklist item.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<IChecklistItemOption> ChecklistOptions { get { return CreateOptions(); } }

        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Pass },
                new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Fail }
            };
        }

        public TemperatureAdjustmentBasedOnTestResultActivity(IRecordService recordService)
            : base(ChecklistActivityState.ResultQuestion, recordService)
        {
        }

        protected override void OnReset()
        {
            if (_items == null)
            {
                _items = new[]
                {
                    new ChecklistItem("A)", "TemperatureAdjustmentResult", "MoistureAnalyzer:TemperatureAdjustmentResult", CreateOptions(), true)
                };
            }
            else
            {
                foreach (var checklistItem in _items)
                {
                    foreach (var option in checklistItem.Options)
                    {
                        // Clears every option's tick so that a reset run starts with no answer
                        // chosen.
                        option.IsChecked = false;
                    }
                }
            }

            base.OnReset();
        }

        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            foreach (var checklistItem in Checklist)
            {
                if (checklistItem.Options.Any())
                {
                    // Items without options are skipped. First throws if an item has options but
                    // none is checked, so a choice must be made before this runs.
                    formattedResult.AppendParameter(new TranslatableParameter
                    {
                        Key = checklistItem.TextKey,
                        Value = checklistItem.Options.First(option => option.IsChecked).NameKey
                    });
                }
            }
        }

        protected override void AppendRemarks(FormattedResult formattedResult)
        {
            formattedResult.AppendParameter(new Parameter
            {
                Key = "Base:RemarksTitle",
                Value = Remark
            });
        }
    }
}
