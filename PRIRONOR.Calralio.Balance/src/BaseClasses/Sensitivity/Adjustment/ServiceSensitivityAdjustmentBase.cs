using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment
{
    /// <summary>
    /// Provides a base implementation of a sensitivity adjustment that requires the service mode of the instrument.
    /// </summary>
    public abstract class ServiceSensitivityAdjustmentBase : SensitivityAdjustmentBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="ServiceSensitivityAdjustmentBase" />.
        /// </summary>
        /// <param name="balance">The instrument to execute the sensitivity adjustment on.</param>
        /// <param name="balanceModeManager">The balance mode manager.</param>
        public ServiceSensitivityAdjustmentBase(IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
        }
        #endregion

        #region Counters

        /// <summary>
        /// The locks, re-references and user sensitivity weight the balance counts during an adjustment run; the
        /// OEM balances clear them before each run.
        /// </summary>
        protected int LockCount { get; set; }

        protected int RereferenceCount { get; set; }

        protected decimal UserSensitivityWeight { get; set; }

        #endregion

        #region Balance Mode

        /// <summary>
        /// Ensures that the balance operational mode is the expected one for measurements.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token to observe.</param>
        /// <returns>The async task.</returns>
        public override async Task EnsureModeAsync(CancellationToken cancellationToken)
        {
            // Each progress report from the mode manager is mapped to a state. Success becomes
            // SettingsConfirmed, and any other report shows the wait for an approved switch to
            // service mode.
            await BalanceModeManager.EnsureModeAsync(BalanceMode.Service, state => State = state == BalanceModeManagerState.Success ? 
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
