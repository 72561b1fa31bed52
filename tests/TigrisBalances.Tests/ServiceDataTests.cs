/*
 * Runs the service data activities of a simulated Tigris balance from start to finish. Each test
 * builds a Program for one model, seeds the instrument's stored values, connects, starts one
 * activity and finishes it, then checks what the activity read and what it wrote back into the
 * instrument's service data, menu lock or address lines. ConnectAsync always runs before
 * StartAsync. The two service provider tests also call MakeScreens before the activity starts,
 * then look up the activity's view model in what it returned. Dates are written as day, month and
 * year separated by spaces, so each expectation is built from the same DateTime parts and holds on
 * any day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Balance.ToleranceProfile;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    /// <summary>
    /// The balance base's service data items as the Tigris lines offer them: dates, the service menu lock and the
    /// calibrations the tolerance profiles link to.
    /// </summary>
    public class ServiceDataTests
    {
        [Fact]
        public async Task ServiceDate_WritesTodayAndTheProposedNextServiceDateIntoTheBalance()
        {
            using (var program = new Program("XP205"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ServiceDateActivity>();

                await activity.Finish();

                Assert.Equal(ExecutorResult.Ok, activity.Result);
                var today = DateTime.Today;
                // Day and month carry no leading zero, so a single-digit day stays one digit;
                // building the text from today's parts keeps the assertion independent of the run
                // date.
                Assert.Equal($"{today.Day} {today.Month} {today.Year}", program.Instrument.ServiceData["XM1001"]);
                // The proposed date is read from the activity after Finish, so the test does not
                // fix how far ahead it lies; it only requires that the same date is stored under
                // the second command.
                Assert.Equal($"{activity.NextServiceDate.Day} {activity.NextServiceDate.Month} {activity.NextServiceDate.Year}", program.Instrument.ServiceData["XM1002"]);
            }
        }

        /// <summary>
        /// Each model keeps its battery date under its own command, so the pair decides both where
        /// the seeded value goes and where the new one is expected.
        /// </summary>
        [Theory]
        [InlineData("XP205", "XM1000")]
        [InlineData("AX26", "XP0346")]
        public async Task NextBatteryChange_ReadsTheBalancesDateAndWritesTheNewOne(string model, string command)
        {
            using (var program = new Program(model))
            {
                // Seeded before ConnectAsync so the activity finds it when it starts; the
                // assertion below shows the text is read day first, then month, then year.
                program.Instrument.ServiceData[command] = "1 3 2026";
                await program.ConnectAsync();
                var activity = await program.StartAsync<NextBatteryChangeActivity>();
                Assert.Equal(new DateTime(2026, 3, 1), activity.CurrentBatteryChangeDate);

                // Set only after the activity has read the old date; Finish writes it back in the
                // same unpadded day, month, year form.
                activity.NewBatteryChangeDate = DateTime.Today.AddYears(2);
                await activity.Finish();

                // This activity reports its end through State rather than Result.
                Assert.Equal(NextBatteryChangeState.Finished, activity.State);
                var date = activity.NewBatteryChangeDate;
                Assert.Equal($"{date.Day} {date.Month} {date.Year}", program.Instrument.ServiceData[command]);
            }
        }

        [Fact]
        public async Task ServiceMenuLock_ReadsTheLockAndOpensTheServiceMenu()
        {
            using (var program = new Program("XP205"))
            {
                // The assertions of this test show the instrument's 1 read as Locked and Unlocked
                // written back as 0.
                program.Instrument.ServiceMenuLock = 1;
                await program.ConnectAsync();
                var activity = await program.StartAsync<ServiceMenuLockActivity>();
                Assert.Equal(ServiceMenuLock.Locked, activity.ServiceMenuLock);

                activity.ServiceMenuLock = ServiceMenuLock.Unlocked;
                await activity.Finish();

                // The result here is Completed, while the service date activity ends with Ok; each
                // activity's own result value is checked.
                Assert.Equal(ExecutorResult.Completed, activity.Result);
                Assert.Equal(0, program.Instrument.ServiceMenuLock);
            }
        }

        [Fact]
        public async Task ToleranceProfiles_OfferTheCalibrationsTheBalanceKeeps()
        {
            using (var program = new Program("XP205"))
            {
                // One stored calibration row in the balance's field layout; only the certificate
                // id, description and due date are checked by value below, the due date read day
                // first.
                program.Instrument.Calibrations.Add(new[] { "4", "1", "K-17", "Routine check", "01.03.2026", "01.03.2027", "0", "0", "2", "0", "2", "1", "0", "0" });
                await program.ConnectAsync();
                var activity = await program.StartAsync<ToleranceProfileActivity>();

                // Assert.Single fails if the activity drops the row or offers it twice.
                var calibration = Assert.Single(activity.ActivityCalibrations);
                Assert.Equal(("K-17", "Routine check", new DateTime(2027, 3, 1)), (calibration.CertificateId, calibration.Description, calibration.NextCalibrationDueDate));
                Assert.Equal(CalibrationValidity.Legally, calibration.Validity);
            }
        }

        /// <summary>
        /// From the menu with its screen made as the shell makes it: the technician types the eight lines (the last an
        /// e-mail address) and Finish writes them and the technician's name into the balance and records them.
        /// </summary>
        [Fact]
        public async Task ServiceProvider_TheEightLinesTypedOnTheScreenAreWrittenIntoTheBalanceAndRecorded()
        {
            using (var program = new Program("XS204"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<ServiceProviderActivity>();
                var screen = (ServiceProviderActivityViewModel)screens[activity];
                var lines = new[] { "Service One", "Lab Street 1", "8000 Town", "Country", "+41 00 000 00 00", "Desk 2", "Ref 7", "service@one.example" };

                screen.Line1 = lines[0];
                screen.Line2 = lines[1];
                screen.Line3 = lines[2];
                screen.Line4 = lines[3];
                screen.Line5 = lines[4];
                screen.Line6 = lines[5];
                screen.Line7 = lines[6];
                screen.Line8 = lines[7];
                Assert.True(screen.ProceedCommand.CanExecute());
                screen.ProceedCommand.Execute();
                // Execute does not wait for the activity, so the test polls until the result turns
                // to Success before reading the instrument.
                await Program.Until(() => activity.Result == ExecutorResult.Success);

                Assert.Equal(lines, program.Instrument.ServiceProviderAddress);
                // The technician's name is stored wrapped in double quotes under its own service
                // data command.
                Assert.Equal("\"" + activity.ServiceTechnicianName + "\"", program.Instrument.ServiceData["XM1003"]);
                // Single checks the record's type and also that exactly one record was written.
                Assert.Equal(typeof(ServiceProviderActivity).FullName, program.Records.Types.Single());
                Assert.Equal(1, program.Records.Finished);
            }
        }

        /// <summary>
        /// From the menu with its screen made as the shell makes it: the eight lines open empty, only the e-mail line asks
        /// for its "@", the untouched screen holds no unsaved data for the shell to ask about, and with only the e-mail
        /// line typed Finish writes and records the address.
        /// </summary>
        [Fact]
        public async Task ServiceProvider_OpensWithEmptyLinesAndFinishesWithOnlyTheEmailLineTyped()
        {
            using (var program = new Program("XS204"))
            {
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<ServiceProviderActivity>();
                var screen = (ServiceProviderActivityViewModel)screens[activity];

                var opened = new[] { screen.Line1, screen.Line2, screen.Line3, screen.Line4, screen.Line5, screen.Line6, screen.Line7, screen.Line8 };
                Assert.All(opened, line => Assert.Equal("", line));
                // Cast to a dictionary keyed by property name, the errors must have Line8 as their
                // only key: the seven other empty lines are valid.
                Assert.Equal(new[] { nameof(screen.Line8) }, ((IDictionary<string, IList<string>>)screen.GetErrors(null)).Keys);
                // An untouched screen must not make the shell ask about unsaved data when it is
                // left.
                Assert.False(program.Executor.CurrentExecutable.HasUnsavedData);

                screen.Line8 = "service@one.example";
                Assert.True(screen.ProceedCommand.CanExecute());
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.Result == ExecutorResult.Success);

                // The seven untouched lines are written as empty strings, so all eight entries
                // reach the balance.
                Assert.Equal(new[] { "", "", "", "", "", "", "", "service@one.example" }, program.Instrument.ServiceProviderAddress);
                Assert.Equal(1, program.Records.Finished);
            }
        }
    }
}
