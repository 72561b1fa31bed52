using System;
using System.Globalization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Data
{
    /// <summary>
    /// Sets the last and the next service date of the instrument, which keeps them as text of the
    /// form "yyyy-MM-dd HH:mm:ss" (as the home screen reads them).
    /// </summary>
    public class ServiceDateBaseActivity : CommonBaseClasses.Data.ServiceDate.ServiceDateBaseActivity
    {
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public override string Name => OsmanthusText.SetServiceDateTitle;

        protected override int MaxDays => 10000;

        protected override string PropertyAddressLastServiceDate => OsmanthusConstants.LastServiceDatePropertyAddress;

        protected override string PropertyAddressNextServiceDate => OsmanthusConstants.NextServiceDatePropertyAddress;

        public ServiceDateBaseActivity(IRecordService recordService, ICore core, IDeviceCommunication deviceCommunication)
            : base(recordService, core, deviceCommunication)
        {
        }

        protected override DateTime GetDateFromDeviceReply(object reply)
        {
            return DateTime.ParseExact((string)reply, DateFormat, CultureInfo.InvariantCulture);
        }

        protected override object GetDateObjectForSendingToDevice(DateTime date)
        {
            return date.ToString(DateFormat, CultureInfo.InvariantCulture);
        }
    }
}
