/*
 * View model for the load-cell data activity that adds ActSerialNumber. The property is registered
 * against the activity's property of the same name, so GetProperty and SetProperty go through that
 * registration.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.LoadCellData;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadCellData
{
    public class LoadCellDataActivityViewModel : LoadCellDataBaseActivityViewModel
    {
        public LoadCellDataActivityViewModel(LoadCellDataBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            RegisterProperty<string>(Activity, "ActSerialNumber");
        }

        public string ActSerialNumber
        {
            get { return GetProperty<string>("ActSerialNumber"); }
            set { SetProperty("ActSerialNumber", value); }
        }
    }
}
