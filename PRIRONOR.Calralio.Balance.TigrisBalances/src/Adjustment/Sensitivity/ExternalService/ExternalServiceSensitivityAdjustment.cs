/*
 * Turns the balance's replies during a service-mode sensitivity adjustment with an external weight
 * into adjustment states. OnNewResponse skips replies with one item and reads the weight from the
 * third item of a three-item reply. An exact zero weight sets UserZeroWeight; any other weight
 * sets UserWeightedOk.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.ExternalService
{
	public class ExternalServiceSensitivityAdjustment : ExternalServiceSensitivityBaseAdjustment
	{
		private readonly ISicsClient _sicsClient;

		public ExternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) :
			base(sicsClient, balance, balanceModeManager)
		{
			if (sicsClient == null)
			{
				throw new ArgumentNullException("sicsClient");
			}

			this._sicsClient = sicsClient;
		}

		protected override void OnNewResponse(IReadOnlyList<string> data)
		{
			if (data.Count == 1)
			{
				return;
			}

			// Any item count other than one or three, such as two, is treated as a parse error.
			if (data.Count != 3)
			{
				throw new ResponseParsingException();
			}

			// Parsing uses the invariant culture, so the decimal separator is read the same on
			// every system locale.
			var weight = Weight.FromString(data[2], CultureInfo.InvariantCulture);

			State = weight.Gram == 0m ? SensitivityAdjustmentState.UserZeroWeight : SensitivityAdjustmentState.UserWeightedOk;
		}
	}
}
