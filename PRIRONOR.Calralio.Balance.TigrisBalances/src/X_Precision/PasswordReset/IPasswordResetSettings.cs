#region

using System.Resources;
using PRIRONOR.Calralio;

#endregion

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.PasswordReset {
    /// <summary>
    /// Same members as the TigrisBalances settings but a separate type, so instances do not convert
    /// between the two.
    /// </summary>
    public interface IPasswordResetSettings {

        /// <summary>
        /// Selected Admin
        /// </summary>
        bool IsAdminSelected { get; set; }

        /// <summary>
        /// Selected Terminal
        /// </summary>
        bool IsTerminalSelected { get; set; }

        /// <summary>
        /// Selected Bridge
        /// </summary>
        bool IsBridgeSelected { get; set; }

        /// <summary>
        /// When True the Admin account status is going to be reset
        /// </summary>
        bool ResetAdminStatus { get; set; }

        /// <summary>
        /// When True the Terminal account status is going to be reset
        /// </summary>
        bool ResetTerminalStatus { get; set; }

        /// <summary>
        /// When Ture the Bridge account status is going to be reset
        /// </summary>
        bool ResetBridgeStatus { get; set; }
    }
}
