using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.ExternalUser
{
	/// <summary>
	/// External-weight adjustment done by the user. It reads the required test weight with "M19"
	/// and follows the weight reported during the adjustment.
	/// </summary>
	public class ExternalUserSensitivityAdjustment : UserSensitivityAdjustmentBase, IExtUserSensitivityAdjustment
	{
		private readonly ISicsClient _sicsClient;

		public ExternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) :
			base(balance, balanceModeManager)
		{
			this._sicsClient = sicsClient;
		}

		protected override void OnNewResponse(IReadOnlyList<string> data)
		{
			// Each progress response must hold exactly one field. Anything else is treated as a
			// malformed response.
			if (data.Count != 1)
			{
				throw new ResponseParsingException();
			}

			// "B" and "A" are status replies that carry no weight, so they leave State unchanged.
			if(data[0] == "B" || data[0] == "A")
			{
				return;
			}

			var weight = Weight.FromString(data[0], CultureInfo.InvariantCulture);

			// Exactly zero grams means the pan is still empty. Any other value, even a negative
			// one, counts as a weight on the pan.
			State = weight.Gram == 0m ? SensitivityAdjustmentState.UserZeroWeight : SensitivityAdjustmentState.UserWeightedOk;
		}

		/// <summary>
		/// Adjusts with the external weight the user places: "C2" reports its progress as B (begun), the weight the
		/// balance asks for or reads, and A (done); a status I ends it as failed.
		/// </summary>
		public override async Task Execute(CancellationToken cancellationToken)
		{
			try
			{
				Result = ExecutorResult.InProgress;
				State = SensitivityAdjustmentState.AdjustmentProceeding;
				var command = new ListReadCommand(_sicsClient, data => OnNewResponse(data.Count > 1 ? data.Skip(1).ToList() : data), "C2")
				{
					TimeoutMs = 600000
				};
				await command.ExecuteAsync(cancellationToken, true, false);
				Result = ExecutorResult.Passed;
			}
			catch (CommandFailedException ex) when (ex.Response.Data[0] == "I")
			{
				TypeOfError = EErrorType.Failed;
				Result = ExecutorResult.Failed;
			}
		}

		public override bool HasResult
		{
			get { return false; }
		}

		public async Task<Weight> GetAdjustmentWeightAsync(CancellationToken cancellationToken)
		{
			try
			{
				var readCommand = new SingleReadCommand<Weight>(_sicsClient, (data) => {
					if (data.Count != 3)
					{
						// The reply must have three fields: field 1 is the number, parsed with
						// invariant culture, and field 2 is the unit.
						throw new ResponseParsingException();
					}
					return new Weight(decimal.Parse(data[1], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture), UnitMethods.ToUnit(data[2]));
				}, "M19");

				var retVal = await readCommand.ExecuteAsync(cancellationToken, true);

				return retVal;
			}
			catch (System.Exception e) when (!(e is Connector.ConnectorException))
			{
				// Any failure but a lost connection, including cancellation or a parse error, gives
				// null. Callers must handle null; a ConnectorException is passed on.
				return null;
			}
		}
	}
}
