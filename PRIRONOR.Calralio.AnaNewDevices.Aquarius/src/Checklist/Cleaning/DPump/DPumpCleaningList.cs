/*
 * Describes the dPump cleaning checklist as one untitled group of five steps, A) to E), each
 * answerable as done or not applicable. Because ChecklistList is an expression-bodied property,
 * every read builds new group, item and option objects, so callers never share a cached list. The
 * step letters are literal strings, so inserting a step means relabelling the later ones by hand.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using Text = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DPump
{
    public class DPumpCleaningList : IDPumpCleaningList, IMultipleBaseChecklist, IUniqueExtension
    {
        /// <summary>
        /// One group with the items of the list, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
        {
            new ChecklistItems
            {
                TitleNameKey = "Aquarius:DPumpCleaningTitle",
                ShowTitle = false,
                Options = CreateOptions(),
                Checklist = new IChecklistItem[]
                {
                    new ChecklistItem("A)", "DPumpCleaning1", "Aquarius:DisconnectAndRemoveSolventPump", CreateOptions()),
                    new ChecklistItem("B)", "DPumpCleaning2", "Aquarius:CleanHousingAndFeet", CreateOptions()),
                    new ChecklistItem("C)", "DPumpCleaning3", "Aquarius:CleanBottleAdapters", CreateOptions()),
                    new ChecklistItem("D)", "DPumpCleaning4", "Aquarius:CleanTubes", CreateOptions()),
                    new ChecklistItem("E)", "DPumpCleaning5", "Aquarius:CleanCable", CreateOptions())
                }
            }
        };

        /// <summary>
        /// Called once for the group and once per item, and each call returns a fresh two-entry
        /// array, so no two items hold the same option objects.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    // The first option maps to DONE and the second to NOT_APPLICABLE; both names
                    // are resource keys with the Balance: prefix.
                    Name = "Balance:ChecklistResultDone",
                    RelatedResult = ExecutorResult.DONE
                },
                new ChecklistItemOption
                {
                    Name = "Balance:NA",
                    RelatedResult = ExecutorResult.NOT_APPLICABLE
                }
            };
        }
    }
}
