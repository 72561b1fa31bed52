/*
 * Defines the DDrive visual check as one group of nine items, "A)" to "I)", each with five answer
 * options. ChecklistList is expression-bodied, so each read creates fresh arrays and objects.
 * CreateOptions runs ten times per read, once for the group and once per item, so no two items
 * share an option array. IDDriveVisualChecksList, which this class implements, is the checklist
 * parameter type of DDriveVisualChecksActivity's constructor.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DDrive
{
    /// <summary>
    /// The options match the main device list item for item. Change them together.
    /// </summary>
    public class DDriveVisualChecksList : IDDriveVisualChecksList
    {
        /// <summary>
        /// One group with the items of the list, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
        {
            new ChecklistItems
            {
                // Item ids append the letter's position to "DDriveVisualChecks", from 1 for "A)"
                // to 9 for "I)". That prefix equals the activity's SectionId. The group title key
                // is kept even though ShowTitle is false.
                TitleNameKey = "Aquarius:DDriveVisualChecksTitle",
                ShowTitle = false,
                Options = CreateOptions(),
                Checklist = new IChecklistItem[]
                {
                    new ChecklistItem("A)", "DDriveVisualChecks1", "Aquarius:HousingIncludingGearHasNoDamage", CreateOptions()),
                    new ChecklistItem("B)", "DDriveVisualChecks2", "Aquarius:PistonRodHasNoDamage", CreateOptions()),
                    new ChecklistItem("C)", "DDriveVisualChecks3", "Aquarius:ScraperHasNoDamage", CreateOptions()),
                    new ChecklistItem("D)", "DDriveVisualChecks4", "Aquarius:BuretteLockHasNoDamage", CreateOptions()),
                    new ChecklistItem("E)", "DDriveVisualChecks5", "Aquarius:BuretteParkingStationHasNoDamage", CreateOptions()),
                    new ChecklistItem("F)", "DDriveVisualChecks6", "Aquarius:OpticalSensorsAreNotDirty", CreateOptions()),
                    new ChecklistItem("G)", "DDriveVisualChecks7", "Aquarius:RotaryEncoderHaasNoDamage", CreateOptions()),
                    new ChecklistItem("H)", "DDriveVisualChecks8", "Aquarius:CableAndConnectorsAreNotDamaged", CreateOptions()),
                    new ChecklistItem("I)", "DDriveVisualChecks9", "Aquarius:FeetHaveNoDamage", CreateOptions())
                }
            }
        };

        /// <summary>
        /// Replaced counts as Passed, and NA counts as NotTested.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            // These are the same five options, in the same order, as in the other visual check
            // lists: Pass, Fail, Replaced, NeedAttention, NA. Only Fail yields Failed, and only
            // NeedAttention yields NeedAttention.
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
