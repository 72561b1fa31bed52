/*
 * Repeatability test activity for the DropLet balance. It runs the base external repeatability
 * initialization and then stops with an error unless the configured measurement unit is grams.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DropLet.Test.Repeatability.External
{
  public class ExternalRepeatabilityDropletTestActivity : ExternalRepeatabilityBaseTestActivity
  {
    public ExternalRepeatabilityDropletTestActivity(IRecordService recordService, IBalance balance,
      IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, Specification.ITestSpecificationProvider testSpecificationProvider, ICore core, ICustomerReportFileHandler customerReportFileHandler)
      : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider, core, customerReportFileHandler)
    {
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
      await base.OnInitializeAsync(cancellationToken);

      // The unit check runs only after the base initialization has completed.
      if (ExternalRepeatTestSettings.MeasurementUnit != Unit.G)
      {
        // ErrorState is set before State, so anything reacting to the State change already sees
        // WrongUnit, which the view model turns into its unit instruction.
        ErrorState = ErrorState.WrongUnit;
        State = RepeatabilityState.Error;
      }
    }
  }
}
