using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Sensitivity.ExternalUser
{
	public class ExternalUserSensitivityAdjustment : UserSensitivityAdjustmentBase, IExtUserSensitivityAdjustment, ISharedExtension
	{
		private readonly ISicsClient _sicsClient;

		public ExternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
		{
			_sicsClient = sicsClient;
		}

		/// <summary>
		/// Every reply must have exactly one element. "A" and "B" are status markers, and anything
		/// else is parsed as the resulting weight.
		/// </summary>
		protected override void OnNewResponse(IReadOnlyList<string> data)
		{
			if (data.Count != 1)
			{
				throw new ResponseParsingException();
			}

			if (data[0] == "B" || data[0] == "A")
			{
				return;
			}

			Weight weight = Weight.FromString(data[0], CultureInfo.InvariantCulture);
			// A zero-gram weight means the instrument reported no adjustment, so 0 g gives
			// NoResult and any other value gives SensitivityAdjusted.
			State = (weight.Gram == 0)
						? SensitivityAdjustmentState.NoResult
						: SensitivityAdjustmentState.SensitivityAdjusted;
		}

		/// <summary>
		/// Adjusts with the external weight the user places: "C2" reports B (begun), the weight the balance asks
		/// for or reads (each handed to OnNewResponse without its status), and A (done); a status I fails it.
		/// </summary>
		public override async Task Execute(CancellationToken cancellationToken)
		{
			Result = ExecutorResult.InProgress;
			try
			{
				await new ListReadCommand(_sicsClient, data => OnNewResponse(data.Count > 1 ? data.Skip(1).ToList() : data), "C2")
				{
					TimeoutMs = 600000
				}.ExecuteAsync(cancellationToken, true, false);
				Result = ExecutorResult.Passed;
			}
			catch (CommandFailedException ex) when (ex.Response.Data[0] == "I")
			{
				TypeOfError = EErrorType.Failed;
				Result = ExecutorResult.Failed;
			}
		}

		public override bool HasResult => false;

		/// <summary>
		/// Returns null on any failure but a lost connection, including cancellation, so callers
		/// must handle a missing weight; a ConnectorException is passed on.
		/// </summary>
		public async Task<Weight> GetAdjustmentWeightAsync(CancellationToken cancellationToken)
		{
			try
			{
				return await new SingleReadCommand<Weight>(_sicsClient, data =>
				{
					if (data.Count != 3)
					{
						throw new ResponseParsingException();
					}

					// The reply has three fields: the value in the middle and its unit last.
					// Parsing is culture-invariant, so "200.000" is always read as 200.
					return new Weight(decimal.Parse(data[1], NumberStyles.Any, CultureInfo.InvariantCulture), data[2].ToUnit());
				}, "M19").ExecuteAsync(cancellationToken);
			}
			catch (Exception e) when (!(e is Connector.ConnectorException))
			{
				return null;
			}
		}
	}
}
