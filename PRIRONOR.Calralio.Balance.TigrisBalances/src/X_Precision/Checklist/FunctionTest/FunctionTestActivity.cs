/*
 * Builds a line-specific function-test checklist on top of an inherited activity of the same name.
 * It keeps the inherited record handling and only changes what a reset produces: four fixed,
 * mandatory steps. Each step gets its options from its own call to the base class's CreateOptions.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using System.Windows;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.Checklist.FunctionTest
{
    /// <summary>
    /// The base type has the same simple name, so it is written with its full namespace here and in
    /// each CreateOptions call.
    /// </summary>
    public class FunctionTestActivity : Calralio.Balance.TigrisBalances.Checklist.FunctionTest.FunctionTestActivity
    {
        public FunctionTestActivity(IRecordService recordService) : base(recordService) { }

        /// <summary>
        /// Resets the checklist to four mandatory steps, A to D, each with the shared option set.
        /// </summary>
        protected override void OnReset()
        {
            // A new array replaces _items as a whole, so any items present before the reset are
            // dropped. The order A to D is the order of this array.
            _items = new[] { new ChecklistItem("A)", "PerformStartupOfBalance", "Balance:PerformStartupOfBalance", Calralio.Balance.TigrisBalances.Checklist.FunctionTest.FunctionTestActivity.CreateOptions(), true),
                    new ChecklistItem("B)", "PerformAdjustment", "Balance:PerformAdjustment", Calralio.Balance.TigrisBalances.Checklist.FunctionTest.FunctionTestActivity.CreateOptions(), true),
                    new ChecklistItem("C)", "PerformSensitivityTest", "Balance:PerformSensitivityTest", Calralio.Balance.TigrisBalances.Checklist.FunctionTest.FunctionTestActivity.CreateOptions(), true),
                    new ChecklistItem("D)", "PerformPeripheralTest", "Balance:PerformPeripheralTest", Calralio.Balance.TigrisBalances.Checklist.FunctionTest.FunctionTestActivity.CreateOptions(), true),
                };
        }
    }
}
