/*
 * Checks that connecting loads the device info named Aquarius and that the home activity it ends
 * on shows the instrument's data. The dDrive piston stroke counter is seeded with 4711 before
 * connecting. Once the home screen reports it has updated, the test checks the next service date
 * and that the fixture's dDrive appears as a connected module. It also checks that the drive's
 * stroke counter reads 4711 and that the counter's text key translates to the Aquarius text.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheAquariusAndItsHomeScreenShowsModulesCountersAndServiceDates()
        {
            using (var program = new Program())
            {
                program.Instrument.Properties["Device.DDrive1.PistonStrokeCounter"] = new Evteto.MProperty { ValueInt32 = 4711 };

                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("Aquarius", program.Core.Context.DeviceInfo.Name);
                // IsType also casts the activity, and it fails the test if connecting left any
                // other activity current.
                var home = Assert.IsType<HomeActivity.HomeActivity>(program.Executor.CurrentActivity);
                // The home screen reads the device once the core reports the connection.
                Assert.True(SpinWait.SpinUntil(() => home.IsUpdated, 10000));
                // Only the date part is compared, so the time of day does not matter.
                Assert.Equal(new DateTime(2021, 1, 1), home.NextServiceDate.Date);
                // Module lists are keyed by their type; ToDictionary throws if two lists share a
                // type.
                var modules = home.SystemOverviewSection.AquariusDevices.Modules.ToDictionary(list => list.ModuleType);
                Assert.Equal(Program.DDrive, modules[ModuleType.dDrive].Items.Single().SerialNumber);
                Assert.True(modules[ModuleType.dDrive].Items.Single().IsConnected);
                // The null-conditional skips counter lists that have no module data. Exactly one
                // list must belong to the dDrive and hold exactly one stroke property.
                var strokes = home.StatusAndStatistics.CountersList.Single(list => list.ModuleData?.SerialNumber == Program.DDrive).List
                    .Single(property => property.PropertyNameKey == "Aquarius:PistonStroke");
                Assert.Equal("4711", strokes.CurrentValue);
                // The device container served the Aquarius's own device communication, which registers its texts.
                Assert.Equal(Properties.AquariusText.PistonStroke, Localization.LocalizationManager.Translate(strokes.PropertyNameKey));
            }
        }
    }
}
