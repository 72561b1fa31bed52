/*
 * Provides the window variant of the external-weight ABA repeatability activity for this balance
 * family. It passes every service straight to its base class and adds no behavior of its own.
 */
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External.Window;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Specification;
using IRecordService = PRIRONOR.Calralio.Record.IRecordService;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.ABA.External
{
    public class WindowExternalRepeatabilityAbaTestActivity : WindowExternalRepeatabilityAbaBaseTestActivity
    {
        /// <summary>
        /// The parameter list and order match ExternalRepeatabilityAbaTestActivity.
        /// </summary>
        public WindowExternalRepeatabilityAbaTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, IBalanceInfo balanceInfo, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceModeManager, balanceInfo, core, weightProvider, testSpecificationProvider)
        {
        }
    }
}
