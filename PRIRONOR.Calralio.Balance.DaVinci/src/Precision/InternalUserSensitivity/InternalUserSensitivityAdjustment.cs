/*
 * Precision internal user sensitivity adjustment that inherits all of its adjustment behaviour and
 * adds only null checks for the SICS client and the built-in weights.
 */
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.DaVinci.Precision.InternalUserSensitivity
{
    public class InternalUserSensitivityAdjustment : PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        /// <param name="sicsClient">for basic class</param>
        /// <param name="builtInWeights">for basic class</param>
        /// <param name="balance">for basic class</param>
        /// <param name="balanceModeManager">for basic class</param>
        public InternalUserSensitivityAdjustment(ISicsClient sicsClient, IBuiltInWeights builtInWeights, IBalance balance, IBalanceModeManager balanceModeManager)
         : base (sicsClient, builtInWeights, balance, balanceModeManager)
        {
            // These checks run after the base constructor, because the base initializer executes
            // first, so the base has already received the arguments; balance and
            // balanceModeManager are not checked.
            if (sicsClient == null) throw new System.ArgumentNullException(nameof(sicsClient));
            if (builtInWeights == null) throw new System.ArgumentNullException(nameof(builtInWeights));
            _sicsClient = sicsClient;
        }
    }
}
