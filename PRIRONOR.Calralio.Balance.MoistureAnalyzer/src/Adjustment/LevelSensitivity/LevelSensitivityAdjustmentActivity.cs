/*
 * Specializes the shared level-sensitivity adjustment activity for moisture analyzers. The
 * constructor forwards its dependencies unchanged, and the only change in behaviour is how the
 * balance is set to zero.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.LevelSensitivity
{
    public class LevelSensitivityAdjustmentActivity : PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentActivity
    {
        public LevelSensitivityAdjustmentActivity(IBalance balance,
                                                  ITestSpecificationProvider testSpecificationProvider,
                                                  ICore core,
                                                  IRecordService recordService,
                                                  IWeightProvider weightProvider)
            :base( balance, testSpecificationProvider, core, recordService, weightProvider )
        {
        }

        /// <summary>
        /// Zeroes the balance by awaiting its ZeroAsync with the caller's token, so cancellation
        /// reaches the balance call. Any exception from that call propagates unchanged.
        /// </summary>
        protected override async Task SetBalanceToZeroAsync(CancellationToken cancellationToken)
        {
            await Balance.ZeroAsync(cancellationToken);
        }
    }
}
