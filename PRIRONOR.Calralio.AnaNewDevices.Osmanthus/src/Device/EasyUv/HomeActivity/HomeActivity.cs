/*
 * Home activity for the EasyUv device: the constructor hands core, device communication and record
 * service to HomeBaseActivity and adds no behaviour of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.HomeActivity;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyUv.HomeActivity
{
    public class HomeActivity : HomeBaseActivity
    {
        public HomeActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {

        }
    }
}
