/*
 * Describes the dSens cleaning checklist as one untitled group of three steps, A) to C), each
 * answerable as done or not applicable. Because ChecklistList is an expression-bodied property,
 * every read builds new group, item and option objects, so callers never share a cached list.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using Text = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DSens
{
    public class DSensCleaningList : IDSensCleaningList, IMultipleBaseChecklist, IUniqueExtension
    {
        /// <summary>
        /// One group with the items of the list, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
        {
            new ChecklistItems
            {
                TitleNameKey = "Aquarius:DSensCleaningTitle",
                ShowTitle = false,
                Options = CreateOptions(),
                Checklist = new IChecklistItem[]
                {
                    new ChecklistItem("A)", "DSensCleaning1", "Aquarius:CleanSensorHead", CreateOptions()),
                    new ChecklistItem("B)", "DSensCleaning2", "Aquarius:CleanSensorGlassShaft", CreateOptions()),
                    new ChecklistItem("C)", "DSensCleaning3", "Aquarius:CleanCable", CreateOptions())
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
