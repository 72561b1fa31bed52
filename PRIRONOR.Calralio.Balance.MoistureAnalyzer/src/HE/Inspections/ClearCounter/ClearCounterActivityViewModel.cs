/*
 * HE clear-counter view model with no added behaviour; its constructor forwards the activity and
 * event notifier unchanged to the shared base view model.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Inspections.ClearCounter
{
    public class ClearCounterActivityViewModel : PRIRONOR.Calralio.Balance.MoistureAnalyzer.Inspections.ClearCounter.ClearCounterActivityViewModel
    {
        public ClearCounterActivityViewModel(ClearCounterActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
