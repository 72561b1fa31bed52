/*
 * Eccentricity test activity for this balance family that adds no behaviour of its own. It passes
 * the record service, balance, core, mode manager, weight provider and test specification provider
 * unchanged to the base eccentricity test activity.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Test.Eccentricity
{
    public class ExternalEccentricityTestActivity : EccentricityBaseTestActivity
    {
        #region Constructors

        public ExternalEccentricityTestActivity(IRecordService recordService, IBalance balance, ICore core, IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
          : base(recordService, balance, core, balanceModeManager, weightProvider, testSpecificationProvider)
        {
        }

        #endregion Constructors
    }
}
