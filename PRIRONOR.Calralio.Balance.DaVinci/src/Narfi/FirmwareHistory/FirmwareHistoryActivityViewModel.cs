/*
 * Reuses the shared firmware history view model unchanged, only typing its constructor to take
 * this folder's activity.
 */
using PRIRONOR.Calralio.Balance.History;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.FirmwareHistory
{
    public class FirmwareHistoryActivityViewModel : PRIRONOR.Calralio.Balance.History.FirmwareHistoryActivityViewModel
    {
        public FirmwareHistoryActivityViewModel(PRIRONOR.Calralio.Balance.DaVinci.Narfi.FirmwareHistory.FirmwareHistoryActivity activity) 
            : base(activity)
        {
        }
    }
}
