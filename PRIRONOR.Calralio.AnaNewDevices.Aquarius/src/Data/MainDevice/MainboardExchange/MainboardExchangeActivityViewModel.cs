/*
 * View model for the main board exchange step; it adds nothing of its own and passes the activity,
 * media manager and event notifier to the shared board-exchange base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.MainboardExchange
{
	public class MainboardExchangeActivityViewModel : BoardExchangeBaseActivityViewModel
	{
		public MainboardExchangeActivityViewModel(MainboardExchangeActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
			: base(activity, mediaManager, eventNotifier)
		{
		}
	}
}
