/*
 * Runs a firmware update state machine for a balance reached through a SICS client, where each
 * ProceedAsync call advances one step from State. From Detected it reads the hardware
 * identification if the core is active, then moves to UpdateModeRequired. From there it unlocks
 * the XP3100 command set, sends the boot monitor command, waits, and calls UpdateAsync only when
 * Firmware is set. Failures are logged and rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.FirmwareUpdater;

namespace PRIRONOR.Calralio.Balance.OemBalances.FirmwareUpdate
{
    /// <inheritdoc />
    public class FirmwareUpdater : FirmwareUpdaterBase
    {
        /// <inheritdoc />
        public FirmwareUpdater(ISicsClient sicsClient, ICore core)
            : base(sicsClient, core)
        {
        }

        /// <inheritdoc />
        public override async Task ProceedAsync(CancellationToken cancellationToken)
        {
            switch (State)
            {
                case FirmwareUpdaterState.Detected:
                    // Cleared on detection so the flag reflects only a boot monitor entry made
                    // after this point.
                    UpdateModeEntered = false;
                    // When the core is not active, no identification is read, Identification keeps
                    // its previous value, and the state still advances.
                    if (Core.CoreState == CoreState.Active)
                    {
                        InternalSicsProcessor = SicsProcessor;
                        await this.GetHardwareIdentification(cancellationToken);
                    }

                    State = FirmwareUpdaterState.UpdateModeRequired;
                    break;

                case FirmwareUpdaterState.UpdateModeRequired:
                case FirmwareUpdaterState.ResetRequired:
                    await this.EnterUpdateModeAsync(cancellationToken);
                    break;

                case FirmwareUpdaterState.UpdateModeEntered:
                case FirmwareUpdaterState.Updating:
                case FirmwareUpdaterState.Updated:
                case FirmwareUpdaterState.Recovering:
                case FirmwareUpdaterState.ErrorRecoveryRequired:
                    // A call in any state from update mode onward throws, including
                    // ErrorRecoveryRequired.
                    throw new InvalidOperationException();

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <inheritdoc />
        protected override Task BaudRateTestAndConnect(CancellationToken cancellationToken)
        {
            // NOTE: No baud rate test
            return Task.FromResult(0);
        }

        /// <inheritdoc />
        public override Task Reset(CancellationToken cancellationToken)
        {
            // Forces Detected and runs that step at once, so Reset ends in UpdateModeRequired when
            // it succeeds.
            this.State = FirmwareUpdaterState.Detected;
            return this.ProceedAsync(cancellationToken);
        }

        /// <inheritdoc />
        public override async Task EnterUpdateModeAsync(CancellationToken cancellationToken)
        {
            try
            {
                await this.EnterBootMonitorAsync(cancellationToken);
                // A cancellation during this 500 ms pause is treated like any other failure below.
                await Task.Delay(500, cancellationToken);

                this.State = FirmwareUpdaterState.UpdateModeEntered;
            }
            catch (Exception e)
            {
                Logger.Debug("Update failed", e);
                // After any failure, cancellation included, the next ProceedAsync call throws
                // InvalidOperationException.
                this.State = FirmwareUpdaterState.ErrorRecoveryRequired;
                throw;
            }

            // Reached only if the try block succeeded, so a failed entry leaves this false.
            this.UpdateModeEntered = true;

            if (this.Firmware != null)
            {
                await this.UpdateAsync(cancellationToken);
            }
            else
            {
                // Without firmware, the state falls back so the next ProceedAsync call enters the
                // boot monitor again.
                this.State = FirmwareUpdaterState.UpdateModeRequired;
            }
        }

        private async Task EnterBootMonitorAsync(CancellationToken cancellationToken)
        {
            try
            {
                await this.SicsClient.UnlockCommandSet(cancellationToken, CommandSet.XP3100);
                await new StatusCommand(this.SicsClient, "XP3100", null).ExecuteAsync(cancellationToken, false, false);
            }
            catch (Exception e)
            {
                Logger.Debug("XP Unlock failed", e);
                throw;
            }
        }

        private async Task GetHardwareIdentification(CancellationToken cancellationToken)
        {
            try
            {
                await this.SicsClient.UnlockCommandSet(cancellationToken, CommandSet.XP3100);
                var command = new HardwareIdentificationCommand(this.SicsClient);
                await command.ExecuteAsync(cancellationToken, false, false);
                this.Identification = command.HardwareId;
            }
            catch (Exception e)
            {
                Logger.Debug("Get Hardware ID failed", e);
                // A failed query clears any earlier identification before rethrowing.
                this.Identification = null;
                throw;
            }
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // NOTE: No implementation necessary
        }
    }
}
