/*
 * Absolute linearity test activity for this balance family that adds no behaviour of its own. It
 * passes the record service, balance, mode manager, core, weight provider and test specification
 * provider unchanged to the base absolute linearity activity.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Test.Linearity.Absolute
{
    public class LinearityAbsoluteTestActivity : LinearityAbsoluteBaseTestActivity
    {
        #region Constructors

        public LinearityAbsoluteTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
          : base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider)
        {
        }

        #endregion Constructors
    }
}
