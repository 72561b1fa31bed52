/*
 * Runs an eccentricity adjustment test on a connected balance as a polling state machine that
 * moves a test weight through a center reference and then the left, rear, right, front and center
 * positions. Initialization loads the eccentricity specification and the balance display unit into
 * the settings. RunAsync then calls RunStateMachine every 200 ms. Each pass takes the single
 * pending user request from AsyncRequest, reads the current weight sample and advances State.
 * Public methods such as TakeWeight only set AsyncRequest for the next pass. Samples build up in
 * the shared result object; Finish or Repeat writes a record.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.Balance.Adjustment.Eccentricity
{
#pragma warning disable
    /// <summary>
    /// Wires the eccentricity test to the balance, the core connection and the media manager,
    /// keeping one settings object and one result object for the whole lifetime of the activity.
    /// </summary>
    public class EccentricityAdjustmentActivity : EccentricityBaseActivity
    #region Member fields

    {
        private readonly ICore _core;
        private readonly IBalance _balance;
        private readonly IMediaManager _mediaManager;
        /// <summary>
        /// Set in OnActivateAsync from the balance's first I14 entry list; it stays false when
        /// reading that list fails.
        /// </summary>
        public bool HasDosingSystem;
        private Logger _logger = new Logger();
        /// <summary>
        /// Holds the specification, measurement unit, test weight, tolerance and
        /// ReferenceCenterWeight; its MeasurementUnit changes are relayed as DisplayUnit
        /// notifications.
        /// </summary>
        private readonly EccentricityAdjustmentBaseSettings _settings = new EccentricityAdjustmentBaseSettings();
        /// <summary>
        /// Collects the measurements and is always reset with the current tolerance and requested
        /// test count, so it must be reset again whenever the settings change.
        /// </summary>
        private readonly EccentricityAdjustmentResult _testResult = new EccentricityAdjustmentResult();

        public override IEccentricityBaseResult EccentricityResult => _testResult;
        public override IEccentricityBaseSettings Settings => _settings;
        public Weight ResultTolerance => Settings.Tolerance;
        /// <summary>
        /// Starts as Unit.None and is assigned only in Reset, from the unit the balance reports.
        /// </summary>
        public Unit DisplayUnit = Unit.None;

        #endregion

        #region Constructor and Initialization

        /// <summary>
        /// Rejects a null core, balance or media manager; the other dependencies go to the base
        /// activity.
        /// </summary>
        public EccentricityAdjustmentActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider, ICore core, IMediaManager mediaManager) : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider)
        {
            if (core == null) throw new ArgumentNullException(nameof(core));
            if (balance == null) throw new ArgumentNullException(nameof(balance));
            if (mediaManager == null) throw new ArgumentNullException(nameof(mediaManager));
            _core = core;
            _balance = balance;
            _mediaManager = mediaManager;
            // Subscribed once here, so every later change to the settings unit raises a
            // DisplayUnit notification.
            _settings.PropertyChanged += _settings_PropertyChanged;


        }

        /// <summary>
        /// Turns a MeasurementUnit change into a DisplayUnit change notification for bindings;
        /// other property names are ignored.
        /// </summary>
        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_settings.MeasurementUnit):
                    RaisePropertyChanged(nameof(DisplayUnit));
                    break;
            }
        }

        /// <summary>
        /// Prepares a fresh run: loads the specification, applies the display unit, resets settings
        /// and result, then leaves State waiting for settings confirmation, or InstrumentNotReady
        /// if the unit could not be read.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // A balance that is not connected stops initialization before any settings are
            // touched.
            if (_core.CoreState != CoreState.Connected) throw new ConnectionRequiredException();

            // Drops any request left over from an earlier run so the first state machine pass does
            // not act on it.
            AsyncRequest = AsyncRequest.None;
            this.PendingIssueProvider.ClearIssues();

            try
            {
                IEccentricitySpecification specData = await TestSpecificationProvider.GetEccentricitySpecification(cancellationToken);
                _settings.Specification = specData;
            }
            catch (UnsupportedUnitException e)
            {
                // An unsupported unit in the specification becomes an InvalidOperationException
                // carrying the localized message and the original exception.
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, e);
            }

            bool instrumentNotReady = false;
            try
            {
                var displayUnit = await GetDisplayUnitAsync(cancellationToken);

                // An unsupported balance unit is flagged as an error, but the test still carries
                // on in grams.
                if (!displayUnit.IsSupported())
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                    displayUnit = Unit.Gram;

                }

                _settings.SetMeasurementUnit(displayUnit);
            }

            catch (Exception e)
            {
                // Any failure while reading the unit marks the instrument as busy and not ready;
                // the flag lets the later state assignment be overridden again.
                ErrorState = ErrorState.InstrumentBusy;
                State = EccentricityState.InstrumentNotReady;
                instrumentNotReady = true;
                _logger.Error(e.Message);
            }

            // Raised after the unit is set so bindings on ResultTolerance read the tolerance for
            // the new unit.
            RaisePropertyChanged(nameof(ResultTolerance));

            // Defaults are applied after the specification and unit are set, and the result is
            // reset with the tolerance and test count those defaults give.
            _settings.ResetToDefaults();
            _testResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);
	    	// This overwrites the InstrumentNotReady state set in the catch, so the flag check
	    	// below has to put it back.
	    	State = EccentricityState.AwaitingSettingsConfirmation;
            if (instrumentNotReady)
            {
                State = EccentricityState.InstrumentNotReady;
            }
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Works out HasDosingSystem before activation finishes, then hands over to the base
        /// activation.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {         
                       
            try
            {
                // Only the first entry list is inspected; an empty collection throws here and
                // leads to the catch.
                List<string> premiun = this._balance.GetAllI14Entries()[0];
                if (premiun != null)
                {
                    // True when powder dosing is listed, or when liquid dosing is listed and the
                    // media manager reports that document as available; a null list leaves the
                    // flag unchanged.
                    this.HasDosingSystem = premiun.Contains("PowderDosing") || (premiun.Contains("LiquidDosing") && this._mediaManager.IsDocumentAvailable("QuantosServiceManualDocumentNumber"));                    
                }

            }
            catch (Exception)
            {
                this.HasDosingSystem = false;
            }          
            await base.OnActivateAsync(cancellationToken);
        }


        /// <summary>
        /// Returns to the settings confirmation state without calling the base method.
        /// </summary>
        protected override void OnDeactivate()
        {
            State = EccentricityState.AwaitingSettingsConfirmation;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Decides whether leaving now would lose work: modified settings always count,
        /// measurements count only while a test is in progress.
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                if (_settings.HasModifications)
                {
                    return true;
                }

                // In setup, mode switch, empty pan and finished states any measurements are either
                // not started or already recorded.
                if (State == EccentricityState.AwaitingSettingsConfirmation || State == EccentricityState.AwaitingApprovedModeSwitch
                                                                            || State == EccentricityState.AwaitingPanEmptyConfirmation || State == EccentricityState.Finished)
                {
                    return false;
                }

                if (_testResult.NumberOfTestMeasurementsFinished > 0)
                {
                    return true;
                }

                return false;

            }
        }

        #endregion

        #region RunAsyncMethods

        /// <summary>
        /// Drives the test until it finishes or a Reset or Repeat request arrives, then either
        /// raises completion or returns to settings confirmation.
        /// </summary>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = EccentricityState.SettingsConfirmed;
            try
            {
                // The loop condition reads AsyncRequest before the next pass clears it, so a Reset
                // or Repeat set between passes ends the loop instead of reaching the state switch.
                while (State != EccentricityState.Finished &&
                       AsyncRequest != AsyncRequest.Reset &&
                       AsyncRequest != AsyncRequest.Repeat)
                {

                    await RunStateMachine(cancellationToken);
                    // The 200 ms delay sets the polling rate of the weight readings and also ends
                    // the loop through cancellation.
                    await Task.Delay(200, cancellationToken);
                }
                if (State == EccentricityState.Finished)
                {
                    this.RaiseCompleted();
                }
                else
                {
                    if (AsyncRequest == AsyncRequest.Reset)
                    {
                        // Reset discards the results and also puts the settings back to their
                        // defaults.
                        ResetInternal();
                    }
                    else
                    {
                        // Repeat first writes a record of the run so far, then clears only the
                        // result and errors, keeping the user's settings.
                        if (AsyncRequest == AsyncRequest.Repeat)
                        {
                            await CreateRecord(cancellationToken);
                            this.PendingIssueProvider.ClearIssues();
                            _testResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);
                            Result = ExecutorResult.None;
                            ErrorState = ErrorState.NoError;
                        }
                    }
                    State = EccentricityState.AwaitingSettingsConfirmation;
                }
            }
            catch (Exception e)
            {
                // Any failure, including cancellation, clears the run and returns to settings
                // confirmation; the exception is then rethrown to the caller.
                Result = ExecutorResult.Canceled;
                ResetInternal();
                State = EccentricityState.AwaitingSettingsConfirmation;

                // Cancellation is not an instrument error, so only other exceptions mark the
                // instrument as busy.
                if (!(e is OperationCanceledException))
                {
                    ErrorState = ErrorState.InstrumentBusy;
                }

                throw;
            }
        }

        /// <summary>
        /// The new measurement's position is the finished count plus one, so after the center
        /// reference (one finished) the next position is 2, left.
        /// </summary>
        private void PrepareNewMeasurement()
        {
            _testResult.SetNewMeasurement(_settings.TestWeight, _testResult.NumberOfTestMeasurementsFinished + 1);
        }

        /// <summary>
        /// Maps the finished count to the state that asks the user to load the next position: 0 is
        /// the center reference, 5 the final center, and any other count also gives the final
        /// center.
        /// </summary>
        private EccentricityState GetNextLoadState()
        {
            switch (_testResult.NumberOfTestMeasurementsFinished)
            {
                case 0:
                    return EccentricityState.AwaitingLoadCenterReference;
                case 1:
                    return EccentricityState.AwaitingLoadLeft;
                case 2:
                    return EccentricityState.AwaitingLoadRear;
                case 3:
                    return EccentricityState.AwaitingLoadRight;
                case 4:
                    return EccentricityState.AwaitingLoadFront;
                case 5:
                    return EccentricityState.AwaitingLoadCenter;
            }
            return EccentricityState.AwaitingLoadCenter;
        }

        /// <summary>
        /// Shifted by one from the load mapping because it is used after a sample is stored: with 1
        /// finished the weight is still on the center reference and must be unloaded there.
        /// </summary>
        private EccentricityState GetNextUnloadState()
        {
            switch (_testResult.NumberOfTestMeasurementsFinished)
            {
                case 1:
                    return EccentricityState.AwaitingUnloadCenterReference;
                case 2:
                    return EccentricityState.AwaitingUnloadLeft;
                case 3:
                    return EccentricityState.AwaitingUnloadRear;
                case 4:
                    return EccentricityState.AwaitingUnloadRight;
                case 5:
                    return EccentricityState.AwaitingUnloadFront;
                case 6:
                    return EccentricityState.AwaitingUnloadCenter;
            }
            return EccentricityState.AwaitingUnloadCenter;
        }

        /// <summary>
        /// Uses the same count-to-position mapping as GetNextLoadState, for the states that wait
        /// for the user's take-weight request.
        /// </summary>
        private EccentricityState GetNextAwaitWeightTakeOverState()
        {
            switch (_testResult.NumberOfTestMeasurementsFinished)
            {
                case 0:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenterReference;
                case 1:
                    return EccentricityState.AwaitingWeightTakeoverRequestLeft;
                case 2:
                    return EccentricityState.AwaitingWeightTakeoverRequestRear;
                case 3:
                    return EccentricityState.AwaitingWeightTakeoverRequestRight;
                case 4:
                    return EccentricityState.AwaitingWeightTakeoverRequestFront;
                case 5:
                    return EccentricityState.AwaitingWeightTakeoverRequestCenter;
            }
            return EccentricityState.AwaitingWeightTakeoverRequestCenter;
        }

        /// <summary>
        /// Uses the same count-to-position mapping, for the states that wait for a stable reading
        /// after take-weight.
        /// </summary>
        private EccentricityState GetNextAwaitingLoadStability()
        {
            switch (_testResult.NumberOfTestMeasurementsFinished)
            {
                case 0:
                    return EccentricityState.AwaitingLoadStabilityCenterReference;
                case 1:
                    return EccentricityState.AwaitingLoadStabilityLeft;
                case 2:
                    return EccentricityState.AwaitingLoadStabilityRear;
                case 3:
                    return EccentricityState.AwaitingLoadStabilityRight;
                case 4:
                    return EccentricityState.AwaitingLoadStabilityFront;
                case 5:
                    return EccentricityState.AwaitingLoadStabilityCenter;
            }
            return EccentricityState.AwaitingLoadStabilityCenter;
        }


        /// <summary>
        /// One pass of the test: handles Undo, checks the current weight sample against the unit
        /// and the load band, then applies the transition for the current State.
        /// </summary>
        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // The request is read and cleared at once, so each request is handled in exactly one
            // pass; a request that does not fit the current state is dropped.
            AsyncRequest asyncRequest = AsyncRequest;
            AsyncRequest = AsyncRequest.None;

            // Undo is ignored when there are no measurements to remove.
            if (asyncRequest == AsyncRequest.Undo && _testResult.TestMeasurements.Any())
            {
                _testResult.UndoAddWeightSample();
                // With nothing left the user must first take the weight off the pan; otherwise the
                // state asks to unload the last remaining position, e.g. two left gives
                // AwaitingUnloadLeft.
                State = _testResult.NumberOfTestMeasurementsFinished == 0
                    ? EccentricityState.AwaitingLoadCenterReferenceUndo
                    : GetNextUnloadState();
            }

            // The weight is read on every pass, even in states that do not use it, so
            // communication failures surface through RunAsync.
            IWeightSample currentWeightSample = await WeightProvider.GetCurrentWeight(cancellationToken);

            bool isInLoadRange = false;

            // In ReadyToFinish the sample is not checked, so isInLoadRange stays false and
            // ErrorState keeps its last value.
            if (State != EccentricityState.ReadyToFinish)
            {

                // A unit mismatch is ignored while the balance is switching modes; outside that it
                // flags an error and leaves isInLoadRange false for this pass.
                if (currentWeightSample.DisplayUnit != Unit.None && currentWeightSample.DisplayUnit != _settings.MeasurementUnit &&
                    State != EccentricityState.SwitchingMode && State != EccentricityState.AwaitingApprovedModeSwitch)
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                    // Adopting a supported balance unit lets the next pass match and clear the
                    // error.
                    if (currentWeightSample.DisplayUnit.IsSupported())
                    {
                        _settings.SetMeasurementUnit(currentWeightSample.DisplayUnit);
                    }
                }
                else
                {
                    // A missing reading or an out-of-range load is an error, except during mode
                    // switching and while waiting for the center reference take-over.
                    if ((currentWeightSample.Reading == null || currentWeightSample.LoadRange != LoadRange.InRange) &&
                        State != EccentricityState.SwitchingMode && State != EccentricityState.AwaitingApprovedModeSwitch &&
                        State != EccentricityState.AwaitingWeightTakeoverRequestCenterReference)
                    {
                        ErrorState = ErrorState.NoValidWeight;
                    }
                    else
                    {
                        ErrorState = ErrorState.NoError;
                        if (currentWeightSample.Reading != null)
                        {
                            // The band is centered on ReferenceCenterWeight with a width of the
                            // test weight in grams times TargetWeightTolerance; e.g. 200 g and
                            // 0.05 give a 10 g band weight.
                            isInLoadRange = currentWeightSample.Reading.IsInRange
                            (_settings.ReferenceCenterWeight, new Weight(_settings.TestWeight.Gram * _settings.TargetWeightTolerance));
                        }
                    }
                }
            }

            switch (State)
            {
                // Starts the measurement run only when the user confirms the settings; other
                // requests leave the state as it is.
                case EccentricityState.SettingsConfirmed:
                    if (asyncRequest == AsyncRequest.ConfirmSettings)
                    {
                        // The result is reset with the confirmed tolerance and test count,
                        // replacing what initialization prepared.
                        _testResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);

                        // Creates the pending measurement for position 1 if the reset left none.
                        if (_testResult.PendingMeasurement == null)
                        {
                            PrepareNewMeasurement();
                        }

                        try
                        {
                            // A unit error from before confirmation is cleared, since the unit is
                            // read again below.
                            if (ErrorState == ErrorState.WrongBalanceUnit)
                            {
                                ErrorState = ErrorState.NoError;
                            }

                            // The callback maps the mode manager's progress onto State: Finished
                            // goes to empty-pan confirmation, any other manager state to waiting
                            // for the approved switch.
                            await BalanceModeManager.EnsureModeAsync(BalanceMode.Service,
                                state => State = state == BalanceModeManagerState.Finished ? EccentricityState.AwaitingPanEmptyConfirmation : EccentricityState.AwaitingApprovedModeSwitch, cancellationToken);
                        }
                        catch (ConnectorException)
                        {
                            // A connection failure during the mode switch cancels the test but
                            // still allows Finish, which writes a record.
                            Result = ExecutorResult.Canceled;
                            State = EccentricityState.ReadyToFinish;
                            break;
                        }
                        catch (OperationCanceledException)
                        {
                            // Cancelling the mode switch ends the run directly, without a record.
                            Result = ExecutorResult.Canceled;
                            State = EccentricityState.Finished;
                            RaiseCompleted();
                            break;
                        }

                        // The start statuses are read after the service mode switch and are later
                        // stored by CreateRecord.
                        await StartStatusRecord(cancellationToken);

                        // The unit is read again after the mode switch and applied, and State is
                        // set explicitly here as well as by the mode callback.
                        var displayUnit = await GetDisplayUnitAsync(cancellationToken);

                        _settings.SetMeasurementUnit(displayUnit);
                        RaisePropertyChanged(nameof(ResultTolerance));
                        State = EccentricityState.AwaitingPanEmptyConfirmation;
                    }
                    break;
                // After the user confirms an empty pan the balance is zeroed, then the first load
                // position is requested.
                case EccentricityState.AwaitingPanEmptyConfirmation:
                    if (asyncRequest == AsyncRequest.ConfirmEmptyPan)
                    {
                        State = EccentricityState.Zeroing;
                        try
                        {
                            // A separate token source, stored in SubTaskCancellationToken and
                            // linked to the pass token, lets zeroing be cancelled on its own or
                            // with the whole run; both are disposed after zeroing.
                            using (this.SubTaskCancellationToken = new CancellationTokenSource())
                            {
                                using (cancellationToken.Register(SubTaskCancellationToken.Cancel))
                                {
                                    await Balance.SetBalanceToZeroAsync(SubTaskCancellationToken.Token);
                                }
                            }
                        }
                        catch (ConnectorException)
                        {
                            Result = ExecutorResult.Canceled;
                            State = EccentricityState.ReadyToFinish;
                            break;
                        }
                        catch (OperationCanceledException)
                        {
                            Result = ExecutorResult.Canceled;
                            State = EccentricityState.ReadyToFinish;
                            break;
                        }
                        catch (TimeoutException)
                        {
                            Result = ExecutorResult.Timeout;
                            State = EccentricityState.ReadyToFinish;
                            break;
                        }
                        // After a successful zero with no measurements this gives
                        // AwaitingLoadCenterReference.
                        State = GetNextLoadState();
                    }
                    break;
                // After undoing the last measurement, waits until the weight is no longer in the
                // band before asking for the center reference again.
                case EccentricityState.AwaitingLoadCenterReferenceUndo:
                    if (!isInLoadRange)
                    {
                        State = EccentricityState.AwaitingLoadCenterReference;
                    }
                    break;
                // Any load state moves to its take-over state as soon as the reading enters the
                // band.
                case EccentricityState.AwaitingLoadCenterReference:
                case EccentricityState.AwaitingLoadLeft:
                case EccentricityState.AwaitingLoadRear:
                case EccentricityState.AwaitingLoadRight:
                case EccentricityState.AwaitingLoadFront:
                case EccentricityState.AwaitingLoadCenter:
                    if (isInLoadRange)
                    {
                        State = GetNextAwaitWeightTakeOverState();
                    }
                    break;
                // The center reference take-over needs only the request, with no band check, and
                // always goes on to wait for stability.
                case EccentricityState.AwaitingWeightTakeoverRequestCenterReference:
                    if (asyncRequest == AsyncRequest.TakeWeight)
                    {
                        State = EccentricityState.AwaitingLoadStabilityCenterReference;
                    }
                    break;
                // For the outer positions and the final center, leaving the band returns to
                // loading the same position; take-weight records a stable sample at once.
                case EccentricityState.AwaitingWeightTakeoverRequestLeft:
                case EccentricityState.AwaitingWeightTakeoverRequestRear:
                case EccentricityState.AwaitingWeightTakeoverRequestRight:
                case EccentricityState.AwaitingWeightTakeoverRequestFront:
                case EccentricityState.AwaitingWeightTakeoverRequestCenter:

                    if (!isInLoadRange)
                    {
                        State = GetNextLoadState();
                    }
                    else
                    {
                        if (asyncRequest == AsyncRequest.TakeWeight)
                        {
                            // An unstable reading does not fail the take-over; it moves to the
                            // stability state, which records the sample automatically.
                            if (!currentWeightSample.IsStable)
                            {
                                State = GetNextAwaitingLoadStability();
                            }
                            else
                            {
                                _testResult.SetPendingMeasurement(currentWeightSample);
                                // The count is compared after the sample is stored; with six tests
                                // requested, the sixth stored sample ends the run.
                                if (_testResult.NumberOfTestMeasurementsFinished < _settings.NumberOfTestsRequested)
                                {
                                    State = GetNextUnloadState();
                                    PrepareNewMeasurement();
                                }
                                else
                                {
                                    // The executor result follows the result object's verdict:
                                    // Passed or TestedNotPassed.
                                    Result = _testResult.TestResult == TestResult.Passed ? ExecutorResult.Passed : ExecutorResult.TestedNotPassed;
                                    State = EccentricityState.ReadyToFinish;
                                }
                            }
                        }
                    }
                    break;
                // The center reference is stored once it is stable, without a band check, and
                // never ends the run on its own.
                case EccentricityState.AwaitingLoadStabilityCenterReference:
                    if (currentWeightSample.IsStable)
                    {
                        _testResult.SetPendingMeasurement(currentWeightSample);
                        // This reading becomes the center of the band used by every later
                        // position.
                        _settings.ReferenceCenterWeight = currentWeightSample.Reading;
                        State = GetNextUnloadState();
                        PrepareNewMeasurement();
                    }
                    break;
                // Same outcome as a take-weight on a stable reading, but triggered by stability
                // alone; leaving the band returns to loading that position.
                case EccentricityState.AwaitingLoadStabilityLeft:
                case EccentricityState.AwaitingLoadStabilityRear:
                case EccentricityState.AwaitingLoadStabilityRight:
                case EccentricityState.AwaitingLoadStabilityFront:
                case EccentricityState.AwaitingLoadStabilityCenter:
                    if (!isInLoadRange)
                    {
                        State = GetNextLoadState();
                    }
                    else
                    {
                        if (currentWeightSample.IsStable)
                        {
                            _testResult.SetPendingMeasurement(currentWeightSample);
                            if (_testResult.NumberOfTestMeasurementsFinished < _settings.NumberOfTestsRequested)
                            {
                                State = GetNextUnloadState();
                                PrepareNewMeasurement();
                            }
                            else
                            {
                                Result = _testResult.TestResult == TestResult.Passed ? ExecutorResult.Passed : ExecutorResult.TestedNotPassed;
                                State = EccentricityState.ReadyToFinish;
                            }
                        }
                    }
                    break;
                // Unload states wait until the weight leaves the band, then ask for the next
                // position based on the finished count.
                case EccentricityState.AwaitingUnloadCenterReference:
                case EccentricityState.AwaitingUnloadLeft:
                case EccentricityState.AwaitingUnloadRear:
                case EccentricityState.AwaitingUnloadRight:
                case EccentricityState.AwaitingUnloadFront:
                case EccentricityState.AwaitingUnloadCenter:
                    if (!isInLoadRange)
                    {
                        State = GetNextLoadState();
                    }

                    break;
                // Only an explicit Finish writes the record; the Finished state then ends the
                // RunAsync loop.
                case EccentricityState.ReadyToFinish:
                    {
                        if (asyncRequest == AsyncRequest.Finish)
                        {
                            await CreateRecord(cancellationToken);
                            State = EccentricityState.Finished;
                        }
                        break;
                    }
            }
        }


        #endregion

        #region Member Methods

        /// <summary>
        /// Resets only the settings; results and State are not touched.
        /// </summary>
        public override void ResetSettingsToDefault()
        {
            _settings.ResetToDefaults();
        }

        /// <summary>
        /// Clears issues, settings, results, executor result and error, and leaves State to the
        /// caller.
        /// </summary>
        protected override void ResetInternal()
        {
            PendingIssueProvider.ClearIssues();
            _settings.ResetToDefaults();
            _testResult.Reset(_settings.Tolerance, _settings.NumberOfTestsRequested);
            Result = ExecutorResult.None;
            ErrorState = ErrorState.NoError;
        }

        /// <summary>
        /// Declared async void, so failures are reported through ErrorState and the logger rather
        /// than to the caller.
        /// </summary>
        [SuppressMessage("ReSharper", "AsyncVoidMethod", Justification = "This method needs not implement TAP.")]
        public override async void Reset()
        {
            // Outside settings confirmation only the base reset runs.
            if (State == EccentricityState.AwaitingSettingsConfirmation)
            {
                switch (DisplayUnit)
                {
                    default:
                        Unit displayUnit;
                        try
                        {
                            // Uses the base cancellation source, since this method takes no token;
                            // on failure it returns without calling the base reset.
                            displayUnit = await GetDisplayUnitAsync(CancellationTokenSource.Token);
                        }
                        catch (Exception e)
                        {
                            ErrorState = ErrorState.InstrumentBusy;
                            _logger.Error(e.Message);
                            return;
                        }
                        DisplayUnit = displayUnit;

                        break;
                }

                // An unsupported unit also returns without resetting the settings or calling the
                // base reset.
                if (!DisplayUnit.IsSupported())
                {
                    ErrorState = ErrorState.WrongBalanceUnit;
                    return;
                }
                else
                {
                    ErrorState = ErrorState.NoError;
                }

                // The unit is applied before the defaults so the defaults are worked out for this
                // unit.
                _settings.SetMeasurementUnit(DisplayUnit);
                _settings.ResetToDefaults();
            }
            base.Reset();
        }

        /// <summary>
        /// Undo is offered only while a test is under way and at least one measurement is finished.
        /// </summary>
        public override bool CanUndo()
        {
            if (State == EccentricityState.AwaitingSettingsConfirmation)
            {
                return false;
            }

            if (_testResult.NumberOfTestMeasurementsFinished < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts take-weight only in take-over states and throws InvalidOperationException in any
        /// other state.
        /// </summary>
        public override void TakeWeight()
        {
            if (State != EccentricityState.AwaitingWeightTakeoverRequestCenterReference &&
                State != EccentricityState.AwaitingWeightTakeoverRequestLeft &&
                State != EccentricityState.AwaitingWeightTakeoverRequestRear &&
                State != EccentricityState.AwaitingWeightTakeoverRequestRight &&
                State != EccentricityState.AwaitingWeightTakeoverRequestFront &&
                State != EccentricityState.AwaitingWeightTakeoverRequestCenter &&
                State != EccentricityState.AwaitingEmptyTakeoverRequest)
            {
                throw new InvalidOperationException();
            }

            // Only records the request; the next state machine pass acts on it.
            AsyncRequest = AsyncRequest.TakeWeight;
        }

        /// <summary>
        /// Stores the balance and adjustment start statuses in base properties that CreateRecord
        /// later appends.
        /// </summary>
        private async Task StartStatusRecord(CancellationToken cancellationToken)
        {
            BalanceStartStatus = await Balance.GetBalanceStatusAtStartAsync(cancellationToken);
            AdjustmentStartStatus = await Balance.GetAdjustmentStatusAtStartAsync(cancellationToken);
        }

        /// <summary>
        /// Writes one record with the start and end statuses, the test settings, one row per
        /// measurement and the overall deviation and verdict; StartRecord and FinishRecord enclose
        /// every part.
        /// </summary>
        private async Task CreateRecord(CancellationToken cancellationToken)
        {
            RecordService.StartRecord(GetType().FullName);
            RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);

            RecordService.AppendPart(BalanceStartStatus);
            RecordService.AppendPart(AdjustmentStartStatus);

#pragma warning disable 618
            // The end statuses are read from the balance at the moment the record is written.
            RecordService.AppendPart(await Balance.GetBalanceStatusAtEndAsync(cancellationToken));
            RecordService.AppendPart(await Balance.GetAdjustmentStatusAtEndAsync(cancellationToken));
#pragma warning restore 618

            FormattedResult result = new FormattedResult();
            result.AppendTitle(new Title { Key = "Balance:TestSettingsTitle" });
            result.AppendParameter(new Parameter { Key = "Balance:TestWeightTitle", Value = FormatWeight(this._settings.TestWeight) });
            result.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(this._settings.Tolerance) });
            result.AppendTitle(new Title { Key = "Balance:Measurement" });
            result.AppendTableHeader(new TableHeader3 { Keys = new[] { "Balance:Nr", "Balance:Weight", "Balance:Deviation", "Balance:Position", "Balance:Timestamp" } });

            foreach (EccentricityBaseMeasurement measurement in _testResult.TestMeasurements)
            {
                string positionKey = "Balance:";

                // Positions 1 and 6 are both the center; any unknown position gets an empty key.
                switch (measurement.Position)
                {
                    case 1:
                    case 6:
                        positionKey += "Center";
                        break;
                    case 2:
                        positionKey += "Left";
                        break;
                    case 3:
                        positionKey += "Back";
                        break;
                    case 4:
                        positionKey += "Right";
                        break;
                    case 5:
                        positionKey += "Front";
                        break;
                    default:
                        positionKey = string.Empty;
                        break;
                }

                // A localization key is written instead when the measurement has no timestamp.
                string timestamp = "Balance:NA";

                if (measurement.Timestamp != null)
                {
                    timestamp = measurement.Timestamp.ToString();
                }

                result.AppendTableRow(new TableRow3 { Values = new[] { (measurement.Position).ToString(), this.FormatWeight(measurement.MeasurementWeight), this.FormatWeight(measurement.Deviation), positionKey, timestamp } });
            }

            result.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
            result.AppendParameter(new Parameter { Key = "Balance:Deviation", Value = this.FormatWeight(this._testResult.EccentricityDeviation) });
            result.AppendParameter(new Parameter { Key = "Balance:Tolerance", Value = FormatWeight(this._settings.Tolerance) });
            // A zeroing timeout is recorded as a Timeout result instead of the measured verdict.
            result.AppendParameter(new TranslatableParameter { Key = "Base:Results", Value = EnumToTranslatableKey.GetKey(Result == ExecutorResult.Timeout ? TestResult.Timeout : _testResult.TestResult) });

            RecordService.AppendPart(result);

            RecordService.FinishRecord();
        }
        /// <summary>
        /// Asks the balance for its display unit and, if that fails, falls back to the unit of the
        /// current weight sample.
        /// </summary>
        protected virtual async Task<Unit> GetDisplayUnitAsync(CancellationToken cancellationToken)
        {
            try
            {
                return await Balance.GetDisplayUnitAsync(CancellationTokenSource.Token);
            }
            catch
            {
                // This read uses the caller's token, while the balance request above uses the base
                // cancellation source.
                var currentWeight = await WeightProvider.GetCurrentWeight(cancellationToken);

                // With no load range available the fallback is unusable, so the original exception
                // is rethrown.
                if (currentWeight.LoadRange == LoadRange.IsNotAvailable)
                {
                    throw;
                }
                return currentWeight.DisplayUnit;
            }
        }

        /// <summary>
        /// Lets the user leave an activity whose instrument was not ready; in any other state it
        /// does nothing.
        /// </summary>
        public void Proceed()
        {
            if (State == EccentricityState.InstrumentNotReady)
            {
                RaiseCompleted();
            }
        }
        #endregion
    }

#pragma warning restore
}
