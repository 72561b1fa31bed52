/*
 * Guides an operator through a balance levelling check: a load is placed on the pan centre and
 * then on each of four corner positions, and the stable readings are compared. RunAsync polls
 * RunStateMachine every 200 ms for the automatic transitions: zeroing, detecting a load or an
 * empty pan, and taking a stable reading. Proceed, Finish and Reset are called from outside to
 * confirm operator steps, end the run or abort it. Both sides share State and the volatile
 * _asyncRequest. After the screw-turn steps, Proceed compares the four corner readings with the
 * centre and either finishes or clears the readings and starts over. On Finished, CreateRecord
 * writes a record from the start status captured in OnInitializeAsync, the end status and a text
 * layout of the five readings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using System.Threading.Tasks;
using System.Threading;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity
{
    public class LevelSensitivityAdjustmentActivity
        : StartableActivity
    {
        /// <summary>
        /// Pending request shared between the polling loop and callers of Proceed and Reset. It is
        /// volatile so the loop reads the latest value written from another thread. Reset ends the
        /// loop at its next check; TakeWeight is set by Proceed and by unstable reads.
        /// </summary>
        private volatile AsyncRequest _asyncRequest;
        private readonly IBalance _balance;
        protected readonly ICore _core;
        protected readonly ITestSpecificationProvider _testSpecificationProvider;
        /// <summary>
        /// Balance and adjustment status captured by StatusStartRecord during initialisation;
        /// CreateRecord writes them first into the record.
        /// </summary>
        private NamedRecordPart _startCondition;
        private NamedRecordPart _startAdjustmentCondition;
        /// <summary>
        /// Created with count zero at the start of each run and released by Finish. It is disposed
        /// and nulled when RunAsync leaves, so it is null between runs.
        /// </summary>
        private SemaphoreSlim _semaphore;
        private readonly IRecordService _recordService;
        protected readonly IWeightProvider WeightProvider;
        #region Properties

        public override string Name
        {
            get { return Properties.Text.LevelSensitivity; }
        }

        private LevelSensitivityAdjustmentState _state;
        public LevelSensitivityAdjustmentState State
        {
            get { return _state; }
            // Raises PropertyChanged only on an actual change, so assigning the same state again
            // raises nothing.
            protected set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        private ErrorState _errorState;
        public ErrorState ErrorState
        {
            get
            {
                return _errorState;
            }
            // Public setter. RunAsync resets this to NoError at the start of each run and sets
            // InstrumentBusy when a run fails without cancellation.
            set
            {
                if (value != _errorState)
                {
                    _errorState = value;
                    RaisePropertyChanged(nameof(ErrorState));
                }
            }
        }
        private Weight referenceWeight;
        private Unit displayUnit;

        #region IBalanceAdjustmentActivity

        protected IBalance Balance
        {
            get { return _balance; }
        }

        public override bool HasUnsavedData
        {
            // True in every state except AwaitingStart and Finished, that is, while a run is in
            // progress.
            get { return State != LevelSensitivityAdjustmentState.Finished && State != LevelSensitivityAdjustmentState.AwaitingStart; }
        }

        #region IBalanceLoadRequiredAdjustmentActivity

        /// <summary>
        /// Half of the sensitivity specification's reference weight, set in OnInitializeAsync. It
        /// is the load target and the base of the one-tenth tolerance used for both load and unload
        /// checks.
        /// </summary>
        public Weight ReferenceWeight
        {
            get { return referenceWeight; }
            protected set { referenceWeight = value; }
        }

        public Unit DisplayUnit
        {
            get { return displayUnit; }
            protected set { displayUnit = value; }
        }

        private Weight weightLeftRear;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even for the same value. Null
        /// means this position has not been read in the current pass.
        /// </summary>
        public Weight WeightLeftRear
        {
            get { return weightLeftRear; }
            set
            {
                weightLeftRear = value;
                RaisePropertyChanged(nameof(WeightLeftRear));
            }
        }

        private Weight weightLeftFront;
        public Weight WeightLeftFront
        {
            get { return weightLeftFront; }
            set
            {
                weightLeftFront = value;
                RaisePropertyChanged(nameof(WeightLeftFront));
            }
        }

        private Weight weightCenter;
        public Weight WeightCenter
        {
            get { return weightCenter; }
            set
            {
                weightCenter = value;
                RaisePropertyChanged(nameof(WeightCenter));
            }
        }

        private Weight weightRightRear;
        public Weight WeightRightRear
        {
            get { return weightRightRear; }
            set
            {
                weightRightRear = value;
                RaisePropertyChanged(nameof(WeightRightRear));
            }
        }

        private Weight weightRightFront;
        public Weight WeightRightFront
        {
            get { return weightRightFront; }
            set
            {
                weightRightFront = value;
                RaisePropertyChanged(nameof(WeightRightFront));
            }
        }

        /// <summary>
        /// Null while WeightLeftRear is null; otherwise the reading is formatted in the balance
        /// display unit. The four other string properties follow the same pattern.
        /// </summary>
        public string WeightLeftRearStr
        {
            get
            {
                return WeightLeftRear?.ToString(DisplayUnit, true);
            }
        }

        public string WeightLeftFrontStr
        {
            get
            {
                return WeightLeftFront?.ToString(DisplayUnit, true);
            }
        }

        public string WeightCenterStr
        {
            get
            {
                return WeightCenter?.ToString(DisplayUnit, true);
            }
        }

        public string WeightRightRearStr
        {
            get
            {
                return WeightRightRear?.ToString(DisplayUnit, true);
            }
        }

        public string WeightRightFrontStr
        {
            get
            {
                return WeightRightFront?.ToString(DisplayUnit, true);
            }
        }

        public string ResultString { get; protected set; } = string.Empty;

        #endregion

        #endregion


        #endregion

        #region Constructors

        /// <summary>
        /// core, recordService, testSpecificationProvider and weightProvider must be non-null, or
        /// ArgumentNullException is thrown before any field is set.
        /// </summary>
        public LevelSensitivityAdjustmentActivity(IBalance balance, ITestSpecificationProvider testSpecificationProvider, ICore core, IRecordService recordService, IWeightProvider weightProvider)
        {
            if (core == null)
                throw new ArgumentNullException(nameof(core));

            if (recordService == null)
                throw new ArgumentNullException(nameof(recordService));

            if (testSpecificationProvider == null)
                throw new ArgumentNullException(nameof(testSpecificationProvider));

            if (weightProvider == null)
                throw new ArgumentNullException(nameof(weightProvider));

            _balance = balance;
            _core = core;
            _testSpecificationProvider = testSpecificationProvider;
            _recordService = recordService;
            WeightProvider = weightProvider;
        }

        #endregion

        #region StartableActivity


        /// <summary>
        /// Prepares a run. It throws ConnectionRequiredException unless the core is connected, then
        /// loads the reference weight and display unit. It captures the start status for the record
        /// and moves to AwaitingStart before the base initialisation runs.
        /// </summary>
        protected async override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            #region check for valid connection
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();
            #endregion
            #region check for valid balance unit
            // Halves the specification value: a 200 g specification reference gives a 100 g load
            // target and, in RunStateMachine, a 10 g tolerance argument.
            referenceWeight = (await _testSpecificationProvider.GetSensitivitySpecification(cancellationToken)).ReferenceWeight / 2;
            displayUnit = await Balance.GetDisplayUnitAsync(cancellationToken);
            // An unsupported unit only sets ErrorState and initialisation continues; RunAsync
            // later overwrites it with NoError.
            if (!displayUnit.IsSupported())
            {
                ErrorState = ErrorState.WrongBalanceUnit;
            }
            #endregion

            // Runs before any load is placed, so the record shows the balance status as it was at
            // the start.
            await StatusStartRecord(cancellationToken);

            State = LevelSensitivityAdjustmentState.AwaitingStart;

            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Runs one pass of the procedure. It resets the run state, then repeats RunStateMachine
        /// with a 200 ms pause until State is Finished or Reset was requested. Finished leads to a
        /// record and Success. Reset returns to AwaitingStart with cleared readings and Result left
        /// as Error, without a record.
        /// </summary>
        protected async override Task RunAsync(CancellationToken cancellationToken)
        {
            this.State = LevelSensitivityAdjustmentState.EmptyThePan;
            this._asyncRequest = AsyncRequest.None;
            // Error is the default outcome and stays unless the run finishes or is cancelled.
            this.Result = ExecutorResult.Error;
            this.ResultString = string.Empty;
            this.ErrorState = ErrorState.NoError;

            this._semaphore = new SemaphoreSlim(initialCount: 0);

            try
            {
                this._asyncRequest = AsyncRequest.None;
                // Start state machine
                while (State != LevelSensitivityAdjustmentState.Finished && _asyncRequest != AsyncRequest.Reset)
                {
                    await RunStateMachine(cancellationToken);
                    // Sets the polling rate. A cancelled token makes this delay throw
                    // OperationCanceledException, which ends the loop.
                    await Task.Delay(200, cancellationToken);
                }

                if (_asyncRequest == AsyncRequest.Reset)
                {
                    State = LevelSensitivityAdjustmentState.AwaitingStart;
                    InitializeWeightValues();

                    return;
                }


                if (State == LevelSensitivityAdjustmentState.Finished)
                {
                    // The record is written before Success is set. If CreateRecord fails, Result
                    // stays Error and the exception goes through the general catch.
                    await CreateRecord(cancellationToken);
                    this.Result = ExecutorResult.Success;
                    RaiseCompleted();
                    return;
                }
                State = LevelSensitivityAdjustmentState.AwaitingStart;
            }
            catch (OperationCanceledException)
            {
                // With a cancelled token the run is marked Failure and Finished, and the exception
                // is not rethrown, so the cleanup after finally raises Completed. An
                // OperationCanceledException without a cancelled token counts as Success and
                // leaves State unchanged.
                if (cancellationToken.IsCancellationRequested)
                {
                    this.Result = ExecutorResult.Failure;
                    this.State = LevelSensitivityAdjustmentState.Finished;
                }
                else
                {
                    this.Result = ExecutorResult.Success;
                }
            }
            catch (Exception)
            {
                // Other exceptions are always rethrown. Without cancellation the activity returns
                // to AwaitingStart and reports InstrumentBusy, so it can be started again.
                if (cancellationToken.IsCancellationRequested)
                {
                    this.Result = ExecutorResult.Failure;
                    this.State = LevelSensitivityAdjustmentState.Finished;
                }
                else
                {
                    this.Result = ExecutorResult.Error;
                    State = LevelSensitivityAdjustmentState.AwaitingStart;
                    ErrorState = ErrorState.InstrumentBusy;
                }
                throw;
            }
            finally
            {
                // Runs on every exit path, including the early returns, so a Finish call after the
                // run has no semaphore to release.
                this._semaphore?.Dispose();
                this._semaphore = null;
            }

            // Final Cleanup

            if (State == LevelSensitivityAdjustmentState.Finished)
                RaiseCompleted();
        }


        /// <summary>
        /// Virtual so a subclass can replace the balance zeroing; the state machine zeroes only
        /// through this method.
        /// </summary>
        protected virtual async Task SetBalanceToZeroAsync(CancellationToken cancellationToken)
        {
            await this._balance.SetBalanceToZeroAsync(cancellationToken);
        }

        #endregion

        /// <summary>
        /// Performs one tick: it reads the current State, queries the balance once or twice and
        /// moves at most one step forward or back. Load and Unload states only wait for a reading
        /// in range. The Read states then demand a second, stable sample before moving on, and step
        /// back if the first sample has left the range.
        /// </summary>
        protected async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // Clears any pending request at the start of each tick. A Reset that arrives during
            // the 200 ms delay is still seen by the loop check.
            _asyncRequest = AsyncRequest.None;
            IWeightSample currentWeight;
            switch (State)
            {
                #region Waiting for Zeroing
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Zeroing:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Zeroing:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Zeroing:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Zeroing:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Zeroing:
                    {
                        // Zeroing is a single awaited call; the next tick already works on the
                        // following state.
                        await this.SetBalanceToZeroAsync(cancellationToken);
                        State = GetNextStep(State);
                        break;
                    }
                #endregion
                #region Waiting for Weight on Balance
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Load:
                    {
                        currentWeight = await GetCurrentWeight(cancellationToken);
                        // IsInRange gets ReferenceWeight and a tenth of it; with a 100 g target
                        // the second argument is 10 g. With no reading, or one outside the range,
                        // the state is kept and the check repeats on the next tick.
                        if (currentWeight?.Reading != null && currentWeight.Reading.IsInRange(ReferenceWeight, new Weight(ReferenceWeight.Gram * (decimal)0.1)))
                        {
                            State = GetNextStep(State);
                        }
                        break;
                    }
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_LoadRead:
                    {
                        currentWeight = await GetCurrentWeight(cancellationToken);
                        if (currentWeight?.Reading != null && currentWeight.Reading.IsInRange(ReferenceWeight, new Weight(ReferenceWeight.Gram * (decimal)0.1)))
                        {
                            // Takes a fresh sample, so the stored value comes from a sample whose
                            // stability flag is checked, not from the detection sample.
                            currentWeight = await GetCurrentWeight(cancellationToken);
                            // A missing second sample is handled like an unstable one.
                            if (currentWeight?.Reading != null && currentWeight.IsStable)
                            {
                                // Only LoadRead states store a value; SetWeightValue maps the
                                // state to its pan position.
                                SetWeightValue(State, currentWeight.Reading);
                                //Send a signal.
                                Console.Beep(1000, 500);
                                State = GetNextStep(State);
                            }
                            else
                            {
                                // State stays the same, so the next tick samples again until a
                                // stable reading arrives.
                                _asyncRequest = AsyncRequest.TakeWeight;
                            }
                        }
                        else
                        {
                            // The load left the range, so GetPreviousStep moves back one state to
                            // wait for it again.
                            State = GetPreviousStep(State);
                        }
                        break;
                    }
                #endregion
                #region Waiting for Removing Weight from Balance
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Unload:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Unload:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Unload:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Unload:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Unload:
                    {
                        currentWeight = await GetCurrentWeight(cancellationToken);
                        // Empty-pan check centred on zero with the same one-tenth tolerance as
                        // loading, e.g. 10 g for a 100 g target.
                        if (currentWeight?.Reading != null && currentWeight.Reading.IsInRange(Weight.Zero, new Weight(ReferenceWeight.Gram * (decimal)0.1)))
                        {
                            State = GetNextStep(State);
                        }
                        break;
                    }
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_UnloadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_UnloadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_UnloadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_UnloadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_UnloadRead:
                    {
                        currentWeight = await GetCurrentWeight(cancellationToken);
                        if (currentWeight?.Reading != null && currentWeight.Reading.IsInRange(Weight.Zero, new Weight(ReferenceWeight.Gram * (decimal)0.1)))
                        {
                            currentWeight = await GetCurrentWeight(cancellationToken);
                            // Only stability is checked here because no value is stored after
                            // unloading.
                            if (currentWeight != null && currentWeight.IsStable)
                            {
                                //Send a signal.
                                Console.Beep(1000, 500);
                                State = GetNextStep(State);
                            }
                            else
                            {
                                _asyncRequest = AsyncRequest.TakeWeight;
                            }
                        }
                        else
                        {
                            State = GetPreviousStep(State);
                        }
                        break;
                    }
                    #endregion
            }
        }

        /// <summary>
        /// Clears all five readings. Used on Reset and when a new levelling pass begins after
        /// TurnIdentifiedScrews.
        /// </summary>
        private void InitializeWeightValues()
        {
            WeightCenter = null;
            WeightLeftRear = null;
            WeightLeftFront = null;
            WeightRightRear = null;
            WeightRightFront = null;
        }

        /// <summary>
        /// All readings of the state machine pass through here. Callers treat a null sample or a
        /// null Reading as no reading yet.
        /// </summary>
        protected virtual async Task<IWeightSample> GetCurrentWeight(CancellationToken cancellationToken)
        {
            return await WeightProvider.GetCurrentWeight(cancellationToken);
        }

        /// <summary>
        /// States other than the five LoadRead states are ignored, so nothing is stored for any
        /// other state.
        /// </summary>
        private void SetWeightValue(LevelSensitivityAdjustmentState state, Weight weight)
        {
            switch (state)
            {
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_LoadRead: WeightCenter = weight; break;
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_LoadRead: WeightLeftRear = weight; break;
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_LoadRead: WeightLeftFront = weight; break;
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_LoadRead: WeightRightRear = weight; break;
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_LoadRead: WeightRightFront = weight; break;
            }
        }

        /// <summary>
        /// The next step is simply the next enum value, so this relies on the enum members being
        /// declared in procedure order. Finished is never passed.
        /// </summary>
        private LevelSensitivityAdjustmentState GetNextStep(LevelSensitivityAdjustmentState state)
        {
            if (state == LevelSensitivityAdjustmentState.Finished)
                return state;
            return ++state;
        }

        /// <summary>
        /// Steps one enum value back; Awaiting_WeightCenter_Zeroing is the floor and returns
        /// itself.
        /// </summary>
        private LevelSensitivityAdjustmentState GetPreviousStep(LevelSensitivityAdjustmentState state)
        {
            if (state == LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Zeroing)
                return state;
            return --state;
        }


        /// <summary>
        /// Handles the operator's confirmation for the current State. Load and Unload states
        /// advance to their Read state at once and request a reading, while Read states only
        /// request one. Screw instructions advance in order, and the last screw step decides
        /// between BalanceLeveled and TurnIdentifiedScrews. AwaitingStart and unlisted states are
        /// left unchanged.
        /// </summary>
        public virtual void Proceed()
        {
            switch (State)
            {
                case LevelSensitivityAdjustmentState.AwaitingStart:
                    break;
                // Confirming an empty pan moves to the next state in enum order.
                case LevelSensitivityAdjustmentState.EmptyThePan:
                    State = GetNextStep(State);
                    break;



                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_Unload:

                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_Unload:

                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_Unload:

                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_Unload:

                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Load:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_Unload:
                    State = GetNextStep(State);
                    // Requests a reading along with the advance, so confirming does not wait for
                    // automatic load or unload detection.
                    _asyncRequest = AsyncRequest.TakeWeight;
                    break;



                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightCenter_UnloadRead:

                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftRear_UnloadRead:

                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightLeftFront_UnloadRead:

                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightRear_UnloadRead:

                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_LoadRead:
                case LevelSensitivityAdjustmentState.Awaiting_WeightRightFront_UnloadRead:
                    _asyncRequest = AsyncRequest.TakeWeight;
                    break;
                case LevelSensitivityAdjustmentState.TurnLeftScrewOneHalfClockwise:
                case LevelSensitivityAdjustmentState.TurnLeftScrewFullCounterClockwise:
                case LevelSensitivityAdjustmentState.TurnLeftScrewOneHalfClockwiseOrigPos:
                case LevelSensitivityAdjustmentState.TurnRightScrewFullClockwise:
                    State = GetNextStep(State);
                    break;
                case LevelSensitivityAdjustmentState.TurnRightScrewOneHalfCounterClockwiseOrigPos:
                    // Reads all five weights, so every LoadRead state must have stored a value in
                    // this pass before this step is confirmed.
                    State = IsBalanceLeveled() ? LevelSensitivityAdjustmentState.BalanceLeveled : LevelSensitivityAdjustmentState.TurnIdentifiedScrews;
                    break;
                case LevelSensitivityAdjustmentState.BalanceLeveled:
                    State = LevelSensitivityAdjustmentState.Finished;
                    break;
                case LevelSensitivityAdjustmentState.TurnIdentifiedScrews:
                    // Starts a new pass: the readings are cleared and the procedure returns to
                    // EmptyThePan.
                    InitializeWeightValues();
                    State = LevelSensitivityAdjustmentState.EmptyThePan;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The balance counts as leveled when no corner reads more than the centre; equal readings
        /// pass. Example: centre 100.02 g with corners 99.98, 100.01, 100.00 and 100.02 g passes,
        /// but a single corner at 100.03 g fails.
        /// </summary>
        private bool IsBalanceLeveled()
        {
            return WeightLeftRear.Gram <= WeightCenter.Gram && WeightLeftFront.Gram <= WeightCenter.Gram
                && WeightRightRear.Gram <= WeightCenter.Gram && WeightRightFront.Gram <= WeightCenter.Gram;
        }

        /// <summary>
        /// Ends the run from outside: the loop sees Finished at its next check, then RunAsync
        /// writes the record and reports Success. The semaphore exists only during a run, hence the
        /// null check.
        /// </summary>
        public virtual void Finish()
        {
            State = LevelSensitivityAdjustmentState.Finished;
            _semaphore?.Release();
        }

        /// <summary>
        /// Only flags the request. At its next loop check RunAsync returns to AwaitingStart and
        /// clears the readings, without writing a record.
        /// </summary>
        public virtual void Reset()
        {
            _asyncRequest = AsyncRequest.Reset;
        } 

        /// <summary>
        /// Captures balance and adjustment status at the start; CreateRecord depends on both parts
        /// being set here first.
        /// </summary>
        protected async Task StatusStartRecord(CancellationToken cancellationToken)
        {
            this._startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(this._balance, cancellationToken);
            this._startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(this._balance, cancellationToken);
        }

        /// <summary>
        /// Writes one record: the start parts, the end parts, then a header laid out like the pan
        /// positions. StartRecord comes first and FinishRecord last. An exception from the
        /// end-status calls is logged to the console and rethrown, so FinishRecord is not reached.
        /// </summary>
        protected virtual async Task CreateRecord(CancellationToken cancellationToken)
        {
            _recordService.StartRecord(this.GetType().FullName);
            _recordService.AppendPart(_startCondition);
            _recordService.AppendPart(_startAdjustmentCondition);
            try
            {
                _recordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(this._balance, cancellationToken));
                _recordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(this._balance, cancellationToken));
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                throw;
            }

            FormattedResult header = new FormattedResult();
            header.AppendParameter(new Parameter { Key = "", Value = "" });
            string spaces = "                    ";
            // PadLeft is called on each formatted reading, so all five readings must be set; each
            // value is right-aligned in 15 characters.
            string wCenterHeader = WeightCenterStr.PadLeft(15);
            string wLeftRearHeader = WeightLeftRearStr.PadLeft(15);
            string wLeftFrontHeader = WeightLeftFrontStr.PadLeft(15);
            string wRightRearHeader = WeightRightRearStr.PadLeft(15);
            string wRightFrontHeader = WeightRightFrontStr.PadLeft(15);
            // Each line is 15 + 20 + 15 = 50 characters. The rear readings sit left and right, the
            // centre reading sits in the middle line at columns 21 to 35, and the front readings
            // go below, mirroring the positions on the pan.
            string rearLine = wLeftRearHeader + spaces + wRightRearHeader;
            string middleLine = spaces + wCenterHeader;
            string frontLine = wLeftFrontHeader + spaces + wRightFrontHeader;
            header.AppendParameter(new Parameter { Key = rearLine, Value = "" });
            header.AppendParameter(new Parameter { Key = middleLine, Value = "" });
            header.AppendParameter(new Parameter { Key = frontLine, Value = "" });
            _recordService.AppendPart(header);
            _recordService.FinishRecord();
        }
    }
}
