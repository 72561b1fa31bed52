/*
 * Checks what the default model's home screen reads from the balance after connecting.
 * ConnectAsync, which the Juno tests also use, connects, asserts that the current activity is the
 * expected home type and polls until it has read the balance, so no assertion races the first
 * read. The tests set the balance's weighing settings and lock before connecting. They then read
 * the state through the home activity and a view model built on it, and wait for the state record
 * the program writes.
 */
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    public class HomeTests
    {
        internal static async Task<T> ConnectAsync<T>(Program program) where T : HomeActivity
        {
            await program.ConnectAsync();
            // Assert.IsType requires the exact type, so T must be the family's own home class and
            // not a base of it.
            var home = Assert.IsType<T>(program.Executor.CurrentActivity);
            // Program.Until polls the condition. Without it the service data may still be unread
            // when the caller asserts.
            await Program.Until(() => home.IsUpdated);
            return home;
        }

        [Fact]
        public async Task Connect_HomeScreenShowsTheBalancesServiceDataInTheFamilysTermsAndRecordsIt()
        {
            using (var program = new Program())
            {
                // Index 0 holds the weighing mode code and index 1 the environment code: 4 and 3
                // become DynamicWeighing and Faster below.
                program.Instrument.WeighingSettings[0] = 4;
                program.Instrument.WeighingSettings[1] = 3;
                program.Instrument.ServiceMenuLock = 1;

                var home = await ConnectAsync<HomeActivity>(program);

                Assert.Equal("MarcoPoloBalances", program.Core.Context.DeviceInfo.Name);
                var state = home.MarcoPoloBalanceState;
                Assert.Equal(Program.Tdnr, state.Tdnr.ToString());
                Assert.True(state.TdnrIsValid);
                // "M01 4", "M02 3", "M03 0", "M23 0" in the family's terms.
                Assert.Equal(WeighingMode.DynamicWeighing, state.WeighingSetting.WeighingMode);
                Assert.Equal(EnvironmentMode.Faster, state.WeighingSetting.EnvironmentMode);
                Assert.Equal(AutoZero.On, state.WeighingSetting.AutoZero);
                Assert.Equal(Readability.R1D, state.WeighingSetting.Readability);
                Assert.Equal(ServiceMenuLock.Locked, state.ServiceMenuLock);
                // Null is passed as the third constructor argument. The statuses are computed from
                // the home activity's state alone.
                var viewModel = new HomeActivityViewModel(home, program.Core, null);
                Assert.Equal(ItemStatus.Ok, viewModel.InstrumentStatus);
                // The user calibration the balance reports as not done ("XP0209 ... 0").
                Assert.Equal(ItemStatus.Failed, viewModel.UserCalibrationStatus);
                // Adjustments are selectable in this test, so their status counts and shows Error.
                // The next test turns this off.
                Assert.Equal(ItemStatus.Error, viewModel.AdjustmentStatus);
                // Records arrive asynchronously, so the test waits for one whose first text is the
                // state type's full name.
                await Program.Until(() => program.Records.Texts.Any(t => t[0] == typeof(MarcoPoloBalanceState).FullName));
                // Value returns the text after the key in the newest record of that type, which
                // must begin with the type definition number.
                Assert.StartsWith(Program.Tdnr, program.Records.Value(typeof(MarcoPoloBalanceState).FullName, "Balance:Tdnr"));
                Assert.Contains("Balance:UserCalibration", program.Records.Texts.Last());
            }
        }

        [Fact]
        public async Task ModelWithoutSelectableAdjustments_UserAdjustmentLeavesTheMenuAndItsStateCountsNoMore()
        {
            // adjustmentsSelectable: false writes "XP0333 0" into the type data.
            using (var program = new Program(adjustmentsSelectable: false))
            {
                var home = await ConnectAsync<HomeActivity>(program);

                var viewModel = new HomeActivityViewModel(home, program.Core, null);
                Assert.False(viewModel.AdjustmentsAllowed);
                // The adjustment's leaving the menu shows up as its title in the device info
                // exclusion list.
                Assert.Contains(Calralio.Balance.Properties.Text.ExternalUserSensitivityAdjustmentTitle, program.Core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList());
                await Program.Until(() => program.Records.Texts.Any(t => t[0] == typeof(MarcoPoloBalanceState).FullName));
                // Last() takes the newest record of any type, which after the wait above is
                // expected to be the state record.
                Assert.DoesNotContain("Balance:UserCalibration", program.Records.Texts.Last());
            }
        }
    }
}
