using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public abstract class ChecklistBaseTestList
    {
        public System.Collections.Generic.IEnumerable<IChecklistTestItem> TestList { get; protected set; }

        /// <summary>
        /// Each call builds new option objects, so callers never share checked state between lists.
        /// </summary>
        public IChecklistItemOption[] CreateOptions()
        {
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
