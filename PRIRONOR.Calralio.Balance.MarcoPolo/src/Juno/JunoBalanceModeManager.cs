/*
 * Brings a Juno balance into a requested mode and reports progress through a handler the caller
 * supplies. A switch to LOP mode first unlocks a command set. If the balance rejects the unlock or
 * the switch with a syntax error, the handler is told it is waiting for the door to open, and the
 * mode is polled until it changes or a deadline passes. Other modes are set directly.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno
{
	public class JunoBalanceModeManager : ObservableObject, IBalanceModeManager
	{
		private readonly ISicsClient _sicsClient;
		private readonly IBalance _balance;
		private readonly ICore _core;
		/// <summary>
		/// Holds the polling deadline, set each time polling starts.
		/// </summary>
		private DateTime _startTime;

		public JunoBalanceModeManager(IBalance balance, ISicsClient sicsClient, ICore core) 
		{
			if (balance == null)
				throw new ArgumentNullException(nameof(balance));
			_core = core;
			_balance = balance;
			_sicsClient = sicsClient;
		}

		public async Task EnsureModeAsync(BalanceMode mode, Action<BalanceModeManagerState> stateHandler, CancellationToken cancellationToken)
		{
			var currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
			
			// If the balance is already in the requested mode, the method returns without calling
			// the state handler.
			if (currentMode == mode)
				return;

			if (mode == BalanceMode.Lop)
			{
				try
				{
					await _sicsClient.UnlockCommandSet(cancellationToken, CommandSet.MarcoPoloSpecific);
					stateHandler(BalanceModeManagerState.EnsuringMode);
					await _balance.SetBalanceModeAsync(BalanceMode.Lop, cancellationToken);
				}
				catch (SyntaxErrorException)
				{
					// Reached when the unlock or the mode set raises SyntaxErrorException; from
					// here the mode is awaited instead of commanded.
					stateHandler(BalanceModeManagerState.WaitingForDoorOpen);
					// The balance is polled every 500 ms for up to 300 s, about 600 polls. When
					// the deadline passes without the mode being reached, a TimeoutException is thrown.
					_startTime = DateTime.Now.AddSeconds(300);
					do
					{
						await Task.Delay(500, cancellationToken);
						try
						{
							 currentMode = await _balance.GetBalanceModeAsync(cancellationToken);
							if (currentMode == mode)
								break;
						}
						catch (ResponseParsingException)
						{
							
						}
						catch (Exception)
						{
							try
							{
								await _core.ReconnectAsync(cancellationToken);
							}
							catch (Exception)
							{
								
							}
						}
					} while ((_startTime - DateTime.Now).TotalSeconds >= 0);
					if (currentMode != mode)
						throw new TimeoutException("The balance did not switch to the requested mode in time.");
				}
			}
			else
			{
				stateHandler(BalanceModeManagerState.EnsuringMode);
				await _balance.SetBalanceModeAsync(mode, cancellationToken);
			}
		}

	}
}
