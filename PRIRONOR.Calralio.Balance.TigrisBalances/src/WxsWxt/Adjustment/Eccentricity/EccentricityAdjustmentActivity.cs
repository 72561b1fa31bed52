/*
 * Picks, once during initialization, how the eccentricity adjustment reads the current weight. It
 * asks the balance whether a terminal is attached and stores the matching reader in a delegate, so
 * each later read goes straight to it. With a terminal, the reading comes from GetCurrentSiuWeight
 * and is rebuilt with the display unit fetched at init; without one, GetCurrentSiWeight is used.
 * GetCurrentWeight only works after OnInitializeAsync has run, since the delegate is unset before
 * that.
 */
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Eccentricity;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;
using Unit = PRIRONOR.Calralio.Balance.Weighing.Unit;
using System.Threading.Tasks;
using System.Threading;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Adjustment.Eccentricity
{
    public class EccentricityAdjustmentActivity : PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Eccentricity.EccentricityAdjustmentActivity
    {
        private delegate Task<IWeightSample> GetCurrentWeightDelegate(CancellationToken cancellationToken); //delegate for update the value very loop without if
        private GetCurrentWeightDelegate _getCurrentWeight;//delegate for update the value very loop without if
        /// <summary>
        /// Only set when a terminal is present; unused otherwise.
        /// </summary>
        private Unit _displayUnit;

        public EccentricityAdjustmentActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, ICore core, IEventNotifier eventNotifier) : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider, core, eventNotifier)
        {
        }

        protected override async Task OnInitializeAsync(
            CancellationToken cancellationToken)
        {
            // Base setup runs first so Balance and WeightProvider are ready before the terminal
            // check.
            await base.OnInitializeAsync(cancellationToken);
            // Casting to the concrete Balance type means another IBalance implementation throws
            // InvalidCastException here.
            if (await ((Balance)Balance).HasTerminal(cancellationToken))
            {
                _getCurrentWeight = GetCurrentWeightWithTerminal;
                _displayUnit = await GetDisplayUnitAsync(cancellationToken);
            }
            else
            {
                _getCurrentWeight = GetCurrentWeightWithoutTerminal;
            }
        }

        protected override async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            // Calling this before initialization throws NullReferenceException because the
            // delegate is still null.
            return await _getCurrentWeight(cancellationToken);
        }
        private async Task<IWeightSample> GetCurrentWeightWithTerminal(CancellationToken cancellationToken)
        {
            IWeightSample weightSample = await ((WeightProvider)WeightProvider).GetCurrentSiuWeight(cancellationToken);
            // Keeps reading, load range and stability but replaces the unit with the display unit
            // read at init.
            return new WeightSample(weightSample.Reading, weightSample.LoadRange, weightSample.IsStable, _displayUnit);
        }

        private async Task<IWeightSample> GetCurrentWeightWithoutTerminal(CancellationToken cancellationToken)
        {
            return await WeightProvider.GetCurrentSiWeight(cancellationToken,500);
        }
    }
}
