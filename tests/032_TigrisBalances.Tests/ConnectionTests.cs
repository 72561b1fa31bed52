using System;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class ConnectionTests
    {
        /// <summary>
        /// Each line's device class lists the Tigris assemblies of the line, its own last: the balance the line's
        /// assembly holds replaces those of the assemblies before it.
        /// </summary>
        [Theory]
        [InlineData("XP205", "XP_Analytical", typeof(XP.Balance), typeof(XP.HomeActivity.HomeActivity))]
        [InlineData("XPE205", "XPE_Analytical", typeof(Balance), typeof(HomeActivity))]
        [InlineData("AX26", "AxMxUmx", typeof(AxMxUmx.CompactBalance), typeof(AxMxUmx.HomeScreen.HomeActivity))]
        public async Task Connect_LoadsTheLineOfTheModelWithItsBalanceAndHomeScreen(string model, string line, Type balance, Type home)
        {
            using (var program = new Program(model))
            {
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("PRIRONOR.Calralio.Balance.TigrisBalances." + line, program.Core.Context.DeviceInfo.Name);
                Assert.IsType(balance, program.Core.Context.Device);
                Assert.IsType(home, program.Executor.CurrentActivity);
                Assert.Equal(Program.SerialNumber, await ((IBalance)program.Core.Context.Device).GetSerialNumberAsync(CancellationToken.None));
            }
        }
    }
}
