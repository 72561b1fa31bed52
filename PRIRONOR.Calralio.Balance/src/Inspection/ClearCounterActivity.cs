/*
 * Reads a set of usage counters from a balance, lets the user mark some of them for clearing,
 * resets the marked ones and writes a record of what was chosen. Activation switches the balance
 * on and calls Update, which fills the private dictionary and the public Counters sequence with
 * the same Counter objects. The view toggles Clear on those objects, and DownloadAsync reads the
 * flags back from the dictionary. After the resets, Update runs again, so the counters then shown
 * hold the values read after the resets. State moves from Downloading to ReadyToFinish or Error,
 * and Finish completes the activity.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Activity;
    using Connector;
    using Localization;
    using PRIRONOR.Calralio.Record;
    using Properties;

    public class ClearCounterActivity : BaseActivity
    {
        /// <summary>
        /// Replaced as a whole by each Update and null until the first one, so DownloadAsync needs
        /// the activity to have been activated. Only counters whose read succeeded are keys here.
        /// </summary>
        private Dictionary<CounterType, Counter> _counters;
        private readonly IBalanceStatistics _balanceStatistics;
        private readonly IRecordService _recordService;
        private readonly IBalance _balance;
        private ClearCounterState _state;

        public override string Name { get { return Text.ClearCounterTitle; } }

        /// <summary>
        /// Projects the values of the dictionary built by Update, so it yields the same Counter
        /// instances whose Clear flags DownloadAsync reads. Null before the first Update.
        /// </summary>
        public IEnumerable<Counter> Counters { get; private set; }

        public ClearCounterActivity(IBalanceStatistics balanceStatistics, IRecordService recordService, IBalance balance)
        {
            _balanceStatistics = balanceStatistics;
            _recordService = recordService;
            _balance = balance;
        }

        public ClearCounterState State
        {
            get { return _state; }
            set
            {
                // Setting the same state again raises no change notification.
                if (value == _state)
                    return;
                _state = value;
                RaisePropertyChanged("State");
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Failure to switch the balance on is ignored, so activation always goes on to read
            // the counters.
            try
            {
                await _balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (Exception)
            {
            }

            await Update(cancellationToken);

            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Reads each counter in its own try block. A ConnectorException becomes a
        /// ConnectionRequiredException, which stops the remaining reads and leaves the previous
        /// counters in place. Any other exception only drops that one counter from the list.
        /// </summary>
        private async Task Update(CancellationToken cancellationToken)
        {
            // A new dictionary is built, so the old one stays intact until every read has run.
            var counters = new Dictionary<CounterType, Counter>();

            try
            {
                var keyPresses = await _balanceStatistics.GetTotalNumberOfKeyPressesAsync(cancellationToken);
                counters.Add(CounterType.KeyPresses, new Counter
                {
                    Name = LocalizationManager.Translate("Balance:TotalKeyPresses"),
                    Value = keyPresses
                });
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
            }

            try
            {
                var builtInWeightMovements = await _balanceStatistics.GetTotalNumberOfBuiltInWeightMovementsAsync(cancellationToken);
                counters.Add(CounterType.WeightMovements, new Counter
                {
                    Name = LocalizationManager.Translate("Balance:TotalWeightMovements"),
                    Value = builtInWeightMovements
                });
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
            }

            try
            {
                var operatingHours = await _balanceStatistics.GetOperatingHoursAsync(cancellationToken);
                counters.Add(CounterType.OperatingHours, new Counter
                {
                    Name = LocalizationManager.Translate("Balance:OperatingHours"),
                    Value = $"{operatingHours.Days} d : {operatingHours.Hours} h"
                });
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
            }

            try
            {
                var operatingHoursSinceService = await _balanceStatistics.GetOperatingHoursSinceLastServiceAsync(cancellationToken);
                counters.Add(CounterType.OperatingHoursSinceService, new Counter
                {
                    Name = LocalizationManager.Translate("Balance:OperatingHoursSinceService"),
                    Value = operatingHoursSinceService
                });
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
            }

            try
            {
                counters.Add(CounterType.LoadWeighed, new Counter
                {
                    Name = LocalizationManager.Translate("Balance:TotalLoadWeighed"),
                    Value = await _balanceStatistics.GetTotalLoadWeighedAsync(cancellationToken)
                });
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
            }

            try
            {
                counters.Add(CounterType.NumberOfWeighings, new Counter
                {
                    Name = LocalizationManager.Translate("Balance:TotalNumberOfWeighings"),
                    Value = await _balanceStatistics.GetTotalNumberOfWeighingsAsync(cancellationToken)
                });
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
            }

            try
            {
                var backlightOperatingHours = await _balanceStatistics.GetBacklightOperatingHoursAsync(cancellationToken);
                counters.Add(CounterType.BacklightOperatingHours, new Counter
                {
                    Name = LocalizationManager.Translate("Balance:BacklightOperatingHours"),
                    Value = $"{backlightOperatingHours.Days} d : {backlightOperatingHours.Hours} h"
                });
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
            }

            try
            {
                // The result of this call is not displayed. The row shows a fixed translated text,
                // so the call only decides whether the row appears.
                var applicationActivations = await _balanceStatistics.GetApplicationActivationsAsync(cancellationToken);
                counters.Add(CounterType.ApplicationActivation, new Counter
                {
                    Name = LocalizationManager.Translate("Balance:ApplicationActivationCounters"),
                    Value = LocalizationManager.Translate("Base:Divers")
                });
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
            }

            // Assigned only after all reads, so a ConnectionRequiredException thrown above leaves
            // _counters and Counters unchanged.
            _counters = counters;
            
            // Select keeps a reference to this dictionary instance. Repeated enumeration yields
            // the same Counter objects until the next Update replaces the field.
            Counters = _counters.Select(o => o.Value);
            RaisePropertyChanged("Counters");
        }

        /// <summary>
        /// Public entry point used by the view model's proceed command.
        /// </summary>
        public Task Download() => DownloadAsync();

        public void Finish()
        {
            RaiseCompleted();
        }

        /// <summary>
        /// Resets every counter that is present and marked Clear, one after another in a fixed
        /// order. It then records one yes or no line per counter and reloads the values. Any
        /// failure sets Error, closes the record and rethrows to the caller.
        /// </summary>
        private async Task DownloadAsync()
        {
            State = ClearCounterState.Downloading;
            try
            {
                // The record is named after this class's full type name. It is closed on both the
                // success path and the error path.
                _recordService.StartRecord(GetType().FullName);

                if (_counters.ContainsKey(CounterType.KeyPresses))
                {
                    if (_counters[CounterType.KeyPresses].Clear)
                    {
                        // Each reset is stored in CurrentTask and awaited before the next one
                        // starts, so at most one reset is in flight at a time.
                        CurrentTask = _balanceStatistics.ResetTotalNumberOfKeyPressesAsync(CancellationTokenSource.Token);
                        await CurrentTask;
                    }
                }
                if (_counters.ContainsKey(CounterType.WeightMovements))
                {
                    if (_counters[CounterType.WeightMovements].Clear)
                    {
                        CurrentTask = _balanceStatistics.ResetTotalNumberOfBuiltInWeightMovementsAsync(CancellationTokenSource.Token);
                        await CurrentTask;
                    }
                }
                if (_counters.ContainsKey(CounterType.OperatingHours))
                {
                    if (_counters[CounterType.OperatingHours].Clear)
                    {
                        CurrentTask = _balanceStatistics.ResetOperatingHoursAsync(CancellationTokenSource.Token);
                        await CurrentTask;
                    }
                }
                if (_counters.ContainsKey(CounterType.OperatingHoursSinceService))
                {
                    if (_counters[CounterType.OperatingHoursSinceService].Clear)
                    {
                        CurrentTask = _balanceStatistics.ResetOperatingHoursSinceLastServiceAsync(CancellationTokenSource.Token);
                        await CurrentTask;
                    }
                }
                if (_counters.ContainsKey(CounterType.LoadWeighed))
                {
                    if (_counters[CounterType.LoadWeighed].Clear)
                    {
                        CurrentTask = _balanceStatistics.ResetTotalLoadWeighedAsync(CancellationTokenSource.Token);
                        await CurrentTask;
                    }
                }
                if (_counters.ContainsKey(CounterType.NumberOfWeighings))
                {
                    if (_counters[CounterType.NumberOfWeighings].Clear)
                    {
                        CurrentTask = _balanceStatistics.ResetTotalNumberOfWeighingsAsync(CancellationTokenSource.Token);
                        await CurrentTask;
                    }
                }
                if (_counters.ContainsKey(CounterType.BacklightOperatingHours))
                {
                    if (_counters[CounterType.BacklightOperatingHours].Clear)
                    {
                        CurrentTask = _balanceStatistics.ResetBacklightOperatingHoursAsync(CancellationTokenSource.Token);
                        await CurrentTask;
                    }
                }
                if (_counters.ContainsKey(CounterType.ApplicationActivation))
                {
                    if (_counters[CounterType.ApplicationActivation].Clear)
                    {
                        CurrentTask = _balanceStatistics.ResetApplicationActivationsAsync(CancellationTokenSource.Token);
                        await CurrentTask;
                    }
                }

                // Built from the Clear flags before the reload below, because Update replaces the
                // Counter objects and with them the user's choices.
                var formattedResult = new FormattedResult();
                formattedResult.AppendTitle(new Title { Key = "Balance:ClearCounterTitle" });
                foreach (var counter in _counters)
                {
                    switch (counter.Key)
                    {
                        case CounterType.KeyPresses:
                            AddParameter(formattedResult, "Balance:TotalKeyPresses", counter.Value.Clear);
                            break;
                        case CounterType.WeightMovements:
                            AddParameter(formattedResult, "Balance:TotalWeightMovements", counter.Value.Clear);
                            break;
                        case CounterType.OperatingHours:
                            AddParameter(formattedResult, "Balance:OperatingHours", counter.Value.Clear);
                            break;
                        case CounterType.OperatingHoursSinceService:
                            AddParameter(formattedResult, "Balance:OperatingHoursSinceService", counter.Value.Clear);
                            break;
                        case CounterType.LoadWeighed:
                            AddParameter(formattedResult, "Balance:TotalLoadWeighed", counter.Value.Clear);
                            break;
                        case CounterType.NumberOfWeighings:
                            AddParameter(formattedResult, "Balance:TotalNumberOfWeighings", counter.Value.Clear);
                            break;
                        case CounterType.BacklightOperatingHours:
                            AddParameter(formattedResult, "Balance:BacklightOperatingHours", counter.Value.Clear);
                            break;
                        case CounterType.ApplicationActivation:
                            AddParameter(formattedResult, "Balance:ApplicationActivationCounters", counter.Value.Clear);
                            break;
                        default:
                            // Unreachable for the current enum members. It guards against a new
                            // CounterType added without a record key.
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // Rereading after the resets shows the values left on the balance. If this fails,
                // the catch closes the record without the formatted part.
                CurrentTask = Update(CancellationTokenSource.Token);
                await CurrentTask;
                _recordService.AppendPart(formattedResult);
                _recordService.FinishRecord();

                State = ClearCounterState.ReadyToFinish;
            }
            catch (Exception)
            {
                State = ClearCounterState.Error;
                _recordService.FinishRecord();
                throw;
            }

        }

        /// <summary>
        /// Writes the translation keys "Base:Yes" or "Base:No" as the value, not translated text,
        /// so the record is translated later through TranslatableParameter.
        /// </summary>
        private void AddParameter(FormattedResult formattedResult, string nameKey, bool value)
        {
            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = nameKey,
                Value = value ? "Base:Yes" : "Base:No"
            });
        }

        /// <summary>
        /// Private keys for the counter dictionary. Each member maps to one read call, one reset
        /// call and one record key.
        /// </summary>
        private enum CounterType
        {
            KeyPresses,
            WeightMovements,
            OperatingHours,
            OperatingHoursSinceService,
            LoadWeighed,
            NumberOfWeighings,
            BacklightOperatingHours,
            ApplicationActivation
        }
    }
}
