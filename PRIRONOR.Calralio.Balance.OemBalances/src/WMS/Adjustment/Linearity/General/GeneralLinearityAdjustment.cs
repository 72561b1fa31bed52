/*
 * Runs a linearity adjustment on the balance over SICS and tracks its progress. Execute first
 * zeroes the balance, then sends the XP0605 list command with OnNewResponse as its response
 * callback. OnNewResponse turns each line into a LinearityState and a TestWeight, and its choices
 * for two codes depend on the linearity method saved by Execute. ExecutorResult ends as MeasureOk
 * or records the kind of failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMS.Adjustment.Linearity.General
{
    public class GeneralLinearityAdjustment : LinearityBaseAdjustment
    {
        private readonly static ILogger Logger = new Logger();
        /// <summary>
        /// Set by Execute before the command starts, so OnNewResponse can choose states for codes 5
        /// and 6.
        /// </summary>
        private LinearityMethod _linearityMethod;

        public GeneralLinearityAdjustment(ISicsClient sicsClient, IBalance balance) : base(sicsClient, balance)
        {
        }

        public override async Task Execute(LinearityMethod linearityMethod, CancellationToken cancellationToken)
        {
            // Resets the outputs of any earlier run before anything can fail.
            TestWeight = Weight.Zero;
            ExecutorResult = ExecutorResult.OK;

            try
            {
                State = LinearityState.WarmingUp;
                await Balance.SetBalanceToZeroAsync(cancellationToken);
            }
            catch (ConnectorException e)
            {
                // A ConnectorException is logged and rethrown with ExecutorResult left at OK;
                // timeouts and other errors set Timeout or Error before rethrowing.
                Logger.Error(e);
                throw;
            }
            catch (TimeoutException e)
            {
                Logger.Error(e);
                ExecutorResult = ExecutorResult.Timeout;
                throw;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                ExecutorResult = ExecutorResult.Error;
                throw;
            }

            // Saved only after zeroing succeeded, and before the command, whose responses read it.
            _linearityMethod = linearityMethod;
            try
            {
                State = LinearityState.ExecutingCommand;
                // Waits up to 100000 ms, that is 100 seconds, for the whole list command;
                // MeasureOk is set only once it completes.
                await new ListReadCommand(SicsClient, OnNewResponse, "XP0605")
                    { TimeoutMs = 100000, }
                    .ExecuteAsync(cancellationToken);
                ExecutorResult = ExecutorResult.MeasureOk;
            }
            catch (ArgumentException e)
            {
                // An ArgumentException marks the run MeasureFail and is not rethrown, so Execute
                // returns normally.
                Logger.Error(e);
                ExecutorResult = ExecutorResult.MeasureFail;
            }
            catch (CommandFailedException e)
            {
                Logger.Error(e);
                // A two-field failure response E,0 maps to Timeout and E,1 to Error, and both
                // return normally; any other failure response is MeasureFail and is rethrown.
                if (e.Response.Data.Count == 2 && e.Response.Data[0] == "E" && e.Response.Data[1] == "0")
                {
                    ExecutorResult = ExecutorResult.Timeout;
                }
                else if (e.Response.Data.Count == 2 && e.Response.Data[0] == "E" && e.Response.Data[1] == "1")
                {
                    ExecutorResult = ExecutorResult.Error;
                }
                else
                {
                    ExecutorResult = ExecutorResult.MeasureFail;
                    throw;
                }
            }
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // Single-field lines are skipped with no state change; any count other than three is a
            // parse error.
            if (data.Count == 1)
                return;

            if (data.Count != 3)
                throw new ResponseParsingException();

            LinearityState state;
            // data[1] holds the step code and data[2] the weight, parsed with the invariant
            // culture. Codes 0, 1, 2 and unknown codes leave TestWeight unchanged.
            switch (data[1])
            {
                case "0":
                    state = LinearityState.Sleeping;
                    break;
                case "1":
                    state = LinearityState.WaitingForBoxOpen;
                    break;
                case "2":
                    state = LinearityState.Sleeping;
                    break;
                case "3":
                    state = LinearityState.PreparingTest;
                    TestWeight = global::PRIRONOR.Calralio.Balance.Weighing.Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    break;
                // Codes 4, 5 and 6 divide the reported weight by 2, 3 and 4; a reported 100 g
                // gives 50 g, about 33.3 g and 25 g.
                case "4":
                    state = LinearityState.PreparingAdjustment;
                    TestWeight = global::PRIRONOR.Calralio.Balance.Weighing.Weight.FromString(data[2], CultureInfo.InvariantCulture) / 2;
                    break;
                case "5":
                    // With the built-in method, code 5 waits for weight entry and code 6 weighs;
                    // otherwise they wait for weight detail and weight removal.
                    state = _linearityMethod == LinearityMethod.Builtin ? LinearityState.WaitingForEnteringWeight : LinearityState.WaitingForWeightDetail;
                    TestWeight = global::PRIRONOR.Calralio.Balance.Weighing.Weight.FromString(data[2], CultureInfo.InvariantCulture) / 3;
                    break;
                case "6":
                    state = _linearityMethod == LinearityMethod.Builtin ? LinearityState.Weighing : LinearityState.WaitingForWeightRemoval;
                    TestWeight = global::PRIRONOR.Calralio.Balance.Weighing.Weight.FromString(data[2], CultureInfo.InvariantCulture) / 4;
                    break;
                case "7":
                    state = LinearityState.WaitingForEnteringWeight;
                    TestWeight = global::PRIRONOR.Calralio.Balance.Weighing.Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    break;
                case "8":
                    state = LinearityState.Adjusting;
                    TestWeight = global::PRIRONOR.Calralio.Balance.Weighing.Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    break;
                case "9":
                    state = LinearityState.WaitingForBoxClose;
                    TestWeight = global::PRIRONOR.Calralio.Balance.Weighing.Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    break;
                case "10":
                    state = LinearityState.Weighing;
                    TestWeight = global::PRIRONOR.Calralio.Balance.Weighing.Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    break;
                // Unknown codes fall back to Initialized rather than failing.
                default:
                    state = LinearityState.Initialized;
                    break;
            }
            // State is assigned once, after TestWeight, so the weight for the step is already in
            // place when the state changes.
            State = state;
        }
    }
}
