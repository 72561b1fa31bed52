/*
 * Defines the DSens visual check as one group of six items, "A)" to "F)", with the five shared
 * answer options on the group and on each item. ChecklistList is recomputed on every read, so
 * callers get new objects each time, and CreateOptions runs seven times per read.
 * DSensVisualChecksActivity takes this list through IDSensVisualChecksList, which this class
 * implements.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DSens
{
    /// <summary>
    /// The options match the main device list item for item. Change them together.
    /// </summary>
    public class DSensVisualChecksList : IDSensVisualChecksList
    {
        /// <summary>
        /// One group with the items of the list, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
        {
            new ChecklistItems
            {
                // Item id numbers equal the letter's position, so "F)" is "DSensVisualChecks6",
                // and the prefix equals the activity's SectionId "DSensVisualChecks". The title
                // key is set while ShowTitle is false.
                TitleNameKey = "Aquarius:DSensVisualChecksTitle",
                ShowTitle = false,
                Options = CreateOptions(),
                Checklist = new IChecklistItem[]
                {
                    new ChecklistItem("A)", "DSensVisualChecks1", "Aquarius:SensorHeadHasNoDamage", CreateOptions()),
                    new ChecklistItem("B)", "DSensVisualChecks2", "Aquarius:GlassShaftHasNoDamage", CreateOptions()),
                    new ChecklistItem("C)", "DSensVisualChecks3", "Aquarius:PinsHaveNoDamage", CreateOptions()),
                    new ChecklistItem("D)", "DSensVisualChecks4", "Aquarius:SocketHasNoDamage", CreateOptions()),
                    new ChecklistItem("E)", "DSensVisualChecks5", "Aquarius:ORingsAndFlatSealsHaveNoDamage", CreateOptions()),
                    new ChecklistItem("F)", "DSensVisualChecks6", "Aquarius:CableAndConnectorsAreNotDamaged", CreateOptions())
                }
            }
        };

        /// <summary>
        /// Replaced counts as Passed, and NA counts as NotTested.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            // Of the five results, Failed and NeedAttention each come from one option, while
            // Passed comes from two.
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
