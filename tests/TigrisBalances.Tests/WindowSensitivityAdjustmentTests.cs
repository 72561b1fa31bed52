/*
 * Checks the two external sensitivity adjustments of the AX window MC on an AX1006. The tests
 * cover where each adjustment takes its starting weight, that a weight above the range is refused,
 * and that with the right load on the pan a run clears the instrument's sensitivity error and adds
 * exactly one adjustment history entry. The simulated instrument is seeded before ConnectAsync
 * with an adjustment weight, a sensitivity error and a pan load. The run task from StartAsync is
 * awaited only after the test has waited for the expected state, checked it, and released the
 * activity with Reset or Finish.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using Xunit;
using WindowExternalServiceAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityAdjustmentActivity;
using WindowExternalUserAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalUser.ExternalUserSensitivityAdjustmentActivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    /// <summary>
    /// The external adjustments of the AX window MC on a balance whose DSM record has one range (220 g): each starts
    /// with its weight (the service adjustment with DSM's sensitivity reference weight, the user adjustment with the
    /// balance's own adjustment weight), awaits the confirmation of its settings, and takes no weight over that range.
    /// </summary>
    public class WindowSensitivityAdjustmentTests
    {
        [Fact]
        public async Task WindowExternalUserAdjustment_OfABalanceWithOneRange_TakesNoWeightOverThatRange()
        {
            using (var program = new Program("AX1006"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowExternalUserAdjustment>();

                Assert.Equal(SensitivityAdjustmentState.AwaitingSettingsConfirmation, activity.State);
                // 230 g exceeds the 220 g range, so the conventional weight setter throws instead
                // of storing it.
                Assert.Throws<BalanceCapacityException>(() => activity.Settings.ConventionalWeight = new Weight(230m, Unit.Gram));
            }
        }

        [Fact]
        public async Task WindowExternalServiceAdjustment_OfABalanceWithOneRange_StartsWithTheDsmReferenceWeight()
        {
            using (var program = new Program("AX1006"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowExternalServiceAdjustment>();

                Assert.Equal(SensitivityAdjustmentState.AwaitingSettingsConfirmation, activity.State);
                // Nothing is seeded on the instrument in this test, yet the service adjustment
                // starts at 200 g.
                Assert.Equal(200m, activity.Settings.ReferenceWeight.Gram);
                Assert.Throws<BalanceCapacityException>(() => activity.Settings.ReferenceWeight = new Weight(230m, Unit.Gram));
            }
        }

        [Fact]
        public async Task WindowExternalUserAdjustment_ShowsTheBalancesAdjustmentWeightAndWithItOnThePan_AdjustsTheBalance()
        {
            using (var program = new Program("AX1006"))
            {
                // The pan load equals the adjustment weight, so the balance sees the weight it
                // expects; the 0.0001 sensitivity error is what the run must bring to zero.
                program.Instrument.AdjustmentWeightGram = 80m;
                program.Instrument.SensitivityError = 0.0001m;
                program.Instrument.LoadGram = 80m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowExternalUserAdjustment>();
                Assert.Equal(80m, activity.Settings.ConventionalWeight.Gram);
                // The run task is kept and awaited only after Reset, because the test first has to
                // observe the RemoveWeight state while the run is still going.
                var run = activity.StartAsync();
                await Program.Until(() => activity.State == SensitivityAdjustmentState.RemoveWeight);

                // The result is already Passed when the activity asks for the weight to be
                // removed.
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                Assert.Single(program.Instrument.AdjustmentHistory);
                activity.Reset();
                await run;
            }
        }

        [Fact]
        public async Task WindowExternalServiceAdjustment_WithTheReferenceWeightOnThePan_AdjustsTheBalanceAndRecordsIt()
        {
            using (var program = new Program("AX1006"))
            {
                program.Instrument.SensitivityError = 0.0001m;
                // 200 g on the pan matches the 200 g reference weight the service adjustment
                // starts with.
                program.Instrument.LoadGram = 200m;
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowExternalServiceAdjustment>();
                var run = activity.StartAsync();
                // This test waits for Completed rather than RemoveWeight and ends with Finish
                // rather than Reset; after that, exactly one record of this activity's type
                // exists.
                await Program.Until(() => activity.State == SensitivityAdjustmentState.Completed);

                Assert.Equal(0m, program.Instrument.SensitivityError);
                Assert.Single(program.Instrument.AdjustmentHistory);
                activity.Finish();
                await run;
                Assert.Equal(typeof(WindowExternalServiceAdjustment).FullName, program.Records.Types.Single());
            }
        }
    }
}
