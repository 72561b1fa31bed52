/*
 * PBK external sensitivity test activity that adds no behavior. Its constructor forwards its
 * dependencies to the base and casts the weight provider to Weighing.IWeightProvider, which throws
 * InvalidCastException if the object does not implement that interface.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Test.Sensitivity.External
{
    public class ExternalSensitivityTestActivity : SensitivityTestBaseActivity
    {
        public ExternalSensitivityTestActivity(IRecordService recordService, IBalance balance,
            IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider)
            : base(
                recordService, balance, balanceModeManager, core, (Weighing.IWeightProvider)weightProvider, testSpecificationProvider)
        {
        }
    }
}
