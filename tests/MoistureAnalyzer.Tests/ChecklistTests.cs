/*
 * Exercises the moisture analyzer's checklist-style activities end to end against the program's
 * connected instrument. Each test builds a Program, connects, activates one activity, and drives
 * it through its methods or its screen's commands. It then checks the activity's state and result,
 * the instrument's values, and the last record written for that activity. Records are found by the
 * activity's full type name, which is the first text of each record. Each Program is disposed by
 * its using block, so no test sees another's instrument state or records.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.TemperatureAdjustmentBasedOnTestResult;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Inspections.ClearCounter;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.PasswordReset;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.DoorTest;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    public class ChecklistTests
    {
        [Fact]
        public async Task DoorTest_OpeningAndClosingIsCountedByTheAnalyzer_PassesAndFinishesWithItsRecord()
        {
            using (var program = new Program())
            {
                // Each test connects before it activates an activity.
                await program.ConnectAsync();
                var doorTest = await program.ActivateAsync<DoorTestActivity>();
                // A fresh door test waits for the door to be opened before it counts anything.
                Assert.Equal(ChecklistActivityState.WaitOpenDoor, doorTest.State);

                await doorTest.OpenDoor();
                Assert.Equal(ChecklistActivityState.DoorOpen, doorTest.State);
                await doorTest.CloseDoor();

                Assert.Equal(ChecklistActivityState.Success, doorTest.State);
                // The door-cycle counter starts at 1200, the value the clear-counter test reads,
                // so one open-and-close cycle makes 1201.
                Assert.Equal(1201, doorTest.DoorCycles);
                Assert.Equal(ExecutorResult.Passed, doorTest.Result);
                // Last returns the texts of the most recent record for the given activity name,
                // and the pass key must be among them.
                Assert.Contains("Balance:ChecklistResultPass", program.Records.Last(typeof(DoorTestActivity).FullName));
            }
        }

        [Fact]
        public async Task ServiceMenuLock_ReadsTheAnalyzersLockAndLocksItsServiceMenu()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.ActivateAsync<Inspection.ServiceMenuLockActivity>();
                // The activity starts from the instrument's current lock, which is unlocked here.
                Assert.Equal(ServiceMenuLock.Unlocked, activity.ServiceMenuLock);

                activity.ServiceMenuLock = ServiceMenuLock.Locked;
                // The chosen lock reaches the instrument on Finish, and the instrument then holds
                // 1 for locked.
                await activity.Finish();

                Assert.Equal(ExecutorResult.Completed, activity.Result);
                Assert.Equal(1, program.Instrument.ServiceMenuLock);
            }
        }

        [Fact]
        public async Task DoorTest_DoorClosedWithoutBeingOpened_IsNotCountedAndFails()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var doorTest = await program.ActivateAsync<DoorTestActivity>();

                // Closing without a prior open counts no cycle, fails the test and writes no
                // record.
                await doorTest.CloseDoor();

                Assert.Equal(ChecklistActivityState.Failed, doorTest.State);
                Assert.DoesNotContain(program.Records.Texts, texts => texts[0] == typeof(DoorTestActivity).FullName);
            }
        }

        [Fact]
        public async Task ClearCounter_ResetsOnlyTheSelectedCountersOfTheAnalyzer_AndRecordsEachWithYesOrNo()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var clearCounter = await program.ActivateAsync<ClearCounterActivity>();
                var counters = clearCounter.Counters.ToList();
                // The first two counters are heater operating time and door cycles; 12 h 34 m
                // equals the 754 minutes asserted below (12 × 60 + 34).
                Assert.Equal(new[] { "12 h : 34 m", "1200" }, counters.Take(2).Select(counter => counter.Value));

                // Only the door-cycle counter is marked, and Download resets just the marked
                // counters on the instrument.
                counters[1].Clear = true;
                await clearCounter.Download();

                Assert.Equal(ClearCounterState.ReadyToFinish, clearCounter.State);
                Assert.Equal(0, program.Instrument.DoorCycles);
                // Heater minutes stay at 754 because that counter was not marked.
                Assert.Equal(754, program.Instrument.HeaterOperatingMinutes);
                Assert.Equal("0", clearCounter.Counters.ElementAt(1).Value);
                var record = program.Records.Last(typeof(ClearCounterActivity).FullName);
                // Each counter is recorded in counter order as its name key followed by Base:Yes
                // if it was cleared, or Base:No otherwise.
                Assert.Equal(new[] { "MoistureAnalyzer:HeaterOperatingHours", "Base:No", "MoistureAnalyzer:DoorCyclesTotal", "Base:Yes" },
                    record.SkipWhile(text => text != "MoistureAnalyzer:HeaterOperatingHours").Take(4));
            }
        }

        [Fact]
        public async Task PasswordReset_AdministratorPasswordResetAtTheAnalyzer_IsRecordedOnlyWhenSelectedAndConfirmed()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var passwordReset = await program.ActivateAsync<PasswordResetActivity>();
                Assert.Equal(PasswordResetState.Ready, passwordReset.State);

                // ResetPassword with no user selected throws InvalidOperationException, so the
                // selection must be set first.
                await Assert.ThrowsAsync<InvalidOperationException>(() => passwordReset.ResetPassword());
                passwordReset.Settings.IsAdminSelected = true;
                await passwordReset.ResetPassword();
                // Finish is synchronous here, unlike the awaited Finish of the other activities.
                passwordReset.Finish();

                Assert.Equal(PasswordResetState.Finished, passwordReset.State);
                Assert.True(passwordReset.Settings.ResetAdminStatus);
                Assert.Contains("Balance:PasswordProtectionIsCleared", program.Records.Last(typeof(PasswordResetActivity).FullName));
            }
        }

        [Fact]
        public async Task TemperatureAdjustmentBasedOnTestResult_FailAnswered_FailsAndRecordsTheAnswerAndRemark()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.ActivateAsync<TemperatureAdjustmentBasedOnTestResultActivity>();

                // The last option of the single checklist item is the fail answer, as the recorded
                // ChecklistResultFail shows.
                activity.Checklist.Single().Options.Last().IsChecked = true;
                activity.Remark = "Sensor drift";
                await activity.Finish();

                Assert.Equal(ExecutorResult.Failed, activity.Result);
                // SkipWhile keeps everything from the result key onward, so the answer, the
                // remarks title and the remark must be the record's last four texts.
                Assert.Equal(new[] { "MoistureAnalyzer:TemperatureAdjustmentResult", "Balance:ChecklistResultFail", "Base:RemarksTitle", "Sensor drift" },
                    program.Records.Last(typeof(TemperatureAdjustmentBasedOnTestResultActivity).FullName).SkipWhile(text => text != "MoistureAnalyzer:TemperatureAdjustmentResult"));
            }
        }

        [Fact]
        public async Task Inspection_FailAnsweredOnOneItemOnItsScreen_FinishesFailed()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // MakeScreens is called before ActivateAsync, and the returned map is then indexed
                // by the activity to get its view model.
                var screens = program.MakeScreens();
                var activity = await program.ActivateAsync<Checklist.Inspection.InspectionActivity>();
                var screen = (Checklist.Inspection.InspectionActivityViewModel)screens[activity];

                // The first Proceed starts the checklist; Until polls because the start may
                // complete after Execute returns.
                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == ChecklistActivityState.Started);
                foreach (var item in activity.Checklist)
                {
                    // The first item gets the fail answer and every other item gets the pass
                    // answer.
                    item.Options.Single(option => option.NameKey == (item == activity.Checklist.First() ? "Balance:ChecklistResultFail" : "Balance:ChecklistResultPass")).IsChecked = true;
                }

                // With all items answered, the second Proceed finishes the activity, and a single
                // fail answer is enough for a failed result.
                screen.ProceedCommand.Execute();

                Assert.Equal(ChecklistActivityState.Finished, activity.State);
                Assert.Equal(ExecutorResult.Failed, activity.Result);
            }
        }
    }
}
