/*
 * Specializes the shared eccentricity adjustment activity so that some failures are absorbed
 * instead of ending the activity. If base initialization throws, the activity sets its error flag,
 * moves to ForceAdjustmentRequired and logs the message without rethrowing. To get the display
 * unit it asks the balance first. If that fails, it falls back to the unit carried by the current
 * weight reading, and rethrows only when that reading is out of range.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Specification;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Eccentricity
{
    public class EccentricityAdjustmentActivity : Calralio.Balance.Adjustment.Eccentricity.EccentricityAdjustmentActivity
    {
        private Logger _logger = new Logger();

        public EccentricityAdjustmentActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, ICore core, IMediaManager mediaManager):
            base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider, core, mediaManager)
        {

        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                await base.OnInitializeAsync(cancellationToken);
            }
            catch (System.Exception e)
            {
                // Because the exception is swallowed, the activity stays alive. The view model
                // treats ForceAdjustmentRequired as a state where the user may proceed and close.
                ErrorState = ErrorState.Error;
                State = EccentricityState.ForceAdjustmentRequired;
                _logger.Error(e.Message);
            }
        }

        protected override async Task<Unit> GetDisplayUnitAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The balance query is cancelled through the activity's own token source, while
                // the fallback below uses the caller's token.
                return await Balance.GetDisplayUnitAsync(CancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                var currentWeight = await WeightProvider.GetCurrentWeight(cancellationToken);
                if (currentWeight.LoadRange == LoadRange.OutOfRange)
                {
                    // A bare throw rethrows the original balance exception with its stack, not
                    // anything from the weight reading.
                    throw;
                }

                return currentWeight.DisplayUnit;
            }
        }
    }
}
