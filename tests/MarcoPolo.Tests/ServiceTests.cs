/*
 * Exercises the service reminder, allowed units and inspection activities against the simulated
 * balance that Program wraps. Each test seeds values on program.Instrument, connects, starts the
 * activity through the program and changes its properties. It then finishes or proceeds and checks
 * what the instrument holds afterwards. Records are written after the activity ends, so tests that
 * check them first poll with Program.Until. They wait for a record whose first text is the
 * activity's full type name to appear.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Balance.MarcoPolo.AllowedUnits;
using PRIRONOR.Calralio.Balance.MarcoPolo.ServiceReminder;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    public class ServiceReminderTests
    {
        [Fact]
        public async Task ServiceReminder_ReadsTheIntervalAndWritesTheNewOneWithARecord()
        {
            using (var program = new Program())
            {
                // Index 1 is the interval the activity reads back as CurrentWorkingHours; index 0
                // is left alone, and the box for deactivating reads unchecked.
                program.Instrument.ServiceReminder[1] = 1500;
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<ServiceReminderActivity>();
                Assert.False(activity.IsDeactivateChecked);
                Assert.Equal(1500, activity.CurrentWorkingHours);
                activity.NewWorkingHours = 1000;
                await activity.Proceed();

                Assert.Equal(ServiceReminderState.Finished, activity.State);
                // Both slots are written: 0 for the unchecked deactivate box, and the new interval
                // 1000 in place of 1500.
                Assert.Equal(new[] { 0, 1000 }, program.Instrument.ServiceReminder);
                // The record arrives after Proceed returns, so the test polls until one named
                // after the activity type exists before reading its values.
                await Program.Until(() => program.Records.Texts.Any(t => t[0] == typeof(ServiceReminderActivity).FullName));
                // The new interval is stored in the record as text under the key Balance:New2.
                Assert.Equal("1000", program.Records.Value(typeof(ServiceReminderActivity).FullName, "Balance:New2"));
            }
        }

        [Fact]
        public async Task ServiceReminder_IntervalOutOfRangeIsRefused_RefusalLeavesItLoadingForARetry_DeactivatedReminderKeepsTheInterval()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<ServiceReminderActivity>();

                // The setter validates at once: 70000 hours throws ArgumentException before
                // anything is sent to the balance.
                Assert.Throws<ArgumentException>(() => activity.NewWorkingHours = 70000);
                activity.IsDeactivateChecked = true;
                activity.NewWorkingHours = 10;
                // With the simulated connection dropped, Finish cannot write: the activity falls
                // back to Loading with NoConnection instead of failing, which leaves it ready for
                // another try.
                program.Instrument.MarcoPolo = false;
                await activity.Finish();
                Assert.Equal(ServiceReminderState.Loading, activity.State);
                Assert.Equal(ServiceReminder.ErrorState.NoConnection, activity.ErrorState);

                program.Instrument.MarcoPolo = true;
                // With the connection back, Proceed retries the write from the Loading state.
                await activity.Proceed();
                Assert.Equal(ServiceReminderState.Finished, activity.State);
                // Deactivated, the reminder writes 1 into index 0 and keeps 2000 in index 1, not
                // the 10 entered before the box was checked.
                Assert.Equal(new[] { 1, 2000 }, program.Instrument.ServiceReminder);
            }
        }
    }

    public class AllowedUnitsTests
    {
        [Fact]
        public async Task AllowedUnits_ReadsBothUnitSetsAndWritesTheEditedOnesInServiceMode()
        {
            using (var program = new Program())
            {
                // Menu: milligram and kilogram (bits 0 and 3), factory unit kilogram (3); alternative set empty, gram.
                program.Instrument.UnitSets[0][0] = 0b1001;
                // Index 1 of a set holds the factory unit as a bit number, not as a mask.
                program.Instrument.UnitSets[0][1] = 3;
                program.Instrument.ServiceMode = true;
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<AllowedUnitsActivity>();
                Assert.Equal(AllowedUnitState.Ready, activity.State);
                Assert.Equal(Unit.Kilogram, activity.FactoryUnit);
                // The mask 0b1001 decodes to the units of bits 0 and 3, listed in bit order.
                Assert.Equal(new[] { Unit.Milligram, Unit.Kilogram }, activity.SelectableUnits);
                Assert.True(activity.UnitsActive);
                // The alternative set starts with an empty mask, so its menu reads as disabled.
                Assert.False(activity.AlternativeSelectionMenuEnabled);

                activity.SelectableUnits = new[] { Unit.Gram, Unit.Carat };
                activity.FactoryUnit = Unit.Carat;
                activity.AlternativeSelectableUnits = new[] { Unit.Pound };
                activity.AlternativeSelectionMenuEnabled = true;
                await activity.SetUnits();

                Assert.Equal(AllowedUnitState.Finish, activity.State);
                // Gram and carat set bits 1 and 4, 0b10 | 0b10000 = 0b10010, and carat as factory
                // unit is written as its bit number 4.
                Assert.Equal(new[] { 0b10010, 4 }, program.Instrument.UnitSets[0]);
                // The alternative set holds only pound, bit 5, and has no factory unit, which is
                // written as -1.
                Assert.Equal(new[] { 1 << 5, -1 }, program.Instrument.UnitSets[1]);
            }
        }

        [Fact]
        public async Task AllowedUnits_FactoryUnitOutsideTheMenuIsRefusedByTheBalanceAndFailsTheTask()
        {
            using (var program = new Program())
            {
                program.Instrument.ServiceMode = true;
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<AllowedUnitsActivity>();

                activity.SelectableUnits = new[] { Unit.Gram };
                activity.SelectionMenuEnabled = true;
                activity.UnitsActive = true;
                // Pound is not among the selectable units, so the balance refuses this
                // combination.
                activity.FactoryUnit = Unit.Pound;
                await activity.SetUnits();

                Assert.Equal(AllowedUnitState.Failed, activity.State);
                // The first set keeps its starting values, mask 0 and factory unit -1, so none of
                // the refused edit is stored.
                Assert.Equal(new[] { 0, -1 }, program.Instrument.UnitSets[0]);
            }
        }
    }

    public class InspectionTests
    {
        [Fact]
        public async Task NextBatteryChange_ReadsTheBalancesDateAndWritesAFutureOneWithARecord()
        {
            using (var program = new Program())
            {
                // The balance keeps this date as day, month and year separated by spaces; here 1
                // March 2025.
                program.Instrument.ServiceData["XM1000"] = "1 3 2025";
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<NextBatteryChangeActivity>();
                Assert.Equal(new DateTime(2025, 3, 1), activity.CurrentBatteryChangeDate);
                // Only a date after today is accepted; today itself throws from the setter.
                Assert.Throws<ArgumentException>(() => activity.NewBatteryChangeDate = DateTime.Today);
                var date = DateTime.Today.AddYears(3);
                activity.NewBatteryChangeDate = date;
                await activity.Finish();

                Assert.Equal(NextBatteryChangeState.Finished, activity.State);
                // The new date goes back in the same day month year form, with no leading zeros.
                Assert.Equal($"{date.Day} {date.Month} {date.Year}", program.Instrument.ServiceData["XM1000"]);
                await Program.Until(() => program.Records.Texts.Any(t => t[0] == typeof(NextBatteryChangeActivity).FullName));
                // The record holds the date in the current culture's short date form, not in the
                // balance's form.
                Assert.Equal(date.ToShortDateString(), program.Records.Value(typeof(NextBatteryChangeActivity).FullName, "Balance:NewBatteryChangeDate"));
            }
        }

        [Fact]
        public async Task ServiceMenuLock_LockedInServiceModeAndRecorded()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<ServiceMenuLockActivity>();
                Assert.Equal(ServiceMenuLock.Unlocked, activity.ServiceMenuLock);
                activity.ServiceMenuLock = ServiceMenuLock.Locked;
                await activity.Finish();

                Assert.Equal(ExecutorResult.Completed, activity.Result);
                // The locked state is stored on the balance as 1.
                Assert.Equal(1, program.Instrument.ServiceMenuLock);
                await Program.Until(() => program.Records.Texts.Any(t => t[0] == typeof(ServiceMenuLockActivity).FullName));
                var record = program.Records.Texts.Last(t => t[0] == typeof(ServiceMenuLockActivity).FullName);
                // The record ends with the title key followed by the translatable key of the
                // chosen enum value.
                Assert.Equal(new[] { "Balance:ServiceMenuLockTitle", EnumToTranslatableKey.GetKey(ServiceMenuLock.Locked) }, record.Skip(record.Count - 2));
            }
        }
    }
}
