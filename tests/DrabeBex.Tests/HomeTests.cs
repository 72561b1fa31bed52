/*
 * Both tests connect a fresh Program and then check the core. One checks what connecting loads:
 * the device name, the serial number on the home activity, and the entries hidden for an
 * instrument without KF or PX board. The other unloads the device while instrument messages are
 * still queued, then checks that connecting again restores the home activity.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.HomeActivity;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheSampleChangerAndItsHomeScreenHidesWhatItLacks()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("DrabeBex", program.Core.Context.DeviceInfo.Name);
                var home = (HomeActivity.HomeActivity)program.Core.GetActActivity();
                Assert.Equal(Program.SerialNumber, home.InstrumentInfo.serialNumber);
                // The exclusion list holds the entries the home screen hides. The manual KF and PX
                // tests are in it because Program stores no option boards.
                var hidden = program.Core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();
                Assert.Contains(Properties.DrabeBexText.KfSpecificTestsManualTitle, hidden);
                Assert.Contains(Properties.DrabeBexText.PxManualValveTestsTitle, hidden);
            }
        }

        [Fact]
        public async Task Disconnect_WhileTheInstrumentStillReports_ConnectsAgain()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // The instrument's log lines are still queued when the shell's disconnect unloads the device.
                for (int i = 0; i < 500; i++)
                {
                    program.Instrument.Send(EModernTimes_MsgIdCode.eModernTimes_MsgIdLog);
                }
                await program.Core.UnloadDeviceAsync(CancellationToken.None);

                // The same core connects again without a second Initialize. It must reach
                // Connected and read the serial number afresh.
                await program.Core.ConnectAsync(CancellationToken.None);

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                var home = (HomeActivity.HomeActivity)program.Core.GetActActivity();
                Assert.Equal(Program.SerialNumber, home.InstrumentInfo.serialNumber);
            }
        }
    }
}
