/*
 * Extends the shared updater contract with a settable, change-notifying error state whose only
 * failure value is a boot monitor connection failure.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.FirmwareUpdate;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex.FirmwareUpdate
{
    public enum FirmwareUpdaterError
    {
        NoError,
        SetBootMonitorFailed,
    }
    public interface IFirmwareUpdater : PRIRONOR.Calralio.FirmwareUpdate.IFirmwareUpdater, INotifyPropertyChanged
    {
        FirmwareUpdaterError ErrorState { get; set; }
    }
}
