using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Eccentricity.MC
{
    /// <summary>
    /// The mass comparator eccentricity test of these balances: the test of the base with this family's settings,
    /// whose test weight and tolerance are bound by the balance's capacity.
    /// </summary>
    public class McEccentricityTestActivity : McEccentricityBaseTestActivity
    {
        public McEccentricityTestActivity(IRecordService recordService, IBalance balance, IBalanceInfo balanceInfo, ICore core,
            IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceInfo, core, balanceModeManager, weightProvider, testSpecificationProvider, null,
                new McEccentricityTestSettings())
        {
        }

        public McEccentricityTestSettings McEccTestSettings => (McEccentricityTestSettings)Settings;
    }
}
