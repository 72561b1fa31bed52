/*
 * Reads min-weigh settings from a balance, lets the user edit them, writes them back and records
 * the result, all steered by the State property. Activation enters InInitState, switches the
 * balance on and checks its software version. It then loads the method name, tolerance, expansion
 * factor, smallest net weight and capacity, and moves to EnterMinWeighValues for editing. Proceed
 * goes on to LoadingData, where SaveMinWeighData writes the values, then to ReadyToFinish and
 * Finish, which writes a record. Setters validate input with TestDecimalValues and count as
 * unsaved only those edits made in EnterMinWeighValues. Connection problems publish
 * ConnectionRequiredEvent, and the view model sets the connection-retry states.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LoadMinWeigh
{
    public class LoadMinWeighActivity : BaseActivity
    {
        #region Private Members

        /// <summary>
        /// Current step of the workflow; the view model listens to its change notifications to
        /// refresh its instruction, label, editor visibility and command.
        /// </summary>
        private LoadMinWeighState _state;
        private readonly ICompactBalance _balance;
        /// <summary>
        /// Capacity read from the balance during the start sequence and used as the upper bound of
        /// SmallestNetWeight; until it is read it is 0, so every positive value is rejected.
        /// </summary>
        private decimal _maxCapacity;
        private string _methodName;
        private IRecordService _recordService;
        private readonly IEventNotifier _eventNotifier;
        private ICore _core;
        /// <summary>
        /// Step that Proceed returns to, and re-runs, after InTryToConnectState or
        /// ConnectionDialogCanceledState.
        /// </summary>
        private LoadMinWeighState _lastSavedState;
        /// <summary>
        /// Set by SetAsChanged and reported through HasUnsavedData.
        /// </summary>
        private bool _dataChanged;
        private decimal _weighingTolerance;
        private ExpansionFactor _selectedExpansionFactor;
        private decimal _smallestNetWeight;
        private DateTime _nextMinWeighTestDate;
        private Logger _logger = new Logger();
        /// <summary>
        /// Same 9 decimal places that the SmallestNetWeight setter allows.
        /// </summary>
        private readonly int maxDecimalPlaces = 9;

        /// <summary>
        /// Every ExpansionFactor value in declaration order, offered to the view as the list of
        /// choices.
        /// </summary>
        IList<ExpansionFactor> _expansionFactorList = Enum.GetValues(typeof(ExpansionFactor))
                                                                  .Cast<ExpansionFactor>()
                                                                  .ToList();
        #endregion

        #region Constructors

        /// <summary>
        /// All dependencies are required; a null argument throws ArgumentNullException before any
        /// field is assigned.
        /// </summary>
        public LoadMinWeighActivity(ICompactBalance balance, IRecordService recordService, IEventNotifier eventNotifier, ICore core)
        {
            if (balance == null)
            {
                throw new ArgumentNullException("balance");
            }
            if (recordService == null)
            {
                throw new ArgumentNullException("recordService");
            }
            if (eventNotifier == null)
            {
                throw new ArgumentNullException("eventNotifier");
            }
            if (eventNotifier == null)
            {
                throw new ArgumentNullException("eventNotifier");
            }
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            _recordService = recordService;
            _eventNotifier = eventNotifier;
            _balance = balance;
            _core = core;
        }

        #region Methods

        public override string Name
        {
            get
            {
                return Calralio.Balance.Properties.Text.LoadMinWeighData;
            }
        }

        public string MethodName
        {
            get
            {
                return _methodName;
            }
            set
            {
                // Accepts 1 to 20 characters; assigning the current value again produces neither a
                // notification nor an unsaved flag.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Calralio.Balance.Properties.Text.ArgumentExceptionNotEmptyOrSpace);
                }
                if (value.Length > 20)
                {
                    throw new ArgumentException(string.Format(Calralio.Balance.Properties.Text.ArgumentExceptionMaxCharacters, 20));
                }
                if (value != _methodName)
                {
                    SetAsChanged();
                    _methodName = value;
                    RaisePropertyChanged("MethodName");
                }
            }
        }

        public decimal WeighingTolerance
        {
            get
            {
                return _weighingTolerance;
            }
            set
            {
                // Allows 0.01 to 100 with at most two decimal places: 0.5 passes, while 0.125 and
                // 0 throw ArgumentException.
                TestDecimalValues(value, 0.01M, 100.0M, 2);

                if (value != _weighingTolerance)
                {
                    SetAsChanged();
                    _weighingTolerance = value;
                    RaisePropertyChanged("WeighingTolerance");
                }
            }
        }

        public ExpansionFactor SelectedExpansionFactor
        {
            get
            {
                return _selectedExpansionFactor;
            }
            set
            {
                if (value != _selectedExpansionFactor)
                {
                    SetAsChanged();
                    _selectedExpansionFactor = value;
                    RaisePropertyChanged("SelectedExpansionFactor");
                }
            }
        }

        public IList<ExpansionFactor> ExpansionFactorList
        {
            get { return _expansionFactorList; }
            protected set
            {
                if (!object.Equals(value, this._expansionFactorList))
                {
                    this._expansionFactorList = value;
                    RaisePropertyChanged("ExpansionFactorList");
                }
            }
        }

        public decimal SmallestNetWeight
        {
            get
            {
                return _smallestNetWeight;
            }
            set
            {
                // Accepts 0.000000001 up to the balance capacity, with at most 9 decimal places.
                TestDecimalValues(value, 0.000000001M, _maxCapacity, 9);

                if (value != _smallestNetWeight)
                {
                    SetAsChanged();
                    _smallestNetWeight = value;
                    RaisePropertyChanged("SmallestNetWeight");
                }
            }
        }

        public LoadMinWeighState State
        {
            get { return _state; }
            // Raises the notification even for an unchanged value, so listeners re-run their state
            // handling on every assignment.
            set
            {
                _state = value;
                RaisePropertyChanged("State");
            }
        }

        public DateTime NextMinWeighTestDate
        {
            get
            {
                return _nextMinWeighTestDate;
            }
            set
            {
                // Only today or later is accepted, and the year is bounded from above as well.
                if (value < DateTime.Today)
                {
                    throw new ArgumentException(Calralio.Balance.Properties.Text.DateInThePastNotAllowed);
                }
                if (value > new DateTime(2099, 12, 31))
                {
                    throw new ArgumentException(Calralio.Balance.Properties.Text.DateCannotExceed2099);
                }
                if (value != _nextMinWeighTestDate)
                {
                    SetAsChanged();
                    _nextMinWeighTestDate = value;
                    RaisePropertyChanged("NextMinWeighTestDate");
                }
            }
        }

        #endregion

        #region IActivity implementation

        /// <summary>
        /// Requires a connected core; otherwise ConnectionRequiredException is thrown before the
        /// base initialization runs.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // InInitState is set first so that the values the start sequence writes through the
            // setters are not flagged as unsaved by SetAsChanged.
            State = LoadMinWeighState.InInitState;
            // The default due date lies a year ahead, so it always passes the setter's
            // not-in-the-past check.
            NextMinWeighTestDate = GenerateNextMinWeighTestDate();
            await DoStartSequence(cancellationToken);

            await base.OnActivateAsync(cancellationToken);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Moves to editing only if the start sequence left the state unchanged; a state such
            // as HandleWrongSoftwareVersion is kept.
            if (State == LoadMinWeighState.InInitState)
                State = LoadMinWeighState.EnterMinWeighValues;

            await base.OnActivatedAsync(cancellationToken);
        }

        private async Task DoStartSequence(CancellationToken cancellationToken)
        {
            try
            {
                // A connector failure here only publishes ConnectionRequiredEvent, and any other
                // exception is swallowed; in both cases the sequence goes on to the version query.
                await _balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());

            }
            catch (Exception)
            {
            }

            try
            {
                var softwareVersions = await _balance.GetSoftwareVersionListAsync(cancellationToken);
                // The MT_Classic_Touch entry is preferred, with MP_Plus_LPC1857 as fallback;
                // SingleOrDefault throws if a name occurs twice, and that exception is logged by
                // the outer catch.
                var mtSoftwareVersion = softwareVersions.SingleOrDefault(item => item.Item1 == "MT_Classic_Touch")?.Item2 ?? softwareVersions.SingleOrDefault(item => item.Item1 == "MP_Plus_LPC1857")?.Item2;

                // With neither entry present, nothing is loaded and the state stays as it was.
                if (!string.IsNullOrEmpty(mtSoftwareVersion))
                {
                    double sotwareVersion;
                    // Parsed as a plain invariant decimal: "3.10" gives 3.1, which is below 3.2
                    // and refused; "3.2.1" does not parse and is refused too.
                    if (double.TryParse(mtSoftwareVersion, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out sotwareVersion))
                    {
                        if (sotwareVersion < 3.2)
                        {
                            State = LoadMinWeighState.HandleWrongSoftwareVersion;
                        }
                        else
                        {
                            var minWeights = await _balance.GetMinWeighNameAndTestParametersListAsync(cancellationToken);
                            var minWeightsLimits = await _balance.GetMinWeighSettingsListAsync(cancellationToken);
                            // Capacity must be read before GenerateSmallestNetWeight, because the
                            // SmallestNetWeight setter uses it as its upper bound.
                            _maxCapacity = await _balance.GetBalanceMaxCapacityAsync(cancellationToken);

                            try
                            {
                                GenerateToleranceAndExpansionFactorAndMethodName(minWeights);

                                GenerateSmallestNetWeight(minWeightsLimits);
                            }
                            catch (ConnectorException)
                            {
                                throw;
                            }
                            catch (Exception e)
                            {
                                // Validation or parsing errors raised while applying the loaded
                                // values are written to the console, and values not yet applied
                                // keep their previous contents.
                                Console.WriteLine(e);
                            }
                        }
                    }
                    else
                    {
                        State = LoadMinWeighState.HandleWrongSoftwareVersion;
                    }
                }
            }
            catch(ConnectorException e)
            {
               _logger.Error(e);
                // Connection loss while reading reaches the activation caller as
                // ConnectionRequiredException; other errors are only logged.
                throw new ConnectionRequiredException();
            }
            catch (Exception e)
            {
               _logger.Error(e);
            }
        }


        /// <summary>
        /// Advances one step from the current State; Finished, InInitState and LoadingData fall to
        /// the default case and throw ArgumentOutOfRangeException.
        /// </summary>
        public async Task Proceed()
        {
            switch (State)
            {
                case LoadMinWeighState.EnterMinWeighValues:
                    // LoadingData is set before the write, so the view hides the editor and, while
                    // connected, disables Proceed until the save ends.
                    State = LoadMinWeighState.LoadingData;
                    await SaveMinWeighData();

                    break;
                case LoadMinWeighState.HandleWrongSoftwareVersion:
                case LoadMinWeighState.ReadyToFinish:

                    Finish();
                    break;
                case LoadMinWeighState.HandleNoConnection:
                    State = LoadMinWeighState.InTryToConnectState;
                    break;
                case LoadMinWeighState.InTryToConnectState:
                case LoadMinWeighState.ConnectionDialogCanceledState:
                    // Restores the interrupted step and re-runs it: the start sequence for
                    // InInitState, the save for LoadingData; any other restored state waits for
                    // the next Proceed.
                    State = _lastSavedState;
                    switch (State)
                    {
                        case LoadMinWeighState.InInitState:
                            await DoStartSequence(CancellationTokenSource.Token);
                            break;
                        case LoadMinWeighState.LoadingData:
                            await SaveMinWeighData();
                            break;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void SetActivityState(LoadMinWeighState loadMinWeighState)
        {
            this.State = loadMinWeighState;
        }

        /// <summary>
        /// Loaded values and the transitions made while saving pass through other states, so only
        /// user edits in EnterMinWeighValues set the flag.
        /// </summary>
        private void SetAsChanged()
        {
            if (State == LoadMinWeighState.EnterMinWeighValues)
            {
                _dataChanged = true;
            }
        }

        public override bool HasUnsavedData
        {
            get
            {
                return _dataChanged;
            }

        }

        /// <summary>
        /// The state and result are set first, the record is written next, and completion is raised
        /// last.
        /// </summary>
        private void Finish()
        {
            State = LoadMinWeighState.Finished;
            Result = ExecutorResult.Done;
            CreateRecord();
            RaiseCompleted();
        }

        /// <summary>
        /// Writes one record keyed by this type's full name, holding a title and five parameters;
        /// the tolerance gets two decimals and the smallest net weight seven, both in the current
        /// culture.
        /// </summary>
        private void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);
            var result = new FormattedResult();
            
            result.AppendTitle(new Title() { Key = "Balance:LoadMinWeighData" });
            result.AppendParameter(new Parameter() { Key = "Balance:MethodName", Value = MethodName});
            result.AppendParameter(new Parameter() { Key = "Balance:WeighingTolerance", Value = WeighingTolerance.ToString("0.00", CultureInfo.CurrentCulture) + Calralio.Balance.Properties.Text.Percent });
            result.AppendParameter(new TranslatableParameter() { Key = "Balance:ExpansionFactor", Value = EnumToTranslatableKey.GetKey(SelectedExpansionFactor) });
            result.AppendParameter(new Parameter() { Key = "Balance:SmallestNetWeight", Value = SmallestNetWeight.ToString("0.0000000", CultureInfo.CurrentCulture) + Calralio.Balance.Properties.Text.G });
            result.AppendParameter(new Parameter() { Key = "Balance:NextMinWeighDate", Value = NextMinWeighTestDate.ToShortDateString() });

           
            _recordService.AppendPart(result);
            _recordService.FinishRecord();
        }

        /// <summary>
        /// Ends in ReadyToFinish after all writes succeed; on failure it publishes
        /// ConnectionRequiredEvent and returns to EnterMinWeighValues.
        /// </summary>
        private async Task SaveMinWeighData()
        {
            try
            {
                await _balance.SwitchBalanceOnAsync(CancellationTokenSource.Token);
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                State = LoadMinWeighState.EnterMinWeighValues;
                return;
            }
            catch (Exception)
            {
            }

            var minEntry = MethodName;
            // Builds the translated factor label, a comma, the invariant tolerance and a percent
            // sign, such as "<label>, 0.5%"; GenerateToleranceAndExpansionFactorAndMethodName
            // reads the tolerance back from the part after the comma.
            var minParams = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(SelectedExpansionFactor)) + ", " + WeighingTolerance.ToString(CultureInfo.InvariantCulture) + "%";

          
            try
            {
                // Parameters, smallest net weight and due date are written in this order, and an
                // exception from any of them stops the save at that point.
                await _balance.SaveMinWeighParametersAsync(minEntry, minParams, CancellationTokenSource.Token);
                await _balance.SaveMinWeighSettingsAsync(SmallestNetWeight, CancellationTokenSource.Token);
                await _balance.SaveDueDateAsync(NextMinWeighTestDate, CancellationTokenSource.Token);
            }
            catch (Exception)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                State = LoadMinWeighState.EnterMinWeighValues;
                return;
            }
            State = LoadMinWeighState.ReadyToFinish;
        }

        /// <summary>
        /// Uses only the first entry: Item1 becomes MethodName and Item2 is the parameter text
        /// holding the factor and tolerance.
        /// </summary>
        private void GenerateToleranceAndExpansionFactorAndMethodName(Tuple<string, string>[] minWeights)
        {
            if (minWeights == null || minWeights.Length < 1)
            {
                // The field is set directly because the setter rejects 0 as below 0.01.
                _weighingTolerance = 0.0M;
                SelectedExpansionFactor = ExpansionFactor.TwoS;
                return;
            }

            MethodName = minWeights[0].Item1;

            // The first two characters choose the factor: "1s", "2s" and "3s" give OneS, TwoS and
            // ThreeS; any other prefix, or text shorter than two characters, gives TwoS.
            if (minWeights[0].Item2.Length >= 2)
            {
                switch (minWeights[0].Item2.Substring(0, 2))
                {
                    case "1s":
                    case "1sd":
                        SelectedExpansionFactor = ExpansionFactor.OneS;
                        break;
                    case "2s":
                    case "2sd":
                        SelectedExpansionFactor = ExpansionFactor.TwoS;
                        break;
                    case "3s":
                    case "3sd":
                        SelectedExpansionFactor = ExpansionFactor.ThreeS;
                        break;
                    default:
                        SelectedExpansionFactor = ExpansionFactor.TwoS;
                        break;
                }
            }
            else
            {
                SelectedExpansionFactor = ExpansionFactor.TwoS;
            }

            // Takes the text after the first comma with '%' removed, so "2s, 0.5%" yields "0.5";
            // text without a comma throws IndexOutOfRangeException, which DoStartSequence catches.
            var toleranceString = minWeights[0].Item2.Split(',')[1].Replace('%', ' ').Trim();

            decimal tolerance;
            // Text that does not parse becomes 0, which the setter rejects as below 0.01.
            WeighingTolerance = decimal.TryParse(toleranceString, NumberStyles.Any, CultureInfo.InvariantCulture, out tolerance) ? tolerance : 0.0M;
        }

        private void GenerateSmallestNetWeight(Tuple<string, string>[] minWeightsLimits)
        {
            string smallestWeight = "";
            try
            {
                // Takes the text after the first comma of the first settings entry; a missing
                // entry or comma is logged.
                smallestWeight = minWeightsLimits[0].Item2.Split(',')[1].Trim();
            }
            catch (Exception e)
            {
                _logger.Error(e);
                SmallestNetWeight = 0.0M;
            }

            this.SmallestNetWeight = RoundDecimalValue(smallestWeight, maxDecimalPlaces);
        }

        /// <summary>
        /// Unparsable text yields 0. The value is rounded away from zero, then trailing '0'
        /// characters are trimmed from its invariant text and it is parsed again to lower the
        /// scale: "0.0123456789" becomes 0.012345679 and "0.0200" becomes 0.02.
        /// </summary>
        private static decimal RoundDecimalValue(string input, int decimalPlaces)
        {
            decimal value;
            decimal.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
            
            var output = Math.Round(value, decimalPlaces, MidpointRounding.AwayFromZero);

            decimal rValue;
            
            decimal.TryParse(output.ToString(CultureInfo.InvariantCulture).TrimEnd('0'), NumberStyles.Any, CultureInfo.InvariantCulture, out rValue);

            return rValue;
        }

        private DateTime GenerateNextMinWeighTestDate()
        {
            // Takes the last day of the month one year ahead, so any day in April gives the 30th
            // of April in the following year.
            var testDate = DateTime.Today.AddYears(1);
            int days = DateTime.DaysInMonth(testDate.Year, testDate.Month);
            return new DateTime(testDate.Year, testDate.Month, days);
        }

        private void TestDecimalValues(decimal value, decimal minValue, decimal maxValue, int decimals)
        {
            // Byte 2 of the flags word from decimal.GetBits holds the scale on little-endian
            // platforms: 1.25M has scale 2 and 1.250M scale 3, so 1.250M fails a two-place limit
            // although the values are equal.
            if (BitConverter.GetBytes(decimal.GetBits(value)[3])[2] > decimals)
            {
                throw new ArgumentException(string.Format(Calralio.Balance.Properties.Text.MaxDecimalPlacesAllowed, decimals));
            }

            // The scale is checked before the range, and each failure throws ArgumentException
            // with a localized message.
            if (value < minValue)
            {
                throw new ArgumentException(string.Format(Calralio.Balance.Properties.Text.InputValueMustBeGreater, minValue));
            }

            if (value > maxValue)
            {
                throw new ArgumentException(string.Format(Calralio.Balance.Properties.Text.InputValueMustBeSmallerOrEqual, maxValue));
            }
        }

        #endregion


        #endregion
    }


}
