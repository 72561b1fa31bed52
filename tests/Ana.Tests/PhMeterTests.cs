/*
 * Drives the pH meter part end to end through Program. Each test builds a fresh Program, may seed
 * program.PhMeter's ServiceData or flags, and connects with ConnectPhMeterAsync. It then starts
 * activities through the executor and checks what the instrument received and what program.Records
 * collected. The home and serial number tests wait for HomeActivity.IsUpdated, because the home
 * screen fills in its device data only after it has become current. Service dates pass through the
 * pH meter as "day month year" strings under XM1001 and XM1002, which the connect test reads back
 * as the last and next service dates.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Ana.pHMeter;
using PRIRONOR.Calralio.Ana.pHMeter.Home;
using PRIRONOR.Calralio.Ana.pHMeter.Inspection;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using ServiceDateActivityState = PRIRONOR.Calralio.Balance.Inspection.ServiceDateActivityState;
using ServiceDateException = PRIRONOR.Calralio.Balance.Inspection.ServiceDateException;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Xunit;

namespace PRIRONOR.Calralio.Ana.Tests
{
    public class PhMeterHomeTests
    {
        [Fact]
        public async Task Connect_LoadsThePhMeter_HomeSwitchesItToServiceModeAndShowsItsIdentificationAndServiceDates()
        {
            using (var program = new Program())
            {
                // Day, month and year separated by spaces and without leading zeros; the asserts
                // below read these texts back as 15 March 2024 and 31 March 2025.
                program.PhMeter.ServiceData["XM1001"] = "15 3 2024";
                program.PhMeter.ServiceData["XM1002"] = "31 3 2025";

                await program.ConnectPhMeterAsync();

                Assert.Equal("pHMeters", program.Core.Context.DeviceInfo.Name);
                Assert.IsType<pHMeter.Balance>(program.Core.Context.Device);
                var home = Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
                // Program.Until polls for at most 5 seconds by default; the device fields below
                // are filled only once the home screen is updated, and the refusing test shows
                // SerialNumber still null when it is not.
                await Program.Until(() => home.IsUpdated);
                Assert.True(program.PhMeter.ServiceMode);
                var device = home.Device;
                Assert.Equal("PH60", device.BalanceModel);
                Assert.Equal(Program.PhMeterSerialNumber, device.SerialNumber);
                // The expected texts come from the two module rows Program adds to the pH meter:
                // the first row gives the instrument's description, version and serial number, the
                // second the module's description and serial number.
                Assert.Equal("pH meter PH60", device.InstrumentInfo.DescriptionInstrument);
                Assert.Equal(new[] { "pH module" }, device.InstrumentInfo.DescriptionModules);
                Assert.Equal(new[] { "S000111222" }, device.InstrumentInfo.SerialNumberModules);
                Assert.Equal("1.2.0", device.InstrumentInfo.SwVersionInstrument);
                Assert.Equal("A", device.ClusterID);
                Assert.Equal(new DateTime(2024, 3, 15), device.LastServiceDate);
                Assert.Equal(new DateTime(2025, 3, 31), device.NextServiceDate);
                Assert.Equal("Ada Tech", home.ServiceTechnician);
                // Connecting produces exactly one record, written by the home screen; Single fails
                // if there are none or several.
                var record = program.Records.Texts.Single();
                Assert.Equal(typeof(HomeActivity).FullName, record[0]);
                Assert.Contains("S000111222", record);
                // The record holds dates formatted with the current culture's short date pattern,
                // so this assert follows the machine's regional settings.
                Assert.Contains(new DateTime(2025, 3, 31).ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern), record);
            }
        }

        [Fact]
        public async Task InstrumentRefusingServiceMode_LeavesTheHomeScreenNotUpdated()
        {
            using (var program = new Program())
            {
                // Clears the flag that Program's constructor sets to true when it builds the pH
                // meter; with it cleared, the home screen never reaches IsUpdated.
                program.PhMeter.PhMeter = false;

                await program.ConnectPhMeterAsync();

                var home = (HomeActivity)program.Executor.CurrentActivity;
                // Waiting until this exact line has reached the pH meter shows that the home
                // screen has already talked to it, so the IsUpdated check below cannot pass merely
                // by running too early.
                await Program.Until(() => program.PhMeter.ReceivedLines.Contains("XP0600 1"));
                Assert.False(home.IsUpdated);
                Assert.Null(home.Device.SerialNumber);
                // A home screen that was not updated writes no record.
                Assert.Empty(program.Records.Texts);
            }
        }
    }

    public class PhMeterSerialNumberTests
    {
        [Fact]
        public async Task SerialNumber_WritesTheNumberEnteredIntoThePhMeterAndRecordsOldAndNew()
        {
            using (var program = new Program())
            {
                await program.ConnectPhMeterAsync();
                // The activity is started only after the home screen has finished its update, the
                // same wait the home tests use.
                await Program.Until(() => ((HomeActivity)program.Executor.CurrentActivity).IsUpdated);
                var activity = await program.StartAsync<SerialNumberActivity>();
                // CurrentMainSerialNumber starts as the number the pH meter was built with.
                Assert.Equal(Program.PhMeterSerialNumber, activity.CurrentMainSerialNumber);

                activity.MainSerialNumber = "PH87654321";
                await activity.Finish();

                Assert.Equal(SerialNumberState.Finished, activity.State);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal("PH87654321", program.PhMeter.SerialNumber);
                // Index 4 of the first module row holds the instrument's serial number (the row
                // Program adds has PH12345678 there), so the new number must reach both the
                // SerialNumber property and the module data.
                Assert.Equal("PH87654321", program.PhMeter.Modules[0][4]);
                // Last rather than Single, because the home screen's record is already in the list
                // before the activity writes its own.
                var record = program.Records.Texts.Last();
                Assert.Equal(typeof(SerialNumberActivity).FullName, record[0]);
                // The record keeps the old number next to the new one.
                Assert.Contains(Program.PhMeterSerialNumber, record);
                Assert.Contains("PH87654321", record);
            }
        }

        [Fact]
        public async Task PhMeterRefusingTheNumber_LeavesTheActivityInErrorWithAWarningUntilTheNumberIsEdited()
        {
            using (var program = new Program())
            {
                await program.ConnectPhMeterAsync();
                await Program.Until(() => ((HomeActivity)program.Executor.CurrentActivity).IsUpdated);
                var activity = await program.StartAsync<SerialNumberActivity>();
                // The view model is created after the activity starts and before Finish, so its
                // instruction can be checked after the failed write.
                var viewModel = new SerialNumberActivityViewModel(activity, new Core.EventNotifier());
                // The instrument was restarted into user mode meanwhile: it takes no serial number.
                program.PhMeter.ServiceMode = false;
                // The count is taken before Finish, so the check below shows that a refused write
                // adds no record.
                int records = program.Records.Texts.Count;

                activity.MainSerialNumber = "PH87654321";
                await activity.Finish();

                Assert.Equal(SerialNumberState.Error, activity.State);
                Assert.Equal(ErrorState.ExecutionFailed, activity.ErrorState);
                Assert.Equal(Text.InvalidSerialNumber, viewModel.Instruction.Text);
                Assert.Equal(InstructionCharacter.Warning, viewModel.Instruction.Character);
                // After refusing, the pH meter still holds its original number.
                Assert.Equal(Program.PhMeterSerialNumber, program.PhMeter.SerialNumber);
                Assert.Equal(records, program.Records.Texts.Count);

                // Any edit of MainSerialNumber clears the error: the state returns to Idle with
                // NoError, so the user can try again.
                activity.MainSerialNumber = "PH87654322";

                Assert.Equal(SerialNumberState.Idle, activity.State);
                Assert.Equal(ErrorState.NoError, activity.ErrorState);
            }
        }
    }

    public class PhMeterServiceDateTests
    {
        /// <summary>
        /// Formats a date the way the pH meter's service data holds it, e.g. 5 March 2025 becomes
        /// "5 3 2025" with no leading zeros, matching the strings seeded in the home test.
        /// </summary>
        private static string Date(DateTime date) => date.Day + " " + date.Month + " " + date.Year;

        [Fact]
        public async Task ServiceDate_WritesTodayAndTheProposedNextDateIntoThePhMeterAndRecordsThem()
        {
            using (var program = new Program())
            {
                await program.ConnectPhMeterAsync();
                var activity = await program.StartAsync<ServiceDateActivity>();
                var nextYear = DateTime.Today.AddYears(1);
                // The proposed next date is the last day of the month one year ahead: on 10
                // February 2024, AddYears(1) gives February 2025 and DaysInMonth returns 28, so
                // the result is 28 February 2025.
                var proposed = new DateTime(nextYear.Year, nextYear.Month, DateTime.DaysInMonth(nextYear.Year, nextYear.Month));
                // The activity proposes today as the last service date.
                Assert.Equal(DateTime.Today, activity.LastServiceDate);
                Assert.Equal(proposed, activity.NextServiceDate);
                Assert.True(activity.HasNextServiceDate);

                await activity.Finish();

                Assert.Equal(ExecutorResult.Passed, activity.Result);
                // Finish writes both dates back under the keys the home test reads them from.
                Assert.Equal(Date(DateTime.Today), program.PhMeter.ServiceData["XM1001"]);
                Assert.Equal(Date(proposed), program.PhMeter.ServiceData["XM1002"]);
                var record = program.Records.Texts.Last();
                Assert.Equal(typeof(ServiceDateActivity).FullName, record[0]);
                // ToShortDateString uses the current culture's short date pattern, the same form
                // as the dates in the home record.
                Assert.Contains(DateTime.Today.ToShortDateString(), record);
                Assert.Contains(proposed.ToShortDateString(), record);
            }
        }

        [Fact]
        public async Task DatesOutOfRangeOrOutOfOrder_AreFormErrorsThatKeepProceedDisabled()
        {
            using (var program = new Program())
            {
                await program.ConnectPhMeterAsync();
                var activity = await program.StartAsync<ServiceDateActivity>();
                // The view model is built only once the activity is ready, and Proceed is enabled
                // for the proposed dates before any edit.
                await Program.Until(() => activity.State == ServiceDateActivityState.ReadyState);
                var viewModel = new ServiceDateActivityViewModel(activity, new Core.EventNotifier());
                Assert.True(viewModel.ProceedCommand.CanExecute());

                // A last service date 11 days in the future is a form error; the activity keeps
                // today, so invalid entries stay in the view model and never reach the activity.
                viewModel.LastServiceDate = DateTime.Today.AddDays(11);
                Assert.True(viewModel.HasErrors);
                Assert.False(viewModel.ProceedCommand.CanExecute());
                Assert.Equal(DateTime.Today, activity.LastServiceDate);

                viewModel.LastServiceDate = DateTime.Today;
                // Last and next date both set to today is also a form error, so the next date must
                // come after the last.
                viewModel.NextServiceDate = DateTime.Today;
                Assert.True(viewModel.HasErrors);
                Assert.False(viewModel.ProceedCommand.CanExecute());
                // The activity itself rejects a next date before today with ServiceDateException,
                // so the view model is not the only check.
                Assert.Throws<ServiceDateException>(() => activity.NextServiceDate = DateTime.Today.AddDays(-1));
            }
        }

        [Fact]
        public async Task PhMeterWithoutNextServiceDate_GetsAndRecordsOnlyTodaysDate()
        {
            using (var program = new Program())
            {
                // Without this key the pH meter has no next service date, which the activity
                // reports through HasNextServiceDate.
                program.PhMeter.ServiceData.Remove("XM1002");
                await program.ConnectPhMeterAsync();
                var activity = await program.StartAsync<ServiceDateActivity>();
                Assert.False(activity.HasNextServiceDate);

                await activity.Finish();

                Assert.Equal(Date(DateTime.Today), program.PhMeter.ServiceData["XM1001"]);
                Assert.DoesNotContain("XM1002", program.PhMeter.ServiceData.Keys);
                // The key is not just absent from the stored data: no line starting with it was
                // sent to the pH meter at all.
                Assert.DoesNotContain(program.PhMeter.ReceivedLines, line => line.StartsWith("XM1002 "));
                var record = program.Records.Texts.Last();
                Assert.Contains(DateTime.Today.ToShortDateString(), record);
                // NextServiceDate still holds a value here, but it is left out of the record.
                Assert.DoesNotContain(activity.NextServiceDate.ToShortDateString(), record);
            }
        }
    }
}
