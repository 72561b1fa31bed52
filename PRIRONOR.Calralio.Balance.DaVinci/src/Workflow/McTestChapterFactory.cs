/*
 * Specializes the shared MC test chapter factory: each of the four adjustment overrides asks the
 * base GetWorkflowItem for an item built on this assembly's own activity type, passing chapter and
 * isMandatory through unchanged. Items not overridden here come from the base factory.
 */
using PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.DaVinci.Workflow
{
    public class McTestChapterFactory : Balance.Workflow.McTestChapterFactory
    {
        public McTestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
            : base(activityFactory, builtInWeights, core)
        {
        }

        /// <summary>
        /// LinearityAdjustmentActivity resolves through the DaVinci Adjustment.Linearity using
        /// directive above, so this chapter runs the DaVinci activity.
        /// </summary>
        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return base.GetWorkflowItem(typeof (LinearityAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetStandardAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return base.GetWorkflowItem(typeof (StandardAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetInternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter,
            bool isMandatory)
        {
            return base.GetWorkflowItem(typeof (InternalServiceSensitivityAdjustmentActivity), chapter, isMandatory);
        }

        /// <summary>
        /// Only the internal sensitivity items are replaced; there is no external service
        /// sensitivity override here.
        /// </summary>
        public override IWorkflowItem GetInternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return base.GetWorkflowItem(typeof (InternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
        }
    }
}
