/*
 * Drives a balance's firmware update as a state machine over FirmwareUpdaterState, where each
 * ProceedAsync call takes the step for the current State. The State setter raises changes for both
 * State and Instruction so a UI can follow along. When the core is connected over SICS, the
 * identification and port come from that connection; otherwise the user picks a port. The core is
 * then disconnected, and the updater opens its own ComPortInterface and SicsProcessor for the boot
 * monitor, reads the hardware id, checks it against the S-record file, negotiates a baud rate,
 * erases, programs and restarts. Failures set UpdateFailed and are rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics.Properties;

namespace PRIRONOR.Calralio.Sics.FirmwareUpdater
{
    /// <summary>
    /// Updates the firmware of a SICS balance through its boot monitor, one step per
    /// <see cref="ProceedAsync"/>: read the identification (or let the user pick the port), pick the
    /// firmware, enter the boot monitor (9600 baud, bell synchronized), then erase, program and
    /// restart.
    /// </summary>
    public abstract class FirmwareUpdaterBase : ObservableObject, IFirmwareUpdater, IDisposable
    {
        /// <summary>
        /// One logger shared by every updater instance.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();
        protected readonly ICore Core;
        protected readonly ISicsClient SicsClient;
        /// <summary>
        /// Set once EnterUpdateModeAsync has succeeded, so the SelectFirmware step goes straight to
        /// the update instead of preparing the boot monitor again; cleared by Reset and at the
        /// start of the Uninitialized step.
        /// </summary>
        protected bool UpdateModeEntered;
        /// <summary>
        /// Processor and port of the boot monitor connection, owned by this updater: replaced in
        /// EnterUpdateModeAsync and disposed in Dispose.
        /// </summary>
        protected SicsProcessor InternalSicsProcessor;
        protected ComPortInterface ComPortInterface;
        /// <summary>
        /// Held only while programming runs, so that OnProgressChanged can read its percent; set
        /// back to null when UpdateAsync ends.
        /// </summary>
        protected MemoryProgrammingCommand ProgrammingCommand;

        private FirmwareUpdaterState _state;
        private string _identification;
        private IFirmware _firmware;

        protected FirmwareUpdaterBase(ISicsClient sicsClient, ICore core)
        {
            SicsClient = sicsClient;
            Core = core;
            // The last serial port found, or null when there is none; the Uninitialized step may
            // later replace it with the port of the core's connection.
            InterfaceName = AvailableInterfaceNames.FirstOrDefault();
        }

        /// <summary>
        /// The processor of the core's SICS connection.
        /// </summary>
        protected SicsProcessor SicsProcessor => ((SicsConnection)Core.Connection).SicsProcessor;

        public FirmwareUpdaterState State
        {
            get { return _state; }
            set
            {
                // Setting the same state raises nothing; otherwise Instruction is raised too,
                // because its text depends on State.
                if (value == _state)
                {
                    return;
                }

                _state = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(Instruction));
            }
        }

        public string Identification
        {
            get { return _identification; }
            set
            {
                _identification = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The serial ports, the last one found first.
        /// </summary>
        public IEnumerable<string> AvailableInterfaceNames => Enumerable.Reverse(SerialPort.GetPortNames());

        public string InterfaceName { get; set; }

        public int ProgressPercent { get; private set; }

        public IFirmware Firmware
        {
            get { return _firmware; }
            set
            {
                _firmware = value;
                RaisePropertyChanged();
            }
        }

        public IEnumerable<IChecklistItem> Checklist => null;

        public string ChecklistTitle => null;

        public virtual string Instruction
        {
            get
            {
                // UpdateModeReady shares the firmware selection text because that state is reached
                // only when no firmware has been picked yet.
                switch (State)
                {
                    case FirmwareUpdaterState.SelectInterface:
                        return Text.SelectInterface;
                    case FirmwareUpdaterState.SelectFirmware:
                    case FirmwareUpdaterState.UpdateModeReady:
                        return Text.SelectFirmware;
                    case FirmwareUpdaterState.PrepareUpdateMode:
                        return Text.PrepareUpdateMode;
                    case FirmwareUpdaterState.EnteringUpdateMode:
                        return Text.EnteringUpdateMode;
                    case FirmwareUpdaterState.StartUpdating:
                    case FirmwareUpdaterState.Updating:
                        return Text.Updating;
                    case FirmwareUpdaterState.UpdateCompleted:
                        return Text.UpdateCompleted;
                    case FirmwareUpdaterState.UpdateFailed:
                        return Text.UpdateFailed;
                    default:
                        return string.Empty;
                }
            }
        }

        public virtual async Task ProceedAsync(CancellationToken cancellationToken)
        {
            // Each call takes one step. Uninitialized goes to SelectFirmware or SelectInterface,
            // and SelectInterface goes to SelectFirmware. SelectFirmware either updates, if the
            // boot monitor was already entered, or moves to PrepareUpdateMode. PrepareUpdateMode
            // enters the boot monitor and updates if a firmware is chosen, and UpdateModeReady
            // updates.
            switch (State)
            {
                case FirmwareUpdaterState.Uninitialized:
                    UpdateModeEntered = false;
                    var connection = Core.Connection as SicsConnection;
                    if (connection != null && Core.CoreState == CoreState.Connected)
                    {
                        // XM0007 is read as a single string and shown as the identification until
                        // the boot monitor's hardware id replaces it.
                        Identification = await new SingleStringReadCommand(SicsClient, "XM0007").ExecuteAsync(cancellationToken);
                        // The update runs on the port the balance is connected through.
                        InterfaceName = connection.SicsProcessor.SerialInterface.Name;
                        State = FirmwareUpdaterState.SelectFirmware;
                    }
                    else
                    {
                        State = FirmwareUpdaterState.SelectInterface;
                    }

                    break;
                case FirmwareUpdaterState.SelectInterface:
                    State = FirmwareUpdaterState.SelectFirmware;
                    break;
                case FirmwareUpdaterState.SelectFirmware:
                    if (UpdateModeEntered)
                    {
                        await UpdateAsync(cancellationToken);
                    }
                    else
                    {
                        // The state changes before the disconnect, so the UI already shows the
                        // preparation text while the core lets go of the port.
                        State = FirmwareUpdaterState.PrepareUpdateMode;
                        if (Core.Connection != null)
                        {
                            // The port is released so that the boot monitor can open it anew.
                            await Core.DisconnectAsync(cancellationToken);
                        }
                    }

                    break;
                case FirmwareUpdaterState.PrepareUpdateMode:
                    await EnterUpdateModeAsync(cancellationToken);
                    UpdateModeEntered = true;
                    // A firmware picked before the boot monitor came up lets this step run the
                    // whole update; otherwise the user is asked to pick one first.
                    if (Firmware != null)
                    {
                        await UpdateAsync(cancellationToken);
                    }
                    else
                    {
                        State = FirmwareUpdaterState.UpdateModeReady;
                    }

                    break;
                case FirmwareUpdaterState.UpdateModeReady:
                    await UpdateAsync(cancellationToken);
                    break;
                default:
                    // The other steps are taken by the updater itself.
                    throw new InvalidOperationException("No step can be taken in state " + State + ".");
            }
        }

        /// <summary>
        /// Clears the boot monitor flag and starts over at Uninitialized; the internal port and
        /// processor stay until the next EnterUpdateModeAsync or Dispose.
        /// </summary>
        public virtual Task Reset(CancellationToken cancellationToken)
        {
            UpdateModeEntered = false;
            State = FirmwareUpdaterState.Uninitialized;
            return Task.FromResult(0);
        }

        public virtual Task Canceled(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Opens the port at the boot monitor's 9600 baud, 8 data bits, no parity, brings the boot
        /// monitor in step and reads its hardware identification.
        /// </summary>
        public virtual async Task EnterUpdateModeAsync(CancellationToken cancellationToken)
        {
            try
            {
                State = FirmwareUpdaterState.EnteringUpdateMode;
                // The processor and port from an earlier attempt are disposed first, so the port
                // can be opened again.
                InternalSicsProcessor?.Dispose();
                ComPortInterface?.Dispose();
                // The port is not open yet, so these setters only store the values that Open then
                // uses.
                ComPortInterface = new ComPortInterface(InterfaceName, Handshake.None) { Baudrate = 9600, DataBits = 8, Parity = Parity.None };
                await ComPortInterface.Open();
                await ComPortInterface.BellSynchronizeAsync(cancellationToken);
                // The processor is created only after the bell exchange, so it starts on a
                // synchronized line.
                InternalSicsProcessor = new SicsProcessor(ComPortInterface, SicsProcessor.Mode.BootMonitor);
                await InternalSicsProcessor.Connect(cancellationToken);

                var command = new HardwareIdentificationCommand(InternalSicsProcessor);
                await command.ExecuteAsync(cancellationToken, true, false);
                // From here on, Identification holds the boot monitor's hardware id, which
                // UpdateAsync compares with the file's.
                Identification = command.HardwareId;
            }
            catch (Exception e)
            {
                Logger.Debug("Entering the update mode failed", e);
                State = FirmwareUpdaterState.UpdateFailed;
                throw;
            }
        }

        /// <summary>
        /// Erases and programs the device with the firmware's file and restarts it.
        /// </summary>
        /// <exception cref="InvalidOperationException">The file is made for other hardware.</exception>
        public virtual async Task UpdateAsync(CancellationToken cancellationToken)
        {
            try
            {
                State = FirmwareUpdaterState.Updating;
                // The S-record file is loaded and checked before any command is sent, so an
                // incompatible file leaves the device untouched.
                var file = SRecordFileLoader.Load(Firmware.File);
                // A file that names no hardware fits every device.
                if (!string.IsNullOrEmpty(file.HardwareId) && file.HardwareId != Identification)
                {
                    throw new InvalidOperationException("The software package is not compatible with this instrument");
                }

                // Rate negotiation comes after the check and before erasing, so erasing and
                // programming run at the rate the device accepted.
                await BaudRateTestAndConnect(cancellationToken);
                await new MemoryEraseCommand(InternalSicsProcessor).ExecuteAsync(cancellationToken, true, false);
                // Kept in the field so the progress callback, which runs while the command is
                // answered, can read its percent.
                ProgrammingCommand = new MemoryProgrammingCommand(InternalSicsProcessor, file, OnProgressChanged);
                await ProgrammingCommand.ExecuteAsync(cancellationToken, true, false);
                await SoftwareRestart(cancellationToken);
                State = FirmwareUpdaterState.UpdateCompleted;
            }
            catch (Exception)
            {
                State = FirmwareUpdaterState.UpdateFailed;
                throw;
            }
            finally
            {
                // Runs on success and failure alike: the command is dropped and the boot monitor
                // connection is closed.
                ProgrammingCommand = null;
                if (InternalSicsProcessor != null)
                {
                    await InternalSicsProcessor.Disconnect(cancellationToken, true);
                }
            }
        }

        /// <summary>
        /// Asks the boot monitor for the fastest rate it takes ("XP3104 rate"), from 115200 down,
        /// and switches the port to the first one it accepts; the port keeps its rate when none is.
        /// </summary>
        protected virtual async Task BaudRateTestAndConnect(CancellationToken cancellationToken)
        {
            // Example: if the device rejects 115200 with a failed status but accepts 57600, the
            // port switches to 57600 and the loop ends. A syntax error stops the search at once
            // and keeps the current rate, as does a rejection of all four rates.
            foreach (int rate in new[] { 115200, 57600, 38400, 19200 })
            {
                try
                {
                    await new StatusCommand(InternalSicsProcessor, "XP3104").AddArgument(rate).ExecuteAsync(cancellationToken, true, false);
                    // Switched only after the device accepted the rate; the port is open, so the
                    // setter applies the rate at once.
                    ComPortInterface.Baudrate = rate;
                    Logger.Info("Negotiated baud rate " + rate);
                    return;
                }
                catch (CommandFailedException)
                {
                }
                catch (SyntaxErrorException)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Restarts the device with "XP0400". The device may go down before its answer is
        /// complete, so a failure is only logged.
        /// </summary>
        protected async Task SoftwareRestart(CancellationToken cancellationToken)
        {
            // Cancellation still reaches the caller; any other error is only logged, and the
            // update then counts as completed.
            try
            {
                await new Xp0400Command(InternalSicsProcessor).ExecuteAsync(cancellationToken, true, false);
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                Logger.Debug("Restart after the update", e);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the boot monitor processor before the port it was built on.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                InternalSicsProcessor?.Dispose();
                ComPortInterface?.Dispose();
            }
        }

        private void OnProgressChanged()
        {
            int progress = ProgrammingCommand?.ProgressPercent ?? 0;
            // An event is raised only when the whole percent changes. With 200 records, sending
            // record 50 gives 50 * 100 / 200 = 25, and the next event comes at record 52.
            if (progress != ProgressPercent)
            {
                ProgressPercent = progress;
                RaisePropertyChanged(nameof(ProgressPercent));
            }
        }
    }
}
