/*
 * Runs the sensitivity adjustment with an external weight by sending "XP0624" with the weight and
 * turning each answer into a SensitivityAdjustmentState. Field 2 of the answer selects the case:
 * "C" and "D" end in Error, "R" reports a step or completion, and anything else goes to the base
 * handler.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Sensitivity.ExternalService
{
    using System;
    using System.Collections.Generic;

    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService;
    using PRIRONOR.Calralio.Sics;

    public class ExternalServiceSensitivityAdjustment : ExternalServiceSensitivityBaseAdjustment, IExternalServiceSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public ExternalServiceSensitivityAdjustment(
            ISicsClient sicsClient,
            IBalance balance,
            IBalanceModeManager balanceModeManager)
            : base(balance, balanceModeManager)
        {
            // A null client is rejected here rather than later, when the command is built.
            if (sicsClient == null)
            {
                throw new ArgumentNullException(nameof(sicsClient));
            }

            _sicsClient = sicsClient;
        }

        /// <summary>
        /// The balance runs the adjustment with the external weight and reports each weight move until it is done.
        /// </summary>
        protected override SicsCommand GetSicsCommand(decimal weight)
        {
            // The 100000 ms timeout lets the command run for up to 100 seconds.
            return new ListReadCommand(_sicsClient, OnNewResponse, "XP0624") { TimeoutMs = 100000 }.AddArgument(weight);
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // This guard sends responses with fewer than three fields, which lack data[2], to
            // the base handling.
            if (data.Count < 3)
            {
                base.OnNewResponse(data);
                return;
            }

            switch (data[2])
            {
                case "C":
                    // Field 5 is kept as the result text before the error state is set.
                    this.ResultString = data[5];
                    this.State = SensitivityAdjustmentState.Error;
                    return;
                case "D":
                    this.State = SensitivityAdjustmentState.Error;
                    return;
                case "R":
                    // This check comes before the parity test, which would otherwise map field 1
                    // "1" to PlusPulling; "1" with an empty field 4 means completion.
                    if (data[1] == "1" && data[4] == string.Empty)
                    {
                        this.State = SensitivityAdjustmentState.Executed;
                        return;
                    }

                    // Even step numbers map to Minus states and odd ones to Plus; an empty field 4
                    // selects Pulling, otherwise ToBeRemoved. For example, "2" with an empty field
                    // 4 gives MinusPulling, and "3" with a filled field 4 gives PlusToBeRemoved.
                    // int.Parse throws FormatException when field 1 is not an integer.
                    if (int.Parse(data[1]) % 2 == 0)
                    {
                        this.State = data[4] == string.Empty ? SensitivityAdjustmentState.MinusPulling : SensitivityAdjustmentState.MinusToBeRemoved;
                    }
                    else
                    {
                        this.State = data[4] == string.Empty ? SensitivityAdjustmentState.PlusPulling : SensitivityAdjustmentState.PlusToBeRemoved;
                    }

                    return;
                default:
                    base.OnNewResponse(data);
                    return;
            }
        }
    }
}
