/*
 * Extends the shared door test view model for this balance family with an opening-width option
 * list, created per instance. The list holds the single entry "100 %", and the constructor
 * forwards its arguments unchanged.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Checklist.DoorTest
{
    public class DoorTestActivityViewModel : Calralio.Balance.Checklist.DoorTest.DoorTestActivityViewModel
    {
        public IEnumerable<string> OpeningWidthOptions { get; } = new List<string>
        {
            "100 %"
        };

        public DoorTestActivityViewModel(DoorTestActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {

        }
    }
}
