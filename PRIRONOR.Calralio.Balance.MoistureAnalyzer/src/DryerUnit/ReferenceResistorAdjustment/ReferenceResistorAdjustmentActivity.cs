/*
 * Runs the dryer unit's reference resistor check as a state machine that is polled on a timer.
 * Activation first checks that the balance answers and captures its starting status, then switches
 * it into calibration mode. RunAsync then calls RunStateMachine every 200 ms until the state is
 * Finished or a reset is requested. Measuring states read a temperature from the balance, and
 * SetNextStepFromMeasurementResult turns it into the next State, ErrorState and Result. Waiting
 * states hold until Proceed sets the shared request flag, which SetNextStepFromUserConfirmation
 * then applies. A finished run that was not abandoned writes a record with the start status,
 * reading, difference and tolerance.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.ReferenceResistorAdjustment
{
    public class ReferenceResistorAdjustmentActivity : Activity.StartableActivity
    {
        /// <summary>
        /// Proceed and Reset write this field and the polling loop reads it; volatile makes each
        /// write visible to the loop on its next pass, whichever thread makes it.
        /// </summary>
        private volatile AsyncRequest _asyncRequest;
        private readonly IBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly IRecordService _recordService;
        /// <summary>
        /// This and the next field are filled by OnActivateAsync and appended by CreateRecord, so
        /// activation must run before a record is written.
        /// </summary>
        private NamedRecordPart _startCondition;
        private NamedRecordPart _startAdjustmentCondition;
        private ResistorAdjustmentState _state;
        private ErrorState _errorState;

        /// <summary>
        /// Temperature in °C that the contacts should report with the reference resistor fitted;
        /// with Tolerance, a reading passes from 130.25 to 130.65 inclusive.
        /// </summary>
        public static readonly decimal Reference = 130.45M;
        public static readonly decimal Tolerance = 0.2M;

        public override string Name => Properties.MoistureAnalyzerText.ReferenceResistorActivityTitle;

        /// <summary>
        /// Holds the last electric contacts temperature read, carries over between passes, and is
        /// the value written to the record.
        /// </summary>
        public decimal Reading { get; private set; }

        /// <summary>
        /// Signed deviation from Reference; for example, 130.60 − 130.45 = 0.15.
        /// </summary>
        public decimal Difference => Reading - Reference;

        /// <summary>
        /// Builds a new array on every access: four items, each with no options and true as the
        /// last argument.
        /// </summary>
        public IEnumerable<Activity.Checklist.IChecklistItem> Checklist => new Activity.Checklist.ChecklistItem[]
        {
            new Activity.Checklist.ChecklistItem
                ("A)", "EnsureDryerUnitIsCooledDown", "MoistureAnalyzer:EnsureDryerUnitIsCooledDown",
                    Array.Empty<Activity.Checklist.IChecklistItemOption>(), true),
            new Activity.Checklist.ChecklistItem
                ("B)", "EnsureCleanTempCalibKitContacts", "MoistureAnalyzer:EnsureCleanTempCalibKitContacts",
                    Array.Empty<Activity.Checklist.IChecklistItemOption>(), true),
            new Activity.Checklist.ChecklistItem
                ("C)", "InstallReferenceResistor", "MoistureAnalyzer:InstallReferenceResistor",
                    Array.Empty<Activity.Checklist.IChecklistItemOption>(), true),
            new Activity.Checklist.ChecklistItem
                ("D)", "ClickStartCalibration", "MoistureAnalyzer:ClickStartCalibration",
                     Array.Empty<Activity.Checklist.IChecklistItemOption>(), true)
        };

        public ResistorAdjustmentState State
        {
            get => _state;
            // Raises PropertyChanged only when the value differs, so the repeated assignments from
            // the polling loop do not notify listeners on every pass.
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        public ErrorState ErrorState
        {
            get => _errorState;
            set
            {
                if (value != _errorState)
                {
                    _errorState = value;
                    RaisePropertyChanged(nameof(ErrorState));
                }
            }
        }

        /// <summary>
        /// Bundles the three values so a transition can be computed on a copy and applied at once;
        /// the setter still assigns each one through its own property, in order State, ErrorState,
        /// Result.
        /// </summary>
        public Status StepStatus
        {
            get => new Status(State, ErrorState, Result);
            set => (State, ErrorState, Result) = (value.State, value.ErrorState, value.Result); 
        }

        /// <summary>
        /// Inclusive at both ends: 130.65 differs by 0.20 and passes, while 130.70 differs by 0.25
        /// and fails.
        /// </summary>
        static bool IsWithinTolerance(decimal temperature)
        {
            return Math.Abs(temperature - Reference) <= Tolerance;
        }

        /// <summary>
        /// Inclusive range from 120 to 140; any reading in it counts as the resistor being present,
        /// whether or not it is within Tolerance.
        /// </summary>
        static bool IsReferenceResistorMounted(decimal temperature)
        {
            return temperature is >= 120M and <= 140M;
        }

        static bool IsTemperatureKitNotMounted(decimal temperature)
        {
            return temperature > 210M;
        }

        static bool IsTemperatureKitAmbientTemperature(decimal temperature)
        {
            return temperature <= 50M;
        }

        /// <summary>
        /// Maps a reading to the next State, ErrorState and Result for the current measuring state,
        /// and leaves any state other than the three started states untouched. Checks run in order,
        /// so the first condition that matches decides the outcome.
        /// </summary>
        public void SetNextStepFromMeasurementResult(decimal reading)
        {
            switch (State)
            {
                case ResistorAdjustmentState.ReferenceResistorCalibrationStarted:
                    {
                        // The first call in this state receives the heating unit temperature.
                        // Because Result is not yet AwaitingUserConfirmation, this branch only
                        // checks that the dryer has cooled, then sets Result so that the second
                        // call, with the contacts reading, reaches the branches below.
                        if (Result != ExecutorResult.AwaitingUserConfirmation)
                        {
                            // For example, a heating unit at 65 is above 50, so the step drops
                            // back to waiting with an error. Because ErrorState is then no longer
                            // NoError, RunStateMachine skips the contacts reading in the same
                            // pass.
                            if (!IsTemperatureKitAmbientTemperature(reading))
                            {
                                State = ResistorAdjustmentState.AwaitingReferenceResistorCalibration;
                                ErrorState = ErrorState.DryerUnitNotAmbientTemperature;
                            }
                            Result = ExecutorResult.AwaitingUserConfirmation;
                        }
                        else if (!IsReferenceResistorMounted(reading))
                        {
                            // A contacts reading outside 120 to 140, such as 115, means no
                            // resistor is fitted. Result goes back to None, so the cooling check
                            // runs first again on the next attempt.
                            State = ResistorAdjustmentState.AwaitingReferenceResistorCalibration;
                            ErrorState = ErrorState.NoReferenceResistor;
                            Result = ExecutorResult.None;
                        }
                        else if (IsWithinTolerance(reading))
                        {
                            // For example, 130.60 is within 0.2 of 130.45.
                            State = ResistorAdjustmentState.ReferenceResistorCalibrationDone;
                            Result = ExecutorResult.Success;
                        }
                        else
                        {
                            // State is kept, so the next pass sees the error and waits for
                            // confirmation instead of measuring again. Confirming then advances
                            // past this state and keeps the warning Result.
                            ErrorState = ErrorState.ReferenceResistorCalibrationFailed; 
                            Result = ExecutorResult.WarningWithFailOption; 
                        }
                        break;
                    }
                case ResistorAdjustmentState.TemperatureResistorAdjustmentStarted:
                    {
                        // Runs the same resistor checks as the reference step but without the
                        // cooling check; any outcome other than success drops back to the waiting
                        // state.
                        if (!IsReferenceResistorMounted(reading))
                        {
                            State = ResistorAdjustmentState.AwaitingTemperatureResistorAdjustment;
                            ErrorState = ErrorState.NoReferenceResistor;
                            Result = ExecutorResult.None;
                        }
                        else if (IsWithinTolerance(reading))
                        {
                            State = ResistorAdjustmentState.TemperatureResistorAdjustmentDone;
                            Result = ExecutorResult.Success;
                        }
                        else
                        {
                            State = ResistorAdjustmentState.AwaitingTemperatureResistorAdjustment;
                            ErrorState = ErrorState.TemperatureResistorAdjustmentFailed;
                            Result = ExecutorResult.WarningWithFailOption;
                        }
                        break;
                    }
                case ResistorAdjustmentState.AmbientTemperatureAdjustmentStarted:
                    {
                        // Order matters: a reading of 130 falls in the resistor range and is
                        // reported as the resistor still mounted. Only readings at or below 50
                        // succeed; readings above 50 and below 120, or above 140 up to 210, mean
                        // the kit is not yet at ambient temperature.
                        if (IsReferenceResistorMounted(reading))
                        {
                            State = ResistorAdjustmentState.AwaitingAmbientTemperatureAdjustment;
                            ErrorState = ErrorState.ReferenceResistorMounted;
                            Result = ExecutorResult.WarningWithFailOption;
                        }
                        else if (IsTemperatureKitNotMounted(reading))
                        {
                            State = ResistorAdjustmentState.AwaitingAmbientTemperatureAdjustment;
                            ErrorState = ErrorState.NoTemperatureKit;
                            Result = ExecutorResult.WarningWithFailOption;
                        }
                        else if (IsTemperatureKitAmbientTemperature(reading))
                        {
                            State = ResistorAdjustmentState.AmbientTemperatureAdjustmentDone;
                            ErrorState = ErrorState.NoErrorWithNotice;
                            Result = ExecutorResult.Success;
                        }
                        else
                        {
                            State = ResistorAdjustmentState.AwaitingAmbientTemperatureAdjustment;
                            ErrorState = ErrorState.TemperatureKitNotAmbientTemperature;
                            Result = ExecutorResult.WarningWithFailOption;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Applies one confirmation by changing a copy of the status and assigning it back through
        /// StepStatus. In the five listed states, the step moves to the next value in
        /// ResistorAdjustmentState's declaration order, so that order defines the sequence. The two
        /// listed Done states end the run, and any other state is written back unchanged.
        /// </summary>
        public void SetNextStepFromUserConfirmation()
        {
            Status status = StepStatus;
            switch (State)
            {
                case ResistorAdjustmentState.AwaitingReferenceResistorCalibration:
                case ResistorAdjustmentState.ReferenceResistorCalibrationStarted:
                case ResistorAdjustmentState.AwaitingTemperatureResistorAdjustment:
                case ResistorAdjustmentState.TemperatureResistorAdjustmentDone:
                case ResistorAdjustmentState.AwaitingAmbientTemperatureAdjustment:
                    {
                        ++status.State;
                        // ErrorState carries over only when leaving
                        // TemperatureResistorAdjustmentDone; every other advanced state starts
                        // again with NoError.
                        if (State != ResistorAdjustmentState.TemperatureResistorAdjustmentDone)
                        {
                            status.ErrorState = ErrorState.NoError;
                        }
                        // Only leaving AwaitingReferenceResistorCalibration clears Result; in
                        // every other case, a Success or warning Result carries into the next
                        // step.
                        if (State == ResistorAdjustmentState.AwaitingReferenceResistorCalibration)
                        {
                            status.Result = ExecutorResult.None;
                        }
                        break;
                    }
                case ResistorAdjustmentState.AmbientTemperatureAdjustmentDone:
                case ResistorAdjustmentState.ReferenceResistorCalibrationDone:
                    {
                        status.State = ResistorAdjustmentState.Finished;
                        break;
                    }
            }
            StepStatus = status;
        }

        /// <summary>
        /// Called on every pass through a waiting state. It consumes a pending Confirm and clears
        /// it, so one Proceed call advances exactly one step; a pending Reset is left for the loop
        /// condition.
        /// </summary>
        private void WaitForUserConfirmation()
        {
            if (_asyncRequest == AsyncRequest.Confirm)
            {
                SetNextStepFromUserConfirmation();
                _asyncRequest = AsyncRequest.None;
            }
        }

        public ReferenceResistorAdjustmentActivity(IBalance balance, IBalanceModeManager balanceModeManager, IRecordService recordService)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }
            if (balanceModeManager == null)
            {
                throw new ArgumentNullException(nameof(balanceModeManager));
            }
            if (recordService == null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }

            _balance = balance;
            _balanceModeManager = balanceModeManager;
            _recordService = recordService;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The returned mode is discarded; the call only checks that the balance responds,
                // turning a ConnectorException into ConnectionRequiredException before any status
                // is read.
                await _balance.GetBalanceModeAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
                throw new PRIRONOR.Calralio.ConnectionRequiredException();
            }
            // Captures the start status here, before the mode switch, for later use in the record.
            await StatusStartRecord(cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The progress callback mirrors the mode switch in State: EnsureModeStarted shows
                // SwitchingMode, and any other manager state shows AwaitingModeSwitch.
                await _balanceModeManager.EnsureModeAsync(BalanceMode.Calibration,
                    state => State = state == BalanceModeManagerState.EnsureModeStarted
                        ? ResistorAdjustmentState.SwitchingMode
                        : ResistorAdjustmentState.AwaitingModeSwitch, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // A cancelled mode switch finishes the step as abandoned and returns without
                // calling base.OnActivatedAsync.
                Result = ExecutorResult.Abandoned;
                State = ResistorAdjustmentState.Finished;
                return;
            }

            // State becomes Start only once the balance is in calibration mode. RunAsync does not
            // set State itself, so it begins from this value.
            State = ResistorAdjustmentState.Start;
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // Clears the request, Result and ErrorState but keeps State, so a run resumes from the
            // state that activation or an earlier Reset left.
            _asyncRequest = AsyncRequest.None;
            Result = ExecutorResult.None;
            ErrorState = ErrorState.NoError;
            try
            {
                while (State != ResistorAdjustmentState.Finished && _asyncRequest != AsyncRequest.Reset)
                {
                    await RunStateMachine(cancellationToken);
                    // Task.Delay throws OperationCanceledException when the token is cancelled,
                    // which ends the loop through the catch below.
                    await Task.Delay(200, cancellationToken);
                }
                // A reset returns to Start with a clear status. Because State is then not
                // Finished, the record and completion below are skipped.
                if (_asyncRequest == AsyncRequest.Reset)
                {
                    State = ResistorAdjustmentState.Start;
                    ErrorState = ErrorState.NoError;
                    Result = ExecutorResult.None;
                }
            }
            catch(OperationCanceledException)
            {
                // Only cancellation of this run's token abandons the step. Any other
                // OperationCanceledException is swallowed and leaves State unchanged, so nothing
                // is recorded or completed unless State was already Finished.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Abandoned;
                    State = ResistorAdjustmentState.Finished;
                }
            }
            catch(Exception)
            {
                // Other errors, including an InvalidCastException when the injected balance is not
                // a Balance, send the step back to Start unless the run was cancelled, and are
                // then rethrown.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Abandoned;
                    State = ResistorAdjustmentState.Finished;
                }
                else
                {
                    State = ResistorAdjustmentState.Start;
                }
                throw;
            }
            if (State == ResistorAdjustmentState.Finished)
            {
                // A cancelled run still raises completion but writes no record.
                if (Result != ExecutorResult.Abandoned)
                {
                    CreateRecord();
                }
                RaiseCompleted();
            }
        }

        /// <summary>
        /// Performs one step per poll: Start moves on to the reference calibration, waiting and
        /// done states only consume confirmations, and started states take a reading. The casts
        /// require the injected IBalance to be the concrete Balance type.
        /// </summary>
        private async Task RunStateMachine(CancellationToken cancellationToken)
        {
            switch (State)
            {
                case ResistorAdjustmentState.Start:
                    {
                        State = ResistorAdjustmentState.ReferenceResistorCalibrationStarted;
                        break;
                    }
                case ResistorAdjustmentState.AwaitingReferenceResistorCalibration:
                case ResistorAdjustmentState.AwaitingTemperatureResistorAdjustment:
                case ResistorAdjustmentState.TemperatureResistorAdjustmentDone:
                case ResistorAdjustmentState.AwaitingAmbientTemperatureAdjustment:
                case ResistorAdjustmentState.AmbientTemperatureAdjustmentDone:
                case ResistorAdjustmentState.ReferenceResistorCalibrationDone:
                    {
                        WaitForUserConfirmation();
                        break;
                    }
                case ResistorAdjustmentState.ReferenceResistorCalibrationStarted:
                    {
                        // NoError means no failure has been raised in this state yet, so both
                        // temperatures are measured; after a failure the step waits for the user
                        // instead.
                        if (ErrorState == ErrorState.NoError)
                        {
                            // Makes two calls with different readings in one pass: the heating
                            // unit first for the cooling check, then the contacts for the resistor
                            // check.
                            decimal heatingUnitTemperature = await ((Balance)_balance).GetHeatingUnitTemperature(cancellationToken);
                            SetNextStepFromMeasurementResult(heatingUnitTemperature);

                            if (ErrorState == ErrorState.NoError)
                            {
                                // Only the contacts reading is stored in Reading and written to
                                // the record; the heating unit value is not kept.
                                Reading = await ((Balance)_balance).GetElectricContactsTemperature(cancellationToken);
                                SetNextStepFromMeasurementResult(Reading);
                            }
                        }
                        else
                        {
                            WaitForUserConfirmation();
                        }
                        break;
                    }
                case ResistorAdjustmentState.TemperatureResistorAdjustmentStarted:
                case ResistorAdjustmentState.AmbientTemperatureAdjustmentStarted:
                    {
                        // Both started states measure the contacts, and
                        // SetNextStepFromMeasurementResult chooses the checks according to State.
                        Reading = await ((Balance)_balance).GetElectricContactsTemperature(cancellationToken);
                        SetNextStepFromMeasurementResult(Reading);
                        break;
                    }
            }
        }

        public void Proceed()
        {
            // Only records the request; the loop applies it on its next pass through a waiting
            // state, and a Reset made before then replaces it.
            _asyncRequest = AsyncRequest.Confirm;
        }

        public void Reset()
        {
            // Ends the loop at its next check, and RunAsync then returns the step to Start.
            _asyncRequest = AsyncRequest.Reset;
        }

        private async Task StatusStartRecord(CancellationToken cancellationToken)
        {
            _startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, cancellationToken);

            _startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, cancellationToken);
        }

        /// <summary>
        /// Relies on the start conditions that OnActivateAsync filled. Reading and Difference are
        /// shown to four places, so 130.6 becomes 130.6000 and 0.15 becomes 0.1500. Tolerance is
        /// shown to one place as ±0.2. Each value is followed by the centigrade symbol, and
        /// Reference uses the current culture's default format.
        /// </summary>
        private void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            _recordService.AppendPart(_startCondition);
            _recordService.AppendPart(_startAdjustmentCondition);

            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
            formattedResult.AppendParameter(new TranslatableParameter { Key = "Osmanthus:Reference", Value = Reference.ToString(CultureInfo.CurrentCulture) + " " + Text.CentigradeSymbol });
            formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:Reading", Value = Reading.ToString("0.0000", CultureInfo.CurrentCulture) +  " " + Text.CentigradeSymbol });
            formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:Difference", Value = Difference.ToString("0.0000", CultureInfo.CurrentCulture) + " " + Text.CentigradeSymbol});
            formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:Tolerance", Value = "±" + Tolerance.ToString("0.0", CultureInfo.CurrentCulture) + " " + Text.CentigradeSymbol });
            // Result is stored as a translation key, not as display text.
            formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:Result", Value = EnumToTranslatableKey.GetKey(Result) });
            _recordService.AppendPart(formattedResult);

            _recordService.FinishRecord(null);
        }
    }
}
