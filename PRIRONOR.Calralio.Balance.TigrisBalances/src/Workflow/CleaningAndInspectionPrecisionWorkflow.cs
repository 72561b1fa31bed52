/*
 * Adds only an internal weight test after cleaning and inspection, with no door test, and the
 * weight test may start once inspection has a result. Finishing needs the base conditions plus a
 * Pass or Undefined weight test result, unless the weight test is optional.
 */
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Test.InternalWeightTest;
using PRIRONOR.Calralio.Workflow;
using System.Linq;
using Result = PRIRONOR.Calralio.ExecutorResult;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Workflow
{
    public class CleaningAndInspectionPrecisionWorkflow : CleaningAndInspectionWorkflow
    {
        private readonly ActivityWorkflowItem _internalWeightTestWorkflowItem;

        public CleaningAndInspectionPrecisionWorkflow(IActivityFactory activityFactory, IBalanceInfo balanceInfo) : base(
            activityFactory)
        {
            var chapter = Chapters.First();
            _internalWeightTestWorkflowItem = new ActivityWorkflowItem(activityFactory,
                typeof(InternalWeightTestWithFallbackActivity), chapter, null)
            {
                IsMandatory = !balanceInfo.IsApprovedModel
            };
            _internalWeightTestWorkflowItem.Completed += Activity_Completed;
            chapter.AddItem(_internalWeightTestWorkflowItem);
        }

        /// <summary>
        /// Abort is not accepted here, so an aborted mandatory weight test blocks finishing.
        /// </summary>
        public override bool CanFinish =>
            base.CanFinish && (!_internalWeightTestWorkflowItem.IsMandatory ||
                               _internalWeightTestWorkflowItem.Result == (Result.Pass) ||
                               _internalWeightTestWorkflowItem.Result == (Result.Undefined));

        public override bool CanStartItem(IWorkflowItem item)
        {
            if (item == _internalWeightTestWorkflowItem)
            {
                return (InspectionWorkflowItem.Result == Result.Pass ||
                        InspectionWorkflowItem.Result == Result.Undefined ||
                        InspectionWorkflowItem.Result == Result.Abort);
            }
            else
            {
                return base.CanStartItem(item);
            }
        }
    }
}
