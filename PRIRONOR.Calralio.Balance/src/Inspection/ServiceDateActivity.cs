/*
 * Lets the user set the balance's last and next service dates and saves them to the instrument.
 * Activation requires a connected core, sets the last date to today and proposes the last day of
 * the month one year ahead as the next date. The two property setters keep the pair consistent:
 * the last date must lie within ten days of today and not after an assigned next date, and the
 * next date must be strictly after the last. Finish writes both dates through the maintenance info
 * service, stores a formatted record and completes with Ok. State goes from Idle to Ready or Error
 * after activation, and to LoadDate while Finish runs; HasUnsavedData compares the dates against
 * the activation defaults.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class ServiceDateActivity : BaseActivity
    {
        protected readonly IBalanceMaintenanceInfo _balanceMaintenanceInfo;
        protected readonly IRecordService _recordService;
        protected readonly ICore _core;
        protected readonly IBalance _balance;
        private DateTime _lastServiceDate;
        /// <summary>
        /// Holds the default computed at activation, so HasUnsavedData can tell whether the user
        /// changed the next date.
        /// </summary>
        private DateTime _proposedNextServiceDate;
        /// <summary>
        /// Starts as DateTime.MinValue, which the LastServiceDate setter treats as "next date not
        /// assigned yet".
        /// </summary>
        private DateTime _nextServiceDate;

        public override string Name => Text.ServiceDateTitle;

        /// <summary>
        /// Gives the state of the current activity.
        /// </summary>
        public ServiceDateActivityState State
        {
            get { return _state; }
            protected set
            {
                // Notifies only on a real change, so setting the same state again does not refresh
                // bindings.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Stays Idle until activation completes; the grid visibility converter shows the grid only
        /// in ReadyState.
        /// </summary>
        private ServiceDateActivityState _state = ServiceDateActivityState.IdleState;

        public ServiceDateActivity(IBalanceMaintenanceInfo balanceMaintenanceInfo, IRecordService recordService, ICore core, IBalance balance)
        {
            if (balanceMaintenanceInfo == null)
            {
                throw new ArgumentNullException(nameof(balanceMaintenanceInfo));
            }
            if (core == null) throw new ArgumentNullException(nameof(core));
            if (balance == null) throw new ArgumentNullException(nameof(balance));

            _balanceMaintenanceInfo = balanceMaintenanceInfo;
            _recordService = recordService;
            _core = core;
            _balance = balance;
        }

        public DateTime LastServiceDate
        {
            get { return _lastServiceDate; }
            set
            {
                // Check is it is in a reasonable window (Today - 10 days) to (Today + 10 days).
                if (value > DateTime.Today.AddDays(10))
                    throw new ArgumentException(Text.ArgumentExceptionLastServiceDateTodayPlusMinusTenDays);
                // Example: if today is the 15th and the value is the 4th of the same month, the
                // 4th plus ten days is the 14th, which is before today, so it throws; the 5th is
                // accepted.
                if (value.AddDays(10) < DateTime.Today)
                    throw new ArgumentException(Text.ArgumentExceptionLastServiceDateTodayPlusMinusTenDays);

                // The MinValue check lets the first assignment during activation pass before any
                // next date exists. A last date equal to the next date passes here, but the
                // NextServiceDate setter rejects that equality.
                if (value > _nextServiceDate && _nextServiceDate != DateTime.MinValue)
                {
                    throw new ServiceDateException(Text.ArgumentExceptionNextServiceDateNotBeforeLastServiceDate);    
                } 

                _lastServiceDate = value;
                RaisePropertyChanged();
                // HasUnsavedData depends on this value, so its bindings are refreshed as well.
                RaisePropertyChanged(nameof(HasUnsavedData));
            }
        }

        public DateTime NextServiceDate
        {
            get { return _nextServiceDate; }
            set
            {
                // Requires the next date to be strictly later. Before activation the last date is
                // still MinValue, so any later value passes; activation sets LastServiceDate first
                // so this check compares against today.
                if (value <= _lastServiceDate)
                {
                    throw new ServiceDateException(Text.ArgumentExceptionNextServiceDateNotBeforeLastServiceDate);
                }
                _nextServiceDate = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(HasUnsavedData));
            }
        }

        /// <summary>
        /// Called when activated.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token for the activation.</param>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                await base.OnActivatedAsync(cancellationToken);
                // Reached only if base activation completes without throwing. Any exception is
                // caught and reported only through ErrorState, not rethrown.
                State = ServiceDateActivityState.ReadyState;
            }
            catch (Exception)
            {
                State = ServiceDateActivityState.ErrorState;
            }

        }

        /// <summary>
        /// Called when activity is activated.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token for the activation.</param>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Throws before any date is changed, so a disconnected core leaves the previous dates
            // as they were.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            // The last date must be set before the next date, because the NextServiceDate setter
            // compares against it.
            LastServiceDate = DateTime.Today;
            DateTime finalServiceDate = DateTime.Today.AddYears(1);

            // Moves to the last day of the month one year ahead. Example: from the 10th of
            // February in a leap year, one year on falls in a 28-day February, so the proposal is
            // the 28th.
            _proposedNextServiceDate = new DateTime(finalServiceDate.Year, finalServiceDate.Month, DateTime.DaysInMonth(finalServiceDate.Year, finalServiceDate.Month));

            NextServiceDate = _proposedNextServiceDate;

            RaisePropertyChanged(nameof(HasUnsavedData));
            return Task.FromResult(0);
        }

        /// <summary>
        /// Set the last and next service dates.
        /// </summary>
        public virtual async Task Finish()
        {
            // LoadDateState hides the ready-state grid while the dates are being saved.
            State = ServiceDateActivityState.LoadDateState;
            // Waits one second. If the token is cancelled, Task.Delay throws TaskCanceledException
            // and nothing is written.
            await Task.Delay(1000, CancellationTokenSource.Token);
            // CurrentTask exposes the call in progress. The last date is written before the next
            // date, so if the first write fails, the second is never attempted.
            CurrentTask = _balanceMaintenanceInfo.SetLastServiceDate(LastServiceDate, CancellationTokenSource.Token);
            await CurrentTask;
            CurrentTask = _balanceMaintenanceInfo.SetNextServiceDate(NextServiceDate, CancellationTokenSource.Token);
            await CurrentTask;

            FormattedResult formattedResult = new FormattedResult();
            // The title and parameter keys are resource keys; the values are short dates formatted
            // with the current culture.
            formattedResult.AppendTitle(new Title { Key = "Balance:ServiceDateTitle" });
            formattedResult.AppendParameter(new Parameter { Key = "Balance:TodaysServiceDate", Value = LastServiceDate.ToShortDateString()});
            formattedResult.AppendParameter(new Parameter { Key = "Balance:NextServiceDate", Value = NextServiceDate.ToShortDateString() });
            // The record is started, filled with the one formatted part and finished in this
            // order.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);

            // Result is set before RaiseCompleted, so completion listeners see Ok.
            Result = ExecutorResult.Ok;
            RaiseCompleted();
        }

        public override bool HasUnsavedData
        {
            get
            {
                // True when either date differs from its activation default. This includes a
                // change of day since activation, because it compares against the current
                // DateTime.Today.
                return DateTime.Today != LastServiceDate || _proposedNextServiceDate != NextServiceDate;
            }
        }
    }
}
