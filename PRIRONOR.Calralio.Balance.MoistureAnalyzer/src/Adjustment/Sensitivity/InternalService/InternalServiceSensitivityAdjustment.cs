/*
 * Adapts the shared internal service sensitivity adjustment to the moisture analyzer by overriding
 * how device replies change its State. The SICS client goes to the base constructor and is also
 * kept in a field. Each reply passed to OnNewResponse is ignored, mapped onto State, or rejected
 * with an exception.
 */
using System;
using System.Collections.Generic;

using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Sensitivity.InternalService
{
	public class InternalServiceSensitivityAdjustment : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustment, ISharedExtension
	{
		private readonly ISicsClient _sicsClient;

		public InternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(sicsClient, balance, balanceModeManager)
		{
			// The base constructor has already received sicsClient by the time this check runs.
			if (sicsClient == null)
			{
				throw new ArgumentNullException(nameof(sicsClient));
			}

			_sicsClient = sicsClient;
		}

		/// <summary>
		/// One-element replies are acknowledgements. Only three-element "B" replies carry state,
		/// and an unlisted code under "B" leaves State unchanged.
		/// </summary>
		protected override void OnNewResponse(IReadOnlyList<string> data)
		{
			if (data.Count == 1)
			{
				return;
			}

			if (data.Count != 3)
			{
				throw new ResponseParsingException();
			}

			// Any first field other than "B" is rejected.
			switch (data[0])
			{
				case "B":
					switch (data[1])
					{
						case "0":
							State = SensitivityAdjustmentState.Ready;
							break;
						case "1":
							State = SensitivityAdjustmentState.Error;
							break;
						// Codes 2 and 4 both map to Initialization, so State alone cannot tell
						// them apart.
						case "2":
							State = SensitivityAdjustmentState.Initialization;
							break;
						case "3":
							State = SensitivityAdjustmentState.Adjusting;
							break;
						case "4":
							State = SensitivityAdjustmentState.Initialization;
							break;
					}

					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
