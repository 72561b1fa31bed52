/*
 * Test chapter factory that keeps the base factory's behaviour except for the external user
 * sensitivity adjustment item. It builds that item from the
 * ExternalUserSensitivityAdjustmentActivity in this namespace's Adjustment branch, with the given
 * chapter and mandatory flag.
 */
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LA.Workflow {
    public class TestChapterFactory : Calralio.Balance.BaseClasses.Workflow.TestChapterBaseFactory, ITestChapterFactory {
        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core) {
        }

        public override IWorkflowItem GetExternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory) => GetWorkflowItem(typeof(Adjustment.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
    }
}
