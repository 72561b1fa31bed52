/*
 * Reads the balance's stored next battery change date on activation and lets the user edit a new
 * one. Finish writes the new date to the device and records both the old and the new values. State
 * moves from Idle to Editing after a successful read, then to Downloading during the write, then
 * to Finished or Error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    /// <summary>
    /// Sets the date of the next battery change in the balance after a battery was changed.
    /// </summary>
    public class NextBatteryChangeActivity : BaseActivity
    {
        private static readonly ILogger Logger = new Logger();
        private readonly IBalanceMaintenanceInfo _balanceMaintenanceInfo;
        private readonly IRecordService _recordService;
        private NextBatteryChangeState _state = NextBatteryChangeState.Idle;
        private DateTime? _currentBatteryChangeDate;
        /// <summary>
        /// The default is five years from the day the activity is built. Because it is assigned to
        /// the field directly, it never goes through the future-date check in the setter.
        /// </summary>
        private DateTime _newBatteryChangeDate = DateTime.Today.AddYears(5);

        public NextBatteryChangeActivity(IBalanceMaintenanceInfo balanceMaintenanceInfo, IRecordService recordService)
        {
            _balanceMaintenanceInfo = balanceMaintenanceInfo ?? throw new ArgumentNullException(nameof(balanceMaintenanceInfo));
            _recordService = recordService ?? throw new ArgumentNullException(nameof(recordService));
        }

        public override string Name => Text.NextBatteryChangeTitle;

        public NextBatteryChangeState State
        {
            get { return _state; }
            private set
            {
                _state = value;
                RaisePropertyChanged();
            }
        }

        public DateTime? CurrentBatteryChangeDate
        {
            get { return _currentBatteryChangeDate; }
            private set
            {
                _currentBatteryChangeDate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The new date must lie in the future.
        /// </summary>
        public DateTime NewBatteryChangeDate
        {
            get { return _newBatteryChangeDate; }
            set
            {
                // Today itself is rejected, so the earliest accepted value is tomorrow.
                if (value <= DateTime.Today)
                {
                    throw new ArgumentException(Text.ArgumentExceptionDateMustBeInFuture);
                }
                _newBatteryChangeDate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The lifted comparison treats a null current date as different, so an Editing session on
        /// a device with no stored date always counts as unsaved.
        /// </summary>
        public override bool HasUnsavedData => State == NextBatteryChangeState.Editing && NewBatteryChangeDate != CurrentBatteryChangeDate;

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                CurrentBatteryChangeDate = await _balanceMaintenanceInfo.GetNextBatteryChangeDate(cancellationToken);
            }
            catch (ConnectorException)
            {
                // A connector failure during the read surfaces as ConnectionRequiredException.
                // State then stays Idle, because the Editing assignment below is skipped.
                throw new ConnectionRequiredException();
            }
            State = NextBatteryChangeState.Editing;
        }

        public async Task Finish()
        {
            try
            {
                // Leaving Editing disables the view model's proceed command, which requires
                // Editing, so the view cannot start a second Finish during the write.
                State = NextBatteryChangeState.Downloading;
                CurrentTask = _balanceMaintenanceInfo.SetNextBatteryChangeDate(NewBatteryChangeDate, CancellationTokenSource.Token);
                await CurrentTask;
                var formattedResult = new FormattedResult();
                formattedResult.AppendTitle(new Title { Key = "Balance:NextBatteryChangeTitle" });
                // CurrentBatteryChangeDate still holds the value read on activation at this point,
                // since it is replaced only further down. A null date is recorded as a null value.
                formattedResult.AppendParameter(new Parameter { Key = "Balance:CurrentBatteryChangeDate", Value = CurrentBatteryChangeDate?.ToShortDateString() });
                formattedResult.AppendParameter(new Parameter { Key = "Balance:NewBatteryChangeDate", Value = NewBatteryChangeDate.ToShortDateString() });
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(formattedResult);
                _recordService.FinishRecord(null);
                // The current date takes the new value only after the write and the record
                // succeed, so a failed write leaves it unchanged.
                CurrentBatteryChangeDate = NewBatteryChangeDate;
                Result = ExecutorResult.Passed;
                State = NextBatteryChangeState.Finished;
                RaiseCompleted();
            }
            catch (ConnectorException)
            {
                State = NextBatteryChangeState.Error;
                // Connector errors are rethrown so the view model can publish a connection event.
                // Every other exception is logged and swallowed, with State left at Error.
                throw;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                State = NextBatteryChangeState.Error;
            }
        }
    }
}
