/*
 * Runs the external service sensitivity adjustment for the droplet balance. Before handing off to
 * the base adjustment run, it puts the balance into service mode and mirrors the mode manager's
 * progress into the activity State. A failure or cancellation while switching modes resets State
 * to InputReference, marks ErrorState as Failed only for errors other than cancellation, and
 * rethrows, so the base run never starts. The activity reports that it uses conventional weight
 * input.
 */
#region Using Directives

using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.Adjustment.Sensitivity.ExternalServiceSensitivity
{
  public class ExternalServiceSensitivityDropletAdjustmentActivity : ExternalSensitivityAdjustmentActivityBase
  {
    public override string Name
    {
      get
      {
        return Text.ExternalServiceSensitivityAdjustment;
      }
    }

    #region Protected Methods

    /// <summary>
    /// The base run is reached only after EnsureModeAsync returns without throwing, so the
    /// adjustment never starts on a balance that did not reach service mode.
    /// </summary>
    protected override async Task RunAsync(CancellationToken cancellationToken)
    {
      try
      {
        // The callback maps each reported mode manager state: ServiceMode becomes ServiceModeSet,
        // and any other state becomes InExecution.
        await BalanceModeManager.EnsureModeAsync(BalanceMode.Service, 
            state => State = state == BalanceModeManagerState.ServiceMode ? SensitivityAdjustmentState.ServiceModeSet : SensitivityAdjustmentState.InExecution,
            cancellationToken);
      }
      catch (Exception ex)
      {
        State = SensitivityAdjustmentState.InputReference;
        // A cancelled mode switch leaves ErrorState as it was, while any other exception marks it
        // Failed.
        if (!(ex is OperationCanceledException))
        {
          ErrorState = ErrorState.Failed;
        }

        // A bare throw keeps the original exception and stack trace for the caller.
        throw;
      }

      await base.RunAsync(cancellationToken);
    }
    #endregion

    #region Construction

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="ExternalServiceSensitivityDropletAdjustmentActivity"/> class.
    /// </summary>
    /// <param name="balance">Balance interface of the enclosing workflow</param>
    /// <param name="adjustment">Adjustment interface of the enclosing workflow</param>
    /// <param name="balanceModeManager">BalanceModeManager interface of the enclosing workflow</param>
    /// <param name="testSpecificationProvider">TestSpecificationProchessor interface of the enclosing workflow</param>
    /// <param name="recordService">RecordService interface of the enclosing workflow</param>
    public ExternalServiceSensitivityDropletAdjustmentActivity( IBalance balance, IExtServiceSensitivityAdjustment adjustment, 
        IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, 
        IRecordService recordService, ICore core) :
          base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
    {
    }
    #endregion

    public override bool UsingConventional
    {
      get
      {
        return true;
      }
    }
  }
}
