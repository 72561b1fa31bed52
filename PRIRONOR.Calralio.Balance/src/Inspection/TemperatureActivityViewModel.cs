/*
 * View model for TemperatureActivity. It forwards the activity to TemperatureBaseActivityViewModel
 * and adds nothing itself.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection.Temperature;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class TemperatureActivityViewModel : TemperatureBaseActivityViewModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="activity">Activity instance.</param>
        public TemperatureActivityViewModel(TemperatureActivity activity)
            : base(activity)
        {

        }
    }
}
