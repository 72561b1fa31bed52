/*
 * Concrete view model for SerialNumberActivity. It hands the activity and an event notifier to
 * SerialNumberBaseActivityViewModel and adds no members, so any behaviour is inherited from that
 * base.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class SerialNumberActivityViewModel: SerialNumberBaseActivityViewModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="eventNotifier">Event notifier instance.</param>
        public SerialNumberActivityViewModel(SerialNumberActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
