/*
 * Home activity for the EasyVis device, built like the EasyUv one: core, device communication and
 * record service go to HomeBaseActivity and nothing is added.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.HomeActivity;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyVis.HomeActivity
{
    public class HomeActivity : HomeBaseActivity
    {
        public HomeActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
        }
    }
}
