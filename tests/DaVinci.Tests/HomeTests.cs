/*
 * Connecting a Program picks the device class from the model and shows the family's home activity,
 * which reads bridge, terminal and service data in the background. That is why each test waits
 * with Program.Until on one of those fields before it asserts. The instrument is configured before
 * ConnectAsync, because it is read during the connect. ModelDecomposerTests checks the pure string
 * mapping from a balance model to its bridge and terminal models.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheAnalyticalBalanceAndItsHomeScreenReadsBridgeAndTerminal()
        {
            // With no arguments the model is XPR205, with a bridge and a terminal module row, and
            // no other modules.
            using (var program = new Program())
            {
                // Core state, device info and the current activity are only checked after this
                // returns.
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("DaVinciAnalyticalBalances", program.Core.Context.DeviceInfo.Name);
                var home = Assert.IsType<Analytical.HomeActivity>(program.Executor.CurrentActivity);
                // The home state is filled in asynchronously, so the test waits until the terminal
                // serial number is set before reading any state.
                await Program.Until(() => home.DaVinciBalanceState.TerminalSerialNumber != null);
                // This is the bridge designation of the Bridge module row that Program adds.
                Assert.Equal("XR205T", home.DaVinciBalanceState.BridgeModelDesignation);
                Assert.True(home.DaVinciBalanceState.BridgeModelIsOk);
                Assert.Equal("T100200300", home.DaVinciBalanceState.TerminalSerialNumber);
                // The check is against the type data that Program writes; one of its entries holds
                // the bridge's type definition number with this designation.
                Assert.True(home.DaVinciBalanceState.BridgeTdnrIsValid);
                Assert.Equal(PageErrorState.NoPageError, home.DaVinciBalanceState.ActualPageErrorState);
            }
        }

        /// <summary>
        /// The balance state reads the EAROM page errors and hides what the balance lacks: a balance without
        /// dosing system, sample changer and pipetting module loses those menu entries.
        /// </summary>
        [Fact]
        public async Task BalanceState_ReportsCorruptCellDataAndHidesTheModulesTheBalanceLacks()
        {
            using (var program = new Program())
            {
                // Pages 0 and 3 are set to corrupt before connecting, so the balance state sees
                // them on its first read.
                program.Instrument.CorruptEaromPages = new[] { 0, 3 };
                await program.ConnectAsync();
                var home = (Analytical.HomeActivity)program.Executor.CurrentActivity;
                await Program.Until(() => home.DaVinciBalanceState.TerminalSerialNumber != null);

                Assert.Equal(PageErrorState.AllDataError, home.DaVinciBalanceState.ActualPageErrorState);
                // The default program has only a bridge and a terminal. Dosing, sample changer and
                // pipetting entries are therefore excluded, and the door test stays.
                var excluded = program.Core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();
                Assert.Contains(Properties.DaVinciText.AutomatedDosing, excluded);
                Assert.Contains(Properties.DaVinciText.Qs3FunctionTest, excluded);
                Assert.Contains(Properties.DaVinciText.MCP, excluded);
                Assert.DoesNotContain(Balance.Properties.Text.DoorTestTitle, excluded);
            }
        }

        [Fact]
        public async Task BalanceState_OfADosingSystemWithSampleChangerKeepsItsEntriesButHidesTheDoorTestAndMassComparators()
        {
            // Each extra module name is added as its own module row, besides the bridge and
            // terminal rows.
            using (var program = new Program("XPR205", "PowderDosing", "SampleChanger"))
            {
                await program.ConnectAsync();
                var home = (Analytical.HomeActivity)program.Executor.CurrentActivity;
                await Program.Until(() => home.DaVinciBalanceState.TerminalSerialNumber != null);

                var excluded = program.Core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();
                Assert.DoesNotContain(Properties.DaVinciText.AutomatedDosing, excluded);
                Assert.DoesNotContain(Properties.DaVinciText.Qs3FunctionTest, excluded);
                // With dosing and a sample changer present, the door test and the mass comparator
                // group are excluded instead.
                Assert.Contains(Balance.Properties.Text.DoorTestTitle, excluded);
                Assert.Contains(Balance.Properties.Text.MassComparatorTestsMenuGroup, excluded);
            }
        }

        [Fact]
        public async Task Connect_ACompactNarfiBalancesHomeScreenReadsTheServiceDataAndTheBridge()
        {
            // Compact adds no module rows, so there is no terminal and the Narfi home activity is
            // shown.
            using (var program = new Program("XPR205N", Program.Compact))
            {
                program.Instrument.ServiceData["XM1001"] = "2 3 2026";
                program.Instrument.ServiceData["XM1003"] = "\"Ada Tech\"";
                await program.ConnectAsync();

                var home = Assert.IsType<Narfi.Home.HomeActivity>(program.Executor.CurrentActivity);
                await Program.Until(() => home.BalanceState.BridgeSoftwareVersion != null);
                // The service value is read day first, as the expected value shows: "2 3" gives
                // month 3 and day 2.
                Assert.Equal(new DateTime(2026, 3, 2), home.BalanceState.LastServiceDate);
                // The quotes around the stored name are removed.
                Assert.Equal("Ada Tech", home.BalanceState.ServiceTechnicianName);
                // The bridge serial number here comes from the serial number given to the
                // instrument, since a compact program has no module rows.
                Assert.Equal(Program.SerialNumber, home.BalanceState.BridgeSerialNumber);
            }
        }
    }

    public class ModelDecomposerTests
    {
        [Fact]
        public void Analytical_SplitsTheModelIntoBridgeAndTerminal()
        {
            // A null constructor argument is enough here, because these calls only map strings.
            var decomposer = new Analytical.ModelDecomposer(null);

            Assert.Equal("XR205T", decomposer.GetBridgeModelByBalanceModel("XPR205"));
            // The letter after X decides the result: P gives the bridge suffix T and the terminal
            // PRAT, S gives the suffix B and the terminal SRAT.
            Assert.Equal("XR205B", decomposer.GetBridgeModelByBalanceModel("XSR205"));
            Assert.Equal("PRAT", decomposer.GetTerminalModelByBalanceModel("XPR205"));
            Assert.Equal("SRAT", decomposer.GetTerminalModelByBalanceModel("XSR205"));
            // A model with extra letters after the capacity gets a different terminal, PRPT.
            Assert.Equal("PRPT", decomposer.GetTerminalModelByBalanceModel("XPR205DU3DUE"));
            // A model whose type letter is not mapped throws instead of returning a default.
            Assert.Throws<ArgumentException>(() => decomposer.GetTerminalModelByBalanceModel("XAR205"));
            // The suffix "/A" counts as approved, while "/X" does not.
            Assert.True(decomposer.IsApprovedModel("XPR205/A"));
            Assert.False(decomposer.IsApprovedModel("XPR205/X"));
        }

        [Fact]
        public void PrecisionAndMicro_NameTheirBridgesAndTerminalsTheirOwnWay_AModelNotStartingWithXIsUnknown()
        {
            var precision = new Precision.ModelDecomposer(null);
            var micro = new Micro.ModelDecomposer(null);

            // For precision models the XP prefix adds "/01" to the bridge model, and XS does not.
            Assert.Equal("XR2002S/01", precision.GetBridgeModelByBalanceModel("XPR2002S"));
            Assert.Equal("XR2002S", precision.GetBridgeModelByBalanceModel("XSR2002S"));
            Assert.Equal("SRPT", precision.GetTerminalModelByBalanceModel("XSR2002S"));
            // For micro models the bridge model takes a T before the trailing U.
            Assert.Equal("XR6TU", micro.GetBridgeModelByBalanceModel("XPR6U"));
            Assert.Equal("PRT", micro.GetTerminalModelByBalanceModel("XPR6U"));
            Assert.Throws<ArgumentException>(() => precision.GetBridgeModelByBalanceModel("MXP5"));
        }
    }
}
