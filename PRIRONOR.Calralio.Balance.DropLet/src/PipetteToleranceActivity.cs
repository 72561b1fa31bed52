/*
 * Lets the user change the pipette tolerance percentage held by the pipette check and records the
 * new value. Activation reads the current value into both an original and a working copy and moves
 * State to Ready. The Tolerance setter edits the working copy, and HasUnsavedData compares the two
 * copies. Finish sends the working copy, records it and completes the activity. State moves from
 * Ready to Downloading, or to Error on any failure, and the view model follows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using Text = PRIRONOR.Calralio.Balance.DropLet.Properties.DropLetText;

namespace PRIRONOR.Calralio.Balance.DropLet
{
    public class PipetteToleranceActivity : BaseActivity
    {
        private readonly IPipetteCheck _pipetteCheck;
        private readonly IRecordService _recordService;

        public override string Name => Text.PipetteToleranceTitle;

        public PipetteToleranceActivity(IPipetteCheck pipetteCheck, IRecordService recordService)
        {
            _pipetteCheck = pipetteCheck;
            _recordService = recordService;
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public PipetteToleranceState State
        {
            get { return _state; }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        private PipetteToleranceState _state;

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                _toleranceOriginal = _tolerance = await _pipetteCheck.GetTolerancePercentAsync(cancellationToken);
                State = PipetteToleranceState.Ready;
            }
            catch (ConnectorException)
            {
                // A connector failure during the read is rethrown as ConnectionRequiredException,
                // and State is not moved to Ready.
                throw new ConnectionRequiredException();
            }
            
            await base.OnActivateAsync(cancellationToken);
        }

        private int _toleranceOriginal;
        private int _tolerance;

        public IEnumerable<int> ToleranceOptions => new[] { 3, 4, 5, 6, 7, 8, 9, 10};

        public int Tolerance
        {
            get
            {
                return _tolerance;
            }
            set
            {
                // Values outside 3 to 10 are rejected before the equality check, so even setting
                // the current value again throws if it is outside that range.
                if (!ToleranceOptions.Contains(value))
                {
                    throw new ArgumentOutOfRangeException();
                }

                if (value != _tolerance)
                {
                    _tolerance = value;
                    RaisePropertyChanged(nameof(Tolerance));
                }
            }
        }

        public async Task Finish()
        {
            try
            {
                // Leaving Ready here makes the view model disable editing and the proceed command
                // while the write runs.
                State = PipetteToleranceState.Downloading;

                _recordService.StartRecord(GetType().FullName);

                // The write is kept in CurrentTask and awaited; the record is finished, with a
                // null task name, only after the write succeeds.
                CurrentTask = _pipetteCheck.SetTolerancePercentAsync(_tolerance, CancellationTokenSource.Token);
                await CurrentTask;

                var result = new FormattedResult();
                result.AppendTitle(new Title { Key = "DropLet:PipetteToleranceTitle" });
                result.AppendParameter(new TranslatableParameter { Key = "Balance:PipetteTolerance", Value = $"{_tolerance} %" });
                _recordService.AppendPart(result);
                _recordService.FinishRecord(null);

            }
            catch (Exception)
            {
                // Any failure, including a connector failure, sets State to Error and is rethrown
                // for the caller to handle.
                State = PipetteToleranceState.Error;
                throw;
            }
            // Result and the completed event are reached only when every step above succeeded.
            Result = ExecutorResult.Success;
            RaiseCompleted();
        }

        public override bool HasUnsavedData
        {
            get
            {
                // True whenever the working value differs from the one read on activation.
                if (_tolerance != _toleranceOriginal)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
