/*
 * Runs an external-weight sensitivity adjustment by sending one SICS list command that carries the
 * reference weight in grams, and maps the outcome to an executor result. Execute hands off to the
 * private runner. Each response line passes through OnNewResponse, which skips single-field lines,
 * rejects any count other than six and gives six-field lines to the base class.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalService
{
    using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Sics;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public class ExternalServiceSensitivityAdjustment : ServiceSensitivityAdjustmentBase, IExtServiceSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public ExternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
            : base(balance, balanceModeManager)
        {
            if (sicsClient == null)
                throw new ArgumentNullException(nameof(sicsClient));
            _sicsClient = sicsClient;
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data.Count == 1)
                return;

            if (data.Count != 6)
                throw new ResponseParsingException();

            base.OnNewResponse(data);
        }

        public override async Task Execute(CancellationToken cancellationToken)
        {
            await this.ExternalAdjustmentExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// The balance runs the adjustment with the external weight (sent in grams) and reports each weight move;
        /// a refused command fails the adjustment.
        /// </summary>
        private async Task ExternalAdjustmentExecuteAsync(CancellationToken cancellationToken)
        {
            // Result and error type are reset first, so a second run starts from InProgress with
            // no error left over.
            Result = ExecutorResult.InProgress;
            TypeOfError = EErrorType.None;
            try
            {
                // Waits up to 100 000 ms (100 s). Only CommandFailedException is caught, so any
                // other exception, such as ResponseParsingException from OnNewResponse, propagates
                // with Result still InProgress.
                await new ListReadCommand(_sicsClient, OnNewResponse, "XP0624") { TimeoutMs = 100000 }
                    .AddArgument(ReferenceWeight.Gram).ExecuteAsync(cancellationToken);
                Result = ExecutorResult.Passed;
            }
            catch (CommandFailedException)
            {
                TypeOfError = EErrorType.Failed;
                Result = ExecutorResult.Failed;
            }
        }
    }
}
