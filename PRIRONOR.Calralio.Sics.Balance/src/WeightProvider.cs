using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Sics.Balance
{
	/// <summary>
	/// SICS Balance weighting service.
	/// </summary>
	public class WeightProvider : IWeightProvider, ISharedExtension
	{
		private readonly ISicsClient _sicsClient;
		/// <summary>
		/// Exposed so derived providers can issue their own commands on the same client.
		/// </summary>
		protected ISicsClient SicsClient => _sicsClient;

		/// <summary>
		/// Constructs the SicsClient.
		/// </summary>
		/// <param name="sicsClient">see <see cref="SicsClient"/></param>
		public WeightProvider(ISicsClient sicsClient)
		{
			// The client is required. All commands in this provider are sent through it.
			if (sicsClient == null)
				throw new ArgumentNullException(nameof(sicsClient));

			_sicsClient = sicsClient;
		}

		/// <summary>
		/// Reads current weight from the balance.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns>Weight sample containing current weight or null in case that balance is not configured for measuring.</returns>
		/// <exception cref="ObjectDisposedException">Thrown when the balance is disposed.</exception>
		/// <exception cref="InvalidOperationException">Thrown when other command is being executed at the same time.</exception>
		/// <exception cref="OperationCanceledException">Thrown when the operation was cancelled.</exception>
		/// <exception cref="Connector.ConnectorTimeoutException">Thrown when there were no response from the balance during SicsTimeout period</exception>
		/// <exception cref="CommandFailedException">Thrown when the command process returned error.</exception>
		/// <exception cref="ResponseParsingException">Thrown when the response can't be parsed.</exception>
		/// <exception cref="Unexpected">Thrown when unexpected error has occurred.</exception>
		public virtual Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
		{
			// A fresh command is built per read, using "SIU" and accepting "S" or "SIU" responses.
			return new WeightCommand(_sicsClient).ReadWeight(cancellationToken);
		}

		public virtual Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken, int timeout)
		{
			// Overriden command does not read weight only weight onchange request, what we want ist current weight value.
			var cmd = new WeightCommand(_sicsClient, "SIU", new[] { "S", "I4" });
			// The timeout is in milliseconds and applies only to this command.
			cmd.TimeoutMs= timeout;
			return cmd.ReadWeight(cancellationToken);
		}

		/// <summary>
		/// Reads current weight or error from the balance.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns>Weight sample containing current weight or null in case that balance is not configured for measuring.</returns>
		/// <exception cref="CommandFailedException">Thrown when the command process returned error.</exception>
		/// <exception cref="ResponseParsingException">Thrown when the response can't be parsed.</exception>
		/// <exception cref="Unexpected">Thrown when unexpected error has occurred.</exception>
		public Task<IWeightSample> GetCurrentSiWeight(CancellationToken cancellationToken, int timeout)
		{
			// Overriden command does not read weight only weight onchange request, what we want ist current weight value.
			var cmd = new WeightCommand(_sicsClient, "SI", "S");
			cmd.TimeoutMs = timeout;

			return cmd.ReadWeight(cancellationToken);
		}

		/// <summary>
		/// Reads stable weight from the balance. Returns as soon as the measurement is in the load range and stable.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns>Weight sample containing stable weight weight or null in case that balance is not configured for measuring.</returns>
		/// <exception cref="ObjectDisposedException">Thrown when the balance is disposed.</exception>
		/// <exception cref="InvalidOperationException">Thrown when other command is being executed at the same time.</exception>
		/// <exception cref="OperationCanceledException">Thrown when the operation was cancelled.</exception>
		/// <exception cref="Connector.ConnectorTimeoutException">Thrown when there were no response from the balance during SicsTimeout period</exception>
		/// <exception cref="CommandFailedException">Thrown when the command process returned error.</exception>
		/// <exception cref="ResponseParsingException">Thrown when the response can't be parsed.</exception>
		/// <exception cref="Unexpected">Thrown when unexpected error has occurred.</exception>
		public async Task<IWeightSample> GetStableWeight(CancellationToken cancellationToken)
		{
			IWeightSample weightSample;

			do
			{
				// Overload, underload and no-weight samples are never stable, so the loop keeps
				// polling in those states until cancelled or a command throws.
				weightSample = await new WeightCommand(_sicsClient).ReadWeight(cancellationToken);
			}
			while (!weightSample.IsStable);

			return weightSample;
		}

		/// <summary>
		/// Sends the Z (zero) command.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		/// <remarks>Note that this command can take about 5s to complete</remarks>
		public Task Zero(CancellationToken cancellationToken)
		{
			// Zero can take around 5 s, so callers should allow a long enough command timeout.
			return
				new StatusCommand(_sicsClient, "Z")
					.ExecuteAsync(cancellationToken);
		}

		/// <summary>
		/// Reads selectable units from the balance.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		public Task<IEnumerable<Unit>> GetSelectableUnits(CancellationToken cancellationToken)
		{
			return
				new SingleReadCommand<IEnumerable<Unit>>(SicsClient, ProcessSelectableUnitsItem, "XP0320")
					.ExecuteAsync(cancellationToken);
		}

		/// <summary>
		/// Processes 'XP0320' response from the balance
		/// </summary>
		/// <param name="data">List of parameters</param>
		/// <returns>Selectable units.</returns>
		private static IEnumerable<Unit> ProcessSelectableUnitsItem(IReadOnlyList<string> data)
		{
			// The bitset is token 1. A missing or non-numeric token throws from indexing or
			// uint.Parse.
			return Converter.UnitsFromBitset(uint.Parse(data[1]));
		}
	}
}
