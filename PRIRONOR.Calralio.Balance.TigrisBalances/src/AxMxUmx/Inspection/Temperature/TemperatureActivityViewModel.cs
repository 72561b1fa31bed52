/*
 * View model for the temperature inspection activity. All of its behaviour comes from the shared
 * base view model, which is given the activity.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection.Temperature;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Inspection.Temperature
{
    public class TemperatureActivityViewModel : TemperatureBaseActivityViewModel
    {
        public TemperatureActivityViewModel(TemperatureActivity activity)
           : base(activity)
        {
        }
    }
}
