/*
 * Describes the burette cleaning checklist as one untitled group of four steps, A) to D), each
 * answerable as done or not applicable. Because ChecklistList is an expression-bodied property,
 * every read builds new group, item and option objects, so callers never share a cached list. The
 * step letters are literal strings, so inserting a step means relabelling the later ones by hand.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using Text = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.Burette
{
    public class BuretteCleaningList : IBuretteCleaningList, IMultipleBaseChecklist, IUniqueExtension
    {
        /// <summary>
        /// One group with the items of the list, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
        {
            new ChecklistItems
            {
                TitleNameKey = "Aquarius:BuretteCleaningTitle",
                ShowTitle = false,
                Options = CreateOptions(),
                Checklist = new IChecklistItem[]
                {
                    new ChecklistItem("A)", "BuretteCleaning1", "Aquarius:DisconnectAndRemoveBurette", CreateOptions()),
                    new ChecklistItem("B)", "BuretteCleaning2", "Aquarius:DisassembleBurette", CreateOptions()),
                    new ChecklistItem("C)", "BuretteCleaning3", "Aquarius:CleanBuretteParts", CreateOptions()),
                    new ChecklistItem("D)", "BuretteCleaning4", "Aquarius:CleanTubes", CreateOptions())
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
