/*
 * Sets up an ABA repeatability test that uses external weights. Initialization refuses to start
 * unless the core is connected. It then loads the repeatability specification, resets the test
 * settings and seeds the test result from those settings. A unit the software does not support
 * becomes an InvalidOperationException with a localized message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Specification;
using IRecordService = PRIRONOR.Calralio.Record.IRecordService;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.ABA.External
{
    public class ExternalRepeatabilityAbaTestActivity : ExternalRepeatabilityAbaBaseTestActivity
    {
        public ExternalRepeatabilityAbaTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, IBalanceInfo balanceInfo, ICore core, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceModeManager, balanceInfo, core, weightProvider, testSpecificationProvider)
        {
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // This check runs before any specification is requested, so a disconnected core fails
            // at once with ConnectionRequiredException and no settings or results are reset.
            if (Core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            try
            {
                // The direct cast throws InvalidCastException if the provider returns a
                // specification of another type, and the catch below does not handle that
                // exception.
                RepAbaTestSettings.Specification = (IRepeatabilitySpecification) await TestSpecificationProvider.GetTestSpecification(cancellationToken, SpecificationTest.Repeatability);
                RepAbaTestSettings.ResetToDefaults();
                
                // The result is reset after the settings reset, so it takes the tolerance and the
                // requested pretest and test counts as they stand after that reset.
                RepAbaTestResult.Reset(RepeatTestSettings.TestWeight, RepAbaTestSettings.ToleranceAba, RepeatTestSettings.MeasurementUnit,RepAbaTestSettings.NumberOfPretestsRequested,RepAbaTestSettings.NumberOfTestsRequested);
            }
            catch (UnsupportedUnitException e)
            {
                // Only UnsupportedUnitException from the three calls above is translated here, and
                // the original exception is kept as the inner exception.
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, e);
            }
        }
    }
}
