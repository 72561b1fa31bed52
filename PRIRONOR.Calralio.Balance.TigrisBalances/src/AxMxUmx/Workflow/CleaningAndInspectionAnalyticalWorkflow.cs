/*
 * Extends the cleaning and inspection workflow with a door operation test and an internal weight
 * test, appended to the first chapter in that order. CanStartItem chains them so each waits on the
 * result of the one before it: inspection, then door test, then weight test. CanFinish also
 * requires the door test to succeed and, for models that are not approved, the weight test as
 * well.
 */
using System.Linq;
using PRIRONOR.Calralio.Balance.Test.InternalWeightTest;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.DoorTest;
using PRIRONOR.Calralio.Balance.TigrisBalances.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow
{
    public class CleaningAndInspectionAnalyticalWorkflow : CleaningAndInspectionWorkflow
    {
        private readonly ActivityWorkflowItem _doorOperationTestWorkflowItem;
        private readonly ActivityWorkflowItem _internalWeightTestWorkflowItem;

        public CleaningAndInspectionAnalyticalWorkflow(IActivityFactory activityFactory, IBalanceInfo balanceInfo) :
            base(activityFactory)
        {
            // First() throws InvalidOperationException if the base workflow created no chapters.
            var firstChapter = Chapters.First();

            _doorOperationTestWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(DoorTestActivity),
                firstChapter, null)
            { IsMandatory = true };
            _doorOperationTestWorkflowItem.Completed += Activity_Completed;
            firstChapter.AddItem(_doorOperationTestWorkflowItem);

            // Mandatory only when the balance is not an approved model; otherwise CanFinish
            // ignores its result.
            _internalWeightTestWorkflowItem = new ActivityWorkflowItem(activityFactory, typeof(InternalWeightTestWithFallbackActivity),
                firstChapter, null)
            { IsMandatory = balanceInfo.IsApprovedModel == false };
            _internalWeightTestWorkflowItem.Completed += Activity_Completed;
            firstChapter.AddItem(_internalWeightTestWorkflowItem);
        }

        /// <summary>
        /// Performed counts for the door test but not for a mandatory weight test, which must be
        /// Passed or Saved.
        /// </summary>
        public override bool CanFinish =>
            base.CanFinish &&

            (_doorOperationTestWorkflowItem.Result == ExecutorResult.Passed ||
             _doorOperationTestWorkflowItem.Result == ExecutorResult.Saved ||
             _doorOperationTestWorkflowItem.Result == ExecutorResult.Performed) &&

            (!_internalWeightTestWorkflowItem.IsMandatory ||
             _internalWeightTestWorkflowItem.Result == ExecutorResult.Passed ||
             _internalWeightTestWorkflowItem.Result == ExecutorResult.Saved);

        public override bool CanStartItem(IWorkflowItem item)
        {
            if (item == _doorOperationTestWorkflowItem)
            {
                // A failed or not-yet-run inspection keeps the door test locked.
                return InspectionWorkflowItem.Result == ExecutorResult.Passed ||
                       InspectionWorkflowItem.Result == ExecutorResult.Saved ||
                       InspectionWorkflowItem.Result == ExecutorResult.Performed;
            }

            if (item == _internalWeightTestWorkflowItem)
            {
                return _doorOperationTestWorkflowItem.Result == ExecutorResult.Passed ||
                       _doorOperationTestWorkflowItem.Result == ExecutorResult.Saved ||
                       _doorOperationTestWorkflowItem.Result == ExecutorResult.Performed;
            }
             
            // Items other than the two added here follow the base rules.
            return base.CanStartItem(item);
        }
    }
}
