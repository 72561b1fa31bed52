/*
 * Reads Juno-specific usage statistics from the balance over the SICS client, on top of the
 * inherited statistics; JunoBalanceState calls both methods on each state update.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno
{
	public class BalanceStatistics : Sics.Balance.BalanceStatistics, IBalanceStatistics
	{
		public BalanceStatistics(ISicsClient sicsClient)
			: base(sicsClient)
		{ }

		/// <summary>
		/// Returns the count as a raw string. XP0323 is sent instead only when the I33
		/// request raises SyntaxErrorException.
		/// </summary>
		public async Task<string> GetTotalNumberOfLftKeyPressesAsync(CancellationToken cancellationToken)
		{
			try
			{
				return await new SingleStringReadCommand(SicsClient, "I33").ExecuteAsync(cancellationToken);
			}
			catch (SyntaxErrorException)
			{
				return await new SingleStringReadCommand(SicsClient, "XP0323").ExecuteAsync(cancellationToken);
			}
		}

		public async Task<IEnumerable<JunoCounter>> GetCountersAsync(CancellationToken cancellationToken)
		{
			var junoExtendedCounters = new List<JunoCounter>();
			await new ListReadCommand(SicsClient, data =>
			{
				// Four-field lines become counters: field 1 is the statistic number, field 2 the
				// index and field 3 the value. Lines of any other length that begin with "A" are
				// passed over, and any other line raises ResponseParsingException.
				if ((data.Count != 4) && (data[0] != "A"))
					throw new ResponseParsingException();
				if (data.Count == 4)
					junoExtendedCounters.Add(new JunoCounter() { Name = (StatisticsName)int.Parse(data[1]), Index = data[2], DataParameter = data[3]});

			}, "XM0071").ExecuteAsync(cancellationToken);
			return junoExtendedCounters;
		}
	}
}
