/*
 * Switches the balance to standard mode for a mass-comparator sensitivity test and keeps the base
 * test's behaviour for everything else. EnsureModeAsync on the mode manager reports its outcome
 * through a callback that sets State. After that, the balance's own reported mode is checked, and
 * a lingering C-reference mode is overwritten with standard and queried again. The override
 * returns false only when cancellation is raised, while other exceptions propagate to the caller.
 */
using System;
using System.Threading;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;
using PRIRONOR.Calralio.Balance.Weighing;
using System.Threading.Tasks;
using System.Windows;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Sensitivity.MC
{
  public class McSensitivityTestActivity : PRIRONOR.Calralio.Balance.Test.Sensitivity.MC.McSensitivityTestActivity
  {
    #region Constructor (Public)

    public McSensitivityTestActivity( PRIRONOR.Calralio.Record.IRecordService recordService,
                                     IBalance balance, IBalanceInfo balanceInfo,
                                     IBalanceModeManager balanceModeManager,
                                     ICore core,
                                     IWeightProvider weightProvider, Specification.ITestSpecificationProvider testSpecificationProvider)
      : base( recordService, balance, balanceInfo, balanceModeManager, core, weightProvider, testSpecificationProvider)
    {

    }
      
    #endregion
    #region MethodsOverride
    protected override async Task<bool> SwitchBalanceMode( CancellationToken cancellationToken)
    {
      var bResult = true;
      try
      {
        // The callback maps Success to CheckingBalanceIn and every other state to
        // SwitchingBalanceModeError; a failed switch still lets the method return true.
        await BalanceModeManager.EnsureModeAsync( BalanceMode.Standard,
                                                  e => State = ( e == BalanceModeManagerState.Success )
                                                    ? SensitivityState.CheckingBalanceIn
                                                    : SensitivityState.SwitchingBalanceModeError, cancellationToken );

        // After switching MARS to standard mode we need to make sure that it is also reported to the balance
        var balanceMode = await Balance.GetBalanceModeAsync( cancellationToken );
        if ( balanceMode == BalanceMode.CReference )
        {
          await Balance.SetBalanceModeAsync( BalanceMode.Standard, cancellationToken, true );
          var _ = await Balance.GetBalanceModeAsync( cancellationToken );
        }
      }
      catch( OperationCanceledException)
      {
        // Reached when any awaited call observes cancellation, so mode changes issued before that
        // point are not undone.
        bResult = false;
      }

      return bResult;
    }     
    #endregion
  }
}
