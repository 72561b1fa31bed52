/*
 * Chooses, once during initialization, how the level sensitivity adjustment reads the current
 * weight, based on whether the balance reports a terminal. The chosen reader is stored in a
 * delegate that GetCurrentWeight calls on every read, so no branch is repeated per read. With a
 * terminal, the sample from GetCurrentSiuWeight is returned as is, with no unit change.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Adjustment.LevelSensitivityAdjustment
{
    public class LevelSensitivityAdjustmentActivity : PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentActivity
    {
        private delegate Task<IWeightSample> GetCurrentWeightDelegate(CancellationToken cancellationToken); //delegate for update the value very loop without if
        private GetCurrentWeightDelegate _getCurrentWeight;//delegate for update the value very loop without if

        public LevelSensitivityAdjustmentActivity(IBalance balance,
            ITestSpecificationProvider testSpecificationProvider, ICore core, IRecordService recordService,
            IWeightProvider weightProvider) :
            base(balance, testSpecificationProvider, core, recordService, weightProvider)
        {

        }

        protected override async Task OnInitializeAsync(
            CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            // Requires the concrete Balance type; another IBalance implementation throws
            // InvalidCastException on this cast.
            if (await ((Balance)Balance).HasTerminal(cancellationToken)) 
            {
                _getCurrentWeight = GetCurrentWeightWithTerminal;
            }
            else
            {
                _getCurrentWeight = GetCurrentWeightWithoutTerminal;
            }
        }

        protected override async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            // Throws NullReferenceException if called before OnInitializeAsync has set the
            // delegate.
            return await _getCurrentWeight(cancellationToken);
        }
        private async Task<IWeightSample> GetCurrentWeightWithTerminal(CancellationToken cancellationToken)
        {
            // Also requires the concrete WeightProvider type for the terminal reading.
            return await ((WeightProvider)WeightProvider).GetCurrentSiuWeight(cancellationToken);
        }

        private async Task<IWeightSample> GetCurrentWeightWithoutTerminal(CancellationToken cancellationToken)
        {
            return await WeightProvider.GetCurrentSiWeight(cancellationToken,500);
        }
    }
}
