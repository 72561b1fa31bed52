using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal.Window;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.Internal.Window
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
  public class WindowInternalRepeatabilityAbaTestActivity : WindowInternalRepeatabilityAbaBaseTestActivity
  {
    #region constructor

    /// <summary>
    /// No behaviour of its own; the report file handler is optional and defaults to null.
    /// </summary>
    public WindowInternalRepeatabilityAbaTestActivity(IRecordService recordService, 
      IBalance balance, IBalanceModeManager balanceModeManager,
      IBalanceInfo balanceInfo, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights, ICustomerReportFileHandler customerReportFileHandler = null)
      : base(recordService, balance, balanceModeManager,
        balanceInfo, core, weightProvider, testSpecificationProvider, builtInWeights, customerReportFileHandler)
    {
    }

    #endregion
  }
}
