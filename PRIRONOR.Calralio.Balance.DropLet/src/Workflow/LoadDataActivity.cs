/*
 * Dashboard activity for loading data; it keeps the executable typed so the view model can read
 * its CanFinish.
 */
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.DropLet.Workflow
{
    public class LoadDataActivity : WorkflowExecutableActivity
    {
        public LoadDataExecutable LoadDataExecutable { get; }

        public LoadDataActivity(LoadDataExecutable executable) : base(executable)
        {
            LoadDataExecutable = executable;
        }
    }
}
