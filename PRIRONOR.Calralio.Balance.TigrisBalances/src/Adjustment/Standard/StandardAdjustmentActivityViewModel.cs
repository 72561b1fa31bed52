using PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Standard
{
	/// <summary>
	/// ViewModel for the <see cref="StandardAdjustmentActivity"/>.
	/// </summary>
	public class StandardAdjustmentActivityViewModel : Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivityViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StandardAdjustmentActivityViewModel"/> class.
		/// </summary>
		/// <param name="activity">The <see cref="StandardAdjustmentActivity"/> this ViewModel wraps.</param>
		/// <param name="eventNotifier">The <see cref="IEventNotifier"/> to use to send event notifications.</param>
		public StandardAdjustmentActivityViewModel(StandardAdjustmentActivity activity, IEventNotifier eventNotifier) :
			base(activity, eventNotifier)
		{
		}
	}
}
