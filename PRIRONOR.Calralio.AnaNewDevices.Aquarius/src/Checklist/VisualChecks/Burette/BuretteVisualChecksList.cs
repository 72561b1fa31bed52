/*
 * Defines the fixed burette visual check as one group of eight items, labelled "A)" to "H)", each
 * offering the same five answers. ChecklistList is an expression-bodied property, so every read
 * builds a new array, a new group and new option arrays. A caller that edits one result therefore
 * never sees that edit in the next read. CreateOptions supplies every option array: one call for
 * the group and one per item, nine calls per read.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.Burette
{
    /// <summary>
    /// The options match the main device list item for item. Change them together.
    /// </summary>
    public class BuretteVisualChecksList : IBuretteVisualChecksList
    {
        /// <summary>
        /// One group with the items of the list, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
        {
            new ChecklistItems
            {
                // The group title key is set even though ShowTitle is false. Each item id is
                // "BuretteVisualChecks" plus the position of its letter, so "C)" pairs with
                // "BuretteVisualChecks3". Adding an item means advancing both the letter and the
                // number.
                TitleNameKey = "Aquarius:BuretteVisualChecksTitle",
                ShowTitle = false,
                Options = CreateOptions(),
                Checklist = new IChecklistItem[]
                {
                    new ChecklistItem("A)", "BuretteVisualChecks1", "Aquarius:GlassCylinderHasNoDamage", CreateOptions()),
                    new ChecklistItem("B)", "BuretteVisualChecks2", "Aquarius:PistonHasNoDamage", CreateOptions()),
                    new ChecklistItem("C)", "BuretteVisualChecks3", "Aquarius:ValueHeadHasNoDamage", CreateOptions()),
                    new ChecklistItem("D)", "BuretteVisualChecks4", "Aquarius:FlatSealHasNoDamage", CreateOptions()),
                    new ChecklistItem("E)", "BuretteVisualChecks5", "Aquarius:CenteringRingHasNoDamage", CreateOptions()),
                    new ChecklistItem("F)", "BuretteVisualChecks6", "Aquarius:CylinderAdapterHasNoDamage", CreateOptions()),
                    new ChecklistItem("G)", "BuretteVisualChecks7", "Aquarius:SuctionAndDispensingTubesHaveNoDamage", CreateOptions()),
                    new ChecklistItem("H)", "BuretteVisualChecks8", "Aquarius:DryingTubeHasNoDamage", CreateOptions())
                }
            }
        };

        /// <summary>
        /// Replaced counts as Passed, and NA counts as NotTested.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            // The five options come in this order: Pass, Fail, Replaced, NeedAttention, NA, and
            // two of them lead to Passed. Option names use "Balance:" keys, unlike the "Aquarius:"
            // keys of the item texts.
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
