/*
 * Password reset activity states, from initial and ready through mode switching and resetting to
 * error or finished.
 */
#region

using System.Resources;
using PRIRONOR.Calralio;

#endregion

namespace PRIRONOR.Calralio.Balance.TigrisBalances.PasswordReset {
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
