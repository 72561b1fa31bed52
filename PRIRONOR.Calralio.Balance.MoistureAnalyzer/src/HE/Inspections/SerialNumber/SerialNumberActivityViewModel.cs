/*
 * Serial number view model that adds nothing of its own and passes the activity and the event
 * notifier to the base view model.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Inspections.SerialNumber
{
    public class SerialNumberActivityViewModel : SerialNumberBaseActivityViewModel
    {
        public SerialNumberActivityViewModel(SerialNumberActivity activity, IEventNotifier eventNotifier)
          : base(activity, eventNotifier)
        {
        }
    }
}
