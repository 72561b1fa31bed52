#region

using System.Resources;
using PRIRONOR.Calralio;

#endregion

namespace PRIRONOR.Calralio.Balance.TigrisBalances.PasswordReset {
    /// <summary>
    /// The three Is...Selected flags choose accounts and the three Reset...Status flags request a
    /// status reset, each pair for Admin, Terminal and Bridge.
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
