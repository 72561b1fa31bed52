/*
 * Tests the Tigris adjustment and change histories. Each test feeds the instrument commands with
 * Answer before connecting, so the history already holds an entry when the activity or provider
 * reads it. It then checks the fields of the single entry read back.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.History;
using AdjustmentHistoryActivity = PRIRONOR.Calralio.Balance.TigrisBalances.Histories.AdjustmentHistory.AdjustmentHistoryActivity;
using ChangeHistoryActivity = PRIRONOR.Calralio.Balance.TigrisBalances.Histories.ChangeHistory.ChangeHistoryActivity;
using PRIRONOR.Calralio.Balance.Weighing;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class AdjustmentHistoryTests
    {
        [Fact]
        public async Task AdjustmentHistory_ListsTheBalancesAdjustmentsFromItsTigrisRecords()
        {
            using (var program = new Program("XP205"))
            {
                // SensitivityError and WeighingSettings[1] are set before "C3" runs, so the stored
                // adjustment carries them.
                program.Instrument.SensitivityError = 0.0001m;
                program.Instrument.WeighingSettings[1] = 3;
                program.Instrument.Answer("C3");
                await program.ConnectAsync();

                var activity = await program.StartAsync<AdjustmentHistoryActivity>();
                // The history is read asynchronously, so the test waits for one item.
                await Program.Until(() => activity.HistoryItems.Count == 1);

                var item = (IAdjustmentHistoryItem)activity.HistoryItems.Single();
                Assert.Equal(AdjustmentMode.User, item.Mode);
                Assert.Equal(AdjustmentType.SensitivityAdjustment, item.Type);
                Assert.Equal(AdjustmentTrigger.Operator, item.Trigger);
                Assert.Equal(200m, item.ReferenceWeight.Gram);
                Assert.Equal(0.02m, item.Deviation);
                Assert.Equal(22.5, item.TemperatureOne);
                Assert.Equal(InclinationState.Unchanged, item.InclinationState);
                // The expected environment mode comes from id 3, the value given to
                // WeighingSettings[1].
                Assert.Equal(Sics.Balance.Converter.EnvironmentalConditionFromId(3), item.EnvironmentMode);
            }
        }

        /// <summary>
        /// The internal service adjustment, run from its menu item on its screen, is made in service mode: the provider of
        /// the adjustment history screen (whose view model does not load without WPF) lists it with the service adjustments.
        /// </summary>
        [Fact]
        public async Task AdjustmentHistory_ListsAnAdjustmentMadeInServiceModeAsAServiceAdjustment()
        {
            using (var program = new Program("XS204"))
            {
                program.Instrument.SensitivityError = 0.0001m;
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var adjustment = await program.StartAsync<Adjustment.Sensitivity.InternalService.InternalServiceSensitivityAdjustmentActivity>();
                var screen = (Adjustment.Sensitivity.InternalService.InternalServiceSensitivityAdjustmentActivityViewModel)screens[adjustment];
                screen.ProceedCommand.Execute();
                // Passes 30 to Until, as the PCBA test does.
                await Program.Until(() => adjustment.State == BaseClasses.Sensitivity.Adjustment.SensitivityAdjustmentState.ReadyToFinish, 30);
                screen.ProceedCommand.Execute();
                await Program.Until(() => program.Records.Finished == 1);

                // The history provider is taken from the device and read explicitly with
                // ReadHistoryAsync, without a history activity.
                var history = program.Device.GetInstance<IAdjustmentHistoryProvider>();
                await history.ReadHistoryAsync(System.Threading.CancellationToken.None);

                var item = (IAdjustmentHistoryItem)history.HistoryItems.Single();
                // The tuple compares mode, reference weight in grams and deviation in one
                // assertion.
                Assert.Equal((AdjustmentMode.Service, 200m, 0.02m), (item.Mode, item.ReferenceWeight.Gram, item.Deviation));
            }
        }

        /// <summary>
        /// An adjustment made in service mode lists the inclination and the technician the balance had when it was made.
        /// </summary>
        [Fact]
        public async Task AdjustmentHistory_ListsTheInclinationAndTechnicianOfTheBalanceAtTheAdjustment()
        {
            using (var program = new Program("XP205"))
            {
                // Inclination is 2 while "C3" runs and 0 before connecting. Incorrect is expected,
                // so the entry keeps the state at adjustment time, not the current one.
                program.Instrument.Inclination = 2;
                // Sets the technician name that the entry must list.
                program.Instrument.Answer("XM1003 \"Ada Tech\"");
                // "XP0600 1" before "C3" makes this adjustment read back with Service mode.
                program.Instrument.Answer("XP0600 1");
                program.Instrument.Answer("C3");
                program.Instrument.Inclination = 0;
                await program.ConnectAsync();

                var activity = await program.StartAsync<AdjustmentHistoryActivity>();
                await Program.Until(() => activity.HistoryItems.Count == 1);

                var item = (IAdjustmentHistoryItem)activity.HistoryItems.Single();
                Assert.Equal((AdjustmentMode.Service, InclinationState.Incorrect, "Ada Tech"), (item.Mode, item.InclinationState, item.ServiceTechnicianName));
            }
        }
    }

    public class ChangeHistoryTests
    {
        [Fact]
        public async Task ChangeHistory_ListsTheBalancesChangesWithTheirUser()
        {
            using (var program = new Program("AX26"))
            {
                // "XP0600 1" comes before the change, and "XP0345 2 M2000777" sets the module
                // system number from "M2000002" to "M2000777".
                program.Instrument.Answer("XP0600 1");
                program.Instrument.Answer("XP0345 2 M2000777");
                await program.ConnectAsync();

                var activity = await program.StartAsync<ChangeHistoryActivity>();
                // The change history needs Start before it reaches Ready.
                await activity.Start();
                await Program.Until(() => activity.State == ChangeHistoryState.Ready);

                var item = (Histories.ChangeHistory.ChangeHistoryItem)activity.HistoryItems.Single();
                // The entry lists user "Service" with id "0", the changed name, and the old and
                // new values.
                Assert.Equal(("Service", "0", "SystemNumberModule", "M2000002", "M2000777"), (item.UserName, item.UserId, item.Name, item.OldValue, item.NewValue));
                Assert.Equal(System.DateTime.Today, item.Timestamp.Date);
            }
        }
    }
}
