/*
 * Adds a door test and an internal weight test to the first chapter, after the cleaning and
 * inspection items the base class created. Items must start in a chain: the door test waits for an
 * inspection result, and the weight test waits for a door test result. Only Pass, Undefined or
 * Abort count as a result that lets the next step go ahead. Both new items report completion
 * through the shared base handler, so the UI is told to re-check CanFinish and HasUnsavedData.
 */
using PRIRONOR.Calralio.Balance.Checklist.Cleaning;
using PRIRONOR.Calralio.Balance.Checklist.DoorTest;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;
using PRIRONOR.Calralio.Balance.Test.InternalWeightTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Workflow;
using Result = PRIRONOR.Calralio.ExecutorResult;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Workflow
{
    public class CleaningAndInspectionAnalyticalWorkflow : CleaningAndInspectionWorkflow
    {
        private readonly ActivityWorkflowItem _doorOperationTestWorkflowItem;
        private readonly ActivityWorkflowItem _internalWeightTestWorkflowItem;

        public CleaningAndInspectionAnalyticalWorkflow(IActivityFactory activityFactory, IBalanceInfo balanceInfo) : base(
            activityFactory)
        {
            // The base constructor has already run and added its single chapter, so First() finds
            // it and the new items are appended after inspection.
            var chapter = Chapters.First();

            _doorOperationTestWorkflowItem =
                new ActivityWorkflowItem(activityFactory, typeof(DoorTestActivity), chapter, null)
                {
                    IsMandatory = true
                };
            _doorOperationTestWorkflowItem.Completed += Activity_Completed;
            chapter.AddItem(_doorOperationTestWorkflowItem);

            _internalWeightTestWorkflowItem = new ActivityWorkflowItem(activityFactory,
                typeof(InternalWeightTestWithFallbackActivity), chapter, null)
            {
                IsMandatory = !balanceInfo.IsApprovedModel
            };
            _internalWeightTestWorkflowItem.Completed += Activity_Completed;
            chapter.AddItem(_internalWeightTestWorkflowItem);
        }

        public override bool CanFinish
        {
            get
            {
                if (base.CanFinish)
                {
                    // Any other door test result blocks finishing, whatever the weight test did.
                    if (_doorOperationTestWorkflowItem.Result == Result.Pass ||
                        _doorOperationTestWorkflowItem.Result == Result.Undefined ||
                        _doorOperationTestWorkflowItem.Result == Result.Abort)
                    {
                        // Example: for an approved model IsMandatory is false, so this returns
                        // true even if the weight test never ran.
                        return !_internalWeightTestWorkflowItem.IsMandatory ||
                               (_internalWeightTestWorkflowItem.Result == (Result.Pass) ||
                               _internalWeightTestWorkflowItem.Result == (Result.Undefined) ||
                               _internalWeightTestWorkflowItem.Result == (Result.Abort));
                    }
                }

                return false;
            }
        }



        public override bool CanStartItem(IWorkflowItem item)
        {
            if (item == _doorOperationTestWorkflowItem)
            {
                return (InspectionWorkflowItem.Result == Result.Pass ||
                        InspectionWorkflowItem.Result == Result.Undefined ||
                        InspectionWorkflowItem.Result == Result.Abort);
            }
            else if (item == _internalWeightTestWorkflowItem)
            {
                return (_doorOperationTestWorkflowItem.Result == Result.Pass ||
                        _doorOperationTestWorkflowItem.Result == Result.Undefined ||
                        _doorOperationTestWorkflowItem.Result == Result.Abort);
            }
            else
            {
                // Cleaning and inspection are handled by the base class, which throws for any item
                // it does not own.
                return base.CanStartItem(item);
            }
        }
    }
}
