using PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Linearity;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.Workflow
{
    /// <summary>
    /// Same as the factory without internal weights, except that linearity adjustment uses the JALRATO
    /// activity.
    /// </summary>
    public class JalratoTestChapterFactory : TestChapterFactoryWithoutInternalWeights
    {
        public JalratoTestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) :
            base(activityFactory, builtInWeights, core)
        {
        }


        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(LinearityJalratoAdjustmentActivity), chapter, isMandatory);
        }
    }
}
