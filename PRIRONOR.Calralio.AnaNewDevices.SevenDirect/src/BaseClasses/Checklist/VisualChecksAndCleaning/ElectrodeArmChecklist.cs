/*
 * Lists the two electrode arm items, no contamination and tight screws. Each is built with its own
 * options array from the inherited CreateOptions, so both offer Ok, NA and Replaced. Every read
 * returns a new array of new items.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.VisualChecksAndCleaning
{
    using System.Collections.Generic;

    public class ElectrodeArmChecklist : VisualChecksAndCleaningList, IElectrodeArmChecklist
    {
        public override IEnumerable<IChecklistItemWithCheckAllVisibility> Checklist
        {
            get
            {
                return new[]
                {
                    new SimpleChecklistItem(
                        "A)",
                        "ElectrodeArmChecklist1",
                        "Activities:NoContamination",
                        CreateOptions()),
                    new SimpleChecklistItem(
                        "B)",
                        "ElectrodeArmChecklist2",
                        "Activities:ScrewsAreTight",
                        CreateOptions())
                };
            }
        }
    }
}
