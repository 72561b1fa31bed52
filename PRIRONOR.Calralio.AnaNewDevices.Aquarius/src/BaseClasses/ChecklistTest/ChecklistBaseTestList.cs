/*
 * Provides the base for Aquarius checklist test lists. TestList has a protected setter, so only
 * this class and derived lists assign the items. CreateOptions builds the pass, fail and
 * not-applicable choices that each item offers.
 */
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public abstract class ChecklistBaseTestList
    {
        // Identifiers of a list's items, in the order the lists name them.
        protected const string CHECK_ID_1 = "1";
        protected const string CHECK_ID_2 = "2";
        protected const string CHECK_ID_3 = "3";
        protected const string CHECK_ID_4 = "4";
        protected const string CHECK_ID_5 = "5";
        protected const string CHECK_ID_6 = "6";
        protected const string CHECK_ID_7 = "7";

        /// <summary>
        /// Stays null until a derived list assigns it, since no value is set here.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IChecklistTestItem> TestList { get; protected set; }

        /// <summary>
        /// Each call builds new option objects, so callers never share checked state between lists.
        /// </summary>
        public IChecklistItemOption[] CreateOptions()
        {
            // Only the last option starts checked, so a fresh item's checked option maps to NotSet
            // until pass or fail is picked.
            return new IChecklistItemOption[]
                {
                    new AquariusChecklistItemOption
                        {
                            Name = "Balance:ChecklistResultPass",
                            RelatedResult = ExecutorResult.Passed
                        },
                    new AquariusChecklistItemOption
                        {
                            Name = "Balance:ChecklistResultFail",
                            RelatedResult = ExecutorResult.Failed
                        },
                    new AquariusChecklistItemOption
                        {
                            Name = "Balance:NA",
                            RelatedResult = ExecutorResult.NotSet,
                            IsChecked = true
                        }
                };
        }
    }
}
