using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment
{
    /// <summary>
    /// Provides a base implementation of a sensitivity adjustment that requires the user mode of the instrument.
    /// </summary>
    public abstract class UserSensitivityAdjustmentBase : SensitivityAdjustmentBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="UserSensitivityAdjustmentBase" />.
        /// </summary>
        /// <param name="balance">The instrument to execute the sensitivity adjustment on.</param>
        /// <param name="balanceModeManager">The balance mode manager.</param>
        public UserSensitivityAdjustmentBase(IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
        }

        #endregion

        #region Balance Mode

        /// <summary>
        /// Ensures that the balance operational mode is the expected one for measurements.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token to observe.</param>
        /// <returns>An async task.</returns>
        public override async Task EnsureModeAsync(CancellationToken cancellationToken)
        {
            // Works like the service variant but targets user mode. Success becomes
            // SettingsConfirmed, and every other report keeps the activity in
            // AwaitingApprovedModeSwitch.
            await BalanceModeManager.EnsureModeAsync(BalanceMode.User, state => State = state == BalanceModeManagerState.Success ?
                SensitivityAdjustmentState.SettingsConfirmed : SensitivityAdjustmentState.AwaitingApprovedModeSwitch, cancellationToken);
        }
        #endregion

        #region Execute

        /// <summary>
        /// Executes the adjustment of the instrument.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Async task to wait on.</returns>
        public abstract override Task Execute(CancellationToken cancellationToken);

        #endregion
    }
}
