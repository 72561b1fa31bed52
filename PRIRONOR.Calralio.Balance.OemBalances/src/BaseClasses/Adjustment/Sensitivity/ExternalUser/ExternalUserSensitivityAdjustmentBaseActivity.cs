/*
 * Runs the user-side external sensitivity adjustment activity, first making sure the instrument is
 * in the required mode and then handing over to the base activity flow. Activation runs the base
 * activation, asks the balance whether it is an approved model, and marks approved models as
 * waiting for user mode. After that it calls a hook that subclasses can override. Communication
 * failures are turned into exceptions that the caller can act on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser
{
    public abstract class ExternalUserSensitivityAdjustmentBaseActivity : ExternalSensitivityAdjustmentActivityBase
    {
        public override string Name => Text.ExternalUserSensitivityAdjustmentTitle;

        public ExternalUserSensitivityAdjustmentBaseActivity(IBalance balance, IOemExtUserSensitivityBaseAdjustment adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core)
            : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
        }

        /// <summary>
        /// The mode switch must succeed before the base run starts; on failure the state becomes
        /// Error and the original exception is rethrown.
        /// </summary>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            try
            {
                await Adjustment.EnsureModeAsync(cancellationToken);
            }
            catch (Exception e)
            {
                State = SensitivityAdjustmentState.Error;
                // Cancellation still sets the Error state but leaves ErrorState untouched, so only
                // real failures report FailedToSetUserMode.
                if (!(e is OperationCanceledException))
                {
                    ErrorState = ErrorState.FailedToSetUserMode;
                }
                throw;
            }

            await base.RunAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            try
            {
                // Non-approved models leave the state set by the base activation unchanged.
                var isApprovedModel = await Balance.IsApprovedModel(cancellationToken);
                if (isApprovedModel)
                {
                    State = SensitivityAdjustmentState.WaitingForUserMode;
                }
            }
            catch (ConnectorException)
            {
                // Raised inside a catch clause, so the general catch below does not wrap it.
                throw new ConnectionRequiredException();
            }
            catch (Exception e)
            {
                // Any other failure is wrapped with the busy-instrument instruction as message and
                // the original as inner exception.
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }

            // Only reached when the model check did not throw.
            await PerformAdditionalOnActivateTasksAsync(cancellationToken);
        }

        /// <summary>
        /// Perform additional tasks when activity is activated.
        /// </summary>
        protected virtual Task PerformAdditionalOnActivateTasksAsync(CancellationToken cancellationToken)
        {
            //do nothing by default
            return Task.FromResult(0);
        }
    }
}
