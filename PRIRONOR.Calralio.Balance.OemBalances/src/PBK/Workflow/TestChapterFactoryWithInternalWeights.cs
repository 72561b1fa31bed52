/*
 * PBK chapter factory whose sensitivity adjustments are all the internal variants. After a failed
 * external sensitivity or differential linearity test, it schedules standard, internal service
 * sensitivity and internal user sensitivity adjustments, all mandatory and in that order. The
 * service and user sensitivity lookups also return the mandatory internal items.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.OemBalances.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Workflow
{
    public class TestChapterFactoryWithInternalWeights : TestChapterFactory
    {
        public TestChapterFactoryWithInternalWeights(IActivityFactory activityFactory, IBuiltInWeights builtInWeights,
            ICore core)
            : base(activityFactory, builtInWeights, core)
        {
        }

        protected override List<IWorkflowItem> GetAdjustmentListForFailedExternalSensitivityTest(Chapter chapter)
        {
            return new List<IWorkflowItem>
            {
                GetStandardAdjustmentWorkflowItem(chapter, true),
                GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true),
                GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true)
            };
        }

        protected override IWorkflowItem GetServiceSensitivityAdjustmentWorkflowItem(Chapter chapter)
        {
            // The mandatory flag is always true here, whatever the caller's context.
            return GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true);
        }

        protected override IWorkflowItem GetUserSensitivityAdjustmentWorkflowItem(Chapter chapter)
        {
            return GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true);
        }
    }
}
