using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.BaseClasses.Acceptance;
using PRIRONOR.Calralio.Balance.BaseClasses.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Calibration;
using PRIRONOR.Calralio.Balance.BaseClasses.Configuration;
using PRIRONOR.Calralio.Balance.BaseClasses.Customs;
using PRIRONOR.Calralio.Balance.BaseClasses.Filter;
using PRIRONOR.Calralio.Balance.BaseClasses.FractionDensity;
using PRIRONOR.Calralio.Balance.BaseClasses.Functions;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity;
using PRIRONOR.Calralio.Balance.BaseClasses.Navigation;
using PRIRONOR.Calralio.Balance.BaseClasses.PilotTest;
using PRIRONOR.Calralio.Balance.BaseClasses.Print;
using PRIRONOR.Calralio.Balance.BaseClasses.Reproducibility;
using PRIRONOR.Calralio.Balance.BaseClasses.Sampling;
using PRIRONOR.Calralio.Balance.BaseClasses.Service;
using PRIRONOR.Calralio.Balance.BaseClasses.Settings;
using PRIRONOR.Calralio.Balance.BaseClasses.Sleep;
using PRIRONOR.Calralio.Balance.BaseClasses.Tare;
using PRIRONOR.Calralio.Balance.BaseClasses.ToleranceApplication;
using PRIRONOR.Calralio.Balance.BaseClasses.ToleranceEstimation;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.BaseClasses.Verification;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Balance.Common;
using PRIRONOR.Calralio.Balance.DaVinci.Narfi.LoadServiceToleranceProfileSettings;
using PRIRONOR.Calralio.Balance.DaVinci.Narfi.UnknownBalance;
using PRIRONOR.Calralio.Balance.DaVinci.Narfi.FunctionKeys;
using PRIRONOR.Calralio.Balance.Service;
using PRIRONOR.Calralio.ApplicationTask;
using PRIRONOR.Calralio.Localization;

using PRIRONOR.Calralio.ProductIdentification;
using PRIRONOR.Calralio.Balance.SarTool;
using PRIRONOR.Calralio.Localization.Validation;
using PRIRONOR.Calralio.Balance.SapManager;
using PRIRONOR.Calralio.Sequence.ApplicationStatus;
using PRIRONOR.Calralio.Sequence.Service;
using PRIRONOR.Calralio.Common;
using PRIRONOR.Calralio.Sequence.InterBalanceManager;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.Home
{
  /// <summary>
  /// Home screen for this balance family. It behaves like the base home screen apart from a delay
  /// at startup.
  /// </summary>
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
      // Waits 500 ms before the base activation. Cancelling during the wait throws
      // TaskCanceledException and skips the base activation.
      await Task.Delay(500, cancellationToken);

      await base.OnActivatedAsync(cancellationToken);
    }

  }
}
