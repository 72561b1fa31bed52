using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Sics.Balance
{
	/// <summary>
	/// One instance handles one request. The parsed sample from the last matching response is kept
	/// in _result.
	/// </summary>
	public class WeightCommand : SicsCommand
	{
		private IWeightSample _result;

		/// <summary>
		/// Constructs the command to retrieve the weight reading from the balance
		/// The command is constructed with default request code "SIU" with responses "S" or "SIU"
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown when sicsProcessor is null.</exception>
		public WeightCommand(ISicsClient sicsProcessor)
			: this(sicsProcessor, "SIU", new[] { "S", "SIU" }) {}

		/// <summary>
		/// Constructs the command to retrieve the weight reading from the balance.
		/// </summary>
		/// <param name="sicsProcessor"><see cref="SicsCommand.SicsProcessor"/></param>
		/// <param name="requestCode">The request code of the command. By default, "SIU".</param>
		/// <param name="responseCodes">Item1 of the responses having any of these response codes are considered as responses to this command and will be delivered to OnNewResponse method. By default null.</param>
		public WeightCommand(ISicsClient sicsProcessor, string requestCode = "SIU", IEnumerable<string> responseCodes = null)
			: base(sicsProcessor, requestCode, responseCodes) {}

		/// <summary>
		/// Constructs the command to retrieve the weight reading from the balance.
		/// </summary>
		/// <param name="sicsProcessor"><see cref="SicsCommand.SicsProcessor"/></param>
		/// <param name="requestCode">Request code of the command. By default, "SIU".</param>
		/// <param name="responseCode">Response code of the command. By default, null.</param>
		public WeightCommand(ISicsClient sicsProcessor, string requestCode = "SIU", string responseCode = null)
			: base(sicsProcessor, requestCode, new[] { responseCode }) {}

		/// <summary>
		/// Reads current weight from the balance.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns>Weight sample containing measured values or null in case that balance is not configured for measuring.</returns>
		/// <exception cref="ObjectDisposedException">Thrown when the balance is disposed.</exception>
		/// <exception cref="InvalidOperationException">Thrown when other command is being executed at the same time.</exception>
		/// <exception cref="OperationCanceledException">Thrown when the operation was cancelled.</exception>
		/// <exception cref="Connector.ConnectorTimeoutException">Thrown when there were no response from the balance during SicsTimeout period</exception>
		/// <exception cref="CommandFailedException">Thrown when the command process returned error.</exception>
		/// <exception cref="Unexpected">Thrown when unexpected error has occurred.</exception>
		public async Task<IWeightSample> ReadWeight(CancellationToken cancellationToken)
		{
			// _result is set only when OnNewResponse runs. If execution throws, nothing is
			// returned.
			await ExecuteAsync(cancellationToken);

			return _result;
		}

		/// <summary>
		/// Executes the command to read the weight from the balance.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns>Weight sample containing measured values or null in case that balance is not configured for measuring.</returns>
		/// <exception cref="ObjectDisposedException">Thrown when the balance is disposed.</exception>
		/// <exception cref="InvalidOperationException">Thrown when other command is being executed at the same time.</exception>
		/// <exception cref="OperationCanceledException">Thrown when the operation was cancelled.</exception>
		/// <exception cref="Connector.ConnectorTimeoutException">Thrown when there were no response from the balance during SicsTimeout period</exception>
		/// <exception cref="CommandFailedException">Thrown when the command process returned error.</exception>
		/// <exception cref="Unexpected">Thrown when unexpected error has occurred.</exception>
		public async Task<IWeightSample> ReadSxWeight(CancellationToken cancellationToken)
		{
			// This behaves exactly like ReadWeight, using the request and response codes given at
			// construction.
			await ExecuteAsync(cancellationToken);

			return _result;
		}

		/// <summary>
		/// Parses the response.
		/// </summary>
		protected override State OnNewResponse(Response response)
		{
			// Parse errors propagate out of the response handler as ResponseParsingException.
			_result = WeightParser.Parse(response);

			// The first matching response completes the command, so any later updates are not
			// read.
			return State.Completed;
		}
	}
}
