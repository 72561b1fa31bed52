/*
 * Runs the pH meter service-date inspection step. It proposes today as the last service date and
 * the last day of the month one year ahead as the next one, lets the user change both, then writes
 * them to the device and records them. The date setters keep the last date within ten days of
 * today and before the next date, throwing otherwise. Activation checks whether the device can
 * report a next service date, and the next date is written and recorded only then. Rejected writes
 * become ErrorState values and return the activity to ReadyState instead of completing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Ana.pHMeter.Inspection
{
    public class ServiceDateActivity : BaseActivity
    {
        #region Fields

        protected readonly IRecordService _recordService;

        private readonly ICore _core;

        #endregion

        #region Constructor

        public ServiceDateActivity(IRecordService recordService, ICore core, IpHMeterDevice device)
        {
            // Core and device are required; recordService is not checked here, although Finish
            // uses it.
            if (core == null) throw new ArgumentNullException("core");
            if (device == null) throw new ArgumentNullException("device");

            _recordService = recordService;

            _core = core;
            _device = device;
        }
        #endregion

        /// <summary>
        /// Set during activation from whether reading the next service date succeeded; it decides
        /// whether Finish writes and records the next date.
        /// </summary>
        public bool HasNextServiceDate;
        /// <summary>
        /// Set by the device writes in Finish and cleared by the matching date setter, so editing
        /// the flagged date removes its error.
        /// </summary>
        public ServiceDateErrorState ErrorState;

        public override string Name
        {
            get { return Text.ServiceDateTitle; }
        }

        #region State (R)

        /// <summary>
        /// Starts in IdleState, becomes ReadyState after successful activation, LoadDateState while
        /// finishing and ErrorState if activation failed.
        /// </summary>
        private ServiceDateActivityState _state = ServiceDateActivityState.IdleState;

        public ServiceDateActivityState State
        {
            get { return _state; }
            protected set
            {
                // Notifies only on an actual change, so assigning the current state again raises
                // nothing.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        #endregion

        private IpHMeterDevice _device;
        public IpHMeterDevice Device
        {
            get { return _device; }
            set { _device = value; }
        }


        #region LastServiceDate (RW)
        private DateTime _lastServiceDate;
        private static Logger logger = new Logger();
        public DateTime LastServiceDate
        {
            get { return _lastServiceDate; }
            set
            {
                // A pending invalid-last-date error is cleared before validation, even when the
                // new value is then rejected.
                if (ErrorState == ServiceDateErrorState.InvalidLastServiceDate)
                {
                    ErrorState = ServiceDateErrorState.NoError;
                }

                // The accepted range is today plus or minus ten days, inclusive: if today is day
                // 15 of a month, day 25 passes and day 26 throws, and day 5 passes while day 4
                // throws.
                if (value > DateTime.Today.AddDays(10))
                {
                    throw new ArgumentException(Text.ArgumentExceptionLastServiceDateTodayPlusMinusTenDays);
                }

                if (value.AddDays(10) < DateTime.Today)
                {
                    throw new ArgumentException(Text.ArgumentExceptionLastServiceDateTodayPlusMinusTenDays);
                }

                // Last service date must not be after the next service date
                if (value > _nextServiceDate && _nextServiceDate != DateTime.MinValue)
                {
                    throw new ServiceDateException(Text.ArgumentExceptionNextServiceDateNotBeforeLastServiceDate);
                }
                _lastServiceDate = value;
                RaisePropertyChanged("LastServiceDate");
                RaisePropertyChanged("HasUnsavedData");
            }
        }
        #endregion

        #region NextServiceDate (RW)
        /// <summary>
        /// The default worked out on activation; HasUnsavedData compares the current next date
        /// against it.
        /// </summary>
        private DateTime _proposedNextServiceDate;

        private DateTime _nextServiceDate;
        public DateTime NextServiceDate
        {
            get { return _nextServiceDate; }
            set
            {
                if (ErrorState == ServiceDateErrorState.InvalidNextServiceDate)
                {
                    ErrorState = ServiceDateErrorState.NoError;
                }

                // The next date must be strictly later than the last date; an equal date also
                // throws.
                if (value <= _lastServiceDate)
                {
                    throw new ServiceDateException(Text.ArgumentExceptionNextServiceDateNotBeforeLastServiceDate);
                }

                _nextServiceDate = value;
                RaisePropertyChanged("NextServiceDate");
                RaisePropertyChanged("HasUnsavedData");
            }
        }
        #endregion

        #region Methods

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                await base.OnActivatedAsync(cancellationToken);

                State = ServiceDateActivityState.ReadyState;
            }
            catch (Exception)
            {
                State = ServiceDateActivityState.ErrorState;
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation is refused with ConnectionRequiredException unless the core is in its
            // activating state.
            if (_core.CoreState != CoreState.ActivatingState)
            {
                throw new ConnectionRequiredException();
            }

            // The last date is set first because the NextServiceDate setter validates against it.
            LastServiceDate = DateTime.Today;

            // 12 months by default
            var nextServiceDate = DateTime.Today.AddYears(1);
            // The proposal is the last day of the month one year ahead: activating on day 15 of a
            // 30-day month gives day 30 of that month next year, and AddYears moves a leap day to
            // the 28th.
            var lastDayInMonth = DateTime.DaysInMonth(nextServiceDate.Year, nextServiceDate.Month);
            _proposedNextServiceDate = new DateTime(nextServiceDate.Year, nextServiceDate.Month, lastDayInMonth);
            NextServiceDate = _proposedNextServiceDate;

            RaisePropertyChanged("HasUnsavedData");

            // Whether the device answers a next-service-date read decides whether Finish handles
            // the next date at all.
            HasNextServiceDate = await CheckNextServiceDate(cancellationToken);
        }

        protected virtual async Task<bool> CheckNextServiceDate(CancellationToken cancellationToken)
        {
            try
            {
                // The value read is discarded; only success matters, and any exception, including
                // a connection failure or cancellation, yields false.
                await _device.GetNextServiceAsync(cancellationToken);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Finishes this inspection item and therefore closes the inspection item activity.
        /// </summary>
        public virtual async Task Finish()
        {
            // LoadDateState covers the whole finishing sequence, and ErrorState is cleared so that
            // only this attempt's errors decide the outcome.
            State = ServiceDateActivityState.LoadDateState;
            ErrorState = ServiceDateErrorState.NoError;

            // A fixed one-second pause on the activity's own cancellation source comes before the
            // device writes; cancelling that source makes Finish throw.
            await Task.Delay(1000, CancellationTokenSource.Token);

            await SetLastServiceDate(CancellationTokenSource.Token);

            // The next date is written only if the last date was accepted and the device reported
            // a next date during activation.
            if (ErrorState == ServiceDateErrorState.NoError && HasNextServiceDate == true)
            {
                await SetNextServiceDate(CancellationTokenSource.Token);
            }

            if (ErrorState == ServiceDateErrorState.NoError)
            {
                // Record entries are given as key strings, and dates are formatted with the
                // current culture's short date pattern.
                var record = new FormattedResult();
                record.AppendTitle(new Title { Key = "Balance:ServiceDateTitle" });
                record.AppendParameter(
                    new Parameter { Key = "Balance:TodaysServiceDate", Value = LastServiceDate.ToShortDateString() });

                if (HasNextServiceDate == true)
                {
                    record.AppendParameter(
                        new Parameter { Key = "Balance:NextServiceDate", Value = NextServiceDate.ToShortDateString() });
                }

                // The record is named after the runtime type's full name, so a derived class
                // records under its own name.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(record);
                _recordService.FinishRecord();

                Result = ExecutorResult.Success;

                RaiseCompleted();
            }
            else
            {
                // After a rejected write the activity returns to ReadyState without completing, so
                // the user can correct the flagged date and call Finish again.
                State = ServiceDateActivityState.ReadyState;
            }
        }

        protected async Task SetLastServiceDate(CancellationToken cancellationToken)
        {
            try
            {
                // CommandFailedException is turned into InvalidLastServiceDate without throwing;
                // any other exception is written to the console and rethrown out of Finish.
                await _device.SetLastServiceDate(LastServiceDate, CancellationTokenSource.Token);
            }
            catch (CommandFailedException ex)
            {
                logger.Error(ex.Message);
                ErrorState = ServiceDateErrorState.InvalidLastServiceDate;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        protected async Task SetNextServiceDate(CancellationToken cancellationToken)
        {
            try
            {
                // Handles failures like SetLastServiceDate but flags InvalidNextServiceDate
                // instead.
                await _device.SetNextServiceDate(NextServiceDate, CancellationTokenSource.Token);
            }
            catch (CommandFailedException ex)
            {
                logger.Error(ex.Message);
                ErrorState = ServiceDateErrorState.InvalidNextServiceDate;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        #endregion

        #region IInspectionItemActivityState Members

        public override bool HasUnsavedData
        {
            // True when the last date differs from today or the next date differs from the
            // activation proposal; before activation the unset dates already count as changed.
            get { return System.DateTime.Today != LastServiceDate || _proposedNextServiceDate != NextServiceDate; }
        }

        #endregion
    }
}
