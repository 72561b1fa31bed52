using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;

namespace PRIRONOR.Calralio.Balance.Workflow.AsLeftTest
{
    /// <summary>
    /// Dashboard activity for the plain as-left executable.
    /// </summary>
    public class AsLeftTestActivity : AsLeftTestBaseActivity
    {
        public AsLeftTestActivity(AsLeftTestBaseExecutable workflowExecutable, IMediaManager mediaManager, IBalance balance) : base(workflowExecutable)
        {
        }
    }
}
