/*
 * Sensitivity test activity for the DropLet balance whose test weight is the conventional weight
 * from its settings. After the base initialization it fails with WrongUnit unless the measurement
 * unit is grams. It writes that weight to the record under fixed parameter keys.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DropLet.Test.Sensitivity.External
{
  public class ExternalSensitivityDropletTestActivity : SensitivityTestBaseActivity
  {
    public override Weight TestWeight => Settings.ConventionalWeight;
    /// <summary>
    /// The test weight is written to the record under this key.
    /// </summary>
    protected override string TestWeightKeyForRecord => "Balance:NominalWeight";

    public ExternalSensitivityDropletTestActivity(IRecordService recordService, IBalance balance,
      IBalanceModeManager balanceModeManager, ICore core, Weighing.IWeightProvider weightProvider,
      Specification.ITestSpecificationProvider testSpecificationProvider, ICustomerReportFileHandler customerReportFileHandler)
      : base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider, customerReportFileHandler)
    {
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
      await base.OnInitializeAsync(cancellationToken);

      if (Settings.MeasurementUnit != Unit.G)
      {
        // ErrorState is assigned before State, so observers of the State change already see the
        // error.
        ErrorState = ErrorState.WrongUnit;
        State = SensitivityState.Error;
      }
    }

    /// <summary>
    /// Appends the conventional weight, formatted by FormatWeight, as its own record parameter.
    /// </summary>
    protected override void AddConventionalWeightForRecord(FormattedResult formattedResult)
    {
      formattedResult.AppendParameter(new Parameter()
      {
        Key = "Balance:ConventionalWeight",
        Value = FormatWeight(Settings.ConventionalWeight),
      });
    }
  }
}
