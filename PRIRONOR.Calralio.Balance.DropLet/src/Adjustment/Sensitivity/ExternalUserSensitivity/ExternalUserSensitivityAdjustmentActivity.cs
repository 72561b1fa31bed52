/*
 * Runs the external user sensitivity adjustment for the droplet balance. On activation it asks the
 * balance whether its model is approved and loads the adjustment weight into Settings as the new
 * reference weight. An approved model puts the activity into IsApproved, which Finish turns into
 * an immediate successful completion. Running first ensures the adjustment's mode, resetting State
 * and ErrorState on failure and skipping the base run. During activation, connector errors surface
 * as ConnectionRequiredException, and any other error becomes an exception carrying the
 * instrument-busy text.
 */
#region Using Directives

using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.Adjustment.Sensitivity.ExternalUserSensitivity
{
    public class ExternalUserSensitivityAdjustmentActivity : ExternalSensitivityAdjustmentActivityBase
    {
        public override string Name
        {
            get
            {
                return Text.ExternalUserSensitivityAdjustmentTitle;
            }
        }

        public override bool HasUnsavedData
        {
            get
            {
                // In IsApproved the activity reports no unsaved data, whatever the base says.
                return base.HasUnsavedData && State != SensitivityAdjustmentState.IsApproved;
            }
        }

        #region Protected Methods

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // State is set to InExecution before the mode switch. On failure it falls back to
            // InputReference.
            State = SensitivityAdjustmentState.InExecution;

            try
            {
                await Adjustment.EnsureModeAsync(cancellationToken);
            }
            catch (Exception ex)
            {
                State = SensitivityAdjustmentState.InputReference;
                if (!(ex is OperationCanceledException))
                {
                    ErrorState = ErrorState.Failed;
                }

                throw;
            }

            await base.RunAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Base activation runs first, so the approval check below can overwrite whatever State
            // the base set.
            await base.OnActivateAsync(cancellationToken);
            try
            {
                if (await Balance.IsApprovedModel(cancellationToken))
                {
                    State = SensitivityAdjustmentState.IsApproved;
                }
            }
            catch (ConnectorException)
            {
                // ConnectorException is caught before the general handler, so it is reported as
                // ConnectionRequiredException and not wrapped in the instrument-busy exception.
                throw new ConnectionRequiredException();
            }
            catch (Exception ex)
            {
                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }

            try
            {
                // This also runs when the model is approved. The weight read from the adjustment
                // replaces the reference weight in Settings.
                Settings.SetNewReferenceWeight(await ((IExtUserSensitivityAdjustment)Adjustment).GetAdjustmentWeightAsync(cancellationToken));
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception ex)
            {
                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }
        }

        #endregion

        public override void Finish()
        {
            if (State == SensitivityAdjustmentState.IsApproved)
            {
                // For an approved model, completion is raised, State moves to NotPossible and
                // Result to Success, all before base.Finish runs.
                RaiseCompleted();
                State = SensitivityAdjustmentState.NotPossible;
                Result = ExecutorResult.Success;
            }

            base.Finish();
        }

        #region Construction: Balance, Adjustment, BalanceModeManager, TestSpecificationProvider, RecordService

        public ExternalUserSensitivityAdjustmentActivity(IBalance balance, IExtUserSensitivityAdjustment adjustment,
            IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider,
            IRecordService recordService, ICore core)
            :
                base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
        }

        #endregion
    }
}
