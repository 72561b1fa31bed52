/*
 * Specializes the base home activity: the constructor passes the core and bridge state to the base
 * class and keeps its own references to both. On activation it waits half a second and then runs
 * the base activation.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Balance.DaVinci.Narfi.LoadServiceToleranceProfileSettings;
using PRIRONOR.Calralio.Localization;


namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.Home
{
  public class HomeActivity : Balance.Home.HomeActivity
  {
    #region fields

    private readonly ICore _core;

    #endregion

    protected ICore Core
    {
      get { return _core; }
    }

    public NarfiBridgeState BalanceState { get; protected set; }

    public HomeActivity(ICore core, NarfiBridgeState balanceState)
      : base(core, balanceState)
    {
      _core = core;

      BalanceState = balanceState;
    }



    protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
    {
      // If the token is cancelled during the 500 ms wait, Task.Delay throws and the base
      // activation does not run.
      await Task.Delay(500, cancellationToken);

      await base.OnActivatedAsync(cancellationToken);
    }

  }
}
