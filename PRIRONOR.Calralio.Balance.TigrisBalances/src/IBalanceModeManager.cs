#region

using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;

#endregion

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
	/// <summary>
	/// Variant of the base mode manager that takes the core explicitly instead of using a fixed
	/// connection.
	/// </summary>
	public interface IBalanceModeManager : Calralio.Balance.IBalanceModeManager
	{
		/// <summary>
		/// Makes sure that the instrument is in the given mode.
		/// </summary>
		/// <param name="core">
		/// An instance of an object which implements the <see cref="ICore"/> interface through which the communication
		/// with the balance is done.
		/// </param>
		/// <param name="mode">
		/// The balance mode which should be set.
		/// </param>
		/// <param name="stateHandler">
		/// A delegate which could be used to notify when the current state will be changed (for example when the mode
		/// switch has been started or finished).
		/// </param>
		/// <param name="cancellationToken">
		/// A cancellation token is used to cancel the current operation.
		/// </param>
		/// <returns>
		/// No return value.
		/// </returns>
		Task EnsureModeAsync(ICore core, BalanceMode mode, Action<BalanceModeManagerState> stateHandler,
			CancellationToken cancellationToken);
	}
}
