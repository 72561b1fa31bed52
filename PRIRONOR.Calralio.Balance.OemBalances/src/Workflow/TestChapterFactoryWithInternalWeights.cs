/*
 * Adjustment factory for balances with internal weights. After a failed sensitivity test it adds
 * the standard adjustment, then internal service and internal user sensitivity adjustments. It
 * uses the same internal items when adjustments come from the adjustment state the balance
 * reports.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.Workflow
{
    public class TestChapterFactoryWithInternalWeights : TestChapterFactory
    {
        public TestChapterFactoryWithInternalWeights(IActivityFactory activityFactory,
            IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core)
        {
        }


        /// <summary>
        /// The chapter shows these items in list order, so standard adjustment always comes before
        /// the two internal sensitivity steps. All three are mandatory.
        /// </summary>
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
            return GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true);
        }


        protected override IWorkflowItem GetUserSensitivityAdjustmentWorkflowItem(Chapter chapter)
        {
            return GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true);
        }

    }
}
