/*
 * Defines the main device visual check as one group of eleven items, "A)" to "K)", each with the
 * five answer options. ChecklistList builds new arrays on every read and calls CreateOptions
 * twelve times: once for the group and once per item. MainDeviceVisualChecksActivity takes this
 * list as IMainDeviceVisualChecksList and makes one sub-checklist per group, so this single group
 * becomes exactly one sub-checklist, with id "1". The Burette, DDrive, DPump and DSens lists
 * repeat this option set.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.MainDevice
{
    /// <summary>
    /// Supplies the answer options for main device visual check items.
    /// </summary>
    public class MainDeviceVisualChecksList : IMainDeviceVisualChecksList
    {
        /// <summary>
        /// One group with the items of the list, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
        {
            new ChecklistItems
            {
                // The title key matches the SectionNameKey that MainDeviceVisualChecksActivity
                // sets on its sub-checklist. Ids number by letter position past nine, so "J)"
                // pairs with "MainDeviceVisualChecks10" and "K)" with "MainDeviceVisualChecks11".
                TitleNameKey = "Aquarius:MainDeviceVisualChecksTitle",
                ShowTitle = false,
                Options = CreateOptions(),
                Checklist = new IChecklistItem[]
                {
                    new ChecklistItem("A)", "MainDeviceVisualChecks1", "Aquarius:HousingHasNoDamage", CreateOptions()),
                    new ChecklistItem("B)", "MainDeviceVisualChecks2", "Aquarius:TopCoverHasNoDamage", CreateOptions()),
                    new ChecklistItem("C)", "MainDeviceVisualChecks3", "Aquarius:TitrationArmHasNoDamage", CreateOptions()),
                    new ChecklistItem("D)", "MainDeviceVisualChecks4", "Aquarius:TerminalHasNoDamage", CreateOptions()),
                    new ChecklistItem("E)", "MainDeviceVisualChecks5", "Aquarius:TerminalCoverHasProperVisibility", CreateOptions()),
                    new ChecklistItem("F)", "MainDeviceVisualChecks6", "Aquarius:SocketsOnTheBackHaveNoDamage", CreateOptions()),
                    new ChecklistItem("G)", "MainDeviceVisualChecks7", "Aquarius:ScrewsAreInPlaceAndTight", CreateOptions()),
                    new ChecklistItem("H)", "MainDeviceVisualChecks8", "Aquarius:InternalMechanicsHaveNoDamage", CreateOptions()),
                    new ChecklistItem("I)", "MainDeviceVisualChecks9", "Aquarius:NoLiquidIngressVisible", CreateOptions()),
                    new ChecklistItem("J)", "MainDeviceVisualChecks10", "Aquarius:PowerSupplyIsOriginal", CreateOptions()),
                    new ChecklistItem("K)", "MainDeviceVisualChecks11", "Aquarius:FeetHaveNoDamage", CreateOptions())
                }
            }
        };

        /// <summary>
        /// "Replaced" maps to Passed, so a replaced part counts as a pass. "NA" maps to NotTested,
        /// not to a failure.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            // Every visual check list uses the same order: Pass, Fail, Replaced, NeedAttention,
            // NA. A change to one copy needs the same change in the others, since each list builds
            // its own array.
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
