/*
 * Runs the external sensitivity test with a weight reading chosen by whether the balance reports a
 * terminal. OnInitializeAsync asks the balance once and stores one of two reading methods in a
 * delegate, and every GetCurrentWeight call goes through that delegate, so initialization must
 * finish before any reading is taken. With a terminal, the reading comes from the concrete weight
 * provider's SIU method; without one, it comes from the SI method with 500 passed along.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Test.Sensitivity
{
    public class ExternalSensitivityTestActivity : Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivity
    {
        public ExternalSensitivityTestActivity(IRecordService recordService, IBalance balance, 
            IBalanceModeManager balanceModeManager,
            ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
            :base(recordService,balance,balanceModeManager,core, weightProvider, testSpecificationProvider)
        {
        }

        private delegate Task<IWeightSample> GetCurrentWeightDelegate(CancellationToken cancellationToken);

        /// <summary>
        /// Null until OnInitializeAsync has run; it is set once there and not changed afterwards.
        /// </summary>
        private GetCurrentWeightDelegate _getCurrentWeight;

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync( cancellationToken);

            // Casts to the concrete Balance, so this activity only works with that balance type.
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
            return await _getCurrentWeight(cancellationToken);
        }

        private async Task<IWeightSample> GetCurrentWeightWithTerminal(CancellationToken cancellationToken)
        {
            return await ((WeightProvider)WeightProvider).GetCurrentSiuWeight(cancellationToken);
        }

        private async Task<IWeightSample> GetCurrentWeightWithoutTerminal(CancellationToken cancellationToken)
        {
            return await WeightProvider.GetCurrentSiWeight(cancellationToken, 500);
        }
    }
}
