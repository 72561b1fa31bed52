/*
 * Runs a linearity adjustment on the balance over SICS in two phases. The first phase clears
 * TestWeight and ExecutorResult, switches the balance to GLP mode if needed, and zeros it.
 * Failures there set Busy or Faulted and are rethrown, except connector errors, which leave the
 * result untouched. The second phase stores the chosen method and sends the list command "XP0605".
 * OnNewResponse turns each intermediate line into a LinearityState and the weight to load next.
 * Error replies end as Busy, Faulted, or a rethrown Unsuccessful.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using System;
using PRIRONOR.Calralio.Balance.Weighing;
using Timer = System.Threading.Timer;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using System.Collections.Generic;
using System.Globalization;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Linearity.General
{    public class GeneralLinearityAdjustment : LinearityBaseAdjustment
    {
        /// <summary>
        /// Read by OnNewResponse to choose between two-point and four-point states. It is set
        /// before the command starts, so every response callback sees the method of the current
        /// run.
        /// </summary>
        private LinearityMethod _linearityMethod;

        public GeneralLinearityAdjustment(ISicsClient sicsClient, IBalance balance)
            : base(sicsClient, balance)
        {
        }

        public override async Task Execute(LinearityMethod linearityMethod, CancellationToken cancellationToken)
        {
            try
            {
                this.TestWeight = Weight.Zero;
                ExecutorResult = ExecutorResult.NotSet;
                // The mode change is attempted only when the balance is not already in GLP.
                // AdjustingNonGLPAwaitingMode is shown while it is awaited.
                if (await Balance.GetBalanceModeAsync(cancellationToken) != BalanceMode.GLP)
                {
                    this.State = LinearityState.AdjustingNonGLPAwaitingMode;
                    await Balance.SetBalanceModeAsync(BalanceMode.GLP, cancellationToken, true);
                }

                this.State = LinearityState.ReadyToStart;
                await Balance.SetBalanceToZeroAsync(cancellationToken);
            }
            catch (Connector.ConnectorException)
            {
                throw;
            }
            catch (TimeoutException)
            {
                // A timeout while preparing is reported as Busy before it propagates.
                ExecutorResult = ExecutorResult.Busy;
                throw;
            }
            catch (Exception)
            {
                ExecutorResult = ExecutorResult.Faulted;
                throw;
            }

            _linearityMethod = linearityMethod;
            try
            {
                this.State = LinearityState.Adjusting;
                // The 100000 ms timeout covers the whole multi-step run, during which each
                // response line is passed to OnNewResponse.
                await new ListReadCommand(SicsClient, OnNewResponse, "XP0605", null)
                { 
                    TimeoutMs = 100000
                }.ExecuteAsync(cancellationToken, true);

                ExecutorResult = ExecutorResult.Success;
            }
            catch (Sics.CommandFailedException exception)
            {
                // Data.Count is checked first, so indexing is safe. A two-field reply "E","0"
                // becomes Busy and "E","1" becomes Faulted, both returned without throwing; any
                // other failure sets Unsuccessful and rethrows.
                if (exception.Response.Data.Count == 2 && exception.Response.Data[0] == "E" && exception.Response.Data[1] == "0")
                {
                    ExecutorResult = ExecutorResult.Busy;
                }
                else if (exception.Response.Data.Count == 2 && exception.Response.Data[0] == "E" && exception.Response.Data[1] == "1")
                {
                    ExecutorResult = ExecutorResult.Faulted;
                }
                else
                {
                    ExecutorResult = ExecutorResult.Unsuccessful;
                    throw;
                }
            }
        }       

        /// <summary>
        /// Single-field lines are ignored. Every other line must have exactly three fields: the
        /// second is a status code and the third is a weight parsed with the invariant culture.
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

            // Codes 4, 5 and 6 divide the reported weight by 2, 3 and 4. For example, a reported
            // 200 g gives a TestWeight of 100 g for code 4 and 50 g for code 6.
            switch (data[1])
            {
                case "0":
                    State = LinearityState.AdjustingErrorTimeout;
                    break;

                case "1":
                    State = LinearityState.AdjustingErrorOutOfTolerance;
                    break;

                // Code 2 maps to the same timeout state as code 0.
                case "2":
                    State = LinearityState.AdjustingErrorTimeout;
                    break;

                case "3":
                    State = LinearityState.GLPAdjustmentRequiredToLoad_1;
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    break;

                case "4":
                    State = LinearityState.TwoPointAdjustment_OneTestWeight_Or_GLP_AdjustmentRequiredToLoad_1;
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture) / 2;
                    break;

                case "5":
                    // With AlwaysFourPointAdjust, code 5 enters four-point step 1 and code 6 step
                    // 4; otherwise they map to two-point steps 2 and 3.
                    State = _linearityMethod == LinearityMethod.AlwaysFourPointAdjust ? LinearityState.GLPFourPointAdjustmentRequiredToLoad_1 : LinearityState.GLPTwoPointAdjustmentRequiredToLoad_2;
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture) / 3;
                    break;

                case "6":
                    State = _linearityMethod == LinearityMethod.AlwaysFourPointAdjust ? LinearityState.GLPFourPointAdjustmentRequiredToLoad_4 : LinearityState.GLPTwoPointAdjustmentRequiredToLoad_3;
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture) / 4;
                    break;

                case "7":
                    State = LinearityState.GLPFourPointAdjustmentRequiredToLoad_1;
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    break;

                case "8":
                    State = LinearityState.GLPFourPointAdjustmentRequiredToLoad_2;
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    break;

                case "9":
                    State = LinearityState.GLPFourPointAdjustmentRequiredToLoad_3;
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    break;

                case "10":
                    State = LinearityState.GLPFourPointAdjustmentRequiredToLoad_4;
                    TestWeight = Weight.FromString(data[2], CultureInfo.InvariantCulture);
                    break;
                // Any unlisted code, including values above 10, is shown as busy, and TestWeight
                // is left unchanged.
                default:
                    State = LinearityState.AdjustingErrorBusy;
                    break;
            }
        }

    }
}
