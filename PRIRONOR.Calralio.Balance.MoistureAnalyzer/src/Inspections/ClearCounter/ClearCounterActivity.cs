/*
 * Keeps a list that pairs each counter's translation key with its Counter view object. The key
 * sets the displayed name, selects the reset call through Reset and labels the record entry, so
 * the four key strings in Update and Reset must match. Activation tries to switch the balance on,
 * ignoring any failure, then reads the counters. DownloadAsync moves State through Downloading to
 * ReadyToFinish or Error, keeps each awaited step in CurrentTask and finishes the record it
 * started on both paths. Finish only raises completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Inspections.ClearCounter
{
    /// <summary>
    /// Clears the counters of a moisture analyzer that the technician selects: the heater operating hours, the door
    /// cycles, the temperature calibration data and the temperature and weight calibration counts. The counters are
    /// read on activation; a download resets the selected ones in this order, records every counter with Yes or No
    /// and reads them again.
    /// </summary>
    public class ClearCounterActivity : BaseActivity
    {
        /// <summary>
        /// Stored as the concrete BalanceStatistics because the heater, door and reset methods
        /// below are called on that type; an IBalanceStatistics of another type makes this cast
        /// throw.
        /// </summary>
        private readonly BalanceStatistics _balanceStatistics;
        private readonly IRecordService _recordService;
        private readonly IBalance _balance;
        private ClearCounterState _state;
        /// <summary>
        /// Update assigns a new list here rather than editing this one.
        /// </summary>
        private List<KeyValuePair<string, Counter>> _counters = new List<KeyValuePair<string, Counter>>();

        public ClearCounterActivity(IBalanceStatistics balanceStatistics, IRecordService recordService, IBalance balance)
        {
            _balanceStatistics = (BalanceStatistics)balanceStatistics;
            _recordService = recordService;
            _balance = balance;
        }

        public override string Name => Text.ClearCounterTitle;

        /// <summary>
        /// Starts empty so bindings never see null before the first read.
        /// </summary>
        public IEnumerable<Counter> Counters { get; private set; } = new Counter[0];

        public ClearCounterState State
        {
            get => _state;
            set
            {
                // An equal value returns early, so PropertyChanged fires only on a real change.
                if (value == _state)
                {
                    return;
                }

                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Any failure to switch the balance on is swallowed, so activation still goes on
                // to read the counters.
                await _balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (Exception)
            {
            }

            // A lost connection during this read throws ConnectionRequiredException, which stops
            // activation before the base activation runs.
            await Update(cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }

        public Task Download() => DownloadAsync();

        public void Finish()
        {
            RaiseCompleted();
        }

        /// <summary>
        /// Each counter the analyzer does not answer is left out; a lost connection ends the read.
        /// </summary>
        private async Task Update(CancellationToken cancellationToken)
        {
            var counters = new List<KeyValuePair<string, Counter>>();
            await AddCounter(counters, "MoistureAnalyzer:HeaterOperatingHours", async () =>
            {
                var heater = await _balanceStatistics.GetHeaterOperatingInfoAsync(cancellationToken);
                return $"{heater.OperatingTime.Hours} h : {heater.OperatingTime.Minutes} m";
            });
            await AddCounter(counters, "MoistureAnalyzer:DoorCyclesTotal",
                async () => (await _balanceStatistics.GetDoorCyclesInfoAsync(cancellationToken)).Total.ToString());
            // The calibration data and counts are not read out; they are only cleared.
            await AddCounter(counters, "MoistureAnalyzer:TemperatureCalibrationData", () => Task.FromResult(LocalizationManager.Translate("Base:Divers")));
            await AddCounter(counters, "MoistureAnalyzer:TempAndWeightCalibrationCounts", () => Task.FromResult(LocalizationManager.Translate("Base:Divers")));

            // New Counter objects are made on each read, so Clear selections on the old objects
            // are not carried into the new list.
            _counters = counters;
            Counters = _counters.Select(counter => counter.Value).ToList();
            RaisePropertyChanged(nameof(Counters));
        }

        private static async Task AddCounter(List<KeyValuePair<string, Counter>> counters, string nameKey, Func<Task<string>> read)
        {
            try
            {
                // The Counter shows the translated name, while the untranslated key stays in the
                // pair for Reset and for the record.
                counters.Add(new KeyValuePair<string, Counter>(nameKey, new Counter { Name = LocalizationManager.Translate(nameKey), Value = await read() }));
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the matching reset method as a delegate. An unknown key throws
        /// ArgumentOutOfRangeException before any reset for it is called.
        /// </summary>
        private Func<CancellationToken, Task> Reset(string nameKey)
        {
            switch (nameKey)
            {
                case "MoistureAnalyzer:HeaterOperatingHours":
                    return _balanceStatistics.ResetHeaterOperatingHoursAsync;
                case "MoistureAnalyzer:DoorCyclesTotal":
                    return _balanceStatistics.ResetDoorCyclesAsync;
                case "MoistureAnalyzer:TemperatureCalibrationData":
                    return _balanceStatistics.ResetTemperatureCalibrationData;
                case "MoistureAnalyzer:TempAndWeightCalibrationCounts":
                    return _balanceStatistics.ResetTemperatureCalibrationAndWeighCalibrationCount;
                default:
                    throw new ArgumentOutOfRangeException(nameof(nameKey));
            }
        }

        private async Task DownloadAsync()
        {
            State = ClearCounterState.Downloading;
            try
            {
                _recordService.StartRecord(GetType().FullName);
                // Resets run one at a time in the order AddCounter added them. A failing reset
                // skips the remaining ones and goes to the catch.
                foreach (var counter in _counters.Where(counter => counter.Value.Clear))
                {
                    CurrentTask = Reset(counter.Key)(CancellationTokenSource.Token);
                    await CurrentTask;
                }

                // Built from the list as it was before the reread, so every counter is recorded
                // with Base:Yes or Base:No according to its Clear flag.
                var formattedResult = new FormattedResult();
                formattedResult.AppendTitle(new Title { Key = "Balance:ClearCounterTitle" });
                foreach (var counter in _counters)
                {
                    formattedResult.AppendParameter(new TranslatableParameter { Key = counter.Key, Value = counter.Value.Clear ? "Base:Yes" : "Base:No" });
                }

                // Rereads so that the display shows the values after clearing. The result part is
                // appended only once this read succeeds.
                CurrentTask = Update(CancellationTokenSource.Token);
                await CurrentTask;
                _recordService.AppendPart(formattedResult);
                _recordService.FinishRecord();
                State = ClearCounterState.ReadyToFinish;
            }
            catch (Exception)
            {
                // If the failure came before AppendPart, the record is finished without the result
                // part. The exception then reaches the caller of Download.
                State = ClearCounterState.Error;
                _recordService.FinishRecord();
                throw;
            }
        }
    }
}
