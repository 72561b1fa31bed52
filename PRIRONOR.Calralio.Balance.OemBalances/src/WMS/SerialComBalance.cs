/*
 * Balance reached over a serial connection that adds nothing of its own. It passes every
 * dependency to the WMS balance, which supplies the SICS weight, unit and version commands.
 */
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMS
{
    public class SerialComBalance : Balance
    {
        #region CTOR

        public SerialComBalance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer,
            IEventNotifier eventNotifier, I14Reader i14Reader, IBuiltInWeights builtInWeights, ICore core)
            : base(sicsClient, modelDecomposer, eventNotifier, i14Reader, builtInWeights, core)
        {
        }

        #endregion
    }
}
