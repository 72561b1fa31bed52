/*
 * Checks how the LoadMinWeigh activity reads MinWeigh methods from the balance and writes them
 * back. The program's instrument keeps the balance's methods as string rows in MinWeighMethods.
 * The tests cover listing the methods on an XP205, creating and selecting a method on a balance
 * with none, and the compact AX variant that keeps one method. Each test waits for InInitState
 * before reading or editing the settings. Where a method is saved, three Proceed calls carry the
 * activity to Finished.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh;
using PRIRONOR.Calralio.Balance.Weighing;
using Xunit;
using CompactLoadMinWeighActivity = PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh.LoadMinWeighActivity;
using CompactLoadMinWeighState = PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh.LoadMinWeighState;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class LoadMinWeighTests
    {
        [Fact]
        public async Task LoadMinWeigh_ListsTheBalancesMethodsWithTheirRangesAndSettings()
        {
            using (var program = new Program("XP205"))
            {
                // The row is set before ConnectAsync so the activity finds it when it starts. The
                // asserts below read "2s, 0.10%" as tolerance 0.10, and 0.82, 0.85 and 0.9 as the
                // three smallest net weights.
                program.Instrument.MinWeighMethods[0] = new[] { "USP", "2s, 0.10%", "0", "0.82", "10", "0.85", "50", "0.9", "3", "1", "0" };
                program.Instrument.MinWeighTestDate = "30 6 2031";
                await program.ConnectAsync();

                var activity = await program.StartAsync<LoadMinWeighActivity>();
                await Program.Until(() => activity.State == LoadMinWeighState.InInitState);

                var method = activity.LoadMinWeighDataSettings.MinWeighDataList.First();
                Assert.Equal("USP", method.MethodName);
                Assert.Equal("0.10", method.WeighingTolerance);
                Assert.Equal(new[] { "0.82", "0.85", "0.9" }, new[] { method.SmallestNetWeight1, method.SmallestNetWeight2, method.SmallestNetWeight3 });
                Assert.Equal(WeighingMode.Analytical, method.WeighingSettings.WeighingMode);
                // The date "30 6 2031" is given as day, month and year and shown in the current
                // culture's short date form, so the expected value is built the same way.
                Assert.Equal(new System.DateTime(2031, 6, 30).ToShortDateString(), activity.LoadMinWeighDataSettings.CurrentNextMinWeighTestDate);
            }
        }

        [Fact]
        public async Task LoadMinWeigh_OnABalanceWithoutMethods_SavesANewMethodSelectsItAndRecordsIt()
        {
            using (var program = new Program("XP205"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<LoadMinWeighActivity>();
                await Program.Until(() => activity.State == LoadMinWeighState.InInitState);

                // CreateNewMinWeigh makes the new method the selected one, and the test then fills
                // it in.
                activity.CreateNewMinWeigh();
                var method = activity.LoadMinWeighDataSettings.SelectedMinWeighData;
                method.MethodName = "USP";
                method.WeighingTolerance = "0.10";
                method.Tare1 = "10";
                method.SmallestNetWeight1 = "0.82";
                method.WeighingSettings = new WeighingSetting { WeighingMode = WeighingMode.Analytical, EnvironmentMode = EnvironmentMode.Medium, ValueRelease = ValueRelease.Normal, AutoZero = AutoZero.On };
                // Three Proceed calls step from InInitState to Finished, saving the method on the
                // way.
                for (int step = 0; step < 3; step++)
                {
                    await activity.Proceed();
                }

                Assert.Equal(LoadMinWeighState.Finished, activity.State);
                // The saved row starts with the name, "2sd, 0.10%" for the tolerance, then the
                // tare and the first smallest net weight.
                Assert.Equal(new[] { "USP", "2sd, 0.10%", "10", "0.82" }, program.Instrument.MinWeighMethods[0].Take(4));
                // MinWeighMethod equal to 1 shows the new method selected on the balance.
                Assert.Equal(1, program.Instrument.MinWeighMethod);
                Assert.Equal(typeof(LoadMinWeighActivity).FullName, program.Records.Types.Single());
            }
        }

        [Fact]
        public async Task CompactLoadMinWeigh_ReadsTheBalancesOneMethodAndSavesItWithTheApplicationSelectable()
        {
            using (var program = new Program("AX26"))
            {
                // An AX model keeps a single method (Program sets SingleMinWeighMethod for AX, MX
                // and UMX). This nameless row is therefore the selected method as soon as the
                // activity starts.
                program.Instrument.MinWeighMethods[0] = new[] { "", "2s, 0.10%", "0", "0.82", "0", "0", "0", "0", "3", "1", "0" };
                await program.ConnectAsync();
                var activity = await program.StartAsync<CompactLoadMinWeighActivity>();
                await Program.Until(() => activity.State == CompactLoadMinWeighState.InInitState);

                var method = activity.LoadMinWeighDataSettings.SelectedMinWeighData;
                Assert.Equal("0.10", method.WeighingTolerance);
                method.SmallestNetWeight1 = "0.9";
                for (int step = 0; step < 3; step++)
                {
                    await activity.Proceed();
                }

                Assert.Equal(CompactLoadMinWeighState.Finished, activity.State);
                // The edited smallest net weight is written back into the row's fourth field.
                Assert.Equal("0.9", program.Instrument.MinWeighMethods[0][3]);
                // After saving, the first entry of SelectableApplications must be exactly 256.
                Assert.Equal(256, program.Instrument.SelectableApplications[0]);
                Assert.Equal(typeof(CompactLoadMinWeighActivity).FullName, program.Records.Types.Single());
            }
        }
    }
}
