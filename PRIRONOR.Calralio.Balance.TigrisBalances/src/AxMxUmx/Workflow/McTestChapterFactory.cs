/*
 * Supplies the MC chapter factory with this family's activity types: each override hands one
 * activity type, with the caller's chapter and mandatory flag, to the base GetWorkflowItem and
 * returns the result. None of these members adds items to chapters or decides which items are
 * used, and the class keeps no state of its own.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Linearity.General;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalService;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalUser;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.Internal;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Sensitivity.MC;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using BalanceText = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow
{
    /// <summary>
    /// Maps the adjustment and test slots of the base factory to the activity types of this balance
    /// family.
    /// </summary>
    public class McTestChapterFactory : Calralio.Balance.TigrisBalances.Workflow.McTestChapterFactory
    {
        /// <summary>
        /// Nothing is stored here; every dependency goes straight to the base factory.
        /// </summary>
        public McTestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core)
        {
        }

        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            // Uses the general linearity adjustment activity, the same type the TestChapterFactory
            // in this namespace maps this slot to.
            return GetWorkflowItem(typeof(GeneralLinearityAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetStandardAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(StandardAdjustmentActivity), chapter, isMandatory);
        }

        /// <summary>
        /// Service and user sensitivity adjustments map to separate internal activities, the same
        /// types the TestChapterFactory in this namespace uses for its built-in weight path.
        /// </summary>
        public override IWorkflowItem GetInternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(InternalServiceSensitivityAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetInternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(InternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
        }

        /// <summary>
        /// Unlike the public adjustment getters, the repeatability and MC sensitivity test getters
        /// are protected, so only this class and its subclasses can call them.
        /// </summary>
        protected override IWorkflowItem GetRepeatabilityABAInternalTestWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(InternalRepeatabilityAbaTestActivity), chapter, isMandatory);
        }

        protected override IWorkflowItem GetMcSensitivityTestWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(McSensitivityTestActivity), chapter, isMandatory);
        }

        /// <summary>
        /// Display name used to find the MC sensitivity test by name, so it has to match the
        /// activity the item factory creates.
        /// </summary>
        protected override string GetMcSensitivityTestDisplayName
        {
            get
            {
                // Resolved on each read through the inherited GetActivityDisplayName; nothing is
                // cached.
                return GetActivityDisplayName(typeof(McSensitivityTestActivity));
            }
        }
    }
}
