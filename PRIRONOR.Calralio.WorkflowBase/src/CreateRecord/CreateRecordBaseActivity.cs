/*
 * Drives one report-creation step through a small state machine. ProceedAsync moves from
 * WaitForCreating to Creating and asks the report handler to build the report XML. It then lands
 * in Created or CreatingFailed and sets a matching Result. The next ProceedAsync call moves either
 * outcome to Finished and raises completion. Each State change raises PropertyChanged so a view
 * model can follow it.
 */
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.CreateRecord
{
    /// <summary>
    /// Error is an alias with the same value as UserHasNoRights, so the two names compare equal.
    /// </summary>
    public enum CreateRecordState
    {
        WaitForCreating,
        Creating,
        Created,
        CreatingFailed,
        UserHasNoRights,
        Finished,
        // Set by the device parts when files the certificate needs are missing or damaged.
        CertificateCreationMissingFiles,
        // The names the DropLet balances (part 017) use.
        Error = UserHasNoRights
    }

    public class CreateRecordBaseActivity : BaseActivity
    {
        private CreateRecordState _state;

        public override string Name {
            get { return WorkflowBaseText.CreateSmartCheckReport; }
        }

        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        public CreateRecordBaseActivity(ICustomerReportFileHandler customerReportFileHandler)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }

        public CreateRecordState State
        {
            get { return _state; }
            set
            {
                // Setting the same value raises nothing, so listeners only see real transitions.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        private void Finish()
        {
            RaiseCompleted();
        }

        private async Task CreateReportAsync()
        {
            await _customerReportFileHandler.CreateDefReportXmlAsync();
            // Keeps the activity in Creating for two more seconds after the XML call returns,
            // before Created is set.
            await Task.Delay(2000);
        }

        public virtual async Task ProceedAsync()
        {
            // A call in any other state, such as Creating or Finished, does nothing.
            switch (State)
            {
                case CreateRecordState.WaitForCreating:
                    try
                    {
                        State = CreateRecordState.Creating;
                        await CreateReportAsync();

                        State = CreateRecordState.Created;
                        Result = ExecutorResult.Success;
                    }
                    catch (Exception)
                    {
                        // Any failure, including a null handler, ends in CreatingFailed with an
                        // Error result, and the exception is not rethrown.
                        State = CreateRecordState.CreatingFailed;
                        Result = ExecutorResult.Error;
                    }
                    break;
                case CreateRecordState.CreatingFailed:
                case CreateRecordState.Created:
                    State = CreateRecordState.Finished;
                    Finish();
                    break;
            }
        }

        protected override async Task OnCancelAsync()
        {
           await base.OnCancelAsync();
        }

        public bool CanCancel
        {
            // Cancelling is blocked only while the report is being created.
            get { return State != CreateRecordState.Creating; }
        }
    }
}
