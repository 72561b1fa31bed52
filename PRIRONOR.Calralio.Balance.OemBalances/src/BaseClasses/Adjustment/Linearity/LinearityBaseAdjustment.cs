namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Connector;
    using PRIRONOR.Calralio.Sics;

    /// <summary>
    /// Uses the reference weight in the definition unit when running the adjustment.
    /// </summary>
    public abstract class LinearityBaseAdjustment : PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LinearityBaseAdjustment
    {
        /// <summary>
        /// The request code of the linearity adjustment command (method number, reference weight).
        /// </summary>
        protected const string AdjustmentCommandCode = "XP0632";

        /// <summary>
        /// Gets or sets the reference (setting) weight
        /// </summary>
        public Weight ReferenceWeight { get; set; }

        /// <summary>
        /// Gets or sets the definition unit of the balance
        /// </summary>
        public Unit DefinitionUnit { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearityBaseAdjustment"/> class.
        /// </summary>
        /// <param name="sicsClient">
        /// The SICS client.
        /// </param>
        /// <param name="balance">
        /// The balance.
        /// </param>
        public LinearityBaseAdjustment(ISicsClient sicsClient, IBalance balance)
            : base(sicsClient, balance)
        {
        }

        /// <summary>
        /// Gets the number of the given linearity method.
        /// </summary>
        /// <param name="linearityMethod">
        /// The linearity method.
        /// </param>
        /// <returns>
        /// The method number.
        /// </returns>
        protected abstract int GetLinearityMethodNumber(LinearityMethod linearityMethod);

        /// <summary>
        /// Get the Sics Command from implemented type
        /// </summary>
        /// <param name="methodNumber">
        /// The linearity method number.
        /// </param>
        /// <param name="weight">
        /// The reference weight value.
        /// </param>
        /// <returns>
        /// A Sics Command
        /// </returns>
        protected abstract SicsCommand GetSicsCommand(int methodNumber, decimal weight);

        /// <summary>
        /// Perform additional tasks before an adjustment is started.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        protected virtual System.Threading.Tasks.Task PerformAdditionalTasksBeforeStartingAdjustment(CancellationToken cancellationToken)
        {
            // The default implementation does nothing and returns an already completed task.
            return System.Threading.Tasks.Task.FromResult(0);
        }

        /// <summary>
        /// Execute the platform adjustment.
        /// </summary>
        /// <param name="linearityMethod">
        /// The linearity Method.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation Token.
        /// </param>
        /// <returns>
        /// A task.
        /// </returns>
        public override async System.Threading.Tasks.Task Execute(LinearityMethod linearityMethod, CancellationToken cancellationToken)
        {
            // The test weight and result are cleared so data from a previous run does not carry
            // over.
            this.TestWeight = Weight.Zero;
            this.ExecutorResult = ExecutorResult.None;
            var method = this.GetLinearityMethodNumber(linearityMethod);

            try
            {
                var mode = await this.Balance.GetBalanceModeAsync(cancellationToken);
                if (mode != BalanceMode.Service)
                {
                    // The state name says weighing mode, but the balance is switched to service
                    // mode here.
                    this.State = LinearityState.SwitchingToWeighingMode;
                    await this.Balance.SetBalanceModeAsync(BalanceMode.Service, cancellationToken, true);
                }

                this.State = LinearityState.ZeroingTheBalance;
                await this.Balance.SetBalanceToZeroAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
                // Connection errors are rethrown without setting a result, unlike timeouts
                // (Aborted) and any other failure (Fail).
                throw;
            }
            catch (TimeoutException)
            {
                this.ExecutorResult = ExecutorResult.Aborted;
                throw;
            }
            catch (Exception)
            {
                this.ExecutorResult = ExecutorResult.Fail;
                throw;
            }

            try
            {
                this.State = LinearityState.WaitingForService;
                await this.PerformAdditionalTasksBeforeStartingAdjustment(cancellationToken);

                decimal parsedReferenceWeight;
                // The weight is sent in the definition unit, falling back to grams when the text
                // does not parse. The numeric value then changes meaning, for example 0.2 kg
                // becomes 200.
                var weightParsingSucceded = decimal.TryParse(this.ReferenceWeight.ToString(this.DefinitionUnit, true), out parsedReferenceWeight);
                var referenceWeight = weightParsingSucceded ? parsedReferenceWeight : this.ReferenceWeight.Gram;

                await this.GetSicsCommand(method, referenceWeight).ExecuteAsync(cancellationToken, true, false);
                this.ExecutorResult = ExecutorResult.Ok;
            }
            catch (CommandFailedException executorException)
            {
                // Device code E 0 means the adjustment was aborted. It is reported through the
                // result and is not thrown.
                if (executorException.Response.Data.Count == 2 && executorException.Response.Data[0] == "E" && executorException.Response.Data[1] == "0")
                {
                    this.ExecutorResult = ExecutorResult.Aborted;
                    return;
                }

                // Device code E 1 means the adjustment failed and is likewise not thrown; any
                // other code is Error and is rethrown.
                if (executorException.Response.Data.Count == 2 && executorException.Response.Data[0] == "E" && executorException.Response.Data[1] == "1")
                {
                    this.ExecutorResult = ExecutorResult.Fail;
                    return;
                }

                this.ExecutorResult = ExecutorResult.Error;
                throw;
            }
        }

        /// <summary>
        /// The on new response.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data.Count == 1)
            {
                return;
            }

            if (data.Count != 6)
            {
                throw new ResponseParsingException();
            }

            // Field C carries no state change here and is ignored.
            if (data[2] == "C")
            {
                return;
            }

            var isInternal = data[2] == "R";

            LinearityState state;
            // Only stage 1+0 is handled here; all other stages are passed to the base class, which
            // then sets the state itself.
            switch (data[4])
            {
                case "1+0":
                    state = isInternal ? LinearityState.RunningInternalingTestWeight : LinearityState.RunningExternalTestWeight;
                    if (isInternal)
                    {
                        // Only the internal weight (R) reports its value, read from field six
                        // using the invariant culture.
                        this.TestWeight = Weight.FromString(data[5], CultureInfo.InvariantCulture);
                    }

                    break;
                default:
                    base.OnNewResponse(data);
                    return;
            }

            this.State = state;
        }
    }
}
