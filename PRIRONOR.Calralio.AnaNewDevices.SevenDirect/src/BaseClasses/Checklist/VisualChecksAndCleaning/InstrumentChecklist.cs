/*
 * Lists the five instrument items A) to E) of the visual checks: original power supply, tight
 * screws, clean terminal, clean housing and clean connector sockets. Each item gets its own
 * options array from the inherited CreateOptions, so answers stay independent. Each read of
 * Checklist returns new item objects.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.VisualChecksAndCleaning
{
    using System.Collections.Generic;

    public class InstrumentChecklist : VisualChecksAndCleaningList, IInstrumentChecklist
    {
        public override IEnumerable<IChecklistItemWithCheckAllVisibility> Checklist
        {
            get
            {
                // Identifiers InstrumentChecklist1 to InstrumentChecklist5 are distinct within
                // this list. The ScrewsAreTight text key also appears in the electrode arm list,
                // but with a different identifier there.
                return new[]
                {
                    new SimpleChecklistItem(
                        "A)",
                        "InstrumentChecklist1",
                        "Activities:PowerSupplyIsOriginal",
                        CreateOptions()),
                    new SimpleChecklistItem(
                        "B)",
                        "InstrumentChecklist2",
                        "Activities:ScrewsAreTight",
                        CreateOptions()),
                    new SimpleChecklistItem(
                        "C)",
                        "InstrumentChecklist3",
                        "Activities:TerminalIsClean",
                        CreateOptions()),
                    new SimpleChecklistItem(
                        "D)",
                        "InstrumentChecklist4",
                        "Activities:HousingIsClean",
                        CreateOptions()),
                    new SimpleChecklistItem(
                        "E)",
                        "InstrumentChecklist5",
                        "Activities:ConnectorSocketsAreClean",
                        CreateOptions())
                };
            }
        }
    }
}
