/*
 * Concrete temperature activity. It passes the balance and the event notifier to
 * TemperatureBaseActivity and adds no members, so any behaviour is inherited.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection.Temperature;
using PRIRONOR.Calralio.Balance.BaseClasses;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class TemperatureActivity : TemperatureBaseActivity
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="balance">Balance instance.</param>
        /// <param name="eventNotifier">Event notifier instance.</param>
        public TemperatureActivity(IBalance balance, IEventNotifier eventNotifier)
            : base(balance, eventNotifier)
        {
        }
    }
}
