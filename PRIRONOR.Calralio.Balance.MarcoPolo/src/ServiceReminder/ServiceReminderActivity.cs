using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.ServiceReminder
{
    /// <summary>
    /// ServiceReminderActivity represents the Activity view for the service reminder procedure
    /// </summary>
    /// <seealso cref="BaseActivity" />
    public class ServiceReminderActivity : BaseActivity
    {
        protected readonly ICore _core;
        protected readonly IBalance _balance;
        protected readonly IRecordService _recordService;
        
        private ErrorState _errorState;
        private ServiceReminderState _state;
        /// <summary>
        /// Snapshot of the deactivate flag taken on activation; HasUnsavedData compares against it.
        /// </summary>
        private bool _isDeactivateCheckedOrig;
        private bool _isDeactivateChecked;
        private int _currentWorkingHours;
        /// <summary>
        /// The accepted interval is inclusive at both ends: 1 and 65535 pass, while 0 and 65536
        /// throw.
        /// </summary>
        private const int MinimumWorkingHours = 1;
        private const int MaximumWorkingHours = 65535;

        /// <summary>
        /// Null means that no new interval has been entered; it is reset on every activation.
        /// </summary>
        private int? _newWorkingHours;

        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Gets the workflow name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        /// <remarks>
        /// Not all implementations are required to localize this method, however it's highly recommended for many of them. Everything showing
        /// the name of the procedure uses this method including any settings logs and balance history. Logging systems are very likely to
        /// be programmed to use the English equivalent of the underlying identifier/message therefore localizing this text can make
        /// user search for logs and other operation and resulting logs easy for the user.
        /// </remarks>
        public override string Name => Calralio.Balance.Properties.Text.Manageservicereminder;

        /// <summary>
        /// Futher contact with core can be required for activities
        /// </summary>
        public ICore Core => _core;

        /// <summary>
        /// Gets or sets an otpional <see cref="ErrorState"/>.
        /// </summary>
        public ErrorState ErrorState
        {
            get { return _errorState; }
            set
            {
                _errorState = value;
                RaisePropertyChanged(nameof(ErrorState));
            }
        }

        /// <summary>
        /// Gets or sets the state, indicating whether the instrument awaits user input or is busy talking the user through the process.
        /// </summary>
        public ServiceReminderState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the user wishes to disable the Service Reminder.
        /// </summary>
        public bool IsDeactivateChecked
        {
            get
            {
                return _isDeactivateChecked;
            }
            set
            {
                _isDeactivateChecked = value;
                RaisePropertyChanged(nameof(IsDeactivateChecked));
            }
        }

        /// <summary>
        /// For new users the current value is 0 (disabled). Otherwise it is some configured value.
        /// </summary>
        public int CurrentWorkingHours
        {
            get
            {
                return _currentWorkingHours;
            }

            set
            {
                _currentWorkingHours = value;
                RaisePropertyChanged(nameof(CurrentWorkingHours));
            }
        }

        /// <summary>
        /// Gets or sets the new Hours desired as the service reminder interval.
        /// </summary>
        public int? NewWorkingHours
        {
            get
            {
                return _newWorkingHours;
            }

            set
            {
                // While the reminder is deactivated, assignments are silently ignored and the
                // previous value is kept.
                if (_isDeactivateChecked)
                {
                    return;
                }

                // The value is stored before the check. An out-of-range entry such as 0 or 70000,
                // or null, stays in the field, then throws and raises no notification.
                _newWorkingHours = value;

                if (!value.HasValue || value < MinimumWorkingHours || value > MaximumWorkingHours)
                {
                    throw new ArgumentException(Calralio.Balance.Properties.Text.ValueOutsideExpectedRange);
                }
                
                RaisePropertyChanged(nameof(NewWorkingHours));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceReminderActivity"/> class.
        /// </summary>
        public ServiceReminderActivity(ICore core, IBalance balance, IRecordService recordService)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }            

            _balance = balance;
            _core = core;
            _recordService = recordService;
        }

        /// <summary>
        /// Called when the view is activated.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ConnectionRequiredException">when not connected to the balance.</exception>
        protected async override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Connector errors become ConnectionRequiredException, an ArgumentException is
            // swallowed and keeps whatever was read so far, and any other error is wrapped with
            // the busy message.
            try
            {
                // Any nonzero reminder value from the balance means deactivated, matching the 1 or
                // 0 written in Finish.
                IsDeactivateChecked = (await _balance.GetServiceReminder(cancellationToken) != 0);
                // Taken right after the read, so the flag alone does not count as unsaved on
                // entry.
                _isDeactivateCheckedOrig = _isDeactivateChecked;
                CurrentWorkingHours = await _balance.GetServiceInterval(cancellationToken);
                // Set on the field, bypassing the setter's range check and its notification.
                _newWorkingHours = null;
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorException)
            {
                throw new ConnectionRequiredException();
            }            
            catch (ArgumentException)
            {
            }
            catch (Exception ex)
            {
                throw new Exception(Calralio.Balance.Properties.Text.InstrumentBusyInstruction, ex);
            }
        }

        /// <summary>
        /// Down right proceed
        /// </summary>
        /// <returns></returns>
        public virtual async Task Proceed()
        {
            // Only Editing and Loading lead to Finish; every other state makes Proceed do nothing.
            switch (State)
            {
                case ServiceReminderState.Editing:
                case ServiceReminderState.Loading:
                    await Finish();
                    break;
            }
        }

        /// <summary>
        /// Called when the finish button (proceed to next page on small balances) is clicked.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">Validation has not been checked before finish button was enabled.</exception>
        public virtual async Task Finish()
        {
            // Loading is accepted so that an attempt which failed and left the state at Loading
            // can be retried.
            if (State != ServiceReminderState.Editing && State != ServiceReminderState.Loading)
            {
                throw new InvalidOperationException();
            }

            try
            {
                // Set before the balance calls. On any failure the state stays Loading, with
                // ErrorState set to NoConnection.
                State = ServiceReminderState.Loading;                    
                // Always sent, even if unchanged: 1 deactivates the reminder and 0 enables it.
                await _balance.SetServiceReminder(IsDeactivateChecked ? 1 : 0, CancellationTokenSource.Token);

                // Update the Service Reminder interval value
                if (!IsDeactivateChecked)
                {
                    // The interval is written only when the reminder stays enabled and a new value
                    // was entered; otherwise the balance keeps its interval.
                    if (NewWorkingHours.HasValue)
                    {
                        await _balance.SetServiceInterval(NewWorkingHours.Value, CancellationTokenSource.Token);
                    }
                }

                // The record is written only after the balance calls succeed. Result and Finished
                // follow, and Completed is raised last.
                CreateRecord();
                Result = ExecutorResult.Success;
                State = ServiceReminderState.Finished;
                RaiseCompleted();
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorException ex)
            {
                // Rethrown, so the caller can publish the connection event and decide whether to
                // return to Editing.
                Logger.Error(ex.Message);
                ErrorState = ErrorState.NoConnection;
                RaisePropertyChanged("ErrorState");
                throw;
            }           
            catch (Exception ex)
            {
                // Not rethrown. Finish returns normally, with the state still Loading and every
                // other failure reported as NoConnection.
                Logger.Error(ex.Message);
                ErrorState = ErrorState.NoConnection;
                RaisePropertyChanged("ErrorState");
            }            
        }

        /// <summary>
        /// Gets a value indicating whether this procedure has data that would be lost if the procedure was cancelled.
        /// Implementations should return false if the procedure didn't produce any new data or if
        /// the data was saved if possible and appropriate.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has unsaved data; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// If <see cref="HasUnsavedData" /> is true, the user will be asked whether the procedure
        /// should be aborted or continued.
        /// <para>
        /// If cancelled, the OnFinishAsync method will not be called and view won't be deactivated. Cancel must
        /// be handled in the view.
        /// </para>
        /// </remarks>
        public override bool HasUnsavedData
        {
            get
            {
                // A changed deactivate flag counts as unsaved.
                if (_isDeactivateCheckedOrig != IsDeactivateChecked)
                {
                    return true;
                }

                // A new interval counts as unsaved only if it differs: current 500 with new 500 is
                // not a change.
                if (NewWorkingHours.HasValue && CurrentWorkingHours != NewWorkingHours)
                {
                    return true;
                }

                // A state that is neither Editing nor Finished, such as Loading, counts as
                // unsaved.
                return State != ServiceReminderState.Editing && State != ServiceReminderState.Finished;
            }
        }

        /// <summary>
        /// Creates the record.
        /// </summary>
        protected virtual void CreateRecord()
        {
            var recordPart = new FormattedResult();
            recordPart.AppendTitle(new Title() { Key = "Balance:Manageservicereminder" });

            recordPart.AppendParameter(new Parameter()
            {
                Key = "Balance:DectivateServiceReminderBalance",
                Value = IsDeactivateChecked ? Calralio.Balance.Properties.Text.True : Calralio.Balance.Properties.Text.False
            });
            
            // The interval values are recorded only when the reminder stays enabled.
            if (!IsDeactivateChecked)
            {
                recordPart.AppendParameter(new Parameter()
                {
                    Key = "Balance:Current",
                    Value = CurrentWorkingHours.ToString()
                });
                
                recordPart.AppendParameter(new Parameter()
                {
                    Key = "Balance:New2",
                    Value = NewWorkingHours.ToString()
                });
            }


            // Uses the runtime type name, so a subclass records under its own name.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(recordPart);
            _recordService.FinishRecord();
        }
    }
}
