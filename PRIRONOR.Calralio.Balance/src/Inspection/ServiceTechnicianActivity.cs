/*
 * Records the service technician's name on the balance. Activation takes the current user's
 * display name from a DSM session as both the editable value and the baseline, then switches the
 * balance on. A connector failure there becomes ConnectionRequiredException, and any other failure
 * is ignored. Finish switches the balance on again, limits the name to twenty characters, writes
 * it through the maintenance info service, stores a formatted record and completes with Ok.
 * HasUnsavedData reports whether the name differs from the baseline.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class ServiceTechnicianActivity : BaseActivity
    {
        private readonly IDsmService _dsmService;
        private readonly IBalanceMaintenanceInfo _balanceMaintenanceInfo;
        private readonly IRecordService _recordService;
        private readonly IBalance _balance;
        private readonly IEventNotifier _eventNotifier;

        public override string Name => Text.ServiceTechnician;

        string _serviceTechnicianName;
        /// <summary>
        /// Baseline name from the session, used only by HasUnsavedData.
        /// </summary>
        private string _originalValue;

        /// <summary>
        /// The setter raises no change notification.
        /// </summary>
        public string ServiceTechnicianName
        {
            get { return _serviceTechnicianName; }
            set { _serviceTechnicianName = value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="balanceMaintenanceInfo">Balance maintenance info instance.</param>
        /// <param name="dsmService">Dsm service instance.</param>
        /// <param name="eventNotifier">Event notifier instance.</param>
        /// <param name="recordService">The application trace.</param>
        /// <param name="balance">Balance provider.</param>
        public ServiceTechnicianActivity(IBalanceMaintenanceInfo balanceMaintenanceInfo, IDsmService dsmService, IEventNotifier eventNotifier, IRecordService recordService, IBalance balance)
        {
            if (balanceMaintenanceInfo == null)
            {
                throw new ArgumentNullException(nameof(balanceMaintenanceInfo));
            }
            if (dsmService == null)
            {
                throw new ArgumentNullException(nameof(dsmService));
            }
            if (recordService == null) throw new ArgumentNullException(nameof(recordService));
            if (balance == null) throw new ArgumentNullException(nameof(balance));
            if (eventNotifier == null) throw new ArgumentNullException(nameof(eventNotifier));

            _dsmService = dsmService;
            _recordService = recordService;
            _balanceMaintenanceInfo = balanceMaintenanceInfo;
            _balance = balance;
            _eventNotifier = eventNotifier;
        }

        /// <summary>
        /// Called when activity is activated.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token for the activation.</param>
        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            IDsmSession session = await _dsmService.GetDsmSessionAsync();

            // The value and the baseline come from the same display name, so HasUnsavedData starts
            // out false.
            ServiceTechnicianName = session.User.DisplayName;
            _originalValue = session.User.DisplayName;
            try
            {
                // Only a connector failure stops activation. Any other exception is swallowed, so
                // activation still succeeds with the name loaded.
                await _balance.SwitchBalanceOnAsync(CancellationTokenSource.Token);
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Finish the current activity.
        /// </summary>
        public async Task Finish()
        {
            try
            {
                // In Finish, a connector failure publishes ConnectionRequiredEvent and returns.
                // Nothing is saved or recorded, and the activity does not complete.
                await _balance.SwitchBalanceOnAsync(CancellationTokenSource.Token);
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                return;
            }
            catch (Exception)
            {
                // ignored
            }

            // Example: a 25-character name becomes its first 17 characters plus "...", exactly 20
            // characters; names of 20 or fewer are kept. Truncating changes the name, so
            // HasUnsavedData turns true. A null name throws here before anything is saved.
            if (ServiceTechnicianName.Length > 20)
            {
                ServiceTechnicianName = ServiceTechnicianName.Substring(0, 17) + "...";
            }
            // A failure of this write propagates to the caller, and the record below is not
            // written.
            CurrentTask = _balanceMaintenanceInfo.SetServiceTechnicianName(ServiceTechnicianName, CancellationTokenSource.Token);
            await CurrentTask;

            FormattedResult formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title { Key = "Balance:ServiceTechnician" });
            formattedResult.AppendParameter(new Parameter { Key = "Balance:ServiceTechnician", Value = ServiceTechnicianName });
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);

            // Result is set before RaiseCompleted, so listeners see Ok.
            Result = ExecutorResult.Ok;
            RaiseCompleted();
        }

        public override bool HasUnsavedData
        {
            // Ordinal string comparison: any change, including a change of case or a truncation,
            // counts as unsaved.
            get { return ServiceTechnicianName != _originalValue; }
        }
    }
}
