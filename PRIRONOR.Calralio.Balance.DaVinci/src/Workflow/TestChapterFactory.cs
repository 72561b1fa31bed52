/*
 * Specializes the shared test chapter factory: each of the five adjustment overrides asks the base
 * GetWorkflowItem for an item built on this assembly's own activity type, forwarding chapter and
 * isMandatory unchanged. Items not overridden here come from the base factory.
 */
using PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.DaVinci.Workflow
{
    public class TestChapterFactory : Balance.Workflow.TestChapterFactory
    {
        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
            : base(activityFactory, builtInWeights, core)
        {
        }

        /// <summary>
        /// The typeof operands resolve through the DaVinci Adjustment using directives above, so
        /// each chapter item runs the DaVinci activity.
        /// </summary>
        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return base.GetWorkflowItem(typeof (LinearityAdjustmentActivity), chapter, isMandatory);
        }

        /// <summary>
        /// isMandatory is passed straight to the base, which decides how a mandatory item behaves.
        /// </summary>
        public override IWorkflowItem GetStandardAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return base.GetWorkflowItem(typeof (StandardAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetInternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter,
            bool isMandatory)
        {
            return base.GetWorkflowItem(typeof (InternalServiceSensitivityAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetInternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return base.GetWorkflowItem(typeof (InternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
        }

        /// <summary>
        /// Unlike the MC test factory, this one also replaces the external service sensitivity
        /// item.
        /// </summary>
        public override IWorkflowItem GetExternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter,
            bool isMandatory)
        {
            return
                base.GetWorkflowItem(typeof (ExternalServiceSensitivityAdjustmentActivity), chapter, isMandatory);
        }
    }
}
