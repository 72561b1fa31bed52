/*
 * Checks connecting for several models: which line's device class and balance type load, which
 * home activity starts, and that every menu item of every line can be built. The second test
 * collects all failures before asserting, so one run reports every unbuildable item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
                // The device class name is the namespace prefix plus the line name from the row.
                Assert.Equal("PRIRONOR.Calralio.Balance.TigrisBalances." + line, program.Core.Context.DeviceInfo.Name);
                Assert.IsType(balance, program.Core.Context.Device);
                Assert.IsType(home, program.Executor.CurrentActivity);
                // The serial number is read through the IBalance interface of the connected
                // device.
                Assert.Equal(Program.SerialNumber, await ((IBalance)program.Core.Context.Device).GetSerialNumberAsync(CancellationToken.None));
            }
        }

        /// <summary>
        /// Every item the device class of each of the 16 lines offers is built by the device container, as the menu builds it.
        /// </summary>
        [Fact]
        public async Task EveryMenuItemOfEachLineIsBuiltByTheDeviceContainer()
        {
            // Failures are gathered for all sixteen models instead of stopping at the first one.
            var failures = new List<string>();
            foreach (var model in new[] { "AX26", "AX1006", "WXTP3DU", "WXSS205", "XA205", "XA6002S", "XPE205", "XPE26PC", "XPE6002S", "XP205", "XP26", "XP6002S", "XSE205", "XS204", "XS6002S", "X6002S" })
            {
                using (var program = new Program(model))
                {
                    await program.ConnectAsync();
                    failures.AddRange(program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Where(item =>
                    {
                        try
                        {
                            // Items whose Class is "Activity" are resolved as IActivity, the rest
                            // as IExecutable. The cast to object gives both branches one type, and
                            // a null instance counts as a failure.
                            return (item.Class == "Activity" ? (object)program.Core.RetrieveInstance<Activity.IActivity>(item.Type) : program.Core.RetrieveInstance<IExecutable>(item.Type)) == null;
                        }
                        catch (Exception)
                        {
                            // An exception while resolving also counts as a failure, so it does
                            // not end the loop.
                            return true;
                        }
                    }).Select(item => program.Core.Context.DeviceInfo.Name + ": " + item.Type));
                }
            }

            // The failure message lists each failing item as "device class name: type", one per
            // line.
            Assert.True(failures.Count == 0, string.Join("\n", failures));
        }
    }
}
