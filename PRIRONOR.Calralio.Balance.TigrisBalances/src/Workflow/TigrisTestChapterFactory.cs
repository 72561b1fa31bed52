/*
 * Supplies Tigris-specific activity classes for the adjustment steps that the shared test chapter
 * factory defines. Each override passes an activity type, the chapter and the mandatory flag to
 * the inherited GetWorkflowItem, which builds the item. The class is abstract, so a derived
 * factory must complete it before it can be used.
 */
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Eccentricity;
using PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity.General;
using PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.ExternalService;
using PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.InternalService;
using PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Standard;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Workflow
{
    /// <summary>
    /// Maps each adjustment step to its Tigris activity type. Every item is built with no extra
    /// argument, and the caller decides whether it is mandatory.
    /// </summary>
    public abstract class TigrisTestChapterFactory : TestChapterBaseFactory
    {
        /// <summary>
        /// Hands all three dependencies unchanged to the base constructor; this class declares no
        /// fields of its own.
        /// </summary>
        public TigrisTestChapterFactory(IActivityFactory activityFactory,
                                        IBuiltInWeights builtInWeights,
                                        ICore core) : base(activityFactory, builtInWeights, core)
        {
        }

        public override IWorkflowItem GetEccentricityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            // The activity is chosen by its Type rather than an instance, so creating it is left
            // to the inherited GetWorkflowItem.
            return GetWorkflowItem(typeof(EccentricityAdjustmentActivity), chapter, isMandatory, null);
        }

        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            // Linearity maps to the general linearity activity, not to a variant tied to one
            // model.
            return GetWorkflowItem(typeof(GeneralLinearityAdjustmentActivity), chapter, isMandatory, null);
        }

        public override IWorkflowItem GetStandardAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(StandardAdjustmentActivity), chapter, isMandatory, null);
        }

        public override IWorkflowItem GetInternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            // Internal and external service sensitivity use separate activity types, so calling
            // the wrong override yields a different activity for the same chapter.
            return GetWorkflowItem(typeof(InternalServiceSensitivityAdjustmentActivity), chapter, isMandatory, null);
        }

        /// <summary>
        /// Provided for callers that use external service sensitivity. The MC adjustment chapters
        /// never request it.
        /// </summary>
        public override IWorkflowItem GetExternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(ExternalServiceSensitivityAdjustmentActivity), chapter, isMandatory, null);
        }
    }
}
