using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External.Window;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.External.Window
{
  /// <summary>
  /// Aufgaben:
  /// - Person auffordern die externen Testgewichte an den Waegeteller zu tragen
  /// - Tara setzen
  /// - Anzahl der Pretests durchfuehren
  /// - Person auffordern alle Testgewichte nacheinander, an den festgelegten Plaetzen zu platzieren
  /// - Abstand Waegeteller zu Tisch muss kleiner 25cm sein
  /// - Person darf Waage zwischen den Messungen nicht beruehren
  /// - zeitlichen Abstand von min. 1s zwischen den Bewegungen auf den Testgewichten
  /// - Stabialisierungszeit zwischen den Messungen abwarten
  /// - Ergebnisse auswerten
  /// </summary>
  public class WindowExternalRepeatabilityAbaTestActivity : WindowExternalRepeatabilityAbaBaseTestActivity
  {
    #region constructor

    /// <summary>
    /// Unlike the certificate variant, no report file handler and no extra flag are passed.
    /// </summary>
    public WindowExternalRepeatabilityAbaTestActivity(IRecordService recordService, 
      IBalance balance, IBalanceModeManager balanceModeManager,
      IBalanceInfo balanceInfo, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
      : base(recordService, balance, balanceModeManager,
        balanceInfo, core, weightProvider, testSpecificationProvider)
    {
    }

    #endregion
  }
}
