/*
 * Narfi compact balance that passes all its dependencies unchanged to CompactBalance and overrides
 * only the inclination query, so callers asking for the level state get a fixed answer instead of
 * a device reading.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics.Balance;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.Adjustment;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.DaVinci.Narfi;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi
{
    public class NarfiBalance : CompactBalance
    {
        public NarfiBalance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer, IEventNotifier eventNotifier, IBuiltInWeights builtInWeights, ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
        }

        public override async Task<InclinationState> GetInclinationState(CancellationToken cancellationToken)
        {
            await Task.FromResult(0);
            // Always reports in tolerance with no correction requested, whatever the real
            // inclination is.
            return InclinationState.MeasuringEquipmentDeviceInToleranceDoNotCorrect;
        }
    }
}
