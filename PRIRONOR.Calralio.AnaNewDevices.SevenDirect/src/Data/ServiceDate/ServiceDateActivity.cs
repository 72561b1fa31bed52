using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Data.ServiceDate
{
    /// <summary>
    /// Sets the next service date of the SevenDirect; the dates are date-time properties of the
    /// instrument.
    /// </summary>
    public class ServiceDateActivity : ServiceDateBaseActivity
    {
        public override string Name => AnaSevenText.SetServiceDate;

        protected override string PropertyAddressLastServiceDate => SevenDirectConstants.LastServiceDatePropertyAddress;

        protected override string PropertyAddressNextServiceDate => SevenDirectConstants.NextServiceDatePropertyAddress;

        protected override int MaxDays => 5000;

        public ServiceDateActivity(IRecordService recordService, ICore core, IDeviceCommunication deviceCommunication)
            : base(recordService, core, deviceCommunication)
        {
        }

        protected override DateTime GetDateFromDeviceReply(object reply)
        {
            return (DateTime)reply;
        }

        /// <summary>
        /// The instrument keeps its dates in UTC; the date is sent as it is, marked UTC.
        /// </summary>
        protected override object GetDateObjectForSendingToDevice(DateTime date)
        {
            return DateTime.SpecifyKind(date, DateTimeKind.Utc);
        }
    }
}
