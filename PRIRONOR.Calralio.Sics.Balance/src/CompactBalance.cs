/*
 * Sends SICS commands to a compact balance. The setters and the plain reads each build one command
 * with a fixed code and its arguments, run it, and return its result or task. Model, software
 * versions and Tdnr come from one I14Reader kept per balance. That reader scans the I14 listing on
 * its first call and caches which row key belongs to each component for later calls.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.History;

namespace PRIRONOR.Calralio.Sics.Balance
{
	public class CompactBalance: Balance, ICompactBalance
	{
		//
		// Members
		//

		#region Private Fields

		private readonly I14Reader _i14Reader = new I14Reader();

		#endregion

		//
		// Methods
		//
		#region Con-/Destructors

		public CompactBalance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer, IEventNotifier eventNotifier, IBuiltInWeights builtInWeights, ICore core)
			: base(sicsClient, modelDecomposer, eventNotifier, builtInWeights, core)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The serial number is the only argument. The command's task is returned as is, so any
		/// failure surfaces where the caller awaits it.
		/// </summary>
		public Task SetBalanceSerialNumberAsync(string serialNumber, CancellationToken cancellationToken)
		{
			var command = new StatusCommand(SicsClient, "XP0304");
			command.AddArgument(serialNumber);

			return command.ExecuteAsync(cancellationToken);
		}

		public Task<string> GetModelDesignationAsync(CancellationToken cancellationToken)
		{
			// If the scan found both a balance and a terminal, it blanks the balance key and this
			// read returns null.
			return _i14Reader.GetBalanceModelDesignationAsync(SicsClient, cancellationToken);
		}

		public virtual Task<string> GetSoftwareVersionAsync(CancellationToken cancellationToken)
		{
			return _i14Reader.GetBalanceSoftwareVersionAsync(SicsClient, cancellationToken);
		}

		public virtual Task<Tdnr> GetTdnrAsync(CancellationToken cancellationToken)
		{
			// Returns null when no row matches the balance key or the matched Tdnr text is empty.
			return _i14Reader.GetBalanceTdnrAsync(SicsClient, cancellationToken);
		}

		public virtual Task<string> GetBridgeSoftwareVersionAsync(CancellationToken cancellationToken)
		{
			// Throws InvalidOperationException unless the I14 scan marked the system as modular.
			return _i14Reader.GetBridgeSoftwareVersionAsync(SicsClient, cancellationToken);
		}

		public async Task<decimal?> GetCsaCorrectionFactorAsync(CancellationToken cancellationToken)
		{
			decimal? correctionFactor = null;

			var command = new ListReadCommand(SicsClient, data =>
			{
				// Each record has 3 fields; the factor is taken only when field 1 is "1",
				// otherwise the result stays null.
				if (data.Count != 3)
					throw new ResponseParsingException();

				// A record whose field 1 is "1" and field 2 is "1.0025" gives 1.0025. A
				// non-numeric field 2 makes decimal.Parse throw and ends the read.
				if (data[1] == "1")
					correctionFactor = decimal.Parse(data[2], NumberStyles.Float, CultureInfo.InvariantCulture);
			}, "XP0237");

			await command.ExecuteAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: true);
			// If several records carry the flag "1", the last one wins.
			return correctionFactor;
		}

		public Task<string> GetHardwareIdentificationNumberAsync(CancellationToken cancellationToken)
		{
			// The response comes back as one string, with no parsing in this method.
			var emulationHinCommand = new SingleStringReadCommand(SicsClient, "XM0007");
			return emulationHinCommand.ExecuteAsync(cancellationToken);
		}

		public async Task SaveMinWeighParametersAsync(string firstString, string secondString, CancellationToken cancellationToken)
		{
			var command = new StatusCommand(SicsClient, "XM1004");
			// The leading 1 is a fixed argument sent before the two strings.
			command.AddArgument(1).AddArgument(firstString).AddArgument(secondString);

			await command.ExecuteAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: true);	
		}

		public async Task SaveMinWeighSettingsAsync(decimal smallestNetWeight, CancellationToken cancellationToken)
		{
			var command = new StatusCommand(SicsClient, "XM1005");
			// The fixed arguments 1, 0 and 0 are sent before the smallest net weight.
			command.AddArgument(1).AddArgument(0).AddArgument(0).AddArgument(smallestNetWeight);

			await command.ExecuteAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: true);
		}

		#endregion
	}
}
