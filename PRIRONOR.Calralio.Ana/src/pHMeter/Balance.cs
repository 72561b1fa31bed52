/*
 * Adapts the shared SICS balance for the pH meter. It passes every dependency unchanged to the
 * base balance, then registers this assembly's AnaText resources with the localization manager
 * under "Ana".
 */
using PRIRONOR.Calralio.Ana.Properties;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Ana.pHMeter
{
    public class Balance : PRIRONOR.Calralio.Sics.Balance.Balance
    {
        public Balance(ISicsClient sicsClient, ModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier, BuiltInWeights builtInWeights, ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
        {
            // The "Ana:" keys of the pH meter's records.
            LocalizationManager.RegisterResourceManager(AnaText.ResourceManager, "Ana");
        }
    }
}
