/*
 * Concrete linearity absolute test activity whose behaviour all sits in
 * LinearityAbsoluteBaseTestActivity; this class only passes on the record service, balance, mode
 * manager, core, weight provider and test specification provider.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Absolute
{
    public class LinearityAbsoluteTestActivity : LinearityAbsoluteBaseTestActivity
    {
        public LinearityAbsoluteTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider)
        {
        }
    }
}
