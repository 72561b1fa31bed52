using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using Xunit;
using InternalUserAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalUser.InternalUserSensitivityAdjustmentActivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class SensitivityAdjustmentTests
    {
        /// <summary>
        /// Runs the internal user adjustment of an AX26 whose instrument the caller prepares, up to its end.
        /// </summary>
        private static async Task<InternalUserAdjustment> AdjustAsync(Program program, Action<SicsBalance.Balance> prepare)
        {
            prepare(program.Instrument);
            await program.ConnectAsync();
            var activity = await program.StartAsync<InternalUserAdjustment>();
            var run = activity.StartAsync();
            await Program.Until(() => activity.State == SensitivityAdjustmentState.Completed);
            activity.Finish();
            await run;
            return activity;
        }

        [Fact]
        public async Task InternalUserAdjustment_AdjustsWithTheBuiltInWeightAndRecordsTheCorrectionOnFinish()
        {
            using (var program = new Program("AX26"))
            {
                var activity = await AdjustAsync(program, instrument => instrument.SensitivityError = 0.00005m);

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal(0m, program.Instrument.SensitivityError);
                Assert.Equal(new[] { "1 internal 0.0100" }, program.Instrument.AdjustmentHistory);
                Assert.Equal(typeof(InternalUserAdjustment).FullName, program.Records.Types.Single());
                Assert.Equal(1, program.Records.Finished);
            }
        }

        [Fact]
        public async Task InternalUserAdjustment_BalanceRefusingWithALoadOnThePan_FailsAndRecordsTheFailure()
        {
            using (var program = new Program("AX26"))
            {
                var activity = await AdjustAsync(program, instrument => instrument.LoadGram = 50m);

                Assert.Equal(ExecutorResult.Failed, activity.Result);
                Assert.Empty(program.Instrument.AdjustmentHistory);
                Assert.Equal(1, program.Records.Finished);
            }
        }
    }
}
