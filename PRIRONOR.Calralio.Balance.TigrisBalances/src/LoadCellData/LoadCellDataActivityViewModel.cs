/*
 * Gives the load cell data activity a view model by passing the activity and media manager
 * unchanged to its base.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadCellData
{
    public class LoadCellDataActivityViewModel : LoadCellDataBaseTigrisActivityViewModel
    {
        public LoadCellDataActivityViewModel(LoadCellDataActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
