/*
 * Runs a minimum-weight test on a balance with a motorized dosing head. The user first enters the
 * settings, and each call to Proceed then moves a state machine forward: it checks the head type
 * by RFID, positions the dosing lift, opens a carrier positioning screen and weighs a set number
 * of times, with the test weight lowered by a pin and without it. After each cycle, CreateResult
 * turns the weight differences into the mean, min, max, standard deviation and a minimum weight,
 * which the entered smallest net weight must reach for the test to pass. The State property is
 * shared by the workflow, the motor and RFID event handlers and the stabilization timer: the
 * handlers save and restore it around device activity, and the timer ends timed waits by changing
 * it. OnActivatedAsync reads the specification that OnInitializeAsync loads, and finishing or
 * repeating a run writes a record of the settings and results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// The settings and results are properties that raise change notifications through
    /// RaisePropertyChanged. The workflow methods read these same properties, so a value set from a
    /// view is the value the run uses.
    /// </summary>
    public class MinWeighTestActivity : BaseActivity
    {
        #region Fields

        /// <summary>
        /// Holds one entry per weighing cycle and is exposed unchanged through the read-only
        /// MinWeighMeasurements wrapper. It is cleared when a run starts, on repeat and on reset.
        /// </summary>
        private readonly ObservableCollection<IMinWeighMeasurement> _minWeighMeasurements = new ObservableCollection<IMinWeighMeasurement>();
        /// <summary>
        /// Proceed reads this workflow state to choose its next step. The motor and RFID handlers,
        /// the stabilization timer and the balance mode callback all overwrite it.
        /// </summary>
        private MinWeighTestState _state;
        private readonly ITestSpecificationProvider _testSpecificationProvider;
        private readonly ICore _core;
        private readonly IWeightProvider _weightProvider;
        private readonly IModularBalance _modularBalance;
        /// <summary>
        /// Loaded in OnInitializeAsync. It supplies the intervals D1 and D2 for the 0.41 d floor
        /// and the unit that OnActivatedAsync copies into DsmUnit.
        /// </summary>
        private ITestSpecification _testSpecification;
        private readonly IBalanceModeManager _balanceModeManager;
        /// <summary>
        /// Supplies the points and capacities for TotalRangeDefinition and the unit in which each
        /// measurement's reading strings are written.
        /// </summary>
        private IRepeatabilitySpecification _repeatabilitySpecification;
        /// <summary>
        /// Starts as grams and is replaced by the specification unit when the activity is
        /// activated. The result strings and the unit wait use it.
        /// </summary>
        private Unit _dsmUnit = Unit.g;
        private readonly IRecordService _recordService;
        /// <summary>
        /// TestMinWeighTestHead compares the head type read from the RFID tag against this value
        /// with an exact string match.
        /// </summary>
        private const string XmAllowedHeadType = "QA000-W";
        private RfIdCtrl _rfIdCtrl;
        private readonly ISicsClient _sicsClient;
        /// <summary>
        /// Shared by the motor and RFID handlers. A Running event from either controller overwrites
        /// it, and a Ready event from either restores the state saved last.
        /// </summary>
        private MinWeighTestState _storedTestState;
        private TypeOfAutoStart _selectedTypeOfAutoStart;
        private NumberOfTareWeights _selectedNumberOfTareWeights;
        /// <summary>
        /// Stays null until the user sets it or after ResetVars. DoMinWeighTest reads its rounded
        /// value at the end of a run.
        /// </summary>
        private Weight _smallestNetWeight;
        private readonly StabilizationTimer _stabilizationTimer;
        /// <summary>
        /// Read once in OnActivatedAsync and left false if that query fails. It decides whether the
        /// draft shield doors are opened at activation and closed before weighing.
        /// </summary>
        private bool _hasAutoSampler;

        /// <summary>
        /// Each option list holds every value of its enum in declaration order, for the settings
        /// choices.
        /// </summary>
        private IList<TypeOfMwWeight> _typeOfMwWeight = Enum.GetValues(typeof(TypeOfMwWeight)).Cast<TypeOfMwWeight>().ToList();
        private IList<TypeOfAutoStart> _typeOfAutoStart = Enum.GetValues(typeof(TypeOfAutoStart)).Cast<TypeOfAutoStart>().ToList();
        private IList<Numbers> _numberOfMeasurementsItems = Enum.GetValues(typeof(Numbers)).Cast<Numbers>().ToList();
        private IList<NumberOfTareWeights> _tareWeightsItems = Enum.GetValues(typeof(NumberOfTareWeights)).Cast<NumberOfTareWeights>().ToList();
        private IList<KFactor> _kFactorItems = Enum.GetValues(typeof(KFactor)).Cast<KFactor>().ToList();

        /// <summary>
        /// These defaults match the values that ResetVars sets again.
        /// </summary>
        private TypeOfMwWeight _selectedTypeOfMwWeight = TypeOfMwWeight.ThousandMg;
        private Numbers _selectedNumberOfMeasurements = Numbers.Ten;
        private KFactor _selectedKFactor = KFactor.Two;
        /// <summary>
        /// The base tare of 12.5 g matches zero extra tare weights in the
        /// SelectedNumberOfTareWeights formula.
        /// </summary>
        private Weight _overallTareWeight = new Weight(12.5m, Unit.g);
        private decimal _processTolerance = 1.00m;
        protected readonly PendingIssueProvider PendingIssueProvider = new PendingIssueProvider();
        private string _deviceMessage;
        private MotorDevicesCtrl _motorDevicesCtrl;
        /// <summary>
        /// Set by SetAsChanged and reported through HasUnsavedData. SetAsUnchanged and
        /// ResetActivity clear it.
        /// </summary>
        private bool _dataChanged;
        /// <summary>
        /// Holds the 0.41 d floor for the standard deviation. It stays zero until OnInitializeAsync
        /// sets it, and then no floor applies in CreateResult.
        /// </summary>
        private decimal ZeroPointFortyOneD;
        /// <summary>
        /// Seconds to count down before a timed reading. The StabilizationTime setter keeps it
        /// within 1 to 60.
        /// </summary>
        private int _stabilizationTime = 20;
        /// <summary>
        /// Captured in OnActivateAsync and appended as the first part of the record, so a record
        /// always reports the status from the last activation.
        /// </summary>
        private NamedRecordPart _balanceStartStatus;
        private readonly IDraftShieldDoors _draftShieldDoors;
        #endregion

        #region Properties --------------------------------------------------------------------------------------------
        /// <summary>
        /// Wraps the private collection, so measurements added during a run appear here without
        /// another notification.
        /// </summary>
        public ReadOnlyObservableCollection<IMinWeighMeasurement> MinWeighMeasurements { get; }

        /// <summary>
        /// Changes to this counter are signalled as State changes by
        /// StabilizationTimer_PropertyChanged, not under this property's own name.
        /// </summary>
        public int StabilizationTimeCounter => _stabilizationTimer.Counter;

        /// <summary>
        /// Cleared when a device reports Running or Ready, and filled with the controller's message
        /// when it reports Error.
        /// </summary>
        public string DeviceMessage
        {
            get => _deviceMessage;
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(() => DeviceMessage);
            }
        }

        /// <summary>
        /// Each option list can be replaced from outside, and replacing a list raises a
        /// notification for it.
        /// </summary>
        public IList<TypeOfMwWeight> TypeOfMwWeightList
        {
            get => _typeOfMwWeight;
            set
            {
                _typeOfMwWeight = value;
                RaisePropertyChanged(() => TypeOfMwWeightList);
            }
        }

        public IList<TypeOfAutoStart> TypeOfAutoStartList
        {
            get => _typeOfAutoStart;
            set
            {
                _typeOfAutoStart = value;
                RaisePropertyChanged(() => TypeOfAutoStartList);
            }
        }

        public IList<Numbers> NumberOfMeasurementsItems
        {
            get => _numberOfMeasurementsItems;
            set
            {
                _numberOfMeasurementsItems = value;
                RaisePropertyChanged(() => NumberOfMeasurementsItems);
            }
        }

        public IList<NumberOfTareWeights> TareWeightsItems
        {
            get => _tareWeightsItems;
            set
            {
                _tareWeightsItems = value;
                RaisePropertyChanged(() => TareWeightsItems);
            }
        }

        public IList<KFactor> KFactorItems
        {
            get => _kFactorItems;
            set
            {
                _kFactorItems = value;
                RaisePropertyChanged(() => KFactorItems);
            }
        }

        /// <summary>
        /// Each selection setter calls SetAsChanged, so it marks the data unsaved only while the
        /// activity is in EnterMinWeighData.
        /// </summary>
        public TypeOfAutoStart SelectedTypeOfAutoStart
        {
            get => _selectedTypeOfAutoStart;
            set
            {
                _selectedTypeOfAutoStart = value;
                RaisePropertyChanged(() => SelectedTypeOfAutoStart);
                SetAsChanged();
            }
        }

        public TypeOfMwWeight SelectedTypeOfMwWeight
        {
            get => _selectedTypeOfMwWeight;
            set
            {
                _selectedTypeOfMwWeight = value;
                RaisePropertyChanged(() => SelectedTypeOfMwWeight);
                SetAsChanged();
            }
        }

        public Numbers SelectedNumberOfMeasurements
        {
            get => _selectedNumberOfMeasurements;
            set
            {
                _selectedNumberOfMeasurements = value;
                RaisePropertyChanged(() => SelectedNumberOfMeasurements);
                SetAsChanged();
            }
        }

        /// <summary>
        /// The tare is assigned before the selection is stored. If the OverallTareWeight setter
        /// throws because of capacity, the selection keeps its old value.
        /// </summary>
        public NumberOfTareWeights SelectedNumberOfTareWeights
        {
            get => _selectedNumberOfTareWeights;
            set
            {
                if(State == MinWeighTestState.EnterMinWeighData)
                { 
                    // Each extra tare weight adds 10 g to the 12.5 g base. Example: two weights
                    // give 12.5 + 2 × 10 = 32.5 g. The tare is only recomputed while data is being
                    // entered.
                    OverallTareWeight = new Weight(12.5m + ((int) value * 10.0m), Unit.g); 
                    RaisePropertyChanged(() => OverallTareWeight);
                }
                _selectedNumberOfTareWeights = value;
                RaisePropertyChanged(() => SelectedNumberOfTareWeights);
                SetAsChanged();
            }
        }

        public KFactor SelectedKFactor
        {
            get => _selectedKFactor;
            set
            {
                _selectedKFactor = value;
                RaisePropertyChanged(() => SelectedKFactor);
                SetAsChanged();
            }
        }

        /// <summary>
        /// The checks run in a fixed order: null, more than 9 decimals, zero or negative, then
        /// capacity. A null value gets the same zero-or-negative message. TotalRangeDefinition must
        /// already be built by OnInitializeAsync.
        /// </summary>
        public Weight SmallestNetWeight
        {
            get => _smallestNetWeight;
            set
            {
                if (value == null)
                {
                    throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                }
                if (value.Decimals > 9)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, DsmUnit)));
                }
                // Zero is rejected here, unlike the tare, where zero is allowed.
                if (value <= Weight.Zero)
                {
                    throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                }
                // Example: a tare of 32.5 g plus a test weight of 0.02 g gives 32.52 g, which must
                // not exceed the upper limit.
                var capacity = TotalRangeDefinition.UpperLimit;
                // The tare and the test weight together must fit within the upper limit of the
                // balance range.
                if (value + OverallTareWeight > capacity)
                {
                    throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionTareWeightPlusTestWeightCannotExceedCapacity, capacity.ToString(DsmUnit, true) + " " + DsmUnit.LocaleInvariantAbbreviation()));
                }

                _smallestNetWeight = value;
                RaisePropertyChanged(() => SmallestNetWeight);
                // The string form is rebuilt in DsmUnit each time, and CreateRecord reports that
                // string.
                SmallestNetWeightString = CreateWeightString(SmallestNetWeight, DsmUnit);
                SetAsChanged();
            }
        }

        /// <summary>
        /// A null value is ignored without an error. A tare of zero is accepted, a negative one is
        /// rejected, and the tare alone must not exceed the range's upper limit.
        /// </summary>
        public Weight OverallTareWeight
        {
            get => _overallTareWeight;
            set
            {
                if (value == null)
                    return;
                if (value.Decimals > 9)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, Unit.g)));
                }
                if (value < Weight.Zero)
                {
                    throw new ArgumentException(string.Format(DaVinciText.InputValueMustBeGreaterOrEqual, 0));
                }
                var capacity = TotalRangeDefinition.UpperLimit;
                if (value > capacity)
                {
                    throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionTareWeightPlusTestWeightCannotExceedCapacity, capacity.ToString(Unit.g, true) + " " + Unit.g.LocaleInvariantAbbreviation()));
                }
                _overallTareWeight = value;
                RaisePropertyChanged(() => OverallTareWeight);
                SetAsChanged();
            }
        }

        /// <summary>
        /// TestDecimalValue validates only in EnterMinWeighData, so a tolerance set
        /// programmatically in any other state is stored unchecked.
        /// </summary>
        public decimal ProcessTolerance
        {
            get => _processTolerance;
            set
            {
                // The tolerance is a percentage from 0.01 to 100 with at most two decimals.
                TestDecimalValue(value, 0.01m, 100.00m, 2, false);
                _processTolerance = value;
                RaisePropertyChanged(() => ProcessTolerance);
                SetAsChanged();
            }
        }

        /// <summary>
        /// Each result setter also rebuilds its display string in DsmUnit. A null weight would fail
        /// in CreateWeightString, so ResetStatistics starts these at zero weights.
        /// </summary>
        public Weight Average
        {
            get => _average;
            set
            {
                _average = value;
                RaisePropertyChanged(() => Average);
                AverageString = CreateWeightString(Average, DsmUnit);
            }
        }

        public string AverageString
        {
            get => _averageString;
            set
            {
                _averageString = value;
                RaisePropertyChanged(() => AverageString);
            }
        }

        public string StandardDeviationString
        {
            get => _standardDeviationString;
            set
            {
                _standardDeviationString = value;
                RaisePropertyChanged(() => StandardDeviationString);
            }
        }

        public Weight StandardDeviation
        {
            get => _standardDeviation;
            set
            {
                _standardDeviation = value;
                RaisePropertyChanged(() => StandardDeviation);
                StandardDeviationString = CreateWeightString(StandardDeviation, DsmUnit);
            }
        }

        public string MinValueString
        {
            get => _minValueString;
            set
            {
                _minValueString = value;
                RaisePropertyChanged(() => MinValueString);
            }
        }

        public Weight MinValue
        {
            get => _minValue;
            set
            {
                _minValue = value;
                RaisePropertyChanged(() => MinValue);
                MinValueString = CreateWeightString(MinValue, DsmUnit);
            }
        }

        public string MaxValueString
        {
            get => _maxValueString;
            set
            {
                _maxValueString = value;
                RaisePropertyChanged(() => MaxValueString);
            }
        }

        public Weight MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                RaisePropertyChanged(() => MaxValue);
                MaxValueString = CreateWeightString(MaxValue, DsmUnit);
            }
        }

        /// <summary>
        /// Only the string form raises a change notification here. CreateResult sets this only when
        /// there are at least two differences.
        /// </summary>
        public Weight MinimumWeight
        {
            get => minimumWeight;
            set
            {
                minimumWeight = value;
                MinimumWeightString = CreateWeightString(MinimumWeight, DsmUnit);
            }
        }

        /// <summary>
        /// Notifications are raised only when the value actually changes. DoTimerWeight raises one
        /// explicitly after setting a state that may not have changed.
        /// </summary>
        public MinWeighTestState State
        {
            get => _state;
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(() => State);
                }
            }
        }

        public string MinimumWeightString
        {
            get => minimumWeightString;
            set
            {
                minimumWeightString = value;
                RaisePropertyChanged(() => MinimumWeightString);
            }
        }

        public string SmallestNetWeightString
        {
            get => smallestNetWeightString;
            set
            {
                smallestNetWeightString = value;
                RaisePropertyChanged(() => SmallestNetWeightString);
            }
        }

        /// <summary>
        /// Set once at the end of DoMinWeighTest from the same comparison that picks ReadyToFinish
        /// or ReadyToFinishWithError.
        /// </summary>
        public bool IsTestPassed
        {
            get => isTestPassed;
            set
            {
                isTestPassed = value;
                RaisePropertyChanged(() => IsTestPassed);
            }
        }

        /// <summary>
        /// Only changes made during data entry count as unsaved, so the resets and the values
        /// computed during a run do not mark the activity dirty.
        /// </summary>
        private void SetAsChanged()
        {
            // Resets, the restored defaults and the values computed in a run happen outside this
            // state, so they never set the flag.
            if (State == MinWeighTestState.EnterMinWeighData)
                _dataChanged = true;
        }

        /// <summary>
        /// Clears the unsaved flag without changing any values.
        /// </summary>
        public void SetAsUnchanged() => _dataChanged = false;

        private Weight _average;
        private string _averageString;
        private string _standardDeviationString;
        private Weight _standardDeviation;
        private string _minValueString;
        private Weight _minValue;
        private string _maxValueString;
        private Weight _maxValue;
        private Weight minimumWeight;
        private string minimumWeightString;
        private string smallestNetWeightString;
        private bool isTestPassed;

        /// <summary>
        /// Built in OnInitializeAsync. The capacity checks in SmallestNetWeight and
        /// OverallTareWeight read its UpperLimit and fail if it is still null.
        /// </summary>
        public ITotalRangeDefinition TotalRangeDefinition
        {
            get => _totalRangeDefinition;
            set => _totalRangeDefinition = value;
        }

        public Unit DsmUnit
        {
            get => _dsmUnit;
            set
            {
                _dsmUnit = value;
                RaisePropertyChanged(() => DsmUnit);
            }
        }

        /// <summary>
        /// Unlike ProcessTolerance, the 1 to 60 range is checked in every state. The value is
        /// stored and marked changed before the notification is raised.
        /// </summary>
        public int StabilizationTime
        {
            get { return _stabilizationTime; }
            set
            {
                if (value < 1 || value > 60)
                {
                    throw new ArgumentException(Text.ValueMusBeWithin1to60sec);
                }
                _stabilizationTime = value; SetAsChanged();
                RaisePropertyChanged(() => StabilizationTime);
            }
        }
        
        /// <summary>
        /// Reports only the flag kept by SetAsChanged, SetAsUnchanged and ResetActivity.
        /// </summary>
        public override bool HasUnsavedData => _dataChanged;

        private ITotalRangeDefinition _totalRangeDefinition;
        #endregion

        #region Activity ----------------------------------------------------------------------------------------------

        /// <summary>
        /// Needs a connected core. Loads the specifications, builds the balance range and the 0.41
        /// d floor, and then enters the idle state.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Initialization stops at once without a connected core, before any specification is
            // read.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            try
            {
                // The repeatability specification is read first. An unsupported unit in it is
                // raised again as an InvalidOperationException with a localized message.
                _repeatabilitySpecification = await _testSpecificationProvider.GetRepeatabilitySpecification(cancellationToken);
            }
            catch (UnsupportedUnitException e)
            {
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, e);
            }

            // The timer handler is attached here once and is not detached anywhere in this class.
            _stabilizationTimer.PropertyChanged += StabilizationTimer_PropertyChanged;
            _testSpecification = await _testSpecificationProvider.GetSpecification(cancellationToken);

            // The range built from the repeatability specification's points and capacities is what
            // all capacity checks compare against.
            TotalRangeDefinition =
                new TotalRangeDefinition(_repeatabilitySpecification.Points, _repeatabilitySpecification.Capacity2, _repeatabilitySpecification.Capacity1, 0, 0);

            if (_testSpecification.D2 != null)
            {
                // The floor uses the finer interval d2 when the specification has one and falls
                // back to d1 otherwise. Example: d = 0.001 mg gives 0.00041 mg.
                ZeroPointFortyOneD = _testSpecification.D2.RoundedValue * 0.41m;
            }
            else
            {
                ZeroPointFortyOneD = _testSpecification.D1.RoundedValue * 0.41m;
            }

            // The state becomes IdleState only after the base initialization has completed.
            await base.OnInitializeAsync(cancellationToken);
            State = MinWeighTestState.IdleState;
        }

        /// <summary>
        /// Stops the stabilization timer and signals completion. Proceed reaches it from
        /// ReadyToFinish, ReadyToFinishWithError, FatalErrorState and Finished.
        /// </summary>
        public void Finish()
        {
            _stabilizationTimer.Cleanup();
            RaiseCompleted();
        }

        public override string Name => DaVinciText.MinWeighTest;

        #endregion

        #region ------------ Device Control functions ------------
        /// <summary>
        /// These public wrappers pass straight to the motor controller and do not change State or
        /// catch errors.
        /// </summary>
        public async Task LockHead()
        {
            await _motorDevicesCtrl.LockHead();
        }

        public async Task UnlockHead()
        {
            await _motorDevicesCtrl.UnlockHead();
        }

        public async Task MoveLiftToHomePosition()
        {
            await _motorDevicesCtrl.MoveLiftToHomePos();
        }

        public async Task MoveLiftToLowestPosition()
        {
            await _motorDevicesCtrl.MoveLiftToLowestPos();
        }

        public async Task MoveLiftToSafePosition()
        {
            await _motorDevicesCtrl.MoveLiftToSafePos();
        }

        #endregion ----------------------------------------

        #region ------------ Min Weigh Procedure  ------------
       /// <summary>
        /// Method for the min weight procedure to get measurement results for the actual head 
        /// </summary>
        /// <param name="cancellationToken">task cancellation token</param>
        /// <returns></returns>
        private async Task DoMinWeighTest(CancellationToken cancellationToken)
        {
            // Clears the previous results and measurements before zeroing, so a run that fails at
            // zeroing leaves zeros on screen.
            ResetStatistics();
            await CloseMwWindow();

            try
            {
                // A failed zeroing sets SetZeroErrorState and stops the run. Proceed treats that
                // state as a retry that starts again from preparation.
                await _modularBalance.SetBalanceToZeroAsync(cancellationToken);
                State = MinWeighTestState.TestRunning;
            }
            catch (Exception)
            {
                State = MinWeighTestState.SetZeroErrorState;
                return;
            }

            // This is the position the pin is lowered to in each cycle to put the test weight on.
            var maxPinPos = await _motorDevicesCtrl.GetLowestPinPosition();

            await LockHead();

            // The pin position arrives as text and is re-serialized in invariant culture, because
            // the motor commands need a point as the decimal separator.
            var lowestPinPos = float.Parse(maxPinPos, CultureInfo.InvariantCulture);
            maxPinPos = lowestPinPos.ToString(CultureInfo.InvariantCulture);

            await CloseMwWindow();

            // The current pin position after locking is the rest position the pin returns to after
            // each weighing.
            var lockPinPos = await _motorDevicesCtrl.GetActPinPosition();

            // The list is emptied again here, so it holds only this run's measurements.
            _minWeighMeasurements.Clear();

            // Readings are formatted in the repeatability specification's unit, while the
            // statistics strings use DsmUnit.
            var testUnit = _repeatabilitySpecification.Unit;

            // Each cycle weighs without the test weight, lowers the pin to put the weight on,
            // weighs again and then lifts the pin back.
            for (var mp = 0; mp < (int) SelectedNumberOfMeasurements; mp++)
            {
                // Measurements are numbered from 1 in the order they are taken.
                var minWeighMeasurement = new MinWeighMeasurement {Measurement = mp + 1};

                try
                {
                    decimal? cellTemperature = await _modularBalance.GetLoadCellTemperature(cancellationToken);
                    // A null temperature throws here and is recorded as not available.
                    minWeighMeasurement.CellTemperature = cellTemperature.Value.ToString("n2", CultureInfo.CurrentCulture) +
                                                          " " + Text.CentigradeSymbol;
                }
                catch (Exception)
                {
                    
                    minWeighMeasurement.CellTemperature = Text.NA;
                }

                IWeightSample sampleZero;
                // With autostart inactive, the run waits a fixed delay and then asks for a stable
                // reading. Otherwise DoTimerWeight counts down and takes the current weight.
                if (SelectedTypeOfAutoStart == TypeOfAutoStart.Inactive)
                {
                    try
                    {
                        // Fixed settling delays let the pan calm down before the balance is asked
                        // for a stable reading, 600 ms after unloading and 1000 ms after loading.
                        await Task.Delay(600, cancellationToken);
                        sampleZero = await _weightProvider.GetStableWeight(cancellationToken);
                    }
                    catch (Exception)
                    {
                        // Any failure to get a reading ends the whole run, and the lift is not
                        // moved home or the head unlocked on this path.
                        State = MinWeighTestState.NoStableWeightFoundState;
                        return;
                    }
                }
                else
                {
                    try
                    {
                        sampleZero = await DoTimerWeight(cancellationToken);
                    }
                    catch (Exception)
                    {
                        State = MinWeighTestState.NoStableWeightFoundState;
                        return;
                    }
                }
                
                // Only the text of the reading is kept here. The sample itself is stored on the
                // measurement later in the cycle.
                minWeighMeasurement.ZeroLoadString = sampleZero.Reading.ToString(testUnit, true, true);

                // Exceptions from the pin moves are not caught in this method and pass to the
                // caller with the state unchanged.
                await _motorDevicesCtrl.MovePin(maxPinPos);

                IWeightSample sampleWeight;
                if (SelectedTypeOfAutoStart == TypeOfAutoStart.Inactive)
                {
                    try
                    {
                        await Task.Delay(1000, cancellationToken);
                        sampleWeight = await _weightProvider.GetStableWeight(cancellationToken);
                    }
                    catch (Exception)
                    {
                        State = MinWeighTestState.NoStableWeightFoundState;
                        return;
                    }
                }
                else
                {
                    try
                    {
                        sampleWeight = await DoTimerWeight(cancellationToken);
                    }
                    catch (Exception)
                    {
                        State = MinWeighTestState.NoStableWeightFoundState;
                        return;
                    }
                }
                minWeighMeasurement.SampleWeightString = sampleWeight.Reading.ToString(testUnit, true, true);

                // Example: a zero reading of 0.003 mg and a loaded reading of 1.005 mg give a
                // difference of 1.002 mg.
                var dif = sampleWeight.Reading - sampleZero.Reading;

                minWeighMeasurement.DeviationString = dif.ToString(testUnit, true, true);

                // The pin returns to the position read after locking before the cycle's data is
                // stored.
                await _motorDevicesCtrl.MovePin(lockPinPos);

                minWeighMeasurement.ZeroLoad = sampleZero;
                minWeighMeasurement.SampleWeight = sampleWeight;
                // The timestamp is local time, and CreateRecord writes it with the default string
                // form.
                minWeighMeasurement.StoreTime = DateTime.Now;
                _minWeighMeasurements.Add(minWeighMeasurement);
                // The statistics are recomputed after every cycle, so the results on screen grow
                // with each measurement.
                CreateResult(_minWeighMeasurements);
            }

            // Failures while moving home or unlocking are ignored, so the pass or fail result is
            // still computed.
            try
            {
                await MoveLiftToHomePosition();
                await UnlockHead();
            }
            catch (Exception)
            {
                
            }
            
            // The test passes when the smallest net weight the user entered is at least the
            // computed minimum weight, with both rounded. SmallestNetWeight must be set before the
            // test runs, or this comparison dereferences null.
            IsTestPassed = SmallestNetWeight.RoundedValue >= MinimumWeight.RoundedValue;
            // ReadyToFinish also selects the passed or failed wording in the record, so this state
            // and IsTestPassed have to agree.
            State = SmallestNetWeight.RoundedValue >= MinimumWeight.RoundedValue
                ? MinWeighTestState.ReadyToFinish
                : MinWeighTestState.ReadyToFinishWithError;
        }

        /// <summary>
        /// Switches to CountDownStabTimeState and then polls that state every 50 ms. The loop ends
        /// when StabilizationTimer_PropertyChanged sets TestRunning because IsFinished changed.
        /// </summary>
        private async Task<IWeightSample> DoTimerWeight(CancellationToken cancellationToken)
        {
            // The countdown is seen as over only when the timer reports IsFinished and the state
            // is switched to TestRunning.
            State = MinWeighTestState.CountDownStabTimeState;
            _stabilizationTimer.Initialize(StabilizationTime, 1000);
            // Raises the notification explicitly, because the State setter stays silent if the
            // state was already CountDownStabTimeState.
            RaisePropertyChanged(() => State);
            _stabilizationTimer.Start();
            
            // Cancellation leaves this loop and returns a reading. The delay throws instead if
            // cancellation happens while it is waiting.
            while (await StabTimeIsRunning() && !cancellationToken.IsCancellationRequested)
            {
                await Task.Delay(50, cancellationToken);
            }
            // After a timed wait the current weight is taken, not a stable one, so the
            // stabilization time alone decides when the reading is made.
            return await _weightProvider.GetCurrentWeight(cancellationToken);
        }

        /// <summary>
        /// Wraps a plain state check in a completed task, so awaiting it adds no wait.
        /// </summary>
        private Task<bool> StabTimeIsRunning()
        {
            return Task.FromResult(State == MinWeighTestState.CountDownStabTimeState);
        }

        /// <summary>
        /// Recomputes the statistics from all measurements so far. Example: a rounded spread of
        /// 0.002 mg, a k factor whose value is 2 and a tolerance of 1 % give a minimum weight of
        /// 0.002 × 2 / (0.01 × 1) = 0.4 mg.
        /// </summary>
        private void CreateResult(ObservableCollection<IMinWeighMeasurement> minWeighMeasurements)
        {
            var diffList = new List<Weight>();
            foreach (var measurement in minWeighMeasurements)
            {
                // Each difference is the reading with the test weight minus the reading without
                // it, so a zero drift within one cycle cancels out.
                var measurementDif = measurement?.SampleWeight.Reading - measurement?.ZeroLoad.Reading;
                diffList.Add(measurementDif);

            }

            // With no measurements, every result keeps the value it had before.
            if (diffList.Count > 0)
            {
                Average = diffList.Average();
                MinValue = diffList.Min();
                MaxValue = diffList.Max();
                // A spread needs at least two differences. With one measurement the spread and
                // minimum weight keep the zero values set by ResetStatistics.
                if (diffList.Count > 1)
                {
                    StandardDeviation = diffList.StandardDeviation();
                    // A spread below 0.41 d is replaced by 0.41 d, so the minimum weight never
                    // falls below what the readability allows.
                    if (StandardDeviation.RoundedValue < ZeroPointFortyOneD)
                    {
                        // The floor replaces only the spread in this formula. StandardDeviation
                        // itself keeps the measured value, and the result is built with MinValue's
                        // decimal count.
                        MinimumWeight = new Weight(
                            ZeroPointFortyOneD * (int) SelectedKFactor / (0.01m * ProcessTolerance), MinValue.Decimals);
                    }
                    else
                    {
                        MinimumWeight = new Weight(
                            StandardDeviation.RoundedValue * (int) SelectedKFactor / (0.01m * ProcessTolerance), MinValue.Decimals);
                    }
                }
            }
        }
        #endregion

        #region Workflow

        /// <summary>
        /// The normal path is EnterMinWeighData, then PutSupportOnPanState, then
        /// InPreparationState, then AdjustMwCarrierState after the head is checked and the lift
        /// moved, then the run and ReadyToFinish or ReadyToFinishWithError, and then Finish. Any
        /// state not listed below throws ArgumentOutOfRangeException.
        /// </summary>
        public async Task Proceed()
        {
            switch (State)
            {
                case MinWeighTestState.AdjustMwCarrierState:
                    // InZeroingState is set before locking. If a later step fails, that state is
                    // among the retry states below.
                    State = MinWeighTestState.InZeroingState;
                    await _motorDevicesCtrl.LockHead();
                    // Errors are detected by reading the controller's state after the awaited
                    // command, not through exceptions.
                    if (_motorDevicesCtrl.MotorDevicesCtrlState == MotorDevicesCtrlState.Error)
                    {
                        State = MinWeighTestState.ErrorState;
                        return;
                    }
                    if (!_hasAutoSampler)
                    {
                        // These awaits and the run use the activity's own cancellation source, not
                        // a caller's token.
                        await _draftShieldDoors.Close(DraftShieldDoor.Front, CancellationTokenSource.Token);
                        await _draftShieldDoors.Close(DraftShieldDoor.Side, CancellationTokenSource.Token);
                    }
                    // The doors are closed before weighing only when there is no autosampler,
                    // matching how they were opened at activation.
                    await DoMinWeighTest(CancellationTokenSource.Token);
                    break;
                case MinWeighTestState.ErrorState:
                    // Leaving ErrorState returns to data entry, and the entered values are kept.
                    State = MinWeighTestState.EnterMinWeighData;
                    break;
                case MinWeighTestState.ReadyToFinish:
                case MinWeighTestState.ReadyToFinishWithError:
                    // A failure while closing the screen or writing the record is logged, and
                    // Finish still runs.
                    try
                    {
                        await CloseMwWindow();
                        await CreateRecord(CancellationTokenSource.Token);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                    }

                    Finish();
                    break;
                case MinWeighTestState.FatalErrorState:
                    // A failure to move the devices home is ignored, so the screen is closed and
                    // the activity finishes anyway.
                    try
                    {
                        await _motorDevicesCtrl.MoveAllDevicesToHome();
                    }
                    catch (Exception)
                    {
                        
                    }

                    await CloseMwWindow();
                    Finish();
                    break;
                case MinWeighTestState.EnterMinWeighData:
                    // Leaving data entry only changes the state. No device moves until the next
                    // Proceed.
                    State = MinWeighTestState.PutSupportOnPanState;
                    break;
                case MinWeighTestState.InPreparationState:
                case MinWeighTestState.SetZeroErrorState:
                case MinWeighTestState.InZeroingState:
                case MinWeighTestState.InWrongHeadTypeState:
                case MinWeighTestState.NoVialFoundState:
                case MinWeighTestState.PutSupportOnPanState:
                    // A retry from any of these states is treated as a fresh preparation, so the
                    // carrier window opens again afterwards.
                    if (State == MinWeighTestState.NoVialFoundState
                        || State == MinWeighTestState.InWrongHeadTypeState
                        || State == MinWeighTestState.SetZeroErrorState
                        || State == MinWeighTestState.PutSupportOnPanState)
                    {
                            State = MinWeighTestState.InPreparationState;
                    }
                    // The state is saved before it is overwritten, because it decides below
                    // whether the positioning window opens.
                    var tempState = State;

                    // The state is changed before the head check, so the check's own states
                    // replace it.
                    State = MinWeighTestState.TestHeadDataAndMoveState;
                    // Only the head type held in XmAllowedHeadType can run this test. Any other
                    // head is unlocked again.
                    if (!await TestMinWeighTestHead())
                    {
                        State = MinWeighTestState.InWrongHeadTypeState;
                        await _motorDevicesCtrl.UnlockHead();

                    }
                    else
                    {
                        await _motorDevicesCtrl.LockHead();

                        if (_motorDevicesCtrl.MotorDevicesCtrlState == MotorDevicesCtrlState.Error)
                        {
                            State = MinWeighTestState.ErrorState;
                            return;
                        }

                        float LowestPos;
                        try
                        {
                            // A parse failure or a controller error sets ErrorState and leaves the
                            // switch. The lift is not moved.
                            var pos = await _motorDevicesCtrl.GetLowestDosingLiftPosition();
                            LowestPos = float.Parse(pos, CultureInfo.InvariantCulture);
                            if (_motorDevicesCtrl.MotorDevicesCtrlState == MotorDevicesCtrlState.Error)
                            {
                                State = MinWeighTestState.ErrorState;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            State = MinWeighTestState.ErrorState;
                            break;
                        }

                        // Autosampler presence is queried again here for the lift offset,
                        // separately from the value cached at activation.
                        var hasAutoSampler = await _modularBalance.HasAutoSampler(CancellationTokenSource.Token);

                        if (hasAutoSampler)
                        {
                            // The lift offset depends on whether an autosampler is present and on
                            // whether the lowest position is below 100: 29.5 or 31 with an
                            // autosampler, 0.5 or 2 without. Example: a lowest position of 120
                            // without an autosampler moves to 118.
                            if (LowestPos < 100)
                            {
                                LowestPos -= 29.5f;
                            }
                            else
                            {
                                LowestPos -= 31.00f;
                            }
                        }
                        else
                        {
                            if (LowestPos < 100)
                            {
                                LowestPos -= 0.5f;
                            }
                            else
                            {
                                LowestPos -= 2.00f;
                            }
                        }

                        // The computed position is sent as invariant-culture text, like the pin
                        // positions.
                        await _motorDevicesCtrl.MoveDosingLiftToRelativePosition(LowestPos.ToString(CultureInfo.InvariantCulture));

                        // A request for a vial leads to NoVialFoundState, which the next Proceed
                        // retries as a fresh preparation.
                        if (_motorDevicesCtrl.MotorDevicesCtrlState == MotorDevicesCtrlState.VialRequested)
                        {
                            State = MinWeighTestState.NoVialFoundState; 
                        }
                        else
                        {
                            if (_motorDevicesCtrl.MotorDevicesCtrlState == MotorDevicesCtrlState.Error)
                            {
                                State = MinWeighTestState.ErrorState;
                                return;
                            }

                            // Of the retry states, only InZeroingState keeps its own value in
                            // tempState. A retry from it moves the lift again without reopening
                            // the window.
                            if (tempState == MinWeighTestState.InPreparationState)
                            {
                                try
                                {
                                    await OpenMwWindow();
                                    State = MinWeighTestState.AdjustMwCarrierState;
                                }
                                catch (Exception)
                                {
                                    // A failure to open the screen is fatal. The next Proceed
                                    // moves all devices home and finishes.
                                    State = MinWeighTestState.FatalErrorState;
                                }
                            }
                        }
                    }
                    
                    break;

                case MinWeighTestState.Finished:
                    Finish();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Translates the motor controller's events into activity states. Idle changes nothing.
        /// </summary>
        private void OnMotorStateChanged(object sender, EventArgs e)
        {
            switch (_motorDevicesCtrl.MotorDevicesCtrlState)
            {
                case MotorDevicesCtrlState.Idle:
                    break;

                case MotorDevicesCtrlState.Running:
                    // The current state is saved so that it can be restored when the motor reports
                    // Ready. During a run the state is left as TestRunning so that the run is not
                    // interrupted.
                    _storedTestState = State;
                    DeviceMessage = "";
                    if (State != MinWeighTestState.TestRunning)
                    {
                        State = MinWeighTestState.MotorMoving;
                    }
                    break;

                case MotorDevicesCtrlState.Ready:
                    DeviceMessage = "";
                    // Restoring the state assumes a Running event came earlier and saved it.
                    State = _storedTestState;
                    break;

                // A motor error returns to data entry and shows the controller's message. After
                // its own motor commands, Proceed also checks the controller state and sets
                // ErrorState.
                case MotorDevicesCtrlState.Error:
                    DeviceMessage = _motorDevicesCtrl.DeviceMessage;
                    State = MinWeighTestState.EnterMinWeighData;
                    break;
            }
        }

        /// <summary>
        /// Unlike the motor handler, a Running event always switches to RfIdDataReading, even
        /// during a run.
        /// </summary>
        private void OnRfIdStateChanged(object sender, EventArgs e)
        {
            switch (_rfIdCtrl.RfIdCtrlState)
            {
                case RfIdCtrlState.Idle:
                    break;

                case RfIdCtrlState.Running:
                    _storedTestState = State;
                    DeviceMessage = "";
                    State = MinWeighTestState.RfIdDataReading;
                    break;

                case RfIdCtrlState.Ready:
                    DeviceMessage = "";
                    State = _storedTestState;
                    break;

                case RfIdCtrlState.Error:
                    DeviceMessage = _rfIdCtrl.DeviceMessage;
                    State = MinWeighTestState.ErrorState;
                    break;
                // A wrong parameter leads to ErrorState without updating DeviceMessage.
                case RfIdCtrlState.WrongParameter:
                    State = MinWeighTestState.ErrorState;
                    break;
            }
        }

        /// <summary>
        /// The positioning screen is closed before the result is set to Canceled.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            await CloseMwWindow(); 
            Result = ExecutorResult.Canceled;
            // The old controllers are detached first, so their state events no longer reach this
            // activity while the devices are homed.
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            _rfIdCtrl.RfIdStateChanged -= OnRfIdStateChanged;
            _motorDevicesCtrl = null;
            // A new controller instance is created here, with no event handlers attached, and it
            // only drives the devices home during a cancel.
            _motorDevicesCtrl = new MotorDevicesCtrl(_sicsClient, _modularBalance, CancellationTokenSource);
            try
            {
                // A failure while homing is ignored, so cancelling always reaches the base class.
                await _motorDevicesCtrl.MoveAllDevicesToHome();
            }
            catch (Exception)
            {
                
            }
            // Both controllers are released after the cancel.
            _motorDevicesCtrl = null;
            _rfIdCtrl = null;
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Detaches the device handlers. OnActivateAsync attaches them again.
        /// </summary>
        protected override void OnDeactivate()
        {
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            _rfIdCtrl.RfIdStateChanged -= OnRfIdStateChanged;
            
            base.OnDeactivate();
        }

        /// <summary>
        /// Reacts to the timer by name. Other property changes are ignored.
        /// </summary>
        private void StabilizationTimer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_stabilizationTimer.Counter):
                    // Each counter tick raises a State notification, the only notification tied to
                    // the counter here.
                    RaisePropertyChanged(() => State);
                    break;
                case nameof(_stabilizationTimer.IsFinished):
                    // Setting TestRunning ends the polling loop in DoTimerWeight.
                    State = MinWeighTestState.TestRunning;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Stores the services, then creates both device controllers on the base class's
        /// cancellation source and attaches their handlers. The stabilization timer is created
        /// last.
        /// </summary>
        public MinWeighTestActivity(ICore core, IModularBalance modularBalance, IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider, IBalanceModeManager balanceModeManager, ISicsClient sicsClient, IRecordService recordService, IDraftShieldDoors draftShieldDoors)
        {
            _recordService = recordService;
            _core = core;
            _sicsClient = sicsClient;
            _weightProvider = weightProvider;
            _modularBalance = modularBalance;
            _testSpecificationProvider = testSpecificationProvider;
            _balanceModeManager = balanceModeManager;
            _draftShieldDoors = draftShieldDoors;

            MinWeighMeasurements = new ReadOnlyObservableCollection<IMinWeighMeasurement>(_minWeighMeasurements);
            _motorDevicesCtrl = new MotorDevicesCtrl(sicsClient, _modularBalance, CancellationTokenSource);
            _motorDevicesCtrl.MotorStateChanged += OnMotorStateChanged;
            _rfIdCtrl = new RfIdCtrl(sicsClient, CancellationTokenSource);
            _rfIdCtrl.RfIdStateChanged += OnRfIdStateChanged;
            _stabilizationTimer = new StabilizationTimer();

        }

        #region Reset and Repeat

        /// <summary>
        /// Writes the record of the finished run first, then homes the devices and clears the
        /// measurements. The settings are kept for the next run.
        /// </summary>
        public async Task RepeatActivity()
        {
            await CloseMwWindow();
            // A record is written for the finished run before the data is cleared for a repeat.
            await CreateRecord(CancellationTokenSource.Token);
            await _motorDevicesCtrl.MoveAllDevicesToHome();
            _minWeighMeasurements.Clear();
            State = MinWeighTestState.EnterMinWeighData;
        }
        
        /// <summary>
        /// The state is set to IdleState before ResetVars, so the restored defaults skip
        /// SetAsChanged and TestDecimalValue. The state then returns to EnterMinWeighData with the
        /// unsaved flag cleared.
        /// </summary>
        public async Task ResetActivity()
        {
            await CloseMwWindow(); // close tara opsition holder window
            await _motorDevicesCtrl.MoveAllDevicesToHome();
            State = MinWeighTestState.IdleState;
            ResetVars();
            _minWeighMeasurements.Clear();
            _dataChanged = false;
            _minWeighMeasurements.Clear();
            State = MinWeighTestState.EnterMinWeighData;
        }

        /// <summary>
        /// Called in EnterMinWeighData, these setters mark the data as changed and validate the
        /// tolerance.
        /// </summary>
        public void ResetVars()
        {
            SelectedTypeOfMwWeight = TypeOfMwWeight.ThousandMg;
            SelectedTypeOfAutoStart = TypeOfAutoStart.Inactive;
            SelectedNumberOfMeasurements = Numbers.Ten;
            // The tare weight is set again two lines later, so the default of 12.5 g holds
            // whatever state the activity is in.
            SelectedNumberOfTareWeights = NumberOfTareWeights.Zero;
            SelectedKFactor = KFactor.Two;
            // The backing field is cleared directly, because the setter rejects null.
            _smallestNetWeight = null;
            OverallTareWeight = new Weight(12.5m, Unit.g);
            ProcessTolerance = 1.00m;
            // 20 lies within the 1 to 60 range that the setter checks in every state.
            StabilizationTime = 20;
        }

        /// <summary>
        /// The measurement list is cleared here as well, so a run starts with an empty table.
        /// </summary>
        private void ResetStatistics()
        {
            // The results start at zero, so a run that fails early keeps zeros instead of the
            // values from the previous run.
            Average = new Weight(0.0m);
            StandardDeviation = new Weight(0.0m);
            MinimumWeight = new Weight(0.0m);
            MinValue = new Weight(0.0m);
            MaxValue = new Weight(0.0m);
            _minWeighMeasurements.Clear();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A single static logger is shared by all instances. Proceed uses it for failures while
        /// writing the record.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Formats a weight in the given unit. A null weight throws here.
        /// </summary>
        private string CreateWeightString(Weight weight, Unit unit)
        {
            return weight.ToString(unit, true, true);
        }

        private async Task OpenMwWindow()
        {
            // The timeout is 30 seconds, the same as in CloseMwWindow.
            var _rm49 = new StatusCommand(_sicsClient, "RM49", null) {TimeoutMs = 30000};
            // RM49 with arguments 1 1 shows the tare holder positioning screen on the terminal.
            // Errors are passed up to the caller, unlike CloseMwWindow.
            await _rm49.AddArgumentNoQuotes(" 1 1 \"Tareholder positioning screen\"").ExecuteAsync(CancellationTokenSource.Token, true);
        }

        /// <summary>
        /// Called before zeroing, after locking the head, on cancel, on reset and on repeat.
        /// Ignoring errors lets it run whether or not the screen is open.
        /// </summary>
        private async Task CloseMwWindow()
        {
            try
            {
                var _rm49 = new StatusCommand(_sicsClient, "RM49", null) { TimeoutMs = 30000 };
                // RM49 0 closes the screen. Errors are ignored, so calling this when the screen is
                // not open does no harm.
                await _rm49.AddArgument("0").ExecuteAsync(CancellationTokenSource.Token, true);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns true only when the tag's head type matches. Otherwise it sets a state itself
        /// before returning false.
        /// </summary>
        private async Task<bool> TestMinWeighTestHead()
        {
            try
            {
                var dosingModulHeadType = await _rfIdCtrl.GetRfIdStringParameter(_rfIdCtrl.DosingModulRfIdReaderId, RfIdParameters.HeadType);
                // The head type read from the dosing module's RFID tag must match exactly.
                if (dosingModulHeadType != XmAllowedHeadType)
                {
                    State = MinWeighTestState.InWrongHeadTypeState;
                    return false;
                }
                    
            }
            catch (Exception)
            {
                State = MinWeighTestState.ErrorState;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the scale, then the lower bound, then the upper bound, and throws an
        /// ArgumentException for the first one that fails.
        /// </summary>
        private void TestDecimalValue(decimal value, decimal minValue, decimal maxValue, int decimals, bool takeMinValue = true)
        {
            // Validation only runs while data is being entered, so programmatic sets in any other
            // state go through unchecked.
            if (State != MinWeighTestState.EnterMinWeighData) return;
            // Byte 2 of the decimal's flags word holds its scale, the number of digits after the
            // point. Example: 1.005m has scale 3 and is rejected when two decimals are allowed.
            if (BitConverter.GetBytes(decimal.GetBits(value)[3])[2] > decimals)
            {
                throw new ArgumentException(String.Format(Text.MaxDecimalPlacesAllowed, decimals));
            }
            // A value below the lower bound is reported before the upper bound is checked.
            if (value < minValue)
            {
                if (takeMinValue)
                {
                    throw new ArgumentException(String.Format(Text.InputValueMustBeGreater, minValue));
                }
                // With takeMinValue false, the message reports "greater than 0" even though the
                // real lower bound is minValue.
                throw new ArgumentException(String.Format(Text.InputValueMustBeGreater, 0.0m));
            }

            if (value > maxValue)
            {
                throw new ArgumentException(String.Format(Text.InputValueMustBeSmallerOrEqual, maxValue));
            }
        }

        /// <summary>
        /// Fails without a connected core. Detaching each handler before attaching it means a
        /// controller never has the same handler twice, even though the constructor attached them
        /// already.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            _motorDevicesCtrl.MotorStateChanged += OnMotorStateChanged;
            _rfIdCtrl.RfIdStateChanged -= OnRfIdStateChanged;
            _rfIdCtrl.RfIdStateChanged += OnRfIdStateChanged;

            // The start status is captured on every activation and kept for the record.
            _balanceStartStatus = await RecordHelper.GetBalanceStatusAtStartAsync(_modularBalance, cancellationToken);

            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Checks the activity's own token in the loop condition, while the caller's token cancels
        /// the unit query and the delay.
        /// </summary>
        private async Task WaitForCorrectUnitAsync(CancellationToken cancellationToken)
        {
            // Polls every 500 ms until the display unit matches the unit of the specification.
            while (!CancellationTokenSource.Token.IsCancellationRequested && await _modularBalance.GetDisplayUnitAsync(cancellationToken) != DsmUnit)
            {
                await Task.Delay(500, cancellationToken);
            }
        }

        /// <summary>
        /// Builds the balance record with the settings and results of the min weigh test.
        /// </summary>
        /// <param name="cancellationToken">the cancellation token</param>
        /// <returns>the task</returns>
        private async Task CreateRecord(CancellationToken cancellationToken)
        {
            // Any failure while building the parts is swallowed, and the record is still finished
            // with whatever was appended.
            try
            {
                // The record is named after the runtime type's full name.
                var currentType = GetType();
                _recordService.StartRecord(currentType.FullName);
                _recordService.AddConversionDictionary(RecordHelper.ConversionDictionary);

                // Append the sart status.
                _recordService.AppendPart(_balanceStartStatus);

                // Append the end status.
                var endBalanceStatus = await RecordHelper.GetBalanceStatusAtEndAsync(_modularBalance, cancellationToken);
                _recordService.AppendPart(endBalanceStatus);

                var result = new FormattedResult();

                // The settings section uses fixed localization keys, and most values are
                // translated from the enum keys.
                result.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });
                result.AppendParameter(new Parameter
                {
                    Key = "Balance:NumberOfTests",
                    Value = LocalizationManager.Translate(SelectedNumberOfMeasurements.GetKey())
                });
                result.AppendParameter(new Parameter
                {
                    Key = "Balance:TestWeightTitle",
                    Value = LocalizationManager.Translate(SelectedTypeOfMwWeight.GetKey()) + " " + Unit.mg.LocaleInvariantAbbreviation()
                });
                result.AppendParameter(new Parameter
                {
                    Key = "Balance:TaraWeightsOf10Gram",
                    Value = LocalizationManager.Translate(SelectedNumberOfTareWeights.GetKey())
                });
                result.AppendParameter(new Parameter
                {
                    Key = "Balance:OverallTareWeight",
                    Value = OverallTareWeight + " " + Unit.g.LocaleInvariantAbbreviation()
                });
                result.AppendParameter(new Parameter
                {
                    Key = "Balance:StartTimerOnWeightDetection",
                    Value = LocalizationManager.Translate(SelectedTypeOfAutoStart.GetKey())
                });
                result.AppendParameter(new Parameter
                {
                    Key = "Balance:StabilizationTime",
                    Value = StabilizationTime + " " + Text.SecondUnit
                });
                result.AppendParameter(new Parameter
                {
                    Key = "Balance:ProcessTolerance",
                    Value = ProcessTolerance + " " + Text.Percent
                });
                result.AppendParameter(new Parameter { Key = "Balance:SmallestNetWeight", Value = SmallestNetWeightString });
                result.AppendParameter(new Parameter
                {
                    Key = "DaVinci:KFactor",
                    Value = LocalizationManager.Translate(SelectedKFactor.GetKey())
                });

                result.AppendTitle(new Title { Key = "Balance:MeasurementResults" });
                // The six header keys match the order of the values in each table row below.
                result.AppendTableHeader(new TableHeader
                {
                    Keys = new[]
                    {
                        "Balance:Measurement",
                        "Balance:WithoutTestWeight",
                        "Balance:WithTestWeight",
                        "Balance:Deviation",
                        "Balance:CellTemperature",
                        "Balance:Timestamp"
                    }
                });
                // Rows are written in the order the measurements were taken.
                foreach (var measurement in MinWeighMeasurements)
                {
                    result.AppendTableRow(new TableRow
                    {
                        Values =
                            new[]
                            {
                                measurement.Measurement.ToString(),
                                measurement.ZeroLoadString,
                                measurement.SampleWeightString,
                                measurement.DeviationString,
                                measurement.CellTemperature,
                                measurement.StoreTime.ToString()
                            }
                    });
                }

                // Insert the balance result
                result.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
                result.AppendParameter(new Parameter { Key = "Balance:Mean", Value = AverageString });
                result.AppendParameter(new Parameter { Key = "Balance:Min", Value = MinValueString });
                result.AppendParameter(new Parameter { Key = "Balance:Max", Value = MaxValueString });
                result.AppendParameter(new Parameter { Key = "Balance:StandardDeviation", Value = StandardDeviationString });
                result.AppendParameter(new Parameter { Key = "DaVinci:MinimumWeight", Value = MinimumWeightString });
                // The pass or fail text is chosen from State, so CreateRecord must run before any
                // later state change.
                result.AppendParameter(
                    new TranslatableParameter
                    {
                        Key = "Balance:TestResult",
                        Value = State == MinWeighTestState.ReadyToFinish
                            ? Text.TestResultPassed
                            : Text.TestResultFailed
                    });

                _recordService.AppendPart(result);
            }
            catch (Exception)
            {
            }

            // The record is finished even when building its parts failed.
            _recordService.FinishRecord();
        }

        /// <summary>
        /// Reads the unit from the specification that OnInitializeAsync loaded, so initialization
        /// has to come first.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            DsmUnit = _testSpecification.Unit;
            try
            {
                // The state shows progress while the balance is being switched to Quantos mode.
                // Failures are ignored and activation continues.
                await _balanceModeManager.EnsureModeAsync(BalanceMode.Quantos, state =>
                    {
                        // While the mode is changing, the state shows BalanceModeChanging, and it
                        // becomes IdleState when the manager reports Done.
                        State = state == BalanceModeManagerState.Done ? MinWeighTestState.IdleState : MinWeighTestState.BalanceModeChanging;
                    }, 
                    cancellationToken);
                
            }
            catch (Exception)
            {

            }
           
            try
            {
                _hasAutoSampler = await _modularBalance.HasAutoSampler(cancellationToken);
            }
            catch (Exception)
            {
            }

            // With no autosampler, or if the query failed, the front and side doors are opened.
            // Errors from opening them are not caught.
            if (!_hasAutoSampler)
            {
                await _draftShieldDoors.Open(DraftShieldDoor.Front, cancellationToken);
                await _draftShieldDoors.Open(DraftShieldDoor.Side, cancellationToken);
            }

            try
            {
                // The devices are moved home at each activation, and failures are ignored.
                await _motorDevicesCtrl.MoveAllDevicesToHome();
            }
            catch (Exception)
            {
                
            }

            try
            {
                // With the wrong display unit, the activity waits in WrongUnitState until the unit
                // matches. If the check fails, the state stays as the mode callback left it.
                var currentUnit = await _modularBalance.GetDisplayUnitAsync(cancellationToken);
                if (currentUnit != DsmUnit)
                {
                    State = MinWeighTestState.WrongUnitState;
                    await WaitForCorrectUnitAsync(cancellationToken);
                }

                State = MinWeighTestState.EnterMinWeighData;
            }
            catch (Exception)
            {
                
            }

            await base.OnActivatedAsync(cancellationToken);
        }

        #endregion
    }
}
