/*
 * Guides a height stop check. TestPositions switches the balance into service mode, reads the
 * upper and then the lower position, and derives a tolerance status and a correction direction,
 * moving State through StartingTest, the mode-switch states, Testing and ReadyToFinish. Failures
 * fall back to ReadyToTest, and every error except a connector error also sets ErrorState to
 * InstrumentBusy. Finish turns the tolerance status into the activity result, writes a record of
 * both positions and the status, and raises completion. A test may be run again from ReadyToFinish
 * before finishing.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.Adjustment.HeightStop
{
    public class HeightStopAdjustmentActivity : BaseActivity
    {
        private readonly IRecordService _recordService;
        private readonly IHeightStopAdjustment _adjustment;
        private readonly IBalanceModeManager _modeManager;
        private HeightStopState _state;
        private ErrorState _errorState;
        private readonly ICore _core;

        /// <summary>
        /// Results of the latest TestPositions call, kept for Finish and for the view model.
        /// </summary>
        private Correction _correction;
        private PositionStatus _positionStatus;
        private double _upperPosition;
        private double _lowerPosition;

        public override string Name => Properties.Text.HeightStopAdjustmentTitle;

        public HeightStopState State
        {
            get => _state;
            set
            {
                if (value == _state)
                    return;
                _state = value;
                RaisePropertyChanged();
            }
        }

        public Correction Correction
        {
            get => _correction;
            set
            {
                if (value == _correction)
                    return;
                _correction = value;
                RaisePropertyChanged();
            }
        }

        public PositionStatus PositionStatus
        {
            get => _positionStatus;
            set
            {
                if (value == _positionStatus)
                    return;
                _positionStatus = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the other properties, the position setters raise a change even when the value is
        /// unchanged.
        /// </summary>
        public double UpperPosition
        {
            get => _upperPosition;
            set
            {
                _upperPosition = value;
                RaisePropertyChanged();
            }
        }


        public double LowerPosition
        {
            get => _lowerPosition;
            set
            {
                _lowerPosition = value;
                RaisePropertyChanged();
            }
        }

        public ErrorState ErrorState
        {
            get => _errorState;
            set
            {
                if (value == _errorState)
                    return;
                _errorState = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only core is null-checked here; the other dependencies are used as given.
        /// </summary>
        public HeightStopAdjustmentActivity(IHeightStopAdjustment adjustment, IBalanceModeManager modeManager,
            IRecordService recordService, ICore core)
        {
            if (core == null)
                throw new ArgumentNullException(nameof(core));

            _adjustment = adjustment;
            _modeManager = modeManager;
            _recordService = recordService;
            _core = core;
        }

        /// <summary>
        /// Refuses to start unless the core is connected.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();

            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Allowed from ReadyToTest or ReadyToFinish, so a finished reading can be taken again;
        /// ErrorState is cleared before the guard, so even a rejected call clears a previous busy
        /// error.
        /// </summary>
        public async Task TestPositions()
        {
            ErrorState = ErrorState.NoError;
            if (State != HeightStopState.ReadyToTest && State != HeightStopState.ReadyToFinish)
                throw new InvalidOperationException();

            try
            {
                State = HeightStopState.StartingTest;
                // The callback mirrors the mode manager's progress: SwitchingMode maps to
                // SwitchingMode, and any other reported state maps to AwaitingModeSwitch.
                await _modeManager.EnsureModeAsync(BalanceMode.Service, (v) =>
                        State = v == BalanceModeManagerState.SwitchingMode
                            ? HeightStopState.SwitchingMode
                            : HeightStopState.AwaitingModeSwitch,
                        CancellationTokenSource.Token);
            }
            catch (ConnectorException)
            {
                // Connector errors leave ErrorState as it is and propagate, so the caller can
                // report the lost connection; other errors are shown as a busy instrument.
                State = HeightStopState.ReadyToTest;
                throw;
            }
            catch (Exception)
            {
                State = HeightStopState.ReadyToTest;
                ErrorState = ErrorState.InstrumentBusy;
                throw;
            }

            State = HeightStopState.Testing;
            try
            {
                // Each read is stored in CurrentTask before it is awaited, and the upper position
                // is always read before the lower one.
                CurrentTask = _adjustment.GetUpperPositionAsync(CancellationTokenSource.Token);
                UpperPosition = await (Task<double>)CurrentTask;

                CurrentTask = _adjustment.GetLowerPositionAsync(CancellationTokenSource.Token);
                LowerPosition = await (Task<double>)CurrentTask;

                // Compares magnitudes by absolute difference: upper 0.30 and lower
                // 0.25 gives 0.05, within tolerance; upper 0.20 and lower 0.50 gives 0.30,
                // outside tolerance.
                if (Math.Abs(Math.Abs(UpperPosition) - Math.Abs(LowerPosition)) <= 0.1)
                    PositionStatus = PositionStatus.WithinTolerance;
                else if (Math.Abs(Math.Abs(UpperPosition) - Math.Abs(LowerPosition)) > 0.1)
                    PositionStatus = PositionStatus.OutsideTolerance;

                // Correction compares absolute values rounded to two decimals, separately from the
                // unrounded tolerance check: upper 0.30 and lower 0.25 is within tolerance yet
                // gives Down, upper 0.20 and lower 0.50 gives Up, and upper 0.304 with lower
                // -0.296 rounds both to 0.30, giving NoCorrection.
                if (Math.Abs(Math.Round(UpperPosition, 2)) > Math.Abs(Math.Round(LowerPosition, 2)))
                    Correction = Correction.Down;
                else if (Math.Abs(Math.Round(UpperPosition, 2)) < Math.Abs(Math.Round(LowerPosition, 2)))
                    Correction = Correction.Up;
                else
                    Correction = Correction.NoCorrection;

                ErrorState = ErrorState.NoError;

                State = HeightStopState.ReadyToFinish;
            }
            catch (ConnectorException)
            {
                State = HeightStopState.ReadyToTest;
                throw;
            }
            catch (Exception)
            {
                State = HeightStopState.ReadyToTest;
                ErrorState = ErrorState.InstrumentBusy;
                throw;
            }
        }

        /// <summary>
        /// The result is Successful only for WithinTolerance, so any other status fails; positions
        /// are written with two decimals, so 0.3 becomes 0.30.
        /// </summary>
        public void Finish()
        {
            if (State != HeightStopState.ReadyToFinish)
                throw new InvalidOperationException();

            Result = PositionStatus == PositionStatus.WithinTolerance
                ? ExecutorResult.Successful
                : ExecutorResult.Failed;

            State = HeightStopState.Finished;

            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title { Key = "Balance:HeightStopAdjustmentTitle" });
            formattedResult.AppendParameter(new Parameter
                { Key = "Balance:UpperPosition", Value = UpperPosition.ToString("0.00") });
            formattedResult.AppendParameter(new Parameter
                { Key = "Balance:LowerPosition", Value = LowerPosition.ToString("0.00") });
            formattedResult.AppendParameter(new TranslatableParameter
            {
                Key = "Balance:TestResultInTolerance",
                Value = Localization.EnumToTranslatableKey.GetKey(PositionStatus)
            });

            // The record holds only this formatted result, with no balance status snapshots.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);

            RaiseCompleted();
        }

        /// <summary>
        /// Reports unsaved data only while a test is in progress, that is, in any state other than
        /// ReadyToTest, ReadyToFinish or Finished.
        /// </summary>
        public override bool HasUnsavedData => State != HeightStopState.ReadyToTest &&
                                               State != HeightStopState.ReadyToFinish &&
                                               State != HeightStopState.Finished;
    }
}
