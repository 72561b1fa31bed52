/*
 * Adds a connection check in front of the type-data activity for this balance family. Everything
 * else, including every constructor dependency, is handed unchanged to the XP base activity.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using System.Windows.Baml2006;

using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;



namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.TypeData
{
  public class TypeDataActivity : Calralio.Balance.TigrisBalances.XP.TypeDataActivity
  {
    #region Constructor (Public)

    public TypeDataActivity( IBalanceInfo balanceInfo,
                             IBalance balance,
                             IBalanceModeManager balanceModeManager,
                             IBalanceModelDecomposer decomposer,
                             ITypeDataStore typeDataStore,
                             ITypeDataBaseLoader typeDataLoader,
                             IEventNotifier eventNotifier,
                             PRIRONOR.Calralio.Record.IRecordService recordService,
                             ICore core )
      : base( balanceInfo, balance, balanceModeManager, decomposer,
              typeDataStore, typeDataLoader, eventNotifier, recordService, core )
    {
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
      // Activation is refused unless the core is Connected. The exception is thrown synchronously,
      // before the base activation task is created, so none of the base start-up work runs.
      if (Core.CoreState != CoreState.Connected)
      {
        throw new ConnectionRequiredException();
      }
      return base.OnActivateAsync(cancellationToken);
    }

    #endregion
  }
}
