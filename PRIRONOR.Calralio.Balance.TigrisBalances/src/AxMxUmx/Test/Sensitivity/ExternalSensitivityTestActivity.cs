/*
 * Forces an external sensitivity test onto standard balance mode before the balance is checked in.
 * The mode manager is asked to ensure standard mode, and its outcome is mapped onto the test's
 * State. The balance is then queried directly; if it still reports C-reference mode, it is set to
 * standard and read back once more. Cancellation yields false, and other exceptions leave the
 * method.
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

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Sensitivity
{
  public class ExternalSensitivityTestActivity : PRIRONOR.Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivity
  {
     #region Constructor (Public)

    public ExternalSensitivityTestActivity( PRIRONOR.Calralio.Record.IRecordService recordService,
                                     IBalance balance,
                                     IBalanceModeManager balanceModeManager,
                                     ICore core,
                                     IWeightProvider weightProvider, Specification.ITestSpecificationProvider testSpecificationProvider )
      : base( recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider )
    {

    }
          
    #endregion

    #region MethodsOverride

    protected override async Task<bool> SwitchBalanceMode( CancellationToken cancellationToken)
    {
      var bResult = true;
      try
      {
        // Success moves the test to CheckingBalanceIn, and any other manager state sets
        // SwitchingBalanceModeError; this changes State only, not the returned value.
        await BalanceModeManager.EnsureModeAsync( BalanceMode.Standard,
                                                  e => State = ( e == BalanceModeManagerState.Success )
                                                    ? SensitivityState.CheckingBalanceIn
                                                    : SensitivityState.SwitchingBalanceModeError, cancellationToken );

        // After switching MARS to standard mode we need to make sure that it is also reported to the balance
        var balanceMode = await Balance.GetBalanceModeAsync( cancellationToken );
        if ( balanceMode == BalanceMode.CReference )
        {
          await Balance.SetBalanceModeAsync( BalanceMode.Standard, cancellationToken, true );
          // The read-back value is discarded; only the query itself is issued after the change.
          var _ = await Balance.GetBalanceModeAsync( cancellationToken );
        }
      }
      catch( OperationCanceledException)
      {
        bResult = false;
      }

      return bResult;
    }   
    #endregion
  }
}
