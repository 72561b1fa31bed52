using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.DropLet.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.DropLet.Adjustment.Sensitivity.ExternalUserSensitivity;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DropLet.Tests
{
    public class AdjustmentTests
    {
        /// <summary>
        /// Starts the adjustment with the weight the test places on the pan and finishes it once it has ended.
        /// </summary>
        private static async Task<T> AdjustAsync<T>(Program program, decimal placedGram) where T : SensitivityAdjustmentActivityBase
        {
            program.Instrument.AdjustmentWeightGram = 10m;
            program.Instrument.SensitivityError = 0.0001m;
            // The helper connects by itself, so each caller passes a fresh, unconnected program.
            await program.ConnectAsync();
            var activity = await program.StartAsync<T>();
            Assert.Equal(SensitivityAdjustmentState.ConfirmSettings, activity.State);
            program.Instrument.LoadGram = placedGram;
            // The run is kept as a task and awaited only after Finish, so a fault it ended with
            // fails the test.
            var run = activity.StartAsync();
            await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish);
            activity.Finish();
            await run;
            return activity;
        }

        [Fact]
        public async Task ExternalUserAdjustment_WithTheBalancesAdjustmentWeight_AdjustsTheBalance()
        {
            using (var program = new Program())
            {
                var activity = await AdjustAsync<ExternalUserSensitivityAdjustmentActivity>(program, 10m);

                Assert.Equal(10m, activity.Settings.ReferenceWeight.Gram);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                Assert.Single(program.Instrument.AdjustmentHistory);
                await Program.Until(() => program.Records.Of(typeof(ExternalUserSensitivityAdjustmentActivity)) != null);
            }
        }

        [Fact]
        public async Task ExternalUserAdjustment_WithoutTheWeightOnThePan_TheBalanceRefusesAndTheAdjustmentFails()
        {
            using (var program = new Program())
            {
                // Placing 0 g where the 10 g adjustment weight is expected makes the adjustment
                // end in Error, with the error and history left unchanged.
                var activity = await AdjustAsync<ExternalUserSensitivityAdjustmentActivity>(program, 0m);

                Assert.Equal(ExecutorResult.Error, activity.Result);
                Assert.Equal(0.0001m, program.Instrument.SensitivityError);
                Assert.Empty(program.Instrument.AdjustmentHistory);
            }
        }

        [Fact]
        public async Task ExternalServiceAdjustment_WithTheConventionalWeight_FindsTheDeviationAndAdjusts()
        {
            using (var program = new Program())
            {
                var activity = await AdjustAsync<ExternalServiceSensitivityDropletAdjustmentActivity>(program, 10m);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Contains("XP0601 10", program.Instrument.ReceivedLines);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                Assert.Single(program.Instrument.AdjustmentHistory);
            }
        }
    }
}
