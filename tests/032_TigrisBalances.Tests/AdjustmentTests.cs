using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using Xunit;
using GeneralLinearityAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity;
using CompactLinearityAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity;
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

    public class LinearityAdjustmentTests
    {
        [Fact]
        public async Task GeneralLinearityAdjustment_TakesTheMethodFromBlock7AndAdjustsWithTheBuiltInWeight()
        {
            using (var program = new Program("XP205"))
            {
                program.Instrument.SensitivityError = 0.0001m;
                program.Instrument.SettingBlocks[7] = 1;
                program.Store.WeighingConfigurations[0].Configuration.Linearity = new DSM.Arm.V1.ConfigurationLinearity { ReferenceWeight = 100m, Tolerance = 0.0002m, MaxCap = 200m };
                await program.ConnectAsync();
                var activity = await program.StartAsync<GeneralLinearityAdjustment>();
                var run = activity.StartAsync();
                await Program.Until(() => activity.State == LinearityState.Results_finished);

                Assert.Equal(LinearityMethod.DeltaTDefault, activity.SelectedMethod);
                Assert.Equal(ExecutorResult.Done_passed, activity.Result);
                Assert.Equal(new[] { LinearityState.SetZero, LinearityState.LinearityAnalysis, LinearityState.ZeroStart, LinearityState.CalTestStart, LinearityState.ZeroEnd }.Select(s => (int)s),
                    activity.Steps.Select(step => (int)step.State));
                Assert.Equal(new[] { "1 internal 0.0200" }, program.Instrument.AdjustmentHistory);
                activity.Finish();
                await run;
                Assert.Equal(typeof(GeneralLinearityAdjustment).FullName, program.Records.Types.Single());
            }
        }

        [Fact]
        public async Task CompactLinearityAdjustment_TakesItsOwnMethodFromBlock7AndCompletesWithARecord()
        {
            using (var program = new Program("AX26"))
            {
                program.Instrument.SettingBlocks[7] = 2;
                program.Store.WeighingConfigurations[0].Configuration.Linearity = new DSM.Arm.V1.ConfigurationLinearity { ReferenceWeight = 10m, Tolerance = 0.0002m, MaxCap = 20m };
                await program.ConnectAsync();
                var activity = await program.StartAsync<CompactLinearityAdjustment>();
                var run = activity.StartAsync();
                await Program.Until(() => activity.State == LinearityState.AdjustmentRequestStop);

                Assert.Equal(LinearityMethod.Simplified, activity.SelectedMethod);
                Assert.Equal(ExecutorResult.Done_passed, activity.Result);
                Assert.Single(program.Instrument.AdjustmentHistory);
                activity.Finish();
                await run;
                Assert.Equal((int)LinearityState.Completed, (int)activity.State);
                Assert.Equal(typeof(CompactLinearityAdjustment).FullName, program.Records.Types.Single());
            }
        }
    }
}
