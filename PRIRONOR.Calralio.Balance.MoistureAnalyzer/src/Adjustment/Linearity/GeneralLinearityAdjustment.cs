/*
 * Drives a linearity adjustment on the balance through the SICS client and turns the balance's
 * progress replies into LinearityState and TestWeight values. Execute first puts the balance into
 * adjustment-prepared mode if needed and zeroes it. It then runs a list read command that passes
 * each reply line to OnNewResponse. OnNewResponse depends on _linearityMethod, which Execute
 * stores before the command starts. Execute sets ExecutorResult from how the preparation and the
 * command end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Linearity
{
    public class GeneralLinearityAdjustment : LinearityBaseAdjustment
    {
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Read by OnNewResponse to choose between the Direct and the Indirect states.
        /// </summary>
        private LinearityMethod _linearityMethod;

        public GeneralLinearityAdjustment(ISicsClient sicsClient, IBalance balance) :
            base(sicsClient, balance)
        {
        }

        /// <summary>
        /// Preparation failures are logged and rethrown. Failures of the adjustment command are
        /// mapped to an ExecutorResult, and only an unrecognised failure reply is rethrown.
        /// </summary>
        public override async Task Execute(LinearityMethod linearityMethod, CancellationToken cancellationToken )
        {
            // Clears the weight and result of any earlier run, so a failure during preparation
            // leaves nothing stale behind.
            TestWeight = Weight.Zero;
            ExecutorResult = ExecutorResult.Reset;
            try
            {
                var currentBalanceMode = await Balance.GetBalanceModeAsync(cancellationToken);
                // The mode switch is skipped when the balance is already prepared, so State goes
                // straight to EmptyingBalance.
                if( currentBalanceMode != BalanceMode.AdjustmentPrepared )
                {
                    State = LinearityState.SwitchingMode;
                    await Balance.SetBalanceModeAsync(BalanceMode.AdjustmentPrepared, cancellationToken);
                }
                State = LinearityState.EmptyingBalance;
                await Balance.SetBalanceToZeroAsync( cancellationToken );
            }
            catch (Connector.ConnectorException exception)
            {
                // A connector error is rethrown with ExecutorResult still at Reset, whereas the
                // other two catches record Error or InternalError first.
                Logger.Error(exception);
                throw;
            }
            catch (TimeoutException exception)
            {
                Logger.Error(exception);
                ExecutorResult = ExecutorResult.Error;
                throw;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                ExecutorResult = ExecutorResult.InternalError;
                throw;
            }

            // Stored only after preparation has succeeded, and before the command starts, so that
            // every reply sees the current method.
            _linearityMethod = linearityMethod;
            try
            {
                State = LinearityState.PerformingAdjustment;
                // The command may run for up to 100000 ms while the user handles the weights, and
                // each reply line goes to OnNewResponse.
                await new ListReadCommand(SicsClient, OnNewResponse, "XP0605")
                      { TimeoutMs = 100000 }
                     .ExecuteAsync(cancellationToken);
                // Reached only when the command completes without throwing.
                ExecutorResult = ExecutorResult.Success;
            }
            catch (ArgumentException exception)
            {
                // An ArgumentException is logged and swallowed, leaving the result at Unknown.
                Logger.Error(exception);
                ExecutorResult = ExecutorResult.Unknown;
            }
            catch (CommandFailedException exception)
            {
                Logger.Error(exception);
                // A failure reply of exactly the two fields "E","0" counts as a user abort, and
                // "E","1" counts as an error. Both cases are swallowed.
                if( exception.Response.Data.Count == 2 &&
                    exception.Response.Data[0] == "E" &&
                    exception.Response.Data[1] == "0")
                {
                    ExecutorResult = ExecutorResult.AbortedByUser;
                }
                else if( exception.Response.Data.Count == 2 &&
                         exception.Response.Data[0] == "E" &&
                         exception.Response.Data[1] == "1" )
                {
                    ExecutorResult = ExecutorResult.Error;
                }
                else
                {
                    // Any other failure reply is recorded as Unknown and rethrown to the caller.
                    ExecutorResult = ExecutorResult.Unknown;
                    throw;
                }
            }
        }

        /// <summary>
        /// Each reply carries a step code in data[1] and a weight text in data[2]. The weight is
        /// parsed with the invariant culture and stored in TestWeight for the view.
        /// </summary>
        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // Single-field replies carry no step code and change nothing.
            if( data.Count == 1 )
            {
                return;
            }

            // Any reply with a field count other than one or three throws ResponseParsingException
            // out of the callback.
            if( data.Count != 3 )
            {
                throw new ResponseParsingException();
            }

            // With the Indirect method every step code except "0" becomes WaitingForPlacingWeight,
            // and TestWeight is left unchanged.
            if( data[1] != "0" && _linearityMethod == LinearityMethod.Indirect )
            {
                State = LinearityState.WaitingForPlacingWeight;
                return;
            }

            switch (data[1])
            {
                case "0":
                    // Codes "0" and "2" both end in AdjustmentDone.
                    State = LinearityState.AdjustmentDone;
                    break;
                case "1":
                    State = LinearityState.WaitingForLoadingWeight;
                    break;
                case "2":
                    State = LinearityState.AdjustmentDone;
                    break;
                case "3":
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    State = LinearityState.WaitingForPlacingTestWeight;
                    break;
                case "4":
                    // Steps 4, 5 and 6 divide the reported weight by 2, 3 and 4. For example, a
                    // reported 200 becomes 100, 200/3 and 50.
                    TestWeight = Weight.FromString( data[2], CultureInfo.InvariantCulture ) / 2;
                    State = LinearityState.WaitingForPlacingHalfTestWeight;
                    break;
                case "5":
                    TestWeight = Weight.FromString( data[2], CultureInfo.InvariantCulture ) / 3;
                    // The Direct method selects the direct-method removing state, and any other
                    // non-Indirect method selects the waiting-for-removal state.
                    State = _linearityMethod == LinearityMethod.Direct ? LinearityState.RemovingForDirectMethod : LinearityState.WaitingForRemovingWeight;
                    break;
                case "6":
                    TestWeight = Weight.FromString( data[2], CultureInfo.InvariantCulture ) / 4;
                    State = _linearityMethod == LinearityMethod.Direct ? LinearityState.RemovingForDirectMethodTerminal : LinearityState.WaitingForRemovingWeightTerminal;
                    break;
                case "7":
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    State = LinearityState.RemovingForDirectMethod;
                    break;
                case "8":
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    State = LinearityState.RemovingForDirectMethodTerminal;
                    break;
                case "9":
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    State = LinearityState.ReplaceTestWeight;
                    break;
                case "10":
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    State = LinearityState.ReplaceTestWeightTerminal;
                    break;
                // Unlisted codes also fall back to WaitingForPlacingWeight, leaving TestWeight as
                // it was.
                default:
                    State = LinearityState.WaitingForPlacingWeight;
                    break;
            }
        }
    }
}
