/*
 * Cellula service-date activity. It converts device replies into dates for the base activity,
 * checks entered dates and writes both dates back to the device. A last date must lie within ten
 * days of today and must not fall after a set next date, while a next date must fall after the
 * last date. Accepting a last date sets a flag that decides whether the entered date or today is
 * sent. Dates go to the device marked as UTC, and the report entry is a bin section.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.ServiceDate
{
    public class ServiceDateActivity : ServiceDateBaseActivity
    {
        public override string Name => AquariusText.SetServiceDateTitle;

        /// <summary>
        /// The activity part of the id of its report section: its type and its name.
        /// </summary>
        public static string Name_DateComboBox => typeof(ServiceDateActivity).FullName + "::" + PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report.BinSection.replaceUnallowedNameChar(AquariusText.SetServiceDateTitle);

        protected override string PropertyAddressLastServiceDate =>
            CellulaConstants.LastServiceDatePropertyAddress;

        protected override string PropertyAddressNextServiceDate =>
            CellulaConstants.NextServiceDatePropertyAddress;

        protected override int MaxDays => 5000;

        public override bool CanEditLastServiceDate => true;

        /// <summary>
        /// Set only by a successful CheckLastServiceDate; it chooses between the entered last date
        /// and today in SendDataToDevice.
        /// </summary>
        private bool _lastServiceDateEntered;
        
        // ReSharper disable once TooManyDependencies
        public ServiceDateActivity(Record.IRecordService recordService, ICore core, IDeviceCommunication deviceCommunication)
            : base(recordService, core, deviceCommunication)
        { }
    
        /// <summary>
        /// Any reply that is not a boxed DateTime, null included, yields today instead of throwing.
        /// </summary>
        protected override DateTime GetDateFromDeviceReply(object reply)
        {
            try
            {
                return (DateTime) reply;
            }
            catch
            {
                return DateTime.Today;
            }
        }

        /// <summary>
        /// Relabels the kind as Utc without shifting the clock time, so a local midnight is sent as
        /// midnight UTC.
        /// </summary>
        protected override object GetDateObjectForSendingToDevice(DateTime date)
        {
            return DateTime.SpecifyKind(date, DateTimeKind.Utc);
        }

        // ReSharper disable once TooManyDeclarations
        protected override void CheckLastServiceDate(DateTime dateTime)
        {
            // If the service meter has been reset, therefore the last service date can be current day plus minus 10 days
            if (dateTime > DateTime.Today.AddDays(10) || dateTime.AddDays(10) < DateTime.Today)
            {
                // For example, today plus 11 days throws, while today plus 10 days or today minus
                // 10 days passes.
                throw new ArgumentException(PRIRONOR.Calralio.Balance.Properties.Text.ArgumentExceptionLastServiceDateTodayPlusMinusTenDays);
            }

            // A NextServiceDate of DateTime.MinValue is treated as not yet set and skips this
            // check; a last date equal to the next date passes here.
            if (dateTime > NextServiceDate && NextServiceDate != DateTime.MinValue)
            {
                throw new ServiceDateException(PRIRONOR.Calralio.Balance.Properties.Text.ArgumentExceptionNextServiceDateNotBeforeLastServiceDate);
            }

            // Reached only after both checks pass.
            _lastServiceDateEntered = true;
        }

        protected override void CheckNextServiceDateValue(DateTime dateTime)
        {
            // Here equal dates are rejected, so the next date must be at least one day after the
            // last date.
            if (dateTime <= LastServiceDate)
            {
                throw new ServiceDateException(PRIRONOR.Calralio.Balance.Properties.Text.ArgumentExceptionNextServiceDateNotBeforeLastServiceDate);
            }
        }
        protected override async Task SendDataToDevice()
        {
            var logger = new Calralio.Logging.Logger();
            // Whole days from today to the next date, truncated; a next date 30 days ahead logs
            // 30. The value is only logged.
            var serviceLife = this.NextServiceDate.Subtract(DateTime.Today).Days;
            logger.Debug($"serviceLife value sent to device: {serviceLife}");

            // The next date is sent first and the last date only after it completes; both sends
            // use the activity's token source.
            await DeviceCommunication.SetProperty(CancellationTokenSource.Token, PropertyAddressNextServiceDate, GetDateObjectForSendingToDevice(NextServiceDate));
            // The device's last service date is set to the value the technician entered, else to today.
            await DeviceCommunication.SetProperty(CancellationTokenSource.Token, PropertyAddressLastServiceDate, GetDateObjectForSendingToDevice(_lastServiceDateEntered ? LastServiceDate : DateTime.Today));
        }

        protected override void CreateCustomerReportEntry()
        {
            // The entry is a bin section whose id includes Name_DateComboBox.
            this.CreateBinSectionReportEntry();
        }
    }
}
