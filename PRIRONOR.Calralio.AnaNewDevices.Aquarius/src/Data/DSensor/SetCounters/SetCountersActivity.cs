/*
 * Binds the generic set-counters base activity to the D-sensor counter list. It passes the core,
 * device communication, record and ARM services through unchanged. All of the behaviour lives in
 * SetCountersBaseActivity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.SetCounters;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DSensor.SetCounters
{
    public class SetCountersActivity : SetCountersBaseActivity
    {
        public SetCountersActivity(IDSensCounters propertyList, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(propertyList, core, deviceCommunication, recordService, armService)
        {
        }
    }
}
