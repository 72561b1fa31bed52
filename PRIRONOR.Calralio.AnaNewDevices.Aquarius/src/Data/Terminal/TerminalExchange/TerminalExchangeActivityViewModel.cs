/*
 * Ties the shared board-exchange view model to the terminal exchange activity. No behaviour is
 * overridden.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Terminal.TerminalExchange
{
    public class TerminalExchangeActivityViewModel : BoardExchangeBaseActivityViewModel
    {
        public TerminalExchangeActivityViewModel(TerminalExchangeActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
            : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
