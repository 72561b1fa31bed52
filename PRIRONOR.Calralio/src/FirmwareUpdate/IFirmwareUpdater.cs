/*
 * Describes a step-by-step firmware updater. Its State, ProgressPercent and Instruction report
 * where it stands, and property-change events let views follow them. Identification, interface
 * name and firmware are settable, and the available interface names are offered to choose from.
 * ProceedAsync, Reset and Canceled are asynchronous and take cancellation tokens, and a titled
 * checklist comes with the updater.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.FirmwareUpdate
{
    /// <summary>
    /// The first twelve steps are numbered from zero in order, so Uninitialized is 0 and
    /// UpdateFailed is 11.
    /// </summary>
    public enum FirmwareUpdaterState
    {
        Uninitialized = 0,
        AskForEthernetInterface,
        SelectFirmware,
        SelectInterface,
        InstructUpdateMode,
        PrepareUpdateMode,
        EnteringUpdateMode,
        UpdateModeReady,
        StartUpdating,
        Updating,
        UpdateCompleted,
        UpdateFailed,

        // The device updaters name these steps in their own words; the first step of each is
        // the zero state, where an updater starts. Steps of one updater only are steps of their own.
        Beginning = Uninitialized, Unknown = Uninitialized, Init = Uninitialized, Detected = Uninitialized,
        /// <summary>
        /// Aliases share values, so a state compared with Idle or Ready is compared with
        /// SelectFirmware, and ToString on such a value may return any of its names.
        /// </summary>
        Idle = SelectFirmware, Ready = SelectFirmware, UpdateModeRequired = SelectFirmware,
        PlugUsb = InstructUpdateMode, ProceedUpdateMode = InstructUpdateMode,
        PreparingToEnterUpdateMode = PrepareUpdateMode, CheckBootMonitor = PrepareUpdateMode,
        SwitchingToUpdateMode = EnteringUpdateMode,
        InUpdateMode = UpdateModeReady, UpdateModeEntered = UpdateModeReady, UpdateMode = UpdateModeReady,
        UpdateFirmware = StartUpdating, UpdateInProgress = Updating,
        Updated = UpdateCompleted, ProceedUpdaterFinished = UpdateCompleted,
        Failed = UpdateFailed, ErrorRecoveryRequired = UpdateFailed,
        /// <summary>
        /// Numbering resumes after UpdateFailed, so IdentifyBalance is 12 and the names after it
        /// run from 13 to 19, clear of the main steps.
        /// </summary>
        IdentifyBalance = UpdateFailed + 1, SwitchDfuMode, PackingFirmware, ResetRequired, Recovering,
        AwaitReboot, ProceedAwaitReboot, ProceedSoftwareRestart
    }

    public interface IFirmwareUpdater : INotifyPropertyChanged
    {
        FirmwareUpdaterState State { get; }

        string Identification { get; set; }
        IEnumerable<string> AvailableInterfaceNames { get; }
        int ProgressPercent { get; }

        string InterfaceName { get; set; }
        string Instruction { get; }

        IFirmware Firmware { get; set; }

        Task ProceedAsync(CancellationToken cancellationToken);

        Task Reset(CancellationToken cancellationToken);

        IEnumerable<IChecklistItem> Checklist { get; }
        string ChecklistTitle { get; }

        Task Canceled(CancellationToken cancellationToken);
    }
}
