/*
 * Defines the DPump functional-test checklist as one group with ShowTitle false, holding a single
 * fill-and-drain item answered with pass, fail or not-applicable options. ChecklistList builds new
 * objects on every read, so state set on one returned copy is not seen through the next read.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump
{
    /// <summary>
    /// Defines what tests are available for DPump
    /// </summary>
    public class FunctionalTestDPumpList : IFunctionalTestDPumpList
    {
        /// <summary>
        /// One group with the items of the list, in the order they are done.
        /// </summary>
        public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
        {
            new ChecklistItems
            {
                TitleNameKey = "Aquarius:DPumpTitle",
                ShowTitle = false,
                Options = CreateOptions(),
                Checklist = new IChecklistItem[]
                {
                    new ChecklistItem("A)", "FillAndDrainTestSuccessful", "Aquarius:FillAndDrainTestSuccessful", CreateOptions())
                }
            }
        };

        /// <summary>
        /// Pass maps to Passed, fail to Failed and not applicable to Cancelled. This method is
        /// called separately for the group and for the item, so each holds its own array.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption()
                {
                    Name = "Balance:ChecklistResultPass",
                    RelatedResult = ExecutorResult.Passed
                },
                new ChecklistItemOption()
                {
                    Name = "Balance:ChecklistResultFail",
                    RelatedResult = ExecutorResult.Failed
                },
                new ChecklistItemOption()
                {
                    Name = "Balance:NA",
                    RelatedResult = ExecutorResult.Cancelled
                },
            };
        }
    }
}
