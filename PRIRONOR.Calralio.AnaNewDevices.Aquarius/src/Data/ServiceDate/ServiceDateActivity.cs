/*
 * Reads and writes the device's last and next service dates through the base service-date
 * activity, using device-specific property addresses and a MaxDays value of 5000 for the base to
 * use. Replies from the device are cast to DateTime, and dates going to the device are marked as
 * UTC. The next service date must come strictly after the last one. When data is sent, the
 * remaining service life in days and the session user's display name are written to two further
 * device properties, unless the frequency is DoNotLoad.
 */
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceDate
{
    public class ServiceDateActivity : ServiceDateBaseActivity
    {
        private readonly ICore _core;

        public override string Name => AquariusText.SetServiceDateTitle;

        protected override string PropertyAddressLastServiceDate => AquariusConstants.LastServiceDatePropertyAddress;
        protected override string PropertyAddressNextServiceDate => AquariusConstants.NextServiceDatePropertyAddress;

        protected override int MaxDays => 5000;

        public ServiceDateActivity(IRecordService recordService, ICore core,
            IDeviceCommunication deviceCommunication) : base(recordService, core, deviceCommunication)
        {
            this._core = core;
        }

        protected override DateTime GetDateFromDeviceReply(object reply)
        {
            try
            {
                // A reply that is not a boxed DateTime makes the cast throw, and today's date is
                // used instead, so this method itself never throws.
                return (DateTime)reply;
            }
            catch
            {
                return DateTime.Today;
            }
        }

        protected override object GetDateObjectForSendingToDevice(DateTime date)
        {
            // SpecifyKind keeps the clock value unchanged and only marks it as UTC: a local 14:00
            // is still sent as 14:00.
            return DateTime.SpecifyKind(date, DateTimeKind.Utc);
        }

        protected override void CheckNextServiceDateValue(DateTime dateTime)
        {
            // Equal dates are rejected too, so a next date on the same day as the last one throws.
            if (dateTime <= this.LastServiceDate)
            {
                throw new ServiceDateException(Text.ArgumentExceptionNextServiceDateNotBeforeLastServiceDate);
            }
        }

        protected override async Task SendDataToDevice()
        {
            // With DoNotLoad, neither the service life nor the service contact is written, and the
            // method finishes without any device call.
            if (this.SelectedFrequency != ServiceDateFrequency.DoNotLoad) // do not set services lifetime if the service frequency is 'freeze'
            {
                // TimeSpan.Days counts whole days toward zero: a next date ten days after today
                // gives 10, and a date in the past gives a negative number.
                int lifeTimeInDays = this.NextServiceDate.Subtract(DateTime.Today).Days;

                new Logger().Debug($"serviceLife value sent to device: {lifeTimeInDays}");

                await this.DeviceCommunication.SetProperty(this.CancellationTokenSource.Token, AquariusConstants.ServiceLifePropertyAddress, lifeTimeInDays);

                // The contact is written after the service life, and both writes use the same
                // cancellation token.
                string serviceContact = this._core.Session.User.DisplayName;
                await this.DeviceCommunication.SetProperty(this.CancellationTokenSource.Token, AquariusConstants.ServiceContactPropertyAddress, serviceContact);
            }
        }
    }
}
