/*
 * Abstract base for the visual check lists: subclasses supply the items, and every list and item
 * use the same option set built by CreateOptions. Options and CreateOptions return a new array on
 * each call, so items built from separate calls never share option objects.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.VisualChecksAndCleaning
{
    using System.Collections.Generic;

    public abstract class VisualChecksAndCleaningList : IChecklistItems
    {
        #region Fields and Properties
        public abstract IEnumerable<IChecklistItemWithCheckAllVisibility> Checklist { get; }

        public IChecklistItemOptionWithCheckAllVisibility[] Options
        {
            get
            {
                return CreateOptions();
            }
        }
        #endregion

        /// <summary>
        /// NA maps to ExecutorResult.NA and Replaced to ExecutorResult.Ok. Replaced is the only
        /// option with CanSelectAll false.
        /// </summary>
        protected static IChecklistItemOptionWithCheckAllVisibility[] CreateOptions()
        {
            return new[]
            {
                new ChecklistItemOptionWithCheckAllVisibility
                {
                    Name = "Activities:Ok",
                    RelatedResult = PRIRONOR.Calralio.ExecutorResult.Ok,
                    CanSelectAll = true,
                },

                new ChecklistItemOptionWithCheckAllVisibility
                {
                    Name = "Activities:NA",
                    RelatedResult = PRIRONOR.Calralio.ExecutorResult.NA,
                    CanSelectAll = true,
                },

                new ChecklistItemOptionWithCheckAllVisibility
                {
                    Name = "Activities:Replaced",
                    RelatedResult = PRIRONOR.Calralio.ExecutorResult.Ok,
                    CanSelectAll = false,
                }
            };
        }
    }
}
