/*
 * Adds a user name and a user ID to the shared change history item contract.
 */
#region

using PRIRONOR.Calralio.Balance.History;

#endregion

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.ChangeHistory
{
	public interface IChangeHistoryItem : Calralio.Balance.History.IChangeHistoryItem
	{
		string UserName { get; }
		string UserId { get; }

	}
}
