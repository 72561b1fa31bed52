/*
 * Prepares the AxWindowMC level sensitivity adjustment before it runs. Initialization requires a
 * connected core and loads the AxWindowMC level sensitivity specification. It derives the
 * reference weight from that specification, reads the balance display unit, records start status
 * and then moves the activity to Start. Everything else comes from the AxMxUmx base.
 */
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.LevelSensitivity;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.LevelSensitivity
{
  public class LevelSensitivityAdjustmentActivity : PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentActivity
  {
    public LevelSensitivityAdjustmentActivity(IBalance balance, ITestSpecificationProvider testSpecificationProvider, ICore core, IRecordService recordService, IWeightProvider weightProvider)
      : base(balance, testSpecificationProvider, core, recordService, weightProvider)
    {
    }

    protected override async Task
    OnInitializeAsync(CancellationToken cancellationToken)
    {
      if (_core.CoreState != CoreState.Connected)
      {
        throw new ConnectionRequiredException();
      }

      ISensitivitySpecification s = (ISensitivitySpecification)await _testSpecificationProvider.GetTestSpecification(cancellationToken, SpecificationTest.LevelSensitivityAxWindowMC);
      // The target is half the specified reference weight; for example, a 200 g specification
      // gives 100 g.
      ReferenceWeight = s.ReferenceWeight / 2;
      Unit u = await Balance.GetDisplayUnitAsync(cancellationToken);
      this.DisplayUnit = u;
      // An unsupported unit only sets an error state; initialization still records start status
      // and reaches Start.
      if (!DisplayUnit.IsSupported())
      {
        this.ErrorState = PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity.ErrorState.UnsupportedUnit;
      }
      await this.StatusStartRecord(cancellationToken);
      this.State = LevelSensitivityAdjustmentState.Start;
    }
  }
}
