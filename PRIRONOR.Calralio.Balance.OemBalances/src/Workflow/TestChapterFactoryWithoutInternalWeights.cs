/*
 * Adjustment factory for balances without internal weights. Sensitivity adjustments use the
 * external service and external user JALRATO activities, always as mandatory items. The standard
 * adjustment is turned off.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalService;
using PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.Workflow
{
    public class TestChapterFactoryWithoutInternalWeights : TestChapterFactory
    {
        public TestChapterFactoryWithoutInternalWeights(IActivityFactory activityFactory,
            IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core)
        {
        }
        protected override List<IWorkflowItem> GetAdjustmentListForFailedExternalSensitivityTest(Chapter chapter)
        {
            return new List<IWorkflowItem>
            {
                GetWorkflowItem(typeof(ExternalServiceSensitivityJalratoAdjustmentActivity), chapter, true),
                GetWorkflowItem(typeof(ExternalUserSensitivityJalratoAdjustmentActivity), chapter, true)
            };
        }


        protected override IWorkflowItem GetServiceSensitivityAdjustmentWorkflowItem(Chapter chapter)
        {
            return GetWorkflowItem(typeof(ExternalServiceSensitivityJalratoAdjustmentActivity), chapter, true);
        }


        protected override IWorkflowItem GetUserSensitivityAdjustmentWorkflowItem(Chapter chapter)
        {
            return GetWorkflowItem(typeof(ExternalUserSensitivityJalratoAdjustmentActivity), chapter, true);
        }


        /// <summary>
        /// Returning null drops the standard step, because the base CreateAdjustmentChapter skips a
        /// null item. A StandardCalibration state of All therefore adds nothing on its own.
        /// </summary>
        public override IWorkflowItem GetStandardAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return null;
        }

    }
}
