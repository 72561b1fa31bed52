/*
 * Adapts the shared firmware update activity to an updater that also reports an error state. It
 * exposes that state and routes updater property changes: an ErrorState change is re-raised as
 * both State and ErrorState, and every other change goes to the base handler.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex.FirmwareUpdate
{
    public class FirmwareUpdateActivity : Balance.BaseClasses.FirmwareUpdate.FirmwareUpdateBaseActivity
    {
        private readonly IFirmwareUpdater _firmwareUpdater;

        public FirmwareUpdaterError ErrorState
        {
            get { return _firmwareUpdater.ErrorState; }
        }

        public FirmwareUpdateActivity(IFirmwareUpdater firmwareUpdater,
                                      PRIRONOR.Calralio.FirmwareUpdate.IFirmwareArchive firmwareArchive,
                                      IRecordService recordService,
                                      IBalanceInfo balanceInfo) 
            :base(firmwareUpdater, firmwareArchive, recordService, balanceInfo)
        {
            _firmwareUpdater = firmwareUpdater;
        }

        protected override void _firmwareUpdater_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // State is raised as well as ErrorState, so listeners that only watch State still
                // re-read their values after an error change.
                case "ErrorState":
                    RaisePropertyChanged("State");
                    RaisePropertyChanged("ErrorState");
                    break;
                default:
                    base._firmwareUpdater_PropertyChanged(sender, e);
                    break;
            }
        }
    }
}
