/*
 * View model for this family's system number activity; it only narrows the activity type passed to
 * the base.
 */
using PRIRONOR.Calralio.Balance.TigrisBalances.Data.SystemNumber;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Data.SystemNumber
{
    public class SystemNumberActivityViewModel : Calralio.Balance.TigrisBalances.Data.SystemNumber.SystemNumberActivityViewModel
    {
        public SystemNumberActivityViewModel(SystemNumberActivity activity)
            : base(activity)
        {
            
        }
    }
}
