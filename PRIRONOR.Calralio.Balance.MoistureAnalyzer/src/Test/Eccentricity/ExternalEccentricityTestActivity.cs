/*
 * Adapts the shared eccentricity test to the moisture analyzer by defining only how the current
 * weight is read. The test flow comes from EccentricityBaseTestActivity, which receives all six
 * dependencies unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.Eccentricity
{
    public class ExternalEccentricityTestActivity : EccentricityBaseTestActivity
    {
        public ExternalEccentricityTestActivity(IRecordService recordService, IBalance balance, ICore core, IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, core, balanceModeManager, weightProvider, testSpecificationProvider)
        {
        }

        /// <summary>
        /// Overrides the base hook for reading a weight. It awaits
        /// WeightProvider.GetCurrentSiWeight with the caller's token and the fixed value 500, and
        /// returns that sample as is.
        /// </summary>
        protected override async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            return await WeightProvider.GetCurrentSiWeight(cancellationToken, 500);
        }
    }
}
