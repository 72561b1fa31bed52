/*
 * Exposes the activity's terminal flag to the type data view; HasTerminal is read from the
 * activity on every access rather than copied.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.TypeData;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.TypeData
{
    public class TypeDataActivityViewModel : TypeDataBaseActivityViewModel
    {
        public bool HasTerminal => ((TypeDataActivity)Activity).HasTerminal;

        public TypeDataActivityViewModel(TypeDataActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
