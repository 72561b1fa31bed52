/*
 * Sensor checklist for the resistivity device. It overrides the inherited visual-checks list with
 * one item, labelled "A)", whose options come from the base CreateOptions.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.VisualChecksAndCleaning;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device.Resistivity
{
    public class SensorChecklist : VisualChecksAndCleaningList, ISensorChecklist
    {
        /// <summary>
        /// Each read yields a new array, so the item and its options are created afresh every time.
        /// </summary>
        public override IEnumerable<IChecklistItemWithCheckAllVisibility> Checklist =>
            new []
            {
                new SimpleChecklistItem("A)", "SensorChecklist1", "Activities:PhElectrodesInGoodCondition", CreateOptions())
            };
    }
}
