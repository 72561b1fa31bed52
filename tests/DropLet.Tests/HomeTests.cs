using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.DropLet.Properties;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DropLet.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheDropLetFamilyAndItsHomeScreenShowsTheBalancesState()
        {
            using (var program = new Program())
            {
                program.Instrument.PipetteTolerance = 7;
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("DropLetBalances", program.Core.Context.DeviceInfo.Name);
                Assert.IsType<Balance>(program.Core.Context.Device);
                var home = Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
                await Program.Until(() => home.DropLetBalanceState.WeighingSetting != null);
                var state = home.DropLetBalanceState;
                Assert.Equal("3.1.7.0.1", state.Tdnr.ToString());
                Assert.True(state.TdnrIsValid);
                Assert.Equal(7, state.Tolerance);
                Assert.Equal(PageErrorState.NoPageError, state.ActualPageErrorState);
                // The SmartCheck report is a step of the maintenance workflow: its menu entry is hidden.
                Assert.Equal(new[] { Calralio.Balance.Properties.Text.CreateSmartCheckReport }, program.Core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList());
            }
        }

        [Fact]
        public async Task CorruptEarom_HomeScreenAsksForFormattingWhichClearsThePages()
        {
            using (var program = new Program())
            {
                // Bit 0 of the second word: the pages of the cell data are corrupt.
                program.Instrument.CorruptEaromPages = new[] { 2, 3 };
                await program.ConnectAsync();
                var home = (HomeActivity)program.Executor.CurrentActivity;
                await Program.Until(() => home.DropLetBalanceState.WeighingSetting != null);

                Assert.Equal(PageErrorState.AllDataError, home.DropLetBalanceState.ActualPageErrorState);
                Assert.Equal(DropLetText.EaromPageErrorWithCellData, home.DropLetBalanceState.PageErrorText);

                await home.FormatEarom();

                Assert.Contains("XP0706 2 3", program.Instrument.ReceivedLines);
                Assert.Equal(new[] { 0, 0 }, program.Instrument.CorruptEaromPages);
            }
        }

        [Fact]
        public async Task CorruptEarom_AfterFormattingTheNextUpdateClearsThePageError()
        {
            using (var program = new Program())
            {
                program.Instrument.CorruptEaromPages = new[] { 2, 3 };
                await program.ConnectAsync();
                var home = (HomeActivity)program.Executor.CurrentActivity;
                await Program.Until(() => home.DropLetBalanceState.WeighingSetting != null);

                await home.FormatEarom();
                // The state is asserted only after UpdateContent has read it from the balance
                // again following the format.
                await home.UpdateContent(CancellationToken.None);

                Assert.Equal(PageErrorState.NoPageError, home.DropLetBalanceState.ActualPageErrorState);
                Assert.Equal("", home.DropLetBalanceState.PageErrorText);
            }
        }

        /// <summary>
        /// The device container builds every screen of the family's menu, its executables and its tool.
        /// </summary>
        [Fact]
        public async Task DeviceClass_EveryMenuItemIsServedByTheDeviceContainer()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var items = program.Core.Context.DeviceInfo.Groups.SelectMany(g => g.Items).ToList();
                // Each menu type may appear only once, so every item maps to a single type in the
                // lookup below.
                Assert.Equal(items.Count, items.Select(i => i.Type).Distinct().Count());
                foreach (var item in items)
                {
                    // Searches every loaded assembly; First throws if no assembly defines the
                    // item's type name.
                    var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(item.Type)).First(t => t != null);
                    // Items of class "Activity" are created as activities; every other item is
                    // retrieved from the container as an IExecutable by its type name.
                    object instance = item.Class == "Activity" ? (object)program.Core.CreateActivity(type) : program.Core.RetrieveInstance<IExecutable>(item.Type);
                    Assert.IsType(type, instance);
                }
            }
        }
    }
}
