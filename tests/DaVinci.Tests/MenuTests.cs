using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Each family's device class file: the model loads it, and every item of its menu is made by the device
        /// container, as the shell's menu starts it.
        /// </summary>
        [Theory]
        [InlineData("XPR205", "DaVinciAnalyticalBalances")]
        [InlineData("XPR26PC", "DaVinciAnalyticalPipetteBalances")]
        [InlineData("XPR2002S", "DaVinciPrecisionBalances")]
        [InlineData("XPR6U", "DaVinciMicroBalances")]
        [InlineData("XPR205N", "DaVinciNarfiBalances")]
        public async Task EveryMenuItemOfTheFamilyIsMadeByTheDeviceContainer(string model, string deviceInfo)
        {
            using (var program = new Program(model))
            {
                await program.ConnectAsync();

                Assert.Equal(deviceInfo, program.Core.Context.DeviceInfo.Name);
                var failed = program.Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Where(item =>
                {
                    try
                    {
                        return item.Class == "Activity"
                            ? program.Core.RetrieveInstance<IActivity>(item.Type) == null
                            : program.Core.RetrieveInstance<IExecutable>(item.Type) == null;
                    }
                    catch (Exception e)
                    {
                        // The hoover core binds its log for the WPF views when it is made: only the Windows shell can.
                        var inner = e;
                        while (inner.InnerException != null)
                        {
                            inner = inner.InnerException;
                        }

                        return !(inner is System.IO.FileNotFoundException && inner.Message.Contains("PresentationFramework"));
                    }
                }).Select(item => item.Type).ToList();
                Assert.Empty(failed);
            }
        }
    }
}
