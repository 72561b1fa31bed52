using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.Internal
{
  /// <summary>
  /// Aufgaben:
  /// - alle internen Gewichte erkennen
  /// - checken ob Gewichte innerhalb der Toleranz sind
  /// - Tara setzen
  /// - Anzahl der Pretests durchfuehren
  /// - Person auffordern alle internen Testgewichte nacheinander auf ihren vorgesehenen Plaetzen zu positionieren
  /// - Person darf Waage zwischen den Messungen nicht beruehren
  /// - zeitlichen Abstand von min. 1s zwischen den Bewegungen auf den Testgewichten
  /// - Stabilisation zwischen den Messungen abwarten
  /// - Ergebnisse auswerten
  /// </summary>
  public class InternalRepeatabilityAbaTestActivity : InternalRepeatabilityAbaBaseTestActivity
  {
    #region fields

    /// <summary>
    /// Gets the balance info.
    /// </summary>
    private readonly IBalanceInfo _balanceInfo;

    /// <summary>
    /// Gets the built in weights.
    /// </summary>
    private readonly IBuiltInWeights _builtInWeights;

    #endregion

    #region constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="T:InternalRepeatabilityAbaTestActivity"/> class.
    /// </summary>
    /// <param name="recordService">The record service.</param>
    /// <param name="balance">The balance.</param>
    /// <param name="balanceModeManager">The balance mode manager.</param>
    /// <param name="balanceInfo">The balance info.</param>
    /// <param name="core">The core.</param>
    /// <param name="weightProvider">The weight provider.</param>
    /// <param name="testSpecificationProvider">The test specification provider.</param>
    /// <param name="builtInWeights">The internal weights.</param>
    public InternalRepeatabilityAbaTestActivity(IRecordService recordService, 
      IBalance balance, IBalanceModeManager balanceModeManager,
      IBalanceInfo balanceInfo, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights)
      : base(recordService, balance, balanceModeManager,
        balanceInfo, core, weightProvider, testSpecificationProvider, builtInWeights)
    {
      // Both are checked again here because this class keeps its own references to them.
      if (balanceInfo == null)
        throw new ArgumentNullException("balanceInfo");
      _balanceInfo = balanceInfo;

      if(builtInWeights == null)
        throw new ArgumentNullException("builtInWeights");
      _builtInWeights = builtInWeights;
    }

    #endregion

    #region base behavior

    /// <summary>
    /// Internal weights need the balance in adjustment mode before the test.
    /// </summary>
    protected override async Task SwitchBalanceMode(
      CancellationToken cancellationToken)
    {
      await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(
        Core,
        BalanceMode.Adjustment,
        delegate(BalanceModeManagerState state)
      {
        // The callback maps the mode manager progress to test states: Completed waits for the
        // adjustment to finish, every other state shows the mode switch as pending.
        State = state == BalanceModeManagerState.Completed
          ? RepeatabilityState.WaitingForAdjustmentFinish
          : RepeatabilityState.WaitingForSwitchBalanceMode;
      }, cancellationToken);
    }

    #endregion
  }
}
