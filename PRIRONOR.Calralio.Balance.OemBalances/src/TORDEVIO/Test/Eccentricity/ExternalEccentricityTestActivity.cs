/*
 * Specialises the shared eccentricity test for TORDEVIO balances so that each weight sample is
 * read from the injected IWeightProvider. All other test behaviour comes from
 * EccentricityBaseTestActivity.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.OemBalances.TORDEVIO.Test.Eccentricity
{
    public class ExternalEccentricityTestActivity : EccentricityBaseTestActivity
    {
        public ExternalEccentricityTestActivity(IRecordService recordService,
                                                IBalance balance,
                                                ICore core,
                                                IBalanceModeManager balanceModeManager,
                                                IWeightProvider weightProvider,
                                                ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, core, balanceModeManager, weightProvider, testSpecificationProvider)
        { }

        protected override async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            // Samples are read through the weight provider passed to the constructor, and
            // cancellation is passed on to it.
            return await WeightProvider.GetCurrentWeight(cancellationToken);
        }
    }
}
