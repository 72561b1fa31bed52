/*
 * Specializes the shared base view model, adding no behavior of its own.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.LoadMinWeigh
{
    public class LoadMinWeighActivityViewModel : 
        global::PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh.LoadMinWeighActivityViewModel
    {
        /// <summary>
        /// Requires this namespace's activity subclass rather than the base activity type.
        /// </summary>
        public LoadMinWeighActivityViewModel(LoadMinWeighActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
