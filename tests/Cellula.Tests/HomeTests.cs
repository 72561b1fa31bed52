/*
 * Checks what connecting the Cellula produces. This covers the core's state and device name, the
 * home activity becoming current and filling its status and plugin data, and the dictionaries
 * published for reports.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheCellulaAndItsHomeScreenShowsStatusPluginsAndPublishesThemForTheReports()
        {
            using (var program = new Program())
            {
                // The property is seeded before connecting so it can be traced: the Int32 4711
                // reappears as the string "4711" in the total measurements shown.
                program.Instrument.Properties["Setup.Device.TotalNumberMeasurements"] = new Evteto.MProperty { ValueInt32 = 4711 };

                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("Cellula", program.Core.Context.DeviceInfo.Name);
                var home = Assert.IsType<HomeActivity.HomeActivity>(program.Executor.CurrentActivity);
                // Home data arrives asynchronously, so IsUpdated is polled for up to ten seconds
                // before any field is read.
                Assert.True(SpinWait.SpinUntil(() => home.IsUpdated, 10000));
                Assert.True(home.ModelDesignationIsOk);
                Assert.Equal("4711", home.SettingsStatusAndStats.TotalMeasurementsPerformedProperty.CurrentValue);
                Assert.Equal(new[] { ("1.2.0", "4.0.1"), ("1.3.0", "4.1.0") }, home.PluginList.Select(plugin => (plugin.PluginApplVersion, plugin.PluginAlgoVersion)));
                // Exactly one set of dictionaries is published. It holds the home screen's own
                // status object (checked with Assert.Same) and the instrument info carrying the
                // serial number.
                var published = program.Core.Context.AdditionalInfoDictionaries.GetAdditionalInfoDictionaries().Single();
                Assert.Same(home.SettingsStatusAndStats, published["StatusAndStatistics"]);
                Assert.Equal(Program.SerialNumber, ((ServiceInterface.IInstrumentInfo)published["InstrumentInfo"]).ModuleInfos.Single().SerialNumber);
                Assert.Equal(Properties.CellulaText.InterfaceTestsTitle, Localization.LocalizationManager.Translate("Cellula:InterfaceTestsTitle"));
            }
        }
    }
}
