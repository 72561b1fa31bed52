/*
 * Tests the inspection activities that write to the balance: the serial number taken from the DSM
 * device, and the last and next service dates. Fakes record what would be written, and RecordSpy
 * counts finished records. The shared fields are rebuilt for every test, because xUnit creates a
 * new instance of the class per test.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.DSM;
using Xunit;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// The serial number inspection: the DSM number written into the balance and recorded.
    /// </summary>
    public class InspectionTests
    {
        private readonly RecordSpy _records = new RecordSpy();
        private readonly List<string> _written = new List<string>();
        private readonly SerialNumberActivity _activity;

        public InspectionTests()
        {
            // The chain core.Context.DsmDevice.SerialNumber gives "B999", the value the activity
            // should propose.
            var device = Fake<IDsmDevice>.Create(new Dictionary<string, Func<object[], object>> { ["get_SerialNumber"] = a => "B999" });
            var context = Fake<IContext>.Create(new Dictionary<string, Func<object[], object>> { ["get_DsmDevice"] = a => device });
            var core = Fake<ICore>.Create(new Dictionary<string, Func<object[], object>> { ["get_Context"] = a => context });
            // The balance reports "B123" as its current number, and each serial number written to
            // it is appended to _written.
            var balance = Fake<ICompactBalance>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetSerialNumberAsync"] = a => Task.FromResult("B123"),
                ["SetBalanceSerialNumberAsync"] = a => { _written.Add((string)a[0]); return Task.FromResult(0); },
            });
            _activity = new SerialNumberActivity(core, balance, Fake<IBalanceModeManager>.Create(new Dictionary<string, Func<object[], object>>()), _records);
        }

        [Fact]
        public async Task SerialNumberFromDsmIsWrittenToTheBalanceAndRecorded()
        {
            await _activity.ActivateAsync();
            // Activation reads the current number from the balance and proposes the DSM number as
            // the new one.
            Assert.Equal("B123", _activity.CurrentMainSerialNumber);
            Assert.Equal("B999", _activity.MainSerialNumber);

            await _activity.Finish();

            // Finishing writes the proposed number once and finishes one record.
            Assert.Equal(new[] { "B999" }, _written);
            Assert.Equal(SerialNumberState.Finished, _activity.State);
            Assert.Equal(ExecutorResult.Passed, _activity.Result);
            Assert.Equal(1, _records.Finished);
        }

        [Fact]
        public async Task EmptySerialNumberIsRefusedAndNothingIsWritten()
        {
            await _activity.ActivateAsync();
            // A blank serial number counts as empty.
            _activity.MainSerialNumber = " ";

            // Finish refuses the number: it ends in the Error state, nothing is written, and no
            // record is finished.
            await _activity.Finish();

            Assert.Equal(SerialNumberState.Error, _activity.State);
            Assert.Equal(ErrorState.InvalidSerialNumber, _activity.ErrorState);
            Assert.Empty(_written);
            Assert.Equal(0, _records.Finished);
        }

        [Fact]
        public async Task ServiceDatesProposedOnActivationAreWrittenToTheBalance()
        {
            // Both date setters append to one list, so the assertion also checks their order: last
            // service first, then next.
            var dates = new List<DateTime>();
            var maintenance = Fake<IBalanceMaintenanceInfo>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["SetLastServiceDate"] = a => { dates.Add((DateTime)a[0]); return Task.FromResult(0); },
                ["SetNextServiceDate"] = a => { dates.Add((DateTime)a[0]); return Task.FromResult(0); },
            });
            var core = Fake<ICore>.Create(new Dictionary<string, Func<object[], object>> { ["get_CoreState"] = a => CoreState.Connected });
            var activity = new ServiceDateActivity(maintenance, _records, core, Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>>()));
            await activity.ActivateAsync();

            await activity.Finish();

            // The proposed next service date is the last day of the same month one year after
            // today.
            var nextYear = DateTime.Today.AddYears(1);
            Assert.Equal(new[] { DateTime.Today, new DateTime(nextYear.Year, nextYear.Month, DateTime.DaysInMonth(nextYear.Year, nextYear.Month)) }, dates);
            Assert.Equal(1, _records.Finished);
            // A next service date in the past is refused with ServiceDateException.
            Assert.Throws<ServiceDateException>(() => activity.NextServiceDate = DateTime.Today.AddDays(-1));
        }

        [Fact]
        public async Task ServiceDatesTheBalanceRefusesOnceCanBeSavedAgainFromTheScreen()
        {
            // The first SetLastServiceDate call returns a faulted task, and every later call
            // succeeds.
            var refusals = 1;
            var maintenance = Fake<IBalanceMaintenanceInfo>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["SetLastServiceDate"] = a => refusals-- > 0 ? Task.FromException(new InvalidOperationException("busy")) : Task.FromResult(0),
            });
            var core = Fake<ICore>.Create(new Dictionary<string, Func<object[], object>> { ["get_CoreState"] = a => CoreState.Connected });
            var activity = new ServiceDateActivity(maintenance, _records, core, Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>>()));
            var screen = new ServiceDateActivityViewModel(activity, Fake<IEventNotifier>.Create(new Dictionary<string, Func<object[], object>>()));
            await activity.ActivateAsync();
            // ActivatedAsync is also called here, since this test drives the activity through its
            // screen.
            await activity.ActivatedAsync();

            // The first Proceed meets the refusal; the loop waits up to five seconds (50 × 100 ms)
            // for the button to be offered again.
            screen.ProceedCommand.Execute();
            for (var i = 0; i < 50 && !screen.ProceedCommand.CanExecute(); i++) await Task.Delay(100);
            Assert.True(screen.ProceedCommand.CanExecute());
            // The second Proceed saves successfully and finishes the record.
            screen.ProceedCommand.Execute();

            for (var i = 0; i < 50 && _records.Finished == 0; i++) await Task.Delay(100);
            Assert.Equal(1, _records.Finished);
            // Saved from the screen, the result is Ok rather than Passed.
            Assert.Equal(ExecutorResult.Ok, activity.Result);
        }
    }
}
