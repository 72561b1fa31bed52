using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;

namespace PRIRONOR.Calralio.Balance.Workflow.AsLeftTest.Mc
{
    /// <summary>
    /// Dashboard of the mass comparator as-left tests.
    /// </summary>
    public class McAsLeftTestActivity : AsLeftTestBaseActivity
    {
        public McAsLeftTestActivity(AsLeftTestBaseExecutable workflowExecutable) : base(workflowExecutable)
        {
        }
    }
}
