/*
 * Shows the Juno counters on the home view by overriding the base view model's properties. Each
 * property reads straight from the shared JunoBalanceState, so it shows whatever the last state
 * update stored, including null.
 */
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno
{
	public class HomeActivityViewModel : MarcoPolo.HomeActivityViewModel
	{
		private readonly JunoBalanceState _junoBalanceState;

		public HomeActivityViewModel(HomeActivity activity, Calralio.ICore core, IMediaManager mediaManager)
			: base(activity, core, mediaManager)
		{
			if (activity == null)
				throw new ArgumentNullException(nameof(activity));
			// The cast requires the activity's MarcoPoloBalanceState to be a JunoBalanceState; the
			// Juno HomeActivity constructor takes only that type.
			_junoBalanceState = (JunoBalanceState)activity.MarcoPoloBalanceState;
		}

		public override string TotalLoadSinceLastService
		{
			get { return _junoBalanceState.TotalLoadSinceLastService; }
		}

		public override string UnitsUsedForWeighing
		{
			get { return _junoBalanceState.UnitsUsed; }
		}

		public override string LftKeyPressed
		{
			get { return _junoBalanceState.TotalNumberOfLftKeyPresses; }
		}

		public override string NumberOfActiveWeighingProfiles
		{
			get { return _junoBalanceState.TotalNumberOfActiveWeighingProfiles; }
		}

		public override string NumberOfDifferentUsersLoggedIn
		{
			get { return _junoBalanceState.TotalNumberOfUsersLoggedIn; }
		}

		public override IEnumerable<InterfaceUsageCounter> InterfaceUsageCounters
		{
			get { return _junoBalanceState.InterfaceUsageCounters; }
		}
	}
}
