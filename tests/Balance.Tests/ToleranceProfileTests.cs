/*
 * Drives ToleranceProfileActivity through activation, proceeding and saving one profile with one
 * MinWeigh row. It then checks what reaches the profile and MinWeigh managers and the records.
 * CreateActivity supplies one profile, the allowed-filter value 0b101, an empty calibration list,
 * and savers that copy their arguments into _savedUnits and _savedRows. _balanceAccepts decides
 * what SaveToleranceProfileAsync returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.ToleranceProfile;
using PRIRONOR.Calralio.Balance.Weighing;
using Xunit;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// Setting up a tolerance profile: what the balance allows, and the profile with its MinWeigh
    /// row saved to the balance.
    /// </summary>
    public class ToleranceProfileTests
    {
        private readonly RecordSpy _records = new RecordSpy();
        private readonly List<Unit> _savedUnits = new List<Unit>();
        private readonly List<IMinWeighSettings> _savedRows = new List<IMinWeighSettings>();
        private readonly IToleranceProfileExtended _profile =
            Fake<IToleranceProfileExtended>.Create(new Dictionary<string, Func<object[], object>> { ["get_Id"] = a => 2UL, ["get_Name"] = a => "P2" });
        /// <summary>
        /// This is read each time SaveToleranceProfileAsync is called, so a test may set it before
        /// or after CreateActivity.
        /// </summary>
        private bool _balanceAccepts = true;

        private ToleranceProfileActivity CreateActivity()
        {
            // GenerateToleranceProfilesExtended adds _profile to the collection passed as its
            // second argument and returns null. SaveToleranceProfileAsync collects the units
            // passed as its fourth argument.
            var profiles = Fake<IToleranceProfileManager>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GenerateToleranceProfilesExtended"] = a => { ((ObservableCollection<IToleranceProfileExtended>)a[1]).Add(_profile); return null; },
                ["SaveToleranceProfileAsync"] = a => { _savedUnits.AddRange((IEnumerable<Unit>)a[3]); return Task.FromResult(_balanceAccepts); },
            });
            var minWeigh = Fake<IMinWeighSettingsManager>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetAllowedFiltersAsync"] = a => Task.FromResult(0b101),
                ["SaveMinweighEntryAsync"] = a => { _savedRows.Add((IMinWeighSettings)a[0]); return Task.FromResult(true); },
            });
            var calibrations = Fake<ICalibrationManager>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_Calibrations"] = a => new ReadOnlyObservableCollection<ICalibration>(new ObservableCollection<ICalibration>()),
            });
            return new ToleranceProfileActivity(Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>>()),
                Fake<IBalanceModeManager>.Create(new Dictionary<string, Func<object[], object>>()), profiles, minWeigh, calibrations, _records);
        }

        /// <summary>
        /// Save offers Unit.Unsupported alongside Gram, and sends one row with tare "10" and
        /// smallest net weight "0.5", both in g.
        /// </summary>
        private Task Save(ToleranceProfileActivity activity) =>
            activity.SaveToleranceProfileAsync(_profile, null, new WeighingSetting(), new List<Unit> { Unit.Unsupported, Unit.Gram }, new List<GuiMinWeighData>
            {
                new GuiMinWeighData { Index = "1", TareValue = "10", SmalestNetWeightValue = "0.5", Tolerance = "0.1", SafetyFactor = "2", TareUnit = Unit.Gram, SmalestNetWeightUnit = Unit.Gram },
            }, 1, true, false);

        [Fact]
        public async Task ProfileWithoutCalibrationIsSavedWithItsMinWeighRowAndRecorded()
        {
            var activity = CreateActivity();
            await activity.ActivatedAsync();
            // From the allowed-filter value 0b101 the activity lists exactly these two weighing
            // modes.
            Assert.Equal(new[] { WeighingMode.NormalWeighing, WeighingMode.FixedFilter }, activity.WeighingModesList);
            // With the calibration list empty, two proceeds from the current state end at
            // AwaitingNoCalibrationAvailableConfirmation.
            await activity.Proceed(activity.State);
            await activity.Proceed(activity.State);
            Assert.Equal(ToleranceProfileState.AwaitingNoCalibrationAvailableConfirmation, activity.State);

            await Save(activity);

            Assert.Equal(ToleranceProfileState.ReadyToFinish, activity.State);
            // Unsupported is dropped before saving, leaving Gram as the only unit.
            Assert.Equal(Unit.Gram, Assert.Single(_savedUnits));
            var row = _savedRows.Single();
            // The strings "10" and "0.5" arrive as the doubles 10.0 and 0.5 under profile id 2.
            Assert.Equal((2UL, 10.0, 0.5), (row.ToleranceProfileId, row.MinWeighTareValue, row.MinWeighValue));
            Assert.Equal(1, _records.Finished);
        }

        [Fact]
        public async Task ProfileTheBalanceRefusesIsNeitherCompletedNorRecorded()
        {
            _balanceAccepts = false;
            var activity = CreateActivity();
            await activity.ActivatedAsync();

            await Save(activity);

            // When the balance refuses the profile, the activity waits for wrong-selection
            // confirmation, no MinWeigh row is saved and no record is finished.
            Assert.Equal(ToleranceProfileState.AwaitingWrongSelectionConfirmation, activity.State);
            Assert.Empty(_savedRows);
            Assert.Equal(0, _records.Finished);
        }
    }
}
