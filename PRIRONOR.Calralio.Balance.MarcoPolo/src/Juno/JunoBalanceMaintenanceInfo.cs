/*
 * Writes the next service date for Juno balances, which must first be in maintenance mode.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno
{
	public class JunoBalanceMaintenanceInfo : BalanceMaintenanceInfo
	{
		private IBalance _balance;

		public JunoBalanceMaintenanceInfo(ISicsClient sicsClient, IBalance balance)
			: base(sicsClient, balance)
		{
			_balance = balance;
		}

		public override async Task SetNextServiceDate(DateTime date, CancellationToken cancellationToken)
		{
			// The mode is read first, so the switch is sent only when needed; this method leaves
			// the balance in maintenance mode afterwards.
			if (await _balance.GetBalanceModeAsync(cancellationToken) != BalanceMode.Maintenance)
				await _balance.SetBalanceModeAsync(BalanceMode.Maintenance, cancellationToken);
			await WriteDate("XM1002", date, cancellationToken);
		}
	}
}
