/*
 * Reads and writes the device's last and next service dates as dd.MM.yyyy strings through
 * IDrabeBexCommunication instead of property addresses. Activation requires a connected,
 * processing core, loads the last service date and proposes a next date at the end of the same
 * month one year ahead. The device's own stored next date is only logged. SendDataToDevice writes
 * the chosen next date and stamps today as the last service date.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ServiceDate
{
    public class ServiceDateActivity : ServiceDateBaseActivity
    {
        private static readonly ILogger Logger = new Logger();

        private readonly ICore _core;
        private readonly IDrabeBexCommunication _drabeBexCommunication;

        public override string Name => Text.ServiceDateTitle;

        /// <summary>
        /// Null addresses, because dates go through IDrabeBexCommunication rather than a property
        /// address.
        /// </summary>
        protected override string PropertyAddressLastServiceDate => null;
        protected override string PropertyAddressNextServiceDate => null;

        protected override int MaxDays => 10000;


        public ServiceDateActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication) : base(recordService, core)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // This check sits before the try, so a missing connection surfaces as an exception
            // instead of ErrorState.
            if (_core.CoreState != CoreState.ConnectedAndProcess)
            {
                throw new ConnectionRequiredException();
            }
            try
            {
                State = ServiceDateActivityState.IdleState;
                string dateFromDevice = await _drabeBexCommunication.GetLastServiceDateAsync(cancellationToken);
                LastServiceDate = GetDateFromDeviceReply(dateFromDevice);

                DateTime originalDate = DateTime.Today;
                // The proposal is the last day of the same month one year later. A day in a 30-day
                // month becomes day 30 of that month next year, and a February target gets 28 or
                // 29 from DaysInMonth.
                DateTime newMonth = originalDate.AddYears(1);
                int d = DateTime.DaysInMonth(newMonth.Year, newMonth.Month);
                // The proposed date has a midnight time and is marked Utc.
                _proposedNextServiceDate = new DateTime(newMonth.Year, newMonth.Month, d, 0, 0, 0, DateTimeKind.Utc);

                NextServiceDate = _proposedNextServiceDate;
                // Raised once the proposal is in place so bindings on HasUnsavedData re-read it.
                RaisePropertyChanged("HasUnsavedData");

                // The device's stored next date is only logged and does not replace the proposal.
                string nextDateFromDevice = await _drabeBexCommunication.GetNextServiceDateAsync(CancellationTokenSource.Token);
                DateTime nextServiceDateFromDevice = GetDateFromDeviceReply(nextDateFromDevice);
                Logger.Debug($"Next service date from device: {nextServiceDateFromDevice}");
            }
            catch
            {
                // Any failure from the device reads lands here, because GetDateFromDeviceReply
                // turns a malformed string into today's date instead of throwing.
                State = ServiceDateActivityState.ErrorState;
            }
        }

        protected override async Task SendDataToDevice()
        {
            // This value is used only for the log line; the call below formats the date again.
            var nextServiceDateObject = GetDateObjectForSendingToDevice(NextServiceDate);
            Logger.Debug($"NextServiceDate value sent to device: {nextServiceDateObject}");
            await _drabeBexCommunication.SetNextServiceDateAsync(CancellationTokenSource.Token, (string)GetDateObjectForSendingToDevice(NextServiceDate));
            // The next date is written before the last date, and the last service date is always
            // today, not the one read on activation.
            await _drabeBexCommunication.SetLastServiceDateAsync(CancellationTokenSource.Token, (string)GetDateObjectForSendingToDevice(DateTime.Today));
        }

        protected override DateTime GetDateFromDeviceReply(object reply)
        {
            // A null reply makes ParseExact throw, which the catch turns into today's date.
            string replyString = (string)reply;
            try
            {
                // Expects a two-digit day, a two-digit month and a four-digit year separated by
                // dots; any reply that does not parse falls back to today.
                return DateTime.ParseExact(replyString, "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture).Date;
            }
            catch
            {
                return DateTime.Today;
            }
        }

        protected override object GetDateObjectForSendingToDevice(DateTime date)
        {
            // Produces the same dd.MM.yyyy shape that GetDateFromDeviceReply parses.
            return $"{date.ToString("dd.MM.yyyy")}";
        }

        protected override Section CreateSection()
        {
            // The section has an empty title and carries the activity's Result as its value.
            return new Section(DrabeBexActivity.NextServiceDate.ToString(), "", Result.ToString());
        }
    }
}
