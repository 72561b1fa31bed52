/*
 * Ties the AxWindowMC eccentricity adjustment to the shared Tigris eccentricity activity. Every
 * dependency goes unchanged to the base constructor, and the class swaps in its own settings
 * object.
 */
using PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Eccentricity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Eccentricity
{
  public class EccentricityAdjustmentActivity : TigrisBalances.Adjustment.Eccentricity.EccentricityAdjustmentActivity
  {
    public EccentricityAdjustmentActivity(IRecordService recordService, IBalance balance,
      IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, ICore core, IEventNotifier eventNotifier)
      : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider, core, eventNotifier)
    {
      // Runs after the base constructor has finished, so this instance is what _settings holds
      // once construction ends.
      _settings = new EccentricityAdjustmentSettings();
    }
  }
}
