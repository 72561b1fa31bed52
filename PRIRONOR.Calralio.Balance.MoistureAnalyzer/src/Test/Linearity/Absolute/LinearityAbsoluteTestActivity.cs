/*
 * Supplies the moisture analyzer's weight reading to the shared absolute linearity test.
 * LinearityAbsoluteBaseTestActivity keeps the test flow and gets the injected services through the
 * constructor.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.Linearity.Absolute
{
    public class LinearityAbsoluteTestActivity : LinearityAbsoluteBaseTestActivity
    {
        #region Constructors (1) 

        /// <summary>
        /// Forwards the six dependencies to the base constructor in the order received, with
        /// balanceModeManager before core.
        /// </summary>
        public LinearityAbsoluteTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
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
