/*
 * Edits the service provider address lines stored on the balance, plus a technician name taken
 * from the DSM session user. On start, it reads that user's display name and tries to switch the
 * balance on. A connector failure there is fatal; other failures are ignored. It then loads the
 * address lines and copies them into an editable array. The line setters write into that copy and
 * check length, and Line8 also checks for '@'. Finish switches the balance on again, cuts the name
 * to 20 characters, writes the name, then the lines, then records a result listing every line.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class ServiceProviderActivity : BaseActivity
    {
        private readonly IDsmService _dsmService;
        private readonly IBalanceMaintenanceInfo _balanceMaintenanceInfo;
        private readonly IRecordService _recordService;
        private readonly IBalance _balance;
        private readonly IEventNotifier _eventNotifier;

        /// <summary>
        /// _storedLines is the snapshot read from the balance and _lines is the editable copy.
        /// HasUnsavedData compares them element by element.
        /// </summary>
        private string[] _storedLines;
        private string[] _lines;

        public override string Name => Text.ServiceProviderTitle;

        public ServiceProviderActivity(IBalanceMaintenanceInfo balanceMaintenanceInfo, IDsmService dsmService, IEventNotifier eventNotifier, IRecordService recordService, IBalance balance)
        {
            if (balanceMaintenanceInfo == null) throw new ArgumentNullException(nameof(balanceMaintenanceInfo));
            if (dsmService == null) throw new ArgumentNullException(nameof(dsmService));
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
        /// Rejects null and anything over 40 characters. For example, a 41-character value throws
        /// ArgumentException with the limit 40 put into the message. The index is whatever the
        /// calling LineN property passes.
        /// </summary>
        private void SetLine(int line, string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (value.Length > 40) throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 40));

            _lines[line] = value;

            RaisePropertyChanged(nameof(HasUnsavedData));
        }

        public string ServiceTechnicianName { get; private set; }

        public string Line1
        {
            get => _lines[0];
            set => SetLine(0, value);
        }

        public string Line2
        {
            get => _lines[1];
            set => SetLine(1, value);
        }

        public string Line3
        {
            get => _lines[2];
            set => SetLine(2, value);
        }

        public string Line4
        {
            get => _lines[3];
            set => SetLine(3, value);
        }

        public string Line5
        {
            get => _lines[4];
            set => SetLine(4, value);
        }

        public string Line6
        {
            get => _lines[5];
            set => SetLine(5, value);
        }

        public string Line7
        {
            get => _lines[6];
            set => SetLine(6, value);
        }

        public string Line8
        {
            get => _lines[7];
            set
            {
                // Only the presence of '@' is checked, so "a@" passes. The check runs before the
                // 40-character limit in SetLine.
                if (!value.Contains("@")) throw new ArgumentException(Text.ArgumentExceptionRequiresEmail);
                SetLine(7, value);
            }
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            // The session is fetched without a cancellation token, before any balance call.
            IDsmSession dsmSession = await _dsmService.GetDsmSessionAsync();
            ServiceTechnicianName = dsmSession.User.DisplayName;

            try
            {
                // Uses the activity's own CancellationTokenSource token, not the cancellationToken
                // parameter.
                await _balance.SwitchBalanceOnAsync(CancellationTokenSource.Token);
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
                // ignored, optional procedure
            }

            try
            {
                _storedLines = await _balanceMaintenanceInfo.GetServiceProviderAddress(cancellationToken);
                // A separate copy, so edits through the LineN setters never change _storedLines.
                // Its length is whatever the balance returned.
                _lines = new string[_storedLines.Length];
                _storedLines.CopyTo(_lines, 0);
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception e)
            {
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }
        }

        public async Task Finish()
        {
            try
            {
                await _balance.SwitchBalanceOnAsync(CancellationTokenSource.Token);
            }
            catch (ConnectorException)
            {
                // In Finish, a connector failure publishes ConnectionRequiredEvent and returns
                // without saving or completing. The caller gets no exception.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                return;
            }
            catch (Exception)
            {
                // ignored, optional procedure
            }

            // For example, a 25-character name becomes its first 17 characters plus "..." for 20
            // in total. The property itself is overwritten, so the record shows the shortened
            // name.
            if (ServiceTechnicianName.Length > 20)
            {
                ServiceTechnicianName = ServiceTechnicianName.Substring(0, 20 - 3) + "...";
            }

            // The name is written before the address. If this write throws, the address is not
            // written and no record is made.
            CurrentTask = _balanceMaintenanceInfo.SetServiceTechnicianName(ServiceTechnicianName, CancellationTokenSource.Token);
            await CurrentTask;

            CurrentTask = _balanceMaintenanceInfo.SetServiceProviderAddress(_lines, CancellationTokenSource.Token);
            await CurrentTask;

            FormattedResult formattedResult = new FormattedResult();

            formattedResult.AppendTitle(new Title { Key = "Balance:ServiceProviderTitle" });

            formattedResult.AppendParameter(new Parameter {Key = "Balance:ServiceTechnician", Value = ServiceTechnicianName});
            formattedResult.AppendParameter(new Parameter { Key = "1", Value = Line1 });
            formattedResult.AppendParameter(new Parameter { Key = "2", Value = Line2 });
            formattedResult.AppendParameter(new Parameter { Key = "3", Value = Line3 });
            formattedResult.AppendParameter(new Parameter { Key = "4", Value = Line4 });
            formattedResult.AppendParameter(new Parameter { Key = "5", Value = Line5 });
            formattedResult.AppendParameter(new Parameter { Key = "6", Value = Line6 });
            formattedResult.AppendParameter(new Parameter { Key = "7", Value = Line7 });
            formattedResult.AppendParameter(new Parameter {Key = "Balance:EMailAddress", Value = Line8 });

            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);

            Result = ExecutorResult.Success;
            RaiseCompleted();
        }

        /// <summary>
        /// False before activation because _storedLines is null. SequenceEqual uses default string
        /// equality, which is ordinal and case-sensitive.
        /// </summary>
        public override bool HasUnsavedData => _storedLines != null && !_storedLines.SequenceEqual(_lines);
    }
}
