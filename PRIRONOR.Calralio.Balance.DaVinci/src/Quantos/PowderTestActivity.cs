/*
 * Runs a powder dosing test on a balance with a dosing head. It reads the head type and dose
 * counts over RFID, lets the user set tolerance, repeats, ionizer and lift end position, then
 * sends one dosing command per repeat and turns each response into a dosage row with running
 * statistics. Proceed and Repeat move a PowderTestState machine from the UI, while motor and RFID
 * controller events also rewrite State; _storedTestState carries the step across a motor move.
 * Activation checks the connection, unit and balance mode and homes the devices. DoDose closes the
 * draft shield doors, zeros the balance, loops over dosing commands whose responses reach
 * CreateResult through OnNewResponse, then builds the pass/fail table. Finish homes the devices
 * again, writes a record only from ReadyToFinish, and releases the motor controller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using Enum = System.Enum;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{

    /// <summary>
    /// Exposes test settings and results as change-notifying properties for binding; the two result
    /// collections are changed only through the private ObservableCollection fields and are
    /// published read-only.
    /// </summary>
    public class PowderTestActivity : BaseActivity
    {
        private readonly ISicsClient _sicsClient;
        private readonly IDraftShieldDoors _draftShieldDoors;
        /// <summary>
        /// Current step of the test; written through State so bindings are notified, and also from
        /// the motor and RFID event handlers.
        /// </summary>
        private PowderTestState _state = PowderTestState.IdleState;
        private Ionizer _selectedIonizerSetting;
        private IList<Ionizer> _ionizerList = Enum.GetValues(typeof(Ionizer)).Cast<Ionizer>().ToList();
        private DosingLift _selectedDosingLiftEndPositionSetting;
        private IList<DosingLift> _dosingLiftEndPositionList = Enum.GetValues(typeof(DosingLift)).Cast<DosingLift>().ToList();
        private IBalanceModeManager _balanceModeManager;
        private readonly ITestSpecificationProvider _testSpecificationProvider;
        /// <summary>
        /// Doses left on the head, computed in RefreshDosages as the RFID dosing limit minus doses
        /// used; also the upper bound checked whenever PowderTestRepeats is set.
        /// </summary>
        private int _remainingDosages;
        private readonly ObservableCollection<IPowderTestDosage> _powderTestDosages = new ObservableCollection<IPowderTestDosage>();
        private readonly ObservableCollection<IPowderTestResults> _powderTestResults = new ObservableCollection<IPowderTestResults>();
        /// <summary>
        /// The constructor replaces this initial value with 1.0 through the validating property.
        /// </summary>
        private decimal _powderTestTolerance = 5.0M;
        private int _powderTestRepeats = 1;
        private readonly IModularBalance _modularBalance;
        /// <summary>
        /// Set by SetAsChanged only while the state is EnterPowderTestData and after each dosing
        /// pass; cleared in TestPowderTestHead; reported through HasUnsavedData.
        /// </summary>
        private bool _dataChanged;
        /// <summary>
        /// Counts responses handled by CreateResult during a run; DoDose resets it and loops until
        /// it reaches PowderTestRepeats, so the loop advances only through the response callback.
        /// </summary>
        private int _actDosageCounter;
        /// <summary>
        /// Target dose in milligrams; CreateResult and CreatePowderTestResults wrap it as a Weight
        /// in Unit.mg.
        /// </summary>
        private decimal _targetWeight = 50;
        private Unit _dsmUnit = Unit.g;
        private readonly ICore _core;
        private MotorDevicesCtrl _motorDevicesCtrl;
        private RfIdCtrl _rfIdCtrl;
        /// <summary>
        /// Head type string the RFID reader must return for the test to go on; any other value
        /// leads to InWrongHeadTypeState.
        /// </summary>
        private const string XmAllowedHeadType = "QA075-P";
        /// <summary>
        /// State saved when the motor controller reports Running and restored when it reports
        /// Ready, so a move shows MotorMoving without losing the step.
        /// </summary>
        private PowderTestState _storedTestState;
        private ITestSpecification _testSpecification;
        /// <summary>
        /// True when the head reports zero doses used; the next dosage is then labelled with a P
        /// prefix and left out of counting and statistics.
        /// </summary>
        private bool _isUnusedHead;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Balance status captured during activation and written as the first part of the record.
        /// </summary>
        private NamedRecordPart _balanceStartStatus;

        #region Properties

        public override string Name => Properties.DaVinciText.PowderDosingTest;

        public ReadOnlyObservableCollection<IPowderTestDosage> PowderTestDosages { get; }
        public ReadOnlyObservableCollection<IPowderTestResults> PowderTestResults { get; }

        public Unit DsmUnit
        {
            get => _dsmUnit;
            set
            {
                _dsmUnit = value;
                RaisePropertyChanged(nameof(DsmUnit));
            }
        }

        public PowderTestState State
        {
            get => _state;
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        public IList<DosingLift> DosingLiftEndPositionList
        {
            get => _dosingLiftEndPositionList;
            set
            {
                _dosingLiftEndPositionList = value;
                RaisePropertyChanged(nameof(DosingLiftEndPositionList));
            }
        }

        private string _deviceMessage;

        public string DeviceMessage
        {
            get => _deviceMessage;
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }

        private string _targetWeightStr;

        public string TargetWeightStr
        {
            get => _targetWeightStr;
            set
            {
                _targetWeightStr = value;
                RaisePropertyChanged(nameof(TargetWeightStr));
            }
        }

        private string _averageDoseTimeStr;

        public string AverageDoseTimeStr
        {
            get => _averageDoseTimeStr;
            set
            {
                _averageDoseTimeStr = value;
                RaisePropertyChanged(nameof(AverageDoseTimeStr));
            }
        }

        public IList<Ionizer> IonizerList
        {
            get => _ionizerList;
            set
            {
                _ionizerList = value;
                RaisePropertyChanged(nameof(IonizerList));
            }
        }

        public Ionizer SelectedIonizerSetting
        {
            get => _selectedIonizerSetting;
            set
            {
                _selectedIonizerSetting = value;
                RaisePropertyChanged(nameof(SelectedIonizerSetting));
                SetAsChanged();
            }
        }

        public DosingLift SelectedDosingLiftEndPositionSetting
        {
            get => _selectedDosingLiftEndPositionSetting;
            set
            {
                _selectedDosingLiftEndPositionSetting = value;
                RaisePropertyChanged(nameof(SelectedDosingLiftEndPositionSetting));
                SetAsChanged();
            }
        }

        public decimal PowderTestTolerance
        {
            get => _powderTestTolerance;
            set
            {
                _powderTestTolerance = value;
                RaisePropertyChanged(nameof(PowderTestTolerance));
                // The value is stored and announced before the check runs, so a rejected value
                // stays in the field when the ArgumentException propagates. Accepted values lie
                // from 0.1 to 40 with at most one decimal place; 1.0 passes, 1.25 fails on its
                // scale.
                TestDecimalValue(value, 0.1M, 40.0M, 1);
                SetAsChanged();
            }
        }

        public int PowderTestRepeats
        {
            get => _powderTestRepeats;
            set
            {
                _powderTestRepeats = value;
                RaisePropertyChanged(nameof(PowderTestRepeats));
                // The upper bound is the current RemainingDosages, so RemainingDosages must be set
                // first; the constructor sets it to 1 before setting repeats to 1.
                TestIntValue(value, 1, RemainingDosages, Properties.DaVinciText.InputValueMustBeGreaterOrEqual, Properties.DaVinciText.SelectionCannotExceedRemainingDoses);
                SetAsChanged();
            }
        }

        private int _doseTimeLimit;

        public int DoseTimeLimit
        {
            get { return _doseTimeLimit; }
            set
            {
                _doseTimeLimit = value;
                RaisePropertyChanged(nameof(DoseTimeLimit));
            }
        }

        public int RemainingDosages
        {
            get => _remainingDosages;
            set
            {
                _remainingDosages = value;
                RaisePropertyChanged(nameof(RemainingDosages));
            }
        }

        private bool _hasAutoSampler;

        public bool HasAutoSampler
        {
            get => _hasAutoSampler;
            set
            {
                _hasAutoSampler = value;
            }
        }

        private Weight _average;

        public Weight Average
        {
            get => _average;
            set
            {
                _average = value;
                RaisePropertyChanged(nameof(Average));
                // The string is built with the DsmUnit current at assignment; changing DsmUnit
                // later does not reformat it.
                AverageString = CreateWeightString(Average, DsmUnit);
            }
        }

        private string _averageString;

        public string AverageString
        {
            get => _averageString;
            set
            {
                _averageString = value;
                RaisePropertyChanged(nameof(AverageString));
            }
        }

        private string _standardDeviationString;

        public string StandardDeviationString
        {
            get => _standardDeviationString;
            set
            {
                _standardDeviationString = value;
                RaisePropertyChanged(nameof(StandardDeviationString));
            }
        }

        private Weight _standardDeviation;
        public Weight StandardDeviation
        {
            get => _standardDeviation;
            set
            {
                _standardDeviation = value;
                RaisePropertyChanged(nameof(StandardDeviation));
                StandardDeviationString = CreateWeightString(StandardDeviation, DsmUnit);
            }
        }

        private string _minValueString;
        public string MinValueString
        {
            get => _minValueString;
            set
            {
                _minValueString = value;
                RaisePropertyChanged(nameof(MinValueString));
            }
        }

        private Weight _minValue;
        public Weight MinValue
        {
            get => _minValue;
            set
            {
                _minValue = value;
                RaisePropertyChanged(nameof(MinValue));
                MinValueString = CreateWeightString(MinValue, DsmUnit);
            }
        }

        private string _maxValueString;
        public string MaxValueString
        {
            get => _maxValueString;
            set
            {
                _maxValueString = value;
                RaisePropertyChanged(nameof(MaxValueString));
            }
        }

        private Weight _maxValue;
        public Weight MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                RaisePropertyChanged(nameof(MaxValue));
                MaxValueString = CreateWeightString(MaxValue, DsmUnit);
            }
        }

        private Weight _dosedValue;
        public Weight DosedValue
        {
            get => _dosedValue;
            set { _dosedValue = value; RaisePropertyChanged(nameof(DosedValue)); }
        }

        #endregion Properties

        /// <summary>
        /// Marks unsaved data only in EnterPowderTestData, so assignments made in other states,
        /// such as in the constructor or TestPowderTestHead, do not count as user edits.
        /// </summary>
        private void SetAsChanged()
        {
            if (State == PowderTestState.EnterPowderTestData)
            {
                _dataChanged = true;
            }
        }

        public override bool HasUnsavedData => _dataChanged;

        /// <summary>
        /// Advances the test from the UI according to the current State; each group of states maps
        /// to one action, and any state not listed, such as DosingState or MotorMoving, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public async Task Proceed()
        {
            switch (State)
            {
                case PowderTestState.EnterPowderTestData:
                    State = PowderTestState.DosingState;
                    // DoDose runs the whole dosing sequence before returning and sets the final
                    // State itself.
                    await DoDose(CancellationTokenSource.Token);
                    break;

                case PowderTestState.TestHeadDataAndMoveState:
                case PowderTestState.InDosagesLess10State:
                case PowderTestState.DoorProblemsState:
                    // These are notice states; acknowledging one returns to data entry.
                    State = PowderTestState.EnterPowderTestData;
                    break;

                case PowderTestState.WrongUnitState:
                    // Rechecks only that the display unit passes IsSupported, not that it equals
                    // DsmUnit.
                    var unitIsCorrect = await BalanceUnitIsSupportedAsync(CancellationTokenSource.Token);

                    if (unitIsCorrect)
                        State = PowderTestState.InPreparationState;
                    else
                        State = PowderTestState.WrongUnitState;
                    break;

                case PowderTestState.InPreparationState:
                case PowderTestState.InWrongHeadTypeState:
                case PowderTestState.InNoDosagesAvailableState:
                case PowderTestState.NoVialFoundState:
                    // Head check, lock and lift moves run here; motor events during the moves can
                    // switch State to MotorMoving and back.
                    State = PowderTestState.TestHeadDataAndMoveState;
                    var reactSet = await TestPowderTestHead();
                    if (!reactSet)
                    {
                        // On a failed head check the head is released and the state set by
                        // TestPowderTestHead is kept for the UI.
                        await _motorDevicesCtrl.UnlockHead();
                        return;
                    }
                    await _motorDevicesCtrl.LockHead();
                    await _motorDevicesCtrl.MoveLiftToSafePos();
                    // When the controller reports VialRequested after the lift reaches its safe
                    // position, the lift goes home and the test waits in NoVialFoundState for the
                    // next Proceed.
                    if (_motorDevicesCtrl.MotorDevicesCtrlState == MotorDevicesCtrlState.VialRequested)
                    {
                        await _motorDevicesCtrl.MoveLiftToHomePos();
                        State = PowderTestState.NoVialFoundState;
                        return;
                    }
                    if (_motorDevicesCtrl.MotorDevicesCtrlState == MotorDevicesCtrlState.Error)
                    {
                        State = PowderTestState.ErrorState;
                    }
                    break;

                case PowderTestState.ErrorState:
                case PowderTestState.ReadyToFinish:
                case PowderTestState.SetZeroErrorState:
                    // Finish writes a record only when State is ReadyToFinish; from the error
                    // states it just homes and completes.
                    await Finish();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reads head type and dose counts from the dosing module RFID reader and returns true only
        /// when at least 10 doses remain. Example: a limit of 100 with 95 used gives 5 remaining,
        /// so repeats become 5 and InDosagesLess10State is set; 0 remaining sets
        /// InNoDosagesAvailableState. Any exception from the reader sets ErrorState.
        /// </summary>
        private async Task<bool> TestPowderTestHead()
        {
            try
            {
                var xmHeadType = await _rfIdCtrl.GetRfIdStringParameter(_rfIdCtrl.DosingModulRfIdReaderId, RfIdParameters.HeadType);
                if (xmHeadType != XmAllowedHeadType)
                {
                    State = PowderTestState.InWrongHeadTypeState;
                    return false;
                }

                await RefreshDosages();

                if (RemainingDosages == 0)
                {
                    State = PowderTestState.InNoDosagesAvailableState;
                    return false;
                }

                if (RemainingDosages < 10)
                {
                    // Set while the state is not EnterPowderTestData, so the value passes its
                    // check against RemainingDosages and SetAsChanged does not mark it.
                    PowderTestRepeats = RemainingDosages;
                    State = PowderTestState.InDosagesLess10State;
                    return false;
                }
            }
            catch (Exception)
            {
                State = PowderTestState.ErrorState;
                return false;
            }

            // Reached only with RemainingDosages of at least 10, so 10 passes validation; the flag
            // is cleared because these defaults are not user edits.
            PowderTestRepeats = 10;
            _dataChanged = false;
            return true;
        }

        /// <summary>
        /// Retries after an error: statistics and result rows are cleared and the test returns to
        /// preparation; called from any other state it throws.
        /// </summary>
        public void Repeat()
        {
            switch (State)
            {
                case PowderTestState.ErrorState:
                case PowderTestState.SetZeroErrorState:
                    ResetStatistics();
                    State = PowderTestState.InPreparationState;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Mirrors the motor controller state into State. Running saves the current step, Ready
        /// restores it, Error and WrongParameter move to ErrorState, and the test-related states
        /// leave State as it is.
        /// </summary>
        private void OnMotorStateChanged(object sender, EventArgs e)
        {
            switch (_motorDevicesCtrl.MotorDevicesCtrlState)
            {
                case MotorDevicesCtrlState.Running:
                    DeviceMessage = "";
                    _storedTestState = State;
                    State = PowderTestState.MotorMoving;
                    break;

                case MotorDevicesCtrlState.Ready:
                    DeviceMessage = "";
                    // If Ready arrives without a preceding Running, this restores the value saved
                    // at an earlier move, or the enum's default value.
                    State = _storedTestState;
                    break;

                case MotorDevicesCtrlState.Error:
                    DeviceMessage = _motorDevicesCtrl.DeviceMessage;
                    State = PowderTestState.ErrorState;
                    break;

                case MotorDevicesCtrlState.WrongParameter:
                    State = PowderTestState.ErrorState;
                    break;

                case MotorDevicesCtrlState.TestRunning:
                case MotorDevicesCtrlState.TestPassed:
                case MotorDevicesCtrlState.TestFailed:
                default:
                    return;
            }
        }

        /// <summary>
        /// Mirrors the RFID controller state: a read in progress shows RfIdDataReading and Ready
        /// moves to EnterPowderTestData, so data entry follows a completed read.
        /// </summary>
        private void OnRfIdStateChanged(object sender, EventArgs e)
        {
            switch (_rfIdCtrl.RfIdCtrlState)
            {
                case RfIdCtrlState.Running:
                    DeviceMessage = "";
                    State = PowderTestState.RfIdDataReading;
                    break;

                case RfIdCtrlState.Ready:
                    DeviceMessage = "";
                    State = PowderTestState.EnterPowderTestData;
                    break;

                case RfIdCtrlState.Error:
                    DeviceMessage = _rfIdCtrl.DeviceMessage;
                    State = PowderTestState.ErrorState;
                    break;

                case RfIdCtrlState.WrongParameter:
                    State = PowderTestState.ErrorState;
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Property setters run validation, so RemainingDosages is set before PowderTestRepeats.
        /// Both controllers share the activity's CancellationTokenSource, and their state events
        /// are subscribed here.
        /// </summary>
        public PowderTestActivity(ISicsClient sicsClient,
                                IModularBalance modularBalance,
                                ICore core,
                                ITestSpecificationProvider testSpecificationProvider,
                                IBalanceModeManager balanceModeManager,
                                IDraftShieldDoors draftShieldDoors,
                                IRecordService recordService)
        {
            _recordService = recordService;
            _sicsClient = sicsClient;
            _modularBalance = modularBalance;
            _testSpecificationProvider = testSpecificationProvider;
            _core = core;
            _balanceModeManager = balanceModeManager;
            _draftShieldDoors = draftShieldDoors;
            // Goes through the validating setter; 1.0 has one decimal place and lies within 0.1 to
            // 40.
            PowderTestTolerance = 1.0M;
            DoseTimeLimit = 70;
            RemainingDosages = 1;
            PowderTestRepeats = 1;
            AverageDoseTimeStr = "0 " + Balance.Properties.Text.SecondUnit;
            PowderTestDosages = new ReadOnlyObservableCollection<IPowderTestDosage>(_powderTestDosages);
            PowderTestResults = new ReadOnlyObservableCollection<IPowderTestResults>(_powderTestResults);
            Result = ExecutorResult.None;
            _motorDevicesCtrl = new MotorDevicesCtrl(sicsClient, modularBalance, CancellationTokenSource);
            _motorDevicesCtrl.MotorStateChanged += OnMotorStateChanged;
            _rfIdCtrl = new RfIdCtrl(sicsClient, CancellationTokenSource);
            _rfIdCtrl.RfIdStateChanged += OnRfIdStateChanged;
        }

        /// <summary>
        /// Requires an established core connection and rejects a DSM unit the repeatability
        /// specification cannot handle before anything else runs.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.ConnectionEstablished)
            {
                throw new ConnectionRequiredException();
            }
            // Removing before adding keeps exactly one subscription even when activation runs
            // again after OnDeactivate.
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            _motorDevicesCtrl.MotorStateChanged += OnMotorStateChanged;

            try
            {
                // The returned specification is not kept; the call is made so that an
                // UnsupportedUnitException surfaces as an InvalidOperationException with a
                // user-facing message.
                await _testSpecificationProvider.GetRepeatabilitySpecification(cancellationToken);
            }
            catch (UnsupportedUnitException e)
            {
                throw new InvalidOperationException(Balance.Properties.Text.UnitDefinedInDsmNotSupported, e);
            }

            // set default for ionizer to match the activated ionizer
            var hasIonizer = await _modularBalance.HasIonizer(CancellationTokenSource.Token);
            if (hasIonizer)
            {
                // The field is written directly, so no change notification is raised and the data
                // is not marked changed.
                _selectedIonizerSetting = Ionizer.WithIonizer;
            }
            else
            {
                _selectedIonizerSetting = Ionizer.WithoutIonizer;
            }

            try
            {
                _testSpecification = await _testSpecificationProvider.GetSpecification(cancellationToken);
            }
            catch (Exception)
            {
                // ignore for the case that there is no specification given
            }

            // 0.05 g is formatted in the specification unit, or in mg when no specification was
            // loaded; _targetWeight holds the same 50 mg target.
            TargetWeightStr = new Weight(0.05M, Unit.g).ToString(_testSpecification?.Unit ?? Unit.mg, true, true);

            _balanceStartStatus = await RecordHelper.GetBalanceStatusAtStartAsync(_modularBalance, cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Runs after activation: sets DsmUnit before resetting statistics so the reset strings use
        /// it, puts the balance in DigiDos mode, homes the devices, waits for the display unit to
        /// match, detects an auto sampler and opens the draft shield doors when there is none.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            DsmUnit = _testSpecification?.Unit ?? Unit.mg;
            ResetStatistics();
            try
            {
                await _balanceModeManager.EnsureModeAsync(BalanceMode.DigiDos, (state) =>
                {
                    // The callback reports the mode setup state; ReadyToFinish set here is
                    // replaced by InPreparationState below once the unit check succeeds.
                    State = (state == BalanceModeManagerState.ModeSetupRequired ? PowderTestState.BalanceModeNotReady : PowderTestState.ReadyToFinish);
                }, cancellationToken);
            }
            catch (Exception)
            {
                // ignored speeds up testing with simulation dll.
            }

            try
            {
                await _motorDevicesCtrl.MoveAllDevicesToHome();
            }
            catch (Exception)
            {
                // ignored speeds up testing with simulation dll.
            }

            try
            {
                // A mismatching display unit blocks in WaitForCorrectUnitAsync until it matches or
                // cancellation is requested; if any step here throws, State keeps its earlier
                // value.
                var unit = await _modularBalance.GetDisplayUnitAsync(cancellationToken);
                if (unit != DsmUnit)
                {
                    State = PowderTestState.WrongUnitState;
                    await WaitForCorrectUnitAsync(cancellationToken);
                }
                State = PowderTestState.InPreparationState;
            }
            catch (Exception)
            {
                // ignored speeds up testing with simulation dll.
            }

            try
            {
                var hasAutoSampler = await _modularBalance.HasAutoSampler(cancellationToken);
                HasAutoSampler = hasAutoSampler;
            }
            catch (Exception)
            {
                // ignored speeds up testing with simulation dll.
            }

            // Doors are opened for manual access only without an auto sampler; DoDose closes them
            // around dosing.
            if (!HasAutoSampler)
            {
                await _draftShieldDoors.Open(DraftShieldDoor.Front, cancellationToken);
                await _draftShieldDoors.Open(DraftShieldDoor.Back, cancellationToken);
            }

            await base.OnActivatedAsync(cancellationToken);
        }

        private async Task<bool> BalanceUnitIsSupportedAsync(CancellationToken cancellationToken)
        {
            var unit = await _modularBalance.GetDisplayUnitAsync(cancellationToken);

            return unit.IsSupported();
        }

        /// <summary>
        /// Remaining doses are the RFID dosing limit minus doses already used; zero used marks the
        /// head as unused, so CreateResult labels its first dose with P.
        /// </summary>
        private async Task RefreshDosages()
        {
            var dosingLimit = await _rfIdCtrl.GetIntGetRfIdParameter(_rfIdCtrl.DosingModulRfIdReaderId, RfIdParameters.DosingLimit);
            var numberOfDoses = await _rfIdCtrl.GetIntGetRfIdParameter(_rfIdCtrl.DosingModulRfIdReaderId, RfIdParameters.NumberOfDosages);
            _isUnusedHead = numberOfDoses == 0;
            RemainingDosages = dosingLimit - numberOfDoses;
        }

        /// <summary>
        /// Cancel unsubscribes from both controllers and homes the devices through a fresh motor
        /// controller that has no handler attached, so its moves do not rewrite State. Both
        /// controller fields are null afterward, so LockHead, UnlockHead and the lift methods must
        /// not be called after cancellation.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            Result = ExecutorResult.Cancelled;
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            _rfIdCtrl.RfIdStateChanged -= OnRfIdStateChanged;
            _motorDevicesCtrl = null;
            _motorDevicesCtrl = new MotorDevicesCtrl(_sicsClient, _modularBalance, CancellationTokenSource);
            try
            {
                await _motorDevicesCtrl.MoveAllDevicesToHome();
            }
            catch (Exception)
            {
                // ignored speeds up testing with simulation dll.
            }
            _motorDevicesCtrl = null;
            _rfIdCtrl = null;
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Homes all devices, writes the record only if the test reached ReadyToFinish, marks the
        /// test Finished, drops the motor controller and raises completion; failures while homing
        /// are ignored.
        /// </summary>
        private async Task Finish()
        {
            try
            {
                await _motorDevicesCtrl.MoveAllDevicesToHome();
            }
            catch (Exception)
            {
                // ignored speeds up testing with simulation dll.
            }

            if (State == PowderTestState.ReadyToFinish)
            {
                await CreateRecord(CancellationTokenSource.Token);
            }

            State = PowderTestState.Finished;

            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            _motorDevicesCtrl = null;

            RaiseCompleted();
        }

        #region helper method to create result and feed bindings

        /// <summary>
        /// Zeros the bound statistics, which also reformats their strings in DsmUnit, and empties
        /// both collections.
        /// </summary>
        private void ResetStatistics()
        {
            Average = new Weight(0.0M);
            StandardDeviation = new Weight(0.0M);
            MinValue = new Weight(0.0M);
            MaxValue = new Weight(0.0M);
            DosedValue = new Weight(0.0M);
            _powderTestDosages.Clear();
            _powderTestResults.Clear();
        }

        /// <summary>
        /// Turns one four-field response into a dosage row: field 1 is the value, field 2 its unit,
        /// field 3 the duration in whole seconds, and field 0 is not read. Example with a 5 %
        /// tolerance: the target is 0.05 g and the upper limit 0.0525 g, so 0.0510 g is within
        /// tolerance, while 0.0499 g is out because any value below the target also fails.
        /// </summary>
        private void CreateResult(IReadOnlyList<string> data)
        {
            _actDosageCounter++;
            PowderTestDosage item = new PowderTestDosage();
            item.DosedValue = Weight.FromString(data[1] + " " + data[2], CultureInfo.InvariantCulture);
            item.DosedValueString = item.DosedValue.ToString(DsmUnit, true, true);
            item.DosageDurationString = data[3];
            item.DosageTimestamp = DateTime.Now.ToString("T");
            // On an unused head the first dosage is shown as P 1 and the counter is stepped back,
            // so it does not count toward PowderTestRepeats; the next dosage is labelled 1.
            if (_isUnusedHead)
            {
                item.DosageIndexString = "P " + _actDosageCounter;
                _actDosageCounter--;
                _isUnusedHead = false;
            }
            else
            {
                item.DosageIndexString = _actDosageCounter.ToString();
            }
            Weight targetWeightInMg = new Weight(_targetWeight, Unit.mg);
            // Deviation is the dosed value minus the target in grams, kept at the dosed value's
            // decimals.
            item.Deviation = new Weight((item.DosedValue.Gram - targetWeightInMg.Gram), item.DosedValue.Decimals);
            item.DeviationString = item.Deviation.ToString(_dsmUnit, true, true);
            Weight upperLimit = new Weight((0.05M * PowderTestTolerance * 0.01M) + targetWeightInMg.Gram, Unit.g);
            if (item.DosedValue.Gram > upperLimit.Gram || item.DosedValue.Gram < targetWeightInMg.Gram)
            {
                item.IsDosedValueNotInTolerance = true;
            }
            else
            {
                item.IsDosedValueNotInTolerance = false;
            }
            // The duration must parse as an integer, or int.Parse throws FormatException; a
            // duration above DoseTimeLimit, 70 s by default, is flagged.
            item.IsDosageTimeNotInTolerance = int.Parse(item.DosageDurationString) > DoseTimeLimit;

            _powderTestDosages.Add(item);

            //Calculate average time
            int totalSeconds = 0;
            List<Weight> dosedValues = new List<Weight>();
            // Statistics are rebuilt from all rows on each response, skipping rows whose index
            // contains P.
            foreach (IPowderTestDosage powderTestDosage in _powderTestDosages)
            {
                if (!powderTestDosage.DosageIndexString.Contains("P"))
                {
                    dosedValues.Add(powderTestDosage.DosedValue);
                    totalSeconds += int.Parse(powderTestDosage.DosageDurationString);
                }
            }

            if (dosedValues.Count > 0)
            {
                //Update bindings
                Average = dosedValues.Average();
                // With a single counted dose, StandardDeviation keeps its previous value.
                if (dosedValues.Count > 1)
                {
                    StandardDeviation = dosedValues.StandardDeviation();
                }
                MinValue = dosedValues.Min();
                MaxValue = dosedValues.Max();

                // Example: durations of 30 and 41 s give 35.5 s, formatted with one decimal in the
                // current culture.
                AverageDoseTimeStr = (string.Format("{0:0.0}", (double)totalSeconds / (double)dosedValues.Count) + " " + Balance.Properties.Text.SecondUnit);
            }
        }

        private string CreateWeightString(Weight weight, Unit unit)
        { return weight.ToString(unit, true, true); }
        #endregion

        /// <summary>
        /// Polls the display unit every 500 ms; Task.Delay throws OperationCanceledException once
        /// the passed token is cancelled.
        /// </summary>
        private async Task WaitForCorrectUnitAsync(CancellationToken cancellationToken)
        {
            while (!CancellationTokenSource.Token.IsCancellationRequested && await _modularBalance.GetDisplayUnitAsync(cancellationToken) != DsmUnit)
            {
                await Task.Delay(500, cancellationToken);
            }
        }

        /// <summary>
        /// Runs the dosing sequence: clears the previous rows, checks the connection and unit,
        /// closes the doors, zeros the balance, then sends one dosing command per iteration until
        /// PowderTestRepeats counted dosages have arrived or State becomes ErrorState. On success
        /// it homes the devices, sets Result from the standard deviation and builds the result
        /// table, ending in ReadyToFinish.
        /// </summary>
        private async Task DoDose(CancellationToken cancellationToken)
        {
            Result = ExecutorResult.None;

            _actDosageCounter = 0;
            // Rows are cleared, but Average and the other statistics keep their old values until
            // the first response arrives.
            _powderTestDosages.Clear();
            _powderTestResults.Clear();

            if (_core.CoreState != CoreState.ConnectionEstablished)
            {
                throw new ConnectionRequiredException();
            }

            if (_core.CoreState != CoreState.ConnectionEstablished)
            {
                State = PowderTestState.ErrorState;
                Result = ExecutorResult.Failed;
                return;
            }

            var unitIsCorrect = await BalanceUnitIsSupportedAsync(cancellationToken);
            // An unsupported display unit stops the run before the doors move; Proceed from
            // WrongUnitState rechecks it.
            if (!unitIsCorrect)
            {
                State = PowderTestState.WrongUnitState;
                return;
            }

            if (!HasAutoSampler)
            {
                await _draftShieldDoors.Close(DraftShieldDoor.Front, CancellationTokenSource.Token);
                await _draftShieldDoors.Close(DraftShieldDoor.Back, CancellationTokenSource.Token);
            }

            try
            {
                // Doors are closed before zeroing; a zeroing failure leaves them closed and stops
                // in SetZeroErrorState, from which Repeat restarts preparation or Proceed
                // finishes.
                State = PowderTestState.InZeroingState;
                await _modularBalance.SetBalanceToZeroAsync(cancellationToken);
            }
            catch (Exception)
            {
                State = PowderTestState.SetZeroErrorState;
                return;
            }

            // The counter advances only inside CreateResult, called for each four-field response,
            // so a command that delivers none leads to another command. Motor or RFID events that
            // set ErrorState also end the loop.
            while (_actDosageCounter < PowderTestRepeats && State != PowderTestState.ErrorState)
            {
                try
                {
                    State = PowderTestState.DosingState;
                    // Each response line goes to OnNewResponse while the command runs; the timeout
                    // of 500000 ms is 500 s.
                    var command = new ListReadCommand(_sicsClient, OnNewResponse, "XM0059")
                    {
                        TimeoutMs = 500000
                    };
                    // Tolerance is sent in invariant culture so its decimal point does not depend
                    // on the UI language; ionizer and lift end position are sent as their enum
                    // integer values.
                    await command.AddArgumentNoQuotes(" ").
                           AddArgument(PowderTestTolerance.ToString(CultureInfo.InvariantCulture)).
                           AddArgument((int) SelectedIonizerSetting).
                           AddArgument((int) SelectedDosingLiftEndPositionSetting).
                           AddArgument(1).
                           ExecuteAsync(cancellationToken);
                }
                catch (Exception e)
                {
                    // Any exception from the command ends the run in ErrorState with Result
                    // Failed; the doors are not reopened on this path.
                    DeviceMessage = e.Message;
                    State = PowderTestState.ErrorState;
                    Result = ExecutorResult.Failed;
                    return;
                }
                _dataChanged = true;
            }

            // Doors reopen after the loop whether it ended by count or by ErrorState.
            if (!HasAutoSampler)
            {
                await _draftShieldDoors.Open(DraftShieldDoor.Front, CancellationTokenSource.Token);
                await _draftShieldDoors.Open(DraftShieldDoor.Back, CancellationTokenSource.Token);
            }
            if (State != PowderTestState.ErrorState)
            {

                try
                {
                    // A homing failure sets ErrorState and Failed, but the lines below still run
                    // and set Result and State again.
                    await _motorDevicesCtrl.MoveAllDevicesToHome();
                }
                catch (Exception e)
                {
                    DeviceMessage = e.Message;
                    State = PowderTestState.ErrorState;
                    Result = ExecutorResult.Failed;
                }

                // The limit is PowderTestTolerance percent of 0.05 g; 1.0 gives 0.0005 g, and a
                // larger standard deviation fails the test.
                var tolerance = new Weight(0.05m * PowderTestTolerance * 0.01M, Unit.g);
                Result = StandardDeviation > tolerance ? ExecutorResult.Failed : ExecutorResult.Performed;
                CreatePowderTestResults();
                State = PowderTestState.ReadyToFinish;
            }
        }

        /// <summary>
        /// Builds six table rows in order: standard deviation against the limit, mean against the
        /// target, count of doses outside target tolerance, count of doses outside the time limit,
        /// an empty spacer, and the overall result, which fails if any earlier row failed.
        /// P-labelled rows are left out of the counts.
        /// </summary>
        private void CreatePowderTestResults()
        {
            PowderTestResults results = new PowderTestResults();

            int countTimes = 0;
            int countDosedWeight = 0;
            bool hasError = false;

            //Count DosingTimesNotInTolarance and DosedValueNotInTolarance and whether overall test resulted
            foreach (IPowderTestDosage powderTestDosage in _powderTestDosages)
            {
                if (!powderTestDosage.DosageIndexString.Contains("P"))
                {
                    if (powderTestDosage.IsDosedValueNotInTolerance)
                    {
                        countDosedWeight++;
                    }
                    if (powderTestDosage.IsDosageTimeNotInTolerance)
                    {
                        countTimes++;
                    }
                }
            }

            Weight toleranceLimit;
            results.ParameterText = Balance.Properties.Text.StandardDeviation;
            results.ValueString = StandardDeviationString;
            // Same limit as in DoSose's result check, kept at the standard deviation's decimals;
            // it is reused as the limit for the mean row.
            toleranceLimit = new Weight(0.05M * PowderTestTolerance * 0.01M, StandardDeviation.Decimals);
            results.ToleranceLimitString = CreateWeightString(toleranceLimit, DsmUnit);

            results.HasError = StandardDeviation > toleranceLimit;

            if (results.HasError)
            {
                hasError = true;
            }
            results.PassedNotPassedString = results.HasError ? Balance.Properties.Text.ChecklistResultFail : Balance.Properties.Text.ChecklistResultPass;
            _powderTestResults.Add(results);

            //Create results for tablet
            results = new PowderTestResults();
            results.ParameterText = Properties.DaVinciText.MeanDosedWeight;
            results.ToleranceLimitString = CreateWeightString(toleranceLimit, DsmUnit);

            Weight targetWeight = new Weight(_targetWeight, Unit.mg);
            results.ValueString = CreateWeightString(Average, DsmUnit);
            // The mean passes when the absolute difference between the rounded target and the
            // rounded average is at most the rounded limit.
            results.HasError = !(Math.Abs(targetWeight.RoundedValue - Average.RoundedValue) <= toleranceLimit.RoundedValue);

            if (results.HasError)
            {
                hasError = true;
            }
            results.PassedNotPassedString = results.HasError ? Balance.Properties.Text.ChecklistResultFail : Balance.Properties.Text.ChecklistResultPass;
            _powderTestResults.Add(results);

            //Create results for tablet
            results = new PowderTestResults();
            results.ParameterText = Properties.DaVinciText.DosesOutsideTargetTolerance;
            results.ToleranceLimitString = "0";

            results.ValueString = countDosedWeight.ToString();
            if (countDosedWeight > 0)
            {
                results.PassedNotPassedString = Balance.Properties.Text.ChecklistResultFail;
                results.HasError = true;
                hasError = true;
            }
            else
            {
                results.PassedNotPassedString = Balance.Properties.Text.ChecklistResultPass;
            }
            _powderTestResults.Add(results);

            //Create results for tablet
            results = new PowderTestResults();
            results.ParameterText = Properties.DaVinciText.DosesOutsideTimeLimit;
            results.ToleranceLimitString = "0";

            results.ValueString = countTimes.ToString();
            if (countTimes > 0)
            {
                results.PassedNotPassedString = Balance.Properties.Text.ChecklistResultFail;
                results.HasError = true;
                hasError = true;
            }
            else
            {
                results.PassedNotPassedString = Balance.Properties.Text.ChecklistResultPass;
            }
            _powderTestResults.Add(results);

            //Create empty results for tablet for spacing between dosed and total test results
            results = new PowderTestResults();
            _powderTestResults.Add(results);

            //Create results for tablet
            results = new PowderTestResults();
            results.ParameterText = Properties.DaVinciText.OverallPassFail;
            results.HasError = hasError;
            results.PassedNotPassedString = hasError ? Balance.Properties.Text.ChecklistResultFail : Balance.Properties.Text.ChecklistResultPass;
            _powderTestResults.Add(results);
        }

        /// <summary>
        /// Rejects values outside minValue to maxValue or with more decimal places than allowed;
        /// messages show the bound with the current culture's decimal separator.
        /// </summary>
        private void TestDecimalValue(decimal value, decimal minValue, decimal maxValue, int maxDecimalPlaces)
        {
            if (value < minValue)
            {
                string minValueString = minValue.ToString(CultureInfo.InvariantCulture).Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                throw new ArgumentException(string.Format(Properties.DaVinciText.InputValueMustBeGreaterOrEqual, minValueString));
            }

            if (value > maxValue)
            {
                string maxValueString = maxValue.ToString(CultureInfo.InvariantCulture).Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                throw new ArgumentException(string.Format(Properties.DaVinciText.InputValueMustBeSmallerOrEqual, maxValueString));
            }

            // On a little-endian platform, byte 2 of the decimal's flags word is its scale, the
            // count of stored digits after the point, so 1.0 has scale 1 and 1.00 has scale 2
            // although the two are equal.
            var bytes = BitConverter.GetBytes(decimal.GetBits(value)[3]);
            if (bytes[2] > maxDecimalPlaces)
            {
                throw new ArgumentException(String.Format(Balance.Properties.Text.MaxDecimalPlacesAllowed, maxDecimalPlaces.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Throws with the given message template formatted with the bound that was violated.
        /// </summary>
        private void TestIntValue(int value, int minValue, int maxValue, string toLow, string toHigh)
        {
            if (value < minValue)
            {
                throw new ArgumentException(string.Format(toLow, minValue));
            }

            if (value > maxValue)
            {
                throw new ArgumentException(string.Format(toHigh, maxValue));
            }
        }

        /// <summary>
        /// Response callback for the dosing command: a single-field line is ignored, a four-field
        /// line becomes a dosage row, and any other count throws ResponseParsingException.
        /// </summary>
        private void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data.Count == 1)
            {
                return;
            }
            if (data.Count != 4)
            {
                throw new ResponseParsingException();
            }
            CreateResult(data);
        }
        /// <summary>
        /// These wrappers forward to the motor controller and need it to be non-null, which no
        /// longer holds after Finish or OnCancelAsync.
        /// </summary>
        public async Task LockHead() { await _motorDevicesCtrl.LockHead(); }

        public async Task UnlockHead() { await _motorDevicesCtrl.UnlockHead(); }

        public async Task MoveLiftToHomePosition() { await _motorDevicesCtrl.MoveLiftToHomePos(); }

        public async Task MoveLiftToSafePosition() { await _motorDevicesCtrl.MoveLiftToSafePos(); }

        /// <summary>
        /// The controller is already null after Finish or cancellation, hence the check.
        /// </summary>
        protected override void OnDeactivate()
        {
            if (_motorDevicesCtrl != null)
            {
                _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            }
            base.OnDeactivate();
        }

        protected static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Writes the record: start and end balance status, test settings, one row per dosage
        /// including P rows, overall statistics and the result table. A failure while building the
        /// parts is swallowed, and FinishRecord runs in every case.
        /// </summary>
        private async Task CreateRecord(CancellationToken cancellationToken)
        {
            try
            {
                _recordService.StartRecord(GetType().FullName);
                _recordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
                _recordService.AppendPart(_balanceStartStatus);
                _recordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(_modularBalance, cancellationToken));

                var parameters = new FormattedResult();

                parameters.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });

                parameters.AppendParameter(new Parameter { Key = "DaVinci:DoseTargetWeight", Value = TargetWeightStr });
                parameters.AppendParameter(new Parameter { Key = "DaVinci:RemainingDosages", Value = RemainingDosages.ToString() });
                parameters.AppendParameter(new Parameter { Key = "DaVinci:PowderTestRepeats", Value = PowderTestRepeats.ToString() });
                // Tolerance is shown here in the current culture, unlike the invariant form sent
                // to the balance.
                parameters.AppendParameter(new Parameter { Key = "DaVinci:PowderTestTolerance", Value = PowderTestTolerance.ToString(CultureInfo.CurrentCulture) + " " + Balance.Properties.Text.Percent });

                parameters.AppendParameter(new Parameter { Key = "DaVinci:Ionizer", Value = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(SelectedIonizerSetting)) });

                parameters.AppendParameter(new Parameter { Key = "DaVinci:DoseTimeLimit", Value = DoseTimeLimit + " " + Balance.Properties.Text.SecondUnit });

                parameters.AppendTitle(new Title { Key = "Balance:MeasurementResults" });

                parameters.AppendTableHeader(new TableHeader { Keys = new[] { "Balance:Measurement", "DaVinci:DosedWeight", "Balance:Deviation", "DaVinci:DoseTime", "Balance:Timestamp" } });

                foreach (IPowderTestDosage ptd in _powderTestDosages)
                {
                    parameters.AppendTableRow(new TableRow { Values = new[] { ptd.DosageIndexString, ptd.DosedValueString, ptd.DeviationString, ptd.DosageDurationString, ptd.DosageTimestamp } });
                }

                parameters.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
                parameters.AppendParameter(new Parameter { Key = "Balance:Mean", Value = AverageString });
                parameters.AppendParameter(new Parameter { Key = "Balance:Min", Value = MinValueString });
                parameters.AppendParameter(new Parameter { Key = "Balance:Max", Value = MaxValueString });
                parameters.AppendParameter(new Parameter { Key = "DaVinci:AverageDoseTime", Value = AverageDoseTimeStr });
                parameters.AppendTitle(new Title { Key = "" });

                parameters.AppendTableHeader(new TableHeader { Keys = new[] { "DaVinci:Parameter", "DaVinci:Value", "DaVinci:ToleranceLimit", "DaVinci:Result" } });

                // The test result fails if any table row has HasError, the overall row included,
                // so it agrees with the overall row.
                bool passed = true;
                foreach (IPowderTestResults result in _powderTestResults)
                {
                    if (result.HasError)
                    {
                        passed = false;
                    }
                    parameters.AppendTableRow(new TableRow { Values = new[] { result.ParameterText, result.ValueString, result.ToleranceLimitString, result.PassedNotPassedString } });
                }
                parameters.AppendParameter(new TranslatableParameter { Key = "Balance:TestResult", Value = passed ? Balance.Properties.Text.TestResultPassed : Balance.Properties.Text.TestResultFailed });

                _recordService.AppendPart(parameters);
            }
            catch
            {
                // ignored
            }

            _recordService.FinishRecord(null);
        }

    }

}
