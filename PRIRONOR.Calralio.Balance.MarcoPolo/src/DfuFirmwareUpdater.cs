/*
 * Runs a balance firmware update as a step-by-step state machine: each ProceedAsync call acts on
 * the current State and moves it on, and Instruction, Checklist and ProgressPercent raise change
 * notifications for the UI. After identification and USB plugging, EnterUpdateModeAsync either
 * switches a connected balance into update mode over SICS and disconnects it, or gives the user a
 * manual checklist. UpdateAsync then waits for the USB device, opens it through the DFU loader and
 * downloads the firmware. Errors in either step store a message for Instruction, set Failed and
 * rethrow. Reset returns to Unknown and starts over.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;
using LPCDfuNS;
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;
using System.IO;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class DfuFirmwareUpdater : ObservableObject, IFirmwareUpdater
    {
        /// <summary>
        /// Progress timer period in milliseconds. OnTimeout adds one percent per tick, so going
        /// from 0 to the 98 percent cap takes 98 ticks, about 147 seconds.
        /// </summary>
        private const int ProgressInterval = 1500;
        private static readonly ILogger Logger = new Logger();
        private readonly ICore _core;
        private readonly ISicsClient _sicsClient;
        private readonly IBalance _balance;
        private readonly IBalanceInfo _balanceInfo;
        private FirmwareUpdaterState _state;
        /// <summary>
        /// Text that Instruction shows while State is Failed. It is cleared at the start of every
        /// ProceedAsync call and set by the catch blocks of both update steps.
        /// </summary>
        private string _errorReason;
        private IFirmware _firmware;
        private IEnumerable<IChecklistItem> _checklist;
        private string _checklistTitle;

        public DfuFirmwareUpdater(ICore core, ISicsClient sicsClient, IBalance balance, IBalanceInfo balanceInfo)
        {
            _core = core;
            _sicsClient = sicsClient;
            _balance = balance;
            _balanceInfo = balanceInfo;
        }

        public FirmwareUpdaterState State
        {
            get { return _state; }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public string Identification { get; set; }

        /// <summary>
        /// Maps the current State to user text. Failed returns the stored error message, and any
        /// value outside the listed cases throws ArgumentOutOfRangeException.
        /// </summary>
        public string Instruction
        {
            get
            {
                switch (State)
                {
                    case FirmwareUpdaterState.Ready:
                        return MarcoPoloText.SelectSoftware;

                    case FirmwareUpdaterState.IdentifyBalance:
                        return MarcoPoloText.IsEthernetConnectorAvailable;

                    case FirmwareUpdaterState.PlugUsb:
                        return MarcoPoloText.ConnectUsbCable;

                    case FirmwareUpdaterState.PrepareUpdateMode:
                        return MarcoPoloText.PrepareUpdateMode;

                    case FirmwareUpdaterState.SwitchingToUpdateMode:
                        return MarcoPoloText.EnteringUpdateMode;

                    case FirmwareUpdaterState.UpdateFirmware:
                        return MarcoPoloText.StartingUpdate;

                    case FirmwareUpdaterState.UpdateInProgress:
                        return MarcoPoloText.Updating;

                    case FirmwareUpdaterState.UpdateCompleted:
                        return MarcoPoloText.UpdateCompleted;

                    case FirmwareUpdaterState.Failed:
                        return _errorReason;

                    case FirmwareUpdaterState.SwitchDfuMode:
                        return MarcoPoloText.EnteringUpdateMode;

                    case FirmwareUpdaterState.Unknown:
                    case FirmwareUpdaterState.PackingFirmware:
                        return "";

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public IFirmware Firmware
        {
            get
            {
                return _firmware;
            }
            set
            {
                _firmware = value;
                RaisePropertyChanged("Firmware");
            }
        }

        /// <summary>
        /// Advances the update by one step from the current State. IdentifyBalance, Ready, PlugUsb
        /// and PrepareUpdateMode wait for the user between calls. Transient, finished and failed
        /// states throw InvalidOperationException, so after Failed the caller must move State back,
        /// as Reset does.
        /// </summary>
        public async Task ProceedAsync(CancellationToken cancellationToken)
        {
            _errorReason = null;
            switch (State)
            {
                case FirmwareUpdaterState.Unknown: // first step
                    if (_core.CoreState == CoreState.Connected)
                    {
                        // With a live connection, the identification is read from the balance with
                        // a SICS command before software selection.
                        var identification = await new SingleStringReadCommand(_sicsClient, "XM0007").ExecuteAsync(cancellationToken);
                        Identification = identification;
                        State = FirmwareUpdaterState.Ready;
                    }
                    else
                    {
                        // Because && binds tighter than ||, this reads as (MS and TS) or (ML and
                        // T). Matching models get an extra IdentifyBalance step; all others go
                        // straight to Ready with an empty identification.
                        if (_balanceInfo.ModelName.Contains("MS") && _balanceInfo.ModelName.Contains("TS") || _balanceInfo.ModelName.Contains("ML") && _balanceInfo.ModelName.Contains("T"))
                        {
                            State = FirmwareUpdaterState.IdentifyBalance;
                        }
                        else
                        {
                            Identification = "";
                            State = FirmwareUpdaterState.Ready;
                        }
                        
                    }
                    break;

                case FirmwareUpdaterState.IdentifyBalance:
                    State = FirmwareUpdaterState.Ready;
                    break;

                case FirmwareUpdaterState.Ready:
                    State = FirmwareUpdaterState.PlugUsb;
                    break;

                // EnterUpdateModeAsync ends in SwitchDfuMode or PrepareUpdateMode. After
                // SwitchDfuMode the download runs within this same call. After PrepareUpdateMode
                // the user gets a manual checklist, and the next ProceedAsync call runs the
                // download.
                case FirmwareUpdaterState.PlugUsb:
                    Checklist = null;
                    await EnterUpdateModeAsync(cancellationToken);
                    if (State == FirmwareUpdaterState.SwitchDfuMode)
                    {
                        ProgressPercent = 0;
                        // The timer fires at once and then every ProgressInterval. Disposing it at
                        // the end of the using block stops the ticks whether UpdateAsync completes
                        // or throws. Only a successful update reaches 100.
                        using (new Timer(OnTimeout, null, 0, ProgressInterval))
                        {
                            await UpdateAsync(cancellationToken);
                            ProgressPercent = 100;
                        }
                    }
                    break;

                case FirmwareUpdaterState.PrepareUpdateMode:
                    ProgressPercent = 0;
                    using (new Timer(OnTimeout, null, 0, ProgressInterval))
                    {
                        await UpdateAsync(cancellationToken);
                        ProgressPercent = 100;
                    }
                    break;


                case FirmwareUpdaterState.PackingFirmware:
                case FirmwareUpdaterState.SwitchingToUpdateMode:
                case FirmwareUpdaterState.SwitchDfuMode:
                case FirmwareUpdaterState.UpdateInProgress:
                case FirmwareUpdaterState.UpdateCompleted:
                case FirmwareUpdaterState.Failed:
                    throw new InvalidOperationException();

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Clears the backing field directly, so no Firmware change notification is raised. It then
        /// reruns the Unknown step of ProceedAsync.
        /// </summary>
        public Task Reset(CancellationToken cancellationToken)
        {
            _firmware = null;
            State = FirmwareUpdaterState.Unknown;
            return ProceedAsync(cancellationToken);
        }

        public IEnumerable<IChecklistItem> Checklist { get { return _checklist; } private set {  _checklist = value;
            RaisePropertyChanged("Checklist"); } }
        public string ChecklistTitle { get { return _checklistTitle; } private set
        {
            _checklistTitle = value;
            RaisePropertyChanged("ChecklistTitle");
        } }

        private async Task EnterUpdateModeAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The checks run in order and short-circuit, so the balance is queried only while
                // connected. State becomes SwitchDfuMode before the disconnect, and ProceedAsync
                // tests for that state after this method returns.
                if (_core.CoreState == CoreState.Connected && await _balance.IsApprovedModel(cancellationToken) && await _balance.GetBalanceModeAsync(cancellationToken) == BalanceMode.Weighing)
                {
                    State = FirmwareUpdaterState.SwitchingToUpdateMode;
                    await new StatusCommand(_sicsClient, "XP3110").AddArgument(1).ExecuteAsync(cancellationToken, true, false);
                    State = FirmwareUpdaterState.SwitchDfuMode;
                    await _core.DisconnectAsync(cancellationToken);
                }
                else
                {
                      // Otherwise the user gets five manual steps, given as resource keys, to put
                      // the instrument into update mode by hand.
                      this.Checklist = new[] { new ChecklistItem("1", "UnplugPower", "MarcoPolo:UnplugPower", null, true),
                                               new ChecklistItem("2", "PressAndHoldLFT","MarcoPolo:PressAndHoldLFT", null, true),
                                               new ChecklistItem("3", "ReapplyPower", "MarcoPolo:ReapplyPower", null, true),
                                               new ChecklistItem("4", "ReleaseLFT", "MarcoPolo:ReleaseLFT", null, true),
                                               new ChecklistItem("5", "InstrumentWillNotStartUp", "MarcoPolo:InstrumentWillNotStartUp", null, true)};
                      State = FirmwareUpdaterState.PrepareUpdateMode;
                }
            }
            catch (Exception)
            {
                // Any failure, including cancellation, is reported with the generic update-mode
                // text instead of the exception message, then rethrown.
                _errorReason = MarcoPoloText.FailedToEnterUpdateMode;
                State = FirmwareUpdaterState.Failed;
                throw;
            }
        }

        /// <summary>
        /// Finds the DFU device over USB, checks that it is ready for programming and downloads the
        /// firmware. State moves through UpdateFirmware and UpdateInProgress to UpdateCompleted.
        /// </summary>
        private async Task UpdateAsync(CancellationToken cancellationToken)
        {
            LPCDfu loader = null;
            try
            {
                // Only the two states that EnterUpdateModeAsync leaves behind are valid starting
                // points.
                if (State != FirmwareUpdaterState.SwitchDfuMode && State != FirmwareUpdaterState.PrepareUpdateMode)
                {
                    throw new InvalidOperationException();
                }
                State = FirmwareUpdaterState.UpdateFirmware;
                // Under some circumstances it is to early to get the device list.
                // Retry after small delays if no device is found
                const int NumberOfRetries = 20;
                // The counter is tested before it is decremented. That makes 21 lookups and 20
                // delays of 500 ms, about 10 seconds, before NoDfuDeviceFound is thrown. A
                // cancelled token ends the delay with an exception.
                int retries = NumberOfRetries;
                while (true)
                {
                    var foundDevices = new List<Usb.DeviceProperties>();
                    if (Usb.GetUsbDevice(0x1FC9, 12, ref foundDevices) && foundDevices.Any())
                    {
                        break;
                    }

                    if (retries-- <= 0)
                        throw new InvalidOperationException(MarcoPoloText.NoDfuDeviceFound);

                    await Task.Delay(500, cancellationToken);
                }
                // Loader log output goes to the debug logger until the finally block unsubscribes.
                // When several devices are listed, the first one is used.
                loader = new LPCDfu(true);
                loader.LogMessages += Loader_LogMessages;
                Collection<DfuID> devices = loader.ListDevices();
                if (!devices.Any())
                {
                    // this cannot happen normally
#pragma warning disable 612
                    throw new MissingDriverException(typeof(DfuDriver).FullName, "DFU driver is not installed. Install it, then click 'Restart' to restart.", "", "");
#pragma warning restore 612
                }
                DfuID device = devices.First();

                // Firmware must be set before this point, because its file's directory is passed
                // to the programming-mode check. A null Firmware fails the update through the
                // catch block.
                if (!loader.FindDevice(true, device.devicePath))
                {
                    throw new InvalidOperationException(MarcoPoloText.DfuDeviceConnectionFailed);
                }

                // Check if the device is in the programming download mode
                if (!loader.IsProgModeStartEnabled(Path.GetDirectoryName(Firmware.File)))
                {
                    throw new InvalidOperationException(MarcoPoloText.DfuProgrammingModeNotStarted);
                }
                // Download the file to the balance
                ChecklistTitle = MarcoPoloText.FirmwareUpdateChecklistTitle;
                // This checklist replaces any earlier one during the download. The catch block
                // clears it again on failure.
                Checklist = new[] {new ChecklistItem("1", "CheckReleaseNotes", "MarcoPolo:CheckReleaseNotes", null, true), 
                                   new ChecklistItem("2", "UnplugUsb", "MarcoPolo:UnplugUsb", null, true)};
                State = FirmwareUpdaterState.UpdateInProgress;

                // Do start the downloading inside a Task. At the end of the task 
                // balance will reset.
                // This will close the balance driver adapter and the serial port
                await
                    Task.Run(() =>
                        {
                            // The blocking download runs on a pool thread. The token can stop the
                            // task only before it starts, not the download itself.
                            if (!loader.StartDFUDownload(device.devicePath))
                            {
                                throw new InvalidOperationException(MarcoPoloText.DfuDownloadFailed);
                            }
                        }, cancellationToken);
                State = FirmwareUpdaterState.UpdateCompleted;
            }
            catch (Exception ex)
            {
                // On failure, the title and checklist are cleared and the exception message is
                // kept for Instruction. The same exception then propagates to ProceedAsync's
                // caller.
                ChecklistTitle = null;
                Checklist = null;
                _errorReason = ex.Message;
                State = FirmwareUpdaterState.Failed;
                throw;
            }
            finally
            {
                // loader is still null when the failure comes before it is created, for example
                // when no USB device appears.
                if (loader != null)
                {
                    loader.LogMessages -= Loader_LogMessages;
                }
            }
        }

        private int _progressPercent;

        public int ProgressPercent
        {
            get { return _progressPercent; }
            private set
            {
                _progressPercent = value;
                RaisePropertyChanged("ProgressPercent");
            }
        }

        private void Loader_LogMessages(object sender, LogMessageArgs e)
        {
            Logger.Debug(e.Message);
        }

        /// <summary>
        /// Timer callback on a pool thread. It caps the simulated progress at 98, so 100 is set
        /// only by ProceedAsync after a successful download.
        /// </summary>
        private void OnTimeout(object state)
        {
            if (ProgressPercent < 98)
            {
                ProgressPercent += 1;
                RaisePropertyChanged("ProgressPercent");
            }
        }

        /// <summary>
        /// No interface selection is offered: reads return null and any write throws
        /// InvalidOperationException.
        /// </summary>
        public string InterfaceName
        {
            get
            {
                return null;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        public IEnumerable<string> AvailableInterfaceNames { get { return null; } }

        /// <summary>
        /// Cancellation completes at once with no cleanup. Derived updaters can override it.
        /// </summary>
        public virtual Task Canceled(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }
    }
}
