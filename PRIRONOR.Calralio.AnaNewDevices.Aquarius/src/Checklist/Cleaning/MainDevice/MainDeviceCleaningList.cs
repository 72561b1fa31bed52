/*
 * Describes the main device cleaning checklist as data. It holds one group of five lettered steps,
 * A) to E). Each step has an id, a text key and the same two answer choices: Done, which maps to
 * Passed, and N/A, which maps to NotTested.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.MainDevice
{
    public class MainDeviceCleaningList : IMainDeviceCleaningList
    {
        /// <summary>
        /// One group with the items of the list, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
        {
            new ChecklistItems
            {
                // This key is the same one MainDeviceCleaningActivity sets as SectionNameKey on
                // the checklist it builds from this group.
                TitleNameKey = "Aquarius:MainDeviceCleaningTitle",
                ShowTitle = false,
                Options = CreateOptions(),
                Checklist = new IChecklistItem[]
                {
                    new ChecklistItem("A)", "MainDeviceCleaning1", "Aquarius:RemoveTubesFromAllComponents", CreateOptions()),
                    new ChecklistItem("B)", "MainDeviceCleaning2", "Aquarius:CleanHousingCoversFeetAndArm", CreateOptions()),
                    new ChecklistItem("C)", "MainDeviceCleaning3", "Aquarius:CleanTerminal", CreateOptions()),
                    new ChecklistItem("D)", "MainDeviceCleaning4", "Aquarius:CleanKarlFischerCell", CreateOptions()),
                    new ChecklistItem("E)", "MainDeviceCleaning5", "Aquarius:CleanExternalPowerSupply", CreateOptions())
                }
            }
        };

        /// <summary>
        /// ChecklistList is expression-bodied, so each read calls this six times, once for the
        /// group and once per item. Every caller gets its own new array and option objects rather
        /// than a shared instance.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Balance:ChecklistResultDone", RelatedResult = ExecutorResult.Passed },
                new ChecklistItemOption { Name = "Balance:NA", RelatedResult = ExecutorResult.NotTested }
            };
        }
    }
}
