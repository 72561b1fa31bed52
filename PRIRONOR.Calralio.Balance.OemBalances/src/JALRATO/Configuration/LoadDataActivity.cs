/*
 * Specialises the shared workflow LoadDataActivity for JALRATO balances by passing its executable
 * and core straight to the base class.
 */
using PRIRONOR.Calralio.Balance.Workflow.Configuration;

namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Configuration
{
    public class LoadDataActivity : PRIRONOR.Calralio.Balance.Workflow.Configuration.LoadDataActivity
    {
        public LoadDataActivity(LoadDataExecutable executable, ICore core) : base(executable, core)
        { }
    }
}
