/*
 * Runs the internal-weight service sensitivity adjustment on a TORDEVIO balance with one SICS list
 * command. It resets its counters and marks the run InProgress. It then waits for XP0602 to finish
 * and maps the outcome to Passed or Failed. Progress lines arrive through OnNewResponse, which
 * forwards only six-field lines to the base parser.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Sics;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;

namespace PRIRONOR.Calralio.Balance.OemBalances.TORDEVIO.Adjustment.Sensitivity.InternalService
{
    public class InternalServiceSensitivityAdjustment : ServiceSensitivityAdjustmentBase, IIntServiceSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public InternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
            : base(balance, balanceModeManager)
        {
            if (sicsClient == null) throw new ArgumentNullException("sicsClient");
            _sicsClient = sicsClient;
        }

        public override async Task Execute(CancellationToken cancellationToken)
        {
            // These counters are reset so that values from an earlier run do not mix with this
            // run's progress data.
            LockCount = 0;
            UserSensitivityWeight = 0;
            RereferenceCount = 0;
            // The balance moves its built-in weights itself and reports each step.
            Result = ExecutorResult.InProgress;
            TypeOfError = EErrorType.None;
            try
            {
                // Unlike the linearity command, the reply is parsed, and the 600000 ms timeout
                // allows for the balance moving its weights itself.
                await new ListReadCommand(_sicsClient, OnNewResponse, "XP0602") { TimeoutMs = 600000 }.ExecuteAsync(cancellationToken);
                Result = ExecutorResult.Passed;
            }
            catch (CommandFailedException)
            {
                // Only CommandFailedException is turned into a Failed result; any other exception
                // propagates with Result still InProgress.
                TypeOfError = EErrorType.Failed;
                Result = ExecutorResult.Failed;
            }
        }

        /// <summary>
        /// One-field lines are skipped, six-field lines are parsed by the base class, and other
        /// counts throw ResponseParsingException.
        /// </summary>
        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            switch (data.Count)
            {
                case 1:
                    return;
                case 6:
                    base.OnNewResponse(data);
                    break;
                default:
                    throw new ResponseParsingException();
            }
        }
    }
}
