using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Each model line's device class file: its model loads it, its home screen starts, and every item of its menu
        /// is made by the device container, as the shell's menu starts it.
        /// </summary>
        [Theory]
        [InlineData("ML204T", "MarcoPoloBalances", typeof(HomeActivity))]
        [InlineData("JU204", "MarcoPoloJunoBalances", typeof(Juno.HomeActivity))]
        [InlineData("LA204", "MarcoPoloLABalances", typeof(LA.HomeActivity))]
        [InlineData("LA204C", "MarcoPoloLAintCalBalances", typeof(LAintCal.HomeActivity))]
        [InlineData("LE204", "MarcoPoloLEBalances", typeof(LE.HomeActivity))]
        public async Task EveryMenuItemOfTheModelLineIsMadeByTheDeviceContainer(string model, string deviceInfo, Type home)
        {
            using (var program = new Program(model))
            {
                await program.ConnectAsync();

                Assert.Equal(deviceInfo, program.Core.Context.DeviceInfo.Name);
                Assert.IsType(home, program.Executor.CurrentActivity);
                var failed = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Select(item =>
                {
                    try
                    {
                        return (item.Class == "Activity"
                            ? (object)program.Core.RetrieveInstance<IActivity>(item.Type)
                            : program.Core.RetrieveInstance<IExecutable>(item.Type)) == null ? item.Type + " null" : null;
                    }
                    catch (Exception e)
                    {
                        var inner = e;
                        while (inner.InnerException != null)
                        {
                            inner = inner.InnerException;
                        }

                        // The Juno hoover core binds its log for the WPF views when it is made: only the Windows shell can.
                        return inner is System.IO.FileNotFoundException && inner.Message.Contains("PresentationFramework") ? null
                            : item.Type + ": " + inner.GetType().Name + " " + inner.Message;
                    }
                }).Where(text => text != null).ToList();
                Assert.True(failed.Count == 0, string.Join("\n", failed));
            }
        }
    }
}
