/*
 * Runs a firmware update over a serial boot monitor connection as a state machine that advances
 * one step per ProceedAsync call. From Init it disconnects an online core and moves to
 * CheckBootMonitor. The next call opens the last listed serial port in boot monitor mode, sends a
 * status command, waits, and reads the hardware identification. It then runs the base UpdateAsync,
 * or returns to CheckBootMonitor when no firmware is set. A failed connection leaves the state at
 * ProceedUpdateMode with ErrorState set, so a later call retries; Reset restarts from Init and
 * cancelling triggers a software restart.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.FirmwareUpdater;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex.FirmwareUpdate
{
    public class FirmwareUpdater : FirmwareUpdaterBase, IFirmwareUpdater
    {
        /// <summary>
        /// Backing field for ErrorState; Instruction reads it directly instead of through the
        /// property.
        /// </summary>
        private FirmwareUpdaterError _error;

        public FirmwareUpdaterError ErrorState
        {
            get { return _error; }
            set
            {
                // Notifying only on a real change stops the activity from re-raising State and
                // ErrorState when the same error is set again.
                if (value != _error)
                {
                    _error = value;
                    RaisePropertyChanged("ErrorState");
                }
            }
        }

        public FirmwareUpdater(ISicsClient sicsClient,
                               ICore core) 
            :base(sicsClient, core)
        {
        }

        public override async Task ProceedAsync(CancellationToken cancellationToken)
        {
            switch (State)
            {
                case FirmwareUpdaterState.Init:
                    // Cleared at the start so the flag only turns true once this attempt reaches
                    // update mode.
                    UpdateModeEntered = false;
                    // The core's online connection is dropped before the updater opens its own
                    // boot monitor connection.
                    if (Core.CoreState == CoreState.Online)
                    {
                        await SicsProcessor.Disconnect(cancellationToken, true);
                    }
                    State = FirmwareUpdaterState.CheckBootMonitor;
                    break;
                case FirmwareUpdaterState.CheckBootMonitor:
                case FirmwareUpdaterState.ProceedUpdateMode:
                    {
                        // The state is set and the error cleared before connecting, so Instruction
                        // shows Please wait during the attempt; a retry from ProceedUpdateMode
                        // passes through here again.
                        State = FirmwareUpdaterState.ProceedUpdateMode;
                        ErrorState = FirmwareUpdaterError.NoError;
                        bool success = await ReconnectBootMonitorAsync(cancellationToken); 
                        if (!success)
                        {
                            // The state stays ProceedUpdateMode, so Instruction asks for a
                            // connection and the next call retries from this case.
                            ErrorState = FirmwareUpdaterError.SetBootMonitorFailed;
                        }
                        else
                        {
                            State = FirmwareUpdaterState.UpdateMode;
                            UpdateModeEntered = true;
                            if (Firmware != null)
                            {
                                await UpdateAsync(cancellationToken);
                            }
                            else
                            {
                                // Without firmware nothing is written, so the updater returns to
                                // CheckBootMonitor and the next call reconnects again.
                                State = FirmwareUpdaterState.CheckBootMonitor;
                            }
                        }
                    }
                    break;
                case FirmwareUpdaterState.UpdateMode:
                case FirmwareUpdaterState.ProceedAwaitReboot:
                case FirmwareUpdaterState.ProceedSoftwareRestart:
                case FirmwareUpdaterState.AwaitReboot:
                case FirmwareUpdaterState.ProceedUpdaterFinished:
                    // ProceedAsync does not handle these states and throws if called in them.
                    throw new InvalidOperationException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Forces Init and runs that first step at once, so a successful Reset ends in
        /// CheckBootMonitor.
        /// </summary>
        public override Task Reset(CancellationToken cancellationToken)
        {
            State = FirmwareUpdaterState.Init;
            return ProceedAsync(cancellationToken);
        }

        /// <summary>
        /// Cancelling always hands over to the base SoftwareRestart, whatever the current state.
        /// </summary>
        public override async Task Canceled(CancellationToken cancellationToken)
        {
            await SoftwareRestart(cancellationToken);
        }

        /// <summary>
        /// Any failure is logged and leaves Identification null instead of throwing, so a failed ID
        /// query does not fail the reconnect.
        /// </summary>
        private async Task GetHardwareIdentification(CancellationToken cancellationToken)
        {
            try
            {
                var getHardwareIdCommand = new HardwareIdentificationCommand(InternalSicsProcessor);
                await getHardwareIdCommand.ExecuteAsync(cancellationToken);
                Identification = getHardwareIdCommand.HardwareId;
            }
            catch (Exception e)
            {
                Logger.Debug("Get Hardware ID failed", e);
                Identification = null;
            }
            
        }

        public override string Instruction
        {
            get
            {
                switch (State)
                {
                    case FirmwareUpdaterState.ProceedUpdateMode:
                        // After a boot monitor failure the user is asked to connect and click
                        // Next; otherwise they are told to wait.
                        return _error == FirmwareUpdaterError.SetBootMonitorFailed ? Text.AConnectionIsRequiredToProceedClickNext : Text.PleaseWait;
                    default:
                        return base.Instruction;
                }
            }
        }

        /// <summary>
        /// Returns true only when the status command, the wait and the identification step all
        /// complete. Exceptions from the status command onward, including cancellation during the
        /// delay, are logged and give false, while an exception from Connect propagates to the
        /// caller.
        /// </summary>
        private async Task<bool> ReconnectBootMonitorAsync(CancellationToken cancellationToken)
        {
            // An existing connected processor is not reused: it is released first so every
            // attempt opens a fresh boot monitor connection.
            if (InternalSicsProcessor != null && InternalSicsProcessor.IsConnected)
            {
                InternalSicsProcessor.Dispose();
                InternalSicsProcessor = null;
            }
            // Because of the release above, this condition holds on every call; the old port
            // interface and any disconnected processor are disposed before new ones are built.
            if (InternalSicsProcessor == null || !InternalSicsProcessor.IsConnected)
            {
                if (ComPortInterface != null) ComPortInterface.Dispose();

                if (InternalSicsProcessor != null) InternalSicsProcessor.Dispose();

                // Takes the last name the system reports; with no ports at all this is null.
                InterfaceName = SerialPort.GetPortNames().LastOrDefault();
                // The boot monitor link runs at 9600 baud with XOn/XOff flow control.
                ComPortInterface = new ComPortInterface(InterfaceName, Handshake.XOnXOff) { Baudrate = 9600 };
                InternalSicsProcessor = new SicsProcessor(ComPortInterface, SicsProcessor.Mode.BootMonitor);

                await InternalSicsProcessor.Connect(cancellationToken);
                if (InternalSicsProcessor != null)
                {
                    try
                    {
                        var statusCommand = new StatusCommand(InternalSicsProcessor, "XP3100");
                        await statusCommand.ExecuteAsync(cancellationToken, true);

                        // Waits 3000 ms after the status command before asking for the hardware
                        // identification.
                        await Task.Delay(3000, cancellationToken);

                        await GetHardwareIdentification(cancellationToken);
                        return true;
                    }
                    catch (Exception e)
                    {
                        Logger.Debug("set to boot monitor failed: exception. ", e);
                    }
                }
            }
            return false;
        }
    }
}
