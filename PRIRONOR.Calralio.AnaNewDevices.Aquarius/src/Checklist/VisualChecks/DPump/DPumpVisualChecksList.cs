/*
 * Defines the DPump visual check as one group of seven items, "A)" to "G)", each answered with the
 * five shared options. Every read of ChecklistList builds new arrays and objects and calls
 * CreateOptions eight times: once for the group and once for each of the seven items. The type
 * implements IDPumpVisualChecksList, the checklist parameter type of DPumpVisualChecksActivity's
 * constructor.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DPump
{
    /// <summary>
    /// The options match the main device list item for item. Change them together.
    /// </summary>
    public class DPumpVisualChecksList : IDPumpVisualChecksList
    {
        /// <summary>
        /// One group with the items of the list, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
        {
            new ChecklistItems
            {
                // Ids run from "DPumpVisualChecks1" to "DPumpVisualChecks7", numbered by letter
                // position, and share their prefix with the activity's SectionId. A new item needs
                // the next letter and the next number. The text keys
                // "Aquarius:HousingHasNoDamage", "Aquarius:CableAndConnectorsAreNotDamaged" and
                // "Aquarius:FeetHaveNoDamage" are also used by other lists.
                TitleNameKey = "Aquarius:DPumpVisualChecksTitle",
                ShowTitle = false,
                Options = CreateOptions(),
                Checklist = new IChecklistItem[]
                {
                    new ChecklistItem("A)", "DPumpVisualChecks1", "Aquarius:HousingHasNoDamage", CreateOptions()),
                    new ChecklistItem("B)", "DPumpVisualChecks2", "Aquarius:TubesHaveNoDamage", CreateOptions()),
                    new ChecklistItem("C)", "DPumpVisualChecks3", "Aquarius:BottleAdaptersAreProperlySealed", CreateOptions()),
                    new ChecklistItem("D)", "DPumpVisualChecks4", "Aquarius:ORingHasNoDamage", CreateOptions()),
                    new ChecklistItem("E)", "DPumpVisualChecks5", "Aquarius:DryingTubesHasNoDamage", CreateOptions()),
                    new ChecklistItem("F)", "DPumpVisualChecks6", "Aquarius:CableAndConnectorsAreNotDamaged", CreateOptions()),
                    new ChecklistItem("G)", "DPumpVisualChecks7", "Aquarius:FeetHaveNoDamage", CreateOptions())
                }
            }
        };

        /// <summary>
        /// Replaced counts as Passed, and NA counts as NotTested.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            // There are five options, two of which lead to Passed. Their order in the array is
            // kept as written.
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Passed },
                new ChecklistItemOption { Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Failed },
                new ChecklistItemOption { Name = "Balance:Replaced", RelatedResult = ExecutorResult.Passed },
                new ChecklistItemOption { Name = "Balance:ChecklistResultNeedAttention", RelatedResult = ExecutorResult.NeedAttention },
                new ChecklistItemOption { Name = "Balance:NA", RelatedResult = ExecutorResult.NotTested }
            };
        }
    }
}
