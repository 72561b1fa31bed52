/*
 * Defines the checklist type for the terminal functional tests; its constructor sets no state.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Terminal
{
    public class FunctionalTestsTerminalList : IFunctionalTestsTerminalList
    {
        public FunctionalTestsTerminalList()
        {
        }

        /// <summary>
        /// Builds a new array of three answer options, pass, fail and not applicable. Each option
        /// ties a text id to the executor result it records: Success, GeneralError and
        /// NotApplicable. Because the method is static, it depends on no instance state.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new[]
            {
                new ChecklistItemOption
                {
                    Name = "Balance:ChecklistResultPass",
                    RelatedResult = ExecutorResult.Success
                },
                new ChecklistItemOption
                {
                    Name = "Balance:ChecklistResultFail",
                    RelatedResult = ExecutorResult.GeneralError
                },
                new ChecklistItemOption
                {
                    Name = "Balance:NA",
                    RelatedResult = ExecutorResult.NotApplicable
                }
            };
        }
    }
}
