/*
 * Connects a moisture analyzer for a given model and checks what the connect loads. The device
 * class is chosen by model: the HX line gets the base home activity with a terminal module, and
 * "HE60" gets the HE home activity and HE balance state without one. The balance state is read
 * from the modules and counters the Program sets up, and the connect record is checked for the
 * rows each line should or should not have. The last test resolves every menu item of both device
 * classes through the core.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheMoistureAnalyzer_HomeScreenReadsItsModulesAndDryerUnitCountersAndRecordsThem()
        {
            using (var program = new Program())
            {
                // When the core stops at device identification, ConnectAsync confirms the single
                // DSM device with the Program's serial number, so the home activity is current
                // afterwards.
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("MoistureAnalyzers", program.Core.Context.DeviceInfo.Name);
                Assert.IsType<Balance>(program.Core.Context.Device);
                var home = Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
                var state = home.MoistureAnalyzerBalanceState;
                Assert.True(home.IsUpdated);
                Assert.Equal("HX60", state.BridgeModelDesignation);
                // The Ok flags depend on the type data the Program writes, which pairs the
                // bridge's type definition number "1.2.3.4.5" with the model.
                Assert.True(state.BridgeModelIsOk && state.TerminalModelIsOk && state.BridgeSerialNumberIsOk);
                // This serial comes from the Terminal module row, which the Program adds only for
                // models not starting with "HE".
                Assert.Equal("T100200300", state.TerminalSerialNumber);
                // Only hours and minutes are compared, so any seconds in the operating time are
                // ignored. For example, 12:34:59 still equals 12:34:00.
                Assert.Equal(new TimeSpan(12, 34, 0), new TimeSpan(state.HeaterOperatingInfo.OperatingTime.Hours, state.HeaterOperatingInfo.OperatingTime.Minutes, 0));
                Assert.Equal(1200, state.DoorCyclesInfo.Total);
                Assert.Equal("17", state.ServiceCounter);
                // Single throws unless exactly one MAC address and interface pair was read.
                Assert.Equal(Tuple.Create("00:1A:2B:3C:4D:5E", "eth0"), state.MacAddress.Single());
                Assert.True(state.HasInclinationSensor);

                // The connect record of an HX model lists the heater and the door counters and the inclination sensor.
                var record = program.Records.Last("Base:Connect");
                Assert.Contains("12 h : 34 m", record);
                Assert.Contains("1200", record);
                Assert.Contains("MoistureAnalyzer:InclinationSensor", record);
            }
        }

        [Fact]
        public async Task Connect_LoadsTheHeLineWithItsOwnHomeScreen_ItsRecordHasNoTerminalRows()
        {
            // For "HE60" the Program adds only the Bridge module, so the terminal rows asserted
            // absent below have no module to come from.
            using (var program = new Program("HE60"))
            {
                await program.ConnectAsync();

                Assert.Equal("MoistureAnalyzersHE", program.Core.Context.DeviceInfo.Name);
                var home = Assert.IsType<HE.HomeActivity.HomeActivity>(program.Executor.CurrentActivity);
                Assert.IsType<HE.HEBalanceState>(home.MoistureAnalyzerBalanceState);
                var record = program.Records.Last("Base:Connect");
                Assert.DoesNotContain("DaVinci:TerminalType", record);
                Assert.DoesNotContain("Balance:NextBatteryChangeDate", record);
                Assert.Contains("MoistureAnalyzer:HeaterOperatingHours", record);
            }
        }

        /// <summary>
        /// Every item of both device class files is built by the device container from the extensions the file
        /// lists, as the menu builds it.
        /// </summary>
        [Theory]
        [InlineData("HX60")]
        [InlineData("HE60")]
        public async Task EveryMenuItemOfTheDeviceClassIsBuiltByTheDeviceContainer(string model)
        {
            using (var program = new Program(model))
            {
                await program.ConnectAsync();

                // All items of all groups are flattened, so one failing item anywhere is reported
                // with the others.
                var failures = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Where(item =>
                {
                    try
                    {
                        // An item's Class picks the contract it is resolved as: IActivity for
                        // "Activity", IExecutable for everything else. A null result counts as a
                        // failure.
                        return item.Class == "Activity"
                            ? program.Core.RetrieveInstance<IActivity>(item.Type) == null
                            : program.Core.RetrieveInstance<IExecutable>(item.Type) == null;
                    }
                    catch (Exception)
                    {
                        // A throwing resolution is counted as a failure instead of ending the
                        // query, so every failing type is collected.
                        return true;
                    }
                }).Select(item => item.Type).ToList();

                // Asserting on the list of type names, not on a count, puts the failing types into
                // the test output.
                Assert.Empty(failures);
            }
        }
    }
}
