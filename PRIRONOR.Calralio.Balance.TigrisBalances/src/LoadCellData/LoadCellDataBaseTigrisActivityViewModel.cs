using PRIRONOR.Calralio.Balance.BaseClasses.LoadCellData;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadCellData
{
    /// <summary>
    /// The load cell data screen of these balances, as the base shows it.
    /// </summary>
    public class LoadCellDataBaseTigrisActivityViewModel : LoadCellDataBaseActivityViewModel
    {
        public LoadCellDataBaseTigrisActivityViewModel(LoadCellDataBaseTigrisActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
