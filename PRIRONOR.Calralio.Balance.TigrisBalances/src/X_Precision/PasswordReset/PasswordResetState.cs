/*
 * Password reset states for X_Precision balances, with the same members in the same order as the
 * general PasswordReset enum.
 */
#region

using System.Resources;
using PRIRONOR.Calralio;

#endregion

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.PasswordReset {
    public enum PasswordResetState {
        Initial,
        Ready,
        SwitchingMode,
        AwaitingApprovedModeSwitch,
        Resetting,
        Error,
        ReadyToFinish,
        Finished
    }
}
