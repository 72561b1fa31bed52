/*
 * Extends the cleaning and inspection workflow by appending a door operation test and then an
 * internal weight test to its first chapter. The items are gated in sequence: the door test can
 * start once inspection has passed or been skipped, and the weight test once the door test has
 * passed or been skipped. The weight test is mandatory only for models that are not approved.
 * Finishing needs the base condition, a passed or skipped door test and, when the weight test is
 * mandatory, a passed or skipped weight test.
 */
using System.Linq;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XPE_Analytical_Pipette
{
    public class CleaningAndInspectionAnalyticalWorkflow : Workflow.CleaningAndInspectionWorkflow
    {
        private readonly Calralio.Workflow.ActivityWorkflowItem _doorOperationTestWorkflowItem;
        private readonly Calralio.Workflow.ActivityWorkflowItem _internalWeightTestWorkflowItem;

        public CleaningAndInspectionAnalyticalWorkflow(IActivityFactory activityFactory, IBalanceInfo balanceInfo)
            : base(activityFactory)
        {
            // Relies on the base workflow having created at least one chapter, since First throws
            // otherwise.
            var chapter = Chapters.First();

            _doorOperationTestWorkflowItem = new Calralio.Workflow.ActivityWorkflowItem(activityFactory, typeof(DoorTest.XPE26PcDoorTestActivity), chapter) { IsMandatory = true };
            _doorOperationTestWorkflowItem.Completed += Activity_Completed!;
            chapter.AddItem(_doorOperationTestWorkflowItem);

            // Approved models can finish without running this test.
            _internalWeightTestWorkflowItem = new Calralio.Workflow.ActivityWorkflowItem(activityFactory, typeof(Calralio.Balance.Test.InternalWeightTest.InternalWeightTestWithFallbackActivity), chapter) { IsMandatory = !balanceInfo.IsApprovedModel };
            _internalWeightTestWorkflowItem.Completed += Activity_Completed!;
            chapter.AddItem(_internalWeightTestWorkflowItem);
        }

        public override bool CanFinish
        {
            get
            {
                if (base.CanFinish)
                {
                    if (_doorOperationTestWorkflowItem.Result == ExecutorResult.Passed || _doorOperationTestWorkflowItem.Result == ExecutorResult.Skipped)
                    {
                        // Example: for an approved model the weight test is not mandatory, so once
                        // base.CanFinish is true a passed door test is enough.
                        return !_internalWeightTestWorkflowItem.IsMandatory || _internalWeightTestWorkflowItem.Result == ExecutorResult.Passed || _internalWeightTestWorkflowItem.Result == ExecutorResult.Skipped;
                    }
                }

                return false;
            }
        }

        public override bool CanStartItem(IWorkflowItem item)
        {
            if (item == _doorOperationTestWorkflowItem)
            {
                return InspectionWorkflowItem.Result == ExecutorResult.Passed || InspectionWorkflowItem.Result == ExecutorResult.Skipped;
            }

            if (item == _internalWeightTestWorkflowItem)
            {
                return _doorOperationTestWorkflowItem.Result == ExecutorResult.Passed || _doorOperationTestWorkflowItem.Result == ExecutorResult.Skipped;
            }

            // Any other item, including the base inspection item, follows the base rules.
            return base.CanStartItem(item);
        }
    }
}
