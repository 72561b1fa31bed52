/*
 * Defines the external-weight eccentricity test activity as a subclass of
 * EccentricityBaseTestActivity that only supplies a display title and hands every injected service
 * straight to the base constructor.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Eccentricity
{
    public class ExternalEccentricityTestActivity : EccentricityBaseTestActivity
    {
        /// <summary>
        /// Overrides the base Name so this variant shows its own title, read from the Text
        /// resources on each access.
        /// </summary>
        public override string Name
        {
            get { return Properties.Text.ExternalEccentricityTestTitle; }
        }

        public ExternalEccentricityTestActivity(IRecordService recordService, IBalance balance, ICore core,
            IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider) :
            base(recordService, balance, core, balanceModeManager, weightProvider, testSpecificationProvider)
        {
        }
    }
}
