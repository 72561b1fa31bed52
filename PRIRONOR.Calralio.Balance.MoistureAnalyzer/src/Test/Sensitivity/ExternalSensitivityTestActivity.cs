/*
 * Gives the moisture analyzer its own version of the general external sensitivity test. Its only
 * change is how the current weight is read, and the rest of the flow is inherited.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.Sensitivity
{
    /// <summary>
    /// The base class is named in full because, inside this namespace, the bare name
    /// ExternalSensitivityTestActivity would resolve to this class itself.
    /// </summary>
    public class ExternalSensitivityTestActivity : PRIRONOR.Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivity
    {
        #region Constructors (1) 

        public ExternalSensitivityTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider)
        { }

        #endregion Constructors 

        #region Methods (1) 

        // Protected Methods (1) 

        protected override async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            return await WeightProvider.GetCurrentSiWeight(cancellationToken, 500);
        }

        #endregion Methods 
    }
}
